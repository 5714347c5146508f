using UnityEngine;
public static partial class Scenes
{
    static void MainMenu() { }
    static void Comic() { }
    static void Level(int chapter, int index) { }
    static void Boss(int chapter, int index) { }
}
