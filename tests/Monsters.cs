// B: monsters and bosses — target list, boss AIs, remote copies, raid manager, boss kills, unicorn.
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using StandIns;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using G = Monster_States_Gorilla;

/// <summary>
/// Drives the monster and boss scripts through a simulated host and checks their results. Each test
/// builds scene objects, moves simulated time with Advance, Step or Until, and then checks state
/// fields, the clip an AudioSource is playing, and calls the host has captured (RPCs, network
/// spawns and destroys, physics calls). Rig builds a boss with every component its AI looks up, and
/// Copy adds a PhotonView and a remote script so Host.Serialize can push the master's state into a
/// client copy. Tests that cover both gorilla variants loop over a kong flag and reset the host
/// before each pass. Raid and kill tests share the Raid builder and read results from
/// ObscuredPrefs, the result popup and the captured RPC list.
/// </summary>
public class MonsterTests : GameTest
{
	/// <summary>
	/// The name matters because Animation lookups and IsPlaying match on it. The length defaults to
	/// one second.
	/// </summary>
	static AnimationClip Clip(string name, float length = 1f) { return new AnimationClip { name = name, length = length }; }

	// Boss rig: the AI (isControll as asked) with Rigidbody, its body collider, an Animation holding every clip it
	// names (unset ones get a 1 s clip named after the field), Effect_Sound on an AudioSource (clips s0..s7) and a Rec;
	// a Rec on the object tagged CameraShake.
	static T Rig<T>(Action<T> setup = null, string name = "Boss", bool control = true) where T : MonoBehaviour
	{
		var g = Obj(name);
		g.AddComponent<Rigidbody>();
		var anim = g.AddComponent<Animation>();
		g.AddComponent<AudioSource>();
		// There are eight clips named s0 to s7, so Sound can report which index the AI played.
		// Each is 30 s long, which outlasts the few simulated seconds most tests wait after a
		// sound starts.
		g.AddComponent<Effect_Sound>().clips = Enumerable.Range(0, 8).Select(i => new AudioClip { name = "s" + i, length = 30f }).ToArray();
		g.AddComponent<Rec>();
		// The public clip fields of the AI type are collected once. The same list is used to fill
		// empty fields and then to register every clip with the Animation.
		var clips = typeof(T).GetFields().Where(f => f.FieldType == typeof(AnimationClip) || f.FieldType == typeof(AnimationClip[])).ToList();
		// Inside the callback the defaults are filled before setup runs, so a setup can replace a
		// default clip or flag with its own.
		var ai = Attach<T>(g, a =>
		{
			// A null field or an empty array gets a placeholder named after the field. For
			// example, a field walkAnimation gets a clip called "walkAnimation", which is why the
			// wyvern copy test can check IsPlaying("walkAnimation").
			foreach (var f in clips)
				if (f.GetValue(a) == null || f.GetValue(a) is AnimationClip[] { Length: 0 })
					f.SetValue(a, f.FieldType.IsArray ? new[] { Clip(f.Name) } : Clip(f.Name));
			// GetField returns null when the AI has no body_collider, and the ?. then skips it.
			// Otherwise a component of the field's declared type is added to the rig and assigned.
			var bc = typeof(T).GetField("body_collider");
			bc?.SetValue(a, g.AddComponent(bc.FieldType));
			// Copies pass false here, so only the rig meant to act as master starts in control.
			typeof(T).GetField("isControll")?.SetValue(a, control);
			setup?.Invoke(a);
		});
		// This runs after Attach, so clips that setup swapped in are registered too. A single clip
		// is wrapped in a one-element array so both field kinds share one loop.
		foreach (var f in clips)
			foreach (var c in f.GetValue(ai) as AnimationClip[] ?? new[] { (AnimationClip)f.GetValue(ai) }) anim.AddClip(c);
		// Only one CameraShake object is made per scene. Later rigs reuse it, so Shake counts
		// build up across every rig in a test.
		if (GameObject.FindWithTag("CameraShake") == null) Obj("Shake", "CameraShake").AddComponent<Rec>();
		return ai;
	}

	// A remote-driven copy: the rig (AI off), a scene PhotonView and the remote script, linked.
	static T Copy<T, TR>(string name, Action<TR, T> link = null, Action<T> setup = null) where T : MonoBehaviour where TR : MonoBehaviour
	{
		// The rig is built with control off; whether the copy ends up in control is left to the AI
		// and the room state.
		var ai = Rig(setup, name, false);
		// The view id is one more than the number of views already present. In an empty scene the
		// first copy gets 1 and the next gets 2, so copies never share an id.
		View(ai.gameObject, Object.FindObjectsOfType(typeof(PhotonView)).Length + 1);
		// The remote script is added after the view exists, and link wires it to the AI, usually
		// through its attack_Animals field.
		Attach<TR>(ai.gameObject, r => link?.Invoke(r, ai));
		return ai;
	}

	/// <summary>
	/// Owner 0 is the default. Tests that depend on ownership pass a real player id.
	/// </summary>
	static PhotonView View(GameObject g, int id, int owner = 0)
	{
		var v = g.AddComponent<PhotonView>();
		v.viewID = id;
		v.ownerId = owner;
		return v;
	}

	static PhotonView V(Component c) { return c.GetComponent<PhotonView>(); }
	static PhotonView V(GameObject g) { return g.GetComponent<PhotonView>(); }
	static Rec R(Component c) { return c.GetComponent<Rec>(); }
	/// <summary>
	/// The object is looked up by tag on each call, so it always finds the shared object Rig
	/// created.
	/// </summary>
	static Rec Shake { get { return GameObject.FindWithTag("CameraShake").GetComponent<Rec>(); } }
	static int Layer(string n) { return LayerMask.NameToLayer(n); }
	/// <summary>
	/// This counts the captured IgnoreLayerCollision calls whose third argument equals on. Several
	/// tests expect four enabling calls.
	/// </summary>
	static int Ignored(bool on) { return Host.CallsTo("Physics.IgnoreLayerCollision").Count(c => (bool)c.Args[2] == on); }
	/// <summary>
	/// The test fails if RunUntil reports that the condition was not met within the 6000 limit it
	/// is given.
	/// </summary>
	static void Until(Func<bool> done) { Assert.True(Host.RunUntil(done, 6000)); }

	// The clip its Effect_Sound is playing ("s<index>"), or null.
	static string Sound(Component c)
	{
		var s = c.GetComponent<AudioSource>();
		// A source that has stopped gives null, so a sound that already ended never matches an
		// expected name.
		return s.isPlaying ? s.clip.name : null;
	}

	/// <summary>
	/// With no rotation, Ahead(c, 0.5) is c's position plus (0, 0, 0.5).
	/// </summary>
	static Vector3 Ahead(Component c, float d) { return c.transform.position + c.transform.TransformDirection(Vector3.forward) * d; }

