using UnityEngine;
public static partial class Scenes
{


    static void Level(int chapter, int index) { }
    static void Boss(int chapter, int index) { }
}
