// C: anti-cheat checks (level-cost limits, admin tools, master audits, encrypted prefs).
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using StandIns;
using UnityEngine;
using Xunit;

public class AntiCheatTests : GameTest
{
	/// <summary>
	/// Count of PhotonView.RPC records already handed on by Relay, so that each record reaches the
	/// other side at most once. xUnit builds a new instance for each test, so the count starts at 0
	/// every time. C4 sets it directly to skip the audit request.
	/// </summary>
	int relayed;

	/// <summary>
	/// The view id defaults to 7, the same id that the carcass tests in Effects use; MasterRig
	/// passes 3.
	/// </summary>
	static PhotonView View(GameObject g, int id = 7)
	{
		var v = g.AddComponent<PhotonView>();
		v.viewID = id;
		return v;
	}

	/// <summary>
	/// Writes one level into all four STATUS_LEVEL_k prefs with the given suffix. For example,
	/// Levels("_0", 1) sets STATUS_LEVEL_0_0 through STATUS_LEVEL_3_0 to 1. "" writes the keys that
	/// HackCheck reads; "_0" writes the slot-0 keys.
	/// </summary>
	static void Levels(string key, int level)
	{
		for (int k = 0; k < 4; k++) ObscuredPrefs.SetInt("STATUS_LEVEL_" + k + key, level);
	}

	/// <summary>
	/// Record layout as these tests read it: Args[0] is the view id, Args[1] is the method name,
	/// Args[2] is the target (a player or a PhotonTargets value), and the payload starts at
	/// Args[3]. A null `to` matches any target. Each matching call's whole argument array is
	/// returned.
	/// </summary>
	static object[][] Rpcs(string method, object to = null)
	{
		return Host.CallsTo("PhotonView.RPC").Where(c => (string)c.Args[1] == method && (to == null || Equals(c.Args[2], to))).Select(c => c.Args).ToArray();
	}

	// The other client: runs on the same view the RPCs sent to it (or to Others) since the last relay.
	void Relay(PhotonView v, PhotonPlayer to)
	{
		var calls = Host.CallsTo("PhotonView.RPC").Skip(relayed).ToList();
		// Only calls aimed at `to` or at Others are delivered. The sender is set to
		// PhotonNetwork.player, so the receiving code sees this client as the one that sent the
		// call.
		foreach (var c in calls.Where(c => Equals(c.Args[2], to) || Equals(c.Args[2], PhotonTargets.Others)))
			Host.DeliverRpc(v, (string)c.Args[1], PhotonNetwork.player, c.Args.Skip(3).ToArray());
		// The count is read again after delivery, so replies sent while delivering are marked as
		// handled too and are not relayed on the next call.
		relayed = RpcCount;
	}

	static int RpcCount { get { return Host.CallsTo("PhotonView.RPC").Count; } }

	/// <summary>
	/// Application.Quit records count as kicks in these tests.
	/// </summary>
	static int Quits { get { return Host.CallsTo("Application.Quit").Count; } }

	[Fact]
	public void C1_HackCheck_flags_costly_levels_and_HackTest_logs_cost()
	{
		// With all four levels at 250, the check below is expected to flag the player.
		Levels("", 250);
		var hc = Make<HackCheck>("hack");
		Make<HackTest>("test", t => { t.Attack_Level = 1; t.Defence_Level = 1; t.Speed_Level = 1; t.Strngth_Level = 1; });
		// One step runs HackTest, which at level 1 in all four stats logs a cost of 6638.
		Host.Step();
		Assert.True(Logged("need_point: 6638"));
		hc.Check_Hack();
		// A float sum, so the test checks a range around 4.27e7 rather than an exact value.
		Assert.InRange(hc.need_point, 4.26e7f, 4.28e7f);
		Assert.True(hc.hack_flag);
		Assert.Equal(1, ObscuredPrefs.GetInt("PASS"));
	}

