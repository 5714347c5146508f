/*
 * Exercises ads, purchases and achievements by playing a tutorial level to a three-star win and
 * reading the host transcript. Transcript marks limit each search to lines logged after a step,
 * and NextRoll seeds the random generator so the win screen's ad roll comes out the way a test
 * needs.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

public class AdTests
{
    // A level won with three stars, its win screen played out.
    static int Win()
    {
        int mark = Host.Transcript.Count;
        LevelTests.Fling(-100, -40);
        LevelTests.WaitFor(mark, "Level Complete All Stars");
        Play.Wait(3);
        return mark;
    }

    // The next random roll (the win screen's ad chance) made to come out under 20 or not.
    static void NextRoll(bool ad) { Random.seed = Enumerable.Range(0, 100).First(s => { Random.seed = s; return Random.Range(0, 100) < 20 == ad; }); }

    [Fact]
    public void TheBannerShowsInALevelAndAnInterstitialClosesBeforeTheNextLevelUnlessBought()
    {
        LevelTests.Open(7);
        Assert.True(Play.Logged("ad: banner shown"));
        int mark = Win();
        NextRoll(true);
        Play.ClickGui("NextButton");
        int closed = Host.Transcript.FindIndex(mark, l => l.Contains("ad: interstitial closed"));
        // The interstitial must close after the win, and the banner must be hidden only after that
        // close, because each search starts from the index found before it.
        Assert.True(closed > 0 && Host.Transcript.FindIndex(closed, l => l.Contains("ad: banner hidden")) > 0);
        Assert.Equal(11, Application.loadedLevel);

        AndroidPurchases.CompletePurchaseForTest("com.drabelia.gravitybadgers.buyall");
        mark = Host.Transcript.Count;
        AdvertCenter.instance.ShowBanner();
        AdvertCenter.instance.Show(0);
        Play.Click(512, 300); Play.Click(512, 300);
        Win();
        NextRoll(true);
        Play.ClickGui("NextButton");
        // After the buy-all purchase no ad shows, even though ShowBanner and Show were called
        // directly.
        Assert.False(LevelTests.Since(mark, "ad: interstitial shown") || LevelTests.Since(mark, "ad: banner shown"));
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void GbAdMobCallsBackAtOnceWithoutAnAdAndAfterClosingOne()
    {
        Play.Start();
        Game.Frame();
        int calls = 0;
        GB_AdMob.ShowAd((s, e) => calls++);
        Assert.Equal(1, calls);
        Assert.True(Play.Logged("iad is null"));
        // The wait gives an ad time to load, so the next call shows it, and by the time ShowAd
        // returns the ad has closed and called back.
        Play.Wait(1.2f);
        GB_AdMob.ShowAd((s, e) => calls++);
        Assert.Equal(2, calls);
        Assert.True(Play.Logged("ad: interstitial shown") && !GB_AdMob.Open);
    }

    [Fact]
    public void AFirstTutorialWinSendsAnalyticsAndAchievementsAndSignInLeavesThePlayerSignedOut()
    {
        LevelTests.Open(7);
        Win();
        NextRoll(false);
        Play.ClickGui("NextButton");
        AchivementsHandler achievements = AchivementsHandler.instance;
        Assert.Equal(1, achievements.Steps["Welcome to the Gravity Badgers"]);
        Assert.Equal(3, achievements.Steps["Gravity Badger Captain"]);
        Assert.Contains("Badger of Honour", achievements.Unlocked);
        Assert.Contains(GA.Events, e => e.Name == "LevelComplete:Stage:Score" && e.Value == 3);
        Assert.True(Play.Logged("analytics: LevelComplete:Stage:Score = 3"));

        State.LoadMainMenu(false, MainMenuGUI.GUIStateOptions.Start);
        Play.Wait(0.5f);
        Play.ClickGui("SigninButton");
        Assert.True(Play.Logged("achievements: sign-in requested") && !achievements.SignedIn());
        Assert.Contains(GUI.Controls, c => c.style == "SigninButton");
        MainMenuGUI.SetGUIState(MainMenuGUI.GUIStateOptions.Options);
        Play.Wait(1);
        Play.ClickObject("Main Camera/OptionsCamera/AchivementsButton");
        Assert.True(Play.Logged("achievements: achievements screen requested"));
    }
}
