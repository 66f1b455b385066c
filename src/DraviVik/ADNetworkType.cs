/*
 * Ad network codes with gaps in the numbering. UnityAds is implicitly 8, AppLovin is 9, and
 * MopubBanner is set to 10.
 */
namespace DraviVik
{
	public enum ADNetworkType
	{
		None,
		AudienceNetwork,
		Admob,
		Mopub = 4,
		Vungle = 7,
		UnityAds,
		AppLovin,
		MopubBanner = 10
	}
}
