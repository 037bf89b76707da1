// Host hooks that stand in for the editor's scene files: unloading a scene, and giving a script's
// inspector references placeholder objects. Stub-only; no engine API.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIns
{
	public static partial class Host
	{
		// Unloads the scene: every scene object goes at once, as a level change does.
		public static void ClearScene()
		{
			foreach (var g in Engine.objects.Where(g => g._transform._parent == null).ToList()) Engine.DestroyNow(g);
			Engine.pendingDestroy.Clear();
		}

		// Gives each empty inspector reference of a script (a GameObject, a component, or an array
		// of them) a new placeholder object named after the field; arrays get 'length' entries.
		public static void FillPlaceholders(Component script, int length = 4)
		{
			foreach (var f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				var t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				if (!typeof(Object).IsAssignableFrom(t) || t.IsAbstract) continue;
				if (f.FieldType.IsArray)
				{
					if (f.GetValue(script) is Array a && a.Length > 0) continue;
					var arr = Array.CreateInstance(t, length);
					for (int i = 0; i < length; i++) arr.SetValue(Placeholder(f.Name + "_" + i, t), i);
					f.SetValue(script, arr);
				}
				else if (f.GetValue(script) == null) f.SetValue(script, Placeholder(f.Name, t));
			}
		}

		static Object Placeholder(string name, Type t)
		{
			var g = new GameObject(name);
			if (t == typeof(GameObject)) return g;
			if (t == typeof(Transform)) return g.transform;
			return typeof(Component).IsAssignableFrom(t) ? g.AddComponent(t) : null;
		}
	}
}
