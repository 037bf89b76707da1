/*
 * Logs the tag of each collider that enters this object's trigger, with no other behaviour.
 */
using UnityEngine;

public class MagicMushroom : MonoBehaviour
{
	public float time_delay = 3;
	public GameObject searchObj;

	private float time_enter = 0;
	private NewInfo info = null;
	private bool enter_flag = false;

	void Start () 
	{
		
	}
	
	void Update () 
	{
	
	}

	void OnTriggerEnter(Collider other)
	{
		Debug.Log(other.tag);
	}
}
