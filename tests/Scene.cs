// Shared scene-building helpers: each test starts from the host's reset and builds its scene the
// way the editor's scene would hold it, then drives the game's scripts through the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIns;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
	protected GameTest()
	{
		Host.Reset();
		Host.Quiet = true;
	}

	// A scene object, optionally tagged and on a named layer.
	protected static GameObject Obj(string name, string tag = null, string layer = null)
	{
		var g = new GameObject(name);
		if (tag != null) g.tag = tag;
		if (layer != null) g.layer = LayerMask.NameToLayer(layer);
		return g;
	}

	// Adds a script to a new object with its fields set before Awake, as a scene file does.
	protected static T Make<T>(string name, Action<T> setup = null, string tag = null, string layer = null) where T : Component
	{
		return Attach(Obj(name, tag, layer), setup);
	}

	protected static T Attach<T>(GameObject g, Action<T> setup = null) where T : Component
	{
		bool active = g.activeSelf;
		g.SetActive(false);
		var c = g.AddComponent<T>();
		setup?.Invoke(c);
		g.SetActive(active);
		return c;
	}

	// The main camera, with a recorder; the scene mover too when asked.
	protected static Rec MainCamera(bool mover = false)
	{
		var g = Obj("Main Camera", "MainCamera");
		g.AddComponent<Camera>();
		if (mover) g.AddComponent<Scene_Move>();
		return g.AddComponent<Rec>();
	}

	// Master_Join on "Master_Join", disabled before its Start so that it does not connect, with one
	// spawn point at (10,0,0) per camp; the main camera, if any, gets the GrayscaleEffect it switches.
	protected static Master_Join MasterJoin()
	{
		Camera.main?.gameObject.AddComponent<GrayscaleEffect>();
		var spawns = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			spawns[i] = Obj("Spawns" + i);
			var p = Obj("P" + i);
			p.transform.parent = spawns[i].transform;
			p.transform.position = new Vector3(10, 0, 0);
		}
		return Make<Master_Join>("Master_Join", m => { m.enabled = false; m.respawn_positions = spawns; });
	}

	// Path and position of each PhotonNetwork.Instantiate, in order.
	protected static List<(string, Vector3)> NetSpawns { get { return Host.CallsTo("PhotonNetwork.Instantiate").Select(c => ((string)c.Args[0], (Vector3)c.Args[1])).ToList(); } }

	// A prefab carrying T, registered as a Resources asset at path.
	protected static T Prefab<T>(string path, Action<T> setup = null) where T : Component
	{
		var p = Host.NewPrefab(path.Substring(path.LastIndexOf('/') + 1));
		var c = p.AddComponent<T>();
		setup?.Invoke(c);
		Host.RegisterResource(path, p);
		return c;
	}

	protected static List<object> Args(string api) { return Host.CallsTo(api).Select(c => c.Args.Length == 1 ? c.Args[0] : c.Args).ToList(); }

	// The scenes the engine was asked to load, in order.
	protected static List<object> Loads { get { return Args("Application.LoadLevel"); } }

	protected static bool Logged(string text) { return Host.Log.Any(l => l.Contains(text)); }
}

// Records every message its object receives.
public class Rec : MonoBehaviour, IReceiveAny
{
	[NonSerialized] public List<KeyValuePair<string, object>> got = new List<KeyValuePair<string, object>>();

	public void Receive(string name, object[] args)
	{
		got.Add(new KeyValuePair<string, object>(name, args == null ? null : args[0]));
	}

	public bool Got(string name) { return got.Any(m => m.Key == name); }
	public int Count(string name) { return got.Count(m => m.Key == name); }
	public object Arg(string name) { return got.Last(m => m.Key == name).Value; }
}
