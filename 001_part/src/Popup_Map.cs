/*
 * Implements the world map popup: each button names a target scene and hands it to
 * Check_MoveScene. Check_MoveScene asks the main camera to load that scene and allows only one
 * move per popup. The ad banner stays hidden while the map is open and is shown again on close.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Popup_Map : MonoBehaviour {

	//------ 내부 변수 -------//
	bool move_scene_flag = false;

	//------ 함수 ------------//

	void Start () {
	}
	
	/// <summary>
	/// The banner is hidden every frame, so a banner shown elsewhere cannot stay visible over the
	/// map.
	/// </summary>
	void Update () {
		if (Admob.bannerView != null)
			Admob.bannerView.Hide();			
	}
	

	public void Button_Close()
	{
		Camera.main.SendMessage("CharacterHUD_SetOnOff", true, SendMessageOptions.DontRequireReceiver);
		if (Admob.bannerView != null)
			Admob.bannerView.Show();
		Object.DestroyImmediate(gameObject);
	}

	public void Button_trolls_stone()
	{
		Check_MoveScene("4Force Online Troll's Stone");
	}

	public void Button_barbarians_wood()
	{
		Check_MoveScene("4Force Online Barbarian's Wood");
	}

	public void Button_fishing_combat()
	{
		Check_MoveScene("4Force Online Fishing Combat");
	}

	public void Button_fishing()
	{
		Check_MoveScene("4Force Online Fishing");
	}

	public void Button_dwarfs_town()
	{
		Check_MoveScene("4Force Online Dwarf's Town");
	}

	public void Button_combat_field()
	{
		Check_MoveScene("4Force Online Combat Filed");
	}

	public void Button_great_wildness()
	{
		Check_MoveScene("4Force Online Great wildness");
	}

	public void Button_knightsfield()
	{
		Check_MoveScene("4Force Online knights's field");
	}

	public void Button_voiceless_forest()
	{
		Check_MoveScene("4Force Online Voiceless Forest");
	}
//---------------


	public void Button_hellgate_1()
	{
		// The first press goes to the intro scene and stores the flag, so every later press goes
		// straight to the main map.
		int kingkong_pre = ObscuredPrefs.GetInt("KINGKONG_PRE");

		if( kingkong_pre >= 1 )
			Check_MoveScene("Dinos Online Map Kingkong");
		else
		{
			Check_MoveScene("Dinos Online Map Kingkong Pre");
			ObscuredPrefs.SetInt("KINGKONG_PRE" , 1);
		}
	}
	
	public void Button_hellgate_2()
	{
		Check_MoveScene("Dinos Online Map Desert");
	}

	public void Button_hellgate_3()
	{
		Check_MoveScene("Dinos Online Map PVP");
	}
//---------------

	public void Button_hell()
	{
		// This flag uses plain PlayerPrefs, unlike the obscured keys elsewhere: the story scene
		// plays on the first press, then the boss selection scene.
		int story = PlayerPrefs.GetInt("BOSS_STORY_FLAG");
		if( story == 0 )
		{
			PlayerPrefs.SetInt("BOSS_STORY_FLAG" , 1);
			Check_MoveScene("Dinos_Online_Boss_Story");
		}
		else
			Check_MoveScene("4Force Online Select Boss");

	}

	public void Button_Home()
	{
		// This flag is stored before returning to the start scene.
		ObscuredPrefs.SetInt("ADMOB_INTERTITIAL" , 1);
		Check_MoveScene("4Force Online Start Game");
	}

	public void Button_Stone_Mountain_Guardian()
	{
		Check_MoveScene("WolfOnline_Map_Mountain_Guardian");
	}

	public void Button_Snow_Guardian()
	{
		Check_MoveScene("WolfOnline_Map_Snow_Guardian");
	}

	//============================

	void Check_MoveScene( string scene )
	{
		// Once a move has been requested, further presses are ignored.
		if( move_scene_flag )
			return;

		// Choosing the scene that is already loaded does nothing and leaves the flag unset, so
		// another destination can still be picked.
		if( Application.loadedLevelName != scene)
		{
			if (Admob.bannerView != null)
				Admob.bannerView.Destroy();			
			move_scene_flag = true;
			Camera.main.SendMessage("Move_Scene", scene, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void Button_HellGate()
	{
		Check_MoveScene("WolfOnline_Map_Hell");	
	}
}
