/*
 * Keeps a selected mission index between zero and the saved maximum. It restores the index from
 * PlayerPrefs on Start. After every change it refreshes the arrow buttons, saves the index and
 * sends Set_Mission to components on the same object.
 */
using UnityEngine;

public class Open_Mission : MonoBehaviour {

	public int open_mission = 0;
	public int open_mission_max = 0;
	public int open_mission_cur = 0;
	public GameObject button_left;
	public GameObject button_right;
	public GameObject button_lock;
	public GameObject button_next;

	// Use this for initialization
	void Start () {
		open_mission = PlayerPrefs.GetInt("OPEN_MISSION");
		open_mission_max = PlayerPrefs.GetInt("MISSION");
		// A stored value of zero or below, or one above the maximum, falls back to the maximum;
		// for example, OPEN_MISSION 7 with MISSION 5 opens mission 5, and OPEN_MISSION 0 also
		// opens mission 5.
		if(open_mission <= 0 || open_mission > open_mission_max){
			open_mission = open_mission_max;
		}

		SendMessage("Set_Mission",open_mission,SendMessageOptions.DontRequireReceiver);
		Set_Button();
	}

	void Set_Button(){

		if(open_mission <= 0){
			button_left.SetActive(false);
		}else{
			button_left.SetActive(true);
		}

		if(open_mission_max <= open_mission){
			button_right.SetActive(false);
		}else{
			button_right.SetActive(true);
		}

		
		PlayerPrefs.SetInt("OPEN_MISSION",open_mission);
	}

	public void MissionButton_Right(){
		open_mission ++;
		Set_Button();
		SendMessage("Set_Mission",open_mission,SendMessageOptions.DontRequireReceiver);
	}

	public void MissionButton_Left(){
		open_mission --;
		Set_Button();
		SendMessage("Set_Mission",open_mission,SendMessageOptions.DontRequireReceiver);
	}
}