	[Fact]
	public void C1_HackCheck_skips_paying_player()
	{
		Levels("", 250);
		// Same levels as C1, but with this pref set the check is expected to leave both hack_flag
		// and PASS untouched.
		ObscuredPrefs.SetInt("EFFECT_WOLF_FIRE", 2);
		var hc = Make<HackCheck>("hack");
		hc.Check_Hack();
		Assert.False(hc.hack_flag);
		Assert.Equal(0, ObscuredPrefs.GetInt("PASS"));
	}

	// Admin (this client, OSXEditor) and the named target "bad"; the target's side is relayed to the same view.
	PhotonView AdminRig(string search, out PhotonPlayer bad)
	{
		// The existing note calls this client the admin on OSXEditor; the platform is set before
		// the HackSearch component is made.
		Host.Platform = RuntimePlatform.OSXEditor;
		Host.EnterRoom("R");
		bad = Host.AddRemotePlayer("bad");
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		// The search name and check_flag are set in the init callback, before the Step below runs
		// the component's start.
		var hs = Make<HackSearch>("HackSearch", h => { h.check_flag = true; h.search_player_name = search; View(h.gameObject); });
		Host.Step();
		return hs.GetComponent<PhotonView>();
	}

	[Fact]
	public void C2_HackSearch_fetches_unflags_overwrites_and_kicks_named_player()
	{
		var v = AdminRig("bad", out var bad);
		// Level 1 in the slot-0 keys makes the fetched data yield the same 6638 cost log as C1.
		Levels("_0", 1);
		ObscuredPrefs.SetInt("PASS", 1);
		// Each press needs a Step to run the GUI handler and then a Relay to run the target's side
		// on the same view.
		Host.PressGuiButton("Player_Data"); Host.Step(); Relay(v, bad);
		// The reply sent back to this client carries 12 payload values after the view id, method
		// and target.
		Assert.Equal(12, Rpcs("Net_Rcv_Player_Data", PhotonNetwork.player).Single().Length - 3);
		Assert.True(Logged("need_point: 6638"));
		Host.PressGuiButton("Search_Player_Set_UnHack"); Host.Step(); Relay(v, bad);
		Assert.Equal(0, ObscuredPrefs.GetInt("PASS"));
		// The values written here match the payload in the "not master" test: payment flag 1,
		// grade 75, levels 480, 450, 307 and 806.
		Host.PressGuiButton("Search_Player_Set_Data"); Host.Step(); Relay(v, bad);
		Assert.Equal(1, ObscuredPrefs.GetInt("PAYMENT_FLAG"));
		Assert.Equal(75, ObscuredPrefs.GetInt("PLAYER_GRADE_0"));
		Assert.Equal(new[] { 480, 450, 307, 806 }, Enumerable.Range(0, 4).Select(k => ObscuredPrefs.GetInt("STATUS_LEVEL_" + k + "_0")));
		Assert.Equal(0, Quits);
		// Only the Set_Hack order kicks: PASS goes to 1 and exactly one quit is recorded.
		Host.PressGuiButton("Search_Player_Set_Hack"); Host.Step(); Relay(v, bad);
		Assert.Equal(1, ObscuredPrefs.GetInt("PASS"));
		Assert.Equal(1, Quits);
	}

	[Fact]
	public void C2_HackSearch_no_name_match_sends_nothing()
	{
		// No player is named "nobody", so none of the three buttons sends an RPC. The log shows
		// the name that was compared.
		AdminRig("nobody", out _);
		foreach (var b in new[] { "Search_Player_Set_UnHack", "Search_Player_Set_Data", "Search_Player_Set_Hack" }) Host.PressGuiButton(b);
		Host.Step();
		Assert.Empty(Host.CallsTo("PhotonView.RPC"));
		Assert.True(Logged("_photonPlayer.name: bad"));
	}

