/*
 * Checks the daily reward, the once-a-day free-coin interstitial, the interstitial after every
 * tenth throw, the banner, the ads-off toggle and quitting. Day limits are stored as ticks of the
 * local midnight (DateTime.Now.Date), so a test seeds yesterday or today to decide whether a
 * reward is due. Interstitial() reads AdsManager's private "interstitial" field, and a test sees
 * that a new ad was requested when the reference changes (Assert.NotSame).
 */
using System;
using GoogleMobileAds.Api;
using SecPlayerPrefs;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class RewardAndAdsTests : GameTest
{
	static InterstitialAd Interstitial() => Field<InterstitialAd>(AdsManager.instance, "interstitial");

	[Fact]
	public void DailyRewardPaysBySatisfactionOncePerDay()
	{
		GameHandler gh = StartReturning(() =>
		{
			// "Daily" set to yesterday makes the reward due, and a last throw today keeps
			// satisfaction at the seeded 40.
			PlayerPrefs.SetString("Daily", DateTime.Now.Date.AddDays(-1).Ticks.ToString());
			PlayerPrefs.SetFloat("Satisfaction", 40);
			PlayerPrefs.SetString("LastThrowTicks", DateTime.Now.Date.Ticks.ToString());
		});
		gh.CheckDailyReward();
		Assert.Equal(new[] { "DailyReward" }, OpenWindows());
		// With satisfaction at 40 the reward shown is +800.
		Assert.Equal("+800", gh.rewardWindow.transform.Find("DailyReward/Text").GetComponent<Text>().text);
		Assert.Equal(40, gh.rewardWindow.transform.Find("SatisfactionSlider").GetComponent<Slider>().value);
		gh.GetReward();
		Assert.True(gh.rewardWindow.transform.Find("DailyReward").gameObject.activeSelf);
		// GetReward keeps the window open but no longer interactable; the coins are only credited
		// when it closes.
		Assert.False(gh.rewardWindow.GetComponent<CanvasGroup>().interactable);
		gh.CloseDailyRewardWindow();
		Assert.Equal(800, gh.playerMoney.Value);
		Assert.Equal("800", gh.moneyText.GetComponent<Text>().text);
		// The claim date becomes today, so a second check finds no reward due.
		Assert.Equal(DateTime.Now.Date.Ticks.ToString(), SecurePlayerPrefs.GetString("Daily"));
		gh.CheckDailyReward();
		Assert.Empty(OpenWindows());
	}

	[Fact]
	public void FreeCoinsForAnAdOncePerDay()
	{
		GameHandler gh = StartReturning();
		// The free-coin button becomes interactable only after these frames.
		Frames(160);
		Assert.True(gh.freeCoinsAdButton.interactable);
		AdsManager.instance.ShowDailyInterstitial();
		Assert.Equal(5000, gh.playerMoney.Value);
		Assert.False(gh.freeCoinsAdButton.interactable);
		Assert.Equal("You received 5000 coins!", NotificationManager.instance.messageText.text);
		Assert.Equal(DateTime.Now.Date.Ticks.ToString(), SecurePlayerPrefs.GetString("LastInterstitial"));
		// The game's time scale is back at 1 once the ad has finished.
		Assert.Equal(1, Time.timeScale);
		Frames(160);
		Assert.False(gh.freeCoinsAdButton.interactable);
		AdsManager.instance.ShowDailyInterstitial();
		// A second ad on the same day pays nothing.
		Assert.Equal(5000, gh.playerMoney.Value);
	}

	[Fact]
	public void FreeCoinsAreNotDueTwiceADay()
	{
		GameHandler gh = StartReturning(() => PlayerPrefs.SetString("LastInterstitial", DateTime.Now.Date.Ticks.ToString()));
		Frames(160);
		Assert.False(gh.freeCoinsAdButton.interactable);
	}

	[Fact]
	public void AnInterstitialEveryTenThrowsAndBannersUnlessAdsAreOff()
	{
		// The seeded count of 9 makes this throw the tenth, so closing the results requests a new
		// interstitial.
		GameHandler gh = StartReturning(() => PlayerPrefs.SetInt("TotalThrowCount", 9));
		Throw(gh);
		gh.ShowResultActual();
		Frames(2);
		InterstitialAd before = Interstitial();
		gh.CloseResults();
		Assert.NotSame(before, Interstitial());
		Assert.True(Interstitial().IsLoaded());

		WindowManager.instance.OpenWindow("AdPanel");
		Assert.True(Field<BannerView>(AdsManager.instance, "bannerView").IsShown);
		Frames(150);
		before = Interstitial();
		// The ad panel, once it has been open long enough, shows an ad, requests the next one and
		// closes itself.
		gh.ShowAdAndCloseAdPanel();
		Assert.NotSame(before, Interstitial());
		Assert.DoesNotContain("AdPanel", OpenWindows());

		gh.OpenSoundGraphics();
		Find<Toggle>("ToggleAds").isOn = false;
		gh.OnToggleAds(false);
		// Turning ads off hides the current banner; opening Settings afterwards creates no new
		// banner, and HideAds is stored.
		Assert.False(Field<BannerView>(AdsManager.instance, "bannerView").IsShown);
		gh.CloseSoundGraphics();
		WindowManager.instance.OpenWindow("Settings");
		Assert.Null(Field<BannerView>(AdsManager.instance, "bannerView"));
		Assert.True(SecurePlayerPrefs.GetBool("HideAds"));
	}

	[Fact]
	public void QuitPostsTheStatsShowsAnAdAndEndsTheGame()
	{
		GameHandler gh = StartReturning();
		InterstitialAd before = Interstitial();
		gh.QuitGame();
		// QuitGame posts the stats first and only then requests the engine quit.
		Assert.True(Until(() => Engine.QuitRequested));
		Assert.Contains("Finished updating stats", Log.ToString());
		// The interstitial loaded before quitting has been used up.
		Assert.False(before.IsLoaded());
	}
}
