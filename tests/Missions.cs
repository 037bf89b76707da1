// M: single-player missions.
using StandIns;
using UnityEngine;
using Xunit;

public class MissionTests : GameTest
{
	static GameResult Result(int result, int mission)
	{
		// Stored before the GameResult is made, so that its start reads these values.
		PlayerPrefs.SetInt("MISSION_RESULT", result);
		PlayerPrefs.SetInt("PLAY_MISSION", mission);
		PlayerPrefs.SetInt("GAME_TYPE", 0);
		// 3725 s is 1 h, 2 min and 5 s (3600 + 120 + 5), which is the text checked in M1.
		PlayerPrefs.SetInt("PLAYEDTIME", 3725);
		// FillPlaceholders fills the UI fields of the new component so that the test can read
		// title and buttons.
		var r = Make<GameResult>("GameResult", x => Host.FillPlaceholders(x));
		Host.Step();
		return r;
	}

	[Fact]
	public void M1_Result_screen_shows_success_unlocks_the_next_mission_and_moves_on()
	{
		MainCamera(true);
		var r = Result(1, 5);
		Assert.Equal("MISSION SUCCESS", r.title.text);
		Assert.False(r.button_retry.activeSelf);
		// Winning mission 5 unlocks mission 6 and hides Retry.
		Assert.Equal(6, PlayerPrefs.GetInt("MISSION"));
		Assert.EndsWith("1 HRS     2 MINS     5 SEC", r.content_played_time.text);
		r.Button_Next();
		r.Button_Main();
		Assert.Equal(new object[] { "Life Of Black Tiger Scene Mission", "Life Of Black Tiger Scene Main2" }, Loads);
	}

	[Fact]
	public void M1_Last_or_replayed_mission_unlocks_nothing_and_failure_hides_Next()
	{
		PlayerPrefs.SetInt("MISSION", 38);
		// Winning mission 38 leaves MISSION at 38, and replaying mission 5 does not lower it.
		Assert.Equal("MISSION SUCCESS", Result(1, 38).title.text);
		Assert.Equal(38, PlayerPrefs.GetInt("MISSION"));
		Assert.Equal("MISSION SUCCESS", Result(1, 5).title.text);
		Assert.Equal(38, PlayerPrefs.GetInt("MISSION"));
		// A failure shows FAILED, hides Next and leaves MISSION unchanged.
		var r = Result(0, 5);
		Assert.Equal("MISSION FAILED", r.title.text);
		Assert.False(r.button_next.activeSelf);
		Assert.Equal(38, PlayerPrefs.GetInt("MISSION"));
	}

	[Fact]
	public void M2_Open_mission_pages_unlocked_missions_and_saves_the_choice()
	{
		PlayerPrefs.SetInt("MISSION", 3);
		PlayerPrefs.SetInt("OPEN_MISSION", 9);
		var m = Make<Open_Mission>("Open_Mission", x => Host.FillPlaceholders(x));
		var rec = m.gameObject.AddComponent<Rec>();
		Host.Step();
		// An opened page of 9 beyond the unlocked 3 is brought down to 3, with the right button
		// hidden; Set_Mission is sent for each page shown.
		Assert.Equal(3, PlayerPrefs.GetInt("OPEN_MISSION"));
		Assert.False(m.button_right.activeSelf);
		Assert.Equal(3, rec.Arg("Set_Mission"));
		// Paging left saves 2 and shows both arrows.
		m.MissionButton_Left();
		Assert.Equal(2, PlayerPrefs.GetInt("OPEN_MISSION"));
		Assert.True(m.button_right.activeSelf && m.button_left.activeSelf);
		Assert.Equal(2, rec.Arg("Set_Mission"));
	}

	[Fact]
	public void M3_Intro_text_then_Next_after_3_s()
	{
		PlayerPrefs.SetString("LANGUAGE", "English");
		var intro = Make<Intro_1>("Intro", x => Host.FillPlaceholders(x));
		intro.gameObject.AddComponent<Scene_Move>();
		Host.Step();
		Assert.StartsWith("[FF0000]It was an encounter of destiny.[-]\n\nI was a wandering wolf.", intro.label.text);
		// Next is hidden at 2.9 s and shown by 3.1 s.
		Host.Advance(2.9f);
		Assert.False(intro.button_next.activeSelf);
		Host.Advance(0.2f);
		Assert.True(intro.button_next.activeSelf);
		intro.SendMessage("Button_Next");
		// Next marks the intro as played and loads Main through Scene_Move.
		Assert.Equal(1, PlayerPrefs.GetInt("INTRO_PLAY"));
		Assert.Equal(new object[] { "Main" }, Loads);
	}

