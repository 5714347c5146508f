/*
 * Plays the boss levels and the animated helpers through the game loop. Open writes an edited copy
 * of Levels.xml into a fresh save, starts from the menu and clicks the boss level. Fling makes the
 * drag, Until steps frames until a condition holds, and TapThrough clicks through cutscenes. Each
 * test chains these steps and checks health, the health bar, transcript lines and scene objects at
 * every stage. AnimationTests reuses Open and Until in the last boss's scene and in the menu, then
 * checks how a sprite sheet is sliced into frames over time.
 */
using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Xml;
using UnityEngine;
using Xunit;
using GUIState = MainMenuGUI.GUIStateOptions;

// The boss scenes as the example builds them, opened from the levels screen of a save where the chapter is open and its other levels scored:
// the drag from the badger at 219,342 to 119,302 swings it round the planet past the boss (its shots hit on the way) to where the vortex comes in.
public class BossTests
{
    /// <summary>
    /// Unlocks every group up to the chapter. Since &amp;&amp; binds tighter than ||, a level is
    /// scored 3 if it is not a boss level, or if it is a boss of an earlier chapter when
    /// bossesBefore is set. For example, Open(5, true) scores every level in groups 0 to 4, bosses
    /// included, but only the non-boss levels of group 5.
    /// </summary>
    public static void Open(int chapter, bool bossesBefore = false)
    {
        string dir = Play.Fresh();
        var xml = new XmlDocument();
        xml.Load(Path.Combine(Resources.Root, "Levels.xml"));
        XmlNodeList groups = xml.SelectNodes("//Levels/Group");
        for (int g = 0; g <= chapter; g++)
        {
            groups[g].Attributes["locked"].Value = "False";
            foreach (XmlNode l in groups[g].ChildNodes) if (l.Attributes["boss"].Value == "0" || g < chapter && bossesBefore) l.Attributes["score"].Value = "3";
        }
        xml.Save(Path.Combine(dir, "Levels.xml"));
        Play.ToMenu(dir);
        MainMenuGUI.CurrentLevelGroup = chapter;
        MainMenuGUI.SetGUIState(GUIState.Levels);
        Play.Wait(0.1f);
        // Level 24 is the chapter's boss; the last test reads its score back with GetLevelData(5,
        // 24).
        Play.ClickGui("LevelLabel", 24);
    }

    public static void Fling()
    {
        Game.Do("down 219 342"); Play.Wait(0.1f);
        Game.Do("move 119 302"); Play.Wait(0.1f);
        // The closing frame lets the release take effect before the caller checks anything.
        Game.Do("up 119 302"); Game.Frame();
    }

    /// <summary>
    /// Time.time is game time, so the deadline counts frames' worth of simulated seconds rather
    /// than wall time. A condition still false at the deadline fails the assertion instead of
    /// looping forever.
    /// </summary>
    public static void Until(Func<bool> done, float seconds = 10)
    {
        for (float end = Time.time + seconds; !done() && Time.time < end;) Game.Frame();
        Assert.True(done());
    }

    /// <summary>
    /// Makes at most 20 clicks half a second apart, about 10 game seconds. It does not assert that
    /// the cutscene ended.
    /// </summary>
    public static void TapThrough() { for (int i = 0; i < 20 && State.CutScenePlaying; i++) { Play.Click(512, 300); Play.Wait(0.5f); } }

    static BossController Boss { get { return BossController.instance; } }

