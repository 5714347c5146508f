// The scenes Unity would load, built in code: the objects, names, tags, prefabs and inspector values the game's scripts look up, with blank placeholder art and silent clips.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Scenes
{
    /// <summary>
    /// One texture and one clip per name: Tex and Clip fill these on first request, so later calls
    /// with that name get the same object and keep the size or length passed first.
    /// </summary>
    static readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
    static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Persistent turns these into 60-second clips, in this order, for SoundController.MusicTracks,
    /// and the looping music source starts on entry 0.
    /// </summary>
    public static readonly string[] Music = {
        "GB_Audio_Music_Frontend Music Loop", "GB_Audio_Music_Frontend Music 02", "GB_Audio_Music_Tutorial", "GB_Audio_Music_In Game 01",
        "GB_Audio_Music_In Game 02", "GB_Audio_Music_In Game 03", "GB_Audio_Music_In Game 04", "GB_Audio_Music_In Game 05",
        "GB_Audio_Music_Boss Battle 01", "GB_Audio_Music_Comic1", "GB_Audio_Music_Comic6" };
    /// <summary>
    /// Effect clips come first in sc.clips, each name prefixed with GB_Audio_Sound Effects_.
    /// </summary>
    public static readonly string[] Effects = {
        "Badger Laser Fire", "Boss Complete", "Button Press", "Jet Pack Launch", "Lazer Impact", "Level Button Press", "Level Complete All Stars",
        "Level Complete", "Level Failed Stamp Sound", "Level Failed", "Object Collision", "Orb Swoosh 01", "Orb Swoosh 02", "Orb Swoosh 03",
        "Panels Close", "Pickup", "Pipe", "Planet Collision", "Portal", "Sheild Shut Down", "Versus", "Vortex Disappear", "Vortex Going In",
        "Boss Fire", "Boss Explosion", "Heart Beat", "Worm Bite" };
    /// <summary>
    /// Voice clips follow the 27 effects in sc.clips in this order, TB at index 27 through YOUNG_TB
    /// at 33, 34 clips in all.
    /// </summary>
    public static readonly string[] CharacterNames = { "TB", "GRANDPA", "SERY", "BRONCO", "CHUB", "PUP", "YOUNG_TB" };

    /// <summary>
    /// Scenes 0 to 2 are fixed, and each child of every Group in the Levels XML becomes the next
    /// scene from 3 on, in document order. Chapters count groups from 0 and level names count from
    /// 1 within a group, so the second level of the first group is scene 4, Chapter0_Level2.
    /// </summary>
    public static void Register()
    {
        badgerMaterial = null; // a new run loads the assets afresh
        Host.RegisterScene(0, "Intro", Intro);
        Host.RegisterScene(1, "MainMenu", MainMenu);
        Host.RegisterScene(2, "Comic", Comic);
        int number = 3, chapter = 0;
        foreach (XmlNode group in BundledLevels().SelectNodes("//Levels/Group"))
        {
            int index = 0;
            foreach (XmlNode level in group.ChildNodes)
            {
                // Copies into locals made fresh each pass, so every lambda keeps its own scene's
                // chapter and index instead of the shared counters' final values.
                int n = number++, c = chapter, i = index++;
                // The third attribute, read by position, picks the builder: any value but "0"
                // makes a boss scene.
                bool boss = level.Attributes[2].Value != "0";
                Host.RegisterScene(n, "Chapter" + c + "_Level" + (i + 1), () => { if (boss) Boss(c, i); else Level(c, i); });
            }
            chapter++;
        }
    }

    static XmlDocument bundled;
    /// <summary>
    /// Parses the Levels text asset under Resources on first use and returns that same document
    /// afterwards.
    /// </summary>
    static XmlDocument BundledLevels()
    {
        if (bundled != null) return bundled;
        bundled = new XmlDocument();
        bundled.LoadXml(((TextAsset)Resources.Load("Levels")).text);
        return bundled;
    }

    // Blank placeholder art, one texture a name.
    public static Texture2D Tex(string name, int width = 64, int height = 64)
    {
        if (!textures.TryGetValue(name, out Texture2D t)) textures[name] = t = new Texture2D(width, height) { name = name };
        return t;
    }

    // A silent clip of the given length.
    public static AudioClip Clip(string name, float length = .5f)
    {
        if (!clips.TryGetValue(name, out AudioClip c)) clips[name] = c = new AudioClip { name = name, length = length };
        return c;
    }

    static GUIStyle Style(string name) { return new GUIStyle(name) { normal = { background = Tex(name) } }; }

    /// <summary>
    /// The parent is set before the position, so the position given is in world space either way.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, Vector3? position = null, params Type[] components)
    {
        var g = new GameObject(name, components);
        if (parent != null) g.transform.parent = parent;
        if (position.HasValue) g.transform.position = position.Value;
        return g;
    }

    // A textured quad: MeshFilter with a plane, MeshRenderer with its own material.
    static GameObject Quad(string name, Transform parent, Vector3 position, float scale, string texture, params Type[] components)
    {
        GameObject g = Obj(name, parent, position, new[] { typeof(MeshFilter), typeof(MeshRenderer) }.Concat(components).ToArray());
        // The plane is 1 by 1 and centred, so scale 2 gives a 2 by 2 quad around position.
        g.GetComponent<MeshFilter>().sharedMesh = MiscMethods.CreatePlane();
        // Each quad gets its own material, while quads naming the same texture share it; a null
        // name leaves mainTexture empty.
        g.renderer.sharedMaterial = new Material((Shader)null) { name = texture, mainTexture = texture != null ? Tex(texture) : null };
        g.transform.localScale = Vector3.one * scale;
        return g;
    }

    static Camera Cam(string name, Vector3 position, float size, string tag = "Untagged", Transform parent = null)
    {
        GameObject g = Obj(name, parent, position, typeof(Camera));
        g.tag = tag;
        Camera c = g.camera;
        c.orthographicSize = size;
        return c;
    }

    static T Add<T>(GameObject g) where T : Component { return g.AddComponent<T>(); }

    // The objects the game keeps across scenes: sound, adverts, ads, achievements.
    static void Persistent()
    {
        GameObject sound = Obj("SoundController");
        AudioSource music = Add<AudioSource>(sound);
        music.loop = true;
        // The same cached clip object as MusicTracks[0], since Clip returns one object per name.
        music.clip = Clip(Music[0], 60);
        for (int i = 0; i < 8; i++) Add<AudioSource>(sound);
        SoundController sc = Add<SoundController>(sound);
        sc.MusicTracks = Music.Select(m => Clip(m, 60)).ToArray();
        sc.clips = Effects.Select(e => Clip("GB_Audio_Sound Effects_" + e)).Concat(CharacterNames.Select(c => Clip("GB_Audio_Voice_" + c))).ToArray();
        Add<AdvertCenter>(Obj("AdvertCenter"));
        Add<GB_AdMob>(Obj("GB_AdMob")).ID = "example-admob-interstitial";
        Add<AchivementsHandler>(Obj("AchivementsHandler"));
    }

    // Scene 0: the intro images, then the main menu.
    static void Intro()
    {
        Persistent();
        // The MainCamera tag is what Camera.main, used by MiscMethods.WorldMousePos, looks for.
        Cam("Main Camera", new Vector3(0, 0, -10), 5, "MainCamera");
        GameObject intro = Obj("IntroVideo", null, new Vector3(.5f, .5f, 0), typeof(GUITexture));
        // Three 1024 by 576 images in order for 3, 3 and 4 seconds, 10 seconds in all, placed at
        // the viewport centre.
        Add<IntroVideo>(intro).images = new[] { ("Intro_Studio", 3f), ("Intro_Publisher", 3f), ("Intro_Title", 4f) }
            .Select(p => new IntroVideo.IntroImage { image = Tex(p.Item1, 1024, 576), length = p.Item2 }).ToArray();
    }
}