	/// <summary>
	/// This subtracts the right vector. With no rotation, Left(c, 0.5) is c's position plus (-0.5,
	/// 0, 0).
	/// </summary>
	static Vector3 Left(Component c, float d) { return c.transform.position - c.transform.TransformDirection(Vector3.right) * d; }

	// The signed yaw from c's facing to g, in degrees.
	static float Bearing(Component c, GameObject g)
	{
		var l = c.transform.InverseTransformPoint(g.transform.position);
		// Atan2(x, z) gives 0 straight ahead, positive to the right and negative to the left. A
		// local point (-0.5, 0, 0.5) gives -45. The turn tests accept only ±1 degree.
		return Mathf.Atan2(l.x, l.z) * Mathf.Rad2Deg;
	}

	static GameObject Player(Vector3 at, string name = "P")
	{
		// The player gets tag and layer Player and is added straight to users_info, so an AI can
		// see it without waiting for the Player_Info scan.
		var p = Obj(name, "Player", "Player");
		p.transform.position = at;
		Player_Info.users_info.Add(p);
		return p;
	}

	/// <summary>
	/// Objects are matched by name, and cloned prefabs carry the "(Clone)" suffix, as in
	/// "Blood(Clone)".
	/// </summary>
	static List<Rec> Spawned(string name) { return Object.FindObjectsOfType(typeof(Rec)).Cast<Rec>().Where(r => r.name == name).ToList(); }

	/// <summary>
	/// Point i sits at x = i, so an asserted spawn position shows which index was used. For
	/// example, (5, 0, 0) means R5.
	/// </summary>
	static Transform[] Points(int n) { return Enumerable.Range(0, n).Select(i => { var t = Obj("R" + i).transform; t.position = new Vector3(i, 0, 0); return t; }).ToArray(); }

	/// <summary>
	/// Each entry holds the arguments of one PhotonView.RPC call. The asserted shapes start with
	/// the view id and method name, then the target player and the parameters.
	/// </summary>
	static List<object[]> Rpcs { get { return Host.CallsTo("PhotonView.RPC").Select(c => c.Args).ToList(); } }

	/// <summary>
	/// Tests that hold a monster as MonoBehaviour use this to read fields by name, since the two
	/// gorilla types share no shown base type.
	/// </summary>
	static object F(object o, string field) { return o.GetType().GetField(field).GetValue(o); }

	// Master again: a monster fallen below y -100 is removed through the network.
	static void FallsOut(Component m)
	{
		var g = m.gameObject;
		// Most callers handed master to a remote player earlier, so the local player is made
		// master again before the fall.
		Host.SetMasterClient(PhotonNetwork.player);
		// y = -101 is just below the -100 limit.
		m.transform.position = new Vector3(0, -101, 0);
		Host.Step();
		// Exactly one network destroy is expected, and it must target this monster.
		Assert.Same(g, Args("PhotonNetwork.Destroy").Single());
		// Unity's overloaded == treats a destroyed object as null.
		Assert.True(g == null);
	}

	/// <summary>
	/// With test_flag set, the scan runs without joining a room; the next test shows the opposite
	/// case. D carries the Player tag but the Ragdoll layer and is left out.
	/// </summary>
	[Fact]
	public void B1_Target_list_rebuilt_each_second_without_ragdolls()
	{
		Make<Player_Info>("Info", p => p.test_flag = true);
		var a = Obj("A", "Player");
		var b = Obj("B", "OurWolf");
		var c = Obj("C", "EnemyWolf");
		Obj("D", "Player", "Ragdoll");
		Host.Advance(0.9f);
		Assert.Empty(Player_Info.users_info);
		Host.Advance(0.2f);
		// The first scan lands between 0.9 s and 1.1 s.
		Assert.Equal(new[] { a, b, c }, Player_Info.users_info);
		Host.Advance(1f);
		// A second scan gives the same three entries, not six, so the list is rebuilt rather than
		// appended to.
		Assert.Equal(new[] { a, b, c }, Player_Info.users_info);
	}

	/// <summary>
	/// Without test_flag and outside a room, nothing is scanned for 2 s. Once the room is joined,
	/// 0.1 s is enough.
	/// </summary>
	[Fact]
	public void B1_Master_scans_as_soon_as_it_has_joined()
	{
		Make<Player_Info>("Info");
		var a = Obj("A", "Player");
		Host.Advance(2f);
		Assert.Empty(Player_Info.users_info);
		Host.EnterRoom("r");
		Host.Advance(0.1f);
		Assert.Equal(new[] { a }, Player_Info.users_info);
	}

	/// <summary>
	/// The expected timeline is idle until about 3 s, walking until about 8 s, then idle again.
	/// After that comes a strike on a close target, then a leap at a target 2 units ahead.
	/// </summary>
	[Fact]
	public void B2_Demon_roams_chases_hits_and_leaps()
	{
		var d = Rig<Attack_Animals_Demon>();
		Host.Advance(2.9f);
		Assert.Equal(Monster_States_Demon.Idle, d.monster_States);
		Host.Advance(0.2f);
		Assert.Equal(Monster_States_Demon.Walking, d.monster_States);
		Host.Advance(4.8f);
		Assert.Equal(Monster_States_Demon.Walking, d.monster_States);
		Host.Advance(0.2f);
		Assert.Equal(Monster_States_Demon.Idle, d.monster_States);
		var p = Player(Ahead(d, 0.5f));
		Until(() => d.monster_States == Monster_States_Demon.Attack);
		Host.Step();
		// The attack sound starts one frame after the state changes.
		Assert.Equal("s2", Sound(d));
		Host.Advance(0.4f);
		// The hit lands between 0.4 s and 0.6 s into the attack, not when the attack starts.
		Assert.False(R(d).Got("Send_Damage"));
		Host.Advance(0.2f);
		Assert.Same(p, R(d).Arg("Send_Damage"));
		Until(() => d.monster_States == Monster_States_Demon.Idle);
		p.transform.position = Ahead(d, 2f);
		Until(() => Host.CallsTo("Rigidbody.AddRelativeForce").Any());
		// Exactly one forward push of 800 on the local z axis is expected for the leap.
		Assert.Equal(new object[] { d.gameObject, new Vector3(0, 0, 800) }, Host.CallsTo("Rigidbody.AddRelativeForce").Single().Args);
		Assert.Equal("s4", Sound(d));
		Until(() => d.monster_States == Monster_States_Demon.Jump_Attack_End);
		Until(() => d.monster_States == Monster_States_Demon.Chasing);
		// One more frame after Chasing checks that the demon does not drop straight back to Idle.
		Host.Step();
		Assert.NotEqual(Monster_States_Demon.Idle, d.monster_States);
	}

