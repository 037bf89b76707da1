/*
 * Reads the finished mission's result, number, mode and stats from PlayerPrefs and shows them. On
 * success it advances saved mission progress. Set_Result runs at start and fills the fields that
 * Button_Next later reads to pick a story scene or the menu of the mode played.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameResult : MonoBehaviour {

	public UILabel title;
	public UILabel content_played_time;
	public UILabel content_points;
	public UILabel content_animal_hunted;
	public UILabel content_points_total;
	public UILabel content_animal_hunted_total;

	public GameObject button_retry;
	public GameObject button_next;

	int mission_result;
	int mission;
	int game_type;

	// Use this for initialization
	void Start () {
		Set_Result ();
	}

	void Set_Result()
	{
		mission_result = PlayerPrefs.GetInt ("MISSION_RESULT");
		mission = PlayerPrefs.GetInt ("PLAY_MISSION");
		game_type = PlayerPrefs.GetInt ("GAME_TYPE");

		Debug.Log ("game_type: " + game_type);

		Debug.Log ("PLAY_MISSION: " + mission);
		
		// A result above zero counts as success. Progress unlocks only below mission 38, which
		// makes 38 the last one, and a replayed earlier mission never moves it back.
		if (mission_result > 0) 
		{
			title.text = "MISSION SUCCESS";
			button_retry.SetActive (false);


			if(game_type == 0)
			{
				// Progress moves only when the cleared mission is at or past the furthest unlocked
				// one. For example, clearing 5 with MISSION at 5 saves 6, while clearing 3 leaves
				// it unchanged.
				if(mission < 38 && mission >= PlayerPrefs.GetInt ("MISSION"))
				{
					PlayerPrefs.SetInt ("MISSION", mission+1);
				}
			}
			else if(game_type == 1)
			{
				if(mission < 38)
				{
					// 기존미션 클리어시 다음으로 넘어감
					if(mission >= PlayerPrefs.GetInt ("MISSION"))
					{
						PlayerPrefs.SetInt ("MISSION", mission+1);
					}

					// 오픈미션 클리어 다음단계로 자동세팅
					PlayerPrefs.SetInt("OPEN_MISSION", mission+1);
				}


			}

			Debug.Log ("Set_Result: " + PlayerPrefs.GetInt ("MISSION"));
		}
		else
		{
			title.text = "MISSION FAILED";
			button_next.SetActive (false);
		}

		int played_time = PlayerPrefs.GetInt ("PLAYEDTIME");
		int played_hours = played_time / 3600;
		int played_mins = (played_time % 3600) / 60;
		// For example, 3725 seconds gives 1 hour, 2 minutes and 5 seconds.
		int played_sec = (played_time % 3600) % 60;

		content_played_time.text = "PLAYED TIME:                        " +  played_hours + " HRS     " + played_mins + " MINS     " + played_sec + " SEC";
		content_points.text = "POINTS PENALIZED:                   " + PlayerPrefs.GetInt ("POINTS");
		content_animal_hunted.text = "ANIMALS HUNTED:                    " + PlayerPrefs.GetInt ("ANIMALS_HUNTED");
		content_points_total.text = "TOTAL POINTS:                     " + PlayerPrefs.GetInt ("POINTS_TOTAL");
		content_animal_hunted_total.text = "TOTAL ANIMALS HUNTED:     " + PlayerPrefs.GetInt ("ANIMALS_HUNTED_TOTAL");
	}

	public void Button_Next()
	{
		Debug.Log ("game_type: " + game_type);

		if (mission_result > 0) {

			// After these missions a story scene plays first. For any other mission, a mode other
			// than 0 or 1 leaves the scene unchanged.
			if(mission == 7 || mission == 25 || mission == 27 || mission == 30 || mission == 31)
			{
				Camera.main.SendMessage("Move_Scene", "Life Of Black Tiger Scene Movie", SendMessageOptions.DontRequireReceiver);
			}
			else if(mission == 21)
			{
				Camera.main.SendMessage("Move_Scene", "Life Of Black Tiger Scene Text", SendMessageOptions.DontRequireReceiver);
			}
			else if(game_type == 0)
			{
				Camera.main.SendMessage("Move_Scene", "Life Of Black Tiger Scene Mission", SendMessageOptions.DontRequireReceiver);
			}
			else if(game_type == 1)
			{
				Camera.main.SendMessage("Move_Scene", "Life Of Black Tiger Scene Open Mission", SendMessageOptions.DontRequireReceiver);
			}

		} else {

			// A failure goes back to the mission menu of the mode that was played.
			if(game_type == 0)
			{
				Camera.main.SendMessage("Move_Scene", "Life Of Black Tiger Scene Mission", SendMessageOptions.DontRequireReceiver);
			}
			else if(game_type == 1)
			{
				Camera.main.SendMessage("Move_Scene", "Life Of Black Tiger Scene Open Mission", SendMessageOptions.DontRequireReceiver);
			}

		}

	}

	public void Button_Main()
	{
		Camera.main.SendMessage("Move_Scene", "Life Of Black Tiger Scene Main2", SendMessageOptions.DontRequireReceiver);
	}
}
