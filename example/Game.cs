// The host's frame loop and input script: runs frames, applies each command at its time, notes saved files, prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Game
{
    /// <summary>
    /// Maps each file's full path in the data folder to its last UTC write time. Start seeds it
    /// with the files already there, so Frame logs only files that are new or changed after that.
    /// </summary>
    static readonly Dictionary<string, DateTime> saved = new Dictionary<string, DateTime>();
    /// <summary>
    /// Set by a click command so the button is let go on the frame after the press, which lets the
    /// game see it held for one frame.
    /// </summary>
    static bool releaseNext;
    /// <summary>
    /// The last pointer position from a command, kept so the release in Frame happens at the same
    /// spot.
    /// </summary>
    static Vector2 mouse;

    /// <summary>
    /// Needs to run before Run, Until or Frame: it sets the screen size and data folder, snapshots
    /// the saved files, registers the scenes and boots scene 0.
    /// </summary>
    public static void Start(string dataFolder, int width = 1024, int height = 600)
    {
        UnityEngine.Screen.width = width;
        UnityEngine.Screen.height = height;
        Application.persistentDataPath = System.IO.Path.GetFullPath(dataFolder);
        // A fixed seed makes every run with the same script give the same random values.
        UnityEngine.Random.seed = 1;
        saved.Clear();
        foreach (string f in Directory.GetFiles(Application.persistentDataPath)) saved[f] = File.GetLastWriteTimeUtc(f);
        Scenes.Register();
        Host.Boot(0);
    }

    // Runs the script's commands, each at its time in seconds from the start; frames go on to the last command (or the given seconds),
    // the game's clock kept to the wall clock as in Unity.
    public static void Run(IEnumerable<string> script, float? seconds = null)
    {
        // Wall time since this call, which is compared with the game time that has passed since
        // from so that frames keep pace with real time.
        var clock = System.Diagnostics.Stopwatch.StartNew();
        float from = Time.time;
        // Trims each line and skips blank lines and lines starting with #. The first token is the
        // time in invariant-culture seconds and the rest is the command, so "1.5 click 100 200"
        // becomes (1.5, "click 100 200"). Commands run in file order, so a line with an earlier
        // time than the one before it runs as soon as that line has run.
        var commands = script.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"))
            .Select(l => l.Split(new[] { ' ' }, 2)).Select(p => (at: float.Parse(p[0], CultureInfo.InvariantCulture), text: p.Length > 1 ? p[1] : "")).ToList();
        // With no seconds and no commands, end is 0, so the loop stops at its first check.
        float end = seconds ?? (commands.Count > 0 ? commands.Max(c => c.at) : 0);
        int next = 0;
        while (!Host.QuitRequested)
        {
            bool ended = false;
            // Every command that is due runs before the next frame. The 1e-4 margin stops float
            // rounding from putting a command one frame late.
            while (next < commands.Count && commands[next].at <= Time.time + 1e-4f)
                ended |= Do(commands[next++].text);
            // Stops when a command has ended the run, or when the end time has been reached and
            // every command has run (&& binds before ||).
            if (ended || Time.time >= end - 1e-4f && next >= commands.Count) break;
            // Milliseconds until the next frame's game time is due on the wall clock. For example,
            // from 0, Time.time 1.0 and FrameTime 0.02 give a target of 1020 ms; with 1005 ms
            // elapsed it sleeps 15. When frames fall behind, it does not sleep.
            int wait = (int)((Time.time + Host.FrameTime - from) * 1000 - clock.ElapsedMilliseconds);
            if (wait > 0) System.Threading.Thread.Sleep(wait);
            Frame();
        }
    }

    // Runs frames until the game's clock reaches the time given.
    public static void Until(float time) { while (Time.time < time - 1e-4f && !Host.QuitRequested) Frame(); }

    public static void Frame()
    {
        Host.Frame();
        // The release comes after Host.Frame, so the press from a click is seen for exactly one
        // frame.
        if (releaseNext) { releaseNext = false; Input.HostSetMouse(mouse.x, mouse.y, false); }
        foreach (string f in Directory.GetFiles(Application.persistentDataPath))
        {
            DateTime t = File.GetLastWriteTimeUtc(f);
            // The time of PlayerPrefs.txt is still recorded so that it is never reported later,
            // but its writes are not logged.
            if (!saved.TryGetValue(f, out DateTime was) || was != t) { saved[f] = t; if (!f.EndsWith("PlayerPrefs.txt")) Host.Log("file saved: " + System.IO.Path.GetFileName(f)); }
        }
    }

    // One input command; true when it ends the run.
    public static bool Do(string command)
    {
        string[] p = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Parses token i as an invariant-culture float, so "0.5" reads the same under every
        // locale.
        float F(int i) { return float.Parse(p[i], CultureInfo.InvariantCulture); }
        switch (p[0])
        {
            case "click": mouse = new Vector2(F(1), F(2)); Input.HostSetMouse(mouse.x, mouse.y, true); releaseNext = true; break;
            case "down": mouse = new Vector2(F(1), F(2)); Input.HostSetMouse(mouse.x, mouse.y, true); break;
            // Keeps the button in whatever state it already has, so a move between down and up
            // drags.
            case "move": mouse = new Vector2(F(1), F(2)); Input.HostSetMouse(mouse.x, mouse.y, Input.GetMouseButton(0)); break;
            case "up": mouse = new Vector2(F(1), F(2)); Input.HostSetMouse(mouse.x, mouse.y, false); break;
            case "key": Input.HostPressKey(p[1]); break;
            // Reads the arguments as x,y pairs, and a trailing odd number is ignored. "touch 10 20
            // 30 40" sets two touches; a bare "touch" sets none.
            case "touch": Input.HostSetTouches(Enumerable.Range(0, (p.Length - 1) / 2).Select(i => new Vector2(F(1 + 2 * i), F(2 + 2 * i))).ToArray()); break;
            case "pause": Host.Log("application paused"); Host.SetPaused(true); break;
            case "resume": Host.Log("application resumed"); Host.SetPaused(false); break;
            case "screen": Console.WriteLine(Screen()); break;
            // Run still runs any other commands due in the same frame before it stops.
            case "end": return true;
            default: Host.Log("unknown command: " + command); break;
        }
        return false;
    }

    // What the screen shows: the GUI controls drawn in the last frame, GUI textures, and each visible object.
    public static string Screen()
    {
        var s = new StringBuilder();
        s.AppendFormat(CultureInfo.InvariantCulture, "-- screen at {0:0.00}s, scene {1} --\n", Time.time, Application.loadedLevel);
        foreach (GUI.Control c in GUI.Controls) s.Append("  gui ").Append(c).Append('\n');
        Camera cam = Camera.main;
        // Only active objects are listed, and each can add several lines: gui texture, particles,
        // line, gui text and then its renderer.
        foreach (GameObject g in Host.SceneObjects().Where(g => g.activeInHierarchy))
        {
            GUITexture gt = g.GetComponent<GUITexture>();
            if (gt != null && gt.enabled)
                s.AppendFormat(CultureInfo.InvariantCulture, "  guitexture {0} image={1} color={2} inset={3}\n", Path(g.transform), gt.texture != null ? gt.texture.name : "none", gt.color, gt.pixelInset);
            ParticleSystem particles = g.GetComponent<ParticleSystem>();
            if (particles != null && particles.isPlaying) s.AppendFormat(CultureInfo.InvariantCulture, "  particles {0} at {1}\n", Path(g.transform), g.transform.position);
            LineRenderer line = g.GetComponent<LineRenderer>();
            if (line != null && line.isVisible) s.AppendFormat(CultureInfo.InvariantCulture, "  line {0} {1}\n", Path(g.transform), string.Join(" ", line.positions));
            GUIText label = g.GetComponent<GUIText>();
            if (label != null && label.enabled) s.AppendFormat("  guitext {0} \"{1}\"\n", Path(g.transform), label.text);
            Renderer r = g.GetComponent<Renderer>();
            // The object line needs a visible renderer, but the lines above it are written whether
            // or not there is one.
            if (r == null || !r.isVisible) continue;
            Texture tex = r.sharedMaterial != null ? r.sharedMaterial.mainTexture : null;
            TextMesh text = g.GetComponent<TextMesh>();
            Vector2[] uv = g.GetComponent<MeshFilter>()?.sharedMesh?.uv;
            // Picks the deepest camera whose culling mask has the object's layer bit. For example,
            // layer 10 needs bit 1 << 10. Falls back to the main camera.
            Camera seer = Camera.allCameras.OrderByDescending(c => c.depth).FirstOrDefault(c => (c.cullingMask & 1 << g.layer) != 0) ?? cam;
            Vector3 sp = seer != null ? seer.WorldToScreenPoint(g.transform.position) : Vector3.zero;
            // The y value is flipped so that 0 is the top of the screen, so with height 600 a
            // point at 100 prints as 500. Scale appears only when x and y differ, and uv only when
            // the first uv is not zero.
            s.AppendFormat(CultureInfo.InvariantCulture, "  object {0}{1}{2} at {3} screen ({4:0},{5:0}){6}{7}\n", Path(g.transform),
                tex != null ? " image=" + tex.name : "", text != null && text.text.Length > 0 ? " text=\"" + text.text.Replace("\n", "\\n") + "\"" : "",
                g.transform.position, sp.x, UnityEngine.Screen.height - sp.y, g.transform.localScale.x != g.transform.localScale.y ? " scale " + g.transform.localScale : "",
                uv != null && uv.Length > 0 && uv[0] != Vector2.zero ? " uv " + uv[0] : "");
        }
        // Each distinct drawn mesh is listed once with the number of times it was drawn.
        foreach (var m in Graphics.Drawn.GroupBy(n => n)) s.AppendFormat("  mesh {0} x{1}\n", m.Key, m.Count());
        return s.ToString().TrimEnd();
    }

    /// <summary>
    /// Builds the path from the root down, for example "Main Camera/DimScreen".
    /// </summary>
    static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
}
