// Stand-in for the ad services: Unity Ads (UnityEngine.Advertisements) and Google Mobile Ads
// (GoogleMobileAds.Api). No ad is shown; every call is recorded in Host.Calls, and a shown Unity
// ad ends with Host.AdResult.
using System;
using StandIns;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static bool initialized = false;

		public static bool isInitialized { get { return initialized; } }

		public static void Initialize(string gameId, bool testMode)
		{
			Host.Record("Advertisement.Initialize", gameId, testMode);
			initialized = true;
		}

		public static bool isReady()
		{
			Host.Record("Advertisement.isReady");
			return initialized;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			Host.Record("Advertisement.Show", zoneId);
			options?.resultCallback?.Invoke(initialized ? Host.AdResult : ShowResult.Failed);
		}
	}
}

namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		public BannerView(string adUnitId) { Host.Record("BannerView.ctor", adUnitId); }

		public void LoadAd() { Host.Record("BannerView.LoadAd"); }
		public void Show() { Host.Record("BannerView.Show"); }
		public void Hide() { Host.Record("BannerView.Hide"); }
		public void Destroy() { Host.Record("BannerView.Destroy"); }
	}

	// Loaded by LoadAd; showing it uses it up.
	public class InterstitialAd
	{
		bool loaded;

		public InterstitialAd(string adUnitId) { Host.Record("InterstitialAd.ctor", adUnitId); }

		public void LoadAd() { Host.Record("InterstitialAd.LoadAd"); loaded = true; }

		public bool IsLoaded()
		{
			Host.Record("InterstitialAd.IsLoaded");
			return loaded;
		}

		public void Show() { Host.Record("InterstitialAd.Show"); loaded = false; }
	}
}

namespace StandIns
{
	public static partial class Host
	{
		public static UnityEngine.Advertisements.ShowResult AdResult = UnityEngine.Advertisements.ShowResult.Finished;
	}
}
