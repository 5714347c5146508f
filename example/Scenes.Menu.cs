// Scene 1, the main menu: MainMenuGUI and its inspector values, the orbs under the camera of their state, credits, shop, parallax layers, asteroids and the passing ship.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The index order is used by PerLanguage and by the language orbs, which place the first five
    /// entries on the top row.
    /// </summary>
    public static readonly string[] Languages = { "English", "French", "Greman", "Spanish", "Italian", "Portuguese", "Russian", "Chinese", "Korean", "Japanese" };

    /// <summary>
    /// With i = 0 this gives "Delete all save data? (English)". A count above the number of
    /// languages would index past the array.
    /// </summary>
    static string[] PerLanguage(string text, int count = 10) { return Enumerable.Range(0, count).Select(i => text + " (" + Languages[i] + ")").ToArray(); }
    /// <summary>
    /// Seven entries, one per chapter group, the same count as NumberOfGroups.
    /// </summary>
    static string[] Subtitles(string language) { return Enumerable.Range(0, 7).Select(i => language + " chapter " + i + " subtitle").ToArray(); }

    static AnimatedTexture EnergyCoreFrames()
    {
        return new AnimatedTexture { Frames = Enumerable.Range(0, 4).Select(i => Tex("EnergyCore_" + i)).ToArray(), FPS = 8, Looping = true, PlayOnStart = true };
    }

    // An orb: a GameObjectButton (or toggle) that flies in with MoveOptions under the camera of its state.
    static T Orb<T>(string name, Transform camera, Vector3 end, float size, MainMenuGUI.GUIStateOptions state, bool escape = false, bool inGame = false) where T : GameObjectButton
    {
        // The orb is parented to the given transform, which for the start orbs is the Buttons
        // object under StartCamera. MoveOptions sets its final size, so the quad starts at size 1.
        GameObject g = Quad(name, camera, end, 1, name, typeof(SphereCollider), typeof(T), typeof(MoveOptions));
        // This layer is drawn only by the four state cameras, whose masks are 1 << OrbLayer. The
        // main camera leaves it out.
        g.layer = OrbLayer;
        Obj("Trail", g.transform, end, typeof(TrailRenderer)).layer = OrbLayer;
        T button = g.GetComponent<T>();
        button.Normal = Tex(name); button.Hover = Tex(name + "_Hover"); button.Bob = false; button.ToolTipText = name;
        MoveOptions move = g.GetComponent<MoveOptions>();
        // Flies in from below the screen at three times its end x, so an end of (-5,-2,1) starts
        // at (-15,-12,1).
        move.StartPos = new Vector3(end.x * 3, -12, 1); move.EndPos = end; move.EndSize = Vector3.one * size;
        move.StateOption = state; move.escape = escape; move.InGame = inGame;
        return button;
    }

    const int ShopLayer = 9, OrbLayer = 10;
    /// <summary>
    /// Static, so it outlives scene loads, unlike the objects built here.
    /// </summary>
    static Material badgerMaterial; // the menu badger's material asset: as in Unity, a texture set on it stays across scene loads

    static void MainMenu()
    {
        Camera main = Cam("Main Camera", new Vector3(0, 0, -10), 5, "MainCamera");
        Add<FlareLayer>(main.gameObject);
        // Draws everything except the shop and orb layers, which their own cameras draw.
        main.cullingMask = ~(1 << ShopLayer | 1 << OrbLayer);
        Quad("DimScreen", main.transform, new Vector3(0, 0, -9), 40, null, typeof(DimScreen));

        GameObject menu = Obj("MainMenuGUI", null, Vector3.zero, typeof(OnTouch));
        MainMenuGUI gui = Add<MainMenuGUI>(menu);
        gui.LevelsXml = (TextAsset)Resources.Load("Levels");
        gui.NumberOfGroups = 7;
        gui.skin = new GUISkin();
        gui.SmallFont = new Font { name = "SmallFont" }; gui.NormalFont = new Font { name = "NormalFont" }; gui.LargeFont = new Font { name = "LargeFont" };
        gui.ScrollDamping = .1f;
        gui.IconSkin = new MenuGUIObjects.CustomGUISkin.LevelIconSkin { Button = Style("LevelButton"), Label = Style("LevelLabel"), Indicator = Style("LevelStar") };
        gui.IconSkin.Button.focused.background = Tex("LevelLocked");
        gui.IconSkin.Button.onNormal.background = Tex("BossLevel"); gui.IconSkin.Button.onHover.background = Tex("BossLevelAlternate");
        gui.Title = Quad("Title", null, new Vector3(0, 3, 0), 4, "Title").transform;
        gui.Badger = Quad("Badger", null, new Vector3(-6, 0, 0), 2, "Badger_TB").transform;
        // On the first load this keeps the new quad's material. On later loads the stored one
        // replaces it, so a texture set earlier is still shown.
        gui.Badger.renderer.sharedMaterial = badgerMaterial = badgerMaterial ?? gui.Badger.renderer.sharedMaterial;
        gui.Menu = Tex("Menu"); gui.OptionsShutterTop = Tex("OptionsShutterTop"); gui.OptionsShutterBottom = Tex("OptionsShutterBottom");
        gui.EnergyCore = EnergyCoreFrames();
        gui.CharacterMaterial = gui.Badger.renderer.sharedMaterial;
        // Only the first character starts unlocked. Each screen rect steps .13 across, so i = 2
        // sits at x .31.
        gui.Characters = CharacterNames.Select((c, i) => new MainMenuGUI.CharacterSelectData
        {
            CharacterTexture = Tex("Character_" + c), LockedTexture = Tex("Character_" + c + "_Locked"), IngameTexture = Tex("Badger_" + c),
            Name = Tex("Name_" + c), Unlocked = i == 0, character = (PlayerController.Characters)i, Voice = "GB_Audio_Voice_" + c,
            UnlockedScreenPos = new Rect(.05f + .13f * i, .3f, .2f, .35f)
        }).ToArray();
        gui.lockedCharacterTexture = Tex("Character_Locked");
        gui.CharacterSelectTitle = Tex("CharacterSelectTitle");
        // Each public GUIStyle field gets the style named after that field.
        foreach (var f in typeof(MainMenuGUI).GetFields().Where(f => f.FieldType == typeof(GUIStyle))) f.SetValue(gui, Style(f.Name));

        // The four state cameras are children of the main camera, so they move with it.
        gui.StartCamera = Cam("StartCamera", new Vector3(0, 0, -10), 5, "Untagged", main.transform);
        gui.OptionsCamera = Cam("OptionsCamera", new Vector3(0, 0, -10), 5, "Untagged", main.transform);
        gui.MediaCamera = Cam("MediaCamera", new Vector3(0, 0, -10), 5, "Untagged", main.transform);
        gui.LanguageCamera = Cam("LanguageCamera", new Vector3(0, 0, -10), 5, "Untagged", main.transform);
        // Only StartCamera starts active, so only the start orbs show at first.
        foreach (Camera c in new[] { gui.OptionsCamera, gui.MediaCamera, gui.LanguageCamera }) c.gameObject.SetActive(false);
        // Depth 2 draws the orbs over the main camera and the shop camera, which has depth 1.
        foreach (Camera c in new[] { gui.StartCamera, gui.OptionsCamera, gui.MediaCamera, gui.LanguageCamera }) { c.cullingMask = 1 << OrbLayer; c.depth = 2; }

        var S = MainMenuGUI.GUIStateOptions.Start;
        gui.Buttons = Obj("Buttons", gui.StartCamera.transform).transform;
        Orb<GameObjectButton>("PlayButton", gui.Buttons, new Vector3(0, -.5f, 1), 3, MainMenuGUI.GUIStateOptions.Groups);
        Orb<GameObjectButton>("OptionsButton", gui.Buttons, new Vector3(-5, -2, 1), 2, MainMenuGUI.GUIStateOptions.Options);
        Orb<GameObjectButton>("MediaButton", gui.Buttons, new Vector3(5, -2, 1), 2, MainMenuGUI.GUIStateOptions.Purhcase);
        Orb<GameObjectButton>("ShopButton", gui.Buttons, new Vector3(6.5f, 2.5f, 1), 1.5f, S);

        Transform options = gui.OptionsCamera.transform;
        GameObjectToggle sfx = Orb<GameObjectToggle>("SfxButton", options, new Vector3(-6, 2, 1), 1.5f, S);
        // The toggle is tied to the audioOn field and the AudioOn pref, which is on (1) until it
        // is set.
        sfx.Off = Tex("SfxButton_Off"); sfx.StateFieldName = "audioOn"; sfx.PlayerPrefName = "AudioOn"; sfx.PlayerPrefDefaultValue = 1;
        GameObjectToggle guide = Orb<GameObjectToggle>("GuideButton", options, new Vector3(-3, 2, 1), 1.5f, S);
        guide.Off = Tex("GuideButton_Off"); guide.StateFieldName = "ShowPath"; guide.PlayerPrefName = "ShowPath"; guide.PlayerPrefDefaultValue = 1;
        string[] optionOrbs = { "CreditsButton", "DeleteButton", "FacebookButton", "TwitterButton", "MoreAppsButton", "AchivementsButton" };
        // The first two go on the top row at x 0 and 3, and the other four on the bottom row at x
        // -6, -3, 0 and 3.
        for (int i = 0; i < optionOrbs.Length; i++) Orb<GameObjectButton>(optionOrbs[i], options, new Vector3(i < 2 ? i * 3 : (i - 2) * 3 - 6, i < 2 ? 2 : -2, 1), 1.5f, S);
        // Both back buttons are marked as escape, one under options and one under media.
        Orb<GameObjectButton>("BackButton", options, new Vector3(6.5f, -3.5f, 1), 1.2f, S, true);
        Orb<GameObjectButton>("BackButton", gui.MediaCamera.transform, new Vector3(6.5f, -3.5f, 1), 1.2f, S, true);
        for (int i = 0; i < Languages.Length; i++)
            Orb<GameObjectButton>(Languages[i] + "Button", gui.LanguageCamera.transform, new Vector3(-6 + 3 * (i % 5), i < 5 ? 2 : -1.5f, 1), 1.5f, S);

        gui.ChapterSubtitle = Add<TextMesh>(Obj("ChapterSubtitle", null, new Vector3(0, 1, 0)));
        gui.ChapterSubtitle.anchor = TextAnchor.MiddleCenter; gui.ChapterSubtitle.characterSize = .3f;
        gui.ChapterSubtitleTextPositions = Enumerable.Range(0, 7).Select(i => new Vector2(0, 1.2f)).ToArray();
        gui.FrenchChapterSubtitles = Subtitles("French"); gui.GermanChapterSubtitles = Subtitles("German"); gui.SpanishChapterSubtitles = Subtitles("Spanish");
        gui.ItalianChapterSubtitles = Subtitles("Italian"); gui.PortugueseChapterSubtitles = Subtitles("Portuguese"); gui.RussianChapterSubtitles = Subtitles("Russian");
        gui.ChineseChapterSubtitles = Subtitles("Chinese"); gui.KoreanChapterSubtitles = Subtitles("Korean"); gui.JapaneseChapterSubtitles = Subtitles("Japanese");
        gui.DeleteText = PerLanguage("Delete all save data?");
        gui.CharacterSelectText = PerLanguage("Choose your badger");
        gui.LanguageOptionsButtons = Languages.Select(l => Tex("Language_" + l)).ToArray();

        GameObject credits = Obj("Credits", null, new Vector3(8, -6, -9.5f), typeof(TextMesh));
        Credits c2 = Add<Credits>(credits);
        c2.creditsText = "Gravity Badgers\n\nDesign\nCode\nArt\nMusic\n\nThanks for playing!"; c2.speed = 1.5f; c2.anchor = TextAnchor.UpperCenter;
        credits.GetComponent<TextMesh>().characterSize = .5f;

        gui.Shop = Shop();
        string[] layers = { "Stars", "Nebula", "Planets" };
        for (int i = 0; i < layers.Length; i++)
        {
            // Layers sit at z 5, 4 and 3, and the nearer a layer is, the farther it travels: Stars
            // from x 4 to -4, Planets from x 12 to -12.
            ParalaxScroll layer = Add<ParalaxScroll>(Quad("Layer_" + layers[i], null, new Vector3(0, 0, 5 - i), 20, "Layer_" + layers[i]));
            layer.StartPosition = new Vector3(4 * (i + 1), 0, 5 - i); layer.EndPosition = new Vector3(-4 * (i + 1), 0, 5 - i);
        }
        // Three asteroids at x -7, -1 and 5, each one a unit higher than the last.
        for (int i = 0; i < 3; i++) Add<AsteroidRotationController>(Quad("Asteroid", null, new Vector3(-7 + 6 * i, -4 + i, 2), .8f, "Asteroid"));
        GameObject ship = Quad("Ship", null, new Vector3(-12, 3, 2), 1, "Ship");
        Add<TrailRenderer>(ship);
        SkipShipController flyby = Add<SkipShipController>(ship);
        flyby.isSkip = false;
        flyby.Points = new[] { new Vector3(-10, 3, 2), new Vector3(0, 5, 2), new Vector3(10, 2, 2) };
        // The twinkle becomes a prefab instead of a scene object, so it is made into a template.
        flyby.Twinkle = Host.MakePrefab(Quad("Twinkle", null, Vector3.zero, 1, "Twinkle")).transform;
    }

    // The shop: a camera that pans across the items, each a BuyButton, with the description text.
    static GameObject Shop()
    {
        GameObject shop = Obj("Shop", null, new Vector3(0, 1, -10), typeof(Camera));
        // Depth 1 draws under the orb cameras. The shop camera sees only the shop layer, which the
        // main camera leaves out.
        shop.camera.orthographicSize = 5; shop.camera.depth = 1; shop.camera.cullingMask = 1 << ShopLayer;
        ShopScreenController controller = Add<ShopScreenController>(shop);
        string[][] items = { new[] { "Chapters 2 & 3" }, new[] { "Chapters 4 & 5" }, new[] { "Skip5" }, new[] { "All" } };
        string[] descriptions = {
            "Unlock chapters two and three at once and fly on through the worm's lair",
            "Unlock chapters four and five at once and take the fight to the worm king",
            "Five level skips for the levels that get the better of you",
            "Everything: all chapters unlocked, no adverts, and the badgers' eternal gratitude" };
        controller.Items = items.Select((names, i) =>
        {
            // Items are laid out 5 units apart along x, so the camera pans across them. The
            // texture goes by index and the name by item.
            GameObject item = Quad("ShopItem_" + names[0], null, new Vector3(5 * i, 1, 0), 3, "ShopItem_" + i, typeof(BoxCollider), typeof(BuyButton));
            item.GetComponent<BuyButton>().ItemNames = names;
            item.layer = ShopLayer;
            // The colliders start off, so nothing can be bought before the shop turns them on.
            item.collider.enabled = false;
            var p = new ShopScreenController.Purchasable { Object = item.collider, Desctiption = descriptions[i] };
            // Fills every other field whose name starts with "Desctiption" with its 11-character
            // suffix and the text. A field named DesctiptionX would get "X: " followed by the
            // description.
            foreach (var f in typeof(ShopScreenController.Purchasable).GetFields().Where(f => f.Name.StartsWith("Desctiption") && f.Name != "Desctiption"))
                f.SetValue(p, f.Name.Substring(11) + ": " + descriptions[i]);
            return p;
        }).ToArray();
        controller.DescriptionText = Add<TextMesh>(Obj("DescriptionText", shop.transform, new Vector3(0, -2.5f, 0)));
        controller.DescriptionText.gameObject.layer = ShopLayer;
        foreach (var f in typeof(ShopScreenController).GetFields().Where(f => f.FieldType == typeof(GUIStyle))) f.SetValue(controller, Style(f.Name));
        controller.RestoreTransactionText = PerLanguage("Restore your purchases?");
        // The shop starts hidden, and the menu shows it through gui.Shop.
        shop.SetActive(false);
        return shop;
    }
}
