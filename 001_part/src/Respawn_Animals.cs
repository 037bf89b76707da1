using UnityEngine;

/// <summary>
/// Fantasy animal spawner; Respawn_Animals_OnOff turns it back on when none are left.
/// </summary>
public class Respawn_Animals : MonoBehaviour {

	// Resources names of the fantasy animals, spawned at this object's position.
	public string[] animals;

	void Update()
	{
		// Scene objects are created only by the master client, so each wave exists once per room.
		if(!PhotonNetwork.isMasterClient)
		{
			return;
		}

		foreach(string animal in animals)
		{
			PhotonNetwork.InstantiateSceneObject(animal, transform.position, transform.rotation, 0, null);
		}

		enabled = false;
	}

	public int Get_Count_Fantasy_Animals()
	{
		return GameObject.FindGameObjectsWithTag("Fantasy_AttackAnimal").Length;
	}
}
