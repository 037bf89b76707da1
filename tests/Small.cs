// Z: small scripts (main-thread queue, layers, diagnostics, resources, server XML, ID lookups, prefs reset).
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CodeStage.AntiCheat.ObscuredTypes;
using StandIns;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test runs after the base constructor's Host.Reset, and the assembly runs tests one at a
/// time, which matters because Perform's queue and PlayerPrefs are static and shared.
/// </summary>
public class SmallTests : GameTest
{
	[Fact]
	public void Z1_Perform_runs_one_queued_task_per_Update_in_order()
	{
		var done = new List<int>();
		Make<Perform>("perform");
		// k copies i so each closure keeps its own index; a C# for loop has one shared i, so
		// capturing it directly would make every task add 3.
		for (int i = 0; i < 3; i++) { int k = i; Perform.OnMainThread(() => done.Add(k)); }
		// One frame runs only the first task; Step(3) is one more frame than the two tasks left,
		// so the result also shows nothing runs twice and the order is kept.
		Host.Step();
		Assert.Equal(new[] { 0 }, done);
		Host.Step(3);
		Assert.Equal(new[] { 0, 1, 2 }, done);
	}

	[Fact]
	public void Z1_Perform_drops_tasks_beyond_100_waiting()
	{
		int n = 0;
		// All 105 tasks are queued before any Perform exists, so nothing drains until its Update
		// starts.
		for (int i = 0; i < 105; i++) Perform.OnMainThread(() => n++);
		Make<Perform>("perform");
		// 110 frames are more than enough at one task per frame, so n stopping at 100 means the
		// five beyond the limit were dropped, not merely delayed.
		Host.Step(110);
		Assert.Equal(100, n);
	}

	[Fact]
	public void Z2_Physics_IgnoreLayerCollision_ignores_BG()
	{
		// The object is on the Player layer; after one frame exactly one IgnoreLayerCollision call
		// is expected, pairing that layer with BG and true.
		Attach<Physics_IgnoreLayerCollision>(Obj("wolf", layer: "Player"));
		Host.Step();
		Assert.Equal(new object[] { LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("BG"), true }, Args("Physics.IgnoreLayerCollision").Single());
	}

	[Fact]
	public void Z3_PingTest_twins_log_format_and_ping_time()
	{
		// Two types share the name PingTest, so each is fetched from the assembly that holds a
		// known type: the one with Scene_Move and the one with ThirdPersonController2.
		Obj("c#").AddComponent(typeof(Scene_Move).Assembly.GetType("PingTest"));
		Obj("js").AddComponent(typeof(ThirdPersonController2).Assembly.GetType("PingTest"));
		// The assertions compare the whole log, so the first frame must add only 123.46 and the
		// second only -1; any other log line fails them.
		Host.Step();
		Assert.Equal(new[] { "123.46" }, Host.Log);
		Host.Step();
		Assert.Equal(new[] { "123.46", "-1" }, Host.Log);
	}

	[Fact]
	public void Z4_LoadResources_sets_texture_unless_name_empty()
	{
		var tex = new Texture2D(4, 4);
		Host.RegisterResource("Tex/A", tex);
		var a = Obj("a"); a.AddComponent<MeshRenderer>();
		// Attach sets the path before Awake, as the scene would.
		Attach<LoadResources>(a, l => l.name = "Tex/A");
		var b = Obj("b"); var old = new Texture2D(2, 2);
		b.AddComponent<MeshRenderer>().material.mainTexture = old;
		// b's script gets no setup, which is the empty-name case; its renderer's existing texture
		// must survive the frame.
		Attach<LoadResources>(b);
		Host.Step();
		Assert.Same(tex, a.GetComponent<Renderer>().material.mainTexture);
		Assert.Same(old, b.GetComponent<Renderer>().material.mainTexture);
	}

	// A one-page HTTP server on a free loopback port, standing in for the game's server.
	static HttpListener Serve(string body, out int port)
	{
		// Binding port 0 lets the OS pick a free loopback port; the probe is stopped at once so
		// HttpListener can take the same port.
		var t = new TcpListener(IPAddress.Loopback, 0);
		t.Start(); port = ((IPEndPoint)t.LocalEndpoint).Port; t.Stop();
		var l = new HttpListener();
		l.Prefixes.Add("http://127.0.0.1:" + port + "/");
		l.Start();
		// The reply loop runs on a background thread so it cannot keep the test process alive;
		// disposing the listener makes GetContext throw, and the catch ends the loop.
		new Thread(() =>
		{
			try
			{
				while (true)
				{
					var c = l.GetContext();
					// Only the ServerInfo.xml path gets the body; status is chosen from the byte
					// length, so any other path, or an empty body, yields 404.
					var b = Encoding.UTF8.GetBytes(c.Request.Url.AbsolutePath == "/LifeOfBlackTiger/Info/ServerInfo.xml" ? body : "");
					c.Response.StatusCode = b.Length > 0 ? 200 : 404;
					c.Response.OutputStream.Write(b, 0, b.Length);
					c.Response.Close();
				}
			}
			catch { }
		}) { IsBackground = true }.Start();
		return l;
	}

