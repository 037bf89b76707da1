// Stand-in for UnityEngine.GameObject: a named, tagged, layered object holding components, kept in
// the stand-in scene (Engine.cs) unless it is an asset (a prefab or a Resources entry).
using System;
using System.Collections.Generic;
using System.Linq;
using StandIns;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true;
		internal bool isAsset;
		string _tag = "Untagged";

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			_name = name;
			isAsset = asset;
			_transform = new Transform();
			_transform._gameObject = this;
			components.Add(_transform);
			if (!asset) Engine.Register(this);
		}

		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
		/// not defined in the tag manager.
		/// </summary>
		public string tag { get { return _tag; } set { _tag = value; } }
		/// <summary>
		/// Any int is stored as the layer here, unlike Unity, which logs an error for a layer
		/// outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _activeSelf; } }

		internal bool activeInHierarchy
		{
			get
			{
				if (_destroyed || !_activeSelf) return false;
				var p = _transform._parent;
				return p == null ? !isAsset : p._gameObject.activeInHierarchy;
			}
		}

		internal bool InScene { get { return !_destroyed && !Root.isAsset; } }
		internal GameObject Root { get { return _transform.root._gameObject; } }

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			bool now = activeInHierarchy;
			if (!was && now) Engine.Activated(this);
			else if (was && !now) Engine.Deactivated(this);
		}

		public T GetComponent<T>()
		{
			foreach (var c in components) if (c is T t && !c._destroyed) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c) && !c._destroyed) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (var c in components) if (c.GetType().Name == type && !c._destroyed) return c;
			return null;
		}

		internal T[] GetComponents<T>() { return components.Where(c => c is T && !c._destroyed).Cast<T>().ToArray(); }

		internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !_activeSelf) yield break;
			yield return this;
			foreach (var child in _transform.children.ToArray())
				foreach (var g in child._gameObject.SelfAndDescendants(includeInactive)) yield return g;
		}

		public T GetComponentInChildren<T>()
		{
			foreach (var g in SelfAndDescendants(false)) { var c = g.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}

		public Component GetComponentInChildren(Type type)
		{
			foreach (var g in SelfAndDescendants(false)) { var c = g.GetComponent(type); if (c != null) return c; }
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return SelfAndDescendants(false).SelectMany(g => g.GetComponents<T>()).ToArray();
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return SelfAndDescendants(false).SelectMany(g => g.components.Where(c => type.IsInstanceOfType(c) && !c._destroyed)).ToArray();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className)
		{
			var type = Engine.FindType(className);
			if (type == null) { Debug.LogError("AddComponent: class '" + className + "' not found"); return null; }
			return AddComponent(type);
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Engine.InspectorDefaults(c);
			c._gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb && activeInHierarchy && InScene) Engine.Awaken(mb);
			return c;
		}

		public void SendMessage(string methodName) { Messaging.Send(this, methodName, null, true); }
		public void SendMessage(string methodName, object value) { Messaging.Send(this, methodName, new[] { value }, true); }
		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Messaging.Send(this, methodName, null, options == SendMessageOptions.RequireReceiver);
		}
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Messaging.Send(this, methodName, new[] { value }, options == SendMessageOptions.RequireReceiver);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var g in Engine.ActiveObjects())
					if (g._transform._parent == null && g.name == parts[0])
					{
						var t = g._transform.Find(parts[1]);
						if (t != null && t._gameObject.activeInHierarchy) return t._gameObject;
					}
				return null;
			}
			foreach (var g in Engine.ActiveObjects()) if (g.name == name) return g;
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			// A tag that no object carries just gives null here, even when that tag is undefined;
			// Unity throws for an undefined tag.
			foreach (var g in Engine.ActiveObjects()) if (g._tag == tag) return g;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.ActiveObjects().Where(g => g._tag == tag).ToArray();
		}
	}
}
