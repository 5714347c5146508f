using System;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, from scene 0 in a fresh save folder, quietly.
static class Play
{
    public static string Fresh()
    {
        string dir = Path.Combine(Path.GetTempPath(), "gb-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Start(string dir = null)
    {
        Host.Echo = null;
        dir = dir ?? Fresh();
        Game.Start(dir);
        return dir;
    }

    public static bool Logged(string text) { return Host.Transcript.Any(l => l.Contains(text)); }
}
