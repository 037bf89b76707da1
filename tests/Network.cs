// N: network play over the Photon stand-in: joining, friends, raid lists, ranking, reports, howl, chest, sync.
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using StandIns;
using UnityEngine;
using Xunit;

public class NetworkTests : GameTest
{
	/// <summary>
	/// Scene name that the start-scene asserts compare against. It is expected after a lost
	/// connection, after a pause, and from the back buttons of the friend and raid lists.
	/// </summary>
	const string Start = "4Force Online Start Game";

	// Master_Join on "Master_Join"; 4 respawn points with one child each (yaw 30); camera with mover, rec, GrayscaleEffect.
	static Master_Join JoinRig(string scene, Action<Master_Join> setup = null)
	{
		// The level name is set before Master_Join is made. The tests find it as the first part of
		// the pool name sent to ConnectToMaster: scene "Field" gives "Field_0_pass", and scene
		// "Raid" gives "Raid_hard_private_…".
		Host.LevelName = scene;
		// Every join test runs with START_CHARACTER at 1, while the per-slot keys they seed
		// (USER_ID_0, PLAYER_GRADE_0, DATA_CAMP_0) all end in _0.
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		// The camera gets a GrayscaleEffect so N3 can assert that it is switched off after joining
		// and back on after the ragdoll spawn.
		MainCamera(true).gameObject.AddComponent<GrayscaleEffect>();
		var pts = new GameObject[4];
		// Four respawn roots. Root i holds one child "Point_i" at (i, 0, 5). N3 seeds DATA_CAMP_0
		// as 1 and expects the player to appear at Point_1, which it finds with transform.Find
		// under respawn_positions[1].
		for (int i = 0; i < 4; i++)
		{
			pts[i] = Obj("Respawn_" + i);
			var c = Obj("Point_" + i).transform;
			c.parent = pts[i].transform;
			c.position = new Vector3(i, 0, 5);
			// Yaw 30 is the value N3 reads back as the x of the camera's Set_originRotation
			// argument. The y there is a separate 20.
			c.eulerAngles = new Vector3(0, 30, 0);
		}
		// The setup callback runs inside the same initializer after respawn_positions is assigned.
		// Overrides such as raid_boss or room_count therefore sit beside the spawn array rather
		// than replacing it.
		return Make<Master_Join>("Master_Join", m => { m.respawn_positions = pts; setup?.Invoke(m); });
	}

	// A list screen script with a UIReuseGrid child and placeholder references.
	static T ListRig<T>(string name) where T : Component
	{
		// The grid is parented under the script only after Make returns. Every list test steps the
		// host or waits with RunUntil before reading the grid, so the list sees its UIReuseGrid
		// child by then.
		var t = Make<T>(name, x => Host.FillPlaceholders(x));
		Obj("Grid").AddComponent<UIReuseGrid>().transform.parent = t.transform;
		return t;
	}

	static Friend_List FriendRig(string list)
	{
		// The saved friend list is one slash-separated string. N5 shows "alice/bob" becoming two
		// grid cells, and an added id being appended as "/carol".
		ObscuredPrefs.SetString("FRIEND_LIST", list);
		var f = ListRig<Friend_List>("Friend_List");
		// One step is taken here so the list has read FRIEND_LIST and sized its grid before any
		// assert. N5 checks MaxCellData right after this returns.
		Host.Step();
		return f;
	}

	/// <summary>
	/// The grid is looked up on the child created by ListRig, not on the list script's own object.
	/// </summary>
	static UIReuseGrid Grid(Component c) { return c.GetComponentInChildren<UIReuseGrid>(); }

	/// <summary>
	/// Sets the view id and owner directly on a new PhotonView. The default owner 0 is the value
	/// PlayerTests also uses for its scene-owned prey and carcasses.
	/// </summary>
	static PhotonView View(GameObject g, int id, int owner = 0)
	{
		var v = g.AddComponent<PhotonView>();
		v.viewID = id;
		v.ownerId = owner;
		return v;
	}

	/// <summary>
	/// Each ranking gets its own view and label. N10 makes two, with ids 1 and 2, so Host.Serialize
	/// can write one and read into the other.
	/// </summary>
	static PVP_Ranking Ranking(string name, int id)
	{
		var g = Obj(name);
		var v = View(g, id);
		return Attach<PVP_Ranking>(g, r => { r._PhotonView = v; r.label = Obj(name + " label").AddComponent<UILabel>(); });
	}

	/// <summary>
	/// Flattens the ranking into alternating player and kill-count entries, so a whole ordering is
	/// compared in one assert. For p2 with 5 kills ahead of the local player with 2, it yields {
	/// p2, 5, me, 2 }.
	/// </summary>
	static object[] Flat(PVP_Ranking r) { return r._RANKING_DARA.SelectMany(d => new object[] { d.player, d.kill_count }).ToArray(); }

	static int Count(string api) { return Host.CallsTo(api).Count; }