    [Fact]
    public void TheBossFiresAtTheFlyingBadgerWhoseShotsLowerTheBarAndItsDeathCutsceneBringsInTheVortexForTheWin()
    {
        Open(1);
        Assert.Equal(36, Application.loadedLevel);
        Assert.True(Play.Logged("sound: GB_Audio_Sound Effects_Versus") && Play.Logged("music: GB_Audio_Music_Boss Battle 01"));
        Play.Wait(0.6f);
        // The versus overlay shows the boss's head texture in the player head slot.
        Assert.True(GameObject.Find("Score/VsOverlay/Vs") != null && GameObject.Find("Score/VsOverlay/PlayerHead").renderer.material.mainTexture.name == "BossHead_TB");
        Transform bar = GameObject.Find("Score").transform.Find("BossHealth");
        Assert.False(bar.gameObject.activeSelf);
        TapThrough();
        Assert.True(bar.gameObject.activeSelf);
        // The bar stays hidden until the intro cutscene is tapped through, then starts at full
        // scale 1.29.
        Assert.Equal(1.29f, bar.localScale.x, 2);
        Fling();
        Until(() => Boss.GetHealth() < Boss.MaxHealth);
        Assert.True(bar.localScale.x < 1.29f && Play.Logged("Lazer Impact") && !PlayerController.instance.Stationary);
        Assert.NotNull(GameObject.Find("BossHitParticle(Clone)"));
        Until(() => State.CutScenePlaying);
        Assert.True(Play.Logged("sound: GB_Audio_Sound Effects_Boss Fire"));
        Assert.Equal(0, Boss.GetHealth());
        Assert.Empty(GameObject.FindGameObjectsWithTag("PlayerProjectile"));
        TapThrough();
        Assert.Null(GameObject.Find("BossHitParticle(Clone)"));
        // After the death cutscene the boss has faded out and sunk below y -15, the finish has
        // moved to (9, 3, 0), and the badger is back at x -7, to 0 decimal places.
        Assert.True(Boss.renderer.material.color.a < .1f && Boss.transform.position.y < -15);
        Assert.Equal(new Vector3(9, 3, 0), GameObject.FindGameObjectWithTag("Finish").transform.position);
        Assert.Equal(-7, PlayerController.instance.transform.position.x, 0);
        Fling();
        Until(() => PlayerController.instance.HasWon());
        Assert.Equal(3, ScoreController.instance.Score);
        Assert.True(Play.Logged("Boss Complete"));
        Until(() => GameObject.Find("StarGetParticle(Clone)") != null);
        Assert.Contains(GUI.Controls, c => c.image == "CharacterUnlocked");
    }

    [Fact]
    public void EachSegmentFallsOnceTheDamagePassesItsHealthThenTheApertureOpensAndTheCageOpensToItsTwoSwitches()
    {
        Open(2);
        var boss = (SegmentedBossController)Boss;
        Vector2[] closed = boss.Aperture.GetComponent<MeshFilter>().sharedMesh.uv;
        Fling();
        for (int i = 0; i < 300 && !State.CutScenePlaying; i++)
        {
            Game.Frame();
            // Checked on every frame: a segment is alive exactly while the damage taken is at most
            // its Health. With MaxHealth 12 and a segment Health of 4, health 7 means 5 damage, so
            // that segment must have fallen.
            foreach (BossSegment s in boss.Segments) Assert.Equal(boss.MaxHealth - boss.GetHealth() <= s.Health, s.isAlive);
            // The aperture stays still, with its closed UVs, for as long as any segment is alive.
            Assert.Equal(boss.Segments.Any(s => s.isAlive), !boss.Aperture.isPlaying && boss.Aperture.GetComponent<MeshFilter>().sharedMesh.uv.SequenceEqual(closed));
        }
        Assert.Equal(0, boss.GetHealth());
        Play.Wait(1.5f);
        // Once opened, the aperture's UVs lie within 1, and every segment has lost its Armour
        // child.
        Assert.All(boss.Aperture.GetComponent<MeshFilter>().sharedMesh.uv, v => Assert.True(v.x <= 1 && v.y <= 1));
        Assert.All(boss.Segments, s => Assert.Equal(0, s.transform.Cast<Transform>().Count(c => c.name == "Armour")));

        Open(4);
        Fling();
        // Shots are in flight before the shield drops, yet health stays full until "Sheild Shut
        // Down" is logged and the shield's collider is off.
        Until(() => GameObject.FindGameObjectsWithTag("PlayerProjectile").Length > 1);
        Assert.Equal(Boss.MaxHealth, Boss.GetHealth());
        Until(() => Play.Logged("Sheild Shut Down"));
        Assert.Equal(Boss.MaxHealth, Boss.GetHealth());
        Assert.False(GameObject.Find("Shield").collider.enabled);
        Until(() => Boss.GetHealth() < Boss.MaxHealth);
        // Both cage pieces go once the boss is hurt, but the switch under the shield stays.
        Until(() => GameObject.Find("Shield/CagePiece_01") == null && GameObject.Find("Shield/CagePiece_02") == null);
        Assert.NotNull(GameObject.Find("Shield/Switch"));
    }

