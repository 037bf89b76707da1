// U: in-game popups and the player HUD.
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using StandIns;
using UnityEngine;
using Xunit;

public class PopupTests : GameTest
{
	/// <summary>
	/// Each entry is a slash-separated path of child objects under the popup, and InfoRig puts a
	/// UILabel on the last segment of each path. Entries 8 to 11 are the four "Level Point" labels,
	/// in the order attack, defence, speed, strength, which U2 reads with Skip(8).Take(4).
	/// </summary>
	static readonly string[] InfoLabels =
	{
		"Label User ID", "Label User Grade", "Sprite Kill/Label User Kill", "Sprite Death/Label User Death",
		"Sprite Honor/Label User Assist", "Sprite Point/Label User Point", "Sprite Pet Grade/Label Pet Grade",
		"Sprite Pet Strength/Label Pet Stregnth", "Sprite Attack/Label Attack Level Point", "Sprite Defence/Label Defence Level Point",
		"Sprite Speed/Label Speed Level Point", "Sprite Strength/Label Strength Level Point", "Sprite Attack/Label Attack Level",
		"Sprite Defence/Label Defence Level", "Sprite Speed/Label Speed Level", "Sprite Strength/Label Strength Level",
	};

	// The character sheet with its child labels, for slot 0 of a saved character.
	static Popup_Info InfoRig()
	{
		// Slot 0 prefs are written before Popup_Info is attached, so they are already in place
		// when its first frame runs under Host.Step.
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		ObscuredPrefs.SetString("USER_ID_0", "wolf");
		ObscuredPrefs.SetInt("PLAYER_GRADE_0", 7);
		ObscuredPrefs.SetFloat("PLAYER_POINT_0", 2000);
		ObscuredPrefs.SetInt("PET_GRADE_0", 5);
		var g = Obj("Popup_Info", "Popup_Info");
		// Paths share their first segment; for example "Sprite Attack/Label Attack Level Point"
		// and "Sprite Attack/Label Attack Level" must end under one "Sprite Attack" node.
		foreach (var p in InfoLabels)
		{
			var t = g.transform;
			foreach (var n in p.Split('/'))
			{
				var c = t.Find(n);
				// An existing child is reused and only a missing one is created, so a second path
				// through the same sprite does not make a duplicate node that Find could pick
				// instead.
				if (c == null) (c = new GameObject(n).transform).parent = t;
				t = c;
			}
			// Only the leaf gets a label, and the intermediate sprite nodes stay bare objects.
			t.gameObject.AddComponent<UILabel>();
		}
		g.AddComponent<AudioSource>();
		return g.AddComponent<Popup_Info>();
	}

	/// <summary>
	/// Transform.Find returns null for a missing path, so a wrong path fails the test with a
	/// NullReferenceException instead of returning empty text.
	/// </summary>
	static string Text(Component c, string path) { return c.transform.Find(path).GetComponent<UILabel>().text; }

	/// <summary>
	/// The same string is passed as both the name and the third Make argument, for example
	/// "Label_Point".
	/// </summary>
	static UILabel Label(string tag) { return Make<UILabel>(tag, null, tag); }

