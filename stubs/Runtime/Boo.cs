// Stand-in for the Boo and UnityScript runtime helpers that C# decompiled from UnityScript calls
// (Boo.Lang.Runtime.RuntimeServices, UnityScript.Lang.UnityRuntimeServices). The namespace Boo.Lang,
// which those files also import, exists as the parent of Boo.Lang.Runtime and holds nothing else.
using System;
using System.Collections;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, object rhs) { return (lhs ?? "") + (rhs == null ? "" : rhs.ToString()); }

		public static string op_Addition(string lhs, string rhs) { return (lhs ?? "") + (rhs ?? ""); }

		// A value already of the type comes back unchanged; primitives are converted.
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			return Convert.ChangeType(value, toType, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj)
		{
			return obj is IEnumerable list ? list.GetEnumerator() : new object[0].GetEnumerator();
		}

		// Writes the loop variable back into the collection in UnityScript; nothing to do here.
		public static void Update(IEnumerator e, object newValue) { }
	}
}
