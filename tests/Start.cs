// S, A: start screens, menus, ads and store links.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using StandIns;
using UnityEngine;
using Xunit;

/// <summary>
/// Most tests build a screen through the helpers at the end of the class, call its button handlers
/// directly or run frames, then read back ObscuredPrefs, spawned clones and the engine calls Host
/// recorded.
/// </summary>
public class StartTests : GameTest
{

	[Fact]
	public void S1_Logo_first_run_bookkeeping_then_moves_on()
	{
		// First run on 1920x1080: SCREEN_WIDTH is saved as 1920 and the resolution request is
		// halved on each side to 960x540.
		Host.ScreenWidth = 1920; Host.ScreenHeight = 1080;
		Host.LevelName = "Logo";
		MainCamera();
		var logo = Attach<WolfOnline_Logo>(Camera.main.gameObject, l => { l.move_scene = "X"; l.logo = Obj("logo").AddComponent<UISprite>(); });
		logo.gameObject.AddComponent<Scene_Move>();
		// Set after attaching but before any frame, so it is in place when the timer fires.
		ObscuredPrefs.SetInt("RESOULTION", 1);
		// At 0.9 s nothing has loaded; 0.2 s more crosses one second and exactly one load of X
		// follows.
		Host.Advance(0.9f);
		Assert.Empty(Loads);
		Host.Advance(0.2f);
		Assert.Equal(new object[] { "X" }, Loads);
		// The previous scene comes from LevelName Logo; start time, width and join count 1 are
		// first-run bookkeeping, and the logo sprite ends hidden.
		Assert.Equal("Logo", ObscuredPrefs.GetString("MOVE_SCENE_PREV"));
		Assert.NotEqual("", ObscuredPrefs.GetString("PLAYER_START_TIME"));
		Assert.Equal(1920, ObscuredPrefs.GetInt("SCREEN_WIDTH"));
		Assert.Equal(1, ObscuredPrefs.GetInt("PLAYER_JOIN_COUNT"));
		Assert.Equal(new object[] { 960, 540, true }, Args("Screen.SetResolution").Single());
		Assert.False(logo.logo.enabled);
	}

	[Fact]
	public void S1_Logo_later_runs_keep_the_first_time_and_size()
	{
		// Join count 3 and a stored start time mark a returning player: after 1.1 s the count is 4
		// and the time is unchanged.
		ObscuredPrefs.SetInt("PLAYER_JOIN_COUNT", 3);
		ObscuredPrefs.SetString("PLAYER_START_TIME", "then");
		// Width 800 is not the default, so a write would show; SCREEN_WIDTH stays 0 and no
		// resolution call is made.
		Host.ScreenWidth = 800;
		MainCamera(true);
		Attach<WolfOnline_Logo>(Camera.main.gameObject, l => l.move_scene = "X");
		Host.Advance(1.1f);
		Assert.Equal("then", ObscuredPrefs.GetString("PLAYER_START_TIME"));
		Assert.Equal(0, ObscuredPrefs.GetInt("SCREEN_WIDTH"));
		Assert.Equal(4, ObscuredPrefs.GetInt("PLAYER_JOIN_COUNT"));
		Assert.Empty(Args("Screen.SetResolution"));
	}

	// ---- S2 ----

	[Fact]
	public void S2_Loading_and_KingKong_screens_move_on_after_5_s()
	{
		MainCamera(true);
		Attach<Main_Loading>(Camera.main.gameObject);
		// The teaser gets its own scene mover and one label; the loading screen shares the
		// camera's mover.
		var kk = Make<Kingkong_pre>("Teaser", k => { k.move_scene = "Next"; k.label = new[] { Obj("l").AddComponent<UILabel>() }; });
		kk.gameObject.AddComponent<Scene_Move>();
		// At 4.9 s nothing has loaded, though the teaser label already holds its text; 0.2 s later
		// both move on, the loading screen's load first.
		Host.Advance(4.9f);
		Assert.Empty(Loads);
		Assert.Equal("If you catch a King Kong, we will give you a growing T-rax as a pet.", kk.label[0].text);
		Host.Advance(0.2f);
		Assert.Equal(new object[] { "WolfOnline_Main", "Next" }, Loads);
	}

	// ---- S3 ----

	[Fact]
	public void S3_Server_info_sets_ad_flag_and_forces_update_popup()
	{
		// Android is set so the version check and the store link take the Android path; the
		// desktop test below quits instead.
		Host.Platform = RuntimePlatform.Android;
		// Buttons must be hidden once the update popup appears.
		var buttons = Obj("Buttons");
		var root = Make<HUDRoot_Popup>("HUDRoot");
		var popup = Prefab<Popup_Server>("Popup_Server");
		// The popup's Label Content child is where the message text is checked.
		Host.NewPrefab("Label Content").AddComponent<UILabel>().transform.parent = popup.transform;
		// Served body: Android server version 2 and the ads switch 1.
		using (Serve("/Dinos_Online/Dinos_Online_ServerInfo.xml", "<ROOT><FORCE_ONLINE><SERVER_VERSION_ANDROID>2</SERVER_VERSION_ANDROID><UNITY3D_ADS>1</UNITY3D_ADS></FORCE_ONLINE></ROOT>"))
		{
			var info = Make<Load_Server_Info>("Info");
			// The request runs over frames until end_flag is set; the ads flag is stored by then,
			// but the popup is only looked for under HUDRoot after one more frame.
			Assert.True(Host.RunUntil(() => info.end_flag, 2000));
		}
		Assert.Equal(1, ObscuredPrefs.GetInt("UNITY3D_ADS_FLAG"));
		Host.Step();
		var shown = root.GetComponentInChildren<Popup_Server>();
		Assert.Equal("A new version is available now. Please update your application.", shown.transform.Find("Label Content").GetComponent<UILabel>().text);
		Assert.False(buttons.activeSelf);
		// Yes opens the store page exactly once.
		shown.Button_Yes();
		Assert.Equal("market://details?id=com.lanmeVan.DinosOnline", Args("Application.OpenURL").Single());
	}

