/*
 * Drives InGameCutscene through real frames and screen taps, checking how speech types out and
 * blocks and when each action starts. Both tests advance time with Play.Wait or Game.Frame and
 * poll with BossTests.Until. Their checks on cs.time depend on the clock standing still while a
 * speech is blocked.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using GUIState = MainMenuGUI.GUIStateOptions;

// In-game cutscenes as the example builds them: the tutorial's first level (an NPC speaks, then the badger) and the first boss's intro.
public class CutsceneTests
{
    [Fact]
    public void TheTutorialsSpeechTypesOutInTheLanguageWithItsHeadBlocksUntilATapFlashingTheNextIconWhileTheNpcBobs()
    {
        // The Language=2 preference selects German, so the finished line must end with the German
        // marker text.
        Play.ToMenu(null, "Language=2\n");
        MainMenuGUI.CurrentLevelGroup = 0;
        MainMenuGUI.SetGUIState(GUIState.Levels);
        Play.Wait(0.1f);
        Play.ClickGui("LevelButton"); Play.Wait(1); Play.ClickGui("SkipButton");
        var cs = GameObject.Find("Cutscene").GetComponent<InGameCutscene>();
        Transform npc = GameObject.Find("NPC").transform;
        float low = npc.position.y, high = low;
        // Over 270 frames the NPC's lowest and highest y are tracked; a spread above 0.2 shows it
        // bobbing.
        for (int i = 0; i < 270; i++) { Game.Frame(); low = Mathf.Min(low, npc.position.y); high = Mathf.Max(high, npc.position.y); }
        Assert.True(high - low > .2f);
        TextMesh text = GameObject.Find("TextMesh").GetComponent<TextMesh>();
        string typed = text.text;
        // Sampled partway through typing, the text holds 1 to 10 characters, and the full line
        // must later start with that sample.
        Assert.InRange(typed.Length, 1, 10);
        Assert.Equal("Head_Professor", GameObject.Find("Head").renderer.material.mainTexture.name);
        BossTests.Until(() => cs.IsBlocked());
        Assert.StartsWith(typed, text.text);
        Assert.EndsWith("vortex! (German)", text.text.Replace('\n', ' '));
        Assert.True(text.text.Split('\n').All(l => l.Length <= 25));
        GameObject next = GameObject.Find("NextIcon");
        // While blocked, the clock must stay frozen for half a second as the next icon's alpha
        // changes, which is the flashing.
        float time = cs.time, alpha = next.renderer.material.color.a;
        Play.Wait(0.5f);
        Assert.Equal(time, cs.time);
        Assert.NotEqual(alpha, next.renderer.material.color.a);
        Assert.False(PlayerController.instance.enabled);
        Play.Click(512, 300);
        Assert.Null(GameObject.Find("NextIcon"));
        BossTests.Until(() => GameObject.Find("Head") != null);
        Assert.Equal("SpeechHead_TB", GameObject.Find("Head").renderer.material.mainTexture.name);
        BossTests.TapThrough();
        Assert.True(PlayerController.instance.enabled && PlayerController.instance.IsAtStart() && GameGUIController.instance.gameObject.activeSelf);
        Assert.Null(GameObject.Find("NPC"));
    }

    [Fact]
    public void EachActionStartsAtItsTimeOrItsDelayAfterThePreviousLastsItsMaxTimeAndASpeechHoldsTheClockUntilATap()
    {
        BossTests.Open(1);
        var cs = GameObject.Find("Cutscene").GetComponent<InGameCutscene>();
        Action first = cs.Actions[0].body, second = cs.Actions[1].body, move = cs.Actions[2].body;
        Play.Wait(0.9f);
        Assert.Null(GameObject.Find("Box"));
        Play.Wait(0.2f);
        Assert.NotNull(GameObject.Find("Box"));
        BossTests.Until(() => cs.IsBlocked());
        // The block begins at the first action's time plus its maxTime, checked to one decimal.
        // The tap then starts the second action that action's delay later.
        Assert.Equal(first.time + first.maxTime, cs.time, 1);
        Play.Wait(1);
        Assert.Equal(first.time + first.maxTime, cs.time, 1);
        Play.Click(512, 300);
        Assert.Equal(first.time + first.maxTime + second.delay, second.time, 1);
        Assert.Null(GameObject.Find("Box"));
        BossTests.Until(() => GameObject.Find("Box") != null);
        BossTests.Until(() => cs.IsBlocked());
        Play.Click(512, 300);
        Play.Wait(0.6f);
        // Partway through the move the object is between x 9 and 13. By the end it rests at 8, the
        // cutscene is over and the boss health bar is shown.
        Assert.InRange(move.obj.position.x, 9, 13);
        Play.Wait(0.6f);
        Assert.False(State.CutScenePlaying);
        Assert.Equal(8, move.obj.position.x, 0);
        Assert.True(GameObject.Find("Score/BossHealth").activeSelf);
    }
}
