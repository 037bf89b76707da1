// R: prey animals and respawn.
using System;
using System.Linq;
using StandIns;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PreyTests : GameTest
{
	// A prey animal with a body, idle/walk/run clips and its AI.
	static Weak_Animals Prey(string name, Action<Weak_Animals> setup = null)
	{
		var g = Obj(name);
		g.AddComponent<Rigidbody>();
		var anim = g.AddComponent<Animation>();
		var clips = new[] { "idle", "walk", "run" }.Select(n => new AnimationClip { name = n, length = 1 }).ToArray();
		foreach (var c in clips) anim.AddClip(c);
		return Attach<Weak_Animals>(g, w => { w.idleAnimation = new[] { clips[0] }; w.walkAnimation = clips[1]; w.runAnimation = clips[2]; setup?.Invoke(w); });
	}

	static Weak_Animals Remote(string name)
	{
		// The animal is built uncontrolled with a blood prefab, and view ID 5 is the one R3
		// expects in the TransferOwnership call.
		var w = Prey(name, x => { x.isControll = false; x.BloodEffect = Host.NewPrefab("Blood"); });
		w.gameObject.AddComponent<PhotonView>().viewID = 5;
		w.gameObject.AddComponent<Weak_Animals_Remote>();
		return w;
	}

	/// <summary>
	/// Bearing gives the target's bearing in the observer's local frame, in degrees. It is 0
	/// straight ahead, positive to the right and ±180 behind; for example, a local position of (0,
	/// 0, -1) gives Atan2(0, -1), which is 180.
	/// </summary>
	static float Bearing(Component from, GameObject to)
	{
		var l = from.transform.InverseTransformPoint(to.transform.position);
		return Mathf.Atan2(l.x, l.z) * Mathf.Rad2Deg;
	}

	[Fact]
	public void R1_Prey_idles_walks_and_flees_a_predator_until_out_of_range()
	{
		var w = Prey("Deer");
		var rb = w.GetComponent<Rigidbody>();
		// Until just before 20 s the animal idles kinematic at the origin. Walking starts by 20.1
		// s and turns the body non-kinematic.
		Host.Advance(19.9f);
		Assert.Equal(CharacterState.Idle, w._characterState);
		Assert.True(rb.isKinematic && w.transform.position == Vector3.zero);
		Host.Advance(0.2f);
		Assert.Equal(CharacterState.Walking, w._characterState);
		Assert.False(rb.isKinematic);
		Assert.Equal("walk", w.animation.clip.name);
		Host.Advance(2f);
		// After 2 s of walking the speed must lie between 1.99 and 2.5.
		Assert.InRange(w.GetSpeed(), 1.99f, 2.5f);
		Host.Advance(3f);
		Assert.Equal(CharacterState.Idle, w._characterState);
		Assert.True(w.transform.position != Vector3.zero);
		var wolf = Obj("Wolf", "Player");
		// The predator is placed 4 units straight ahead of the animal.
		wolf.transform.position = w.transform.position + w.transform.TransformDirection(Vector3.forward) * 4;
		// A null entry comes before the predator, so the scan of users_info must skip nulls
		// without errors.
		Player_Info.users_info.Add(null);
		Player_Info.users_info.Add(wolf);
		Host.Step();
		Assert.Equal(CharacterState.Running, w._characterState);
		// Within 60 steps the animal must turn until the predator is at least 150° off its
		// heading, that is, behind it.
		Assert.True(Host.RunUntil(() => Math.Abs(Bearing(w, wolf)) >= 150, 60));
		Assert.Equal(CharacterState.Running, w._characterState);
		// It keeps running until it is at least 10 units from the predator, and only then goes
		// back to idle.
		Assert.True(Host.RunUntil(() => w._characterState == CharacterState.Idle, 600));
		Assert.True(Vector3.Distance(w.transform.position, wolf.transform.position) >= 10);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void R2_Prey_bleeds_then_dies_into_one_networked_carcass()
	{
		Host.EnterRoom("r");
		var carcass = Prefab<Rec>("Animals/Deer_Ragdoll");
		// size_grade 2 is the value the test expects in both the blood Set_Blood call and the
		// carcass Set_Size_Grade call.
		var w = Prey("Deer", x => { x.BloodEffect = Host.NewPrefab("Blood"); x.BloodEffect.AddComponent<Rec>(); x.ragdoll_name = "Deer_Ragdoll"; x.size_grade = 2; });
		w.gameObject.AddComponent<PhotonView>();
		var self = w.gameObject.AddComponent<Rec>();
		var wolf = Make<Rec>("Wolf", null, "Player");
		wolf.transform.position = new Vector3(0, 0, 4);
		Player_Info.users_info.Add(wolf.gameObject);
		Host.Step();
		w.gameObject.SendMessage("Damage", 4f);
		// Health falls from 10 to 6 after 4 damage, and R3 shows 10 as the streamed starting
		// health.
		Assert.Equal(6, w.health);
		Assert.Equal(2f, GameObject.Find("Blood(Clone)").GetComponent<Rec>().Arg("Set_Blood"));
		w.gameObject.SendMessage("Damage", 10f);
		w.gameObject.SendMessage("Damage", 10f);
		// Damage past zero leaves health at 0, with status -99 marking death.
		Assert.Equal((-99, 0), (w.status, w.health));
		Assert.True(wolf.Got("_TriggerExit") && self.Got("Last_Damage"));
		// The carcass is spawned once as a networked scene object, at the path "Animals/" plus
		// ragdoll_name.
		Assert.Equal("Animals/Deer_Ragdoll", ((object[])Args("PhotonNetwork.InstantiateSceneObject").Single())[0]);
		Assert.Equal(2f, GameObject.Find("Deer_Ragdoll(Clone)").GetComponent<Rec>().Arg("Set_Size_Grade"));
		Host.Step();
		Assert.True(w == null);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void R3_Master_runs_the_prey_and_a_client_copy_follows_the_stream()
	{
		Host.EnterRoom("r");
		var a = Remote("Deer");
		Host.Step();
		// On the master, isControll is forced on and ownership of view 5 goes to the local player.
		Assert.True(a.isControll);
		Assert.Equal(AnimationCullingType.AlwaysAnimate, a.animation.cullingType);
		Assert.Equal(new object[] { 5, PhotonNetwork.player.ID }, Args("PhotonView.TransferOwnership").Single());
		Host.SetMasterClient(Host.AddRemotePlayer("Bob"));
		var b = Remote("Deer copy");
		Host.Step();
		// Once another player is master, a new copy neither controls itself nor uses gravity.
		Assert.False(b.isControll || b.GetComponent<Rigidbody>().useGravity);
		a.transform.position = new Vector3(3, 0, 4);
		// The stream carries five values, including health and position.
		Assert.Equal(5, Host.Serialize(a.GetComponent<PhotonView>(), b.GetComponent<PhotonView>()).Length);
		Assert.True(b.health == 10 && b.transform.position == new Vector3(3, 0, 4));
		// Blood appears only when streamed health drops, from 10 to 6 here, and not on the first
		// sync.
		Assert.True(GameObject.Find("Blood(Clone)") == null);
		a.health = 6;
		Host.Serialize(a.GetComponent<PhotonView>(), b.GetComponent<PhotonView>());
		Assert.Equal(6, b.health);
		Assert.True(GameObject.Find("Blood(Clone)") != null);
		Host.SetMasterClient(PhotonNetwork.player);
		// Moving the animal below -100 on y destroys it within a frame on the master.
		a.transform.position = new Vector3(0, -101, 0);
		Host.Step();
		Assert.True(a == null);
		var bare = Obj("Bare").AddComponent<PhotonView>();
		bare.gameObject.AddComponent<Weak_Animals_Remote>();
		// A Remote script with no Weak_Animals beside it writes nothing.
		Assert.Empty(Host.Serialize(bare, null));
	}

	[Fact]
	public void R4_Spawner_creates_the_animal_and_respawns_it_18_s_later()
	{
		var info = Make<NewInfo>("Info", i => i.purpose_number = 23, "Info");
		var rec = info.gameObject.AddComponent<Rec>();
		var sp = Make<Respawn_Animal>("Spawner", s => { s.create_flag = true; s.animal = Host.NewPrefab("Beast_Wolf Attack Follow"); });
		sp.transform.position = new Vector3(5, 0, 7);
		Host.Step();
		var first = GameObject.Find("Beast_Wolf Attack Follow(Clone)");
		Assert.True(first.transform.position == new Vector3(5, 0, 7));
		Assert.Same(first, info.target_animal);
		// On its first frame the spawner sends Search_Target_Animal2 to the Info object with three
		// prefab clone names in this order.
		Assert.Equal(new object[] { "Beast_Wolf Attack Follow(Clone)", "Beast_Wolf Attack Seek(Clone)", "Beast_Wolf_Boss(Clone)" },
			rec.got.Where(m => m.Key == "Search_Target_Animal2").Select(m => m.Value));
		Object.Destroy(first);
		// The respawn comes after 17.8 s and by 18.1 s.
		Host.Advance(17.8f);
		Assert.True(GameObject.Find("Beast_Wolf Attack Follow(Clone)") == null);
		Host.Advance(0.3f);
		Assert.True(GameObject.Find("Beast_Wolf Attack Follow(Clone)") != null);
		// The respawn sends a second round of the same three messages, which makes 6.
		Assert.Equal(6, rec.Count("Search_Target_Animal2"));
	}

	[Fact]
	public void R4_Single_spawner_removes_itself_and_an_unflagged_one_waits_for_Set_Create()
	{
		Make<NewInfo>("Info", null, "Info");
		// With create_count_max 1, the spawner removes itself after its one spawn. The spawner
		// without create_flag spawns nothing until Set_Create(true).
		var one = Make<Respawn_Animal>("One", s => { s.create_flag = true; s.create_count_max = 1; s.animal = Host.NewPrefab("Deer"); });
		var off = Make<Respawn_Animal>("Off", s => s.animal = Host.NewPrefab("Boar"));
		Host.Advance(20);
		Assert.True(one == null && GameObject.Find("Deer(Clone)") != null);
		Assert.True(GameObject.Find("Boar(Clone)") == null);
		off.SendMessage("Set_Create", true);
		Host.Step();
		Assert.True(GameObject.Find("Boar(Clone)") != null);
	}

	[Fact]
	public void R5_Spawner_sends_a_wave_and_restarts_after_60_s_only_with_no_fantasy_animal_left()
	{
		Host.EnterRoom("r");
		Prefab<Transform>("Fantasy/Griffin").gameObject.tag = "Fantasy_AttackAnimal";
		var sp = Make<Respawn_Animals>("Spawner", s => { s.animals = new[] { "Fantasy/Griffin" }; s.transform.position = new Vector3(3, 0, 4); });
		Attach<Respawn_Animals_OnOff>(sp.gameObject);
		Host.Step();
		Assert.Equal(new Vector3(3, 0, 4), GameObject.FindWithTag("Fantasy_AttackAnimal").transform.position);
		// After sending the wave, the spawner disables itself.
		Assert.False(sp.enabled);
		Host.Advance(61);
		// After 61 s there is still one spawn, because the Griffin tagged Fantasy_AttackAnimal is
		// alive. Once it is destroyed, the next 60 s bring the second spawn.
		Assert.Single(Host.CallsTo("PhotonNetwork.InstantiateSceneObject"));
		Object.Destroy(GameObject.FindWithTag("Fantasy_AttackAnimal"));
		Host.Advance(60);
		Assert.Equal(2, Host.CallsTo("PhotonNetwork.InstantiateSceneObject").Count());
		Assert.False(sp.enabled);
		Host.SetMasterClient(Host.AddRemotePlayer("p2"));
		// Set_Respawn_Animals re-enables a spawner even when this player is not master, but no
		// spawn follows.
		sp.SendMessage("Set_Respawn_Animals", true);
		Host.Step();
		Assert.True(sp.enabled);
		Assert.Equal(2, Host.CallsTo("PhotonNetwork.InstantiateSceneObject").Count());
	}

	[Fact]
	public void R6_Master_removes_the_paperbag_boy_after_destroy_time()
	{
		Host.EnterRoom("r");
		var boy = Make<Paperbag_boy>("Paperbag_boy", b => b.destroy_time = 1);
		var view = boy.gameObject.AddComponent<PhotonView>();
		Host.Advance(0.5f);
		// The master streams its elapsed check_time, about 0.5 s at this point.
		Assert.InRange((float)Host.Serialize(view, null).Single(), 0.49f, 0.51f);
		Host.Advance(0.4f);
		Assert.False(boy == null);
		Host.Advance(0.2f);
		// The boy is removed between 0.9 and 1.1 s, with exactly one PhotonNetwork.Destroy.
		Assert.True(boy == null);
		Assert.Single(Host.CallsTo("PhotonNetwork.Destroy"));
	}

	[Fact]
	public void R6_Client_never_counts_and_takes_the_streamed_time()
	{
		Host.EnterRoom("r", false);
		var boy = Make<Paperbag_boy>("Paperbag_boy", b => b.destroy_time = 1);
		var view = boy.gameObject.AddComponent<PhotonView>();
		Host.Advance(2);
		// A non-master never advances check_time and takes the streamed 42 as it is. Even with
		// that value past destroy_time, it does not destroy the object.
		Assert.Equal(0f, boy.check_time);
		Host.FeedStream(view, 42f);
		Assert.Equal(42f, boy.check_time);
		Host.Advance(1);
		Assert.False(boy == null);
		Assert.Empty(Host.CallsTo("PhotonNetwork.Destroy"));
	}
}
