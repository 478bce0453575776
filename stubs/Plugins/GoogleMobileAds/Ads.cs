// Stand-in of the Google Mobile Ads plug-in (an ad service): not the real plug-in. No ad is fetched or
// shown: an ad loads at once, and a shown ad ends at once.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition { Top, Bottom }

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message;
	}

	public abstract class Ad
	{
		public event EventHandler<EventArgs> OnAdLoaded;
#pragma warning disable CS0067 // attached by AdsManager; here an ad never fails to load or leaves the app
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067

		protected bool loaded;

		public void LoadAd(AdRequest request)
		{
			loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		protected void Run()
		{
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		public void Destroy() => loaded = false;
	}

	public class InterstitialAd : Ad
	{
		public InterstitialAd(string adUnitId) { }
		public bool IsLoaded() => loaded;

		/// <summary>The ad opens and ends at once; it can be shown once.</summary>
		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Run();
		}
	}

	public class BannerView : Ad
	{
		public bool IsShown { get; private set; }
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
		public void Show() => IsShown = loaded;
		public void Hide() => IsShown = false;
	}

	public class RewardBasedVideoAd
	{
		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
		public void LoadAd(AdRequest request, string adUnitId) { }
	}
}
