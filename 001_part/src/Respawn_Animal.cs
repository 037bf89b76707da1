/*
 * Spawns a copy of animal at this object's pose when enabled. Once the previous copy is gone and
 * create_time_delay seconds have passed since the last spawn, it spawns again, until
 * create_count_max spawns are made or the game ends. A limit of 99 means no limit, and a limit of
 * 1 removes the spawner after its first spawn.
 */
using UnityEngine;

public class Respawn_Animal : MonoBehaviour 
{
	public bool create_flag;
	public GameObject animal;
	GameObject _animal;
	float create_time = 0;
	public float create_distance = 30;
	public float create_time_delay = 18;
	public int create_count_max = 99;
	int create_Count;
	NewInfo info;
	void Start()
	{
		GameObject info_ = GameObject.FindGameObjectWithTag("Info");
		if(info_)
		{
			info = info_.GetComponent<NewInfo>();
		}

		if(create_flag)
		{
			Create();
		}
	}


	void Update()
	{
		if(create_flag == false)
		{
			return;
		}

		if(_animal)
		{
			return;
		}

		if(Time.time < create_time + create_time_delay)
		{
			return;
		}

		if(create_Count >= create_count_max && create_count_max != 99)
		{
			return;
		}

		if(info.game_end_flag)
		{
			return;
		}

		Create();		
	}

	void Create()
	{
		_animal = Instantiate(animal, transform.position, transform.rotation) as GameObject;
		create_time = Time.time;
		++create_Count;
		// Objective 23 asks the info object to search again for the wolf clones by name after each
		// spawn.
		if(info.purpose_number == 23)
		{
			info.SendMessage("Search_Target_Animal2", "Beast_Wolf Attack Follow(Clone)", SendMessageOptions.DontRequireReceiver);
			info.SendMessage("Search_Target_Animal2", "Beast_Wolf Attack Seek(Clone)", SendMessageOptions.DontRequireReceiver);
			info.SendMessage("Search_Target_Animal2", "Beast_Wolf_Boss(Clone)", SendMessageOptions.DontRequireReceiver);
		}

		if(create_count_max == 1)
		{
			Destroy(gameObject);
		}
	}

	public void Set_Create(bool flag)
	{
		create_flag = flag;
	}




	void  SetTarget (){
	}
}