	[Fact]
	public void S3_Server_version_is_read_alike_under_a_comma_decimal_locale()
	{
		Host.Platform = RuntimePlatform.Android;
		// Comma as decimal separator and period as grouping: a culture-sensitive float.Parse reads
		// 1.5 as 15, which would exceed the local version 2 and raise the popup.
		var comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		System.Globalization.CultureInfo.CurrentCulture = comma;
		Prefab<Popup_Server>("Popup_Server");
		using (Serve("/Dinos_Online/Dinos_Online_ServerInfo.xml", "<ROOT><FORCE_ONLINE><SERVER_VERSION_ANDROID>1.5</SERVER_VERSION_ANDROID></FORCE_ONLINE></ROOT>"))
		{
			var info = Make<Load_Server_Info>("Info", i => i.SERVER_VERSION_ANDROID = 2);
			Assert.True(Host.RunUntil(() => info.end_flag, 2000));
			// No popup flag means 1.5 was taken as one and a half, below 2.
			Assert.False(info.Popup_Server_flag);
		}
	}

	[Fact]
	public void S3_Desktop_build_quits_without_download()
	{
		// Platform stays at its reset value: after two frames Quit is called once, end_flag stays
		// false and no server version is saved.
		var info = Make<Load_Server_Info>("Info");
		Host.Step(2);
		Assert.Single(Host.CallsTo("Application.Quit"));
		Assert.False(info.end_flag);
		Assert.Equal(0f, ObscuredPrefs.GetFloat("SERVER_VERSION_ANDROID"));
	}

	// ---- S4-S6, A5: title ----

	[Fact]
	public void S4_Title_shows_pending_interstitial_and_lists_saved_slot()
	{
		// Both ad scripts exist and run one frame before the title is built.
		Make<Admob_Interstitial>("Interstitial");
		Make<Admob>("Admob");
		Host.Step();
		// A pending interstitial and BOSS_MODE 1: the title shows the ad once, destroys the banner
		// once and sets both prefs back to 0.
		ObscuredPrefs.SetInt("ADMOB_INTERTITIAL", 1);
		ObscuredPrefs.SetInt("BOSS_MODE", 1);
		SaveSlot1();
		var t = Title();
		Assert.Single(Host.CallsTo("InterstitialAd.Show"));
		Assert.Single(Host.CallsTo("BannerView.Destroy"));
		Assert.Equal(0, ObscuredPrefs.GetInt("ADMOB_INTERTITIAL"));
		Assert.Equal(0, ObscuredPrefs.GetInt("BOSS_MODE"));
		// Spawn 2 is moved before the frame; camp 2 uses respawn_players[2], so the Oviraptor_3
		// clone must stand at (2,0,5).
		t.respawn_players[2].position = new Vector3(2, 0, 5);
		Host.Step();
		// Slot 1 is filled and slot 0 empty: slot 1's icon and focus toggle are on, slot 0's
		// sprite is hidden, and the label joins name amy with grade 7.
		Assert.Equal("icon_01", t.sprite_camp[1].spriteName);
		Assert.False(t.sprite_camp[0].enabled);
		Assert.Equal("ID: amy     LV: 7", t.label_character_info.text);
		Assert.Equal("OVIRAPTOR", t.label_camp.text);
		Assert.True(t.toggle_focus[1].value);
		Assert.Equal(new Vector3(2, 0, 5), GameObject.Find("Oviraptor_3(Clone)").transform.position);
		Assert.True(t.button_start.activeSelf);
	}

	[Fact]
	public void S4_No_saved_slot_offers_create_only_and_the_server_switches_ads_off()
	{
		// Both Admob flags at 1 mean no ad objects: no constructor call is recorded and both
		// static references stay null.
		ObscuredPrefs.SetInt("ADMOB_INTERTITIAL_FLAG", 1);
		ObscuredPrefs.SetInt("ADMOB_BANNER_FLAG", 1);
		Make<Admob_Interstitial>("Interstitial");
		Make<Admob>("Admob");
		var t = Title();
		Host.Step();
		Assert.DoesNotContain(Host.Calls, c => c.Api.EndsWith(".ctor"));
		Assert.True(Admob.bannerView == null && Admob_Interstitial.interstitial_end == null);
		// With no saved slot only create is offered, and both labels stay empty.
		Assert.True(t.button_create.activeSelf);
		Assert.False(t.button_start.activeSelf || t.button_delete.activeSelf || t.button_friend.activeSelf);
		Assert.Equal("", t.label_character_info.text);
		Assert.Equal("", t.label_camp.text);
	}

