// Stands in for Google Mobile Ads (AdMob, namespace GoogleMobileAds.Api) as AdManager calls it: banner views and
// interstitials built from an AdRequest. There is no ad server here: every LoadAd ends in OnAdFailedToLoad
// ("No fill"), so IsLoaded stays false and Show shows nothing.
using System;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom }

	public class AdSize
	{
		public readonly int Width, Height;
		public AdSize(int width, int height) { Width = width; Height = height; }
		public static readonly AdSize SmartBanner = new AdSize(-1, -2);
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class BannerView
	{
		public readonly string AdUnitId;
		public readonly AdSize Size;
		/// <summary>Where the game put this banner (the game's copy of the plugin keeps it on the view).</summary>
		public AdPosition side;
		public bool IsVisible { get; private set; }

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			AdUnitId = adUnitId;
			Size = adSize;
			side = position;
		}

		public void LoadAd(AdRequest request)
		{
			if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
		}

		public void Show() { IsVisible = true; }
		public void Hide() { IsVisible = false; }
		public void Destroy() { IsVisible = false; }
	}

	public class InterstitialAd
	{
		public readonly string AdUnitId;

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId) { AdUnitId = adUnitId; }

		public void LoadAd(AdRequest request)
		{
			if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
		}

		public bool IsLoaded() { return false; }

		/// <summary>Nothing was loaded, so there is nothing to open.</summary>
		public void Show() { }

		public void Destroy() { }
	}
}
