using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Full-screen ad shown by Scene_Start_Game when a game asked for it.
/// </summary>
public class Admob_Interstitial : MonoBehaviour {

	public static InterstitialAd interstitial_end;

	public string adUnitId = "YOUR_ADMOB_INTERSTITIAL_ID";

	void Start()
	{
		interstitial_end = new InterstitialAd(adUnitId);
		interstitial_end.LoadAd();
	}
}