    [Fact]
    public void TheScrollBossFollowsTheCameraSpeedsUpWhenHitAndComesBackWithMoreHealthAfterItsFirstDeath()
    {
        Open(3);
        var boss = (BossControllerScroll)Boss;
        Play.Wait(1);
        Assert.InRange(boss.transform.position.x, 8, 12);
        Mesh far = boss.backgroundLayers[0].mesh;
        // The first background layer's UV moving forward shows the backdrop scrolling.
        float u = far.uv[0].x;
        Play.Wait(0.5f);
        Assert.True(far.uv[0].x > u);
        Assert.True(Play.Logged("sound: GB_Audio_Sound Effects_Heart Beat"));
        Fling();
        Until(() => boss.GetHealth() < 12);
        Assert.True(boss.BossSpeed > 2);
        // The cutscene waits for a click, and the camera then pans past x 3 while the worm's flesh
        // fades.
        Until(() => boss.GetComponent<InGameCutscene>().IsBlocked());
        Play.Click(512, 300);
        Until(() => Camera.main.transform.position.x > 3);
        Assert.True(GameObject.Find("WormFlesh").renderer.sharedMaterial.color.a < .5f);
        TapThrough();
        Play.Wait(0.1f);
        // The boss comes back with 14 health instead of the 12 it started with, the camera is
        // reset to x 0, and the finish waits off-screen at y -30 until the second death.
        Assert.Equal(14, boss.MaxHealth);
        Assert.Equal(14, boss.GetHealth());
        Assert.Equal(0, Camera.main.transform.position.x);
        Assert.Equal(-7, PlayerController.instance.transform.position.x, 0);
        Assert.Equal(-30, GameObject.FindGameObjectWithTag("Finish").transform.position.y);
        Fling();
        Until(() => boss.GetHealth() == 0, 20);
        Until(() => GameObject.Find("Head") != null);
        Assert.Equal("BossHead_3", GameObject.Find("Head").renderer.material.mainTexture.name);
        TapThrough();
        Assert.Equal(new Vector3(9, 3, 0), GameObject.FindGameObjectWithTag("Finish").transform.position);
    }

    [Fact]
    public void ABossWinUnlocksItsChaptersCharacterAndTheLastBossLeadsToTheEndScreenAndTheCredits()
    {
        // With the earlier bosses scored, character 4 is unlocked and character 5 is still locked.
        Open(5, true);
        Assert.True(MainMenuGUI.instance.Characters[4].Unlocked);
        Assert.False(MainMenuGUI.instance.Characters[5].Unlocked);
        TapThrough();
        Fling();
        Until(() => State.CutScenePlaying);
        // The first fling ends the boss fight in a cutscene, and the second fling reaches the
        // finish.
        TapThrough();
        Fling();
        Until(() => PlayerController.instance.HasWon());
        Play.Wait(0.1f);
        Assert.Contains(GUI.Controls, c => c.image == "Character_CHUB");
        Assert.Contains(GUI.Controls, c => c.image == "CharacterUnlocked");
        Play.ClickGui("MenuButton");
        Assert.Contains(GUI.Controls, c => c.image == "EndScreenImage");
        Play.Click(512, 300);
        // One click on the end screen returns to level 1 at the credits, with the last character
        // unlocked and its boss level scored 3.
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(GUIState.Credits, MainMenuGUI.GUIState);
        Assert.True(MainMenuGUI.instance.Characters[5].Unlocked && MainMenuGUI.GetLevelData(5, 24).Score == 3);
        MainMenuGUI.SetGUIState(GUIState.CharacterSelect);
        Play.Wait(0.1f);
        Assert.Contains(GUI.Controls, c => c.image == "Name_PUP");
    }
}

