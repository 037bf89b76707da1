// The host: plays the part of the Unity player around the stand-ins. It steps the clock and the
// frame loop, resets all state, sets the device (platform, language, screen, input) and keeps the
// records (log, outward calls, GUI text) that tests and the example read. Stub-only; no engine API.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using UnityEngine;

namespace StandIns
{
	public sealed class Call
	{
		public string Api;
		public object[] Args;
		public override string ToString() { return Api + "(" + string.Join(", ", Args.Select(a => Debug.Text(a))) + ")"; }
	}

	public static partial class Host
	{
		public static float FrameTime = 1f / 60f;
		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage SystemLanguage = SystemLanguage.English;
		public static string LevelName = "";
		public static int LevelIndex;
		public static string DeviceId = "stand-in-device";
		public static int ScreenWidth = 1280, ScreenHeight = 720;
		public static int TouchCount;
		public static bool Quiet;

		public static List<string> Log = new List<string>();
		public static List<string> Errors = new List<string>();
		public static List<Call> Calls = new List<Call>();
		public static List<string> GuiText = new List<string>();

		internal struct InputState { public bool held; public int frame; }
		internal static Dictionary<KeyCode, InputState> keys = new Dictionary<KeyCode, InputState>();
		internal static Dictionary<string, InputState> buttons = new Dictionary<string, InputState>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();

		// ---- clock ----

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Engine.Frame();
		}

		public static void Advance(float seconds)
		{
			double end = Engine.time + seconds - 1e-6;
			while (Engine.time < end) Engine.Frame();
		}

		// Steps frames until done() holds; while a download is pending it also waits real time.
		public static bool RunUntil(Func<bool> done, int maxFrames = 10000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (done()) return true;
				if (PendingDownloads > 0) Thread.Sleep(5);
				Engine.Frame();
			}
			return done();
		}

		internal static int PendingDownloads;

		// Clears every static of the stand-ins and of the game's own assemblies by re-running their
		// static initializers, seeds Random and sets the invariant culture.
		public static void Reset(int seed = 0)
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			var stubs = typeof(Host).Assembly;
			var asms = AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => a == stubs || IsGame(a)).ToList();
			foreach (var a in asms)
				foreach (var t in a.GetTypes())
				{
					if (t.ContainsGenericParameters || t.IsEnum || t.IsInterface) continue;
					foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly && !f.IsLiteral)
							f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
					if (t.TypeInitializer != null) Rerun(t.TypeInitializer);
				}
			UnityEngine.Random.Seed(seed);
		}

		// Calls a static initializer again (reflection's Invoke does not re-run one that has run).
		static void Rerun(ConstructorInfo cctor)
		{
			var dm = new DynamicMethod("rerun", null, Type.EmptyTypes, cctor.DeclaringType.Module, true);
			var il = dm.GetILGenerator();
			il.Emit(OpCodes.Call, cctor);
			il.Emit(OpCodes.Ret);
			((Action)dm.CreateDelegate(typeof(Action)))();
		}

		static bool IsGame(Assembly a)
		{
			var n = a.GetName().Name;
			return n == "001_part" || n == "002_part";
		}

		// ---- device ----

		public static void SetKey(KeyCode key, bool held) { keys[key] = new InputState { held = held, frame = Engine.frameCount + 1 }; }
		public static void SetButton(string name, bool held) { buttons[name] = new InputState { held = held, frame = Engine.frameCount + 1 }; }
		public static void SetAxis(string name, float value) { axes[name] = value; }

		// ---- engine messages and assets ----

		public static void SendToAll(string message, object arg)
		{
			Messaging.SendToAll(message, new[] { arg });
		}

		// A GameObject outside the scene (a prefab): never messaged, awoken or found.
		public static GameObject NewPrefab(string name) { return new GameObject(name, true); }

		public static void RegisterResource(string path, UnityEngine.Object asset) { Resources.assets[path] = asset; }

		public static void PressGuiButton(string caption) { GuiInput.pressed.Add(caption); }

		// ---- records ----

		public static void Record(string api, params object[] args)
		{
			Calls.Add(new Call { Api = api, Args = args ?? new object[] { null } });
		}

		public static List<Call> CallsTo(string api) { return Calls.Where(c => c.Api == api).ToList(); }

		internal static void Print(string line)
		{
			Log.Add(line);
			if (!Quiet) Console.WriteLine(line);
		}

		internal static void Error(string line)
		{
			Errors.Add(line);
			Print(line);
		}

		internal static void Exception(Exception e) { Error(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
	}
}