	[Fact]
	public void S5_Title_buttons_play_create_navigate_resize_quit()
	{
		SaveSlot1();
		// Saved size 1920x1080; two resize presses must yield one SetResolution call, to 960x540.
		ObscuredPrefs.SetInt("SCREEN_WIDTH", 1920);
		ObscuredPrefs.SetInt("SCREEN_HEIGHT", 1080);
		Host.LevelName = "Title";
		var t = Title();
		Host.Step();
		// Slot 0 is empty, so Start loads the camp screen and records CREATE_PLAYER_SAVE_POSITION
		// 0; slot 1 is filled, so Start loads the field and stores START_CHARACTER 2.
		t.Create_Character_0();
		Assert.True(t.button_create.activeSelf);
		t.Start_Button();
		t.Create_Character_1();
		t.Start_Button();
		Assert.Equal(2, ObscuredPrefs.GetInt("START_CHARACTER"));
		t.Button_Friend(); t.Button_Raid(); t.Button_PointShop();
		t.Button_SetResoultion(); t.Button_SetResoultion();
		// Close reloads LevelName Title, schedules one notification with delay 5L and quits once.
		t.Button_Close();
		Assert.Equal(new object[] { "4Force Online Select Camp", "4Force Online knights's field", "4Force Online Friend List", "4Force Online Raid List", "4Force Online Shop Point", "Title" }, Loads);
		Assert.Equal(0, ObscuredPrefs.GetInt("CREATE_PLAYER_SAVE_POSITION"));
		Assert.Equal(1, ObscuredPrefs.GetInt("START_GAME_BACK_FLAG"));
		Assert.Equal(new object[] { 960, 540, true }, Args("Screen.SetResolution").Single());
		Assert.Equal(new object[] { 5L, "4Force Online", "Have a Good Day!", "Have a Good Day!", "my-special-data" }, Args("EtceteraAndroid.scheduleNotification").Single());
		Assert.Single(Host.CallsTo("Application.Quit"));
	}

	[Fact]
	public void S5_Delete_popup_open_blocks_title_clicks()
	{
		SaveSlot1();
		var t = Title();
		Host.Step();
		// With the delete popup open, the following presses must cause no load, leave the slot
		// label as it was and leave START_CHARACTER at 0.
		t.Delete_Button();
		t.Create_Character_0(); t.Start_Button(); t.Button_PointShop();
		Assert.Empty(Loads);
		Assert.Equal("ID: amy     LV: 7", t.label_character_info.text);
		Assert.Equal(0, ObscuredPrefs.GetInt("START_CHARACTER"));
	}

	[Fact]
	public void S6_Delete_clears_the_slot_once()
	{
		SaveSlot1();
		// Keys from several slot-1 families are set to 4, with START_CHARACTER 2, so the delete
		// must reach each one.
		foreach (var k in new[] { "PET_GRADE_1", "STATUS_LEVEL_2_1", "PLAYER_GRADE_1", "BOSS_CLEAR_HELLGATE_1_3", "BOSS_CLEAR_HELLGATE_3_0" }) ObscuredPrefs.SetInt(k, 4);
		ObscuredPrefs.SetFloat("PLAYER_POINT_1", 900);
		ObscuredPrefs.SetInt("START_CHARACTER", 2);
		var t = Title();
		Host.Step();
		// Empty slot 0 opens no delete popup; filled slot 1 does.
		t.Create_Character_0();
		t.Delete_Button();
		Assert.Null(GameObject.Find("Popup_Delete_Character(Clone)"));
		t.Create_Character_1();
		t.Delete_Button();
		Assert.NotNull(GameObject.Find("Popup_Delete_Character(Clone)"));
		// After the delete message every slot-1 key reads 0 or empty, the model clone is gone and
		// create is offered again.
		t.SendMessage("Delete_Character");
		Assert.Equal(0, ObscuredPrefs.GetInt("DATA_SAVE_1"));
		Assert.Equal("", ObscuredPrefs.GetString("USER_ID_1"));
		foreach (var k in new[] { "PET_GRADE_1", "STATUS_LEVEL_2_1", "PLAYER_GRADE_1", "BOSS_CLEAR_HELLGATE_1_3", "BOSS_CLEAR_HELLGATE_3_0", "START_CHARACTER" }) Assert.Equal(0, ObscuredPrefs.GetInt(k));
		Assert.Equal(0f, ObscuredPrefs.GetFloat("PLAYER_POINT_1"));
		Assert.Null(GameObject.Find("Oviraptor_3(Clone)"));
		Assert.True(t.button_create.activeSelf);
		// A second delete on the cleared slot must change nothing: START_CHARACTER set to 9 stays
		// 9.
		ObscuredPrefs.SetInt("START_CHARACTER", 9);
		t.SendMessage("Delete_Character");
		Assert.Equal(9, ObscuredPrefs.GetInt("START_CHARACTER"));
	}

	[Fact]
	public void A5_Title_external_links()
	{
		var t = Title();
		// Two buttons open URLs in order; the share button opens an email composer with an empty
		// recipient, a subject, a body holding the store URL, and true.
		t.Button_Facebook();
		t.Button_Moregames();
		t.Button_SNS();
		Assert.Equal(new object[] { "https://www.facebook.com/sample.studio.page", "market://search?q=pub:braraNix" }, Args("Application.OpenURL"));
		const string url = "https://play.google.com/store/apps/details?id=com.lanmeVan.DinosOnline";
		Assert.Equal(new object[] { "", "Dinos Online Download URL " + url, "Download URL " + url, true }, Args("EtceteraAndroid.showEmailComposer").Single());
	}

	// ---- S7, S8 ----

