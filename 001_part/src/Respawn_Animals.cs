using UnityEngine;

/// <summary>
/// Fantasy animal spawner; Respawn_Animals_OnOff turns it back on when none are left.
/// </summary>
public class Respawn_Animals : MonoBehaviour {

	public int Get_Count_Fantasy_Animals()
	{
		return GameObject.FindGameObjectsWithTag("Fantasy_AttackAnimal").Length;
	}
}
