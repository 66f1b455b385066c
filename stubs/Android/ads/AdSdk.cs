// Stand-in for the ad SDK's Java class (com.example.detective.ads.AdSdk): an ad loads when the
// host file's "ad_fill" is on, and a shown ad is watched to its end (rewarded, then closed).
// Answers reach the "AndroidAdBridge" object on a later frame.
using System;

namespace Android.ads
{
	public static class AdSdk
	{
		public static void loadAd(int viewId)
		{
			Host.Send("AndroidAdBridge", Host.Bool("ad_fill") ? "OnAdLoaded" : "OnAdFailed", viewId.ToString());
		}

		public static void showAd(int viewId)
		{
			Console.WriteLine("[Ad] shown " + viewId);
			Host.Send("AndroidAdBridge", "OnAdRewarded", viewId.ToString());
			Host.Send("AndroidAdBridge", "OnAdClosed", viewId.ToString());
		}
	}
}