	[Fact]
	public void C2_HackSearch_ignores_requests_and_orders_from_a_player_who_is_not_master()
	{
		var v = AdminRig("bad", out var bad);
		ObscuredPrefs.SetInt("PASS", 1);
		// Each call arrives from "bad" rather than from the master, so the test expects no reply
		// and no pref change.
		Host.DeliverRpc(v, "Net_Rcv_And_Send_Player_Data", bad, bad);
		Host.DeliverRpc(v, "Net_Player_UnHack", bad);
		Host.DeliverRpc(v, "Net_Player_Set_Data", bad, 1, 75, 480, 450, 307, 806);
		Assert.Empty(Rpcs("Net_Rcv_Player_Data"));
		Assert.Equal(1, ObscuredPrefs.GetInt("PASS"));
		Assert.Equal(0, ObscuredPrefs.GetInt("PAYMENT_FLAG"));
		// PASS is cleared first so that a quit order that ran would show up as PASS 1.
		ObscuredPrefs.SetInt("PASS", 0);
		Host.DeliverRpc(v, "Net_Player_Quit", bad);
		Assert.Equal(0, ObscuredPrefs.GetInt("PASS"));
		Assert.Equal(0, Quits);
	}

	// A fresh spawn of New_Hack_Search with slot-0 grade 10, the four levels and extra prefs; the quits recorded.
	static int Spawn(int level, Action prefs = null)
	{
		// Reset lets one test spawn several times; C3 expects 0 quits after an earlier spawn quit,
		// so the records start fresh.
		Host.Reset();
		Host.Quiet = true;
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		ObscuredPrefs.SetInt("PLAYER_GRADE_0", 10);
		Levels("_0", level);
		prefs?.Invoke();
		Make<New_Hack_Search>("hack");
		Host.Step();
		return Quits;
	}

	[Fact]
	public void C3_New_Hack_Search_local_check_quits_costly_player()
	{
		// Grade 10 with all four levels at 50 logs a cost of 1948903. That is over the limit, so
		// the player is quit and PASS is set.
		Assert.Equal(1, Spawn(50));
		Assert.True(Logged("need_point: 1948903"));
		Assert.Equal(1, ObscuredPrefs.GetInt("PASS"));
		// Level 10 passes the check. PASS reading 0 also shows that Reset cleared the previous
		// spawn's prefs.
		Assert.Equal(0, Spawn(10));
		Assert.Equal(0, ObscuredPrefs.GetInt("PASS"));
	}

	[Fact]
	public void C3_New_Hack_Search_skips_flagged_payers_and_raised_limit()
	{
		// Raising this pref to 2e6, just above the 1948903 cost, stops the quit.
		Assert.Equal(0, Spawn(50, () => ObscuredPrefs.SetFloat("HACK_FREE_MAX_POINT_21", 2e6f)));
		Assert.Equal(0, ObscuredPrefs.GetInt("PASS"));
		// A payment flag, or a PASS already set, also stops the local quit at the same cost.
		Assert.Equal(0, Spawn(50, () => ObscuredPrefs.SetInt("PAYMENT_FLAG", 1)));
		Assert.Equal(0, Spawn(50, () => ObscuredPrefs.SetInt("PASS", 1)));
	}

	PhotonView MasterRig(out PhotonPlayer p)
	{
		Host.EnterRoom("R");
		p = Host.AddRemotePlayer("p");
		// No Platform is set here, unlike AdminRig; the view gets id 3.
		var h = Make<New_Hack_Search>("HackSearch", x => View(x.gameObject, 3));
		Host.Step();
		return h.GetComponent<PhotonView>();
	}

	[Fact]
	public void C4_New_Hack_Search_master_audits_and_kicks_bad_grade()
	{
		var v = MasterRig(out var p);
		// No audit request is sent before 10 s; one is sent by 10.1 s, aimed at Others.
		Host.Advance(9.8f);
		Assert.Empty(Rpcs("Net_Rcv_And_Send_Player_Data"));
		Host.Advance(0.3f);
		Assert.Equal(PhotonTargets.Others, Rpcs("Net_Rcv_And_Send_Player_Data").Single()[2]);
		// Marks the request as relayed, so the Relay below carries only the quit order.
		relayed = RpcCount;
		// Player p reports about itself with payment flag 0 and grade 80; the master answers with
		// a single quit aimed at p.
		Host.DeliverRpc(v, "Net_Rcv_Player_Data", p, p, "x", 0, 80, 0, 0, 0, 0, 0, "dev", 0f);
		Assert.Single(Rpcs("Net_Player_Quit", p));
		// Relaying the order to p runs it on this same view, which is why PASS and the quit show
		// up here.
		Relay(v, p);
		Assert.Equal(1, ObscuredPrefs.GetInt("PASS"));
		Assert.Equal(1, Quits);
	}

