using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Scene mover on each screen's main camera: receives the Move_Scene message of the screen scripts.
/// </summary>
public class Scene_Move : MonoBehaviour {

	public void Move_Scene(string scene)
	{
		Debug.Log("Move_Scene: " + scene);

		// The scene being left; Friend_List and Raid_List read it for their back button.
		ObscuredPrefs.SetString("MOVE_SCENE_PREV", Application.loadedLevelName);
		Application.LoadLevel(scene);
	}
}
