using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using Lean;
using SecPlayerPrefs;


public class AdsManager : MonoBehaviour 
{	
	private static AdsManager _instance;

	private BannerView bannerView;
	private InterstitialAd interstitial;

	private bool bannerShown; 
	private bool interstitialShown; 
	private bool interstitialAvailable; 

	[HideInInspector]
	public bool showAds;

	private bool canShowDailyInterstitial;
	private bool dailyAdShown;

	private bool quittingGame;

	public static AdsManager instance
	{
		get
		{
			// Reuses an AdsManager already in the scene, otherwise creates one on an object that
			// survives scene loads.
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(AdsManager)) as AdsManager;

				if(_instance == null)
				{
					var go = new GameObject("_AdsManager");

					DontDestroyOnLoad(go);

					_instance = go.AddComponent<AdsManager>();
				}
			}
			return _instance;
		}
	}

	// Use this for initialization
	void Start ()
	{
		// Both this value and the stored one are midnight ticks, so whole calendar days are
		// compared. Example: rewarded yesterday at 23:00, today at 00:05 gives 1 day, so the
		// reward is due. The default "0" makes the first run due.
		long ticks = DateTime.Now.Date.Ticks;
		string lastAd = SecurePlayerPrefs.GetString("LastInterstitial", "0");

		TimeSpan difference = TimeSpan.FromTicks(ticks - long.Parse(lastAd));

		if(difference.TotalDays >= 1)
		{
			canShowDailyInterstitial = true;
		}

		// Runs at once and then every 3 seconds; it also creates an interstitial when none exists:
		// the first, or a new one after a load failed.
		InvokeRepeating("CheckInterstitial", 0, 3f);
	}

	void CheckInterstitial()
	{
		if(interstitial != null)
		{
			if (interstitial.IsLoaded())
			{
				interstitialAvailable = true;
			}

			// The reward button is enabled only while an ad is loaded and the daily reward is due.
			if(interstitialAvailable && canShowDailyInterstitial)
			{
				GameHandler.instance.freeCoinsAdButton.interactable = true;
			}
			else
			{
				GameHandler.instance.freeCoinsAdButton.interactable = false;
			}
		}
		else
		{
			RequestInterstitial(Constants.defaultInterstitialAdId);
		}
	}

	/// <summary>
	/// Releases the native banner and interstitial objects.
	/// </summary>
	public void Destroy()
	{
		if(bannerView != null)
		{
			bannerView.Destroy();
		}

		if(interstitial != null)
		{
			interstitial.Destroy();
		}
	}

	/// <summary>
	/// Returns false without showing when no ad is loaded or one is already open. quitting tells
	/// the close handler to signal the quit flow instead of loading another ad.
	/// </summary>
	public bool ShowInterstitial(bool quitting = false)
	{
		quittingGame = quitting;

		if(interstitialAvailable &&  !interstitialShown)
		{
			interstitialShown = true;

			// Game time is paused while the ad is up; HandleInterstitialAdClosed sets it back to
			// 1.
			Time.timeScale = 0;

			interstitial.Show();
		}
		else
		{
			return false;
		}

		return true;
	}

	public void ShowDailyInterstitial()
	{
		if(interstitialAvailable &&  !interstitialShown && canShowDailyInterstitial)
		{
			dailyAdShown = true;
			interstitialShown = true;

			Time.timeScale = 0;

			interstitial.Show();

			// Cleared at once so the button cannot start a second reward before the close handler
			// runs.
			canShowDailyInterstitial = false;
			GameHandler.instance.freeCoinsAdButton.interactable = false;
		}
	}

	/// <summary>
	/// An empty adId falls back to the default interstitial unit.
	/// </summary>
	public void RequestInterstitial(string adId = "")
	{
		string unitId;

		try
		{
			unitId = adId;

			if(adId == string.Empty)
			{
				unitId = Constants.defaultInterstitialAdId;
			}

			// The previous native ad is released, and nothing is shown until the new one loads.
			if(this.interstitial != null)
			{
				this.interstitial.Destroy();
			}
			interstitialAvailable = false;

			// Initialize an InterstitialAd.
			this.interstitial = new InterstitialAd(unitId);

			// Called when an ad request has successfully loaded.
			this.interstitial.OnAdLoaded += HandleInterstitialAdLoaded;
			// Called when an ad request failed to load.
			this.interstitial.OnAdFailedToLoad += HandleInterstitialAdFailedToLoad;
			// Called when an ad is shown.
			this.interstitial.OnAdOpening += HandleInterstitialAdOpened;
			// Called when the ad is closed.
			this.interstitial.OnAdClosed += HandleInterstitialAdClosed;
			// Called when the ad click caused the user to leave the application.
			this.interstitial.OnAdLeavingApplication += HandleInterstitialAdLeftApplication;

			// Create an empty ad request.
			AdRequest request = new AdRequest.Builder().Build();
			// Load the interstitial with the request.
			this.interstitial.LoadAd(request);
		}
		catch
		{
			Debug.Log("Could not create/load interstitial!");
		}
	}

	private void HandleInterstitialAdLeftApplication(object sender, EventArgs e)
	{
	}

	private void HandleInterstitialAdClosed(object sender, EventArgs e)
	{
		Time.timeScale = 1;
		interstitialShown = false;

		// When quitting, no reward is granted and no new ad is requested.
		if(quittingGame)
		{
			GameHandler.instance.adBeforeQuitHasEnded = true;
		}
		else
		{
			if(dailyAdShown)
			{
				// Coins are granted on close, then today's midnight ticks are saved so Start holds
				// the reward until the next calendar day.
				GameHandler.instance.UpdatePlayerMoney(5000);

				SecurePlayerPrefs.SetString("LastInterstitial", DateTime.Now.Date.Ticks.ToString());
				SecurePlayerPrefs.Save();
				dailyAdShown = false;

				// 5000 is passed as the first format argument of the translated text.
				NotificationManager.instance.AddNotification(string.Format(LeanLocalization.GetTranslationText("TextCoinsReceived"), 5000), NotificationManager.NotificationType.Normal, false);
			}

			// An interstitial can be shown only once, so a fresh one is loaded after every close.
			RequestInterstitial(Constants.defaultInterstitialAdId);
		}
	}

	private void HandleInterstitialAdClosing(object sender, EventArgs e)
	{
	}

	private void HandleInterstitialAdOpened(object sender, EventArgs e)
	{
	}

	private void HandleInterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
	{
		// CheckInterstitial requests a new one.
		interstitial.Destroy();
		interstitial = null;
	}

	private void HandleInterstitialAdLoaded(object sender, EventArgs e)
	{
	}

	private void RequestRewardBasedVideo()
	{
		string adUnitId = Constants.bannerAdId;

		RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;

		AdRequest request = new AdRequest.Builder().Build();
		rewardBasedVideo.LoadAd(request, adUnitId);
	}

	/// <summary>
	/// newRequest forces a new banner, otherwise an existing one is reused. While showAds is false
	/// nothing is created or shown.
	/// </summary>
	public void RequestAndShowBanner(bool newRequest)
	{
		try
		{
			string unitId = Constants.bannerAdId;

			if(newRequest || bannerView == null)
			{
				if(showAds)
				{
					if(bannerView != null)
					{
						bannerView.Destroy();
					}

					// Create a 320x50 banner at the bottom of the screen
					bannerView = new BannerView(unitId, AdSize.Banner, AdPosition.Bottom);

					// Called when an ad request has successfully loaded.
					this.bannerView.OnAdLoaded += HandleBannerAdLoaded;
					// Called when an ad request failed to load.
					this.bannerView.OnAdFailedToLoad += HandleBannerAdFailedToLoad;
					// Called when an ad is clicked.
					this.bannerView.OnAdOpening += HandleBannerAdOpened;
					// Called when the user returned from the app after an ad click.
					this.bannerView.OnAdClosed += HandleBannerAdClosed;
					// Called when the ad click caused the user to leave the application.
					this.bannerView.OnAdLeavingApplication += HandleBannerAdLeftApplication;

					// Create an empty ad request.
					AdRequest request = new AdRequest.Builder().Build();
					// Load the banner with the request.
					bannerView.LoadAd(request);
				}
			}
		}
		catch
		{
			Debug.Log("Could not create/load banner!");
		}

		if(bannerView != null && showAds)
		{
			bannerView.Show();
			bannerShown = true;
		}
		else
		{
			bannerShown = false;
		}
	}

	/// <summary>
	/// delete also destroys the native banner, so the next RequestAndShowBanner builds a new one.
	/// </summary>
	public void HideBanner(bool delete = false)
	{
		if(bannerView != null)
		{
			bannerView.Hide();

			if(delete)
			{
				bannerView.Destroy();
				bannerView = null;
			}

			bannerShown = false;
		}
	}

	/// <summary>
	/// Stops future banners and hides the current one; ShowInterstitial does not check showAds.
	/// </summary>
	public void HideAds(bool delete = false)
	{
		showAds = false;
		HideBanner(delete);
	}

	public void ShowAds()
	{
		showAds = true;
	}

	private void HandleBannerAdLeftApplication(object sender, EventArgs e)
	{
	}

	private void HandleBannerAdClosed(object sender, EventArgs e)
	{
	}

	private void HandleBannerAdClosing(object sender, EventArgs e)
	{
	}

	private void HandleBannerAdOpened(object sender, EventArgs e)
	{
	}

	private void HandleBannerAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
	{
	}

	private void HandleBannerAdLoaded(object sender, EventArgs e)
	{
	}
}
