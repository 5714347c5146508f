/*
 * Checks purchasing through the menu and through PurchaseManager. Billing requests and warnings
 * are read from the host transcript. Completed purchases are injected with
 * AndroidPurchases.CompletePurchaseForTest, so their effect on skips, chapter locks, ads, shop
 * items and achievements can be checked. Each run starts through Play, which first resets the
 * billing statics.
 */
using System.Linq;
using MenuGUIObjects;
using UnityEngine;
using Xunit;
using GUIState = MainMenuGUI.GUIStateOptions;

public class PurchaseTests
{
    const string Skip5 = "com.drabelia.com.gravtiybadgers.skip", All = "com.drabelia.gravitybadgers.buyall";

    [Fact]
    public void BillingLoadsOnlyAfterThePingAndACompletedSkip5AddsFiveSkips()
    {
        Play.ToMenu(null, "SkipsLeft=1\n");
        // Billing must load only after the ping is answered, so the ping's line must come first.
        int ping = Host.Transcript.FindIndex(l => l.Contains("ping: 127.0.0.1 answered"));
        Assert.True(ping >= 0 && ping < Host.Transcript.FindIndex(l => l.Contains("billing: loaded")));
        Assert.True(Play.Logged("billing: restore requested"));
        // A completed Skip5 purchase raises 1 skip to 6; a similar ID that is not its SKU adds
        // nothing.
        AndroidPurchases.CompletePurchaseForTest(Skip5);
        Assert.Equal(6, State.SkipsLeft);
        AndroidPurchases.CompletePurchaseForTest("com.drabelia.gravitybadgers.skip");
        Assert.Equal(6, State.SkipsLeft);
    }

    [Fact]
    public void BuyButtonsAskBillingForTheirSkuWithAnalyticsAndGrantNothing()
    {
        Play.ToMenu();
        Play.ClickObject("Main Camera/StartCamera/Buttons/ShopButton");
        Assert.True(Play.Logged("billing: purchase requested " + Skip5));
        Play.ClickObject("Main Camera/StartCamera/Buttons/MediaButton");
        Play.Wait(0.6f);
        // Buying from the shop also records a purchase-start event and a total-score event in
        // analytics.
        Play.ClickObject("ShopItem_Chapters 2 & 3");
        Assert.True(Play.Logged("billing: purchase requested com.drabelia.gravitybadgers.chpt23"));
        Assert.Contains(GA.Events, e => e.Name == "ItemPurchaseStart: Shop: Chapters 2 & 3");
        Assert.Contains(GA.Events, e => e.Name == "ItemPurchase:TotalScore");
        MainMenuGUI.CurrentLevelGroup = 6;
        MainMenuGUI.SetGUIState(GUIState.Groups);
        Play.Wait(0.5f);
        // The sixth buy-lock button asks for the buy-all SKU, but the request alone grants
        // nothing.
        Play.ClickGui("BuyLockButton", 5);
        Assert.True(Play.Logged("billing: purchase requested " + All));
        Assert.False(PurchaseManager.HasBoughtProduct());
        Assert.Equal(LevelGroup.LockStates.unpurchased, MainMenuGUI.GetChapterData(6).LockState);
    }

    [Fact]
    public void UnknownIdsHaveNoSkuAndAnyBoughtIdCounts()
    {
        Play.ToMenu();
        // A name with no SKU logs a warning and still sends a request with an empty SKU.
        PurchaseManager.BuyProduct("Golden Badger");
        Assert.True(Play.Logged("warning: SKU for Golden Badger not found in IdMap dictionary."));
        Assert.EndsWith("billing: purchase requested ", Host.Transcript.Last(l => l.Contains("billing:")));
        Assert.False(PurchaseManager.HasBoughtProduct("Golden Badger"));
        Assert.False(PurchaseManager.HasBoughtProduct(new[] { "Skip", "Skip5" }));
        // The array overload is true once any listed product is bought.
        AndroidPurchases.CompletePurchaseForTest("com.drabelia.gravitybadgers.chpt45");
        Assert.True(PurchaseManager.HasBoughtProduct(new[] { "Chapters 2 & 3", "Chapters 4 & 5" }));
        Assert.True(PurchaseManager.ProductIsAvailable("All"));
        Assert.False(PurchaseManager.ProductIsAvailable("Golden Badger"));
        Play.ClickObject("Main Camera/StartCamera/Buttons/MediaButton");
        Play.Wait(0.6f);
        Play.ClickGui("RightArrow");
        // A bought item is drawn dark grey, and clicking it sends no new request.
        Assert.Equal(new Color(.25f, .25f, .25f), GameObject.Find("ShopItem_Chapters 4 & 5").renderer.sharedMaterial.color);
        Play.ClickObject("ShopItem_Chapters 4 & 5");
        Assert.False(Play.Logged("purchase requested com.drabelia.gravitybadgers.chpt45"));
    }

    [Fact]
    public void ABoughtGameShowsNoAdsAndUnlocksTheBuyChapter()
    {
        string dir = Play.Start();
        // The purchase completes before the intro ends, so neither ad type loads.
        AndroidPurchases.CompletePurchaseForTest(All);
        Game.Until(11);
        Assert.False(Play.Logged("ad: banner unexpected_platform loaded"));
        Assert.False(Play.Logged("ad: interstitial unexpected_platform loaded"));
        MainMenuGUI.CurrentLevelGroup = 6;
        MainMenuGUI.SetGUIState(GUIState.Groups);
        Play.Wait(0.1f);
        Assert.Equal(LevelGroup.LockStates.unlocked, MainMenuGUI.GetChapterData(6).LockState);
        Assert.Contains("locked=\"False\" levels=\"5\"", Play.SavedLevels(dir));
        Assert.Equal(1, AchivementsHandler.instance.Steps["Committed to the fight"]);
    }
}