	[Fact]
	public void S7_Server_screen_then_camp_choice()
	{
		// The server screen only navigates: back and then next give the two loads in that order.
		var srv = Attach<Scene_Select_Server>(MainCamera(true).gameObject);
		srv.Back_Button();
		srv.Next_Button();
		Assert.Equal(new object[] { "4Force Online Start Game", "4Force Online Select Camp" }, Loads);
		// The scene is cleared before the camp screen, which gets models for camp 0 and camp 2
		// character 0.
		Host.ClearScene();
		Model("Compsognathus_0"); Model("Oviraptor_0");
		var camp = Attach<Scene_Select_Camp>(MainCamera(true).gameObject, c => Host.FillPlaceholders(c));
		// Spawn 0 is moved; the camp-2 clone later stands at (1,0,3), so each camp's model uses
		// spawn 0.
		camp.respawn_players[0].position = new Vector3(1, 0, 3);
		Host.Step();
		// The first frame selects camp 0: back hidden, its label shown and its info panel on.
		Assert.False(camp.button_back.activeSelf);
		Assert.Equal("COMPSOGNATHUS", camp.label_camp.text);
		Assert.True(camp.info_Camp[0].activeSelf);
		// Choosing camp 2 leaves only its info panel on, dims the other icons to 0.5 and replaces
		// the camp-0 clone with the camp-2 one.
		camp.Create_Character_2();
		Assert.Equal("OVIRAPTOR", camp.label_camp.text);
		Assert.Equal(new[] { false, false, true, false }, camp.info_Camp.Select(g => g.activeSelf));
		Assert.Equal(new[] { 0.5f, 0.5f, 1f, 0.5f }, camp.icon_camp.Select(s => s.alpha));
		Assert.Null(GameObject.Find("Compsognathus_0(Clone)"));
		Assert.Equal(new Vector3(1, 0, 3), GameObject.Find("Oviraptor_0(Clone)").transform.position);
		// Start stores PLAYER_CAMP 2 and moves to character selection.
		camp.Start_Button();
		Assert.Equal(2, ObscuredPrefs.GetInt("PLAYER_CAMP"));
		Assert.Equal("4Force Online Select Character", Loads.Last());
	}

	[Fact]
	public void S8_Name_browse_and_save_a_new_character()
	{
		var sel = CharacterScreen(out var input);
		input.value = "bob";
		// The name goes to slot 2, the save position CharacterScreen set.
		input.SendMessage("OnSubmit");
		Assert.Equal("bob", ObscuredPrefs.GetString("USER_ID_2"));
		// Six Nexts from character 0 wrap back to 0, so velociraptor_0 is shown and velociraptor_5
		// is not.
		for (int i = 0; i < 6; i++) sel.Create_Character_Next();
		Assert.NotNull(GameObject.Find("velociraptor_0(Clone)"));
		Assert.Null(GameObject.Find("velociraptor_5(Clone)"));
		// Three more Nexts give character 3; Create then writes slot 2 with camp 1, character 3
		// and START_CHARACTER 3 (slot plus one).
		for (int i = 0; i < 3; i++) sel.Create_Character_Next();
		sel.Create_Button();
		Assert.Equal(new[] { 1, 1, 3, 3 }, new[] { "DATA_SAVE_2", "DATA_CAMP_2", "DATA_CHARACTER_2", "START_CHARACTER" }.Select(k => ObscuredPrefs.GetInt(k)));
		Assert.Equal(new object[] { "4Force Online Dwarf's Town" }, Loads);
	}

	[Fact]
	public void S8_Unnamed_character_opens_popup_and_is_not_saved()
	{
		var sel = CharacterScreen(out _);
		// With no name, Create opens the name popup instead of saving.
		sel.Create_Button();
		Assert.NotNull(GameObject.Find("Popup_Input_ID(Clone)"));
		// The Next and second Create with the popup open leave velociraptor_0 shown, nothing saved
		// and nothing loaded.
		sel.Create_Character_Next();
		sel.Create_Button();
		Assert.NotNull(GameObject.Find("velociraptor_0(Clone)"));
		Assert.Equal(0, ObscuredPrefs.GetInt("DATA_SAVE_2"));
		Assert.Empty(Loads);
	}

	// ---- S9 ----

	[Fact]
	public void S9_Choose_breed_wolf_server_then_go_once()
	{
		var cam = MainCamera(true);
		var w = Make<WolfOnline_Select_Wolf>("Select", s => Host.FillPlaceholders(s, 6));
		Host.Step();
		// The snow wolf stores WOLF_BLOOD 1 and layer Player_1, and shows only wolf[1] of the
		// first three.
		w.Select_Snow_Wolf();
		Assert.Equal(1, ObscuredPrefs.GetInt("WOLF_BLOOD"));
		Assert.Equal("Player_1", ObscuredPrefs.GetString("USER_WOLF_LAYER"));
		Assert.Equal(new[] { false, true, false }, w.wolf.Take(3).Select(g => g.activeSelf));
		// Choice 2 is stored under the key ending in 1, matching WOLF_BLOOD 1, and only focus
		// sprite 2 is on.
		w.Button_Wolf_Select_2();
		Assert.Equal(2, ObscuredPrefs.GetInt("WOLF_SELECTE_1"));
		Assert.Equal(new[] { false, false, true, false }, w.Sprite_Select_Focus.Take(4).Select(g => g.activeSelf));
		w.Button_Server_Local();
		Assert.Equal(1, ObscuredPrefs.GetInt("SERVER_SELECTED"));
		Assert.True(w.sprite_server_focus[1].activeSelf && !w.sprite_server_focus[0].activeSelf);
		// Ok twice: an empty name becomes Unnamed, a first-time player loads the tutorial, and the
		// second press neither loads again nor sends the camera another Move_Scene.
		w.Button_Ok();
		w.Button_Ok();
		Assert.Equal("Unnamed", ObscuredPrefs.GetString("USER_ID"));
		Assert.Equal(new object[] { "WolfOnline_Tutorial" }, Loads);
		Assert.Equal(1, cam.Count("Move_Scene"));
	}

