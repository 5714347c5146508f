// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): ads load at once, show as if the player closed them, and log each step.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition { Top, Bottom }

	public class InterstitialAd
	{
		readonly string id;
		bool loaded;

		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<EventArgs> AdClosed;
#pragma warning disable CS0067
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
#pragma warning restore CS0067

		public InterstitialAd(string adUnitId) { id = adUnitId; }

		/// <summary>
		/// Loads and raises AdLoaded within this call; the SDK loads over the network, later, and
		/// may fail instead.
		/// </summary>
		public void LoadAd(AdRequest request)
		{
			loaded = true;
			Host.Log("ad: interstitial " + id + " loaded");
			if (AdLoaded != null) AdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			if (!loaded)
			{
				Host.Log("ad: interstitial " + id + " not loaded, not shown");
				return;
			}
			loaded = false;
			Host.Log("ad: interstitial shown");
			Host.Log("ad: interstitial closed");
			// AdClosed fires at once here; the SDK waits for the player.
			if (AdClosed != null) AdClosed(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			loaded = false;
			Host.Log("ad: interstitial " + id + " destroyed");
		}
	}

	public class BannerView
	{
		readonly string id;

		public event EventHandler<EventArgs> AdLoaded;

		public BannerView(string adUnitId, AdSize size, AdPosition position) { id = adUnitId; }

		public void LoadAd(AdRequest request)
		{
			Host.Log("ad: banner " + id + " loaded");
			if (AdLoaded != null) AdLoaded(this, EventArgs.Empty);
		}

		public void Show() { Host.Log("ad: banner shown"); }

		public void Hide() { Host.Log("ad: banner hidden"); }

		public void Destroy() { Host.Log("ad: banner " + id + " destroyed"); }
	}
}
