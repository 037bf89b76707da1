// Stand-in for the Unity engine's object model (UnityEngine.Object, Component, Behaviour,
// MonoBehaviour, attributes): plain C# objects driven by the stand-in frame loop in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIns;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The attribute holds a single type here; Unity's RequireComponent also has constructors
		/// and fields for a second and a third required type, which AddComponent would then add
		/// too.
		/// </summary>
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public class Object
	{
		internal string _name = "";
		internal bool _destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		internal virtual bool IsDead { get { return _destroyed; } }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.IsDead; }

		public static implicit operator bool(Object o) { return !Dead(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool an = Dead(a), bn = Dead(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return o is Object u ? this == u : (o == null && IsDead); }

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, position, rotation, null);
		}

		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (var o in Engine.FindObjects(type)) return o;
			return null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = Engine.FindObjects(type);
			var arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}
	}

	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject == null ? null : _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

		internal override bool IsDead { get { return _destroyed || _gameObject == null || _gameObject._destroyed; } }

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return _gameObject.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { _gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessage(methodName, value, options); }

		// Legacy shortcuts of Unity 4: each is GetComponent of its type.
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb && mb._awoken && _gameObject != null && _gameObject.activeInHierarchy)
					Messaging.CallLifecycle(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _started;

		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }

		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return Coroutines.Start(this, routine); }

		public Coroutine StartCoroutine(string methodName)
		{
			// Only a parameterless method is looked up, and there is no overload that passes an
			// argument; Unity's StartCoroutine(string, object) also starts a coroutine method
			// taking one value.
			var m = Messaging.FindMethod(GetType(), methodName, 0);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var r = m.Invoke(this, null) as IEnumerator;
			return r == null ? null : Coroutines.Start(this, r);
		}

	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal double resumeTime;
		internal int resumeFrame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}

namespace StandIns
{
	// A yielded object that holds a coroutine until Ready (WWW, AsyncOperation).
	internal interface IYieldWait { bool Ready { get; } }
}