	[Fact]
	public void M4_Player_starts_at_the_missions_spawn_point()
	{
		PlayerPrefs.SetInt("MISSION", 1);
		var t0 = Obj("t0").transform;
		var t1 = Obj("t1").transform;
		t1.position = new Vector3(4, 0, 2);
		// MISSION 1 selects index 1, so the player moves to t1.
		var p = Make<Player_Position>("Player", x => x.position = new[] { t0, t1 });
		// A null entry at that index leaves the player where it was.
		var q = Make<Player_Position>("Player2", x => x.position = new Transform[] { t0, null });
		q.transform.position = new Vector3(9, 9, 9);
		Host.Step();
		Assert.Equal(t1.position, p.transform.position);
		Assert.Equal(new Vector3(9, 9, 9), q.transform.position);
	}

	static NewInfo Info()
	{
		return Make<NewInfo>("Info", i => { i.purpose_number = 35; i.progressBar = Obj("Bar").AddComponent<UISlider>(); }, "Info");
	}

	static ManaRegenaerationEffect Area(GameObject reward = null)
	{
		// Type 2 is the hunt_count slot the tests read; time_delay is the 3 s the player must
		// stay.
		return Make<ManaRegenaerationEffect>("Area", m => { m.type = 2; m.time_delay = 3; m.searchObj = reward; });
	}

	[Fact]
	public void M5_Staying_in_the_area_counts_a_hunt_and_spawns_the_reward()
	{
		var info = Info();
		var area = Area(Host.NewPrefab("Reward"));
		var go = area.gameObject;
		var player = Obj("Player", "Player").AddComponent<SphereCollider>();
		Host.Step();
		Assert.True(go.GetComponent<SphereCollider>().isTrigger);
		go.SendMessage("OnTriggerEnter", player);
		Host.Advance(1.5f);
		// Halfway through the 3-second stay the bar reads 0.5 and is visible.
		Assert.Equal(0.5f, info.progressBar.value, 0.01f);
		Assert.True(info.progressBar.gameObject.activeSelf);
		Host.Advance(1.6f);
		// After 3.1 s the hunt is counted, the reward spawns, the area object is destroyed, the
		// bar hides, and no error is logged.
		Assert.Equal(1, info.hunt_count[2]);
		Assert.NotNull(GameObject.Find("Reward(Clone)"));
		Assert.True(area == null && go == null);
		Assert.False(info.progressBar.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void M5_Leaving_resets_the_bar_and_network_play_removes_the_area()
	{
		var info = Info();
		var area = Area();
		var player = Obj("Player", "Player").AddComponent<SphereCollider>();
		Host.Step();
		area.SendMessage("OnTriggerEnter", player);
		Host.Advance(1f);
		// Leaving after 1 s resets and hides the bar, and no hunt is counted afterwards.
		area.SendMessage("OnTriggerExit", player);
		Assert.Equal(0f, info.progressBar.value);
		Assert.False(info.progressBar.gameObject.activeSelf);
		Host.Advance(3f);
		Assert.Equal(0, info.hunt_count[2]);
		// With NETWORK set, the area component removes itself while its object stays.
		PlayerPrefs.SetInt("NETWORK", 1);
		var net = Area();
		var go = net.gameObject;
		Host.Step();
		Assert.True(net == null && go != null);
	}

	[Fact]
	public void M6_Carcass_at_the_spot_shows_mission_accomplished_once()
	{
		var cam = MainCamera();
		var ui = Attach<Label_Mission_Accomplished>(cam.gameObject, x => Host.FillPlaceholders(x));
		var spot = Make<Tigress_SittingIdle>("Spot");
		var player = Obj("Player", "Player", "Ragdoll_No_Eat");
		var carcass = Obj("Carcass", "Ragdoll", "Ragdoll_No_Eat");
		var bone = new GameObject("Bone").AddComponent<SphereCollider>();
		bone.transform.parent = carcass.transform;
		Host.Step();
		Assert.False(ui.button_next.activeSelf || ui.label_misson_accomplished.activeSelf || ui.sprite_img_bar_bg.activeSelf);
		// The Player entering the spot does not count.
		spot.SendMessage("OnTriggerEnter", player.AddComponent<SphereCollider>());
		Assert.False(cam.Got("Start_Mission_Accomplished"));
		// A collider under the Ragdoll-tagged carcass counts; entering twice still calls
		// Start_Mission_Accomplished only once.
		spot.SendMessage("OnTriggerEnter", bone);
		spot.SendMessage("OnTriggerEnter", bone);
		Assert.Equal(1, cam.Count("Start_Mission_Accomplished"));
		// The mission UI, hidden at start, is shown after the carcass arrives.
		Assert.True(ui.button_next.activeSelf && ui.label_misson_accomplished.activeSelf && ui.sprite_img_bar_bg.activeSelf);
		Assert.Empty(Host.Errors);
	}
}
