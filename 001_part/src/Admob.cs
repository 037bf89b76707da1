using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Banner ad. Screens Show/Hide/Destroy it through the static field.
/// </summary>
public class Admob : MonoBehaviour {

	public static BannerView bannerView;

	public string adUnitId = "YOUR_ADMOB_BANNER_ID";

	void Start()
	{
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