	[Fact]
	public void N1_Master_Join_connects_to_the_raid_pool_and_flags_a_bad_grade()
	{
		// Android selects the SERVER_VERSION_ANDROID key, and its 1.2 appears as the "_1.2" part
		// of the pool name asserted below.
		Host.Platform = RuntimePlatform.Android;
		ObscuredPrefs.SetString("USER_ID_0", "Bob");
		// These three raid keys are the only raid settings seeded. The expected pool name carries
		// "hard", "private" and the boss "p" taken from LOAD_RAID_BOSS.
		ObscuredPrefs.SetInt("BOSS_MODE", 1);
		ObscuredPrefs.SetInt("BOSS_SINGLE_FLAG", 1);
		ObscuredPrefs.SetString("LOAD_RAID_BOSS", "p");
		ObscuredPrefs.SetFloat("SERVER_VERSION_ANDROID", 1.2f);
		// Grade 80 with a start time 30 days back still sets PASS to 1. The next test shows grade
		// 72 reached on the same day doing the same.
		ObscuredPrefs.SetInt("PLAYER_GRADE_0", 80);
		ObscuredPrefs.SetString("PLAYER_START_TIME", DateTime.Now.AddDays(-30).ToString());
		JoinRig("Raid", m => m.raid_boss = true);
		Host.Step();
		// The arguments are server, port 5055, app id and pool name. The pool name reads as scene,
		// difficulty, privacy, boss, version and the "_pass" suffix joined by underscores.
		Assert.Equal(new object[] { "app-us.exitgamescloud.com", 5055, "YOUR_PHOTON_APP_ID", "Raid_hard_private_p_1.2_pass" }, Args("PhotonNetwork.ConnectToMaster").Single());
		Assert.Equal(1, ObscuredPrefs.GetInt("PASS"));
		// Both the Photon player name and the authentication user id are taken from USER_ID_0.
		Assert.Equal("Bob", PhotonNetwork.playerName);
		Assert.Equal("Bob", PhotonNetwork.AuthValues.UserId);
		// raid_boss set on the rig shows up as RAID_BOSS_FLAG 1. The Field test below leaves
		// raid_boss unset and reads 0.
		Assert.Equal(1, ObscuredPrefs.GetInt("RAID_BOSS_FLAG"));
	}

	[Fact]
	public void N1_Grade_70_reached_within_a_day_goes_to_the_pass_pool()
	{
		ObscuredPrefs.SetInt("PLAYER_GRADE_0", 72);
		// The start time is "now", so grade 72 counts as reached within a day. With no raid
		// settings, the pool name shrinks to scene, "0" and "pass".
		ObscuredPrefs.SetString("PLAYER_START_TIME", DateTime.Now.ToString());
		JoinRig("Field");
		Host.Step();
		// Index 3 of the ConnectToMaster arguments is the pool name.
		Assert.Equal("Field_0_pass", ((object[])Args("PhotonNetwork.ConnectToMaster").Single())[3]);
		Assert.Equal(1, ObscuredPrefs.GetInt("PASS"));
		Assert.Equal(0, ObscuredPrefs.GetInt("RAID_BOSS_FLAG"));
	}

	[Fact]
	public void N2_Random_join_fails_then_a_room_is_created_after_2_s()
	{
		// room_count 8 is expected to come back as maxPlayers in the RoomOptions passed to
		// CreateRoom, and later on the joined room.
		JoinRig("Field", m => m.room_count = 8);
		// No server rooms were registered, so the random join made within three steps has nothing
		// to join and fails.
		Host.Step(3);
		Assert.Equal(1, Count("PhotonNetwork.JoinRandomRoom"));
		// Room creation waits 2 s after the failure. At 1.9 s there is still no CreateRoom; the
		// extra 0.2 s crosses the limit and exactly one call appears.
		Host.Advance(1.9f);
		Assert.Empty(Host.CallsTo("PhotonNetwork.CreateRoom"));
		Host.Advance(0.2f);
		var c = (object[])Args("PhotonNetwork.CreateRoom").Single();
		// Only the prefix is fixed: the scene name "Field" after "TestRoom", then 0. Whatever
		// follows is left free.
		Assert.StartsWith("TestRoomField0", (string)c[0]);
		Assert.Equal(8, ((RoomOptions)c[1]).maxPlayers);
		// One more step completes the creation. The local client is then in the room as its
		// master.
		Host.Step();
		Assert.Equal(8, PhotonNetwork.room.maxPlayers);
		Assert.True(PhotonNetwork.isMasterClient);
	}

	[Fact]
	public void N2_Private_raid_in_an_empty_lobby_creates_one_room()
	{
		// BOSS_SINGLE_FLAG marks a private raid. With an empty lobby, four steps must yield
		// exactly one CreateRoom, not repeated attempts.
		ObscuredPrefs.SetInt("BOSS_SINGLE_FLAG", 1);
		JoinRig("Raid", m => m.raid_boss = true);
		Host.Step(4);
		Assert.Single(Host.CallsTo("PhotonNetwork.CreateRoom"));
		Assert.NotNull(PhotonNetwork.room);
	}

