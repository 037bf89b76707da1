// Stand-in for Unity's runtime services: Time, Debug, Application, Screen, SystemInfo, Input,
// PlayerPrefs, Resources, LayerMask, Camera, AsyncOperation, GUI/GUILayout. Outward requests
// (scene loads, URLs, quit, resolution) are recorded in Host.Calls, not executed.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIns;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum SystemLanguage
	{
		Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23,
		Portuguese = 28, Russian = 30, Spanish = 34, Thai = 36, Turkish = 37, ChineseSimplified = 40,
		ChineseTraditional = 41, Unknown = 42
	}

	public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32, RightShift = 303, LeftShift = 304, Menu = 319 }

	public static class Time
	{
		public static float time { get { return (float)Engine.time; } }
		public static float deltaTime { get; internal set; } = 1f / 60f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		internal static int frameCount { get { return Engine.frameCount; } }
	}

	public static class Debug
	{
		internal static string Text(object message)
		{
			if (message == null) return "Null";
			if (message is Object o && o.IsDead) return "null";
			return Convert.ToString(message, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static void Log(object message) { Host.Print(Text(message)); }
		/// <summary>
		/// Warnings go to the same output as Log here, unlike Unity, which marks them as warnings
		/// in the console.
		/// </summary>
		internal static void LogWarning(object message) { Host.Print(Text(message)); }
		public static void LogError(object message) { Host.Error(Text(message)); }
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return Host.Platform; } }
		public static SystemLanguage systemLanguage { get { return Host.SystemLanguage; } }
		public static int loadedLevel { get { return Host.LevelIndex; } }
		public static string loadedLevelName { get { return Host.LevelName; } }
		public static int targetFrameRate { get; set; } = -1;

		public static void LoadLevel(int index) { Host.Record("Application.LoadLevel", index); }
		public static void LoadLevel(string name) { Host.Record("Application.LoadLevel", name); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			Host.Record("Application.LoadLevelAsync", name);
			return new AsyncOperation();
		}

		public static void OpenURL(string url) { Host.Record("Application.OpenURL", url); }
		public static void Quit() { Host.Record("Application.Quit"); }
	}

	// A scene load the stand-in only records: progress reads 0, then 0.9, then it is done, a frame apart.
	public class AsyncOperation : YieldInstruction, IYieldWait
	{
		readonly int startFrame = Engine.frameCount;
		public bool isDone { get { return Engine.frameCount >= startFrame + 2; } }
		public float progress { get { return isDone ? 1f : Engine.frameCount >= startFrame + 1 ? 0.9f : 0f; } }
		bool IYieldWait.Ready { get { return isDone; } }
	}

	public static class Screen
	{
		public static int width { get { return Host.ScreenWidth; } }
		public static int height { get { return Host.ScreenHeight; } }
		public static int sleepTimeout { get; set; } = -2;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Host.Record("Screen.SetResolution", width, height, fullscreen);
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Host.DeviceId; } }
	}

	public static class Input
	{
		/// <summary>
		/// An axis the host never set reads 0 here, unlike Unity, which throws an ArgumentException
		/// for an axis not set up in the input manager.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return Host.axes.TryGetValue(axisName, out var v) ? v : 0f; }
		/// <summary>
		/// Unknown buttons give false here, unlike Unity, which throws for a button not set up.
		/// </summary>
		public static bool GetButtonDown(string name) { return Host.buttons.TryGetValue(name, out var s) && s.held && s.frame == Time.frameCount; }
		public static bool GetButtonUp(string name) { return Host.buttons.TryGetValue(name, out var s) && !s.held && s.frame == Time.frameCount; }
		public static bool GetKey(KeyCode key) { return Host.keys.TryGetValue(key, out var s) && s.held; }
		public static bool GetKeyDown(KeyCode key) { return Host.keys.TryGetValue(key, out var s) && s.held && s.frame == Time.frameCount; }
		public static int touchCount { get { return Host.TouchCount; } }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in this static dictionary for the life of the process, unlike Unity,
		/// which keeps them on disk between runs.
		/// </summary>
		static Dictionary<string, object> store = new Dictionary<string, object>();

		public static int GetInt(string key) { return store.TryGetValue(key, out var v) && v is int i ? i : 0; }
		public static void SetInt(string key, int value) { store[key] = value; }
		public static string GetString(string key) { return store.TryGetValue(key, out var v) && v is string s ? s : ""; }
		public static void SetString(string key, string value) { store[key] = value; }
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static Dictionary<string, GameObject> blanks = new Dictionary<string, GameObject>();

		public static Object Load(string path)
		{
			// An unknown path gives a blank asset GameObject named after its last segment, reused
			// on later loads; Unity returns null for a missing resource.
			if (assets.TryGetValue(path, out var a)) return a;
			if (!blanks.TryGetValue(path, out var g))
				blanks[path] = g = new GameObject(path.Substring(path.LastIndexOf('/') + 1), true);
			return g;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (assets.TryGetValue(path, out var a)) return systemTypeInstance.IsInstanceOfType(a) ? a : null;
			return systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object) ? Load(path) : null;
		}
	}

	public struct LayerMask
	{
		internal static string[] names =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI",
			"Player", "Player_1", "Player_2", "Player_3", "Animal", "Ragdoll", "Ragdoll_No_Eat", "BG", "Fish"
		};

		int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			return Array.IndexOf(names, layerName);
		}

		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (var g in Engine.ActiveObjects())
					if (g.tag == "MainCamera")
						foreach (var c in g.GetComponents<Camera>()) if (c._enabled) return c;
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }
	}

	public static class GUI
	{
		public static bool Button(Rect position, string text)
		{
			Host.GuiText.Add(text);
			return GuiInput.Take(text);
		}
	}

	public static class GUILayout
	{
		public static void Label(string text) { Host.GuiText.Add(text); }
	}
}

namespace StandIns
{
	internal static class GuiInput
	{
		internal static List<string> pressed = new List<string>();

		internal static bool Take(string caption) { return pressed.Remove(caption); }
	}
}
