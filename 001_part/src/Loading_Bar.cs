/*
 * Loads a gameplay scene asynchronously and mirrors its progress on a slider and a percentage
 * label.
 */
using UnityEngine;
using System.Collections;

public class Loading_Bar : MonoBehaviour
{
	public UISlider _loadingBar;
	public UILabel label;
	public string move_Scene;

	private float start_value;

	void Start ()
	{
		_loadingBar.sliderValue = 0f;
		
		move_Scene = PlayerPrefs.GetString("MOVE_SCENE");

			// A MISSION value from 0 to 6 replaces the MOVE_SCENE name just read; any other value
			// keeps that stored name.
			int get_mission = PlayerPrefs.GetInt("MISSION");

			if(get_mission == 0)
			{
				move_Scene = "Life Of Black Tiger Scene Ice Valley";
			}
			else if(get_mission == 1)
			{
				move_Scene = "Life Of Black Tiger Scene Snow";
			}
			else if(get_mission == 2 || get_mission == 3 || get_mission == 5)
			{
				move_Scene = "Life Of Black Tiger Scene Forest 0";
			}
			else if(get_mission == 4 || get_mission == 6)
			{
				move_Scene = "Life Of Black Tiger Scene Field";
			}
		
		StartCoroutine(NextScene());
	}

	void Start_NextScene(string _move_Scene)
	{
	}

	IEnumerator NextScene() 
	{
		AsyncOperation async = Application.LoadLevelAsync(move_Scene);
		
		while (!async.isDone) 
		{
			// progress runs from 0 to 1 and is rounded to a whole percent, so 0.456 gives 46,
			// shown as "46%" and as a slider value of 0.46.
			float p = async.progress * 100;
			float pRounded= Mathf.RoundToInt(p)*0.01f; 
			
			Debug.Log(pRounded);
			_loadingBar.sliderValue = pRounded;
			label.text = Mathf.RoundToInt(p) + "%"; 
			
			yield return true;
		}

		// The loop stops before it draws the finished state, so the bar is filled here; the label
		// keeps its last value.
		_loadingBar.sliderValue = 1f;
	}
}