	[Fact]
	public void S9_Returning_player_goes_to_the_breed_map()
	{
		// A returning player with blood 1 and name Rex: Ok keeps the name and loads the snow map.
		ObscuredPrefs.SetInt("WOLFONLINE_SELECT_WOLF_FIRST_FLAG", 1);
		ObscuredPrefs.SetInt("WOLF_BLOOD", 1);
		ObscuredPrefs.SetString("USER_ID", "Rex");
		MainCamera(true);
		var w = Make<WolfOnline_Select_Wolf>("Select", s => Host.FillPlaceholders(s, 6));
		Host.Step();
		w.Button_Ok();
		Assert.Equal("Rex", ObscuredPrefs.GetString("USER_ID"));
		Assert.Equal(new object[] { "WolfOnline_Map_Snow" }, Loads);
	}

	// ---- S10, S11 ----

	[Fact]
	public void S10_Network_options_count_users_switch_region_and_back()
	{
		// Two rooms with 3 and 4 players, so the total shown is 3 + 4 = 7.
		Host.AddServerRoom("1.0", "a", 8, true, true, "p1", "p2", "p3");
		Host.AddServerRoom("1.0", "b", 8, true, true, "q1", "q2", "q3", "q4");
		MainCamera(true);
		var o = Attach<Scene_Network_Option>(Camera.main.gameObject, s => Host.FillPlaceholders(s));
		Assert.True(o.toggle[0].startsActive);
		// Connection is requested during attach, before any frame: the US host, port 5055, the app
		// id and version 1.0.
		Assert.Equal(new object[] { "app-us.exitgamescloud.com", 5055, "YOUR_PHOTON_APP_ID", "1.0" }, Args("PhotonNetwork.ConnectToMaster").Single());
		// After three frames the label shows the room players summed.
		Host.Step(3);
		Assert.Equal("Connection Total User: 7", o.label.text);
		o.popupList.value = "French";
		o.Button_Select_Languge();
		Assert.Equal("French", PlayerPrefs.GetString("LANGUAGE"));
		// EU stores MASTER_SERVER 1 and reconnects; the last connect call names the EU host.
		o.Button_EU();
		Assert.Equal(1, PlayerPrefs.GetInt("MASTER_SERVER"));
		Assert.Equal("app-eu.exitgamescloud.com", ((object[])Args("PhotonNetwork.ConnectToMaster").Last())[0]);
		// Back loads the main scene and leaves the client disconnected.
		o.Button_Back();
		Assert.Equal(new object[] { "Life Of Black Tiger Scene Main2" }, Loads);
		Assert.False(PhotonNetwork.connected);
	}

	[Fact]
	public void S11_Loading_bars_show_progress_and_loop()
	{
		// MISSION non-zero makes the bar load the scene named by MOVE_SCENE.
		PlayerPrefs.SetString("MOVE_SCENE", "SceneX");
		PlayerPrefs.SetInt("MISSION", 7);
		var bar = Make<Loading_Bar>("Bar", b => Host.FillPlaceholders(b));
		// Frame one starts the async load and shows 0%; frame two shows 90% at bar 0.9; frame
		// three fills the bar to 1.
		Host.Step();
		Assert.Equal("SceneX", Args("Application.LoadLevelAsync").Single());
		Assert.Equal("0%", bar.label.text);
		Host.Step();
		Assert.Equal("90%", bar.label.text);
		Assert.Equal(0.9f, bar._loadingBar.value, 3);
		Host.Step();
		Assert.Equal(1f, bar._loadingBar.value);
		// With MISSION 0 a second bar loads a fixed scene, seen as the last async load; the
		// network slider tracks time, 0.5 after 0.5 s.
		PlayerPrefs.SetInt("MISSION", 0);
		Make<Loading_Bar>("Bar2", b => Host.FillPlaceholders(b));
		var wait = Make<Loading_Bar_Network>("Wait", b => Host.FillPlaceholders(b));
		Host.Advance(0.5f);
		Assert.Equal("Life Of Black Tiger Scene Ice Valley", Args("Application.LoadLevelAsync").Last());
		Assert.Equal(0.5f, wait.slider.value, 3);
	}

	// ---- S12, S13 ----