	[Fact]
	public void N2_Following_a_friend_joins_the_saved_room_or_shows_the_error()
	{
		// Mode 1 follows a friend. The saved room "R" and app version "Town" lead to the server
		// room registered under "Town_0", which the friend "amy" is in.
		ObscuredPrefs.SetInt("SEARHC_FRIEND_MOVE_SCENE", 1);
		ObscuredPrefs.SetString("SEARHC_FRIEND_MOVE_SCENE_room", "R");
		ObscuredPrefs.SetString("SEARHC_FRIEND_MOVE_SCENE_appVersion", "Town");
		Host.AddServerRoom("Town_0", "R", 8, true, true, "amy");
		JoinRig("Field");
		Host.Step(3);
		Assert.Equal(new object[] { "R" }, Args("PhotonNetwork.JoinRoom"));
		Assert.Equal("R", PhotonNetwork.room.name);
		// The follow flag drops back to 0 once used, so a later join does not repeat the move.
		Assert.Equal(0, ObscuredPrefs.GetInt("SEARHC_FRIEND_MOVE_SCENE"));
		// The second case starts from a reset host with mode 2. It is expected to show the
		// friend-join error popup within 3 s and never fall back to creating a room.
		Host.Reset();
		Host.Quiet = true;
		ObscuredPrefs.SetInt("SEARHC_FRIEND_MOVE_SCENE", 2);
		JoinRig("Field");
		Host.Advance(3);
		Assert.NotNull(GameObject.Find("Popup_Error_Friend_Join(Clone)"));
		Assert.Empty(Host.CallsTo("PhotonNetwork.CreateRoom"));
	}

	[Fact]
	public void N3_Joined_room_spawns_the_player_and_the_master_spawns_scene_objects()
	{
		// DATA_CAMP_0 1 selects respawn point 1, DATA_CHARACTER_0 2 selects
		// "Players/velociraptor_2", and RAGDOLL_NAME names the prefab used after death.
		ObscuredPrefs.SetInt("DATA_CAMP_0", 1);
		ObscuredPrefs.SetInt("DATA_CHARACTER_0", 2);
		ObscuredPrefs.SetString("RAGDOLL_NAME", "Players/Ragdoll_1");
		var m = JoinRig("Field");
		// The master instantiates scene objects in this order: the "Boss" requested by
		// LoadSceneObject, then "Server_Performance" and "HackSearch".
		Make<LoadSceneObject>("Boss spot", l => l.load_object_name = "Boss");
		Assert.True(Host.RunUntil(() => PhotonNetwork.room != null));
		var spot = m.respawn_positions[1].transform.Find("Point_1");
		// Instantiate gets prefab path, position, rotation and group 0. Position and rotation are
		// those of the Point_1 child under respawn root 1.
		Assert.Equal(new object[] { "Players/velociraptor_2", spot.position, spot.rotation, 0 }, Args("PhotonNetwork.Instantiate")[0]);
		Assert.Equal(30f, ((Vector2)Camera.main.GetComponent<Rec>().Arg("Set_originRotation")).x, 3);
		Assert.Equal(20f, ((Vector2)Camera.main.GetComponent<Rec>().Arg("Set_originRotation")).y);
		Assert.False(Camera.main.GetComponent<GrayscaleEffect>().enabled);
		Assert.Equal(new object[] { "Boss", "Server_Performance", "HackSearch" }, Host.CallsTo("PhotonNetwork.InstantiateSceneObject").Select(c => c.Args[0]));
		// Create_Gorilla becomes the second Instantiate, "Players/Gorilla", and records
		// GORILLA_FLAG as 1.
		m.gameObject.SendMessage("Create_Gorilla", spot);
		Assert.Equal("Players/Gorilla", ((object[])Args("PhotonNetwork.Instantiate")[1])[0]);
		Assert.Equal(1, ObscuredPrefs.GetInt("GORILLA_FLAG"));
		var player = GameObject.Find("velociraptor_2(Clone)");
		// The ragdoll message takes the live player object. After one step that object is
		// destroyed, the ragdoll named by RAGDOLL_NAME is the third Instantiate, and grayscale is
		// on again.
		m.gameObject.SendMessage("Network_Create_Ragdoll", player);
		Host.Step();
		// Unity's overloaded == reports a destroyed object as null, which is how this and later
		// destruction asserts work.
		Assert.True(player == null);
		Assert.Equal("Players/Ragdoll_1", ((object[])Args("PhotonNetwork.Instantiate")[2])[0]);
		Assert.True(Camera.main.GetComponent<GrayscaleEffect>().enabled);
	}

	[Fact]
	public void N4_Connection_loss_leaves_for_the_start_scene()
	{
		JoinRig("Field");
		Host.Step(2);
		// Losing reach to Photon while playing sends the client to the start scene on the next
		// step and sets ADMOB_INTERTITIAL to 1.
		Host.PhotonReachable = false;
		Host.Step();
		Assert.Equal(Start, Loads.First());
		Assert.Equal(1, ObscuredPrefs.GetInt("ADMOB_INTERTITIAL"));
		// A pause after the connection is already lost makes no Disconnect call.
		Host.SendToAll("OnApplicationPause", true);
		Assert.Empty(Host.CallsTo("PhotonNetwork.Disconnect"));
	}

