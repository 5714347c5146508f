/*
 * Plays the tutorial levels end to end through simulated input. Open rewrites a copy of Levels.xml
 * so the chosen level can be reached, then enters it from the menu. Fling, Since and WaitFor
 * supply the drag gestures and transcript polling that the tests are built on. A test may call
 * Open several times and reads results back through State, ScoreController, the GUI controls and
 * the saved levels file.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using GUIState = MainMenuGUI.GUIStateOptions;

// The level scenes as the example builds them, opened from the levels screen: tutorial level n (from 0) shows layout kind n,
// 0 and 7 a planet to swing round into the vortex, 1 two planets, 2 a pipe, 3 portals, 4 switches, 5 barriers, 6 movers.
public class LevelTests
{
    /// <summary>
    /// Read afresh on each use, so it follows the badger of whichever level was loaded last.
    /// </summary>
    static PlayerController Badger { get { return PlayerController.instance; } }

    // The levels before it scored, the menu's levels screen, then the level's icon (the first through the comic's skip button); two taps skip the pan.
    internal static string Open(int index, string prefs = null, bool skipPan = true)
    {
        // The levels file is read from the shipped resources and written into the directory that
        // Play.Fresh returns.
        string dir = Play.Fresh(), xml = File.ReadAllText(Path.Combine(Resources.Root, "Levels.xml"));
        // Level names run one above the index (index 7 saves as name 8). Rewriting names 1 through
        // index therefore marks each tutorial level before this one as scored 3. For index 0 the
        // loop doesn't run.
        for (int i = 1; i <= index; i++) xml = xml.Replace("\"" + i + "\" score=\"-1\" boss=\"0\">Tutorial", "\"" + i + "\" score=\"3\" boss=\"0\">Tutorial");
        File.WriteAllText(Path.Combine(dir, "Levels.xml"), xml);
        Play.ToMenu(dir, prefs);
        MainMenuGUI.CurrentLevelGroup = 0;
        MainMenuGUI.SetGUIState(GUIState.Levels);
        Play.Wait(0.1f);
        Play.ClickGui("LevelButton", index);
        // Index 0 shows the comic first, so its skip button is pressed after a second.
        if (index == 0) { Play.Wait(1); Play.ClickGui("SkipButton"); }
        // Two taps at screen centre cut the opening camera pan short, leaving the camera at (0, 1,
        // -10).
        if (skipPan) { Play.Click(512, 300); Play.Click(512, 300); }
        return dir;
    }

    // Press on the badger (at 219,342 on screen, or where given), drag by (dx, dy) pixels, release.
    internal static void Fling(int dx, int dy, int x = 219, int y = 342)
    {
        Game.Do("down " + x + " " + y); Play.Wait(0.1f);
        Game.Do("move " + (x + dx) + " " + (y + dy)); Play.Wait(0.1f);
        Game.Do("up " + (x + dx) + " " + (y + dy)); Game.Frame();
    }

    /// <summary>
    /// A drag of (-85, 51) that the tests use on level index 1 to lose a life. After the 1.2 s wait
    /// the kill has happened.
    /// </summary>
    static void Crash() { Fling(-85, 51); Play.Wait(1.2f); }
    /// <summary>
    /// Only transcript lines after mark count, so tests take mark from Host.Transcript.Count before
    /// acting, which ignores earlier output.
    /// </summary>
    internal static bool Since(int mark, string text) { return Host.Transcript.Skip(mark).Any(l => l.Contains(text)); }
    /// <summary>
    /// Polls one frame at a time for up to 600 frames and then asserts, so a missing line fails
    /// with its text as the message instead of hanging.
    /// </summary>
    internal static void WaitFor(int mark, string text) { for (int i = 0; i < 600 && !Since(mark, text); i++) Game.Frame(); Assert.True(Since(mark, text), text); }
    static int Stars() { return GUI.Controls.Count(c => c.style == "Star" && c.on); }

    [Fact]
    public void ALevelStartsWithMusicBannerAndCutsceneAndPansFromTheGoalToTheBadgerUnlessTappedTwice()
    {
        Open(0, skipPan: false);
        Assert.True(Play.Logged("music: GB_Audio_Music_Tutorial") && Play.Logged("ad: banner shown"));
        Transform cam = Camera.main.transform;
        // The pan starts at the goal near x 9, passes x -7 after 3.2 s and settles on the badger
        // about 2.5 s later.
        Assert.Equal(9, cam.position.x, 1);
        Assert.True(State.CutScenePlaying && !GameGUIController.instance.gameObject.activeSelf);
        Play.Wait(3.2f);
        Assert.Equal(-7, cam.position.x, 0);
        Play.Wait(2.5f);
        Assert.Equal(new Vector3(0, 1, -10), cam.position);
        Assert.NotNull(GameObject.Find("Box"));
        // Up to eight taps, 0.4 s apart, tap through the tutorial cutscene; the loop stops as soon
        // as it ends.
        for (int i = 0; i < 8 && State.CutScenePlaying; i++) { Play.Click(512, 300); Play.Wait(0.4f); }
        Assert.False(State.CutScenePlaying);
        Assert.Null(GameObject.Find("NPC"));
        Assert.True(GameGUIController.instance.gameObject.activeSelf && Badger.enabled);
        Open(1, skipPan: false);
        Play.Click(512, 300); Play.Click(512, 300);
        Assert.Equal(new Vector3(0, 1, -10), Camera.main.transform.position);
        Assert.False(State.isBeforeStart);
    }

    [Fact]
    public void ADragAimsAndZoomsOutAtTheEdgeAndTheReleaseFlingsTheBadgerOppositeRoundThePlanetUntilPaused()
    {
        Open(6);
        // On level index 6 the badger sits at screen x 135, and dragging 75 pixels left toward the
        // edge widens the orthographic size past 7.3.
        Game.Do("down 135 342"); Play.Wait(0.1f);
        Game.Do("move 60 342"); Play.Wait(0.2f);
        Assert.True(Camera.main.orthographicSize > 7.3f);
        Open(7);
        Transform b = Badger.transform;
        Game.Do("down 219 342"); Play.Wait(0.1f);
        Game.Do("move 119 302"); Play.Wait(0.1f);
        LineRenderer line = b.GetComponent<LineRenderer>();
        // Dragging up and left puts the aim line's end right of and below the badger, opposite the
        // drag, and the release sends the badger that way.
        Assert.True(line.enabled && line.positions[1].x > b.position.x && line.positions[1].y < b.position.y);
        Game.Do("up 119 302"); Play.Wait(0.3f);
        Vector3 v = b.rigidbody.velocity;
        Assert.True(v.x > 5 && v.y < 0 && !line.enabled);
        // A dot product above 0.999 means the badger's up axis lies within about 2.6 degrees of
        // its velocity.
        Assert.True(Vector3.Dot(v.normalized, b.up) > .999f);
        Assert.True(b.Find("Rocket/Flame").particleSystem.isPlaying);
        Play.Wait(0.8f);
        Assert.True(b.rigidbody.velocity.y > 0);
        v = b.rigidbody.velocity;
        Play.ClickGui("PauseButton");
        Vector3 at = b.position;
        Play.Wait(0.6f);
        // While paused the position must not change. After going back, velocity is within 1 of its
        // value before the pause, so motion picks up where it stopped.
        Assert.Equal(at, b.position);
        Play.ClickObject("GUI/PauseCamera/BackButton");
        Play.Wait(0.55f);
        Assert.False(State.isPaused);
        Assert.True((b.rigidbody.velocity - v).magnitude < 1 && b.position != at);
    }

    [Fact]
    public void PortalsSwitchesCubeBarriersAndMoversDoTheirPartAndLeavingTheScreenKills()
    {
        Open(3);
        Fling(-100, 0); Play.Wait(0.7f);
        // On level index 3 a flat fling passes a portal, which plays its sound and lifts the
        // badger above y 3.5.
        Assert.True(Play.Logged("sound: GB_Audio_Sound Effects_Portal") && Badger.transform.position.y > 3.5f);
        Assert.NotNull(GameObject.Find("ZapParticles(Clone)"));
        Open(4);
        Fling(-100, 0); Play.Wait(2.4f);
        // On level index 4 the switch turns the gate to 90 degrees. The rock breaks into exactly
        // three shrapnel pieces, which are later removed, and the level is won.
        Assert.Equal(90, GameObject.Find("Gate").transform.eulerAngles.z, 1);
        Assert.False(GameObject.Find("Rock").renderer.enabled);
        Assert.Equal(3, Host.SceneObjects().Count(g => g.name == "Shrapnel(Clone)"));
        Assert.NotNull(GameObject.FindGameObjectWithTag("PlayerProjectile"));
        Play.Wait(2.5f);
        Assert.Null(GameObject.FindGameObjectWithTag("PlayerProjectile"));
        Assert.True(Badger.HasWon());
        Open(5);
        var cubes = Host.SceneObjects().Where(g => g.name == "Cube").Select(g => g.renderer).ToList();
        // Level index 5 has two cubes, the first a wall carrying three materials; flying into a
        // barrier costs a life.
        Assert.Equal(new[] { "Wall", "Asteroid" }, cubes.Select(r => r.sharedMaterial.name));
        Assert.Equal(3, cubes[0].sharedMaterials.Length);
        Fling(-100, 60); Play.Wait(1);
        Assert.Equal(2, ScoreController.instance.Lives);
        Open(6);
        var movers = Host.SceneObjects().Where(g => g.name == "Asteroid").Select(g => g.transform).ToList();
        var start = movers.Select(t => t.position).ToList();
        movers[1].GetComponent<PathFollowBehaviour>().Reverse = true;
        Fling(0, 100, 135); Play.Wait(2);
        Assert.All(movers, t => Assert.NotEqual(start[movers.IndexOf(t)], t.position));
        Assert.True(Play.Logged("sound: GB_Audio_Sound Effects_Object Collision") && ScoreController.instance.Lives == 2);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PipesPassTheBadgerOnlyWhenEnteredTheRightWay()
    {
        Open(2);
        Transform b = Badger.transform, pipe = GameObject.Find("Pipe").transform;
        // On level index 2 the badger is pressed at (219, 258). Entering from above sends it down
        // along x 0. Moving up from (0, 0.5) it leaves heading left, and falling in at (0.3, 3.6)
        // costs a life.
        Fling(-100, 0, 219, 258); Play.Wait(1.1f);
        Assert.True(Play.Logged("Effects_Pipe"));
        Assert.True(b.rigidbody.velocity.y < -5 && Mathf.Abs(b.position.x) < .1f);
        b.position = new Vector3(0, .5f, 0); b.rigidbody.velocity = new Vector3(0, 8, 0);
        Play.Wait(0.1f);
        Assert.True(b.rigidbody.velocity.x < -5 && b.position.x < -1);
        b.position = new Vector3(.3f, 3.6f, 0); b.rigidbody.velocity = new Vector3(0, -8, 0);
        Play.Wait(0.2f);
        Assert.Equal(2, ScoreController.instance.Lives);
    }

    [Fact]
    public void AKillExplodesTheBadgerAndAfterASecondItRespawnsWithTheGuideOfItsLastFlight()
    {
        Open(1);
        Crash();
        // Right after the kill the explosion plays and the badger is hidden; it is back at its
        // start 0.8 s later.
        Assert.True(Badger.transform.Find("Explosion").particleSystem.isPlaying && !Badger.renderer.enabled);
        Assert.Equal(2, ScoreController.instance.Lives);
        Assert.False(Badger.IsAtStart());
        Play.Wait(0.8f);
        Assert.True(Badger.IsAtStart() && Badger.renderer.enabled);
        Assert.True(GameObject.Find("GuideDescriptionText").guiText.enabled);
        Game.Do("down 219 342"); Play.Wait(0.1f);
        Assert.Contains("Arc", Graphics.Drawn);
        Material dot = Graphics.DrawnMaterials[Graphics.Drawn.IndexOf("Dot")];
        Game.Frame();
        // The Dot material must be the same object on the next frame, not a new one each frame.
        Assert.Same(dot, Graphics.DrawnMaterials[Graphics.Drawn.IndexOf("Dot")]);
    }

    [Fact]
    public void EachKillCostsALifeAndAPointAndTheLastFailsTheLevel()
    {
        Open(1);
        ScoreController score = ScoreController.instance;
        // Score starts at 2, so the first kill shows both counts dropping by one. The third kill
        // leaves 0 and 0 and fails the level with the screen dimmed to 0.7.
        score.Score = 2;
        Badger.Kill();
        Play.Wait(0.9f);
        Assert.Equal(new[] { 2, 1 }, new[] { score.Lives, score.Score });
        Assert.False(Badger.renderer.enabled);
        Play.Wait(0.2f);
        Assert.True(Badger.renderer.enabled);
        Badger.Kill(); Play.Wait(1.2f); Badger.Kill(); Play.Wait(1.2f);
        Assert.Equal(new[] { 0, 0 }, new[] { score.Lives, score.Score });
        Play.Wait(1.2f);
        Assert.True(Badger.IsKilled() && !Badger.renderer.enabled);
        Assert.Equal(.7f, DimScreen.instance.Alpha);
    }

    [Fact]
    public void TheVortexSwallowsTheBadgerThenStarsComeInOneByOneAndNextLoadsTheFollowingLevel()
    {
        string dir = Open(7);
        int mark = Host.Transcript.Count;
        Fling(-100, -40);
        WaitFor(mark, "Vortex Going In");
        Assert.True(GoalController.instance.PlayerEntered);
        WaitFor(mark, "Level Complete All Stars");
        Assert.True(Badger.HasWon());
        Assert.Equal(3, ScoreController.instance.Score);
        Play.Wait(0.7f);
        // Each star appears one frame after its swoosh sound: one star at 0.7 s, two after Orb
        // Swoosh 01, three after Orb Swoosh 02.
        Assert.Equal(1, Stars());
        WaitFor(mark, "Orb Swoosh 01");
        Assert.NotNull(GameObject.Find("StarGetParticle(Clone)"));
        Game.Frame();
        Assert.Equal(2, Stars());
        Assert.False(Since(mark, "Orb Swoosh 02"));
        WaitFor(mark, "Orb Swoosh 02");
        Game.Frame();
        Assert.Equal(3, Stars());
        WaitFor(mark, "Orb Swoosh 03");
        Play.Wait(1);
        Assert.Contains(GUI.Controls, c => c.image == "Complete");
        Play.ClickGui("NextButton");
        // Next from level index 7 loads build index 11, and the save records name 8 with score 3.
        Assert.Equal(11, Application.loadedLevel);
        Assert.Contains("<Level name=\"8\" score=\"3\"", Play.SavedLevels(dir));
    }

    [Fact]
    public void AFailedLevelStampsRestartsOrIsSkippedByTheShipOrAsksToBuySkips()
    {
        string dir = Open(1, "SkipsLeft=1\n");
        int mark = Host.Transcript.Count;
        ScoreController.instance.Lives = 1;
        Crash();
        WaitFor(mark, "Level Failed Stamp Sound");
        Assert.NotNull(GameObject.Find("FailStampParticle(Clone)"));
        Play.ClickGui("ResetButton");
        // Restart reloads build index 4 with the start pan off, so the camera is already on the
        // badger.
        Assert.Equal(4, Application.loadedLevel);
        Assert.False(Object.FindObjectOfType(typeof(StartPan)) is StartPan pan && pan.enabled);
        Assert.Equal(new Vector3(0, 1, -10), Camera.main.transform.position);
        ScoreController.instance.Lives = 1;
        Crash();
        Play.ClickGui("NextButton");
        // Next with one skip left spends the skip and launches the skip ship. After two taps it
        // loads the following level and saves the skipped one with score 0.
        Assert.Equal(0, State.SkipsLeft);
        Assert.NotNull(GameObject.Find("SkipShip(Clone)"));
        WaitFor(mark, "LevelSkip");
        Play.Click(512, 300); Play.Click(512, 300);
        Assert.Equal(5, Application.loadedLevel);
        Assert.Contains("<Level name=\"2\" score=\"0\"", Play.SavedLevels(dir));
        ScoreController.instance.Lives = 1;
        Fling(0, 100, 219, 258); Play.Wait(1.5f);
        // With no skips left, the locked Next button logs a purchase of product Skip5.
        Play.ClickGui("LockedNextButton");
        Assert.True(Play.Logged("BuyProduct: Skip5"));
    }

    [Fact]
    public void TheHudShowsCoresAndLivesAndPauseZoomAndSessionEventsWork()
    {
        Open(7);
        Assert.Equal(0, GUI.Controls.Count(c => c.style == "EnergyCore" && c.on));
        Assert.Contains(GUI.Controls, c => c.image == "LifeCount_3");
        Play.ClickGui("PauseButton"); Play.Wait(0.6f);
        Play.ClickObject("GUI/PauseCamera/RestartButton");
        Assert.True(Play.Logged("LevelRestart") && !State.isPaused);
        Fling(-100, -40); Play.Wait(1.3f);
        Assert.Equal(2, GUI.Controls.Count(c => c.style == "EnergyCore" && c.on));
        // Two touches moving apart, from 200 to 400 pixels, zoom in to size 6. Two moving
        // together, from 100 to 40 pixels, zoom out to size 10.
        foreach (string t in new[] { "400 300 600 300", "300 300 700 300" }) { Game.Do("touch " + t); Play.Wait(0.1f); }
        Assert.Equal(6, Camera.main.orthographicSize);
        foreach (string t in new[] { "450 300 550 300", "480 300 520 300" }) { Game.Do("touch " + t); Play.Wait(0.1f); }
        Assert.Equal(10, Camera.main.orthographicSize);
        Game.Do("touch");
        Game.Do("pause"); Game.Do("resume");
        Assert.True(Play.Logged("GameSessionEnd:PlayTime") && Play.Logged("GameSessionStart:LocalTime"));
        // Escape opens the pause screen and hides the cores; a second escape 0.6 s later closes
        // it. Menu returns to scene 1 on the levels screen.
        Play.Key("escape");
        Assert.True(State.isPaused && GameObject.Find("GUI/PauseCamera") != null);
        Assert.DoesNotContain(GUI.Controls, c => c.style == "EnergyCore");
        Play.Wait(0.6f);
        Play.Key("escape"); Play.Wait(0.6f);
        Assert.False(State.isPaused || GameObject.Find("GUI/PauseCamera") != null);
        Play.Key("escape"); Play.Wait(0.6f);
        Play.ClickObject("GUI/PauseCamera/MenuButton");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(GUIState.Levels, MainMenuGUI.GUIState);
    }

    [Fact]
    public void WinningTheTutorialsLastLevelUnlocksChapterOneAndOpensTheChapters()
    {
        // Level index 8 is the tutorial's last. Winning it and pressing Next opens the groups
        // screen on group 1 and saves chapter 1 as unlocked.
        string dir = Open(8);
        int mark = Host.Transcript.Count;
        Fling(-100, -40);
        WaitFor(mark, "Level Complete All Stars");
        Play.Wait(1);
        Play.ClickGui("NextButton");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(GUIState.Groups, MainMenuGUI.GUIState);
        Assert.Equal(1, MainMenuGUI.CurrentLevelGroup);
        Assert.Contains("<Level name=\"9\" score=\"3\"", Play.SavedLevels(dir));
        Assert.Contains("\"Chapter 1\" title=\"Chapters/Title1\" icon=\"Chapters/Icon1\" locked=\"False\"", Play.SavedLevels(dir));
    }

    [Fact]
    public void TheScoreIsPointsUpToThreeLessThreePlusLivesAndNeverBelowZero()
    {
        Open(7);
        ScoreController score = ScoreController.instance;
        // Four points with one life left: points cap at 3, so the score is 3 - 3 + 1 = 1. Setting
        // -4 reads back as 0.
        for (int i = 0; i < 4; i++) score.SendMessage("GivePoint");
        score.Lives = 1;
        GoalController.instance.SendMessage("OnTriggerEnter", Badger.transform.Find("PlayerCollider").collider);
        Assert.Equal(new[] { 3, 1 }, new[] { score.Points, score.Score });
        score.Score = -4;
        Assert.Equal(0, score.Score);
    }

    [Fact]
    public void OnlyABetterScoreIsSavedAndAddedToTheTotal()
    {
        string dir = Open(1);
        int total = State.TotalScore;
        // Saving 2, then 1, then 3 keeps only the best, 3, and raises the total by 3 rather than
        // by the sum 6.
        foreach (int s in new[] { 2, 1, 3 }) { ScoreController.instance.Score = s; State.SaveLevel(); }
        Assert.Contains("<Level name=\"2\" score=\"3\"", Play.SavedLevels(dir));
        Assert.Equal(total + 3, State.TotalScore);
    }

    [Fact]
    public void NextLoadsTheFollowingLevelUntilTheChaptersEndOrAScoreRequirement()
    {
        Open(1);
        // From level index 1, Next loads build index 5. From level 14 of group 1, Next goes back
        // to scene 1 on the groups screen.
        State.LoadNextLevel(); Game.Frame();
        Assert.Equal(5, Application.loadedLevel);
        MainMenuGUI.CurrentLevelGroup = 1;
        Application.LoadLevel(MainMenuGUI.GetLevelData(1, 14).LevelNumber); Game.Frame();
        State.LoadNextLevel(); Game.Frame();
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(GUIState.Groups, MainMenuGUI.GUIState);
    }

    [Fact]
    public void MusicPlaysPerChapterClipsTakeFreeSourcesAndWithSoundOffNothingPlays()
    {
        Open(7);
        SoundController sound = SoundController.instance;
        Assert.True(sound.MusicTrack.isPlaying && sound.MusicTrack.clip.name == "GB_Audio_Music_Tutorial");
        Fling(-100, -40);
        // The launch sound plays on an AudioSource other than the music track; the music stops
        // once the level completes.
        Assert.Contains(sound.GetComponents<AudioSource>(), a => a != sound.MusicTrack && a.isPlaying && a.clip.name.EndsWith("Jet Pack Launch"));
        WaitFor(0, "Level Complete All Stars");
        Assert.False(sound.MusicTrack.isPlaying);
        // With AudioOn=0, no sound or music line is logged over five seconds of play.
        Open(7, "AudioOn=0\n");
        int mark = Host.Transcript.Count;
        Fling(-100, -40); Play.Wait(5);
        Assert.False(Since(mark, "sound:") || Since(mark, "music:"));
    }
}