	[Fact]
	public void S12_Boss_tiers_locked_by_grade()
	{
		// START_CHARACTER 1 means slot 0: grade 5 and boss index 1, which in tier 1 is DRAGONIDE;
		// the _3 key set to 4 must not affect it.
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		ObscuredPrefs.SetInt("PLAYER_GRADE_0", 5);
		ObscuredPrefs.SetInt("HELLGATE_LEVEL_SELECT_CUR_0", 1);
		ObscuredPrefs.SetInt("HELLGATE_LEVEL_SELECT_CUR_3", 4);
		// Admob runs a frame first, so the boss screen can destroy its banner once.
		Make<Admob>("Admob");
		Host.Step();
		var s = BossScreen();
		Attach<Select_Boss_Info>(s.gameObject, i => Host.FillPlaceholders(i));
		Host.Step();
		Assert.True(s.button_hunting.activeSelf && !s.button_lock.activeSelf && !s.label_limited_level.enabled);
		Assert.Equal("DRAGONIDE", ObscuredPrefs.GetString("LOAD_RAID_BOSS"));
		Assert.Equal("DRAGONIDE", s.label_camp.text);
		// The fourth connect argument carries the DRAGONIDE key and the normal mode.
		Assert.Equal("4Force Online Map Boss 3 Jungle_normal_DRAGONIDE_0", ((object[])Args("PhotonNetwork.ConnectToMaster").Single())[3]);
		Assert.Single(Host.CallsTo("BannerView.Destroy"));
		// Next moves to index 2, EVIL_WATCHER, and stores 2 as slot 0's current index.
		s.Create_Character_Next();
		Assert.Equal("EVIL_WATCHER", ObscuredPrefs.GetString("LOAD_RAID_BOSS"));
		Assert.Equal(2, ObscuredPrefs.GetInt("HELLGATE_LEVEL_SELECT_CUR_0"));
		// Tier 4's one boss shows the lock, hides hunting, labels level 60, and replaces the
		// tier-1 model with its own.
		s.Button_Hellgate_4();
		Assert.Equal("Hellhound_Boss", ObscuredPrefs.GetString("LOAD_RAID_BOSS"));
		Assert.True(s.button_lock.activeSelf && !s.button_hunting.activeSelf);
		Assert.Equal("Limited Level 60", s.label_limited_level.text);
		Assert.Null(GameObject.Find("EVIL_WATCHER(Clone)"));
		Assert.NotNull(GameObject.Find("Hellhound_Boss(Clone)"));
	}

	[Fact]
	public void S13_Boss_screen_navigation_modes_and_hunt()
	{
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		ObscuredPrefs.SetInt("DATA_CAMP_0", 1);
		// Index 5 in tier 1 is ogre, whose model prefab carries a Rec to catch the attack
		// animation message.
		ObscuredPrefs.SetInt("PLAYER_GRADE_0", 10);
		ObscuredPrefs.SetInt("HELLGATE_LEVEL_SELECT_CUR_0", 5);
		Prefab<Rec>("Raid Monsters/model/ogre");
		var s = BossScreen();
		Host.Step();
		// These four navigation presses give the first four loads.
		s.Button_back(); s.Button_Friend_List(); s.Button_Raid_List(); s.Button_Boss_Heart();
		s.Button_Play();
		Assert.True(GameObject.Find("ogre(Clone)").GetComponent<Rec>().Got("Play_Attack_Animation"));
		// The toggle's value is set before its handler is called, as a clicked toggle would be.
		s.toggle_single.value = true;
		s.Toggle_Game_mode_single();
		s.Toggle_Game_mode_hard();
		Assert.Equal(1, ObscuredPrefs.GetInt("BOSS_SINGLE_FLAG"));
		Assert.Equal(1, ObscuredPrefs.GetInt("BOSS_MODE"));
		// After Hunting loads the boss map, the later presses add no loads and LOAD_RAID_BOSS
		// stays ogre.
		s.Button_Hunting();
		s.Button_back(); s.Button_Friend_List(); s.Button_Raid_List(); s.Create_Character_Next(); s.Button_Hellgate_2();
		Assert.Equal(new object[] { "4Force Online Dwarf's Town", "4Force Online Friend List", "4Force Online Raid List", "4Force Online Boss Heart", "4Force Online Map Boss 0 Wildland" }, Loads);
		Assert.Equal("ogre", ObscuredPrefs.GetString("LOAD_RAID_BOSS"));
		// The normal-mode toggle still acts after hunting and sets BOSS_MODE back to 0.
		s.Toggle_Game_mode_normal();
		Assert.Equal(0, ObscuredPrefs.GetInt("BOSS_MODE"));
	}

	[Fact]
	public void S13_Unknown_boss_key_hunts_nowhere()
	{
		var s = BossScreen();
		// With no saved index the screen uses spawn 0, now named with an unknown key, so Hunting
		// loads nothing and back loads nothing after it.
		s.respawn_hellgate_1[0].name = "NOBODY";
		Host.Step();
		s.Button_Hunting();
		s.Button_back();
		Assert.Empty(Loads);
	}

	// ---- A ----

	[Fact]
	public void A1_One_rewarded_ad_after_three_days()
	{
		// A start time five days back passes the three-day rule: Initialize runs during attach
		// with the game id and false, and within three frames the rewarded zone is shown once and
		// end_flag set.
		ObscuredPrefs.SetString("PLAYER_START_TIME", DateTime.Now.AddDays(-5).ToString());
		var ads = Make<UnityAds>("Ads");
		Assert.Equal(new object[] { "YOUR_UNITY_ADS_GAME_ID", false }, Args("Advertisement.Initialize").Single());
		Assert.False(ads.end_flag);
		Host.Step(3);
		Assert.Equal("rewardedVideoZone", Args("Advertisement.Show").Single());
		Assert.True(ads.end_flag);
	}

	[Fact]
	public void A1_Payers_flagged_and_new_players_get_no_ad()
	{
		// Each gate alone must block the ad: paid flag, server ads flag 1, or a start time only
		// two days back, which overrides the five days set first.
		foreach (var gate in new Action[] { () => ObscuredPrefs.SetInt("PAYMENT_FLAG", 1), () => ObscuredPrefs.SetInt("UNITY3D_ADS_FLAG", 1), () => ObscuredPrefs.SetString("PLAYER_START_TIME", DateTime.Now.AddDays(-2).ToString()) })
		{
			// The constructor's reset runs once per test, so each pass resets by hand.
			Host.Reset();
			Host.Quiet = true;
			ObscuredPrefs.SetString("PLAYER_START_TIME", DateTime.Now.AddDays(-5).ToString());
			gate();
			var ads = Make<UnityAds>("Ads");
			Host.Step(3);
			// No Advertisement call of any kind is made, yet end_flag is still set.
			Assert.DoesNotContain(Host.Calls, c => c.Api.StartsWith("Advertisement."));
			Assert.True(ads.end_flag);
		}
	}