	/// <summary>
	/// The target moves to the demon's left while the strike is under way, and the hit at 0.6 s
	/// must still reach it.
	/// </summary>
	[Fact]
	public void B2_Demon_turns_to_a_target_that_steps_to_its_left_as_it_strikes()
	{
		var d = Rig<Attack_Animals_Demon>(a => a.monster_States = Monster_States_Demon.Walking);
		var p = Player(Ahead(d, 0.5f));
		Until(() => d.monster_States == Monster_States_Demon.Attack);
		p.transform.position = Left(d, 0.5f);
		Host.Advance(0.6f);
		Assert.Same(p, R(d).Arg("Send_Damage"));
	}

	[Fact]
	public void B2_Demon_idles_when_its_target_is_gone()
	{
		// The player stands 10 units away, too far to strike, so the demon chases. Once the target
		// is destroyed it must idle within two frames and play s5.
		var d = Rig<Attack_Animals_Demon>(a => a.monster_States = Monster_States_Demon.Walking);
		var p = Player(new Vector3(0, 0, 10));
		Host.Step(2);
		Assert.Equal(Monster_States_Demon.Chasing, d.monster_States);
		Object.Destroy(p);
		Host.Step(2);
		Assert.Equal(Monster_States_Demon.Idle, d.monster_States);
		Assert.Equal("s5", Sound(d));
	}

	[Fact]
	public void B3_Demon_fireball_charge_and_flame_breath()
	{
		Host.EnterRoom("r");
		var fb = Prefab<Rec>("Particles/FB");
		var flame = Obj("Flame").AddComponent<ParticleSystem>();
		var d = Rig<Attack_Animals_Demon>(a =>
		{
			a.monster_States = Monster_States_Demon.Walking;
			a.fireball = fb.gameObject; a.fireball_transform = a.transform; a.fireballAnimation = Clip("fire", 2f);
			a.flame_ParticleSystems = new[] { flame }; a.flameAnimation = Clip("flame", 2f); a.flame_time = 0;
		});
		var p = Player(new Vector3(0, 0, 30));
		// After 6.5 s a fireball has been spawned toward the player's position raised by 3. With
		// the player at (0, 0, 30), the target is (0, 3, 30).
		Host.Advance(6.5f);
		Assert.Equal(p.transform.position + new Vector3(0, 3, 0), Spawned("FB(Clone)").Single().Arg("Set_Target"));
		// A zero running_attack_time makes the running attack due right away.
		d.running_attack_time = 0;
		Until(() => d.monster_States == Monster_States_Demon.Running_Attack);
		// The running attack turns on four layer-collision ignores and starts the camera shake.
		// The shake is turned off again when the demon returns to Idle.
		Assert.Equal(4, Ignored(true));
		Assert.Equal(true, Shake.Arg("Set_Shake"));
		Until(() => d.monster_States == Monster_States_Demon.Idle);
		Assert.Equal(false, Shake.Arg("Set_Shake"));
		Assert.Same(p, R(d).Arg("Send_Damage"));
		// The large running_attack_time keeps the charge from repeating during the flame check.
		// The health of 46 and the 1-point hit then lead into the Flame state.
		d.running_attack_time = 999;
		d.health = 46;
		d.SendMessage("Damage", 1f);
		Until(() => d.monster_States == Monster_States_Demon.Flame);
		Host.Step();
		// During Flame, emission matches the 2 s flame clip. In End_Flame it is about 1 after one
		// second, and it reaches 0 once that state ends.
		Assert.Equal(2f, flame.emissionRate);
		Until(() => d.monster_States == Monster_States_Demon.End_Flame);
		Host.Advance(1f);
		Assert.InRange(flame.emissionRate, 0.9f, 1.1f);
		Until(() => d.monster_States != Monster_States_Demon.End_Flame);
		Assert.Equal(0f, flame.emissionRate);
	}

	[Fact]
	public void B3_Demon_fireball_at_the_zero_point_spawns_nothing()
	{
		Host.EnterRoom("r");
		var d = Rig<Attack_Animals_Demon>(a => { a.monster_States = Monster_States_Demon.Walking; a.fireball = Prefab<Rec>("Particles/FB").gameObject; a.fireball_transform = a.transform; a.fireballAnimation = Clip("fire", 2f); });
		// The player's position raised by 3 is (0, 0, 0), so the fireball target is the zero
		// vector, and no network spawn may follow.
		d.transform.position = new Vector3(0, -3, 30);
		Player(new Vector3(0, -3, 0));
		Until(() => d.monster_States == Monster_States_Demon.Fireball);
		Host.Advance(1.5f);
		Assert.Empty(Host.CallsTo("PhotonNetwork.Instantiate"));
	}

	[Fact]
	public void B4_Demon_takes_capped_damage_and_dies()
	{
		var blood = Host.NewPrefab("Blood").AddComponent<Rec>();
		// control: false keeps the AI from acting, so only the Damage handling is tested.
		var d = Rig<Attack_Animals_Demon>(a => a.BloodEffect = blood.gameObject, control: false);
		d.transform.position = new Vector3(1, 2, 3);
		Host.Step();
		d.SendMessage("Damage", 100f);
		// A 100-point hit leaves 73.
		Assert.Equal(73f, d.health);
		var b = Spawned("Blood(Clone)").Single();
		Assert.Equal(5, b.Arg("Set_Blood"));
		// The blood is spawned one unit below the boss: (1, 2, 3) becomes (1, 1, 3).
		Assert.Equal(new Vector3(1, 1, 3), b.transform.position);
		// Three more hits bring the total to four, and the boss dies on the fourth, exactly once.
		for (int i = 0; i < 3; i++) d.SendMessage("Damage", 100f);
		Assert.Equal(1, R(d).Count("Death_Boss"));
		Assert.Equal(Layer("Ragdoll_No_Eat"), d.gameObject.layer);
		Assert.Equal("Ragdoll", d.tag);
		Assert.Equal("s6", Sound(d));
		d.SendMessage("Damage", 100f);
		Assert.Equal(1, R(d).Count("Death_Boss"));
		// Four blood effects after five hits means the hit that arrives after death spawns no
		// blood and no second Death_Boss.
		Assert.Equal(4, Spawned("Blood(Clone)").Count);
	}

