/*
 * Puts this object on the "Player" layer, or "Player_N" when the saved camp N for the chosen
 * starting character is above zero; e.g. camp 2 gives "Player_2".
 */
using UnityEngine;

public class Triceratops_Player : MonoBehaviour {

	// 0 : 객체 초기화
	void Awake()
	{
		int start_character = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("START_CHARACTER") - 1 ;
		Debug.Log("start_character: " + start_character);

		int camp_no = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("DATA_CAMP_" + start_character);

		string layer_name = "Player";
		if(camp_no > 0)
		{
			layer_name += "_" + camp_no;
		}

		Debug.Log("Triceratops_Player: " + layer_name);
		gameObject.layer = LayerMask.NameToLayer(layer_name);
	}
}