	[Fact]
	public void A2_Master_switch_drops_the_banner()
	{
		Make<Admob>("Admob");
		Rig();
		Lobby();
		// A room on Map_0 holding one remote player, Boss; while Boss is master the rig spawns and
		// the banner stays.
		Host.AddServerRoom("Map_0", "r", 8, true, true, "Boss");
		Assert.True(Host.RunUntil(() => PhotonNetwork.room != null, 60));
		Host.Step();
		Assert.NotNull(GameObject.Find("Rig(Clone)"));
		Assert.Empty(Host.CallsTo("BannerView.Destroy"));
		// Removing the master makes the local player master, and the banner is destroyed once.
		Host.RemoveRemotePlayer(PhotonNetwork.masterClient);
		Assert.True(PhotonNetwork.isMasterClient);
		Assert.Single(Host.CallsTo("BannerView.Destroy"));
	}

	[Fact]
	public void A2_Master_spawn_has_Admob_destroy_the_banner_once()
	{
		Make<Admob>("Admob");
		Rig();
		Lobby();
		// Joining with no listed room still ends in a room within the limit of 200.
		Assert.True(Host.RunUntil(() => PhotonNetwork.room != null, 200));
		Host.Step();
		Assert.NotNull(GameObject.Find("Rig(Clone)"));
		// bannerView is null before the switch, yet making the local player master still yields
		// exactly one BannerView.Destroy call.
		Assert.Null(Admob.bannerView);
		Host.SetMasterClient(PhotonNetwork.player);
		Assert.Single(Host.CallsTo("BannerView.Destroy"));
	}

	[Fact]
	public void A3_Store_page_link()
	{
		Make<Google_WolfOnline>("Link").Button_Google_WolfOnline();
		Assert.Equal("market://details?id=com.lanmeVan.WolfOnline", Args("Application.OpenURL").Single());
	}

	[Fact]
	public void A4_Third_item_asks_store_for_pack_2_and_credits_nothing_unpaid()
	{
		var item = PointShop(true);
		// Item 2 requests pack 2; the store does not pay, so points, pay count and payment flag
		// stay 0.
		item.SendMessage("OnClick");
		Assert.Equal(2, item.index);
		Assert.Equal(2, Args("InAppStore.Purchase").Single());
		Assert.Equal(0f, ObscuredPrefs.GetFloat("PLAYER_POINT_0"));
		Assert.Equal(0, ObscuredPrefs.GetInt("PLAYER_PAY_0") + ObscuredPrefs.GetInt("PAYMENT_FLAG"));
	}

	[Fact]
	public void A4_Paid_answer_credits_the_pack()
	{
		var item = PointShop(true);
		ObscuredPrefs.SetFloat("PLAYER_POINT_0", 50);
		// The store pays the next purchase: 50 existing points plus pack 2's 1200 gives 1250, and
		// both pay markers become 1.
		Host.StorePaysNext();
		item.SendMessage("OnClick");
		Assert.Equal(1250f, ObscuredPrefs.GetFloat("PLAYER_POINT_0"));
		Assert.Equal(1, ObscuredPrefs.GetInt("PLAYER_PAY_0"));
		Assert.Equal(1, ObscuredPrefs.GetInt("PAYMENT_FLAG"));
	}

	[Fact]
	public void A4_No_shop_component_no_purchase()
	{
		// Without Shop_Point on the Shop_Point object the click asks the store for nothing.
		PointShop(false).SendMessage("OnClick");
		Assert.Empty(Host.CallsTo("InAppStore.Purchase"));
	}

	// ---- helpers ----

	static void SaveSlot1()
	{
		ObscuredPrefs.SetInt("DATA_SAVE_1", 1);
		ObscuredPrefs.SetInt("DATA_CAMP_1", 2);
		ObscuredPrefs.SetInt("DATA_CHARACTER_1", 3);
		ObscuredPrefs.SetString("USER_ID_1", "amy");
		// The grade key has a leading underscore, and the title label's LV comes from it.
		ObscuredPrefs.SetInt("_PLAYER_GRADE_1", 7);
		// Model name is camp name plus character number: camp 2 and character 3 give Oviraptor_3.
		Model("Oviraptor_3", "Player_2");
	}

	static GameObject Model(string name, string layer = null)
	{
		// Models are registered under Players/model/ plus their name, and their clones are found
		// as that name plus (Clone).
		var p = Host.NewPrefab(name);
		if (layer != null) p.layer = LayerMask.NameToLayer(layer);
		Host.RegisterResource("Players/model/" + name, p);
		return p;
	}

	// The title screen as its scene holds it: the script and the scene mover on the main camera.
	static Scene_Start_Game Title()
	{
		return Attach<Scene_Start_Game>(MainCamera(true).gameObject, s => Host.FillPlaceholders(s));
	}

