/*
 * Controls a dead animal's ragdoll. On Start it plays an optional clip and pushes the first child
 * Rigidbody in one of four random directions, and Update destroys the whole root once destroy_flag
 * is set. Bodies with eat_flag false expire after time_destroy seconds. Edible bodies expire after
 * time_destroy_max only if the player is more than 30 units away, or at once when Start_Destroy
 * heals the player.
 */
using UnityEngine;
using System.Collections;

public class Ragdoll_Animal : MonoBehaviour {

	public bool eat_flag = true;
	public float heal = 10f;
	public float time_destroy = 10f;
	public float time_destroy_max = 60f;
	private float time_destroy_start;
	public AudioClip clip;
	private Transform player;
	ExtraShaders_Dissolve dissolve;
	bool destroy_flag;
	// Use this for initialization
	void Start () {

		// A copy on the Player-tagged object removes only this component and skips the rest of the
		// setup.
		if(tag == "Player"){
			Destroy(this);
			return;
		}

		time_destroy_start = Time.time;
		player = GameObject.FindWithTag("Player").GetComponent<Transform>();

		if(clip){
			gameObject.AddComponent("AudioSource");
			audio.clip = clip;
			audio.Play();
		}

		Rigidbody root = GetComponentInChildren<Rigidbody>();
		Vector3 force = Vector3.zero;
		// Random.Range with integer arguments excludes the upper bound, so i ranges from 0 to 3
		// and every branch below can be chosen.
		int i = Random.Range(0,4);
		if(i==0)
			force = transform.TransformDirection(Vector3.forward) * -8000;
		else if(i==1)
			force = transform.TransformDirection(Vector3.up) * 5000;
		else if(i==2)
			force = transform.TransformDirection(Vector3.down) * 8000;
		else if(i==3)
			force = transform.TransformDirection(Vector3.right) * 8000 + transform.TransformDirection(Vector3.up) * 5000 ;
		root.AddForce(force);    
	}


	// Update is called once per frame
	void Update () {

		if(destroy_flag){
			Destroy(transform.root.gameObject);
		}else if(!eat_flag){
			if(Time.time >= time_destroy_start + time_destroy){
				destroy_flag = true;
			}
		}else if(eat_flag){
			if(Time.time >= time_destroy_start + time_destroy_max && player){
				if((transform.position-player.position).magnitude > 30){
					destroy_flag = true;
				}
			}
		}

	}

	void Start_Destroy(){
		destroy_flag = true;

		GameObject.FindWithTag("Player").SendMessage("Set_HP",heal,SendMessageOptions.DontRequireReceiver);   
	}

	IEnumerator Camera_Zoom() {
		Camera.mainCamera.SendMessage("StartZoom",SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(3);
		Camera.mainCamera.SendMessage("EndZoom",SendMessageOptions.DontRequireReceiver);
	}


}
