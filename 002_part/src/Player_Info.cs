/*
 * Builds the shared users_info list that Weak_Animals scans for threats. On the master client,
 * once the room is joined, the list is rebuilt every search_time seconds from the objects tagged
 * Player, OurWolf and EnemyWolf. test_flag skips the master-client and joined checks.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class Player_Info : MonoBehaviour
{
	public bool	test_flag=false;
	public float	search_time=1;
	float	check_time;
	bool	start_flag=false;

	[NonSerialized] public static List<GameObject> users_info = new List<GameObject>();
	void Start ()
	{

	}
	void FixedUpdate ()
	{
		if (!test_flag)
		{
			if(!PhotonNetwork.isMasterClient)	return;
			if (!start_flag)
			{
				Check_Start_Flag();
				return;
			}
		}
		
		// In FixedUpdate, Time.deltaTime is the fixed step, so this counts simulated seconds.
		check_time+=Time.deltaTime;
		if (check_time >= search_time)
		{
			check_time = 0;
			// A new list is assigned rather than the old one cleared, then the three tags are
			// gathered in turn.
			users_info=new List<GameObject>();
			Set_Player("Player");
			Set_Player("OurWolf");
			Set_Player("EnemyWolf");
		}
	}
	public void Set_Player(string tag_name)
	{
		GameObject[] arr = GameObject.FindGameObjectsWithTag(tag_name);
		GameObject ua;
		foreach (GameObject i in arr)
		{
			
			// Objects on the Ragdoll layer are left out, so dead bodies never enter the list.
			if (i.layer == LayerMask.NameToLayer("Ragdoll"))
			{
				continue;
			}
			if(!users_info.Contains(i))users_info.Add (i);
		}
	}
	public void Check_Start_Flag()
	{
		if (PhotonNetwork.connectionStateDetailed.ToString() == "Joined")
		{
			start_flag = true;
			// Starting the counter at search_time makes the first rebuild happen on the next fixed
			// tick after joining.
			check_time=search_time;
		}
	}
}
