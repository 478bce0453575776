/*
 * Holds the ad unit IDs read when interstitial and banner ads are requested.
 */
using UnityEngine;

public static class Constants  
{	
	public static string defaultInterstitialAdId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	public static string videoInterstitialAdId = "YOUR_VIDEO_INTERSTITIAL_AD_UNIT_ID";
	public static string bannerAdId = "YOUR_BANNER_AD_UNIT_ID";
}
