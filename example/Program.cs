// The host's part: starts the game at scene 0 as a player does, feeds the input script, prints the transcript and the screen.
using System;
using System.IO;
using System.Linq;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = null, script = null;
        int width = 1024, height = 600;
        float? seconds = null;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--data": data = args[++i]; break;
                case "--seconds": seconds = float.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture); break;
                case "--screen":
                    string[] size = args[++i].Split('x');
                    width = int.Parse(size[0]); height = int.Parse(size[1]);
                    break;
                default: script = args[i]; break;
            }
        }
        Game.Start(data ?? Path.Combine(Directory.GetCurrentDirectory(), "save"), width, height);
        Game.Run(script == null ? new string[0] : File.ReadAllLines(script), seconds);
        Console.WriteLine("== final screen ==");
        Console.WriteLine(Game.Screen());
        Console.Out.Flush();
        Environment.Exit(0); // the game's AnimatedTexture frame threads never end by themselves
        return 0;
    }
}
