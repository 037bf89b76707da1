/*
 * Writes one string under an obscured-prefs key in Awake, then in Start logs it back beside a
 * second key that this component never writes, so that value must come from elsewhere.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ObscuredPrefs_Test : MonoBehaviour
{

	public ObscuredPrefs_Test() {
	}

	void Awake(){

		ObscuredPrefs.SetString("PLAYER_START_TIME_C", "minhoo c#");
	}

	void Start () {

		Debug.Log("ObscuredPrefs_Test C#=====================================");
		Debug.Log("ObscuredPrefs_Test C#: " +ObscuredPrefs.GetString("PLAYER_START_TIME_C"));
		Debug.Log("ObscuredPrefs_Test JAVA#: "+ObscuredPrefs.GetString("PLAYER_START_TIME_JAVA"));

	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