	[Fact]
	public void N4_Pause_disconnects_and_so_leaves()
	{
		JoinRig("Field");
		Host.Step();
		// Pausing disconnects at once, but the start-scene load only happens on the following
		// step, so Loads is still empty here.
		Host.SendToAll("OnApplicationPause", true);
		Assert.Equal(1, Count("PhotonNetwork.Disconnect"));
		Assert.Empty(Loads);
		Host.Step();
		Assert.Equal(new object[] { Start }, Loads);
		Assert.Equal(1, ObscuredPrefs.GetInt("ADMOB_INTERTITIAL"));
	}

	[Fact]
	public void N5_Friend_list_loads_adds_and_deletes_saved_ids()
	{
		var f = FriendRig("alice/bob");
		var grid = Grid(f);
		// Two saved ids give two cells. The Photon name and user id are the device id, not a saved
		// user id.
		Assert.Equal(2, grid.MaxCellData);
		Assert.Equal(Host.DeviceId, PhotonNetwork.playerName);
		Assert.Equal(Host.DeviceId, PhotonNetwork.AuthValues.UserId);
		f.searchID_Label.text = "carol";
		// Adding copies the search label into the list, appends it as cell 2 with its index, and
		// clears the label.
		f.Button_FriendADD();
		Assert.Equal("alice/bob/carol", ObscuredPrefs.GetString("FRIEND_LIST"));
		var cell = (ItemCellData)grid.GetCellData(2);
		Assert.Equal(2, cell.Index);
		Assert.Equal("carol", cell.player_id);
		Assert.Equal("", f.searchID_Label.text);
		// An add with the now-empty label and an add of the existing "bob" both change nothing, so
		// the list stays at three entries.
		f.Button_FriendADD();
		f.searchID_Label.text = "bob";
		f.Button_FriendADD();
		Assert.Equal(3, grid.MaxCellData);
		Assert.Equal("alice/bob/carol", ObscuredPrefs.GetString("FRIEND_LIST"));
		// Deleting cell 1 ("bob") rewrites the saved string without it and shrinks the grid.
		// friendInfo_room now has one slot for each of the two remaining friends.
		f.Delete_Friend(grid.GetCellData(1));
		Assert.Equal(2, grid.MaxCellData);
		Assert.Equal("alice/carol", ObscuredPrefs.GetString("FRIEND_LIST"));
		Assert.Equal(2, f.friendInfo_room.Length);
	}

	[Fact]
	public void N6_Refresh_searches_35_servers_for_friends_and_their_rooms()
	{
		// Android with version 1.5 and grade 3 puts the first connection on "4Force Online
		// Barbarian's Wood_1.5". The friend "alice" waits in room R1 on the Jungle DRAGONIDE pool.
		Host.Platform = RuntimePlatform.Android;
		ObscuredPrefs.SetFloat("SERVER_VERSION_ANDROID", 1.5f);
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		ObscuredPrefs.SetInt("PLAYER_GRADE_0", 3);
		Host.AddServerRoom("4Force Online Map Boss 3 Jungle_normal_DRAGONIDE_1.5", "R1", 8, true, true, "alice", "zed");
		var f = FriendRig("alice/bob");
		f.Button_Refresh();
		Assert.Equal(new object[] { "app-us.exitgamescloud.com", 5055, "YOUR_PHOTON_APP_ID", "4Force Online Barbarian's Wood_1.5" }, Args("PhotonNetwork.ConnectToMaster")[0]);
		// Progress is read right after the first connect ("2%") and after the sweep ends ("100%").
		Assert.Equal("2%", f.label_progress.text);
		// proccessing_flag clears only when the sweep is done. By then ConnectToMaster has been
		// called 35 times, once per server.
		Assert.True(Host.RunUntil(() => !f.proccessing_flag));
		Assert.Equal("100%", f.label_progress.text);
		Assert.Equal(35, Count("PhotonNetwork.ConnectToMaster"));
		// Result arrays follow the saved order. alice is online in R1 on the Jungle scene, which
		// is the app version cut before "_normal"; bob is offline with a null room.
		Assert.Equal(new[] { "online", "offline" }, f.friendInfo_onoffline);
		Assert.Equal(new[] { "R1", null }, f.friendInfo_room);
		Assert.Equal("4Force Online Map Boss 3 Jungle", f.friendInfo_appVersion_scene[0]);
		Assert.Equal("2 completed search", f.label_server_state.text);
		Assert.True(f.button_add.activeSelf);
	}

	[Fact]
	public void N6_Empty_friend_list_does_not_connect()
	{
		var f = FriendRig("");
		// With no saved friends the refresh button is hidden. Calling Button_Refresh anyway
		// connects nowhere and keeps it hidden.
		Assert.False(f.button_refresh.activeSelf);
		f.Button_Refresh();
		Assert.Empty(Host.CallsTo("PhotonNetwork.ConnectToMaster"));
		Assert.False(f.button_refresh.activeSelf);
	}