	static Scene_Select_Character CharacterScreen(out UIInput input)
	{
		// Camp 1 and save position 2 mean a new character is written to slot 2 with camp 1.
		ObscuredPrefs.SetInt("PLAYER_CAMP", 1);
		ObscuredPrefs.SetInt("CREATE_PLAYER_SAVE_POSITION", 2);
		var sel = Attach<Scene_Select_Character>(MainCamera(true).gameObject, s => Host.FillPlaceholders(s));
		// The name field: a UIInput with a child Label and the two scripts that handle its text;
		// one frame lets all of them start.
		input = Make<UIInput>("Input ID");
		Obj("Label").AddComponent<UILabel>().transform.parent = input.transform;
		input.gameObject.AddComponent<String_Replace>();
		input.gameObject.AddComponent<Input_ID>();
		Host.Step();
		return sel;
	}

	/// <summary>
	/// Boss keys in tier order: 12 in tier 1, 7 in tier 2, 3 in tier 3, 1 in tier 4.
	/// </summary>
	static readonly string[] Bosses = { "WEREWOLF", "DRAGONIDE", "EVIL_WATCHER", "Hellhound", "MUMMY", "ogre", "TREE_ENT", "VAMPIRE", "TROLL", "skeleton", "CYCLOP", "gargoyle",
		"CERBERUS", "CHIMERA", "Demon", "fishman", "GOLEM", "Cave_Monster", "wyvern", "CYCLOP_big", "bullhound", "Snow_queen", "Hellhound_Boss" };

	// Spawn points named by boss key, tier by tier in Select_Boss_Info's order.
	static Scene_Select_Boss BossScreen()
	{
		// Each spawn is a new object named by its key; renaming one changes which boss it stands
		// for.
		Transform[] Spawns(int from, int n) { return Bosses.Skip(from).Take(n).Select(k => Obj(k).transform).ToArray(); }
		return Attach<Scene_Select_Boss>(MainCamera(true).gameObject, s =>
		{
			// Slices 0-11, 12-18, 19-21 and 22 make Hellhound_Boss, index 22, tier 4's only boss.
			s.respawn_hellgate_1 = Spawns(0, 12); s.respawn_hellgate_2 = Spawns(12, 7);
			s.respawn_hellgate_3 = Spawns(19, 3); s.respawn_hellgate_4 = Spawns(22, 1);
			Host.FillPlaceholders(s);
		});
	}

	// A network player prefab: controller and network script, spawned by Master_Join.
	static GameObject Rig()
	{
		var p = Host.NewPrefab("Rig");
		p.AddComponent<CharacterController>();
		var tpc = p.AddComponent<ThirdPersonController>();
		// The controller gets its Animation component and an idle clip, set both as idleAnimation
		// and as the clip named idle.
		tpc._animation = p.AddComponent<Animation>();
		tpc._animation.AddClip(tpc.idleAnimation = new AnimationClip { name = "idle" });
		p.AddComponent<ThirdPersonNetwork>();
		// Registered at the player path; Master_Join's spawn shows up as Rig(Clone).
		Host.RegisterResource("Players/Compsognathus_0", p);
		return p;
	}

	// A map scene joining its room: Master_Join beside the camera (with its grayscale effect).
	static Master_Join Lobby()
	{
		Host.LevelName = "Map";
		// The main camera gets the GrayscaleEffect, and a second object named Camera is also
		// present.
		MainCamera().gameObject.AddComponent<GrayscaleEffect>();
		Obj("Camera");
		var spawn = Obj("Spawn");
		Obj("Spawn 1").transform.parent = spawn.transform;
		// One spawn parent with child Spawn 1 is Master_Join's only respawn position.
		return Make<Master_Join>("Master", m => m.respawn_positions = new[] { spawn });
	}

	// Three shop items under one parent; the third is the one clicked.
	static Item_Point PointShop(bool withShop)
	{
		// Slot 0, so purchases credit PLAYER_POINT_0 and PLAYER_PAY_0.
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		var shop = Obj("Shop_Point");
		// Points per pack by index: 100, 500, 1200.
		if (withShop) Attach<Shop_Point>(shop, s => s.points = new[] { 100, 500, 1200 });
		var grid = Obj("Grid");
		Obj("Item 0").transform.parent = grid.transform;
		Obj("Item 1").transform.parent = grid.transform;
		var item = Obj("Item 2");
		item.transform.parent = grid.transform;
		var ip = item.AddComponent<Item_Point>();
		// One frame lets Item_Point start; its index is 2, its place under Grid.
		Host.Step();
		return ip;
	}

	// A local HTTP server for WWW: answers `path` with `body`, and the game's server host maps to it.
	static HttpListener Serve(string path, string body)
	{
		// Port 0 picks a free port; the probe is closed so HttpListener can bind the same one.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var http = new HttpListener();
		http.Prefixes.Add("http://127.0.0.1:" + port + "/");
		http.Start();
		// The task ends when the listener is disposed and GetContextAsync throws, which the catch
		// turns into a return.
		System.Threading.Tasks.Task.Run(async () =>
		{
			while (http.IsListening)
			{
				try
				{
					var ctx = await http.GetContextAsync();
					// Only the given path gets the body and 200; every other path gets an empty
					// 404.
					var bytes = Encoding.UTF8.GetBytes(ctx.Request.Url.AbsolutePath == path ? body : "");
					ctx.Response.StatusCode = ctx.Request.Url.AbsolutePath == path ? 200 : 404;
					ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
					ctx.Response.Close();
				}
				catch { return; }
			}
		});
		// The game's server host is sent to this listener.
		Host.MapHost("www.gameserver.example", "127.0.0.1:" + port);
		return http;
	}
}
