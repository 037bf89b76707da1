// P: player controllers, pets, howl, player sound, camp layers, safe area.
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using StandIns;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
	// ---- rigs ----

	// Room (as master), slot 0, the "Camera" object, the joystick and the main camera's recorder.
	static Rec Scene()
	{
		// Every player test starts in room "R" as master with START_CHARACTER 1. The "Camera"
		// object and the tagged joystick exist before any player is built.
		Host.EnterRoom("R");
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		Obj("Camera");
		Make<UIJoystick>("Joystick", tag: "NGUI_JOYSTICK");
		return MainCamera();
	}

	/// <summary>
	/// Looked up by tag on each use, so it always returns the joystick Scene created.
	/// </summary>
	static UIJoystick Stick { get { return GameObject.FindWithTag("NGUI_JOYSTICK").GetComponent<UIJoystick>(); } }

	// A networked object whose view's owner is set before Awake; build adds parts while inactive.
	static GameObject Net(string name, string tag, string layer, int view, PhotonPlayer owner = null, Action<GameObject> build = null)
	{
		// build runs while the object is inactive, so all of its components and the view owner are
		// in place before any of them starts when SetActive(true) runs.
		var g = Obj(name, tag, layer);
		g.SetActive(false);
		var v = g.AddComponent<PhotonView>();
		v.viewID = view;
		// A null owner means the local player, so the object counts as ours.
		v.ownerId = owner == null ? PhotonNetwork.player.ID : owner.ID;
		build?.Invoke(g);
		g.SetActive(true);
		return g;
	}

	// A networked object with RPC_Damage and a recorder.
	static PhotonView View(string name, string tag, int view, PhotonPlayer owner = null)
	{
		return Net(name, tag, "Player", view, owner, g => { g.AddComponent<RPC_Damage>(); g.AddComponent<Rec>(); }).GetComponent<PhotonView>();
	}

	static AnimationClip Clip(string n, float length = 1f) { return new AnimationClip { name = n, length = length }; }

	/// <summary>
	/// The blood prefab is tagged "Blood" so tests can count spawned copies with
	/// FindGameObjectsWithTag. P9 expects one copy, P11 expects two.
	/// </summary>
	static GameObject Blood()
	{
		var b = Host.NewPrefab("Blood");
		b.tag = "Blood";
		b.AddComponent<Rec>();
		return b;
	}

	// The player: view, CharacterController, Animation with the named clips, controller, RPC_Damage,
	// recorder, a jaw hinge; ThirdPersonNetwork when net.
	static ThirdPersonController Player(Action<ThirdPersonController> setup = null, PhotonPlayer owner = null, int view = 7, string layer = "Player", bool net = false)
	{
		ThirdPersonController c = null;
		Net("Player", "Player", layer, view, owner, g =>
		{
			g.AddComponent<CharacterController>();
			var a = g.AddComponent<Animation>();
			// Every clip is 1 s long except howl at 2 s.
			foreach (var n in new[] { "idle", "walk", "run", "jump", "eat", "howl", "hit", "attack" }) a.AddClip(Clip(n, n == "howl" ? 2f : 1f));
			c = g.AddComponent<ThirdPersonController>();
			c._animation = a;
			c.idleAnimation = a.GetClip("idle"); c.walkAnimation = a.GetClip("walk"); c.runAnimation = a.GetClip("run");
			c.jumpPoseAnimation = a.GetClip("jump"); c.eatAnimation = a.GetClip("eat"); c.howlAnimation = a.GetClip("howl");
			c.hitAnimation = a.GetClip("hit");
			c._attackAnimation = new[] { a.GetClip("attack") };
			c._attackAnimationSpeed = new[] { 1f };
			// Blood spawns at the player's own transform.
			c.BloodEffect = Blood();
			c.blood_position = g.transform;
			g.AddComponent<RPC_Damage>();
			g.AddComponent<Rec>();
			// P6 reads this hinge's connectedBody to see whether prey is held.
			var jaw = Obj("Jaw");
			jaw.AddComponent<HingeJoint>();
			jaw.transform.parent = g.transform;
			// The network script is added only for the P10–P11 players. setup then runs last,
			// after every part exists.
			if (net) g.AddComponent<ThirdPersonNetwork>();
			setup?.Invoke(c);
		});
		return c;
	}

	// A live animal: scene view, RPC_Damage, recorder, collider.
	static Collider Prey(string name, int view, Vector3 at)
	{
		// Net first makes the view local, then build resets its owner to 0 for a scene-owned
		// animal on the Animal layer.
		var g = Net(name, null, "Animal", view, null, x => { x.GetComponent<PhotonView>().ownerId = 0; x.AddComponent<RPC_Damage>(); x.AddComponent<Rec>(); });
		g.transform.position = at;
		return g.AddComponent<SphereCollider>();
	}

	// A carcass (scene view) on Ragdoll with a neck bone holding the catch point.
	static Ragdoll_Animals Carcass(string name, float size, int view = 300)
	{
		Ragdoll_Animals r = null;
		Net(name, null, "Ragdoll", view, null, g =>
		{
			g.GetComponent<PhotonView>().ownerId = 0;
			r = g.AddComponent<Ragdoll_Animals>();
			r.size_grade = size;
			// The neck carries the collider, Rigidbody and CatchPoint. P6 expects a held neck to
			// move to Ragdoll_No_Eat and back to Ragdoll on release.
			var neck = Obj("Neck", null, "Ragdoll");
			neck.AddComponent<SphereCollider>();
			neck.AddComponent<Rigidbody>();
			neck.AddComponent<CatchPoint>();
			neck.transform.parent = g.transform;
		});
		return r;
	}

	/// <summary>
	/// For a carcass this is the neck's collider, since the carcass root gets none.
	/// </summary>
	static Collider Part(Component c) { return c.GetComponentInChildren<Collider>(); }

	// Pet parts on g (a prefab or an inactive scene object).
	static Pet_Wolf PetParts(GameObject g, bool remote = false)
	{
		// A view built by Net is reused; a bare prefab gets a new one.
		var v = g.GetComponent<PhotonView>() ?? g.AddComponent<PhotonView>();
		var a = g.AddComponent<Animation>();
		foreach (var n in new[] { "idle", "walk", "run", "death" }) a.AddClip(Clip(n));
		a.AddClip(Clip("bite", 0.5f));
		// The bite clip and bite sound are both 0.5 s. P14 expects the sound to have stopped 1 s
		// after an attack sample.
		g.AddComponent<AudioSource>().clip = new AudioClip { name = "bite", length = 0.5f };
		g.AddComponent<Rigidbody>();
		var p = g.AddComponent<Pet_Wolf>();
		p._PhotonView = v;
		p.body_collider = g.AddComponent<SphereCollider>();
		p.create_Effect = Host.NewPrefab("Egg");
		p.idleAnimation = new[] { a.GetClip("idle") };
		p.walkAnimation = a.GetClip("walk"); p.runAnimation = a.GetClip("run"); p.deathAnimation = a.GetClip("death");
		p.attackAnimation = new[] { a.GetClip("bite") };
		if (remote) { var r = g.AddComponent<Pet_Wolf_Remote>(); r._PhotonView = v; r.pet_wolf = p; }
		g.AddComponent<Rec>();
		return p;
	}

	static Pet_Wolf Pet(Vector3 at, bool remote = false, PhotonPlayer owner = null, int view = 1500)
	{
		Pet_Wolf p = null;
		// Local, non-remote pets start controlled. P14 shows that after a step, ownership rather
		// than this value decides control.
		Net("Pet", null, "Player", view, owner, g => { g.transform.position = at; p = PetParts(g, remote); p.isControll = !remote; });
		return p;
	}

	/// <summary>
	/// Returns the arguments of the last RPC call with method name m, or null when there is none.
	/// </summary>
	static object[] Rpc(string m) { return Host.CallsTo("PhotonView.RPC").Select(c => c.Args).LastOrDefault(a => (string)a[1] == m); }

	static int Rpcs(string m) { return Host.CallsTo("PhotonView.RPC").Count(c => (string)c.Args[1] == m); }

	/// <summary>
	/// Vectors count as equal within 0.001 of distance, and the failure message shows both.
	/// </summary>
	static void Near(Vector3 e, Vector3 a) { Assert.True((e - a).magnitude < 1e-3f, e + " vs " + a); }

	// ---- P1–P8: ThirdPersonController, RPC_Damage ----

	[Fact]
	public void P1_Walks_along_the_camera_jumps_and_floats_in_a_weightless_zone()
	{
		// With the camera yawed 90 degrees, stick forward (0, 1) walks the player along +x while z
		// stays 0.
		Scene().transform.eulerAngles = new Vector3(0, 90, 0);
		var p = Player();
		var cc = p.GetComponent<CharacterController>();
		var ui = Make<Player_AttacOnOff>("Buttons");
		Stick.position = new Vector2(0, 1);
		Host.Advance(1f);
		Assert.True(p.transform.position.x > 1f);
		Assert.Equal(0f, p.transform.position.z, 3);
		Assert.Equal(CharacterState.Walking, p._characterState);
		Stick.position = new Vector2(0, 0);
		ui.Jump(); Host.Step();
		// sqrt(40) equals sqrt(2 × 20 × 1), the take-off speed for a one-unit rise under the
		// gravity of 20 used by the exit check below.
		Assert.Equal(Mathf.Sqrt(40), cc.velocity.y, 3);
		Host.Advance(1f);
		var zone = Obj("Zone");
		var src = zone.AddComponent<AudioSource>();
		src.clip = new AudioClip { name = "w", length = 9f };
		zone.AddComponent<WeightlessZone>();
		// Entering the weightless zone starts its sound. A stay in the zone then sets vertical
		// speed to sqrt(200), which falls only 1/60 per frame inside.
		zone.SendMessage("OnTriggerEnter", cc);
		Assert.True(src.isPlaying);
		zone.SendMessage("OnTriggerStay", cc); Host.Step();
		Assert.Equal(Mathf.Sqrt(200), cc.velocity.y, 3);
		Host.Step();
		Assert.Equal(Mathf.Sqrt(200) - 1f / 60, cc.velocity.y, 3);
		var leg = Obj("Leg"); leg.transform.parent = p.transform;
		// The exit arrives on a child collider, yet it still counts as the player. Normal gravity
		// then takes 20/60 per frame and the zone sound stops.
		zone.SendMessage("OnTriggerExit", leg.AddComponent<SphereCollider>());
		float v = cc.velocity.y; Host.Step();
		Assert.Equal(v - 20f / 60, cc.velocity.y, 3);
		Assert.False(src.isPlaying);
	}

	[Fact]
	public void P1_Jump_is_ignored_while_attacking()
	{
		Scene();
		var p = Player();
		var ui = Make<Player_AttacOnOff>("Buttons");
		Host.Step(2);
		// Once attacking, a jump press does nothing: the state stays Attack and y stays 0.
		ui.AttackOn(); Host.Step();
		ui.Jump(); Host.Step(3);
		Assert.Equal(CharacterState.Attack, p._characterState);
		Assert.Equal(0f, p.transform.position.y);
	}

	[Fact]
	public void P2_Stats_and_body_size_come_from_saved_progress()
	{
		var cam = Scene();
		// Status levels 0 and 3 at 2, three hellgate clears, assist 10 and grade 30 together give
		// damage 3.63, HP 154.5, scale 1.52 and camera distances 3.56 and 8.56. The damage is
		// mirrored into RPC_Damage.
		foreach (var k in new[] { "STATUS_LEVEL_0_0", "STATUS_LEVEL_3_0" }) ObscuredPrefs.SetInt(k, 2);
		for (int i = 0; i < 3; i++) ObscuredPrefs.SetInt("BOSS_CLEAR_HELLGATE_0_" + i, 1);
		ObscuredPrefs.SetInt("PLAYER_ASSIST_0", 10);
		ObscuredPrefs.SetInt("PLAYER_GRADE_0", 30);
		var p = Player();
		Host.Step();
		Assert.Equal(3.63f, p.damage, 4);
		Assert.Equal(3.63f, p.GetComponent<RPC_Damage>().damage, 4);
		Assert.Equal(154.5f, p.hpmax, 3);
		Assert.Equal(154.5f, p.hp, 3);
		Assert.Equal(1.52f, p.transform.localScale.x, 3);
		var d = (Vector2)cam.Arg("Set_Distance");
		Assert.Equal(3.56f, d.x, 3);
		Assert.Equal(8.56f, d.y, 3);
	}

	[Fact]
	public void P2_Uncontrollable_player_keeps_base_stats_and_sizes_are_capped()
	{
		Scene();
		ObscuredPrefs.SetInt("STATUS_LEVEL_0_0", 5);
		ObscuredPrefs.SetInt("PLAYER_GRADE_0", 100);
		// An uncontrollable player keeps damage 3 and scale 1, and its RPC_Damage stays at 1. At
		// grade 100, kind 0 reaches scale 2 and kind 2 reaches 1.5.
		var off = Player(c => c.isControllable = false);
		var kind0 = Player(view: 8);
		var kind2 = Player(c => c.dino_kind = 2, view: 9);
		Host.Step();
		Assert.Equal(3f, off.damage);
		Assert.Equal(1f, off.GetComponent<RPC_Damage>().damage);
		Assert.Equal(1f, off.transform.localScale.x);
		Assert.Equal(2f, kind0.transform.localScale.x, 3);
		Assert.Equal(1.5f, kind2.transform.localScale.x, 3);
	}

	[Fact]
	public void P3_Attack_swings_spawns_the_effect_and_damages_the_victim_on_the_master()
	{
		Scene();
		var p = Player(c => { c.damage = 12; c.attackEffect = Host.NewPrefab("Slash"); c.attack_position = c.transform; });
		var deer = Prey("Deer", 3, new Vector3(0, 0, 1));
		Host.Step(2);
		// The deer enters first and becomes the target. The attack that follows lands within 0.6
		// s, spawns the slash, and sends Net_Damage to the master with deer view 3, attacker view
		// 7 and damage 12.
		p.SendMessage("OnTriggerEnter", deer);
		Make<Player_AttacOnOff>("Buttons").AttackOn();
		Host.Advance(0.6f);
		Assert.NotNull(GameObject.Find("Slash(Clone)"));
		Assert.Equal(new object[] { 3, "Net_Damage", PhotonTargets.MasterClient, PhotonNetwork.player, 7, 12f }, Rpc("Net_Damage"));
		// The local client is master here, so the deer's own Damage receives the 12 too.
		Assert.Equal(12f, deer.GetComponent<Rec>().Arg("Damage"));
	}

	[Fact]
	public void P3_Pack_members_own_parts_and_ragdolls_are_not_hit()
	{
		Scene();
		var p = Player();
		var wolf = Prey("Wolf", 4, new Vector3(1, 1, 1));
		wolf.gameObject.tag = "OurWolf";
		var tail = Obj("Tail", null, "Animal"); tail.transform.parent = p.transform;
		var deer = Prey("Deer", 3, new Vector3(1, 1, 1));
		Host.Step(2);
		// A packmate tagged OurWolf and the player's own child part are not taken as targets, so
		// attackAnimal stays null.
		p.SendMessage("OnTriggerEnter", wolf);
		p.SendMessage("OnTriggerEnter", tail.AddComponent<SphereCollider>());
		p.SendMessage("AttackON");
		Host.Advance(0.6f);
		Assert.Null(p.attackAnimal);
		p.SendMessage("OnTriggerEnter", deer);
		Assert.Same(deer, p.attackAnimal);
		// Prey that moves onto the Ragdoll layer before the swing lands takes no Net_Damage.
		deer.gameObject.layer = LayerMask.NameToLayer("Ragdoll");
		Host.Advance(1f);
		Assert.Equal(0, Rpcs("Net_Damage"));
	}

	[Fact]
	public void P4_Health_takes_hits_regenerates_heals_dies_and_resets_after_a_fall()
	{
		var cam = Scene();
		MasterJoin();
		var p = Player(c => { c.ragdoll = Host.NewPrefab("Raptor_Ragdoll"); c.transform.position = new Vector3(5, 0, 5); });
		// A hit in the first seconds is ignored and HP stays 100. After 3.1 s, hits of 20 and 30
		// take it to 50, with blood set to 1.
		p.SendMessage("Damage", 20f);
		Assert.Equal(100f, p.hp);
		Host.Advance(3.1f);
		p.SendMessage("Damage", 20f);
		Assert.Equal(80f, p.hp);
		Assert.Equal(1f, GameObject.Find("Blood(Clone)").GetComponent<Rec>().Arg("Set_Blood"));
		p.SendMessage("Damage", 30f);
		// Over 10.1 s HP regenerates from 50 to 53.
		Host.Advance(10.1f);
		Assert.Equal(53f, p.hp);
		// Set_HP with 10 brings HP to the full 100 and enables eating on the camera.
		p.SendMessage("Set_HP", 10f);
		Assert.Equal(100f, p.hp);
		Assert.True(cam.Got("Enabled_Eat"));
		// A 500 hit from full HP leaves 1 rather than killing.
		p.SendMessage("Damage", 500f);
		Assert.Equal(1f, p.hp);
		p.SendMessage("Set_HP_Full");
		Assert.Equal(100f, p.hp);
		p.GetComponent<CharacterController>().enabled = false;
		// With the controller off, a fall to y −1000 is reset on the next step to the same x and z
		// at y 1.
		p.transform.position = new Vector3(5, -1000, 5);
		Host.Step();
		Near(new Vector3(5, 1, 5), p.transform.position);
		// From full HP, 500 leaves 1 and the next 5 kills. Death sets PLAYER_DEATH, hides the HUD,
		// calls Last_Damage, spawns the ragdoll at the player's spot, turns grayscale on and
		// removes the player a step later.
		p.SendMessage("Damage", 500f);
		p.SendMessage("Damage", 5f);
		Assert.Equal(0f, p.hp);
		Assert.Equal(1, ObscuredPrefs.GetInt("PLAYER_DEATH"));
		Assert.Equal(false, cam.Arg("CharacterHUD_SetOnOff"));
		Assert.True(p.GetComponent<Rec>().Got("Last_Damage"));
		Assert.Equal(new[] { ("Players/Raptor_Ragdoll", p.transform.position) }, NetSpawns);
		Assert.True(cam.GetComponent<GrayscaleEffect>().enabled);
		Host.Step();
		Assert.True(p == null);
	}

	[Fact]
	public void P5_Eating_a_carcass_heals_feeds_it_and_pays_exp()
	{
		Scene();
		MasterJoin();
		var p = Player();
		var deer = Carcass("Deer", 1f);
		Host.Advance(3.1f);
		// At 60 HP after the hit, touching the carcass neck starts eating within 3 s. Half a
		// second later the carcass's eat has gone from 100 to 70, HP is full and exp is paid.
		p.SendMessage("Damage", 40f);
		p.SendMessage("OnTriggerEnter", Part(deer));
		Host.Advance(3f);
		Assert.Equal(CharacterState.Eating, p._characterState);
		Assert.True(p.eat > 80f);
		Host.Advance(0.5f);
		Assert.Equal(70f, deer.eat);
		Assert.Equal(100f, p.hp);
		Assert.True(p.GetComponent<Rec>().Got("Eat_Exp_Point"));
		// A carcass named "CONGRESSMAN" is not eaten. Eating it instead replaces the player with
		// "Players/Gorilla" at (2, 0, 3), sets GORILLA_FLAG and destroys the player.
		var kong = Carcass("CONGRESSMAN", 1f, 301);
		p.transform.position = new Vector3(2, 0, 3);
		p.SendMessage("OnTriggerEnter", Part(kong));
		Host.Advance(3.5f);
		Assert.Equal(100f, kong.eat);
		Assert.Equal(new[] { ("Players/Gorilla", new Vector3(2, 0, 3)) }, NetSpawns);
		Assert.Equal(1, ObscuredPrefs.GetInt("GORILLA_FLAG"));
		Assert.True(p == null);
	}

	[Fact]
	public void P5_Without_an_eat_clip_the_player_never_eats()
	{
		Scene();
		// With no eat clip, touching a carcass for 5 s changes neither side's eat and never enters
		// Eating.
		var p = Player(c => c.eatAnimation = null);
		var deer = Carcass("Deer", 1f);
		Host.Step(2);
		p.SendMessage("OnTriggerEnter", Part(deer));
		Host.Advance(5f);
		Assert.Equal(0f, p.eat);
		Assert.Equal(100f, deer.eat);
		Assert.NotEqual(CharacterState.Eating, p._characterState);
	}

	[Fact]
	public void P6_Grabs_carries_and_drops_prey()
	{
		Scene();
		var p = Player();
		var deer = Carcass("Deer", 2f);
		var neck = deer.GetComponentInChildren<CatchPoint>();
		var joint = p.GetComponentInChildren<HingeJoint>();
		Host.Step(2);
		// A size-2 carcass is grabbed: the jaw hinge holds the neck's Rigidbody, the neck moves to
		// Ragdoll_No_Eat and the carcass records the player as hunter. A second attack drops it
		// and reverses all three.
		p.SendMessage("OnTriggerEnter", Part(deer));
		p.SendMessage("AttackON");
		Host.Step();
		Assert.Same(neck.rigidbody, joint.connectedBody);
		Assert.Equal("Ragdoll_No_Eat", LayerMask.LayerToName(neck.gameObject.layer));
		Assert.Same(p.gameObject, deer.hunter);
		p.SendMessage("AttackON");
		Assert.Null(joint.connectedBody);
		Assert.Equal("Ragdoll", LayerMask.LayerToName(neck.gameObject.layer));
		Assert.Null(deer.hunter);
	}

	[Fact]
	public void P6_Prey_too_big_to_carry_is_attacked_instead()
	{
		Scene();
		var p = Player();
		// At size 2.5 the carcass is not grabbed; the attack state and attack clip run instead.
		var deer = Carcass("Mammoth", 2.5f);
		Host.Step(2);
		p.SendMessage("OnTriggerEnter", Part(deer));
		p.SendMessage("AttackON");
		Host.Step();
		Assert.Null(p.GetComponentInChildren<HingeJoint>().connectedBody);
		Assert.Equal(CharacterState.Attack, p._characterState);
		Assert.True(p._animation.IsPlaying("attack"));
	}

	[Fact]
	public void P7_Kill_reward_is_routed_to_the_hunter_its_pet_or_the_eater()
	{
		Host.EnterRoom("R");
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		var p2 = Host.AddRemotePlayer("p2");
		var me = View("Me", "Player", 1001);
		var wolf = View("Wolf", "OurWolf", 7, p2);
		Host.Step();
		// p2 damages my object through its view 7. My Damage receives 12, and view 7 becomes the
		// source of the kill reward.
		Host.DeliverRpc(me, "Net_Damage", p2, p2, 7, 12f);
		Assert.Equal(12f, me.GetComponent<Rec>().Arg("Damage"));
		me.SendMessage("Last_Damage");
		// The hunter reward goes to the owner of view 7, p2, with 100 exp, 10 points and source
		// "Player".
		Assert.Equal(new object[] { 7, "Net_Last_Damage_Hunter", p2, 100f, 10f, "Player" }, Rpc("Net_Last_Damage_Hunter"));
		// Re-tagging the attacker as "Pet_Tirano" routes the same reward through
		// Net_Last_Damage_Pet instead.
		wolf.tag = "Pet_Tirano";
		me.SendMessage("Last_Damage");
		Assert.Equal(new object[] { 7, "Net_Last_Damage_Pet", p2, 100f, 10f, "Player" }, Rpc("Net_Last_Damage_Pet"));
		// Of the 100 exp sent for a pet kill, the pet's Set_EXP gets 10 and the saved player exp
		// gets 90.
		Host.DeliverRpc(wolf, "Net_Last_Damage_Pet", PhotonNetwork.player, 100f, 10f, "Player");
		Assert.Equal(10f, wolf.GetComponent<Rec>().Arg("Set_EXP"));
		Assert.Equal(90f, ObscuredPrefs.GetFloat("PLAYER_EX_0"));
		// Eating pays the local player through my own view 1001: 33 exp, 2 points, source
		// "Eatting".
		me.SendMessage("Eat_Exp_Point");
		Assert.Equal(new object[] { 1001, "Net_Last_Damage_Hunter", PhotonNetwork.player, 33f, 2f, "Eatting" }, Rpc("Net_Last_Damage_Hunter"));
		// An attacker tagged "AttackAnimal" earns no reward RPC at all.
		wolf.tag = "AttackAnimal";
		int n = Host.CallsTo("PhotonView.RPC").Count;
		me.SendMessage("Last_Damage");
		Assert.Equal(n, Host.CallsTo("PhotonView.RPC").Count);
	}

	[Fact]
	public void P8_Reward_pays_levels_up_shares_with_the_party_and_shows_a_label()
	{
		Host.EnterRoom("R");
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		var p2 = Host.AddRemotePlayer("p2");
		var points = Make<UILabel>("Points", tag: "Label_Point");
		Prefab<Popup_Label_Point>("Popup_Label_Point", l => { l.label = l.gameObject.AddComponent<UILabel>(); l._TweenTransform = l.gameObject.AddComponent<TweenTransform>(); });
		var me = View("Me", "Player", 1001);
		var badge = Obj("Badge"); var grade = badge.AddComponent<UILabel>(); badge.AddComponent<ChatParticipant>().label_grade = grade;
		badge.transform.parent = me.transform;
		View("Mate", "OurWolf", 7, p2).transform.position = new Vector3(10, 0, 0);
		Host.Step();
		// From a 500 exp, 10 point kill, the local player keeps 100 exp and 10 points and rises
		// from grade 0 to 1. The mate in the room is sent 400 exp and 8 points as "Party".
		Host.DeliverRpc(me, "Net_Last_Damage_Hunter", p2, 500f, 10f, "Animal");
		Assert.Equal(10f, ObscuredPrefs.GetFloat("PLAYER_POINT_0"));
		Assert.Equal(100f, ObscuredPrefs.GetFloat("PLAYER_EX_0"));
		Assert.Equal(1, ObscuredPrefs.GetInt("PLAYER_GRADE_0"));
		Assert.Equal(new object[] { 1001, "Net_Last_Damage_Hunter", p2, 400f, 8f, "Party" }, Rpc("Net_Last_Damage_Hunter"));
		Host.Step();
		// The points popup shows "10" and tweens toward the object tagged Label_Point.
		var pop = GameObject.Find("Popup_Label_Point(Clone)").GetComponent<Popup_Label_Point>();
		Assert.Equal("10", pop.label.text);
		Assert.Same(points.transform, pop._TweenTransform.to);
		// Grade 6 with 20000 exp and PLAYER_PAY_0 1 gives a badge text of "FighterLv02Lv02". A
		// reward already marked "Party" is not passed on again.
		ObscuredPrefs.SetInt("PLAYER_GRADE_0", 6);
		ObscuredPrefs.SetFloat("PLAYER_EX_0", 20000f);
		ObscuredPrefs.SetInt("PLAYER_PAY_0", 1);
		Host.DeliverRpc(me, "Net_Last_Damage_Hunter", p2, 0f, 0f, "Party");
		Assert.Equal("FighterLv02Lv02", grade.text);
		Assert.Equal(1, Rpcs("Net_Last_Damage_Hunter"));
	}

	[Fact]
	public void P8_Eating_rewards_are_not_shared_and_grade_stops_at_75()
	{
		Host.EnterRoom("R");
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		ObscuredPrefs.SetInt("PLAYER_GRADE_0", 75);
		var p2 = Host.AddRemotePlayer("p2");
		var me = View("Me", "Player", 1001);
		View("Mate", "OurWolf", 7, p2);
		Host.Step();
		// A huge eating reward stops the grade at 75, stores all of the exp, and is not shared
		// with the mate.
		Host.DeliverRpc(me, "Net_Last_Damage_Hunter", p2, 1e9f, 10f, "Eatting");
		Assert.Equal(75, ObscuredPrefs.GetInt("PLAYER_GRADE_0"));
		Assert.Equal(1e9f, ObscuredPrefs.GetFloat("PLAYER_EX_0"));
		Assert.Equal(0, Rpcs("Net_Last_Damage_Hunter"));
	}

	// ---- P9: ThirdPersonController2 ----

	static ThirdPersonController2 Wolf(Action<ThirdPersonController2> setup = null)
	{
		var g = Obj("Wolf", "Player", "Player");
		// The wolf is assembled inactive so every field is set before its first callbacks run.
		g.SetActive(false);
		g.AddComponent<CharacterController>();
		var a = g.AddComponent<Animation>();
		foreach (var n in new[] { "idle", "walk", "run", "death" }) a.AddClip(Clip(n));
		var w = g.AddComponent<ThirdPersonController2>();
		w.idleAnimation = a.GetClip("idle"); w.walkAnimation = a.GetClip("walk"); w.runAnimation = a.GetClip("run"); w.deathAnimation = a.GetClip("death");
		w.BloodEffect = Blood();
		w.ragdoll = Host.NewPrefab("Wolf_Ragdoll");
		setup?.Invoke(w);
		g.SetActive(true);
		return w;
	}

	[Fact]
	public void P9_Offline_wolf_is_set_up_by_mission_bleeds_and_dies_into_a_ragdoll()
	{
		var cam = Scene();
		// The offline wolf reads plain PlayerPrefs. Mission 24 with animal status level 5 yields
		// run speed 6.5, and the "Button Attack" object is destroyed.
		PlayerPrefs.SetInt("MISSION", 24);
		PlayerPrefs.SetInt("ANIMAL_STATUS_LEVEL 212", 5);
		var button = Obj("Button Attack");
		var tex = new Texture2D(4, 4);
		Host.RegisterResource("Tex/Wolf", tex);
		var w = Wolf(c => { c.wolf_Texture = "Tex/Wolf"; var skin = Host.NewPrefab("Skin"); skin.AddComponent<MeshRenderer>(); skin.AddComponent<LoadResources>(); skin.transform.parent = c.ragdoll.transform; });
		Host.Step();
		Assert.True(button == null);
		Assert.Equal(6.5f, w.runSpeed, 4);
		// A 50 hit lowers HP by only 5, to 95.
		w.SendMessage("Damage", 50f);
		Assert.Equal(95f, w.hp, 3);
		// A lethal hit ends the game on the camera and spawns the ragdoll tagged "Player". Its
		// skin gets the texture loaded from wolf_Texture, and the wolf itself is removed.
		w.SendMessage("Damage", 1000f);
		Host.Step();
		Assert.Equal(true, cam.Arg("Set_GameOver"));
		var rag = GameObject.Find("Wolf_Ragdoll(Clone)");
		Assert.Equal("Player", rag.tag);
		Assert.Same(tex, rag.GetComponentInChildren<Renderer>().material.mainTexture);
		Assert.True(w == null);
		// With NETWORK 1 in a room, death instead raises DEATH_COUNT, spawns
		// "Players/Wolf_Ragdoll" over the network at the wolf's spot and destroys it through
		// PhotonNetwork.
		PlayerPrefs.SetInt("NETWORK", 1);
		MasterJoin();
		var online = Wolf(c => c.transform.position = new Vector3(4, 0, 4));
		online.SendMessage("Damage", 1000f);
		Assert.Equal(1, ObscuredPrefs.GetInt("DEATH_COUNT"));
		Assert.Equal(new[] { ("Players/Wolf_Ragdoll", new Vector3(4, 0, 4)) }, NetSpawns);
		Assert.Same(online.gameObject, Args("PhotonNetwork.Destroy").Single());
	}

	[Fact]
	public void P9_Uncontrollable_wolf_only_bleeds()
	{
		Scene();
		// An uncontrollable wolf only bleeds: HP stays 100, one blood copy appears and the wolf
		// survives.
		var w = Wolf(c => c.isControllable = false);
		w.SendMessage("Damage", 1000f);
		Host.Step();
		Assert.Equal(100f, w.hp);
		Assert.Single(GameObject.FindGameObjectsWithTag("Blood"));
		Assert.True(w != null);
	}

	// ---- P10–P11: ThirdPersonNetwork ----

	[Fact]
	public void P10_Owner_takes_control_and_hooks_the_UI()
	{
		var cam = Scene();
		var panel = Obj("Panel_Progress");
		var button = Make<Player_AttacOnOff>("Button Attack");
		Make<Admob>("Admob");
		Host.Step();
		// Creating the owned player hands it control, hides Panel_Progress, points the attack
		// button at it, destroys and clears the banner, turns the HUD on, saves its layer as
		// USER_WOLF_LAYER and sets culling to AlwaysAnimate.
		var p = Player(net: true);
		Assert.True(p.isControllable);
		Assert.False(panel.activeSelf);
		Assert.Same(p.gameObject, button.target);
		Assert.Single(Host.CallsTo("BannerView.Destroy"));
		Assert.Null(Admob.bannerView);
		Assert.Equal(true, cam.Arg("CharacterHUD_SetOnOff"));
		Assert.Equal("Player", ObscuredPrefs.GetString("USER_WOLF_LAYER"));
		Assert.Equal(AnimationCullingType.AlwaysAnimate, p._animation.cullingType);
	}

	[Fact]
	public void P10_Remote_copies_are_tagged_by_team_and_trimmed()
	{
		Scene();
		var p2 = Host.AddRemotePlayer("p2");
		// The local player's layer, saved as USER_WOLF_LAYER, decides how copies are tagged: same
		// layer "OurWolf", other layer "EnemyWolf".
		var me = Player(net: true, layer: "Player_1");
		var ally = Player(owner: p2, view: 2001, layer: "Player_1", net: true);
		var enemy = Player(owner: p2, view: 2002, layer: "Player_2", net: true);
		Assert.True(me.isControllable);
		Assert.Equal("Player_1", ObscuredPrefs.GetString("USER_WOLF_LAYER"));
		Assert.Equal("OurWolf", ally.tag);
		Assert.Equal("EnemyWolf", enemy.tag);
		// A remote copy loses its CharacterController, is renamed "Player" plus its view id, and
		// has its controller disabled and uncontrollable, all without logging errors.
		Assert.True(ally.GetComponent<CharacterController>() == null);
		Assert.Equal("Player2001", ally.name);
		Assert.False(ally.enabled);
		Assert.False(ally.isControllable);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void P11_Player_state_streams_to_its_remote_copy()
	{
		Scene();
		var p2 = Host.AddRemotePlayer("p2");
		ObscuredPrefs.SetInt("PLAYER_GRADE_0", 100);
		var me = Player(c => c.transform.position = new Vector3(3, 0, 4), net: true);
		var copy = Player(owner: p2, view: 2001, net: true);
		PhotonView mine = me.GetComponent<PhotonView>(), theirs = copy.GetComponent<PhotonView>();
		// After 3.1 s one serialization carries 12 values. The copy then matches state, HP 100,
		// position and the grade-100 scale 2.3.
		Host.Advance(3.1f);
		Assert.Equal(12, Host.Serialize(mine, theirs).Length);
		Assert.Equal(me._characterState, copy._characterState);
		Assert.Equal(100f, copy.hp);
		Near(new Vector3(3, 0, 4), copy.transform.position);
		Assert.Equal(2.3f, copy.transform.localScale.x, 3);
		// HP follows on the next write: 80 on the copy, and a second blood copy appears.
		me.SendMessage("Damage", 20f);
		// A moved owner does not move the copy. The copy only jumps to (6, 0, 4) after
		// Set_Position_Reset(true) and another write.
		me.transform.position = new Vector3(6, 0, 4);
		Host.Serialize(mine, theirs);
		Assert.Equal(80f, copy.hp);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Blood").Length);
		Near(new Vector3(3, 0, 4), copy.transform.position);
		me.SendMessage("Set_Position_Reset", true);
		Host.Serialize(mine, theirs);
		Near(new Vector3(6, 0, 4), copy.transform.position);
	}

	// ---- P12–P14: pets ----

	[Fact]
	public void P12_Pet_button_spawns_a_graded_pet_and_removes_it()
	{
		Host.EnterRoom("R");
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		// Pet grade 10 spawns the pet 1 right and 0.3 up from the "Me" object, with scale 1.18,
		// damage 6 and fire size 3.
		ObscuredPrefs.SetInt("PET_GRADE_0", 10);
		var asset = Host.NewPrefab("Pet_tiranosaurus");
		PetParts(asset);
		Host.RegisterResource("Pet/Pet_tiranosaurus", asset);
		Obj("Me", "Player", "Player").transform.position = new Vector3(2, 0, 2);
		var button = Make<Player_Pet_On_Off>("Button_Pet");
		button.Create_Pet_On_Off();
		Host.Step();
		var pet = GameObject.Find("Pet_tiranosaurus(Clone)").GetComponent<Pet_Wolf>();
		var rec = pet.GetComponent<Rec>();
		Near(new Vector3(3, 0.3f, 2), pet.transform.position);
		Assert.Equal(1.18f, pet.transform.localScale.x, 4);
		Assert.Equal(6f, (float)rec.Arg("Set_Pet_Damage"), 4);
		Assert.Equal(3, rec.Arg("Set_Effect_Wolf_Fire_Size"));
		// At grade 0, 250 exp raises the grade to 1 and leaves 50, so 200 was spent. Damage drops
		// to 3.3: 6 at grade 10 and 3.3 at grade 1 differ by 0.3 per grade.
		ObscuredPrefs.SetInt("PET_GRADE_0", 0);
		pet.SendMessage("Set_EXP", 250f);
		Assert.Equal(50f, ObscuredPrefs.GetFloat("PET_EXP_0"));
		Assert.Equal(1, ObscuredPrefs.GetInt("PET_GRADE_0"));
		Assert.Equal(3.3f, (float)rec.Arg("Set_Pet_Damage"), 4);
		// Pressing the pet button again removes the spawned pet.
		button.Create_Pet_On_Off();
		Host.Step();
		Assert.True(pet == null);
	}

	[Fact]
	public void P13_Pet_follows_the_player_and_bites_its_target()
	{
		Scene();
		var p = Player();
		var deer = Prey("Deer", 3, new Vector3(2, 0, 0));
		var pet = Pet(new Vector3(20, 0, 0));
		var rec = pet.GetComponent<Rec>();
		// The pet starts chasing the player and registers with it through Set_Pet and
		// RPC_Damage.pet.
		Host.Step();
		Assert.Equal(PET_WOLF.Chasing_Player, pet.pet_state);
		Assert.Same(pet.gameObject, p.GetComponent<Rec>().Arg("Set_Pet"));
		Assert.Same(pet.gameObject, p.GetComponent<RPC_Damage>().pet);
		p.SendMessage("OnTriggerEnter", deer);
		p.SendMessage("AttackON");
		// Once the player targets the deer and the pet is beside it, the pet bites within 10 s,
		// passing the deer to Send_Damage and playing the bite sound.
		pet.transform.position = new Vector3(2, 0, 0.5f);
		Assert.True(Host.RunUntil(() => rec.Got("Send_Damage"), 10));
		Assert.Same(deer.gameObject, rec.Arg("Send_Damage"));
		Assert.True(pet.audio.isPlaying);
		// After the bite the pet waits in Attack_Idle. Twelve more steps bring the second bite.
		Host.Advance(1.4f);
		Assert.Equal(PET_WOLF.Attack_Idle, pet.pet_state);
		Assert.Equal(1, rec.Count("Send_Damage"));
		Host.Step(12);
		Assert.Equal(2, rec.Count("Send_Damage"));
	}

	[Fact]
	public void P13_Pet_ignores_a_Player_without_a_controller()
	{
		Host.EnterRoom("R");
		var me = Make<Rec>("Me", tag: "Player");
		var pet = Pet(new Vector3(20, 0, 0));
		// An object tagged "Player" without a controller is ignored, so the pet stays Idle with no
		// player.
		Host.Step(5);
		Assert.True(pet.player == null);
		Assert.Equal(PET_WOLF.Idle, pet.pet_state);
		Assert.False(me.Got("Set_Pet"));
	}

	[Fact]
	public void P14_Pet_owner_drives_it_and_remote_copies_follow_the_stream()
	{
		Host.EnterRoom("R");
		var p2 = Host.AddRemotePlayer("p2");
		var mine = Pet(Vector3.zero, true);
		var copy = Pet(Vector3.zero, true, p2, 2002);
		var rec = copy.GetComponent<Rec>();
		var view = copy.GetComponent<PhotonView>();
		Host.Step();
		// Ownership sets up each side: the owned pet is controlled, with a solid collider and
		// gravity, while the remote copy is uncontrolled and its collider a trigger.
		Assert.True(mine.isControll);
		Assert.False(mine.body_collider.isTrigger);
		Assert.True(mine.rigidbody.useGravity);
		Assert.False(copy.isControll);
		Assert.True(copy.body_collider.isTrigger);
		var rot = Quaternion.LookRotation(Vector3.right);
		// A stream sample carries position, rotation, clip, clip speed and state, followed by two
		// more values. The copy takes the position, scale 1.108, fire size 2, clip speed 1.2 and
		// starts the bite sound.
		Host.FeedStream(view, new Vector3(5, 0, 5), rot, "run", 1.2f, PET_WOLF.Attack, 6, 1);
		Near(new Vector3(5, 0, 5), copy.transform.position);
		Assert.Equal(1.108f, copy.transform.localScale.x, 4);
		Assert.Equal(2, rec.Arg("Set_Effect_Wolf_Fire_Size"));
		Assert.Equal(1.2f, copy.animation["run"].speed);
		Assert.True(copy.audio.isPlaying);
		Host.Advance(1f);
		// A repeated Attack sample 1 s later sets no new fire size, and the 0.5 s bite sound has
		// stopped.
		Host.FeedStream(view, new Vector3(5, 0, 5), rot, "run", 1.2f, PET_WOLF.Attack, 6, 1);
		Assert.False(copy.audio.isPlaying);
		Assert.Equal(1, rec.Count("Set_Effect_Wolf_Fire_Size"));
		Host.FeedStream(view, new Vector3(5, 0, 5), rot, "death", 1f, PET_WOLF.Death, 6, 1);
		// Once a Death sample arrives, a later Idle sample at (9, 0, 9) is ignored and the copy
		// stays dead at (5, 0, 5).
		Host.FeedStream(view, new Vector3(9, 0, 9), rot, "run", 1f, PET_WOLF.Idle, 6, 1);
		Host.Step(10);
		Assert.Equal(PET_WOLF.Death, copy.pet_state);
		Near(new Vector3(5, 0, 5), copy.transform.position);
	}

	// ---- P15–P17 ----

	[Fact]
	public void P15_Player_sound_plays_indexed_clips_and_sets_its_range()
	{
		var s = Make<PlayerSound>("Sound", x => { x.audio_clip = new[] { new AudioClip { name = "c0", length = 1 }, new AudioClip { name = "c1", length = 1 } }; x.audio_volume = 0.5f; });
		var src = s.GetComponent<AudioSource>();
		// SetAudioPlay(1, true) plays clip 1 looped at volume 1, not audio_volume 0.5. Index 5 is
		// past the two clips and leaves the clip unchanged.
		s.SetAudioPlay(1, true);
		Assert.Same(s.audio_clip[1], src.clip);
		Assert.True(src.loop);
		Assert.Equal(1f, src.volume);
		Assert.True(src.isPlaying);
		s.SetAudioPlay(5, false);
		Assert.Same(s.audio_clip[1], src.clip);
		// Set_Audio_Distance 5 gives a minDistance of 15.
		s.SendMessage("Set_Audio_Distance", 5f);
		Assert.Equal(15f, src.minDistance);
		s.Check_AudioPlay(1, true, false);
		Assert.False(src.isPlaying);
		// SetAudioPlay2(0, false, 1) plays clip 0 at audio_volume 0.5 and sets panLevel to 1.
		s.SetAudioPlay2(0, false, 1);
		Assert.Same(s.audio_clip[0], src.clip);
		Assert.Equal(0.5f, src.volume);
		Assert.Equal(1f, src.panLevel);
	}

	[Fact]
	public void P16_Triceratops_goes_on_its_camps_layer()
	{
		ObscuredPrefs.SetInt("START_CHARACTER", 1);
		// Camp 2 puts the triceratops on layer "Player_2", and camp 0 on plain "Player".
		ObscuredPrefs.SetInt("DATA_CAMP_0", 2);
		Assert.Equal("Player_2", LayerMask.LayerToName(Make<Triceratops_Player>("Tri").gameObject.layer));
		ObscuredPrefs.SetInt("DATA_CAMP_0", 0);
		Assert.Equal("Player", LayerMask.LayerToName(Make<Triceratops_Player>("Tri").gameObject.layer));
	}

	[Fact]
	public void P17_Safe_area_pushes_out_players_of_other_camps()
	{
		Host.EnterRoom("R");
		var exit = Obj("Exit"); exit.transform.position = new Vector3(0, 0, 50);
		var area = Make<SnowWolf_SafeArea>("SafeArea", a => a.init_transform = exit.transform);
		foreach (var layer in new[] { "Player", "Player_1" })
		{
			var p = Net("Me", "Player", layer, 1001);
			p.transform.position = new Vector3(1, 1, 1);
			var leg = Obj("Leg"); leg.transform.parent = p.transform;
			// The trigger arrives on a child leg collider. The owning player on "Player" is moved
			// to the exit at (0, 0, 50), while the one on "Player_1" stays at (1, 1, 1).
			area.SendMessage("OnTriggerEnter", leg.AddComponent<SphereCollider>());
			Near(layer == "Player" ? exit.transform.position : new Vector3(1, 1, 1), p.transform.position);
		}
	}
}
