using System;
using UnityEngine;

public class AdvertCenter : MonoBehaviour
{
	public static AdvertCenter instance;
	GoogleMobileAds.Api.InterstitialAd iAd;
	GoogleMobileAds.Api.BannerView Banner;
#if UNITY_ANDROID
	string iadUnitId = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
	string bannerAdId= "YOUR_ANDROID_BANNER_AD_UNIT_ID";
#elif UNITY_IPHONE
	string iadUnitId = "INSERT_INTERSTITIAL_AD_UNIT_ID_HERE";
	string bannerAdId= "INSERT_BANNER_AD_UNIT_ID_HERE";
#else
	string iadUnitId = "unexpected_platform";
	string bannerAdId= "unexpected_platform";
#endif

	public void Load()
	{
		if(!PurchaseManager.HasBoughtProduct())
		{
			LoadInterstitial();
			LoadBanner();
		}
	}

	private void LoadInterstitial()
	{
		if(!PurchaseManager.HasBoughtProduct())
		{

			iAd = new GoogleMobileAds.Api.InterstitialAd(iadUnitId);

			iAd.AdFailedToLoad += delegate(System.Object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs e) {
				Debug.LogError(e.Message);
			};

			iAd.AdLoaded += delegate(System.Object sender, EventArgs e) {
				Debug.Log("LOADED AD");
			};

			iAd.LoadAd(new GoogleMobileAds.Api.AdRequest.Builder().Build());

			iAd.AdClosed += delegate(System.Object sender, EventArgs e) {
				HideAd();
			};
		}
	}

	private void LoadBanner()
	{
		if(!PurchaseManager.HasBoughtProduct())
		{
			Banner = new GoogleMobileAds.Api.BannerView(bannerAdId, GoogleMobileAds.Api.AdSize.Banner, GoogleMobileAds.Api.AdPosition.Bottom);
			Banner.AdLoaded += delegate(System.Object sender, EventArgs e) {

				Debug.Log("BANNER LOADED");
				Banner.Hide();


			};
			Banner.LoadAd(new GoogleMobileAds.Api.AdRequest.Builder().Build());
		}
	}

	public void ShowAd(EventHandler<EventArgs> del = null)
	{
		if(iAd != null && iAd.IsLoaded())
		{
			if(del != null)
				AttachToClose(del);

			iAd.Show();
		}
	}

	public void HideAd ()
	{
		//Destroy ad if it exists
		if(iAd != null)
		{
			iAd.Destroy();

			iAd.AdClosed += delegate(System.Object sender, System.EventArgs e) {
				HideAd();
			};
		}
		LoadInterstitial();
	}
	
	public void ShowBanner()
	{
		if(!PurchaseManager.HasBoughtProduct() && Banner != null)
			Banner.Show();
	}

	public void HideBanner()
	{
		if(Banner != null)
		   Banner.Hide();
	}
	
	public void AttachToClose(EventHandler<EventArgs> del)
	{
		if(iAd!=null)
		{
			iAd.AdClosed += del;

			iAd.AdClosed += delegate(System.Object sender, EventArgs e) {
				DetatchFromClose(del);
			};
		}
	}
	
	public void DetatchFromClose(EventHandler<EventArgs> del)
	{
		iAd.AdClosed -= del;
	}

	void Start()
	{
		DontDestroyOnLoad(gameObject);
		instance = this;
		Load();
	}

	public void Show(int rChance)
	{
		Debug.Log("Show interstitial with chance " + rChance);
		if(!PurchaseManager.HasBoughtProduct() && rChance == 0)
		{
			ShowAd();
		}
	}

	public void Hide()
	{
		HideAd();
	}

}
