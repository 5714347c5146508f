/*
 * Tests the intro from a fresh start. The locale set through LANG picks the language, which is
 * stored in PlayerPrefs as 2, unless a saved Language preference already exists.
 */
using System;
using UnityEngine;
using Xunit;

public class IntroTests
{
    [Fact]
    public void ImagesShowInTurnThenTheMenuLoadsInTheSystemLanguage()
    {
        Environment.SetEnvironmentVariable("LANG", "de_DE.UTF-8");
        Play.Start();
        Game.Until(0.2f);
        GUITexture screen = GameObject.Find("IntroVideo").guiTexture;
        Assert.Equal("Intro_Studio", screen.texture.name);
        // At 0.2 s the studio image is still fading in. By 4.5 s the publisher image is fully
        // opaque, and by 10.5 s scene 1 has loaded.
        Assert.True(screen.color.a < 1);
        Game.Until(4.5f);
        Assert.Equal("Intro_Publisher", screen.texture.name);
        Assert.Equal(1f, screen.color.a);
        Assert.Equal(SystemLanguage.German, State.CurrentLanguage.systemLanguage);
        Assert.Equal(2, PlayerPrefs.GetInt("Language", -1));
        Game.Until(10.5f);
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void ASavedLanguageIsKeptOverTheSystemOne()
    {
        Environment.SetEnvironmentVariable("LANG", "de_DE.UTF-8");
        string dir = Play.Fresh();
        System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "PlayerPrefs.txt"), "Language=1\n");
        Play.Start(dir);
        Game.Until(0.1f);
        Assert.Equal(SystemLanguage.French, State.CurrentLanguage.systemLanguage);
    }
}