	[Fact]
	public void U1_GameUI_opens_the_map_under_the_popup_root_once()
	{
		var cam = MainCamera();
		var root = Make<HUDRoot_Popup>("HUDRoot_Popup");
		var joy = Make<UIJoystick>("Joystick", j => j.position = new Vector2(1, 0), "NGUI_JOYSTICK");
		Prefab<Popup_Map>("Popup_Map").gameObject.tag = "Popup_Map";
		var ui = Make<GameUI>("GameUI");
		// No object is tagged Player yet, so this call must not create a map.
		ui.Create_Map();
		Assert.Null(GameObject.FindWithTag("Popup_Map"));
		var player = Make<Rec>("Player", null, "Player");
		ui.Create_Map();
		// Calling it a second time with a player present must still leave exactly one map, which
		// Assert.Single checks.
		ui.Create_Map();
		var map = GameObject.FindWithTag("Popup_Map");
		Assert.Same(root.transform, map.transform.parent);
		Assert.Single(GameObject.FindGameObjectsWithTag("Popup_Map"));
		Assert.Equal(1, player.Count("AttackOFF"));
		// The joystick starts at (1, 0), so a zero position shows that opening the map reset it.
		Assert.Equal(new Vector2(0, 0), joy.position);
		Assert.Equal(false, cam.Arg("CharacterHUD_SetOnOff"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void U2_Popup_Info_shows_the_character_sheet()
	{
		var info = InfoRig();
		// One frame lets the popup fill its labels from the seeded prefs.
		Host.Step();
		Assert.Equal("wolf", Text(info, "Label User ID"));
		Assert.Equal("Lv02Lv02", Text(info, "Label User Grade"));
		Assert.Equal("2000", Text(info, "Sprite Point/Label User Point"));
		Assert.Equal(new[] { "1480", "1380", "1279", "1179" }, InfoLabels.Skip(8).Take(4).Select(p => Text(info, p)));
		Assert.Equal("Lv.1", Text(info, "Sprite Speed/Label Speed Level"));
		Assert.Equal("6", Text(info, "Sprite Pet Grade/Label Pet Grade"));
		Assert.Equal("4.5", Text(info, "Sprite Pet Strength/Label Pet Stregnth"));
	}

	[Fact]
	public void U3_Popup_Info_spends_points_else_offers_the_shop_and_close_refreshes_the_HUD()
	{
		var cam = MainCamera();
		var root = Make<HUDRoot_Popup>("HUDRoot_Popup");
		Prefab<Popup_Point>("Popup_Point", p => { p.label = p.gameObject.AddComponent<UILabel>(); p.gameObject.tag = "Popup_Notice"; });
		var info = InfoRig();
		var label = Label("Label_Point");
		var player = Make<Rec>("Player", null, "Player");
		player.gameObject.AddComponent<RPC_Damage>();
		Host.Step();
		// With 2000 points, one attack upgrade costs the 1480 that U2 shows, which leaves 2000 -
		// 1480 = 520. The attack status level goes from 0 to 1, and the next cost shown is 1960.
		info.Button_Attack();
		Assert.Equal(520f, ObscuredPrefs.GetFloat("PLAYER_POINT_0"));
		Assert.Equal(1, ObscuredPrefs.GetInt("STATUS_LEVEL_0_0"));
		Assert.Equal("1960", Text(info, "Sprite Attack/Label Attack Level Point"));
		Assert.Equal("Lv.2", Text(info, "Sprite Attack/Label Attack Level"));
		Assert.True(player.Got("SetStatus"));
		// 520 is below 1960, so the second press opens the not-enough-points notice under
		// HUDRoot_Popup instead of spending.
		info.Button_Attack();
		var notice = GameObject.FindWithTag("Popup_Notice");
		Assert.Same(root.transform, notice.transform.parent);
		Assert.Equal("You do not have enough points. Would you like to move to the point purchase screen?", notice.GetComponent<UILabel>().text);
		// Speed is pressed with the notice still open and 520 points against a speed cost of 1279.
		// It must neither add a second notice nor raise STATUS_LEVEL_2_0.
		info.Button_Speed();
		// Closing while the notice is up leaves the popup alive, and the HUD point label still
		// shows the old 2000.
		info.Button_Close();
		Assert.Single(GameObject.FindGameObjectsWithTag("Popup_Notice"));
		Assert.Equal(0, ObscuredPrefs.GetInt("STATUS_LEVEL_2_0"));
		Assert.True(info != null && label.text == "2000");
		// The notice is dismissed first, so the next Button_Close destroys the popup, makes the
		// player reload and update, and refreshes the HUD to 520.
		notice.GetComponent<Popup_Point>().Button_No();
		info.Button_Close();
		Assert.True(info == null && player.Got("Load_Player_Data") && player.Got("Update_Info"));
		Assert.Equal("520", label.text);
		Assert.Equal(true, cam.Arg("CharacterHUD_SetOnOff"));
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Pairs of map button suffix and the scene name that button loads. Even indices hold the
	/// suffixes and odd indices hold the scenes.
	/// </summary>
	static readonly string[] MapButtons =
	{
		"trolls_stone", "4Force Online Troll's Stone", "barbarians_wood", "4Force Online Barbarian's Wood",
		"fishing_combat", "4Force Online Fishing Combat", "fishing", "4Force Online Fishing",
		"dwarfs_town", "4Force Online Dwarf's Town", "combat_field", "4Force Online Combat Filed",
		"great_wildness", "4Force Online Great wildness", "knightsfield", "4Force Online knights's field",
		"voiceless_forest", "4Force Online Voiceless Forest", "hellgate_2", "Dinos Online Map Desert",
		"hellgate_3", "Dinos Online Map PVP", "Stone_Mountain_Guardian", "WolfOnline_Map_Mountain_Guardian",
		"Snow_Guardian", "WolfOnline_Map_Snow_Guardian", "HellGate", "WolfOnline_Map_Hell",
	};

	/// <summary>
	/// Each press uses a new Popup_Map, so per-popup guards do not carry from one press to the
	/// next.
	/// </summary>
	static void Press(string button) { Make<Popup_Map>("Popup_Map").SendMessage("Button_" + button); }

	[Fact]
	public void U4_Map_area_buttons_move_once_and_not_to_the_same_scene()
	{
		// The current level is one of the table's scenes, so its button must not reload it.
		Host.LevelName = "4Force Online Fishing";
		MainCamera(true);
		for (int i = 0; i < MapButtons.Length; i += 2) Press(MapButtons[i]);
		// Odd entries are boxed to object so the list compares element by element with Loads.
		var scenes = Enumerable.Range(0, MapButtons.Length / 2).Select(i => (object)MapButtons[2 * i + 1]).ToList();
		scenes.Remove("4Force Online Fishing");
		Assert.Equal(scenes, Loads);
		Host.LevelName = "Map";
		// Clearing recorded calls leaves Loads holding only the second half's loads.
		Host.Calls.Clear();
		var map = Make<Popup_Map>("Popup_Map");
		map.Button_fishing();
		// Both presses go to one popup, and only one load may result. Home on that same popup adds
		// no further load.
		map.Button_fishing();
		map.Button_Home();
		Assert.Equal(new object[] { "4Force Online Fishing" }, Loads);
		// The scene left from, "Map", is stored before moving.
		Assert.Equal("Map", ObscuredPrefs.GetString("MOVE_SCENE_PREV"));
	}

	[Fact]
	public void U4_Map_first_visits_route_through_their_intro_and_Home_flags_the_ad()
	{
		MainCamera(true);
		// The first visit sets KINGKONG_PRE and goes to the intro scene. The second press loads
		// the map itself.
		Press("hellgate_1");
		Assert.Equal(1, ObscuredPrefs.GetInt("KINGKONG_PRE"));
		Press("hellgate_1");
		Press("hell");
		// This flag is in plain PlayerPrefs, not ObscuredPrefs. The first "hell" press shows the
		// story scene, and the second goes to boss selection.
		Assert.Equal(1, PlayerPrefs.GetInt("BOSS_STORY_FLAG"));
		Press("hell");
		Press("Home");
		// Home sets the interstitial ad flag and loads the start scene, which is the last entry in
		// the expected list.
		Assert.Equal(1, ObscuredPrefs.GetInt("ADMOB_INTERTITIAL"));
		Assert.Equal(new object[] { "Dinos Online Map Kingkong Pre", "Dinos Online Map Kingkong", "Dinos_Online_Boss_Story",
			"4Force Online Select Boss", "4Force Online Start Game" }, Loads);
	}

	[Fact]
	public void U5_Network_dialog_closes_popups_and_offers_reconnect_or_title()
	{
		Host.LevelName = "4Force Online Fishing";
		var cam = MainCamera(true);
		var map = Obj("Popup_Map", "Popup_Map");
		var web = Make<Rec>("WebView", null, "WebView");
		var net = Make<Popup_Network>("Popup_Network", p => p.label = Obj("label").AddComponent<UILabel>());
		Host.Step();
		// Unity's overloaded == reports destroyed objects as null, while the C# reference still
		// reaches the recorded calls. So web can be both destroyed and checked for Close.
		Assert.True(map == null && web == null && web.Got("Close"));
		Assert.Equal(false, cam.Arg("CharacterHUD_SetOnOff"));
		Assert.Equal("The network connection has been lost. Would you like to reconnect?", net.label.text);
		net.Button_Yes();
		// Yes reloads the current level and No loads the start scene, and No also sets the ad
		// flag.
		net.Button_No();
		Assert.Equal(new object[] { "4Force Online Fishing", "4Force Online Start Game" }, Loads);
		Assert.Equal(1, ObscuredPrefs.GetInt("ADMOB_INTERTITIAL"));
		Host.Step();
		// The dialog stays open while no room is joined. It goes away on the first frame after
		// EnterRoom.
		Assert.True(net != null);
		Host.EnterRoom("r");
		Host.Step();
		Assert.True(net == null);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void U6_Point_popups_ask_once_to_open_the_point_shop()
	{
		var cam = MainCamera(true);
		var p = Make<Popup_Point>("Popup_Point", x => x.label = x.gameObject.AddComponent<UILabel>());
		var n = Make<Popup_Point_New>("Popup_Point_New", x => x.label = x.gameObject.AddComponent<UILabel>());
		Assert.Equal("Would you like to move to the point purchase screen?", p.label.text);
		Assert.Equal("Hold my hand if you want to be strong.", n.label.text);
		p.SendMessage("Set_Label", "more?");
		Assert.Equal("more?", p.label.text);
		p.Button_Yes();
		// A second Yes on the same popup must not load again, so the two popups give exactly two
		// shop loads.
		p.Button_Yes();
		n.Button_Yes();
		n.Button_Yes();
		Assert.Equal(new object[] { "4Force Online Shop Point", "4Force Online Shop Point" }, Loads);
		n.Button_No();
		Assert.True(n == null);
		Assert.Equal(true, cam.Arg("CharacterHUD_SetOnOff"));
	}

	[Fact]
	public void U7_Hunter_notices_show_their_text_and_close_after_5_s()
	{
		var root = Make<HUDRoot_Popup>("HUDRoot_Popup");
		Prefab<Popup_Infomation>("Popup_information", p => p.label = p.gameObject.AddComponent<UILabel>());
		Prefab<Popup_Infomation>("Notice/Popup_Message", p => p.label = p.gameObject.AddComponent<UILabel>());
		var view = Make<RPC_Damage>("Hunter").gameObject.AddComponent<PhotonView>();
		Host.DeliverRpc(view, "Net_Show_Hunter", PhotonNetwork.player, "bob hunted you");
		// The result message prefab is "Notice/Popup_Message". Its clone is found by name
		// anywhere, and the information clone is looked up under HUDRoot_Popup.
		Host.DeliverRpc(view, "Net_Show_Hunter_Result", PhotonNetwork.player, "key", 1);
		var box = root.transform.Find("Popup_information(Clone)");
		var msg = GameObject.Find("Popup_Message(Clone)");
		Assert.Equal("bob hunted you", box.GetComponent<UILabel>().text);
		Assert.Equal("key", msg.GetComponent<UILabel>().text);
		// Both notices survive 4.9 s and are gone by 5.1 s, which brackets a 5 s lifetime.
		Host.Advance(4.9f);
		Assert.True(box != null && msg != null);
		Host.Advance(0.2f);
		Assert.True(box == null && msg == null);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void U8_Best_player_notice_shows_and_its_button_removes_it()
	{
		var best = Make<Popup_Best_Player>("Popup_Best_Player", b => b.label = Obj("label").AddComponent<UILabel>());
		Host.Step();
		Assert.Equal("Best Player", best.label.text);
		best.Button_Best_Player();
		Assert.True(best == null);
	}

	/// <summary>
	/// Builds a networked name tag with view ID 1001 and the given owner. Both tags in U9 share
	/// that ID and differ only by owner, and Serialize then streams the owner's state into the
	/// copy.
	/// </summary>
	static HUDText_Parent_Check HudLabel(int owner, string name, string grade)
	{
		var g = Obj("HUDText");
		var v = g.AddComponent<PhotonView>();
		v.viewID = 1001; v.ownerId = owner;
		g.AddComponent<HUDText>().Set_mList_Label(name);
		return Attach<HUDText_Parent_Check>(g, h => (h.grade_label = g.AddComponent<UILabel>()).text = grade);
	}

	[Fact]
	public void U9_Name_label_follows_its_player_and_goes_with_it()
	{
		var hudRoot = Make<HUDRoot>("HUDRoot");
		Host.EnterRoom("r");
		var parent = Obj("Player");
		parent.AddComponent<PhotonView>().viewID = 7;
		var pivot = new GameObject("Pivot").transform;
		pivot.parent = parent.transform;
		pivot.position = new Vector3(1, 2, 3);
		var mine = HudLabel(PhotonNetwork.player.ID, "bob", "Lv02");
		var copy = HudLabel(Host.AddRemotePlayer("amy").ID, "", "");
		Host.Step();
		// A tag owned by a remote player is moved under HUDRoot after one frame.
		Assert.Same(hudRoot.transform, copy.transform.parent);
		Host.Serialize(mine.GetComponent<PhotonView>(), copy.GetComponent<PhotonView>());
		Assert.Equal("Lv02", copy.grade_label.text);
		// No follow target exists until Set_Parent has given the owner's tag a parent.
		Assert.Null(copy.GetComponent<UIFollowTarget>());
		mine.SendMessage("Set_Parent", parent);
		Host.Serialize(mine.GetComponent<PhotonView>(), copy.GetComponent<PhotonView>());
		// The parent's view ID 7 travels in the stream, and the copy resolves it to the parent's
		// child named "Pivot".
		Assert.Same(pivot, copy.GetComponent<UIFollowTarget>().target);
		Assert.Equal("bob", copy.GetComponent<HUDText>().Get_mList_Label());
		Host.Step();
		Assert.Equal(pivot.position, copy.transform.position);
		var go = mine.gameObject;
		Object.Destroy(parent);
		// Two frames after the parent is destroyed, only the owner's tag is removed, through
		// PhotonNetwork.Destroy. The copy stays.
		Host.Step(2);
		Assert.Equal(go, Args("PhotonNetwork.Destroy").Single());
		Assert.True(mine == null && copy != null);
	}

	[Fact]
	public void U10_Player_HUD_shows_points_exp_and_grade()
	{
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		ObscuredPrefs.SetFloat("PLAYER_POINT_0", 10);
		ObscuredPrefs.SetFloat("PLAYER_EX_0", 100);
		ObscuredPrefs.SetInt("PLAYER_GRADE_0", 1);
		var point = Label("Label_Point");
		var ex = Label("Ex Label Point");
		var grade = Label("Grade_Label_Point");
		var bar = Make<UISlider>("Bar", null, "Progress Bar Ex");
		var hud = Make<RPC_Damage>("Player", null, "Player");
		Host.Step();
		Assert.Equal(new[] { "10", "EX: 100 / 1080", "1" }, new[] { point.text, ex.text, grade.text });
		// The bar value is the shown exp over its cap, 100 / 1080 ≈ 0.0926, compared to 4 decimal
		// places.
		Assert.Equal(0.0926f, bar.value, 4);
		Assert.Equal(200f, hud.exp);
		Assert.Equal(15f, hud.point);
	}

	[Fact]
	public void U10_Player_HUD_skips_missing_labels()
	{
		var hud = Make<RPC_Damage>("Player", null, "Player");
		Host.Step();
		// Update_Info runs with none of the HUD labels present, and it must log no errors and
		// leave exp at 100.
		hud.SendMessage("Update_Info");
		Assert.Empty(Host.Errors);
		Assert.Equal(100f, hud.exp);
	}
}
