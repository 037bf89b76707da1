/*
 * Shows at most one Unity ad per component. Awake skips ads for paying players, when a saved flag
 * equals 1, or within three days of the saved start time; otherwise LateUpdate retries each frame
 * until an ad is ready, and the result callback sets end_flag.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using CodeStage.AntiCheat.ObscuredTypes;

public class UnityAds : MonoBehaviour {

	public string zoneID = "rewardedVideoZone";

	bool start_flag = false;
	public bool end_flag = false;
	
	void Awake()
	{
		int FLAG = ObscuredPrefs.GetInt("UNITY3D_ADS_FLAG");
		int Payment = ObscuredPrefs.GetInt("PAYMENT_FLAG");

		int start_day_count = Get_Start_Day_Count();

		// Setting both flags makes Start_UnityAds return at once and marks the ad step as done.
		if(Payment > 0 || FLAG == 1 || start_day_count < 3)
		{
			start_flag = true;
			end_flag = true;
		}
		else
		{
			if (!Advertisement.isInitialized) {				
				Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);				
			}   
		}
	}

	void LateUpdate()
	{
		Start_UnityAds();
	}

	int Get_Start_Day_Count()
	{
		string START_TIME = ObscuredPrefs.GetString("PLAYER_START_TIME");

		Debug.Log("PLAYER_START_TIME: " + START_TIME);

		// No saved start time counts as day zero, so ads stay off.
		if(START_TIME.Trim() == string.Empty)
		{
			return 0;
		}

		string DATECHANGE = System.DateTime.Now.ToString ();

		System.DateTime date1 = System.DateTime.Parse (START_TIME);
		System.DateTime date2 = System.DateTime.Parse (DATECHANGE);
		
		// TimeSpan.Days counts whole days; a start 2 days 23 hours ago gives 2.
		System.TimeSpan ts = date2 - date1;
		int return_count = ts.Days;
		
		return return_count;
	}

	public void Start_UnityAds()
	{
		if (start_flag == true)
		{
            return;
        }

		UnityEngine.Debug.Log("Advertisement.isReady: " + Advertisement.isReady());

		if (Advertisement.isReady()) {
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show(zoneID, options);

			// Set only once Show is called, so frames keep retrying while no ad is ready.
			start_flag = true;
		}

		UnityEngine.Debug.Log("Advertisement end======================");
	}

	private void HandleShowResult (ShowResult result) {
		switch (result) {
		case ShowResult.Finished:
			Debug.Log("The ad was successfully shown.");
			break;
		case ShowResult.Skipped:
			Debug.Log("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError("The ad failed to be shown.");
			break;
		}
		
		end_flag = true;
	}
}
