using UnityEngine;

/// <summary>
/// Single-player mission info on the object tagged Info.
/// </summary>
public class NewInfo : MonoBehaviour {

	public int purpose_number;
	public UISlider progressBar;
	public bool game_end_flag;

	// Hunts counted by type.
	public int[] hunt_count = new int[8];

	// The spawned animal the mission follows.
	public GameObject target_animal;

	public void Hunt(int type)
	{
		++hunt_count[type];
	}

	// Sent by Respawn_Animal with a clone's name; a name not found keeps the old target.
	public void Search_Target_Animal2(string animal_name)
	{
		GameObject animal = GameObject.Find(animal_name);
		if(animal)
		{
			target_animal = animal;
		}
	}
}
