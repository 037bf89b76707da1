// Stand-in for CodeStage Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): ObscuredPrefs, an
// in-memory store of its own kept apart from PlayerPrefs, and ObscuredInt/ObscuredFloat, which act
// as plain int/float (kept plain; nothing is encrypted).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		/// <summary>
		/// Values last only as long as the process, unlike the real ObscuredPrefs, which saves
		/// encrypted entries through PlayerPrefs so they survive a restart.
		/// </summary>
		static Dictionary<string, object> store = new Dictionary<string, object>();

		static T Get<T>(string key, T missing)
		{
			return store.TryGetValue(key, out var v) && v is T t ? t : missing;
		}

		public static int GetInt(string key) { return Get(key, 0); }
		public static void SetInt(string key, int value) { store[key] = value; }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static void SetFloat(string key, float value) { store[key] = value; }
		public static string GetString(string key) { return Get(key, ""); }
		public static void SetString(string key, string value) { store[key] = value ?? ""; }
	}

	[Serializable]
	public struct ObscuredInt
	{
		int value;

		ObscuredInt(int v) { value = v; }

		public static implicit operator ObscuredInt(int v) { return new ObscuredInt(v); }
		public static implicit operator int(ObscuredInt o) { return o.value; }
		public static ObscuredInt operator ++(ObscuredInt o) { return new ObscuredInt(o.value + 1); }
		public override string ToString() { return value.ToString(CultureInfo.InvariantCulture); }
	}

	[Serializable]
	public struct ObscuredFloat
	{
		float value;

		ObscuredFloat(float v) { value = v; }

		public static implicit operator ObscuredFloat(float v) { return new ObscuredFloat(v); }
		public static implicit operator float(ObscuredFloat o) { return o.value; }
		public override string ToString() { return value.ToString(CultureInfo.InvariantCulture); }
	}
}
