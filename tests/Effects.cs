// E: ragdolls, carcasses and effects.
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using StandIns;
using UnityEngine;
using Xunit;

/// <summary>
/// Exposes the inherited visible field so the test can read it.
/// </summary>
public class DemoGUI : SS_DemoGUI { public bool Visible { get { return visible; } } }

public class EffectTests : GameTest
{
	// Ragdoll_Humans is defined in both assemblies.
	static readonly Type Humans001 = typeof(Ragdoll_Animal).Assembly.GetType("Ragdoll_Humans");
	/// <summary>
	/// Looked up by name because both assemblies define Ragdoll_Humans; the two lookups pick one
	/// class each.
	/// </summary>
	static readonly Type Humans002 = typeof(Ragdoll_Animals).Assembly.GetType("Ragdoll_Humans");
	/// <summary>
	/// The tests expect bodies to move to this layer once they dissolve or are held.
	/// </summary>
	static int NoEat { get { return LayerMask.NameToLayer("Ragdoll_No_Eat"); } }

	static GameObject Child(GameObject parent, string name)
	{
		var g = Obj(name);
		g.transform.parent = parent.transform;
		return g;
	}

	static Ragdoll_Animal Corpse(string name, bool edible)
	{
		var g = Obj(name);
		Child(g, "Spine").AddComponent<Rigidbody>();
		// E1 expects the push to land on the Spine child's Rigidbody. The 2-second clip is the cry
		// the test checks.
		return Attach<Ragdoll_Animal>(g, r => { r.eat_flag = edible; r.clip = new AudioClip { name = "die", length = 2 }; });
	}

	/// <summary>
	/// The returned component is compared with null to tell when Unity has destroyed the body.
	/// </summary>
	static Component Human(Type t, Vector3 pos, int skins)
	{
		var g = Obj("Human");
		g.transform.position = pos;
		for (int i = 0; i < skins; i++) Child(g, "Skin" + i).AddComponent<ExtraShaders_Dissolve>();
		return g.AddComponent(t);
	}

	// The local player's creature as other scripts see it: tagged Player, not driven here.
	static ThirdPersonController Player()
	{
		// Rec records the messages sent to the player. isControllable is false so the controller
		// does not move it during steps.
		var g = Obj("Player", "Player");
		g.AddComponent<PhotonView>().ownerId = 9;
		g.AddComponent<Rec>();
		return Attach<ThirdPersonController>(g, p => p.isControllable = false);
	}

	static GameObject DeathRagdoll(int owner)
	{
		var g = Obj("Wolf_Ragdoll");
		var bone = Child(g, "Bone");
		bone.AddComponent<Rigidbody>();
		bone.AddComponent<ExtraShaders_Dissolve>();
		// The owner id decides whether the ragdoll counts as this client's own (E3) or is treated
		// as a remote copy.
		g.AddComponent<PhotonView>().ownerId = owner;
		g.AddComponent<Ragdoll_Network>();
		return g;
	}

	static Ragdoll_Player PlayerRagdoll()
	{
		var g = Obj("Rex_Ragdoll");
		g.AddComponent<PhotonView>().ownerId = PhotonNetwork.player.ID;
		Attach<PlayerSound>(g, s => s.audio_clip = new[] { new AudioClip { name = "die", length = 3 } });
		// Owned by the local player. camera_target is the ragdoll itself, which E4 expects to be
		// handed to the camera.
		return Attach<Ragdoll_Player>(g, r => r.camera_target = g.transform);
	}

	static Ragdoll_Animals Carcass(int owner, int viewID = 7)
	{
		var g = Obj("Deer_Ragdoll");
		g.AddComponent<Rigidbody>();
		// The clip plays when the carcass falls. Both Rigidbodies, root and neck, are checked for
		// drag in E5.
		g.AddComponent<AudioSource>().clip = new AudioClip { name = "fall", length = 2 };
		var neck = Child(g, "Neck");
		neck.AddComponent<Rigidbody>();
		// The CatchPoint on the neck is the body a hunter's joint connects to in E7.
		neck.AddComponent<CatchPoint>();
		var v = g.AddComponent<PhotonView>();
		v.viewID = viewID;
		v.ownerId = owner;
		return g.AddComponent<Ragdoll_Animals>();
	}

