/*
 * Keeps a ragdoll body in the scene until it has existed for time_destroy_max seconds and is at
 * least distance_destroy from the Player-tagged object, or time_destroy_max_flag is set. It then
 * turns on the child dissolve effects and destroys the root object once any of them reports
 * m_fTime of 0.9 or more. Start_Destroy begins the same dissolve at once and also sends Set_HP
 * with heal to the player.
 */
using UnityEngine;

public class Ragdoll_Humans : MonoBehaviour 
{
	float time_destroy_start;
	public  float time_destroy_max = 30;
	public  float distance_destroy = 30;
	Transform player;
	public float heal = 10;

	ExtraShaders_Dissolve[] dissolve;
	/// <summary>
	/// Once true, Update only polls the dissolve progress and skips the age and distance checks.
	/// </summary>
	bool destroy_flag = false;

	public int attack_animation_cur = 0;

	public bool time_destroy_max_flag = false;
	void Start()
	{
		time_destroy_start = Time.time;
		player = GameObject.FindWithTag("Player").GetComponent<Transform>();
		dissolve = GetComponentsInChildren<ExtraShaders_Dissolve>();
		Set_ExtraShaders_Dissolve(false);
	}

	void Update()
	{
		if(destroy_flag == true)
		{
			if(Get_ExtraShaders_Dissolve() == true)
			{
				Destroy(transform.root.gameObject);
			}
			return;
		}

		if(Time.time < time_destroy_start + time_destroy_max)
		{
			return;
		}

		Vector3 range = transform.position - player.position;
		if(range.magnitude < distance_destroy && time_destroy_max_flag == false)
		{
			return;
		}


		Init_Start_Destroy();
	}

	void Init_Start_Destroy()
	{
		gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		Set_ExtraShaders_Dissolve(true);
		destroy_flag = true;
	}
	void Start_Destroy()
	{
		Init_Start_Destroy();
		GameObject.FindWithTag("Player").SendMessage("Set_HP", heal, SendMessageOptions.DontRequireReceiver);
	}

	void Set_ExtraShaders_Dissolve(bool flag)
	{
		for(int i = 0;i < dissolve.Length;i++)
		{
			dissolve[i].enabled = flag;
		}		
	}

	bool Get_ExtraShaders_Dissolve()
	{
		for(int i = 0;i < dissolve.Length;i++)
		{
			if(dissolve[i].m_fTime >= 0.9)
			{
				return true;
			}
		}

		return false;
	}
}
