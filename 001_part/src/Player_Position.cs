/*
 * On Start, moves this object to the transform in position whose index is the saved MISSION value,
 * if that slot is assigned.
 */
using UnityEngine;

public class Player_Position : MonoBehaviour {

	public Transform[] position;
	// Use this for initialization
	void Start () {

		Set_Position();
	}

	void Set_Position(){
		int mission = PlayerPrefs.GetInt("MISSION");

		if(position[mission]){
			gameObject.transform.position = position[mission].position;
		}
	}
}
