using System;
using UnityEngine;

/// <summary>
/// Shows the win interstitial between screens and goes on once it has closed.
/// </summary>
public static class AdHelper
{
	private static AndroidAdBridge registeredBridge;
	private static Action onClosed;

	/// <summary>
	/// onDone runs when the ad closes, if the owner is still there, or at once when no ad is
	/// loaded.
	/// </summary>
	public static void ShowInterstialAd(Action onDone, MonoBehaviour owner, string logEvent)
	{
		int viewId = AppInterstialAd.ENUM_INTERSTIAL_ID.FirstCoinAd;
		if (!AppInterstialAd.IsAdLoadedWhenShow(viewId))
		{
			onDone();
			return;
		}

		if (registeredBridge != AndroidAdBridge.Instance)
		{
			registeredBridge = AndroidAdBridge.Instance;
			registeredBridge.RegisterAdClosed(viewId, OnAdClosed);
		}

		onClosed = () =>
		{
			if (owner != null)
			{
				onDone();
			}
		};
		AppInterstialAd.ShowAd(viewId);
		CPlayerPrefs.RecordInterstialShowTime();
		UserStrategy.retryCountForAd = 0;
		FirebaseAnalyticsUtil.recordUserBehavior(logEvent);
	}

	private static void OnAdClosed()
	{
		if (onClosed != null)
		{
			Action done = onClosed;
			onClosed = null;
			done();
		}
	}
}
