using UnityEngine;
public static partial class Scenes
{


    static void Boss(int chapter, int index) { }
}