	[Fact]
	public void N7_Friend_list_back_goes_to_start_or_town_and_pause_drops_connection()
	{
		MainCamera(true);
		var f = FriendRig("alice");
		// With MOVE_SCENE_PREV unset, back loads the start scene and disconnects.
		f.Button_Back();
		Assert.Equal(new object[] { Start }, Loads);
		Assert.Equal(1, Count("PhotonNetwork.Disconnect"));
		// With MOVE_SCENE_PREV set, camp 2 goes to "4Force Online knights's field". Camp 4 loads
		// nothing, so Loads stays at two entries.
		ObscuredPrefs.SetString("MOVE_SCENE_PREV", "x");
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		ObscuredPrefs.SetInt("DATA_CAMP_0", 2);
		f.Button_Back();
		Assert.Equal("4Force Online knights's field", Loads.Last());
		ObscuredPrefs.SetString("MOVE_SCENE_PREV", "x");
		ObscuredPrefs.SetInt("DATA_CAMP_0", 4);
		f.Button_Back();
		Assert.Equal(2, Loads.Count);
		// A refresh followed by a pause brings the recorded Disconnect calls to four, and the
		// connection ends Disconnected.
		f.Button_Refresh();
		Host.SendToAll("OnApplicationPause", true);
		Assert.Equal(4, Count("PhotonNetwork.Disconnect"));
		Assert.Equal(ConnectionState.Disconnected, PhotonNetwork.connectionState);
	}

	[Fact]
	public void N8_Raid_list_shows_rooms_the_grade_allows()
	{
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		// Two boss rooms on the same map with version "_0". With no grade seeded, only the
		// WEREWOLF room is listed and the DRAGONIDE one is left out.
		Host.AddServerRoom("4Force Online Map Boss 3 Jungle_normal_WEREWOLF_0", "W", 8, true, true, "a", "b");
		Host.AddServerRoom("4Force Online Map Boss 3 Jungle_normal_DRAGONIDE_0", "D", 8, true, true, "c");
		// Refresh reloads the current level by index, so Loads holds 5 before Back adds the start
		// scene.
		Host.LevelIndex = 5;
		MainCamera(true);
		var r = ListRig<Raid_List>("Raid_List");
		Assert.True(Host.RunUntil(() => r.label_server_state.text.Contains("completed")));
		// The raid list sweeps 23 servers, against the friend list's 35.
		Assert.Equal(23, Count("PhotonNetwork.ConnectToMaster"));
		Assert.Equal(1, Grid(r).MaxCellData);
		var cell = (ItemCellData)Grid(r).GetCellData(0);
		// The cell puts the boss name with "HUNTING...." in player_id and the map part of the app
		// version in scene_id.
		Assert.Equal("WEREWOLF HUNTING....", cell.player_id);
		Assert.Equal("4Force Online Map Boss 3 Jungle", cell.scene_id);
		Assert.Equal("(3)completed search(3)", r.label_server_state.text);
		Assert.Equal("100%", r.label_progress.text);
		r.Button_Refresh();
		r.Button_Back();
		Assert.Equal(new object[] { 5, Start }, Loads);
	}

	[Fact]
	public void N9_Boss_info_counts_rooms_and_players_then_disconnects()
	{
		// Three rooms hold 2, 2 and 1 players, and one more user "u" is on the server. The
		// expected "player: 6" is those 5 plus 1.
		const string v = "4Force Online Map Boss 4 Lava_normal_Hellhound_Boss_0";
		Host.AddServerRoom(v, "a", 8, true, true, "p1", "p2");
		Host.AddServerRoom(v, "b", 8, true, true, "p3", "p4");
		Host.AddServerRoom(v, "c", 8, true, true, "p5");
		Host.AddServerUser(v, "u");
		// The client is already in a room, so Connect_Server first disconnects, then connects to
		// pool v for argument 22.
		Host.EnterRoom("town");
		var s = Make<Select_Boss_Info>("Select_Boss_Info", x => Host.FillPlaceholders(x));
		s.gameObject.SendMessage("Connect_Server", 22);
		Assert.Equal(new[] { "PhotonNetwork.Disconnect", "PhotonNetwork.ConnectToMaster" }, Host.Calls.Select(c => c.Api));
		Assert.Equal(v, ((object[])Args("PhotonNetwork.ConnectToMaster").Single())[3]);
		// While connecting, the label reads "room: cheking...". One step later the counts are
		// shown and a second Disconnect closes the session.
		Assert.Equal("room: cheking...", s.room_info.text);
		Host.Step();
		Assert.Equal("room: 3", s.room_info.text);
		Assert.Equal("player: 6", s.player_info.text);
		Assert.Equal(2, Count("PhotonNetwork.Disconnect"));
		Assert.False(PhotonNetwork.connected);
	}

