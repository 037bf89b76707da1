// Stand-in for Unity's message dispatch (SendMessage, engine messages such as Awake/Update) and
// coroutines, with the rules of Unity: methods found by name, private ones too; no numeric
// conversion of the argument; IEnumerator receivers started as coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace StandIns
{
	// A host-side component (a test's recorder) that receives every message sent to its object.
	public interface IReceiveAny
	{
		void Receive(string name, object[] args);
	}

	internal static class Messaging
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		// Every instance method of that name, most derived first (overrides hide their base).
		internal static MethodInfo[] Methods(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out var ms)) return ms;
			var list = new List<MethodInfo>();
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (var m in t.GetMethods(All))
					if (m.Name == name && !m.IsGenericMethodDefinition
						&& !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition() && SameParams(x, m)))
						list.Add(m);
			return cache[(type, name)] = list.ToArray();
		}

		static bool SameParams(MethodInfo a, MethodInfo b)
		{
			return a.GetParameters().Select(p => p.ParameterType).SequenceEqual(b.GetParameters().Select(p => p.ParameterType));
		}

		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			return Methods(type, name).FirstOrDefault(m => m.GetParameters().Length == paramCount);
		}

		internal static bool Fits(Type paramType, object arg)
		{
			if (arg == null) return !paramType.IsValueType || Nullable.GetUnderlyingType(paramType) != null;
			return paramType.IsInstanceOfType(arg);
		}

		// Calls a method as the engine does: exceptions are logged, an IEnumerator result starts a coroutine.
		internal static object Invoke(MonoBehaviour target, MethodInfo m, object[] args)
		{
			object r;
			try { r = m.Invoke(target, args); }
			catch (TargetInvocationException e) { Host.Exception(e.InnerException ?? e); return null; }
			if (r is IEnumerator routine) return target.StartCoroutine(routine);
			return r;
		}

		internal static void CallLifecycle(MonoBehaviour mb, string name)
		{
			var m = FindMethod(mb.GetType(), name, 0);
			if (m != null) Invoke(mb, m, null);
		}

		// Delivers a message to one component by the SendMessage rules. Returns whether a method of
		// that name exists there; 'delivered' tells whether it was called.
		internal static bool Deliver(MonoBehaviour mb, string name, object[] args, out bool delivered)
		{
			delivered = false;
			if (mb is IReceiveAny any) { any.Receive(name, args); delivered = true; return true; }
			var ms = Methods(mb.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo pick = null;
			if (args != null)
			{
				pick = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && args[0] != null && m.GetParameters()[0].ParameterType == args[0].GetType())
					?? ms.FirstOrDefault(m => m.GetParameters().Length == 1 && Fits(m.GetParameters()[0].ParameterType, args[0]));
				if (pick == null && ms.Any(m => m.GetParameters().Length == 1) && !ms.Any(m => m.GetParameters().Length == 0))
				{
					Host.Error("Failed to call function " + name + " of class " + mb.GetType().Name + "\nCalling function " + name
						+ " with argument of type " + (args[0] == null ? "null" : args[0].GetType().Name) + " is not supported!");
					return true;
				}
			}
			if (pick == null) pick = ms.FirstOrDefault(m => m.GetParameters().Length == 0);
			if (pick == null)
			{
				Host.Error("Failed to call function " + name + " of class " + mb.GetType().Name + "\nCalling function " + name + " with no parameters but the function requires 1.");
				return true;
			}
			Invoke(mb, pick, pick.GetParameters().Length == 0 ? null : args);
			delivered = true;
			return true;
		}

		internal static void Send(GameObject go, string name, object[] args, bool require)
		{
			if (ReferenceEquals(go, null) || go._destroyed || !go.activeInHierarchy || !go.InScene) return;
			bool found = false;
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb._destroyed)
					found |= Deliver(mb, name, args, out _);
			if (!found && require)
				Host.Error("SendMessage " + name + " has no receiver!");
		}

		// An engine or network callback to every active behaviour, no receiver required.
		internal static void SendToAll(string name, object[] args)
		{
			foreach (var mb in Engine.Behaviours())
				if (!mb._destroyed && mb._gameObject.activeInHierarchy) Deliver(mb, name, args, out _);
		}
	}

	internal static class Coroutines
	{
		static List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner };
			if (routine == null) { co.done = true; return co; }
			if (owner._destroyed || !owner._gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			co.stack.Push(routine);
			running.Add(co);
			Step(co);
			return co;
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (var co in running.Where(c => c.owner == (object)owner).ToList()) { co.done = true; running.Remove(co); }
		}

		static bool Ready(Coroutine co)
		{
			var w = co.waitingOn;
			if (w is Coroutine sub) return sub.done;
			if (w is IYieldWait y) return y.Ready;
			if (w is WaitForSeconds) return Engine.time >= co.resumeTime - 1e-5;
			return Engine.frameCount >= co.resumeFrame;
		}

		internal static void Tick()
		{
			foreach (var co in running.ToList())
			{
				if (co.done) continue;
				if (co.owner._destroyed || !co.owner._gameObject.activeInHierarchy) { co.done = true; running.Remove(co); continue; }
				if (Ready(co)) Step(co);
			}
		}

		// Runs the coroutine up to its next yield, and records what it waits for.
		static void Step(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				var e = co.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Host.Exception(ex); co.stack.Clear(); break; }
				if (!more) { co.stack.Pop(); continue; }
				var y = e.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.waitingOn = y;
				if (y is WaitForSeconds w) co.resumeTime = Engine.time + w.seconds;
				co.resumeFrame = Engine.frameCount + 1;
				return;
			}
			co.done = true;
			running.Remove(co);
		}
	}
}