// Job 22's helpers in the scenes that hold them (the last boss's lightning and energy, the menu's asteroids, ship and touches), and a GUI sprite sheet.
public class AnimationTests
{
    [Fact]
    public void SharedMaterialFramesEnergyParticlesAndAsteroidsAdvanceTheShipFliesByAgainAndATouchActsOnTheObjectUnderIt()
    {
        BossTests.Open(5);
        // The lightning bolts share one texture and one material, so the frames seen on that
        // material are the animation.
        var bolts = UnityEngine.Object.FindObjectsOfType(typeof(AnimatedMaterial)) as AnimatedMaterial[];
        Assert.Same(bolts[0].texture, bolts[1].texture);
        Material shared = bolts[0].renderer.sharedMaterial;
        var shown = new System.Collections.Generic.HashSet<string>();
        // This loop runs for 1.5 seconds of wall-clock time through the Stopwatch, not game time,
        // so the number of frames stepped depends on the machine. Only the four distinct frame
        // names are asserted.
        for (var watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < 1500;) { Game.Frame(); shown.Add(shared.mainTexture.name); }
        Assert.Equal(4, shown.Count);
        Assert.InRange(Host.Transcript.Count(l => l.Contains("sound: GB_Audio_Sound Effects_Boss Fire")), 1, 3);
        ParticleSystem energy = GameObject.Find("Boss/Energy").particleSystem;
        var particles = new ParticleSystem.Particle[100];
        int n = energy.GetParticles(particles);
        // At least one energy particle must be moving toward the system's own position.
        Assert.Contains(particles.Take(n), p => Vector3.Dot(p.velocity, energy.transform.position - p.position) > 0);

        Play.ToMenu();
        Transform asteroid = GameObject.Find("Asteroid").transform, ship = GameObject.Find("Ship").transform;
        Quaternion turned = asteroid.rotation;
        BossTests.Until(() => !ship.renderer.enabled);
        Assert.NotEqual(turned, asteroid.rotation);
        // The ship hides, then comes back within 65 game seconds and flies past x -5.
        BossTests.Until(() => ship.renderer.enabled, 65);
        BossTests.Until(() => ship.position.x > -5);
        Renderer play = GameObject.Find("Main Camera/StartCamera/Buttons/PlayButton").renderer;
        // A held touch over the play button shows its hover texture. The touch with no coordinates
        // ends it, and the release opens the groups screen.
        Game.Do("touch 512 330"); Play.Wait(0.1f);
        Assert.Equal("PlayButton_Hover", play.material.mainTexture.name);
        Game.Do("touch"); Play.Wait(1.5f);
        Assert.Equal(GUIState.Groups, MainMenuGUI.GUIState);
    }

    [Fact]
    public void AGuiSpriteSheetIsSlicedIntoFramesThatFollowTheClockAndLoop()
    {
        Play.Start();
        var sheet = new Texture2D(8, 4);
        // Pixel i sits at x = i % 8, y = i / 8, so each 2×2 block in column c and row r, counted
        // from y 0, is filled with red (c + 4r) / 8. Multiplying by 8 gives back a frame number
        // from 0 to 7.
        sheet.SetPixels(Enumerable.Range(0, 32).Select(i => new Color((i % 8 / 2 + 4 * (i / 16)) / 8f, 0, 0)).ToArray());
        var sprite = new AnimatedGUISprite { rows = 2, columns = 4, FrameRate = 10, Looping = true, PlayOnAwake = true, TextureSheet = sheet };
        sprite.Init();
        // Each frame is 2×2 (8 / 4 columns by 4 / 2 rows). Its pixel (1, 1) times 8 is the frame
        // number.
        float Frame() { Texture2D t = sprite.Texture(); Assert.Equal(2, t.width); Assert.Equal(2, t.height); return t.GetPixels(1, 1, 1, 1)[0].r * 8; }
        Play.Wait(0.35f);
        // At 10 frames a second, 0.35 s gives frame 3, 0.75 s gives frame 7, and 0.85 s gives
        // frame 8, which loops back to 0.
        Assert.Equal(3, Frame(), 3);
        Play.Wait(0.4f);
        Assert.Equal(7, Frame(), 3);
        Play.Wait(0.1f);
        Assert.Equal(0, Frame(), 3);
        Play.Wait(0.15f);
        Assert.Equal(1, Frame(), 3);
        // Once stopped, the frame holds, whatever the clock does.
        sprite.Stop();
        Play.Wait(0.3f);
        Assert.Equal(1, Frame(), 3);
    }
}
