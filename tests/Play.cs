using System;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, from scene 0 in a fresh save folder, quietly, and plays it as a player would.
static class Play
{
    /// <summary>
    /// Each run gets its own unique temp folder, so no saved state carries over.
    /// </summary>
    public static string Fresh()
    {
        string dir = Path.Combine(Path.GetTempPath(), "gb-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // A new run: the game's statics as a new process has them, then scene 0.
    public static string Start(string dir = null, string prefs = null)
    {
        Host.Echo = null;
        dir = dir ?? Fresh();
        if (prefs != null) File.WriteAllText(Path.Combine(dir, "PlayerPrefs.txt"), prefs);
        // Statics outlive a run inside the test process, so they are reset here as a new process
        // would have them. That is also why tests never run in parallel.
        MainMenuGUI.GUIState = MainMenuGUI.GUIStateOptions.Start;
        MainMenuGUI.CurrentLevelGroup = 1;
        State.TotalLevelsCompleted = 0;
        State.isRestart = State.isPaused = State.CutScenePlaying = false;
        State.LastPlayerPositions.Clear();
        AndroidPurchases.ResetForTest();
        // This private flag is reset so billing initialises again on the next run.
        typeof(PurchaseManager).GetField("HasInitialised", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        Game.Start(dir);
        return dir;
    }

    // Through the intro to the main menu's start screen.
    public static string ToMenu(string dir = null, string prefs = null)
    {
        dir = Start(dir, prefs);
        // The intro is over by 11 s of game time.
        Game.Until(11f);
        return dir;
    }

    public static void Wait(float seconds) { Game.Until(Time.time + seconds); }
    public static bool Logged(string text) { return Host.Transcript.Any(l => l.Contains(text)); }

    /// <summary>
    /// Invariant formatting keeps a decimal point in the command whatever the culture.
    /// </summary>
    public static void Click(float x, float y) { Game.Do(FormattableString.Invariant($"click {x} {y}")); Wait(0.1f); }
    public static void Key(string name) { Game.Do("key " + name); Wait(0.05f); }
    public static GUI.Control Gui(string style, int nth = 0) { return GUI.Controls.Where(c => c.style == style).ElementAt(nth); }
    public static void ClickGui(string style, int nth = 0) { Rect r = Gui(style, nth).rect; Click(r.center.x, r.center.y); }

    // A click on an object where the camera that shows it draws it.
    public static void ClickObject(string path)
    {
        GameObject g = GameObject.Find(path);
        // The deepest camera whose culling mask includes the object's layer is the one that draws
        // it on top.
        Camera cam = Camera.allCameras.OrderByDescending(c => c.depth).First(c => (c.cullingMask & 1 << g.layer) != 0);
        Vector3 p = cam.WorldToScreenPoint(g.transform.position);
        // Screen points count y from the bottom, while clicks count from the top.
        Click(p.x, Screen.height - p.y);
    }

    public static string SavedLevels(string dir) { return File.ReadAllText(Path.Combine(dir, "Levels.xml")); }
    public static void SetScore(string dir, int chapter, int index, int score)
    {
        var xml = new System.Xml.XmlDocument();
        xml.Load(Path.Combine(dir, "Levels.xml"));
        // The Group elements are taken in document order. In a Level element the score is the
        // second attribute, after name.
        xml.SelectNodes("//Levels/Group")[chapter].ChildNodes[index].Attributes[1].Value = score.ToString();
        xml.Save(Path.Combine(dir, "Levels.xml"));
    }
}
