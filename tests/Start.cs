// S, A: start screens, menus, ads and store links.
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using StandIns;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void S1_Logo_first_run_bookkeeping_then_moves_on()
	{
		Host.ScreenWidth = 1920; Host.ScreenHeight = 1080;
		Host.LevelName = "Logo";
		MainCamera();
		var logo = Attach<WolfOnline_Logo>(Camera.main.gameObject, l => { l.move_scene = "X"; l.logo = Obj("logo").AddComponent<UISprite>(); });
		logo.gameObject.AddComponent<Scene_Move>();
		ObscuredPrefs.SetInt("RESOULTION", 1);
		Host.Advance(0.9f);
		Assert.Empty(Loads);
		Host.Advance(0.2f);
		Assert.Equal(new object[] { "X" }, Loads);
		Assert.Equal("Logo", ObscuredPrefs.GetString("MOVE_SCENE_PREV"));
		Assert.NotEqual("", ObscuredPrefs.GetString("PLAYER_START_TIME"));
		Assert.Equal(1920, ObscuredPrefs.GetInt("SCREEN_WIDTH"));
		Assert.Equal(1, ObscuredPrefs.GetInt("PLAYER_JOIN_COUNT"));
		Assert.Equal(new object[] { 960, 540, true }, Args("Screen.SetResolution").Single());
		Assert.False(logo.logo.enabled);
	}

	[Fact]
	public void S1_Logo_later_runs_keep_the_first_time_and_size()
	{
		ObscuredPrefs.SetInt("PLAYER_JOIN_COUNT", 3);
		ObscuredPrefs.SetString("PLAYER_START_TIME", "then");
		Host.ScreenWidth = 800;
		MainCamera(true);
		Attach<WolfOnline_Logo>(Camera.main.gameObject, l => l.move_scene = "X");
		Host.Advance(1.1f);
		Assert.Equal("then", ObscuredPrefs.GetString("PLAYER_START_TIME"));
		Assert.Equal(0, ObscuredPrefs.GetInt("SCREEN_WIDTH"));
		Assert.Equal(4, ObscuredPrefs.GetInt("PLAYER_JOIN_COUNT"));
		Assert.Empty(Args("Screen.SetResolution"));
	}
}
