/*
 * Keeps one interstitial ad loaded through the mobile ads SDK. Start keeps the first instance,
 * waits a second and requests an ad; whenever an ad closes it is destroyed and a new one is
 * requested. ShowAd shows a loaded ad and attaches the caller's callback to its close event. If
 * there is no instance or no loaded ad, it calls the callback at once. Open reports whether an ad
 * is on screen and requires an instance to exist.
 */
using UnityEngine;
using System;
using System.Collections;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class GB_AdMob : MonoBehaviour 
{
    static GB_AdMob instance;
    public string ID;
    InterstitialAd IAd;

    EventHandler<EventArgs> _callBack;

    bool open = false;
    public static bool Open
    {
        get
        {
            return instance.open;
        }
    }

    IEnumerator Start()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);

        yield return new WaitForSeconds(1);

        CreateAd();
    }

    void CreateAd()
    {
        IAd = new InterstitialAd(instance.ID);
        IAd.AdClosed += (s, e) =>
        {
            open = false;
            // Detaches the callback passed to ShowAd before this ad is discarded.
            IAd.AdClosed -= _callBack;
            IAd.Destroy();
            CreateAd();
        };
        IAd.AdFailedToLoad += (s, e) => 
        { 
            Debug.Log("Failed");
        };
        IAd.AdLoaded += (s, e) =>
        {
            Debug.Log("Success");
        };
        Debug.Log("Creating ad");
        IAd.LoadAd(new AdRequest.Builder().Build());
    }

    public static void ShowAd(EventHandler<EventArgs> CallBack)
    {
        if(instance == null)
            Debug.Log("ad instancce is null");
        if (instance != null && instance.IAd == null)
            Debug.Log("iad is null");
        if (instance != null && instance.IAd != null && instance.IAd.IsLoaded() == false)
            Debug.Log("ad isnt loaded");
        if (instance != null && instance.IAd != null && instance.IAd.IsLoaded())
        {
            instance.open = true;
            instance._callBack = CallBack;
            instance.IAd.AdClosed += CallBack;
            instance.IAd.Show();
        }
        else
        {
            // The caller's callback runs either when the ad closes or right here, so callers can
            // continue the same way in both cases. Here it gets null for both arguments.
            CallBack(null, null);
        }
    }
}
