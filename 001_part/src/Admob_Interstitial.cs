using UnityEngine;
using GoogleMobileAds.Api;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Full-screen ad shown by Scene_Start_Game when a game asked for it.
/// </summary>
public class Admob_Interstitial : MonoBehaviour {

	public static InterstitialAd interstitial_end;

	public string adUnitId = "YOUR_ADMOB_INTERSTITIAL_ID";

	void Start()
	{
		// The server's switch (Load_Server_Info): 1 turns the interstitial off.
		if(ObscuredPrefs.GetInt("ADMOB_INTERTITIAL_FLAG") == 1)
		{
			return;
		}

		interstitial_end = new InterstitialAd(adUnitId);
		interstitial_end.LoadAd();
	}
}
