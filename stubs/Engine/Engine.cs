// Stand-in for the Unity engine's scene and player loop: the list of scene objects, Awake/Start,
// the frame (clock, network pump, Start, FixedUpdate, Update, coroutines, animations, LateUpdate,
// OnGUI, deferred destroys), Instantiate's deep copy and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIns
{
	internal static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
		internal static double time, fixedTime, fixedAccumulator;
		internal static int frameCount;
		internal static bool inFixedUpdate;

		internal static void Register(GameObject g) { objects.Add(g); }

		internal static IEnumerable<GameObject> ActiveObjects()
		{
			return objects.Where(g => g.activeInHierarchy).ToList();
		}

		internal static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var g in objects.ToArray())
				if (g.activeInHierarchy)
					foreach (var c in g.components.ToArray())
						if (c is MonoBehaviour mb && !mb._destroyed) list.Add(mb);
			return list;
		}

		internal static List<Object> FindObjects(Type type)
		{
			var list = new List<Object>();
			if (type == typeof(GameObject)) { list.AddRange(ActiveObjects()); return list; }
			foreach (var g in ActiveObjects())
				foreach (var c in g.components)
					if (type.IsInstanceOfType(c) && !c._destroyed && (!(c is Behaviour b) || b._enabled)) list.Add(c);
			return list;
		}

		static Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			if (typeCache.TryGetValue(name, out var t)) return t;
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
				foreach (var x in types)
					if (x.Name == name && typeof(Component).IsAssignableFrom(x)) return typeCache[name] = x;
			}
			return null;
		}

		// As the inspector does, a new component's serialized strings, arrays and Lists start empty.
		internal static void InspectorDefaults(Component c)
		{
			for (var t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(f) || f.GetValue(c) != null) continue;
					if (f.FieldType == typeof(string)) f.SetValue(c, "");
					else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(c, Activator.CreateInstance(f.FieldType));
				}
		}

		internal static bool Serialized(FieldInfo f)
		{
			// Only public fields count here, unlike Unity, which also serializes private fields
			// marked SerializeField.
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
			return f.IsPublic;
		}

		internal static void Awaken(MonoBehaviour mb)
		{
			if (mb._awoken) return;
			mb._awoken = true;
			Messaging.CallLifecycle(mb, "Awake");
			if (mb._enabled && !mb._destroyed && mb._gameObject.activeInHierarchy) Messaging.CallLifecycle(mb, "OnEnable");
		}

		internal static void Activated(GameObject g)
		{
			if (!g.InScene) return;
			foreach (var x in g.SelfAndDescendants(false).ToList())
				foreach (var c in x.components.ToArray())
					if (c is MonoBehaviour mb && !mb._destroyed)
					{
						if (!mb._awoken) Awaken(mb);
						else if (mb._enabled) Messaging.CallLifecycle(mb, "OnEnable");
					}
		}

		internal static void Deactivated(GameObject g)
		{
			foreach (var x in g.SelfAndDescendants(true).ToList())
				foreach (var c in x.components.ToArray())
					if (c is MonoBehaviour mb)
					{
						Coroutines.StopAll(mb);
						if (mb._awoken && mb._enabled && x._activeSelf) Messaging.CallLifecycle(mb, "OnDisable");
					}
		}

		// ---- frame loop ----

		internal static void Frame()
		{
			float dt = Host.FrameTime;
			frameCount++;
			time += dt;
			Time.deltaTime = dt;
			PhotonPump.Run();
			RunStarts();
			fixedAccumulator += dt;
			// Catch-up steps are not capped here, unlike Unity, whose Maximum Allowed Timestep
			// limits how much FixedUpdate time one frame can run.
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				inFixedUpdate = true;
				foreach (var mb in Behaviours()) if (Live(mb)) Messaging.CallLifecycle(mb, "FixedUpdate");
				inFixedUpdate = false;
			}
			Time.deltaTime = dt;
			foreach (var mb in Behaviours()) if (Live(mb)) Messaging.CallLifecycle(mb, "Update");
			Coroutines.Tick();
			foreach (var g in ActiveObjects())
				foreach (var a in g.GetComponents<Animation>()) a.Tick(dt);
			foreach (var mb in Behaviours()) if (Live(mb)) Messaging.CallLifecycle(mb, "LateUpdate");
			Host.GuiText.Clear();
			// OnGUI runs once a frame here, unlike Unity, which calls it once per GUI event,
			// usually several times a frame.
			foreach (var mb in Behaviours()) if (Live(mb)) Messaging.CallLifecycle(mb, "OnGUI");
			RunDestroys();
		}

		static bool Live(MonoBehaviour mb)
		{
			return mb._started && mb._enabled && !mb._destroyed && mb._gameObject.activeInHierarchy;
		}

		internal static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				var pending = Behaviours().Where(mb => mb._awoken && !mb._started && mb._enabled).ToList();
				if (pending.Count == 0) return;
				foreach (var mb in pending)
				{
					if (mb._started || mb._destroyed || !mb._gameObject.activeInHierarchy) continue;
					mb._started = true;
					Messaging.CallLifecycle(mb, "Start");
				}
			}
		}

		// ---- destroy ----

		internal static void Destroy(Object o, float delay)
		{
			if (ReferenceEquals(o, null)) return;
			pendingDestroy.Add(new KeyValuePair<Object, double>(o, time + delay));
		}

		static void RunDestroys()
		{
			var due = pendingDestroy.Where(p => p.Value <= time + 1e-6).ToList();
			foreach (var p in due) pendingDestroy.Remove(p);
			foreach (var p in due) DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o._destroyed) return;
			if (o is GameObject g)
			{
				if (g.isAsset && g._transform._parent == null) return;
				var all = g.SelfAndDescendants(true).ToList();
				foreach (var x in all)
					foreach (var c in x.components.ToArray())
						if (c is MonoBehaviour mb)
						{
							Coroutines.StopAll(mb);
							// Only OnDestroy is sent here, unlike Unity, which first sends
							// OnDisable to enabled behaviours on an active object.
							if (mb._awoken && x.activeInHierarchy) Messaging.CallLifecycle(mb, "OnDestroy");
						}
				if (g._transform._parent != null) g._transform._parent.children.Remove(g._transform);
				foreach (var x in all)
				{
					x._destroyed = true;
					foreach (var c in x.components) c._destroyed = true;
					objects.Remove(x);
				}
			}
			else if (o is Component c)
			{
				if (c is Transform) { DestroyNow(c._gameObject); return; }
				if (c is MonoBehaviour mb)
				{
					Coroutines.StopAll(mb);
					// As with a whole object, no OnDisable comes before OnDestroy here, though
					// Unity sends one.
					if (mb._awoken && mb._gameObject.activeInHierarchy) Messaging.CallLifecycle(mb, "OnDestroy");
				}
				c._destroyed = true;
				c._gameObject?.components.Remove(c);
			}
			else o._destroyed = true;
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Action<GameObject> beforeAwake)
		{
			if (ReferenceEquals(original, null) || original.IsDead)
			{
				// A null original is logged and gives null, unlike Unity's Instantiate, which
				// throws an ArgumentException.
				Debug.LogError("The Object you want to instantiate is null.");
				return null;
			}
			GameObject source = original as GameObject ?? (original as Component)?._gameObject;
			// An object that is neither a GameObject nor a component comes back as itself, unlike
			// Unity, which returns a new copy.
			if (source == null) return original;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var copy = CopyTree(source, null, map);
			copy._name = source.name + "(Clone)";
			var pairs = map.Where(kv => kv.Key is Component).ToList();
			foreach (var kv in pairs) CopyFields((Component)kv.Key, (Component)kv.Value, map);
			if (position.HasValue) copy._transform.position = position.Value;
			else copy._transform.position = source._transform.position;
			if (rotation.HasValue) copy._transform.rotation = rotation.Value;
			else copy._transform.rotation = source._transform.rotation;
			foreach (var x in copy.SelfAndDescendants(true)) Register(x);
			beforeAwake?.Invoke(copy);
			if (copy.activeInHierarchy) Activated(copy);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name, true);
			g.isAsset = false;
			g.tag = src.tag;
			g.layer = src.layer;
			g._activeSelf = src._activeSelf;
			map[src] = g;
			map[src._transform] = g._transform;
			if (parent != null) { g._transform._parent = parent; parent.children.Add(g._transform); }
			g._transform.localPosition = src._transform.localPosition;
			g._transform.localRotation = src._transform.localRotation;
			g._transform.localScale = src._transform.localScale;
			foreach (var c in src.components)
			{
				if (c is Transform || c._destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n._gameObject = g;
				if (c is Behaviour b) ((Behaviour)n)._enabled = b._enabled;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (var child in src._transform.children) CopyTree(child._gameObject, g._transform, map);
			return g;
		}

		static readonly Assembly stubAssembly = typeof(Engine).Assembly;

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			for (var t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				bool stub = t.Assembly == stubAssembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (!stub && !Serialized(f)) continue;
					if (t == typeof(Behaviour) || t == typeof(MonoBehaviour)) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (map.TryGetValue(v, out var m)) return m;
			if (v is Array a)
			{
				var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
				return n;
			}
			var vt = v.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(vt);
				foreach (var x in (IList)v) n.Add(Remap(x, map));
				return n;
			}
			// Other references, including instances of serializable classes, are shared with the
			// clone, unlike Unity, which gives the clone its own copies of such serialized data.
			return v;
		}
	}
}