	[Fact]
	public void B5_Gorilla_and_KingKong_chase_and_strike()
	{
		foreach (var kong in new[] { false, true })
		{
			Host.Reset();
			Action<dynamic> hit = a => a.attackAnimation = new[] { Clip("hit", 2f) };
			MonoBehaviour m = kong ? Rig<Attack_Animals_Gorilla_KingKong>(a => hit(a)) : Rig<Attack_Animals_Gorilla>(a => hit(a));
			// The monster is put in its own target list. The Send_Damage check below expects p
			// alone, so it must not strike itself.
			Player_Info.users_info.Add(m.gameObject);
			var p = Player(new Vector3(0, 0, 0.5f));
			Host.Step();
			// The damage cap is logged on the first frame.
			Assert.True(Logged("damage_max: 27.77"));
			m.SendMessage("Set_Idle");
			// About one second after Set_Idle, s1 plays.
			Host.Advance(1.05f);
			Assert.Equal("s1", Sound(m));
			Until(() => (G)F(m, "monster_States") == G.Attack);
			Host.Step();
			Assert.Equal("s5", Sound(m));
			Host.Advance(0.9f);
			// The hit lands between 0.9 s and 1.1 s into the 2 s attack clip.
			Assert.False(R(m).Got("Send_Damage"));
			Host.Advance(0.2f);
			Assert.Equal(new object[] { p }, R(m).got.Where(x => x.Key == "Send_Damage").Select(x => x.Value));
			Host.Advance(0.25f);
			// About 0.25 s after the hit, only KingKong starts the shake and switches to s0. The
			// gorilla keeps s5.
			Assert.Equal(kong, Shake.Got("Start_Shake"));
			Assert.Equal(kong ? "s0" : "s5", Sound(m));
		}
	}

	[Fact]
	public void B5_Gorilla_and_KingKong_turn_to_a_target_on_their_left()
	{
		foreach (var kong in new[] { false, true })
		{
			Host.Reset();
			Action<dynamic> hit = a => a.attackAnimation = new[] { Clip("hit", 2f) };
			MonoBehaviour m = kong ? Rig<Attack_Animals_Gorilla_KingKong>(a => hit(a)) : Rig<Attack_Animals_Gorilla>(a => hit(a));
			var p = Player(new Vector3(0, 0, 5));
			Host.Step();
			m.SendMessage("Set_Idle");
			// The target starts 5 units ahead so the chase begins first. It then steps left, and
			// the monster must face it within one degree when it strikes.
			Until(() => (G)F(m, "monster_States") == G.Chasing);
			p.transform.position = Left(m, 0.5f);
			Until(() => (G)F(m, "monster_States") == G.Attack);
			Assert.InRange(Bearing(m, p), -1f, 1f);
			p.transform.position = Left(m, 0.5f);
			Host.Advance(1.1f);
			Assert.Same(p, R(m).Arg("Send_Damage"));
		}
	}

	[Fact]
	public void B6_Gorilla_and_KingKong_drag_and_eat_a_dead_player()
	{
		foreach (var kong in new[] { false, true })
		{
			Host.Reset();
			// The short eat_time keeps the meal brief. Both variants start at 73 health, so the
			// KingKong's heal to 100 is visible.
			MonoBehaviour m = kong ? Rig<Attack_Animals_Gorilla_KingKong>(a => { a.eat_time = 0.5f; a.health = 73; }) : Rig<Attack_Animals_Gorilla>(a => { a.eat_time = 0.5f; a.health = 73; });
			// The jaw hinge is a child of the monster; the body's neck rigidbody gets connected to
			// it.
			var hinge = Obj("Jaw").AddComponent<HingeJoint>();
			hinge.transform.parent = m.transform;
			var body = Make<Ragdoll_Player>("Body").gameObject;
			body.transform.position = new Vector3(0, 0, 6);
			body.AddComponent<PhotonView>();
			var rec = body.AddComponent<Rec>();
			var rb = Obj("Neck").AddComponent<Rigidbody>();
			rb.transform.parent = body.transform;
			// The ragdoll lies 6 units away. After one second the monster is heading for it.
			Host.Advance(1f);
			Assert.Equal(G.Eat_Chasing, F(m, "monster_States"));
			// A CatchPoint on the neck is added only now. From the next frame, the grab links the
			// hinge, sends Set_Hunter and moves the neck to Ragdoll_No_Eat.
			rb.gameObject.AddComponent<CatchPoint>();
			Host.Step();
			Assert.Same(rb, hinge.connectedBody);
			Assert.Same(m.gameObject, rec.Arg("Set_Hunter"));
			Assert.Equal(Layer("Ragdoll_No_Eat"), rb.gameObject.layer);
			Assert.Equal(G.Eating, F(m, "monster_States"));
			Assert.Equal("s4", Sound(m));
			// The eating sound loops until the body is destroyed.
			Assert.True(m.GetComponent<AudioSource>().loop);
			Until(() => rec.Got("Set_Destroy"));
			Assert.Equal(G.Idle, F(m, "monster_States"));
			// Only KingKong heals after eating: to 100, while the gorilla stays at 73.
			Assert.Equal(kong ? 100f : 73f, F(m, "health"));
		}
	}

	[Fact]
	public void B7_Gorilla_and_KingKong_capped_damage_death_and_delayed_shake()
	{
		foreach (var kong in new[] { false, true })
		{
			Host.Reset();
			var blood = Host.NewPrefab("Blood").AddComponent<Rec>();
			Action<dynamic> set = a => { a.BloodEffect = blood.gameObject; a.blood_position = ((Component)a).transform; };
			MonoBehaviour m = kong ? Rig<Attack_Animals_Gorilla_KingKong>(a => set(a), control: false) : Rig<Attack_Animals_Gorilla>(a => set(a), control: false);
			Host.Step();
			m.SendMessage("Damage", 100f);
			Assert.Equal(73f, F(m, "health"));
			// Blood strength differs by variant: 5 for KingKong and 3 for the gorilla.
			Assert.Equal(kong ? 5 : 3, Spawned("Blood(Clone)").Single().Arg("Set_Blood"));
			for (int i = 0; i < 3; i++) m.SendMessage("Damage", 100f);
			// The two variants report death with different messages.
			Assert.True(R(m).Got(kong ? "Death_Kingkong" : "Last_Damage"));
			Assert.Equal("Ragdoll", m.tag);
			Assert.Equal("s3", Sound(m));
			// The shake comes between 2.2 s and 2.4 s after death, together with s0.
			Host.Advance(2.2f);
			Assert.False(Shake.Got("Start_Shake"));
			Host.Advance(0.2f);
			Assert.True(Shake.Got("Start_Shake"));
			Assert.Equal("s0", Sound(m));
		}
	}

