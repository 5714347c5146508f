/*
 * Tests the comic that plays before the tutorial's first level. OpenComic goes from the menu's
 * levels screen through the first level button into build index 2 and returns the page texture.
 * One test samples the page's colour and inset over about thirteen seconds; the other skips the
 * comic.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using GUIState = MainMenuGUI.GUIStateOptions;

public class ComicTests
{
    static GUITexture OpenComic()
    {
        Play.ToMenu();
        MainMenuGUI.CurrentLevelGroup = 0;
        MainMenuGUI.SetGUIState(GUIState.Levels);
        Play.Wait(0.1f);
        Play.ClickGui("LevelButton");
        Assert.Equal(2, Application.loadedLevel);
        return GameObject.Find("Comic0").guiTexture;
    }

    [Fact]
    public void TheChaptersPanelsPanWithFadesAndMusicThenItsFirstLevelLoads()
    {
        GUITexture page = OpenComic();
        Assert.Null(GameObject.Find("Comic1"));
        Assert.True(Play.Logged("sound: GB_Audio_Music_Comic1"));
        Play.Wait(0.5f);
        // Red is sampled twice, a second apart; a higher second value shows the page fading in.
        float fading = page.color.r;
        Play.Wait(1);
        Assert.True(fading < page.color.r);
        Rect first = page.pixelInset;
        Play.Wait(1.2f);
        Assert.True(page.pixelInset.x > first.x);
        Play.Wait(3.5f);
        Assert.Equal(0, page.pixelInset.y, 0);
        Play.Wait(6);
        Assert.Equal(MainMenuGUI.GetLevelData(0, 0).LevelNumber, Application.loadedLevel);
    }

    [Fact]
    public void TheSkipButtonLoadsTheFirstLevel()
    {
        OpenComic();
        Play.Wait(1);
        Play.ClickGui("SkipButton");
        Assert.Equal(3, Application.loadedLevel);
    }
}
