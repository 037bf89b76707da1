/*
 * Runs the wolf selection screen and saves choices in ObscuredPrefs. WOLF_BLOOD (0 mountain, 1
 * snow, 2 wild) picks which model and sprites show, the USER_WOLF_LAYER name and the map. For each
 * line, WOLF_SELECTE_<blood> stores which Sprite_Select_Focus entry is highlighted. Start restores
 * the server and wolf choices, and Button_Ok passes the chosen scene to the main camera's
 * Move_Scene.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class WolfOnline_Select_Wolf : MonoBehaviour
{
	public GameObject[]	wolf;
	public GameObject[]	sprite_Blood;
	public GameObject[]	Sprite_Select_Focus;

	int first_flag;
	bool move_flag=false;
	public GameObject[]	sprite_server_focus;

	void Start () {
		first_flag = ObscuredPrefs.GetInt("WOLFONLINE_SELECT_WOLF_FIRST_FLAG");
		// While the first-run flag reads 0, a random line from 0 to 2 is chosen; Range with ints
		// excludes 3.
		if (first_flag == 0) ObscuredPrefs.SetInt("WOLF_BLOOD", UnityEngine.Random.Range(0, 3));

		int sercer_type = ObscuredPrefs.GetInt("SERVER_SELECTED");
		// 0 selects the world server; any other stored value shows the local server.
		if (sercer_type == 0) Button_Server_World();
		else Button_Server_Local();

		Set_Blood ();
	}
	public void Set_Blood()
	{
		int	cur=	ObscuredPrefs.GetInt("WOLF_BLOOD");
		 // Values outside 0..2 leave the screen as it is laid out in the scene.
		 if(cur==0)	Select_Mountain_Wolf ();
		 if(cur==1)	Select_Snow_Wolf ();
		 if(cur==2)	Select_Wild_Wolf ();

		Set_Select_Wolf ();
	}
	public void Select_Mountain_Wolf()
	{
		ObscuredPrefs.SetInt("WOLF_BLOOD", 0);
        ObscuredPrefs.SetString("USER_WOLF_LAYER", "Player");
        wolf [0].SetActive(true);
		wolf [1].SetActive(false);
		wolf [2].SetActive(false);

		sprite_Blood [0].SetActive(true);
		sprite_Blood [1].SetActive(false);
		sprite_Blood [2].SetActive(false);
		sprite_Blood [3].SetActive(false);

		// In each Select_ method, sprite_Blood 0..2 marks the current line, while 3..5 hide the
		// entry at 3 + blood and show the other two.
		sprite_Blood [4].SetActive(true);
		sprite_Blood [5].SetActive(true);
		Set_Select_Wolf ();
	}
	public void Select_Snow_Wolf()
	{
		ObscuredPrefs.SetInt("WOLF_BLOOD", 1);
        ObscuredPrefs.SetString("USER_WOLF_LAYER", "Player_1");
        wolf [0].SetActive(false);
		wolf [1].SetActive(true);
		wolf [2].SetActive(false);

		sprite_Blood [0].SetActive(false);
		sprite_Blood [1].SetActive(true);
		sprite_Blood [2].SetActive(false);
		sprite_Blood [3].SetActive(true);

		sprite_Blood [4].SetActive(false);
		sprite_Blood [5].SetActive(true);
		Set_Select_Wolf ();
	}
	public void Select_Wild_Wolf()
	{
		ObscuredPrefs.SetInt("WOLF_BLOOD", 2);
        ObscuredPrefs.SetString("USER_WOLF_LAYER", "Player_2");
        wolf [0].SetActive(false);
		wolf [1].SetActive(false);
		wolf [2].SetActive(true);

		sprite_Blood [0].SetActive(false);
		sprite_Blood [1].SetActive(false);
		sprite_Blood [2].SetActive(true);
		sprite_Blood [3].SetActive(true);

		sprite_Blood [4].SetActive(true);
		sprite_Blood [5].SetActive(false);
		Set_Select_Wolf ();
	}
	public void Set_Select_Wolf()
	{
		// The key includes the line, so blood 1 reads WOLF_SELECTE_1 and each line keeps its own
		// pick. The stored value must be a valid Sprite_Select_Focus index.
		int	cur=	ObscuredPrefs.GetInt("WOLF_SELECTE_"+ObscuredPrefs.GetInt("WOLF_BLOOD"));
		for(int i=0;i<Sprite_Select_Focus.Length;i++) Sprite_Select_Focus[i].SetActive(false);
		Sprite_Select_Focus[cur].SetActive(true);
	}
	/// <summary>
	/// Each Button_Wolf_Select_ method stores its number (0..3) for the current line and refreshes
	/// the highlight.
	/// </summary>
	public void Button_Wolf_Select_0()
	{
		ObscuredPrefs.SetInt("WOLF_SELECTE_"+ObscuredPrefs.GetInt("WOLF_BLOOD"), 0);
		Set_Select_Wolf ();
	}
	public void Button_Wolf_Select_1()
	{
		ObscuredPrefs.SetInt("WOLF_SELECTE_"+ObscuredPrefs.GetInt("WOLF_BLOOD"), 1);
		Set_Select_Wolf ();
	}
	public void Button_Wolf_Select_2()
	{
		ObscuredPrefs.SetInt("WOLF_SELECTE_"+ObscuredPrefs.GetInt("WOLF_BLOOD"), 2);
		Set_Select_Wolf ();
	}
	public void Button_Wolf_Select_3()
	{
		ObscuredPrefs.SetInt("WOLF_SELECTE_"+ObscuredPrefs.GetInt("WOLF_BLOOD"), 3);
		Set_Select_Wolf ();
	}
	void Update () {
	
	}
	public void Button_Back()
	{
		Camera.main.SendMessage ("Move_Scene","WolfOnline_Main", SendMessageOptions.DontRequireReceiver);		
	}
	public void Button_Ok()
	{
		// Only the first tap sends a scene request, because nothing here clears the flag.
		if (move_flag) return;
		move_flag = true;

		if (String.IsNullOrEmpty(ObscuredPrefs.GetString ("USER_ID")))
			ObscuredPrefs.SetString ("USER_ID", "Unnamed");

		// A first-time player (flag 0) goes to the tutorial instead of a map.
		if (first_flag==0)
		{
			Camera.main.SendMessage("Move_Scene", "WolfOnline_Tutorial", SendMessageOptions.DontRequireReceiver);								
		}
		else
		{
			int	blood=	ObscuredPrefs.GetInt("WOLF_BLOOD");
			string	map_name="WolfOnline_Map_Mountain";
			
			   // Any other value keeps the mountain map.
			   if(blood==0)	map_name="WolfOnline_Map_Mountain";
			   else if(blood==1)	map_name="WolfOnline_Map_Snow";
			   else if(blood==2)	map_name="WolfOnline_Map_Wild";

			Camera.main.SendMessage("Move_Scene", map_name, SendMessageOptions.DontRequireReceiver);						
		}
	}
	public void Button_Server_World()
	{
		sprite_server_focus[0].SetActive(true);
		sprite_server_focus[1].SetActive(false);
		ObscuredPrefs.SetInt("SERVER_SELECTED", 0);
	}
	public void Button_Server_Local()
	{
		sprite_server_focus[0].SetActive(false);
		sprite_server_focus[1].SetActive(true);
		ObscuredPrefs.SetInt("SERVER_SELECTED", 1);
	}
}