	[Fact]
	public void B7_Eating_gorilla_and_KingKong_survive_a_lethal_hit_even_without_blood_position()
	{
		// Both start at 20 health while eating, and the gorilla has no blood_position. A 100-point
		// hit must leave 1 health, cause no death and raise no host error.
		var g = Rig<Attack_Animals_Gorilla>(a => { a.BloodEffect = Host.NewPrefab("Blood"); a.monster_States = G.Eating; a.health = 20; }, control: false);
		var k = Rig<Attack_Animals_Gorilla_KingKong>(a => { a.BloodEffect = Host.NewPrefab("Blood"); a.monster_States = G.Eating; a.health = 20; }, control: false);
		Host.Step();
		g.SendMessage("Damage", 100f);
		k.SendMessage("Damage", 100f);
		Assert.Equal(1f, g.health);
		Assert.Equal(1f, k.health);
		Assert.False(R(g).Got("Last_Damage") || R(k).Got("Death_Kingkong"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void B8_Wyvern_wanders_then_chases_and_hits_all_in_front()
	{
		// Frames are 0.1 s long, so the long waits in the wyvern tests take fewer frames.
		Host.FrameTime = 0.1f;
		var w = Rig<Attack_Animals_Wyvern>();
		// With no player present for 8.5 s, it logs Idle and deals no damage.
		Host.Advance(8.5f);
		Assert.True(Logged("Idle==============="));
		Assert.Equal(Monster_States_Wyvern.Idle, w.monster_States);
		Assert.False(R(w).Got("Send_Damage"));
		var p = Player(Ahead(w, 0.5f));
		// The first state after Idle must be Chasing, even though the target is only 0.5 units
		// ahead.
		Until(() => w.monster_States != Monster_States_Wyvern.Idle);
		Assert.Equal(Monster_States_Wyvern.Chasing, w.monster_States);
		Until(() => w.monster_States == Monster_States_Wyvern.Attack);
		Until(() => R(w).Got("Send_Damage"));
		Assert.True(Logged("Attack_Normal=="));
		Assert.Same(p, R(w).Arg("Send_Damage"));
		Until(() => w.monster_States == Monster_States_Wyvern.Idle);
		Assert.Equal("s1", Sound(w));
	}

	[Fact]
	public void B8_Wyvern_turns_to_a_target_on_its_left()
	{
		Host.FrameTime = 0.1f;
		var w = Rig<Attack_Animals_Wyvern>(a => a.monster_States = Monster_States_Wyvern.Walking);
		// The player starts half a unit to the left, so the wyvern must turn to within a degree
		// before it strikes.
		var p = Player(new Vector3(-0.5f, 0, 0));
		Until(() => w.monster_States == Monster_States_Wyvern.Attack);
		Assert.InRange(Bearing(w, p), -1f, 1f);
		p.transform.position = Left(w, 0.5f);
		Host.Advance(0.6f);
		Assert.Same(p, R(w).Arg("Send_Damage"));
	}

	[Fact]
	public void B9_Wyvern_takes_off_after_30_hits_fires_a_barrage_and_dies()
	{
		Host.FrameTime = 0.1f;
		Host.EnterRoom("r");
		var blood = Host.NewPrefab("Blood").AddComponent<Rec>();
		Prefab<Rec>("Particles/AirProjectile");
		var w = Rig<Attack_Animals_Wyvern>(a => { a.BloodEffect = blood.gameObject; a.air_ball_transform = a.transform; });
		var p = Player(new Vector3(0, 0, 20));
		Host.Step();
		w.SendMessage("Damage", 10f);
		// A 10-point hit is taken in full: 100 becomes 90.
		Assert.Equal(90f, w.health);
		Assert.Equal(5, Spawned("Blood(Clone)").Single().Arg("Set_Blood"));
		// With 29 more 1-point hits, 30 hits in all, the wyvern takes off. Health is now 61.
		// fly_target is the player's x and z at height 30, (0, 30, 20), and gravity is off.
		for (int i = 0; i < 29; i++) w.SendMessage("Damage", 1f);
		Assert.Equal(Monster_States_Wyvern.Legs_to_Air, w.monster_States);
		Assert.Equal(new Vector3(0, 30, 20), w.fly_target);
		Assert.False(w.rigidbody.useGravity);
		Until(() => w.monster_States == Monster_States_Wyvern.Flying_Target);
		w.SendMessage("Damage", 10f);
		// A 10-point hit while in Flying_Target leaves health at 61.
		Assert.Equal(61f, w.health);
		Until(() => w.monster_States == Monster_States_Wyvern.Flying_Attack);
		Until(() => w.monster_States == Monster_States_Wyvern.Flying_Target);
		var shots = Spawned("AirProjectile(Clone)");
		// One flying attack fires between 10 and 19 projectiles, each aimed 1.5 above the player.
		Assert.InRange(shots.Count, 10, 19);
		Assert.All(shots, s => Assert.Equal(p.transform.position + new Vector3(0, 1.5f, 0), s.Arg("Set_Target")));
		Host.Step();
		// One frame later it is still in Flying_Target, so the attack does not repeat at once.
		Assert.Equal(Monster_States_Wyvern.Flying_Target, w.monster_States);
		Until(() => w.monster_States == Monster_States_Wyvern.Legs_to_Landing);
		Assert.True(Vector3.Distance(w.transform.position, w.fly_target) <= 1);
		Host.Advance(0.5f);
		// Gravity stays off for at least 0.5 s into the landing, then comes back on.
		Assert.Equal(Monster_States_Wyvern.Legs_to_Landing, w.monster_States);
		Assert.False(w.rigidbody.useGravity);
		Until(() => w.rigidbody.useGravity);
		for (int i = 0; i < 3; i++) w.SendMessage("Damage", 100f);
		Assert.True(R(w).Got("Death_Boss"));
		Assert.Equal("Ragdoll", w.tag);
		Assert.Equal("s5", Sound(w));
	}

	[Fact]
	public void B10_Gorilla_master_runs_it_and_client_copies_mirror()
	{
		Host.EnterRoom("r");
		var m = Copy<Attack_Animals_Gorilla, Attack_Animals_Gorilla_Remote>("Gorilla", (r, a) => r.attack_Animals = a);
		Host.Step();
		// As master and local, the rig takes control, turns gravity on and sets AlwaysAnimate
		// culling.
		Assert.True(m.isControll);
		Assert.True(m.rigidbody.useGravity);
		Assert.Equal(AnimationCullingType.AlwaysAnimate, m.animation.cullingType);
		// The master rig's AI is turned off by hand before master passes to a remote player. The
		// copies made after that start as clients.
		m.isControll = false;
		Host.SetMasterClient(Host.AddRemotePlayer("Host"));
		var blood = Host.NewPrefab("Blood").AddComponent<Rec>();
		var c = Copy<Attack_Animals_Gorilla, Attack_Animals_Gorilla_Remote>("Copy", (r, a) => r.attack_Animals = a, a => { a.BloodEffect = blood.gameObject; a.blood_position = a.transform; });
		var mute = Copy<Attack_Animals_Gorilla, Attack_Animals_Gorilla_Remote>("Mute", (r, a) => r.attack_Animals = a);
		// Mute has no Effect_Sound. After a sync it is expected to keep its default health of 100
		// while the full copy takes the master's values.
		Object.DestroyImmediate(mute.GetComponent<Effect_Sound>());
		Host.Step();
		Assert.False(c.isControll);
		Assert.True(c.body_collider.isTrigger);
		m.transform.position = new Vector3(1, 2, 3);
		m.health = 90; m.check_time = 1.5f; m.attack_type = 1; m.idleAnimation_type = 1; m.eat_time_check = 7f;
		// The gorilla sync produces 10 items.
		Assert.Equal(10, Host.Serialize(V(m), V(c)).Length);
		Host.Serialize(V(m), V(mute));
		Assert.Equal(100f, mute.health);
		Assert.Equal(new object[] { 1.5f, new Vector3(1, 2, 3), 90f, 1, 1, 7f }, new object[] { c.check_time, c.transform.position, c.health, c.attack_type, c.idleAnimation_type, c.eat_time_check });
		// The first sync, to 90 health, spawns no blood. The drop from 90 to 80 spawns one blood
		// effect of strength 3.
		Assert.Empty(Spawned("Blood(Clone)"));
		m.health = 80;
		Host.Serialize(V(m), V(c));
		Assert.Equal(3, Spawned("Blood(Clone)").Single().Arg("Set_Blood"));
		FallsOut(m);
	}

	[Fact]
	public void B10_KingKong_copy_shakes_the_camera_1_3_s_into_an_attack()
	{
		Host.EnterRoom("r");
		var m = Copy<Attack_Animals_Gorilla_KingKong, Attack_Animals_Gorilla_KingKong_Remote>("Kong", (r, a) => r.attack_Animals = a);
		Host.Step();
		m.isControll = false;
		Host.SetMasterClient(Host.AddRemotePlayer("Host"));
		var c = Copy<Attack_Animals_Gorilla_KingKong, Attack_Animals_Gorilla_KingKong_Remote>("Copy", (r, a) => r.attack_Animals = a);
		Host.Step();
		// Only the state is synced. The copy then plays s5 and shakes the camera between 1.2 s and
		// 1.35 s, switching to s0.
		m.monster_States = G.Attack;
		Host.Serialize(V(m), V(c));
		Assert.Equal("s5", Sound(c));
		Host.Advance(1.2f);
		Assert.False(Shake.Got("Start_Shake"));
		Host.Advance(0.15f);
		Assert.True(Shake.Got("Start_Shake"));
		Assert.Equal("s0", Sound(c));
	}

	[Fact]
	public void B11_Wyvern_master_runs_it_and_client_copies_replay_its_state()
	{
		Host.EnterRoom("r");
		// Starting in Flying_Target, the master keeps gravity off and turns on four layer ignores.
		var m = Copy<Attack_Animals_Wyvern, Attack_Animals_Wyvern_Remote>("Wyvern", (r, a) => r.attack_Animals = a, a => a.monster_States = Monster_States_Wyvern.Flying_Target);
		Host.Step();
		Assert.True(m.isControll);
		Assert.False(m.rigidbody.useGravity);
		Assert.Equal(4, Ignored(true));
		m.isControll = false;
		Host.SetMasterClient(Host.AddRemotePlayer("Host"));
		var c = Copy<Attack_Animals_Wyvern, Attack_Animals_Wyvern_Remote>("Copy", (r, a) => r.attack_Animals = a);
		var mute = Copy<Attack_Animals_Wyvern, Attack_Animals_Wyvern_Remote>("Mute", (r, a) => r.attack_Animals = a);
		Object.DestroyImmediate(mute.GetComponent<Effect_Sound>());
		Host.Step();
		m.monster_States = Monster_States_Wyvern.Idle;
		m.fly_target = new Vector3(1, 2, 3);
		m.animation.clip = m.walkAnimation;
		// The wyvern sync produces 11 items, one more than the gorilla's.
		Assert.Equal(11, Host.Serialize(V(m), V(c)).Length);
		Host.Serialize(V(m), V(mute));
		// Mute keeps a zero fly_target, while the full copy takes (1, 2, 3) and plays the master's
		// current clip by name.
		Assert.Equal(Vector3.zero, mute.fly_target);
		Assert.Equal(new Vector3(1, 2, 3), c.fly_target);
		Assert.True(c.animation.IsPlaying("walkAnimation"));
		Assert.Equal("s1", Sound(c));
		// Syncing Death makes the copy a Ragdoll and plays s5.
		m.monster_States = Monster_States_Wyvern.Death;
		Host.Serialize(V(m), V(c));
		Assert.Equal("Ragdoll", c.tag);
		Assert.Equal("s5", Sound(c));
		FallsOut(m);
	}

	[Fact]
	public void B12_Generic_monster_master_drives_and_clients_follow()
	{
		Host.EnterRoom("r");
		var m = Copy<Attack_Animals, Attack_Animals_Remote>("Wolf");
		m.animation.AddClip(Clip("walk"));
		Host.Step();
		Assert.True(m.isControll);
		// On taking control, the master makes exactly one ownership transfer: view id to the local
		// player id.
		Assert.Equal(new object[] { V(m).viewID, PhotonNetwork.player.ID }, Host.CallsTo("PhotonView.TransferOwnership").Single().Args);
		Host.SetMasterClient(Host.AddRemotePlayer("Host"));
		var blood = Host.NewPrefab("Blood").AddComponent<Rec>();
		var c = Copy<Attack_Animals, Attack_Animals_Remote>("Copy", null, a => a.BloodEffect = blood.gameObject);
		c.animation.AddClip(Clip("walk"));
		Host.Step();
		Assert.False(c.isControll);
		m.transform.position = new Vector3(1, 2, 3);
		m.animation.clip = m.animation.GetClip("walk");
		m.animation["walk"].speed = 1.5f;
		// The generic sync produces 6 items and carries position, clip and clip speed.
		Assert.Equal(6, Host.Serialize(V(m), V(c)).Length);
		Assert.Equal(new Vector3(1, 2, 3), c.transform.position);
		Assert.Equal(1.5f, c.animation["walk"].speed);
		Assert.True(c.animation.IsPlaying("walk"));
		Assert.Empty(Spawned("Blood(Clone)"));
		m.health = 90;
		Host.Serialize(V(m), V(c));
		Assert.Equal(90f, c.health);
		// Unlike the gorilla copy, the first health drop, from 100 to 90, already spawns one blood
		// effect.
		Assert.Single(Spawned("Blood(Clone)"));
		FallsOut(m);
	}

	[Fact]
	public void B13_Guardian_owner_drives_and_others_replay_cues()
	{
		Host.EnterRoom("r");
		var other = Host.AddRemotePlayer("Other");
		var w = Copy<Attack_Animals_Mountain_Wolf_Guardian, Attack_Animals_Mountain_Wolf_Guardian_Remote>("Guardian");
		var c = Copy<Attack_Animals_Mountain_Wolf_Guardian, Attack_Animals_Mountain_Wolf_Guardian_Remote>("Copy");
		// Here ownership, not master status, decides control: the view owned by the local player
		// drives and the other follows.
		V(w).ownerId = PhotonNetwork.player.ID;
		V(c).ownerId = other.ID;
		foreach (var a in new[] { w, c }) a.animation.AddClip(Clip("bite"));
		Host.Step();
		Assert.True(w.isControll);
		Assert.False(c.isControll);
		// A remote script with no AI beside it is synced once. The error check at the end expects
		// this to raise nothing.
		var bare = Obj("Bare");
		View(bare, 99);
		bare.AddComponent<Attack_Animals_Mountain_Wolf_Guardian_Remote>();
		Host.Serialize(V(w), V(bare));
		Object.DestroyImmediate(bare);
		// Each status value is checked by the cue the copy replays. Status 1 plays s0 and starts
		// one shake.
		w.status = 1;
		Host.Serialize(V(w), V(c));
		Assert.Equal("s0", Sound(c));
		Assert.Equal(1, Shake.Count("Start_Shake"));
		// Status 6 with attack_type 1 and the bite clip plays s3. A sync 0.6 s later adds a second
		// shake and s0.
		w.status = 6; w.attack_type = 1; w.animation.clip = w.animation.GetClip("bite");
		Host.Serialize(V(w), V(c));
		Assert.Equal("s3", Sound(c));
		Host.Advance(0.6f);
		Host.Serialize(V(w), V(c));
		Assert.Equal(2, Shake.Count("Start_Shake"));
		Assert.Equal("s0", Sound(c));
		// Status -99 retags the copy as Ragdoll.
		w.status = -99;
		Host.Serialize(V(w), V(c));
		Assert.Equal("Ragdoll", c.tag);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void B14_Master_spawns_raid_bosses_once_and_sizes_the_room()
	{
		Host.EnterRoom("r");
		ObscuredPrefs.SetString("LOAD_RAID_BOSS", "MUMMY");
		ObscuredPrefs.SetInt("BOSS_MODE", 1);
		// There are ten points at x = 0..9.
		var rm = Make<Raid_manager>("Raid", r => r.respawn_boss = Points(10));
		Host.Step(3);
		var spawns = Host.CallsTo("PhotonNetwork.InstantiateSceneObject");
		Assert.All(spawns, s => Assert.Equal("Raid Monsters/MUMMY", s.Args[0]));
		// Two MUMMY bosses spawn at points 5 and 9. The room is sized to 16, and boss_clear_count
		// becomes 2.
		Assert.Equal(new object[] { new Vector3(5, 0, 0), new Vector3(9, 0, 0) }, spawns.Select(s => s.Args[1]));
		Assert.Equal(16, PhotonNetwork.room.maxPlayers);
		Assert.Equal(2, rm.boss_clear_count);
		// A second manager with skeleton brings the total to 12 spawn calls. The first manager
		// adds none, and the room drops to 8.
		ObscuredPrefs.SetString("LOAD_RAID_BOSS", "skeleton");
		Make<Raid_manager>("Raid2", r => r.respawn_boss = Points(10));
		Host.Step(3);
		Assert.Equal(12, Host.CallsTo("PhotonNetwork.InstantiateSceneObject").Count);
		Assert.Equal(8, PhotonNetwork.room.maxPlayers);
	}

	[Fact]
	public void B14_Client_or_unknown_boss_spawns_nothing()
	{
		Host.EnterRoom("r", false);
		ObscuredPrefs.SetString("LOAD_RAID_BOSS", "NOBODY");
		var rm = Make<Raid_manager>("Raid", r => r.respawn_boss = Points(10));
		Host.Step(3);
		// As a client it sets no flag. After becoming master it sets the flag, but the unknown
		// name spawns nothing.
		Assert.False(rm.create_boss_flag);
		Host.SetMasterClient(PhotonNetwork.player);
		Host.Step(2);
		Assert.True(rm.create_boss_flag);
		Assert.Empty(Host.CallsTo("PhotonNetwork.InstantiateSceneObject"));
	}

	// A raid scene: Raid_manager with its view, the hunter's view on a camp layer, and a boss with RPC_Damage.
	static GameObject Raid(string hunterLayer, int hunterOwner)
	{
		// Each raid test shares this setup: views 900 for the manager, 1001 for the hunter and 901
		// for the boss. The boss's exp and point are 100 and 50.
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		Prefab<Popup_Raid_Result>("Notice/Popup_Raid", r => { r.label_title = r.gameObject.AddComponent<UILabel>(); r.label_message = r.gameObject.AddComponent<UILabel>(); });
		View(Make<Raid_manager>("Raid", r => { r.state = 1; r.boss_clear_count = 1; }).gameObject, 900);
		View(Obj("Hunter", null, hunterLayer), 1001, hunterOwner);
		var boss = Obj("Boss");
		View(boss, 901);
		boss.AddComponent<RPC_Damage>().exp = 100;
		boss.GetComponent<RPC_Damage>().point = 50;
		boss.AddComponent<Rec>();
		// One step lets the new components start before the test sends messages.
		Host.Step();
		return boss;
	}

	/// <summary>
	/// The popup is found by its clone name.
	/// </summary>
	static Popup_Raid_Result RaidResult() { return GameObject.Find("Popup_Raid(Clone)").GetComponent<Popup_Raid_Result>(); }

	[Fact]
	public void B15_Raid_boss_kill_rewards_records_the_clear_and_closes_the_room()
	{
		Host.EnterRoom("r");
		ObscuredPrefs.SetInt("HELLGATE_LEVEL_SELECT", 1);
		ObscuredPrefs.SetInt("HELLGATE_LEVEL_SELECT_CUR_1", 2);
		var boss = Raid("Player_1", PhotonNetwork.player.ID);
		boss.SendMessage("Death_Boss");
		// A death before any Net_Damage sends no RPC.
		Assert.Empty(Rpcs);
		// The Net_Damage call names the hunter's view 1001 as the damage source.
		Host.DeliverRpc(V(boss), "Net_Damage", PhotonNetwork.player, PhotonNetwork.player, 1001, 5f);
		boss.SendMessage("Death_Boss");
		// The local reward equals the boss's point and exp, 50 and 100.
		Assert.Equal(50f, ObscuredPrefs.GetFloat("PLAYER_POINT_0"));
		Assert.Equal(100f, ObscuredPrefs.GetFloat("PLAYER_EX_0"));
		Assert.Equal("VICTORY", RaidResult().label_title.text);
		// The clear key is built from the two level-select values, 1 and 2.
		Assert.Equal(1, ObscuredPrefs.GetInt("BOSS_CLEAR_HELLGATE_1_2"));
		Assert.False(PhotonNetwork.room.open);
		Assert.False(PhotonNetwork.room.visible);
	}

	[Fact]
	public void B15_KingKong_kill_names_the_winning_camp_and_gives_its_hunter_the_pet()
	{
		Host.EnterRoom("r");
		ObscuredPrefs.SetString("USER_WOLF_LAYER", "Player");
		var q = Host.AddRemotePlayer("Q");
		var pet = Obj("Pet", "Button_Pet");
		var boss = Raid("Player_1", q.ID);
		// The pet button is turned off after Raid's step. Only the later Net_Set_Pet turns it back
		// on.
		pet.SetActive(false);
		Host.DeliverRpc(V(boss), "Net_Damage", q, q, 1001, 5f);
		// A remote hunter in camp Player_1 made the kill, so the local player sees DEFEAT with the
		// winning camp and gets no points.
		boss.SendMessage("Death_Kingkong");
		Assert.Equal(new[] { "DEFEAT", "Victory Camp is VELOCIRAPTOR" }, new[] { RaidResult().label_title.text, RaidResult().label_message.text });
		Assert.Equal(0f, ObscuredPrefs.GetFloat("PLAYER_POINT_0"));
		// The last RPC sends Net_Set_Pet with 1 to q through the manager's view 900.
		Assert.Equal(new object[] { 900, "Net_Set_Pet", q, 1 }, Rpcs.Last());
		Assert.False(PhotonNetwork.room.open);
		// Delivering that RPC locally sets PET_FLAG_0 and turns the pet button back on.
		Host.DeliverRpc(V(Object.FindObjectOfType(typeof(Raid_manager)) as Component), "Net_Set_Pet", PhotonNetwork.player, 1);
		Assert.Equal(1, ObscuredPrefs.GetInt("PET_FLAG_0"));
		Assert.True(pet.activeSelf);
	}

	[Fact]
	public void B16_Boss_kill_without_raid_manager_rewards_the_killers_camp()
	{
		Host.EnterRoom("r");
		var p = Host.AddRemotePlayer("P");
		var q = Host.AddRemotePlayer("Q");
		var boss = Obj("Boss");
		View(boss, 1);
		boss.AddComponent<RPC_Damage>();
		boss.AddComponent<Rec>();
		// The hunter, owned by p, is on layer Player_1 with view 2001. The other player, q, is on
		// layer Player with view 3001.
		View(Obj("Hunter", null, "Player_1"), 2001, p.ID).gameObject.AddComponent<RPC_Damage>();
		View(Obj("Other", null, "Player"), 3001, q.ID).gameObject.AddComponent<RPC_Damage>();
		Host.Step();
		boss.SendMessage("Death_Boss");
		// A death before any Net_Damage sends no RPC.
		Assert.Empty(Rpcs);
		Host.DeliverRpc(V(boss), "Net_Damage", p, p, 2001, 5f);
		boss.SendMessage("Death_Boss");
		Assert.Equal(new object[] { 2001, "Net_Last_Damage_Hunter", p, 1f, 1f, "Untagged" }, Rpcs[0]);
		Assert.Equal(new object[] { 2001, "Net_Show_Hunter_Result", p, "congraturation=======", 1 }, Rpcs[1]);
		Assert.Equal(new object[] { 3001, "Net_Show_Hunter_Result", q, "VELOCIRAPTOR is key", 0 }, Rpcs[2]);
		// After the kill there are exactly three RPCs: the last-hit notice to the hunter, then a
		// result to each camp. Only the hunter's camp gets 1.
		Assert.Equal(3, Rpcs.Count);
	}

	[Fact]
	public void B17_Boss_cube_starts_the_boss_phase_once()
	{
		Host.EnterRoom("r");
		ObscuredPrefs.SetInt("BOSS_MODE", 1);
		// The boss is found by its Fantasy_AttackAnimal tag.
		var boss = Obj("Hell", "Fantasy_AttackAnimal").AddComponent<Rec>();
		var cube = Make<Hellhound_Boss_Cube>("Cube", c => c.respawn_boss = Points(2));
		var copy = Make<Hellhound_Boss_Cube>("Copy", c => c.respawn_boss = Points(2));
		View(cube.gameObject, 2);
		View(copy.gameObject, 3);
		var who = Obj("Who").AddComponent<CapsuleCollider>();
		// The first trigger sends status 0 and spawns CYCLOP_big at points 0 and 1.
		cube.SendMessage("OnTriggerEnter", who);
		Assert.Equal(0, boss.Arg("Set_status"));
		var spawns = Host.CallsTo("PhotonNetwork.InstantiateSceneObject");
		Assert.Equal(new object[] { "Raid Monsters/CYCLOP_big", "Raid Monsters/CYCLOP_big" }, spawns.Select(s => s.Args[0]));
		Assert.Equal(new object[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0) }, spawns.Select(s => s.Args[1]));
		// A second trigger, and a trigger on the copy after syncing from the cube, add neither a
		// message nor a spawn.
		cube.SendMessage("OnTriggerEnter", who);
		Host.Serialize(V(cube), V(copy));
		copy.SendMessage("OnTriggerEnter", who);
		Assert.Equal(1, boss.Count("Set_status"));
		Assert.Equal(2, Host.CallsTo("PhotonNetwork.InstantiateSceneObject").Count);
	}

	[Fact]
	public void B17_Boss_cube_does_nothing_on_a_client()
	{
		// As a client, the cube's trigger changes nothing.
		Host.EnterRoom("r", false);
		ObscuredPrefs.SetInt("BOSS_MODE", 1);
		var boss = Obj("Hell", "Fantasy_AttackAnimal").AddComponent<Rec>();
		var cube = Make<Hellhound_Boss_Cube>("Cube", c => c.respawn_boss = Points(2));
		cube.SendMessage("OnTriggerEnter", Obj("Who").AddComponent<CapsuleCollider>());
		Assert.False(boss.Got("Set_status"));
		Assert.Empty(Host.CallsTo("PhotonNetwork.InstantiateSceneObject"));
	}

	[Fact]
	public void B18_Unicorn_hunter_becomes_a_Hellrot()
	{
		Host.EnterRoom("r");
		var u = Obj("Unicorn");
		u.transform.position = new Vector3(1, 0, 2);
		u.AddComponent<UNICORN>();
		u.AddComponent<RPC_Damage>();
		u.AddComponent<Rec>();
		View(u, 5);
		var me = Obj("Me", "Player");
		View(me, 1001, PhotonNetwork.player.ID);
		MasterJoin();
		Host.Step();
		// A death before any Net_Damage sends no RPC.
		u.SendMessage("Unitcon_Death");
		Assert.Empty(Rpcs);
		Host.DeliverRpc(V(u), "Net_Damage", PhotonNetwork.player, PhotonNetwork.player, 1001, 5f);
		u.SendMessage("Unitcon_Death");
		// After the local player's hit, HELLROT is spawned over the network at the unicorn's
		// position, (1, 0, 2).
		Assert.Equal(new[] { ("Players/HELLROT", new Vector3(1, 0, 2)) }, NetSpawns);
		Assert.Same(me, Args("PhotonNetwork.Destroy").Single());
		Host.Step();
		// The hunter's own object gets a network destroy and is gone one step later.
		Assert.True(me == null);
	}
}
