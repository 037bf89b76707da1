// The start: plays the engine's part for the game's first two screens. It builds the logo scene as
// its scene file would hold it, steps the clock until the logo asks for the title scene, then
// builds the title scene and runs it, printing the game's log and each scene load it is asked for.
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using StandIns;
using UnityEngine;

static class Program
{
	static void Main()
	{
		Host.Reset();
		Host.Platform = RuntimePlatform.Android;

		Console.WriteLine("== scene: logo");
		var logo = Camera_With<WolfOnline_Logo>();
		logo.move_scene = "4Force Online Start Game";
		Host.RunUntil(() => Host.CallsTo("Application.LoadLevel").Count > 0, 600);
		string next = (string)Host.CallsTo("Application.LoadLevel")[0].Args[0];
		Console.WriteLine("-- load scene: " + next + " (at " + Time.time.ToString("0.00") + " s)");
		foreach (var key in new[] { "PLAYER_START_TIME", "SCREEN_WIDTH", "SCREEN_HEIGHT", "PLAYER_JOIN_COUNT" })
			Console.WriteLine("   first-run pref " + key + " = " + (key == "PLAYER_START_TIME" ? ObscuredPrefs.GetString(key) : ObscuredPrefs.GetInt(key).ToString()));

		Console.WriteLine("== scene: " + next);
		Host.ClearScene();
		Host.LevelName = next;
		var title = Camera_With<Scene_Start_Game>();
		Host.Step(5);
		// The player presses "create" on the empty first slot.
		title.SendMessage("Start_Button");
		Host.Step(1);
		foreach (var call in Host.CallsTo("Application.LoadLevel").Skip(1)) Console.WriteLine("-- load scene: " + call.Args[0]);
	}

	// The screen's main camera, carrying the screen's script and the scene mover.
	static T Camera_With<T>() where T : MonoBehaviour
	{
		var cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.SetActive(false);
		cam.AddComponent<Camera>();
		cam.AddComponent<Scene_Move>();
		var script = cam.AddComponent<T>();
		Host.FillPlaceholders(script);
		cam.SetActive(true);
		return script;
	}
}