	[Fact]
	public void N10_PVP_ranking_master_sorts_ranks_and_syncs()
	{
		Host.EnterRoom("pvp");
		var p2 = Host.AddRemotePlayer("p2");
		var me = PhotonNetwork.player;
		var r = Ranking("PVP_Ranking", 1);
		var copy = Ranking("Copy", 2);
		// The local kill count starts at 2 and the label shows the local rank, 1 while alone.
		r.gameObject.SendMessage("Set_Update_Kill_Data", 2);
		Assert.Equal("PVP Ranking: 1", r.label.text);
		// p2 reports 5 kills, which puts p2 ahead and moves the local rank to 2.
		Host.DeliverRpc(r._PhotonView, "Net_Set_Kill_Count", p2, p2, 5);
		Assert.Equal(new object[] { p2, 5, me, 2 }, Flat(r));
		Assert.Equal("PVP Ranking: 2", r.label.text);
		// The master tells each player its rank. The call to p2 carries view 1, "Net_Set_Rank",
		// target p2 and rank 1.
		Assert.Equal(new object[] { 1, "Net_Set_Rank", p2, 1 }, Args("PhotonView.RPC").Cast<object[]>().Last(a => a[2] == p2));
		// One more kill adds to the local count, 2 + 1 = 3. p2 stays first with 5.
		r.gameObject.SendMessage("Set_Update_Kill_Data", 1);
		Assert.Equal(new object[] { p2, 5, me, 3 }, Flat(r));
		// Serialization writes the update flag, the row count 2, then the flattened rows. The copy
		// then matches, and writing clears update_flag.
		Assert.Equal(new object[] { true, 2, p2, 5, me, 3 }, Host.Serialize(r._PhotonView, copy._PhotonView));
		Assert.Equal(Flat(r), Flat(copy));
		Assert.False(r.update_flag);
		// When p2 leaves, its row is dropped and the label returns to rank 1.
		Host.RemoveRemotePlayer(p2);
		Assert.Equal(new object[] { me, 3 }, Flat(r));
		Assert.Equal("PVP Ranking: 1", r.label.text);
	}

	[Fact]
	public void N11_Ranking_and_player_lists_fill_close_and_navigate()
	{
		var cam = MainCamera(true);
		Make<Admob>("Admob");
		Host.EnterRoom("r");
		var a = Host.AddRemotePlayer("amy");
		var b = Host.AddRemotePlayer("ben");
		// Ranking rows are seeded directly as amy 3, ben 1, and the ranking list shows them in
		// that order.
		Make<PVP_Ranking>("PVP_Ranking", r => r._RANKING_DARA.AddRange(new[] { new PVP_Ranking.RANKING_DARA { player = a, kill_count = 3 }, new PVP_Ranking.RANKING_DARA { player = b, kill_count = 1 } }));
		var rank = ListRig<PVP_Ranking_List>("PVP_Ranking_List");
		var players = ListRig<Player_List>("Player_List");
		Host.Step(2);
		Assert.Equal(new[] { "amy", "ben" }, new[] { 0, 1 }.Select(i => ((ItemCellData)Grid(rank).GetCellData(i)).player_id));
		Assert.Equal(2, Grid(rank).MaxCellData);
		Assert.Equal(new[] { a, b }, new[] { 0, 1 }.Select(i => ((ItemCellData)Grid(players).GetCellData(i)).player));
		Assert.Equal(2, Grid(players).MaxCellData);
		// Closing destroys the ranking list, turns the character HUD back on and shows the banner
		// once.
		rank.Button_Close();
		Assert.True(rank == null);
		Assert.Equal(true, cam.Arg("CharacterHUD_SetOnOff"));
		Assert.Equal(1, Count("BannerView.Show"));
		// The friend list button loads the "4Force Online Friend List" scene.
		players.Button_Friend_List();
		Assert.Equal(new object[] { "4Force Online Friend List" }, Loads);
	}

	[Fact]
	public void N11_Player_list_outside_a_room_removes_itself()
	{
		// Outside a room, one step is enough for the player list to destroy itself and log the
		// connection-state error.
		var players = ListRig<Player_List>("Player_List");
		Host.Step();
		Assert.True(players == null);
		Assert.True(Logged("Player_List PhotonNetwork.connectionStateDetailed Error"));
	}

