/*
 * Turns the Respawn_Animals spawner back on after Set_Respawn_Animals has switched it off. While
 * the spawner is off, it checks every 60 seconds and re-enables it once no fantasy animals remain.
 */
using UnityEngine;

public class Respawn_Animals_OnOff : MonoBehaviour {

	Respawn_Animals _Respawn_Animals;
	float check_time;

	PhotonView _PhotonView;

	// Use this for initialization
	void Start () {
		_Respawn_Animals = this.GetComponent<Respawn_Animals>();
		_PhotonView = this.GetComponent<PhotonView>();
	}
	
	void Set_Respawn_Animals(bool flag)
	{
		_Respawn_Animals.enabled = flag;

    }

	void FixedUpdate()
	{
		if(!_Respawn_Animals.enabled)
		{
			check_time += Time.deltaTime;
			if(check_time >= 60.0f)
			{
				check_time = 0.0f;
				if(_Respawn_Animals.Get_Count_Fantasy_Animals()==0)
				{
					_Respawn_Animals.enabled = true;
				}
			}
		}
	}
}
