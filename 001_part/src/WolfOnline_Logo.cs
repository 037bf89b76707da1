/*
 * After a one-second wait, saves first-launch data, counts launches, optionally halves the
 * resolution, then sends Move_Scene with the target scene name to this object.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class WolfOnline_Logo : MonoBehaviour {

	public string move_scene;

	public UISprite logo;

	// 1 : 객체 초기화
	void Start () {
		StartCoroutine(Move());
	}

	IEnumerator Move()
	{
		yield return new WaitForSeconds(1f);

		int player_join_count = ObscuredPrefs.GetInt("PLAYER_JOIN_COUNT");
		// Only on the first launch are the start time, read later by UnityAds, and the screen size
		// saved.
		if(player_join_count == 0)
		{
			ObscuredPrefs.SetString("PLAYER_START_TIME", System.DateTime.Now.ToString ());

			ObscuredPrefs.SetInt("SCREEN_WIDTH", Screen.width);
			ObscuredPrefs.SetInt("SCREEN_HEIGHT", Screen.height);
		}

		ObscuredPrefs.SetInt("PLAYER_JOIN_COUNT", player_join_count + 1);

		int _RESOULTION = ObscuredPrefs.GetInt("RESOULTION");
		if(_RESOULTION >= 1)
		{
			logo.enabled = false;

			int width = ObscuredPrefs.GetInt("SCREEN_WIDTH");
			int height = ObscuredPrefs.GetInt("SCREEN_HEIGHT");

			// Halves the saved first-launch size; e.g. 1920x1080 becomes 960x540.
			Screen.SetResolution((int)(width * 0.5f), (int)(height * 0.5f), true);
		}

		gameObject.SendMessage("Move_Scene", move_scene, SendMessageOptions.DontRequireReceiver);
	}

}