	[Fact]
	public void N12_Reports_raise_the_reported_players_counts_and_the_dialog_closes()
	{
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		// USER_ID_0 "wolf1" travels as the sender name with the hero report.
		ObscuredPrefs.SetString("USER_ID_0", "wolf1");
		Host.EnterRoom("r");
		var p2 = Host.AddRemotePlayer("p2");
		var cam = MainCamera();
		Make<Admob>("Admob");
		var player = Make<Rec>("Player", null, "Player");
		Prefab<Rec>("Notice/Popup_Message_Hero");
		var g = Obj("Player_Report", "Player_Report");
		var v = View(g, 7);
		g.AddComponent<Player_Report>();
		var dialog = Make<Popup_Player_Report>("Dialog");
		Host.Step();
		g.SendMessage("Send_Report_Hack", p2);
		g.SendMessage("Send_Report_Hero", p2);
		// Both reports go through view 7 to p2. The hack report carries no sender; the hero report
		// adds "wolf1".
		Assert.Equal(new object[] { new object[] { 7, "Rcv_Report_Hack", p2 }, new object[] { 7, "Rcv_Report_Hero", p2, "wolf1" } }, Args("PhotonView.RPC"));
		// Delivered to the local player, the reports raise REPORT_HACK and REPORT_HERO from 0 to
		// 1. The hero report also opens the hero popup with the sender and refills the "Player"
		// object's HP.
		Host.DeliverRpc(v, "Rcv_Report_Hack", PhotonNetwork.player);
		Host.DeliverRpc(v, "Rcv_Report_Hero", PhotonNetwork.player, "wolf1");
		Assert.Equal(1f, ObscuredPrefs.GetFloat("REPORT_HACK"));
		Assert.Equal(1f, ObscuredPrefs.GetFloat("REPORT_HERO"));
		Assert.Equal("wolf1", GameObject.Find("Popup_Message_Hero(Clone)").GetComponent<Rec>().Arg("Set_Sender"));
		Assert.True(player.Got("Set_HP_Full"));
		// Sending from the dialog destroys it, turns the HUD on and shows the banner. It adds no
		// RPC, so the count stays at the two report calls.
		dialog.Button_Send();
		Assert.True(dialog == null);
		Assert.Equal(true, cam.Arg("CharacterHUD_SetOnOff"));
		Assert.Equal(1, Count("BannerView.Show"));
		Assert.Equal(2, Count("PhotonView.RPC"));
	}

	[Fact]
	public void N13_Howl_calls_the_pack_and_a_packmate_teleports_to_the_caller()
	{
		Host.EnterRoom("r");
		var p2 = Host.AddRemotePlayer("p2");
		var chat = Make<Rec>("Chat Input");
		// The "OurWolf" packmate owned by p2 is the target the howl call is expected to reach.
		View(Obj("Packmate", "OurWolf"), 2001, p2.ID);
		var hg = Obj("Howl");
		var hv = View(hg, 9);
		Obj("Call Receiver").transform.parent = hg.transform;
		Obj("Call Sender").transform.parent = hg.transform;
		var howl = hg.AddComponent<Player_Howl>();
		// One step lets Player_Howl set up with its two child objects before the player exists.
		Host.Step();
		var pg = Obj("Player", "Player");
		pg.transform.position = new Vector3(1, 2, 3);
		View(pg, 2002, p2.ID);
		var anim = pg.AddComponent<Animation>();
		AnimationClip clip = new AnimationClip { name = "howl", length = 1f }, idle = new AnimationClip { name = "idle" };
		anim.AddClip(clip);
		anim.AddClip(idle);
		var tpc = Attach<ThirdPersonController>(pg, t => { t._animation = anim; t.howlAnimation = clip; t.idleAnimation = idle; });
		// Attaching the controller is enough for the howl clip to be set to loop.
		Assert.Equal(WrapMode.Loop, anim["howl"].wrapMode);
		// A howl freezes control, plays the howl clip, sends "Net_Call_ON" to p2 with the player's
		// position (1, 2, 3), and passes p2 to the chat's howl message.
		howl.Button_Howl();
		Assert.False(tpc.isControllable);
		Assert.True(anim.IsPlaying("howl"));
		Assert.Equal(new object[] { 9, "Net_Call_ON", p2, new Vector3(1, 2, 3) }, Args("PhotonView.RPC").Single());
		Assert.Same(p2, chat.Arg("Send_Howl_Message"));
		// Control returns once the 1 s howl clip has run, so Time.time lands between 1 and 1.05.
		Assert.True(Host.RunUntil(() => tpc.isControllable));
		Assert.InRange(Time.time, 1f, 1.05f);
		// A player on the Ragdoll layer ignores an incoming call, and the receiver stays inactive.
		pg.layer = LayerMask.NameToLayer("Ragdoll");
		Host.DeliverRpc(hv, "Net_Call_ON", p2, new Vector3(1, 2, 3));
		var receiver = hg.transform.Find("Call Receiver").gameObject;
		Assert.False(receiver.activeSelf);
		pg.layer = 0;
		Host.DeliverRpc(hv, "Net_Call_ON", p2, new Vector3(1, 2, 3));
		Assert.True(receiver.activeSelf);
		// While the receiver is active, howling again moves the player to the call position raised
		// by 1.3, from (1, 2, 3) to (1, 3.3, 3). It also spawns "Particles/Call_Receiver_Effect".
		howl.Button_Howl();
		Assert.True(Vector3.Distance(new Vector3(1, 3.3f, 3), pg.transform.position) < 1e-4f);
		Assert.Equal("Particles/Call_Receiver_Effect", ((object[])Args("PhotonNetwork.Instantiate").Single())[0]);
	}

