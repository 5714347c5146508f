/*
 * Drives the main menu end to end through the Play helpers. Each test starts the game in its own
 * save folder, waits through the intro, then clicks, drags or presses keys, and checks the static
 * menu state, the saved Levels.xml and PlayerPrefs. Progress is changed by editing Levels.xml and
 * then starting again over the same folder, so a test can see how the menu reads scores back.
 * Chapter 0 is the tutorial, chapters 1 to 5 start locked and chapter 6 starts unpurchased.
 */
using System.IO;
using System.Linq;
using MenuGUIObjects;
using UnityEngine;
using Xunit;
using GUIState = MainMenuGUI.GUIStateOptions;

public class MenuTests
{
    static LevelGroup.LockStates Lock(int chapter) { return MainMenuGUI.GetChapterData(chapter).LockState; }

    [Fact]
    public void FirstStartCopiesTheLevelsAndLaterStartsReadTheSavedOnes()
    {
        string dir = Play.ToMenu();
        Assert.Contains("<Group name=\"Tutorial\"", Play.SavedLevels(dir));
        Assert.Equal(LevelGroup.LockStates.unlocked, Lock(0));
        Assert.All(Enumerable.Range(1, 5), c => Assert.Equal(LevelGroup.LockStates.locked, Lock(c)));
        Assert.Equal(LevelGroup.LockStates.unpurchased, Lock(6));
        Assert.False(MainMenuGUI.instance.Characters[1].Unlocked);

        // Scores go into the saved file, not the running game. Tutorial indices 0 to 8 get 2 + 8 ×
        // 3 = 26, and chapter 1's index 24 gets 1, so the restart must report a total of 27.
        for (int i = 0; i < 9; i++) Play.SetScore(dir, 0, i, i == 0 ? 2 : 3);
        Play.SetScore(dir, 1, 24, 1);
        // Restarting over the same folder reads the edited file instead of copying fresh levels.
        Play.ToMenu(dir);
        Assert.Equal(LevelGroup.LockStates.unlocked, Lock(1));
        Assert.Equal(LevelGroup.LockStates.locked, Lock(2));
        Assert.Equal(26, MainMenuGUI.GetChapterData(0).TotalScore);
        Assert.Equal(26 + 1, State.TotalScore);
        Assert.True(MainMenuGUI.instance.Characters[1].Unlocked);
        // Loading scene 1 and running two frames, three times over, must leave chapter 2 locked.
        for (int i = 0; i < 3; i++) { Application.LoadLevel(1); Game.Frame(); Game.Frame(); }
        Assert.Equal(LevelGroup.LockStates.locked, Lock(2));
    }

    [Fact]
    public void LevelDataIsFoundByChapterIndexAndByLevelNumberAndHiddenLevelsDoNotCount()
    {
        string dir = Play.Fresh();
        // Renaming level "9" to an empty name hides it. The file is written before the first
        // start, so the menu reads this copy.
        string xml = File.ReadAllText(Path.Combine(Resources.Root, "Levels.xml"))
            .Replace("<Level name=\"9\" score=\"-1\" boss=\"0\">", "<Level name=\"\" score=\"-1\" boss=\"0\">");
        File.WriteAllText(Path.Combine(dir, "Levels.xml"), xml);
        Play.ToMenu(dir);
        Assert.True(MainMenuGUI.GetLevelData(0, 8).isHidden);
        // 24 is the 8 visible tutorial levels at 3 each; the hidden one adds nothing.
        Assert.Equal(24, MainMenuGUI.GetChapterData(0).MaxScore);
        // Level numbers run on across chapters from 3. Tutorial indices 0 to 8 are 3 to 11, with
        // the hidden level still taking a number, so chapter 1 starts at 12.
        Assert.Equal(3, MainMenuGUI.GetLevelData(0, 0).LevelNumber);
        Assert.Equal(12, MainMenuGUI.GetLevelData(1, 0).LevelNumber);
        // Index -1 stands for a chapter's last level, here index 24, its boss.
        Assert.Equal(MainMenuGUI.GetLevelData(1, 24).LevelNumber, MainMenuGUI.GetLevelData(1, -1).LevelNumber);
        Assert.True(MainMenuGUI.GetLevelData(1, 24).isBoss);
        Assert.Equal("16", MainMenuGUI.GetLevelData(12 + 15).Name);
        Assert.Equal(30, MainMenuGUI.GetLevelData(12 + 15).ScoreRequirement);
        // Chapters 1 to 5 hold 125 levels between them, so level number 3 + 9 + 125 + 4 = 141 is
        // chapter 6's index 4.
        Assert.Equal(MainMenuGUI.GetLevelData(6, 4).LevelNumber, MainMenuGUI.GetLevelData(3 + 9 + 125 + 4).LevelNumber);
    }

