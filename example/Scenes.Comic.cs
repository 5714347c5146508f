// Scene 2, the comic: a ComicController for each chapter with its page, panels and skip button; only the current chapter's stays active.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void Comic()
    {
        Cam("Main Camera", new Vector3(0, 0, -10), 5, "MainCamera");
        for (int chapter = 0; chapter < 7; chapter++)
        {
            GameObject page = Obj("Comic" + chapter, null, new Vector3(.5f, .5f, 0), typeof(GUITexture));
            page.guiTexture.texture = Tex("Comic_" + chapter, 2048, 1200);
            ComicController comic = Add<ComicController>(page);
            comic.ComicNumber = chapter;
            comic.Speed = 1;
            comic.skipStyle = Style("SkipButton");
            comic.Panels = new List<ComicPanel> {
                new ComicPanel(new Rect(0, 600, 1024, 600), 1.5f), new ComicPanel(new Rect(1024, 600, 1024, 600), 1.5f),
                new ComicPanel(new Rect(0, 0, 1024, 600), 1.5f), new ComicPanel(new Rect(1024, 0, 1024, 600), 1.5f) };
        }
    }
}