	[Fact]
	public void N14_Treasure_box_pays_the_first_toucher_once_then_goes()
	{
		Host.EnterRoom("r");
		var P = Host.AddRemotePlayer("P");
		Treasure_box Box(string name, int id)
		{
			var g = Obj(name);
			View(g, id);
			g.AddComponent<Animation>().AddClip(new AnimationClip { name = "box_open", length = 1f });
			g.AddComponent<AudioSource>();
			// Each box starts at exp 10 and point 5. The box's own start then randomizes both.
			return Attach<Treasure_box>(g, b => { b.exp = 10; b.point = 5; });
		}
		var box = Box("Treasure_box", 1);
		var copy = Box("Copy", 2);
		var hunter = Obj("Hunter", "Player");
		View(hunter, 2001, P.ID);
		var col = hunter.AddComponent<CapsuleCollider>();
		Host.Step();
		// After one step exp is a whole number from 10 to 19 and point lies between 5 and 9.
		Assert.InRange(box.exp, 10f, 19f);
		Assert.InRange(box.point, 5f, 9f);
		Assert.Equal(Math.Floor(box.exp), box.exp);
		// The second touch is ignored. The single reward goes through the hunter's view 2001 to
		// its owner P, with the box's rolled exp and point and source "Treasure_box".
		box.gameObject.SendMessage("OnTriggerEnter", col);
		box.gameObject.SendMessage("OnTriggerEnter", col);
		Assert.Equal(new object[] { 2001, "Net_Last_Damage_Hunter", P, box.exp, box.point, "Treasure_box" }, Args("PhotonView.RPC").Single());
		Assert.True(box.GetComponent<Animation>().IsPlaying("box_open"));
		// Serialization sends the open flag and 0f, and the receiving copy opens as well.
		Assert.Equal(new object[] { true, 0f }, Host.Serialize(box.GetComponent<PhotonView>(), copy.GetComponent<PhotonView>()));
		Assert.True(copy.open_flag);
		// The box still exists at 7.9 s and is gone by 8.1 s.
		Host.Advance(7.9f);
		Assert.False(box == null);
		Host.Advance(0.2f);
		Assert.True(box == null);
	}

	[Fact]
	public void N15_Demo_quick_join_creates_a_room_and_spawns()
	{
		Make<PhotonInit>("PhotonInit");
		Assert.True(Host.RunUntil(() => PhotonNetwork.room != null));
		// The PhotonInit room is "MyRoom", visible, open, for 20 players. The spawned Cube belongs
		// to player 1.
		Assert.Equal(new object[] { "MyRoom", true, true, 20 }, Args("PhotonNetwork.CreateRoom").Single());
		Assert.Equal(1, GameObject.Find("Cube(Clone)").GetComponent<PhotonView>().ownerId);
		Host.Reset();
		Host.Quiet = true;
		Make<Network>("Network");
		Assert.True(Host.RunUntil(() => PhotonNetwork.room != null));
		// Network connects with game version "0.1", creates a room with a null name, and records
		// itself as player 1.
		Assert.Equal(new object[] { "0.1" }, Args("PhotonNetwork.ConnectUsingSettings"));
		Assert.Equal(new object[] { null, true, true, 20 }, Args("PhotonNetwork.CreateRoom").Single());
		Assert.Equal(1, Network.playerWhoIsIt);
		Assert.NotNull(GameObject.Find("Tiger Player Network(Clone)"));
	}

	[Fact]
	public void N16_Remote_copies_are_trimmed_and_follow_the_owner()
	{
		Host.EnterRoom("r");
		var p2 = Host.AddRemotePlayer("p2");
		GameObject Body(string name, int owner)
		{
			var g = Obj(name);
			// View ids follow owner × 1000 + 1, so each body has a distinct id tied to its owner.
			View(g, owner * 1000 + 1, owner);
			g.AddComponent<CharacterController>();
			g.AddComponent<Rigidbody>();
			g.AddComponent<Network_Object_Optimization>();
			g.AddComponent<Network_Rigidbody_Remote>();
			return g;
		}
		var remote = Body("Remote", p2.ID);
		var mine = Body("Mine", PhotonNetwork.player.ID);
		// After one step the remote copy has lost its CharacterController and
		// Network_Object_Optimization and its Rigidbody is kinematic. The owned body keeps all
		// three as they were.
		Host.Step();
		Assert.True(remote.GetComponent<CharacterController>() == null && remote.GetComponent<Network_Object_Optimization>() == null);
		Assert.True(remote.GetComponent<Rigidbody>().isKinematic);
		Assert.True(mine.GetComponent<CharacterController>() != null && mine.GetComponent<Network_Object_Optimization>() != null);
		Assert.False(mine.GetComponent<Rigidbody>().isKinematic);
		var v = remote.GetComponent<PhotonView>();
		// Two stream samples are fed 0.1 s apart, the second with (5, 0, 0). One step later the
		// copy is between 0.07 and 0.1 along x, and 0.2 s after that it rests at 0.5, a tenth of
		// the fed 5.
		Host.FeedStream(v, Vector3.zero, Vector3.zero);
		Host.Advance(0.1f);
		Host.FeedStream(v, Vector3.zero, new Vector3(5, 0, 0));
		Host.Step();
		Assert.InRange(remote.transform.position.x, 0.07f, 0.1f);
		Host.Advance(0.2f);
		Assert.Equal(0.5f, remote.transform.position.x, 3);
	}
}