    [Fact]
    public void OrbsFlyInPlayOpensChaptersBrowsedByArrowsDotsAndDragAndEscapeStepsBack()
    {
        Play.Start();
        // At 10.3 seconds the start buttons are still moving in; half a second later the play
        // button must have risen more than 3 units.
        Game.Until(10.3f);
        Transform play = GameObject.Find("Main Camera/StartCamera/Buttons/PlayButton").transform;
        float early = play.position.y;
        Play.Wait(0.5f);
        Assert.True(play.position.y > early + 3);
        Play.ClickObject("Main Camera/StartCamera/Buttons/PlayButton");
        Play.Wait(0.6f);
        Assert.Equal(GUIState.Groups, MainMenuGUI.GUIState);
        // Play.Start left the group at 1, so 0 shows that opening the chapters resets it.
        Assert.Equal(0, MainMenuGUI.CurrentLevelGroup);
        // A drag to the right from the first chapter must leave it at 0 and log no error.
        Game.Do("down 300 300");
        Play.Wait(0.3f);
        foreach (int x in new[] { 260, 280, 320 }) { Game.Do("move " + x + " 300"); Game.Frame(); }
        Game.Do("up 320 300");
        Play.Wait(0.3f);
        Assert.Equal(0, MainMenuGUI.CurrentLevelGroup);
        Assert.Empty(Host.Errors);
        Vector3 layer = GameObject.Find("Layer_Stars").transform.position;
        Play.ClickGui("RightArrowButtonStyle");
        Assert.Equal(1, MainMenuGUI.CurrentLevelGroup);
        Play.ClickGui("IndicatorStyle", 3);
        Assert.Equal(3, MainMenuGUI.CurrentLevelGroup);
        Play.Wait(1);
        Assert.True(GameObject.Find("Layer_Stars").transform.position.x < layer.x);
        // A 160-pixel drag to the left advances one chapter, from 3 to 4.
        Game.Do("down 700 300");
        Play.Wait(0.3f);
        foreach (int x in new[] { 660, 620, 580, 540 }) { Game.Do("move " + x + " 300"); Game.Frame(); }
        Game.Do("up 540 300");
        Play.Wait(0.1f);
        Assert.Equal(4, MainMenuGUI.CurrentLevelGroup);
        // The first escape returns to the start screen; only the second asks the host to quit.
        Play.Key("escape");
        Assert.Equal(GUIState.Start, MainMenuGUI.GUIState);
        Assert.False(Host.QuitRequested);
        Play.Key("escape");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void TheTutorialsFirstLevelAloneIsPlayableAndOpensTheComic()
    {
        Play.ToMenu();
        MainMenuGUI.CurrentLevelGroup = 0;
        MainMenuGUI.SetGUIState(GUIState.Groups);
        Play.Wait(0.5f);
        Play.ClickGui("button");
        Assert.Equal(GUIState.Levels, MainMenuGUI.GUIState);
        // Of the tutorial's nine levels, only the first is drawn as playable.
        Assert.Single(GUI.Controls, c => c.style == "LevelButton");
        Assert.Equal(8, GUI.Controls.Count(c => c.style == "LevelLocked"));
        Play.Key("escape");
        Assert.Equal(GUIState.Groups, MainMenuGUI.GUIState);
        Play.ClickGui("button");
        Play.ClickGui("LevelButton");
        // Opening the first tutorial level loads scene 2.
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void OnlyAnUnlockedCharacterIsChosenAndSaved()
    {
        string dir = Play.ToMenu();
        // Here only chapter 2's index 24 is scored, so a click on character 1's spot is expected
        // to keep the character screen open.
        Play.SetScore(dir, 2, 24, 2);
        Play.ToMenu(dir);
        MainMenuGUI.SetGUIState(GUIState.Levels);
        Play.Wait(0.1f);
        Play.ClickGui("CharacterSelectButton");
        Assert.Equal(GUIState.CharacterSelect, MainMenuGUI.GUIState);
        Rect grandpa = MiscMethods.ScreenPercentageToPixels(MainMenuGUI.instance.Characters[1].UnlockedScreenPos, MiscMethods.Axis.y);
        Play.Click(grandpa.center.x, grandpa.center.y);
        Assert.Equal(GUIState.CharacterSelect, MainMenuGUI.GUIState);
        // The first plain button returns to the levels screen with SERY chosen and saved as 2.
        Play.ClickGui("button");
        Assert.Equal(GUIState.Levels, MainMenuGUI.GUIState);
        Assert.Equal(PlayerController.Characters.SERY, State.Character);
        Assert.Equal(2, PlayerPrefs.GetInt("Charcter", -1));
        Assert.Equal("Badger_SERY", MainMenuGUI.instance.Badger.renderer.sharedMaterial.mainTexture.name);
        Assert.True(Play.Logged("sound: GB_Audio_Voice_SERY"));
    }

    [Fact]
    public void OptionsToggleSoundAndGuideRollTheCreditsAndDeleteTheSave()
    {
        string dir = Play.ToMenu();
        // A score of 3 is written so the delete at the end can be seen to clear it.
        Play.SetScore(dir, 0, 0, 3);
        Play.ClickObject("Main Camera/StartCamera/Buttons/OptionsButton");
        Play.Wait(1.2f);
        Assert.Equal(GUIState.Options, MainMenuGUI.GUIState);
        Play.ClickObject("Main Camera/OptionsCamera/SfxButton");
        Assert.False(SoundController.instance.gameObject.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("AudioOn", 1));
        // Only lines logged after this point are checked, so the guide button must play no sound
        // while sound is off.
        int lines = Host.Transcript.Count;
        Play.ClickObject("Main Camera/OptionsCamera/GuideButton");
        Assert.DoesNotContain(Host.Transcript.Skip(lines), l => l.Contains("sound:"));
        Assert.Equal(0, PlayerPrefs.GetInt("ShowPath", 1));
        Play.ClickObject("Main Camera/OptionsCamera/SfxButton");
        Play.ClickObject("Main Camera/OptionsCamera/GuideButton");
        Assert.True(SoundController.instance.gameObject.activeSelf && State.ShowPath);
        Assert.Equal(1, PlayerPrefs.GetInt("ShowPath", 0));

        Play.ClickObject("Main Camera/OptionsCamera/CreditsButton");
        Play.Wait(1);
        Assert.Equal(GUIState.Credits, MainMenuGUI.GUIState);
        Assert.True(Credits.instance.renderer.isVisible);
        // The credits return to the options screen on their own within these 12 seconds.
        Play.Wait(12);
        Assert.Equal(GUIState.Options, MainMenuGUI.GUIState);

        // Deleting rewrites Levels.xml without the score and removes the AudioOn pref, so its
        // default of -1 comes back.
        Play.ClickObject("Main Camera/OptionsCamera/DeleteButton");
        Play.ClickGui("YesButton");
        Assert.Equal("Save Data Deleted!", GUI.Controls.Single(c => c.kind == "label").text);
        Assert.DoesNotContain("score=\"3\"", Play.SavedLevels(dir));
        Assert.Equal(-1, PlayerPrefs.GetInt("AudioOn", -1));
    }

    [Fact]
    public void ALanguageButtonChangesTheChapterSubtitle()
    {
        Play.ToMenu();
        Play.ClickGui("button");
        Assert.Equal(GUIState.LanguageSelect, MainMenuGUI.GUIState);
        Play.Wait(0.6f);
        Play.ClickObject("Main Camera/LanguageCamera/GremanButton");
        Play.Wait(0.6f);
        Assert.Equal(GUIState.Start, MainMenuGUI.GUIState);
        // German is stored as language 2, and the subtitle follows it once the chapter screen is
        // shown.
        Assert.Equal(2, PlayerPrefs.GetInt("Language", -1));
        MainMenuGUI.SetGUIState(GUIState.Groups);
        Assert.Equal("German chapter 0 subtitle", MainMenuGUI.instance.ChapterSubtitle.text);
    }

    [Fact]
    public void ALockedChapterSpendsASkipOrAsksToBuySkips()
    {
        string dir = Play.ToMenu(null, "SkipsLeft=1\n");
        MainMenuGUI.CurrentLevelGroup = 1;
        MainMenuGUI.SetGUIState(GUIState.Groups);
        Play.Wait(0.5f);
        // The first buy-lock button on locked chapter 1 opens a prompt showing the skip count.
        Play.ClickGui("BuyLockButton", 0);
        Assert.Equal(GUIState.UnlockLevel, MainMenuGUI.GUIState);
        Assert.Contains("You have 1 remaining", GUI.Controls.Single(c => c.kind == "label").text);
        // Confirming spends the only skip, unlocks chapter 1, saves it as unlocked and opens its
        // levels.
        Play.ClickGui("YesButton");
        Assert.Equal(GUIState.Levels, MainMenuGUI.GUIState);
        Assert.Equal(LevelGroup.LockStates.unlocked, Lock(1));
        Assert.Contains("<Group name=\"Chapter 1\" title=\"Chapters/Title1\" icon=\"Chapters/Icon1\" locked=\"False\"", Play.SavedLevels(dir));
        Assert.Equal(0, State.SkipsLeft);

        MainMenuGUI.CurrentLevelGroup = 2;
        MainMenuGUI.SetGUIState(GUIState.Groups);
        Play.Wait(0.5f);
        // With no skips left, the same button stays on the chapter screen and asks billing for the
        // Skip5 SKU instead.
        Play.ClickGui("BuyLockButton", 0);
        Assert.Equal(GUIState.Groups, MainMenuGUI.GUIState);
        Assert.True(Play.Logged("billing: purchase requested com.drabelia.com.gravtiybadgers.skip"));
    }

    [Fact]
    public void TheShopBrowsesItsItemsWithWrappedDescriptionsRestoresAndGoesBack()
    {
        Play.ToMenu(null, "Language=2\n");
        Play.ClickObject("Main Camera/StartCamera/Buttons/MediaButton");
        Play.Wait(0.6f);
        Assert.Equal(GUIState.Purhcase, MainMenuGUI.GUIState);
        TextMesh text = GameObject.Find("Shop/DescriptionText").GetComponent<TextMesh>();
        Assert.StartsWith("German: Unlock chapters two", text.text);
        // Descriptions are wrapped into lines of at most 40 characters.
        Assert.All(text.text.Split('\n'), l => Assert.True(l.Length <= 40));
        Play.ClickGui("RightArrow");
        Assert.StartsWith("German: Unlock chapters four", text.text);
        // A 200-pixel drag to the left moves one item on, as the right arrow does.
        Game.Do("down 600 300");
        Play.Wait(0.3f);
        foreach (int x in new[] { 560, 520, 480, 440, 400 }) { Game.Do("move " + x + " 300"); Game.Frame(); }
        Game.Do("up 400 300");
        Play.Wait(0.1f);
        Assert.StartsWith("German: Five level skips", text.text);
        Play.ClickGui("RestoreButton");
        Play.ClickGui("YesButton");
        Assert.True(Play.Logged("billing: restore requested"));
        // Two back presses are needed to reach the start screen from here.
        Play.ClickGui("BackButton");
        Play.ClickGui("BackButton");
        Assert.Equal(GUIState.Start, MainMenuGUI.GUIState);
    }
}