	static GameObject Owned(string name, int owner)
	{
		var g = Obj(name);
		g.AddComponent<PhotonView>().ownerId = owner;
		return g;
	}

	[Fact]
	public void E1_Animal_corpse_is_pushed_cries_goes_after_10_s_and_heals_when_eaten()
	{
		var player = Make<Rec>("Player", null, "Player");
		var dead = Corpse("Deer", false);
		var eaten = Corpse("Boar", false);
		Host.Step();
		// Any of these four vectors is accepted, so the test does not depend on which one the
		// corpse picks.
		var pushes = new[] { new Vector3(0, 0, -8000), new Vector3(0, 5000, 0), new Vector3(0, -8000, 0), new Vector3(8000, 5000, 0) };
		var forces = Host.CallsTo("Rigidbody.AddForce");
		// One push for each of the two corpses, each on its Spine.
		Assert.Equal(2, forces.Count);
		Assert.All(forces, f => Assert.True(((GameObject)f.Args[0]).name == "Spine" && pushes.Contains((Vector3)f.Args[1])));
		Assert.True(dead.audio.isPlaying && dead.audio.clip == dead.clip);
		// Eating sends Set_HP 10 to the player and removes the body before the 10-second timer.
		eaten.SendMessage("Start_Destroy");
		Assert.Equal(10f, player.Arg("Set_HP"));
		// The uneaten corpse is still there at 9.8 s and gone by 10.1 s.
		Host.Advance(9.8f);
		Assert.True(eaten == null);
		Assert.False(dead == null);
		Host.Advance(0.3f);
		Assert.True(dead == null);
	}

	[Fact]
	public void E1_Edible_corpse_stays_60_s_and_until_the_player_is_30_u_away()
	{
		var player = Make<Rec>("Player", null, "Player");
		var meal = Corpse("Boar", true);
		// After 65 s the edible corpse still stays, because the player at the origin is within 30
		// units.
		Host.Advance(65);
		Assert.False(meal == null);
		// At 31 units away, the corpse is gone within two steps.
		player.transform.position = new Vector3(31, 0, 0);
		Host.Step(2);
		Assert.True(meal == null);
	}

	[Fact]
	public void E2_Human_corpse_dissolves_after_30_s_away_from_the_player_and_heals_when_eaten()
	{
		var player = Make<Rec>("Player", null, "Player");
		var far = Human(Humans001, new Vector3(100, 0, 0), 2);
		var near = Human(Humans001, new Vector3(5, 0, 0), 2);
		Host.Step();
		var skins = far.GetComponentsInChildren<ExtraShaders_Dissolve>();
		// The dissolve renderers start disabled.
		Assert.False(skins[0].enabled);
		Host.Advance(29.9f);
		// The far body is still on layer 0 at 29.9 s; by 30.1 s it is on NoEat with all skins
		// dissolving, and 1 s later it is gone. The near body at 5 units stays.
		Assert.Equal(0, far.gameObject.layer);
		Host.Advance(0.2f);
		Assert.Equal(NoEat, far.gameObject.layer);
		Assert.True(skins.All(d => d.enabled));
		Host.Advance(1f);
		Assert.True(far == null);
		Assert.False(near == null);
		near.SendMessage("Start_Destroy");
		Assert.Equal(10f, player.Arg("Set_HP"));
		Host.Advance(1f);
		Assert.True(near == null);
	}

	[Fact]
	public void E2_Human_corpse_002_waits_while_eaten_or_held_and_Set_Time_Destroy_restarts()
	{
		var player = Player();
		var body = Human(Humans002, Vector3.zero, 0);
		Host.Advance(20);
		// Set_Time_Destroy restarts the 30-second wait, so 15 s later (35 s after spawn) the body
		// is still there.
		body.SendMessage("Set_Time_Destroy");
		Host.Advance(15);
		Assert.False(body == null);
		// While the player is eating, or while the body is the caught animal, it is kept even
		// though more than 30 s have passed since the restart.
		player._characterState = CharacterState.Eating;
		Host.Advance(20);
		player._characterState = CharacterState.Idle;
		player.catch_animal = body.gameObject;
		Host.Advance(1);
		Assert.False(body == null);
		player.catch_animal = null;
		// With neither eating nor holding, 36 s after the restart it dissolves on the next step
		// and is gone on the step after.
		Host.Step();
		Assert.Equal(NoEat, body.gameObject.layer);
		Host.Step();
		Assert.True(body == null);
	}

