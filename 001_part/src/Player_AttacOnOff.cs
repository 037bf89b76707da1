/*
 * Relays attack and jump commands by message to a target object, looking up the object tagged
 * Player when no target is set; AttackOff only messages an already known target and never
 * searches.
 */
using UnityEngine;

public class Player_AttacOnOff : MonoBehaviour {

	public GameObject target;
	// Use this for initialization
	void Start () {
	
	}

	void SetTarget(GameObject _gameObject){
		target = _gameObject;
	}

	public void AttackOn(){
		if(target == null){
			Search_Target();
		}

		if(target){
			target.SendMessage("AttackON",SendMessageOptions.DontRequireReceiver);
		}
	}

	public void AttackOff(){
		if(target){
			target.SendMessage("AttackOFF",SendMessageOptions.DontRequireReceiver);
		}
	}

	public void Jump(){
		if(target == null){
			Search_Target();
		}
		
		if(target){
			target.SendMessage("JumpOn",SendMessageOptions.DontRequireReceiver);
		}
	}

	void Search_Target(){
		target = GameObject.FindWithTag("Player");
		Debug.Log("+++++++++++++++Search_Target target : " + target);
	}
}