	[Fact]
	public void Z5_LoadXML_stores_room_count_from_server()
	{
		// The using block disposes the listener at the end, which also stops the serving thread.
		using (var server = Serve("<X><ROOM><COUNT>12</COUNT></ROOM></X>", out int port))
		{
			Host.MapHost("www.gameserver.example", "127.0.0.1:" + port);
			// NETWORK 1 is what makes LoadXML fetch; the next test shows it skips without it.
			PlayerPrefs.SetInt("NETWORK", 1);
			Make<LoadXML>("xml");
			// The download is asynchronous, so frames run until ROOM COUNT turns non-zero or the
			// 2000 limit passes; the COUNT element's 12 must then be stored.
			Assert.True(Host.RunUntil(() => PlayerPrefs.GetInt("ROOM COUNT") != 0, 2000));
			Assert.Equal(12, PlayerPrefs.GetInt("ROOM COUNT"));
		}
	}

	[Fact]
	public void Z5_LoadXML_offline_skips_and_error_is_logged()
	{
		// Without NETWORK, three frames must log no ERROR line.
		Make<LoadXML>("offline");
		Host.Step(3);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("ERROR"));
		// With NETWORK on but no mapped host or server, the fetch fails: an ERROR: line is
		// expected and ROOM COUNT stays 0.
		PlayerPrefs.SetInt("NETWORK", 1);
		Make<LoadXML>("online");
		Host.Step(3);
		Assert.Contains(Host.Log, l => l.StartsWith("ERROR: "));
		Assert.Equal(0, PlayerPrefs.GetInt("ROOM COUNT"));
	}

	[Fact]
	public void Z6_Player_ID_lookups_by_RPC()
	{
		// START_CHARACTER is slot plus one, so 1 selects slot 0 and its USER_ID_0, wolf1.
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		ObscuredPrefs.SetString("USER_ID_0", "wolf1");
		Host.EnterRoom("R");
		var asker = Host.AddRemotePlayer("asker");
		var r = Make<Player_Report>("report", x => x.gameObject.AddComponent<PhotonView>().viewID = 5);
		Host.Step();
		// The remote asker requests the ID; the reply must be a single RPC from view 5,
		// Net_Set_Player_ID, aimed at the asker and carrying wolf1.
		Host.DeliverRpc(r.GetComponent<PhotonView>(), "Net_Get_Player_ID", asker, asker);
		Assert.Equal(new object[] { 5, "Net_Set_Player_ID", asker, "wolf1" }, Args("PhotonView.RPC").Single());
		// A view owned by player 2 on an object named wolf_2; when Master_Join is told user 2 is
		// wolf1, it must find this object by owner and log its name.
		var owned = Obj("wolf_2").AddComponent<PhotonView>();
		owned.viewID = 2001; owned.ownerId = 2;
		var mj = Make<Master_Join>("master", x => x.gameObject.AddComponent<PhotonView>().viewID = 1);
		Host.DeliverRpc(mj.GetComponent<PhotonView>(), "Master_Join_Set_User_ID", asker, 2, "wolf1");
		Assert.True(Logged("Master_Join_Set_User_ID: wolf_2"));
	}

	[Fact]
	public void Z7_ThirdPersonController2_Init_Date_clears_day_and_life_prefs()
	{
		var keys = new[] { "DATETIME_HOUR", "DayOfYear", "WOLF_LIFE", "PLAYER_LIFE", "PLAYER_HUNGRY" };
		// Every key starts at 5, so reading 0 afterwards shows each was cleared.
		foreach (var k in keys) PlayerPrefs.SetInt(k, 5);
		// A tagged joystick, a main camera and a CharacterController on the wolf are all in place
		// before the controller is attached.
		Obj("joystick", "NGUI_JOYSTICK").AddComponent<UIJoystick>();
		Obj("Camera", "MainCamera").AddComponent<Camera>();
		var g = Obj("wolf");
		g.AddComponent<CharacterController>();
		var c = Attach<ThirdPersonController2>(g);
		// Init_Date is called directly, with no frame in between.
		c.Init_Date();
		Assert.All(keys, k => Assert.Equal(0, PlayerPrefs.GetInt(k)));
	}
}