	[Fact]
	public void E2_Human_corpse_002_goes_after_30_s_when_no_player_controller_holds_it()
	{
		// The first body has no Player-tagged object at all; the second has a Player object
		// without a ThirdPersonController. Both go at 31 s and log no error.
		var alone = Human(Humans002, Vector3.zero, 0);
		Host.Step();
		Obj("Own ragdoll", "Player");
		var body = Human(Humans002, Vector3.zero, 0);
		Host.Advance(31);
		Assert.True(alone == null && body == null);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void E3_Own_death_ragdoll_counts_down_dissolves_and_respawns()
	{
		Host.EnterRoom("r");
		ObscuredPrefs.SetInt("DEATH_COUNT", 1);
		ObscuredPrefs.SetString("PLAYER_ANIMAL", "Players/X");
		// Registers the prefab named in PLAYER_ANIMAL so the respawn has something to instantiate.
		Prefab<Rec>("Players/X");
		MainCamera();
		MasterJoin();
		var gray = Camera.main.GetComponent<GrayscaleEffect>();
		var label = Make<UILabel>("Label Count");
		var rag = DeathRagdoll(PhotonNetwork.player.ID);
		var skin = rag.GetComponentInChildren<ExtraShaders_Dissolve>();
		Host.Step();
		// The local player's own death ragdoll takes the Player tag.
		Assert.Equal("Player", rag.tag);
		Host.Advance(2.5f);
		// With DEATH_COUNT 1 the label reads 5 at 2.5 s and 0 at 7.9 s. Dissolving begins by 8.1
		// s, and the label is turned off.
		Assert.Equal("Respawn: 5", label.text);
		Host.Advance(5.4f);
		Assert.Equal("Respawn: 0", label.text);
		Assert.False(skin.enabled);
		Host.Advance(0.2f);
		Assert.True(skin.enabled && !label.enabled);
		// No network spawn yet while the body dissolves. Within the next second it is removed, and
		// one spawn of PLAYER_ANIMAL at (10, 0, 0) happens.
		Assert.Empty(Host.CallsTo("PhotonNetwork.Instantiate"));
		Host.Advance(1f);
		Assert.True(rag == null);
		Assert.Equal(new[] { ("Players/X", new Vector3(10, 0, 0)) }, NetSpawns);
		Assert.False(gray.enabled);
	}

	[Fact]
	public void E3_Respawn_wait_is_capped_at_60_s_and_remote_copies_are_renamed()
	{
		Host.EnterRoom("r");
		// DEATH_COUNT 20 would give a long wait, but the label reads 59 at 0.5 s, so the wait is
		// held to 60 s.
		ObscuredPrefs.SetInt("DEATH_COUNT", 20);
		var label = Make<UILabel>("Label Count");
		DeathRagdoll(PhotonNetwork.player.ID);
		var other = DeathRagdoll(2);
		Host.Advance(0.5f);
		Assert.Equal("Respawn: 59", label.text);
		// A ragdoll owned by another player gets the _Remote suffix and stays untagged.
		Assert.Equal(("Wolf_Ragdoll_Remote", "Untagged"), (other.name, other.tag));
	}

	[Fact]
	public void E4_Player_ragdoll_aims_the_camera_cries_then_asks_Master_Join_once()
	{
		Host.EnterRoom("r");
		ObscuredPrefs.SetInt("PLAYER_DEATH_POINT_COUNT", 30);
		ObscuredPrefs.SetInt("PLAYER_USER_KILL", 4);
		var cam = MainCamera();
		MasterJoin();
		var rag = PlayerRagdoll();
		Host.Step();
		// The player's kill count is reset as the ragdoll starts.
		Assert.Equal(0, ObscuredPrefs.GetInt("PLAYER_USER_KILL"));
		Assert.Same(rag.camera_target, cam.Arg("Set_Camera_Target"));
		Assert.True(rag.audio.isPlaying);
		Assert.Equal("Player", rag.tag);
		// No respawn at 8.8 s. By 9.1 s the tag is Ragdoll, TRICERATOPS_FLAG is 1 and the 30 death
		// points are zeroed.
		Host.Advance(8.8f);
		Assert.Empty(NetSpawns);
		Host.Advance(0.3f);
		Assert.Equal("Ragdoll", rag.tag);
		Assert.Equal((1, 0), (ObscuredPrefs.GetInt("TRICERATOPS_FLAG"), ObscuredPrefs.GetInt("PLAYER_DEATH_POINT_COUNT")));
		Host.Advance(2);
		// Two seconds later a triceratops is spawned over the network, and grayscale is turned
		// off.
		Assert.Equal(new[] { ("Players/Triceratops_Player_0", new Vector3(10, 0, 0)) }, NetSpawns);
		Assert.False(cam.GetComponent<GrayscaleEffect>().enabled);
	}

	[Fact]
	public void E4_Without_Master_Join_no_respawn_is_asked()
	{
		Host.EnterRoom("r");
		ObscuredPrefs.SetInt("PLAYER_DEATH_POINT_COUNT", 30);
		MainCamera();
		var rag = PlayerRagdoll();
		Host.Advance(10);
		Assert.Equal("Ragdoll", rag.tag);
		// Without MasterJoin the tag still changes, but the death points and the flag stay as they
		// were.
		Assert.Equal((30, 0), (ObscuredPrefs.GetInt("PLAYER_DEATH_POINT_COUNT"), ObscuredPrefs.GetInt("TRICERATOPS_FLAG")));
	}

	[Fact]
	public void E5_Carcass_is_sized_synced_and_removed_once_after_30_s_untouched()
	{
		Host.EnterRoom("r");
		var c = Carcass(PhotonNetwork.player.ID);
		// For grade 8 the expected audio minDistance is 16. Every Rigidbody gets drag 0.01, and
		// eat starts at 100.
		c.SendMessage("Set_Size_Grade", 8f);
		Host.Step();
		Assert.True(c.audio.minDistance == 16f && c.audio.isPlaying);
		Assert.All(c.GetComponentsInChildren<Rigidbody>(), r => Assert.Equal(0.01f, r.drag));
		Assert.Equal(100f, c.eat);
		// The owner's stream writes nine values, the same count that FeedStream sends in E7.
		Assert.Equal(9, Host.Serialize(c.GetComponent<PhotonView>(), null).Length);
		// RunUntil allows up to 2000 steps; the layer is expected to change close to 30 s.
		Assert.True(Host.RunUntil(() => c.gameObject.layer == NoEat, 2000));
		Assert.InRange(Time.time, 29.9f, 30.2f);
		// Three steps later the carcass is gone, with exactly one network destroy.
		Host.Step(3);
		Assert.True(c == null);
		Assert.Single(Host.CallsTo("PhotonNetwork.Destroy"));
	}

	[Fact]
	public void E5_Boss_order_goes_to_the_owner_and_an_empty_dissolve_ends_at_once()
	{
		Host.EnterRoom("r");
		var bob = Host.AddRemotePlayer("Bob");
		var theirs = Carcass(bob.ID, 7);
		var mine = Carcass(PhotonNetwork.player.ID, 8);
		Host.Step();
		// On a carcass owned by another player, the order goes as Net_Destroy to that owner on
		// view 7.
		theirs.SendMessage("Set_Destroy");
		Assert.Equal(new object[] { 7, "Net_Destroy", bob }, (object[])Args("PhotonView.RPC").Single());
		// The order reaches this client's own carcass; with no dissolve renderers it is removed on
		// the next step.
		Host.DeliverRpc(mine.GetComponent<PhotonView>(), "Net_Destroy", bob);
		Assert.Equal(NoEat, mine.gameObject.layer);
		Host.Step();
		Assert.True(mine == null);
		Assert.False(theirs == null);
	}

	[Fact]
	public void E6_Carcass_is_eaten_bite_by_bite_and_dissolves_at_zero()
	{
		Host.EnterRoom("r");
		// Owner 0 matches neither player.
		var c = Carcass(0);
		var skin = Child(c.gameObject, "Skin").AddComponent<ExtraShaders_Dissolve>();
		c.dissolve = new[] { skin };
		Host.Step();
		var left = new List<float>();
		for (int i = 0; i < 4; i++)
		{
			c.SendMessage("Send_Eat", 40f);
			left.Add(c.eat);
		}
		// Bites of 40 from 100 leave 60, 20 and -20; the fourth bite leaves -20 and does not
		// subtract again, though each of the four still sends an RPC.
		Assert.Equal(new[] { 60f, 20f, -20f, -20f }, left);
		Assert.Equal(4, Host.CallsTo("PhotonView.RPC").Count);
		Assert.True(Logged("Set_Eat=") && skin.enabled);
		Assert.Equal(NoEat, c.GetComponentInChildren<CatchPoint>().gameObject.layer);
	}

	[Fact]
	public void E7_Carcass_hangs_on_the_hunters_joint_until_released()
	{
		Host.EnterRoom("r");
		var bob = Host.AddRemotePlayer("Bob");
		var c = Carcass(bob.ID, 8);
		var view = c.GetComponent<PhotonView>();
		var wolf = Owned("Wolf", 1);
		wolf.GetComponent<PhotonView>().viewID = 1001;
		var jaw = Child(wolf, "Jaw").AddComponent<HingeJoint>();
		var neck = c.GetComponentInChildren<CatchPoint>();
		Host.Step();
		c.SendMessage("Set_Hunter", wolf);
		// Set_Hunter sends the hunter's view id, 1001, to the carcass owner.
		Assert.Equal(new object[] { 8, "Net_Set_Hunter", bob, 1001 }, (object[])Args("PhotonView.RPC").Last());
		// Id 999 matches no view here, so the jaw joint stays empty.
		Host.DeliverRpc(view, "Net_Set_Hunter", bob, 999);
		Assert.Null(jaw.connectedBody);
		Host.DeliverRpc(view, "Net_Set_Hunter", bob, 1001);
		// Id 1001 connects the jaw's HingeJoint to the neck Rigidbody and moves the neck to NoEat.
		Assert.Same(neck.GetComponent<Rigidbody>(), jaw.connectedBody);
		Assert.Equal(NoEat, neck.gameObject.layer);
		Host.Step();
		c.SendMessage("Reset_Hunter");
		// Reset sends -1, which frees the joint and puts the neck back on the Ragdoll layer.
		Assert.Equal(new object[] { 8, "Net_Set_Hunter", bob, -1 }, (object[])Args("PhotonView.RPC").Last());
		Host.DeliverRpc(view, "Net_Set_Hunter", bob, -1);
		Assert.Null(jaw.connectedBody);
		Assert.Equal(LayerMask.NameToLayer("Ragdoll"), neck.gameObject.layer);
		// Grabbed here, it hangs on the joint once the owner's stream names the hunter, and drops when it names none.
		c.SendMessage("Set_Hunter", wolf);
		// The hunter id is the sixth of the nine stream values.
		Host.FeedStream(view, Vector3.zero, Quaternion.identity, Vector3.zero, 0f, 100f, 1001, false, false, 8f);
		Assert.Same(neck.GetComponent<Rigidbody>(), jaw.connectedBody);
		c.SendMessage("Reset_Hunter");
		Host.FeedStream(view, Vector3.zero, Quaternion.identity, Vector3.zero, 0f, 100f, -1, false, false, 8f);
		Assert.Null(jaw.connectedBody);
	}

	[Fact]
	public void E8_Fresh_ragdolls_are_knocked_away_and_the_stored_force_is_used_once()
	{
		Host.EnterRoom("r");
		// DAMAGE_FORCE is used by the first ragdolls and then zeroed, so the second Rex ragdoll
		// gets no push.
		ObscuredPrefs.SetInt("DAMAGE_FORCE", 100);
		var carcass = Owned("Deer_Ragdoll", 1);
		var bone = Child(carcass, "Bone");
		bone.AddComponent<Rigidbody>();
		carcass.AddComponent<Ragdoll_AddForce>();
		var rex = Owned("Rex_Ragdoll", 1);
		rex.AddComponent<Rigidbody>();
		rex.AddComponent<Ragdoll_AddForce_Player>();
		Owned("Rex_Ragdoll 2", 1).AddComponent<Rigidbody>().gameObject.AddComponent<Ragdoll_AddForce_Player>();
		Host.Step();
		// ToDictionary would throw if one object had been pushed twice, so this also checks one
		// push each.
		var forces = Host.CallsTo("Rigidbody.AddForce").ToDictionary(f => (GameObject)f.Args[0], f => (Vector3)f.Args[1]);
		Assert.Equal(2, forces.Count);
		// The pushes expected from DAMAGE_FORCE 100: the carcass bone gets (0, 5000, 5000) and the
		// Rex body gets (0, 500, -500).
		Assert.True(forces[bone] == new Vector3(0, 5000, 5000));
		Assert.True(forces[rex] == new Vector3(0, 500, -500));
		Assert.Equal(0, ObscuredPrefs.GetInt("DAMAGE_FORCE"));
	}

	[Fact]
	public void E9_Fish_splashes_only_on_the_water()
	{
		var fish = Make<Ragdoll_Fish>("Fish", f => f.particle = Host.NewPrefab("Splash"));
		fish.transform.position = new Vector3(3, 2, 4);
		Host.Step();
		// A non-water collider spawns nothing.
		fish.SendMessage("OnTriggerEnter", Obj("Rock").AddComponent<SphereCollider>());
		Assert.True(GameObject.Find("Splash(Clone)") == null);
		fish.SendMessage("OnTriggerEnter", Obj("WaterBlue").AddComponent<SphereCollider>());
		// The splash appears at the fish's x and z, with y set to 0.8.
		Assert.True(GameObject.Find("Splash(Clone)").transform.position == new Vector3(3, 0.8f, 4));
	}

	[Fact]
	public void E10_Set_Ragdoll_gives_every_body_its_physics_values()
	{
		var root = Obj("Ragdoll");
		var bodies = new[] { "Hip", "Head" }.Select(n => Child(root, n).AddComponent<Rigidbody>()).ToArray();
		Attach<Set_Ragdoll>(root, s => { s.mass = 2; s.drag = 0.5f; s.angularDrag = 0.3f; s.maxAngularVelocity = 9; });
		Host.Step();
		// All four values are copied onto each child Rigidbody.
		Assert.All(bodies, b => Assert.Equal((2f, 0.5f, 0.3f, 9f), (b.mass, b.drag, b.angularDrag, b.maxAngularVelocity)));
	}

	[Fact]
	public void E11_Owner_removes_a_finished_effect_and_others_keep_theirs()
	{
		Host.EnterRoom("r");
		var bob = Host.AddRemotePlayer("Bob");
		var fx = new[] { PhotonNetwork.player.ID, bob.ID }.Select(o =>
		{
			var g = Owned("Fire", o);
			g.AddComponent<ParticleSystem>();
			g.AddComponent<Particle_Destroy>();
			return g;
		}).ToArray();
		// The owner's effect lasts past 4.9 s and is gone by 5.1 s, through one network destroy;
		// the other owner's copy stays.
		Host.Advance(4.9f);
		Assert.False(fx[0] == null);
		Host.Advance(0.2f);
		Assert.True(fx[0] == null);
		Assert.False(fx[1] == null);
		Assert.Single(Host.CallsTo("PhotonNetwork.Destroy"));
	}

	[Fact]
	public void E12_Renderers_hide_beyond_show_distance_once_enabled()
	{
		var cam = MainCamera();
		cam.transform.position = new Vector3(0, 0, 100);
		var model = Obj("Model");
		var skin = Child(model, "Skin").AddComponent<SkinnedMeshRenderer>();
		var eye = Child(model, "Eye").AddComponent<MeshRenderer>();
		var pt = model.AddComponent<Player_Texture>();
		Host.Step();
		// Player_Texture starts disabled and does nothing until it is turned back on.
		Assert.False(pt.enabled);
		pt.enabled = true;
		Host.Advance(1.1f);
		// With the camera 100 units away both renderers hide, and at 59 units both show again, so
		// the show distance lies in between.
		Assert.False(skin.enabled || eye.enabled);
		cam.transform.position = new Vector3(0, 0, 59);
		Host.Advance(1.1f);
		Assert.True(skin.enabled && eye.enabled);
	}

	[Fact]
	public void E13_Discoball_spreads_200_shadows_on_a_sphere()
	{
		var ball = Make<SS_Discoball>("Discoball", d => d.ShadowPrefab = Host.NewPrefab("Shadow").AddComponent<SwiftShadow>().gameObject);
		var bare = Make<SS_Discoball>("Bare");
		Host.Step();
		var shadows = ball.GetComponentsInChildren<SwiftShadow>();
		// 200 shadows, each with alpha 204, lit from the ball, and each at distance 2.3094 from
		// its center, which places them on a sphere.
		Assert.Equal(200, shadows.Length);
		Assert.All(shadows, s =>
		{
			Assert.True(s.Color32.a == 204 && s.LightSourceObject == ball.transform);
			Assert.Equal(2.3094f, s.transform.localPosition.magnitude, 3);
		});
		// With no ShadowPrefab set, nothing is spawned.
		Assert.Empty(bare.GetComponentsInChildren<SwiftShadow>());
	}

	[Fact]
	public void E13_Demo_GUI_fades_in_flips_on_Return_and_leaves_on_Escape()
	{
		var gui = Make<DemoGUI>("Demo");
		Host.Step();
		Host.SendToAll("OnLevelWasLoaded", 1);
		// -1 is Unity's SleepTimeout.NeverSleep value. The level load also starts a 0.5-second
		// fade from black.
		Assert.Equal(-1, Screen.sleepTimeout);
		Assert.Equal(new object[] { Color.black, true, 0.5f, 0.5f }, (object[])Args("SS_CameraFade.StartAlphaFade").Single());
		Host.SetKey(KeyCode.Return, true);
		Host.Step();
		Assert.False(gui.Visible);
		Host.SetKey(KeyCode.Escape, true);
		Host.Step();
		// Escape starts a fade whose second argument is false; the menu scene loads about half a
		// second later.
		Assert.Equal(false, ((object[])Args("SS_CameraFade.StartAlphaFade").Last())[1]);
		Assert.Empty(Loads);
		Host.Advance(0.55f);
		Assert.Equal(new object[] { "SS_Menu" }, Loads);
		Assert.False(gui.Visible);
	}

	[Fact]
	public void E14_Test_script_starts_the_camera_shake()
	{
		var shaker = Obj("Shaker", "CameraShake");
		shaker.transform.position = new Vector3(0, 5, 0);
		shaker.AddComponent<CameraShake>();
		var rec = shaker.AddComponent<Rec>();
		Make<cameraShake_test>("Test");
		var seen = new List<Vector3>();
		for (int i = 0; i < 3; i++)
		{
			Host.Step();
			seen.Add(shaker.transform.position);
		}
		Assert.Equal(true, rec.Arg("Set_Shake"));
		// Each of the three positions stays within 0.1 of the start, and at least two differ in x.
		Assert.All(seen, p => Assert.InRange(Vector3.Distance(p, new Vector3(0, 5, 0)), 1e-5f, 0.1001f));
		Assert.True(seen.Select(p => p.x).Distinct().Count() > 1);
	}

	[Fact]
	public void E15_Splash_size_follows_the_creatures_splash_speed()
	{
		var player = Player();
		player.water_splash_speed = 2;
		var splash = Child(player.gameObject, "Splash");
		var emit = splash.AddComponent<ParticleEmitter>();
		splash.AddComponent<fu>();
		Host.Step();
		Assert.Equal(2f, emit.minSize);
		// A splash speed of 2 gives a minimum size of 2 and a maximum of 2.6.
		Assert.Equal(2.6f, emit.maxSize, 4);
	}
}