	[Fact]
	public void C4_New_Hack_Search_heeds_only_the_master_and_each_player_for_itself()
	{
		var v = MasterRig(out var p);
		var q = Host.AddRemotePlayer("q");
		// The data is about p but comes from q, so it is ignored.
		Host.DeliverRpc(v, "Net_Rcv_Player_Data", q, p, "x", 0, 80, 0, 0, 0, 0, 0, "dev", 0f);
		Assert.Empty(Rpcs("Net_Player_Quit"));
		// Once p is master, q's request and quit order are both ignored, while p's own request
		// gets one reply.
		Host.SetMasterClient(p);
		Host.DeliverRpc(v, "Net_Rcv_And_Send_Player_Data", q, q);
		Host.DeliverRpc(v, "Net_Player_Quit", q);
		Assert.Empty(Rpcs("Net_Rcv_Player_Data"));
		Assert.Equal(0, Quits);
		Host.DeliverRpc(v, "Net_Rcv_And_Send_Player_Data", p, p);
		Assert.Single(Rpcs("Net_Rcv_Player_Data", p));
	}

	[Fact]
	public void C4_New_Hack_Search_payer_limit_defaults_to_1e8()
	{
		var v = MasterRig(out var p);
		// For a payer, 600 in the first level stays under the 1e8 limit and 700 goes over it.
		Host.DeliverRpc(v, "Net_Rcv_Player_Data", p, p, "x", 1, 10, 600, 0, 0, 0, 0, "dev", 0f);
		Assert.Empty(Rpcs("Net_Player_Quit"));
		Host.DeliverRpc(v, "Net_Rcv_Player_Data", p, p, "x", 1, 10, 700, 0, 0, 0, 0, "dev", 0f);
		Assert.Single(Rpcs("Net_Player_Quit", p));
	}

	/// <summary>
	/// Finds a class named ObscuredPrefs_Test by name in the given type's assembly. Two assemblies
	/// each define one, so typeof cannot tell them apart.
	/// </summary>
	static Type Twin(Type inAssembly) { return inAssembly.Assembly.GetType("ObscuredPrefs_Test"); }

	[Fact]
	public void C5_ObscuredPrefs_Test_twins_share_encrypted_prefs()
	{
		Obj("c#").AddComponent(Twin(typeof(Scene_Move)));
		Obj("java").AddComponent(Twin(typeof(ThirdPersonController2)));
		// Each twin's prefs are read right after AddComponent, before any Step, so each twin
		// writes its key as soon as it is added.
		Assert.Equal("minhoo c#", ObscuredPrefs.GetString("PLAYER_START_TIME_C"));
		Assert.Equal("tester java", ObscuredPrefs.GetString("PLAYER_START_TIME_JAVA"));
		Host.Step();
		Assert.Contains("ObscuredPrefs_Test C#: minhoo c#", Host.Log);
		Assert.Contains("ObscuredPrefs_Test JAVA#: tester java", Host.Log);
		Assert.Contains("ObscuredPrefs_Test JAVA: tester java", Host.Log);
		// Both twins log the C# key, so that line appears twice; this shows the encrypted prefs
		// are shared between them.
		Assert.Equal(2, Host.Log.Count(l => l == "ObscuredPrefs_Test C#: minhoo c#"));
	}

	[Fact]
	public void C5_ObscuredPrefs_Test_missing_key_logs_empty()
	{
		Obj("c#").AddComponent(Twin(typeof(Scene_Move)));
		Host.Step();
		// With only one twin present, the JAVA key was never written and logs as empty text.
		Assert.Contains("ObscuredPrefs_Test JAVA#: ", Host.Log);
	}
}
