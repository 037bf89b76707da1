using UnityEngine;
using GoogleMobileAds.Api;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Banner ad. Screens Show/Hide/Destroy it through the static field.
/// </summary>
public class Admob : MonoBehaviour {

	public static BannerView bannerView;

	public string adUnitId = "YOUR_ADMOB_BANNER_ID";

	void Start()
	{
		// The server's switch (Load_Server_Info): 1 turns the banner off.
		if(ObscuredPrefs.GetInt("ADMOB_BANNER_FLAG") == 1)
		{
			return;
		}

		bannerView = new BannerView(adUnitId);
		bannerView.LoadAd();
	}

	// Sent by ThirdPersonNetwork to the object named Admob.
	public void DestroyBannerView()
	{
		if(bannerView != null)
		{
			bannerView.Destroy();
			bannerView = null;
		}
	}
}
