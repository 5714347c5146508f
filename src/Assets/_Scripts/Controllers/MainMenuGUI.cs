/*
 * Runs the main menu as a state machine. The static GUIState picks which screen OnGUI draws, which
 * keys Update handles and which cameras SetGUIState turns on. Awake reads saved settings and
 * registers store products. Start then calls LoadLevelData, which reads the level XML into the
 * static MyLevels groups that the drawing code and the static GetLevelData accessors use. On the
 * group screen, Update moves LevelsDrawOffset from swipes and eases it toward the page of
 * CurrentLevelGroup, which the arrows and the indicator set. Unlocks and purchases write the lock
 * attribute back to the saved Levels.xml.
 */
using UnityEngine;
using System;
using System.Xml;

using MenuGUIObjects;

/*
 * This script is responsible for all of the GUI on the Menu Screen, e.g. unlocking levels, changing between options 
 * screen and play screen.
 */
public class MainMenuGUI : MonoBehaviour
{
    public enum GUIStateOptions { Start, Options, Groups, Levels, Credits, Delete, Deleted, Purhcase, Media, CharacterSelect,LanguageSelect, UnlockLevel };
	/// <summary>
	/// Moving the offset shows or hides the chapter subtitle. When the offset is a whole multiple
	/// of the screen width, the strip sits on a page boundary and the subtitle for
	/// CurrentLevelGroup is shown. For example, with a width of 1024 and an offset of -2048 it is
	/// shown; at -2000 it is hidden.
	/// </summary>
	private int LevelsDrawOffset { get { return levelsDrawOffset; } set { levelsDrawOffset = value; if(levelsDrawOffset%Screen.width == 0) { SetSubtitleText(); } else { ChapterSubtitle.active = false; } } }
	
    /// <summary>
    /// This is static, so it keeps its value when a scene reloads. Start passes it back into
    /// SetGUIState, so a reloaded menu reopens on the same screen.
    /// </summary>
    static public GUIStateOptions GUIState = GUIStateOptions.Start;

    /// <summary>
    /// LoadLevelData overwrites this with the count taken from the XML root, so the Inspector value
    /// only matters until level data loads.
    /// </summary>
    public int NumberOfGroups;

    public TextAsset LevelsXml;

    /// <summary>
    /// Shared parsed level file. The unlock code edits this document in place and saves it to the
    /// persistent path.
    /// </summary>
    public static XmlDocument Levels = new XmlDocument();

    public GUISkin skin;

    public Font SmallFont, NormalFont, LargeFont;

    public float ScrollDamping;

    public CustomGUISkin.LevelIconSkin IconSkin;

    public Transform Title, Badger, Buttons;

    public Texture2D Menu;

    public Texture2D OptionsShutterTop, OptionsShutterBottom;

    public AnimatedTexture EnergyCore;

    public Material CharacterMaterial;

    private string LevelDetails;

    /// <summary>
    /// Index of the group page the menu shows or moves toward. The easing in Update brings
    /// LevelsDrawOffset to -CurrentLevelGroup * Screen.width.
    /// </summary>
    static public int CurrentLevelGroup = 1;

    /// <summary>
    /// Time the mouse has been held. Dragging only starts after 0.2 seconds, so short taps on the
    /// group icons do not move the strip.
    /// </summary>
    private float DragDelay;

    private GUISkin DefaultSkin;

    /// <summary>
    /// Momentum is the pixel shift applied this frame. lastMomentum is the shift from the frame
    /// before, and it decides the swipe direction on release.
    /// </summary>
    private float Momentum, lastMomentum;

    [System.Serializable]
    public class CharacterSelectData
    {
        [SerializeField]
        public Texture2D CharacterTexture;
        [SerializeField]
        public Texture2D LockedTexture;
        [SerializeField]
        public Texture2D IngameTexture;

        [SerializeField]
        public Texture2D Name;
        [SerializeField]
        public bool Unlocked;

        [SerializeField]
        public PlayerController.Characters character;

        [SerializeField]
        public string Voice;

        [SerializeField]
        public Rect UnlockedScreenPos;
    }

    /// <summary>
    /// Indexed in the same order as PlayerController.Characters, because selection casts the array
    /// index straight to that enum.
    /// </summary>
    public CharacterSelectData[] Characters;

    public Texture2D lockedCharacterTexture;

    private int TotalScore, MaxScore;

    private bool gotoCredits;

    public static MainMenuGUI instance;

    #region Cameras
    public Camera StartCamera;
    public Camera OptionsCamera;
    public Camera MediaCamera;
    public Camera LanguageCamera;
    #endregion

    /// <summary>
    /// One entry per group, built by LoadLevelData. Each entry holds the group's LevelData in file
    /// order.
    /// </summary>
    private static LevelGroup[] MyLevels;

    /// <summary>
    /// Horizontal pixel shift of the group strip. It ranges from -(NumberOfGroups-1) * Screen.width
    /// up to 0.
    /// </summary>
    private int levelsDrawOffset;

    public GUIStyle LeftArrowButtonStyle, RightArrowButtonStyle, 
                    UpArrowButtonStyle, DownArrowButtonStyle, IndicatorStyle,FacebookButton, TwitterButton, WIButton, 
                    YesButton, NoButton,MusicButton, GuideButton,InfoButton, DeleteButton,
                    ComicButton,SigninButton, BuyLockButton, BackButton, CharacterSelectButton, creditsStyle;
    
    public ParalaxScroll[] Layers;

    private float csTime = 0;

    public Texture2D CharacterSelectTitle;

    public static IncrementingNumber creditsPos = new IncrementingNumber(Screen.height, Screen.height*3/2, -Screen.height*2, -1);

    #region Chapter Statements
    public GameObject Shop;
    public TextMesh ChapterSubtitle;
    /// <summary>
    /// The subtitle arrays below are indexed by CurrentLevelGroup, so each needs an entry for every
    /// group that can be shown.
    /// </summary>
    public Vector2[] ChapterSubtitleTextPositions = new Vector2[7];
    public string[] FrenchChapterSubtitles = new string[7];
    public string[] GermanChapterSubtitles = new string[7];
    public string[] SpanishChapterSubtitles = new string[7];
    public string[] ItalianChapterSubtitles = new string[7];
    public string[] PortugueseChapterSubtitles = new string[7];
    public string[] RussianChapterSubtitles = new string[7];
    public string[] ChineseChapterSubtitles = new string[7];
    public string[] KoreanChapterSubtitles = new string[7];
    public string[] JapaneseChapterSubtitles = new string[7];

    public string[] DeleteText = new string[9];
    public string[] CharacterSelectText = new string[9];

    public Texture2D[] LanguageOptionsButtons = new Texture2D[9];

    #endregion

    void OnLevelWasLoaded(int level)
    {
        try
        {
            // The exception is caught and logged, so a scene without a SoundController still
            // loads.
            SoundController.instance.StopAllClips();
        }
        catch (NullReferenceException e)
        {
            Debug.Log(e.Message);
        }

    }

    void Awake()
    {
        Debug.Log("SKIPS LEFT: " + State.SkipsLeft);
        instance = this;

        // Restores the saved character. SetCharacter then writes the same value straight back to
        // PlayerPrefs.
        State.Character = (PlayerController.Characters)PlayerPrefs.GetInt("Charcter", 0);
        this.SetCharacter();

        State.showPath = PlayerPrefs.GetInt("ShowPath",1) == 1;
        State.musicOn = PlayerPrefs.GetInt("MusicOn", 1) == 1;
        // With no saved skip time, the default date is turned into a string and parsed back. The
        // string is written and read on the same device.
        State.LastSkipTime = DateTime.Parse(PlayerPrefs.GetString("LastSkip", new DateTime(1970,1,1).ToString()));
        
        Handheld.ClearShaderCache();

        PurchaseManager.AddProduct("Chapters 2 & 3", "com.drabelia.gravitybadgers.chpt23");
        PurchaseManager.AddProduct("Chapters 4 & 5", "com.drabelia.gravitybadgers.chpt45");
        PurchaseManager.AddProduct("Skip", "com.drabelia.gravitybadgers.skip");
        PurchaseManager.AddProduct("All", "com.drabelia.gravitybadgers.buyall");
        PurchaseManager.AddProduct("Skip5", "com.drabelia.com.gravtiybadgers.skip");
        // Products have to be registered before Initialise runs, because the coroutine starts
        // right after the last AddProduct.
        StartCoroutine(PurchaseManager.Initialise(5.0f));

        skin.font = this.NormalFont;
    }

    #region Start()
    void Start()
    {

        // Music follows the state this scene starts in: one track for Start and Credits, another
        // for the other screens.
        if (GUIState == GUIStateOptions.Start || GUIState == GUIStateOptions.Credits)
        { SoundController.instance.PlayTrack("GB_Audio_Music_Frontend Music Loop", true, 0.8f); }
        else { SoundController.instance.PlayTrack("GB_Audio_Music_Frontend Music 02", true, 0.8f); }

        this.Layers = FindObjectsOfType(typeof(ParalaxScroll)) as ParalaxScroll[];

        // The first run has no saved file, so the bundled XML is copied to the persistent path.
        // Later runs read the saved progress.
        if (System.IO.File.Exists(Application.persistentDataPath + "/Levels.xml") == false)
        {
            LoadLevelData(true);
        }
        else
        { LoadLevelData(false); }
        State.NumberOfGroups = this.NumberOfGroups;
		// Places the strip directly on the current group's page, so no easing animation plays on
		// entry.
		LevelsDrawOffset = -Screen.width*CurrentLevelGroup;

        // Characters 1 to 5 unlock once the level at index 24 of groups 1 to 5 has a score other
        // than -1. That index is the 25th level of each group.
        if (MainMenuGUI.GetLevelData(1, 24).Score > -1) { Characters[1].Unlocked = true; }
        if (MainMenuGUI.GetLevelData(2, 24).Score > -1) { Characters[2].Unlocked = true; }
        if (MainMenuGUI.GetLevelData(3, 24).Score > -1) { Characters[3].Unlocked = true; }
        if (MainMenuGUI.GetLevelData(4, 24).Score > -1) { Characters[4].Unlocked = true; }
        if (MainMenuGUI.GetLevelData(5, 24).Score > -1) { Characters[5].Unlocked = true; }

        // Applies cameras, dimming and subtitle for the state held over from an earlier scene.
        SetGUIState(GUIState);

        Debug.Log(PurchaseManager.HasBoughtProduct() ? "Has bought a product ********" : "Hasn't bought product ********");
    }

    #endregion

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true)
        {
            // Pausing logs the session's play time and level count. Resuming logs the local hour
            // as a fraction, for example 14:30 becomes 14.5, and restarts the session counters.
            GA.API.Design.NewEvent("GameSessionEnd:PlayTime", (Time.realtimeSinceStartup - State.SessionStartTime));
            GA.API.Design.NewEvent("GameSessionEnd:LevelsPlayedCount", State.SessionLevelsPlayed);
        }
        else
        {
            GA.API.Design.NewEvent("GameSessionStart:LocalTime", System.DateTime.Now.Hour + System.DateTime.Now.Minute / 60.0f);
            State.SessionStartTime = Time.realtimeSinceStartup;
            State.SessionLevelsPlayed = 0;

        }


    }

    #region Update()
    void Update()
    {
        // The title and its 3D buttons only show on the start screen.
        Title.gameObject.renderer.enabled = GUIState == GUIStateOptions.Start;
        Buttons.gameObject.active = GUIState == GUIStateOptions.Start;

        if (Input.GetKeyDown("escape"))
        {
            // The escape key goes back one screen. On the start screen it quits the application,
            // and in the Options state it does nothing.
            switch (GUIState)
            {
                case GUIStateOptions.Start:
                    {
                        Application.Quit();
                        break;
                    }
                case GUIStateOptions.Groups:
                    {
                        SetGUIState(GUIStateOptions.Start);
                        break;
                    }
                case GUIStateOptions.Options:
					break;
                case GUIStateOptions.Credits:
                case GUIStateOptions.Delete:
                case GUIStateOptions.Deleted:
                    {
                        SetGUIState(GUIStateOptions.Options);
                        break;
                    }
                case GUIStateOptions.Levels:
                    {
                        // The badger is hidden on character select, so it is turned back on before
                        // returning to the groups screen.
                        Badger.active = true;
                        SetGUIState(GUIStateOptions.Groups);
                        break;
                    }
            }
        }

        Vector3 temp = Badger.transform.position;
        // Bobs the badger between y = -0.33 and 0.99. The result is 0.66 × (sin + 0.5), and the
        // sine argument moves at 1.5/π per second, which gives a period of about 13 seconds.
        temp.y = 0.66f*(Mathf.Sin(1.0f * 1.5f * Time.time / Mathf.PI) + 0.5f);
        Badger.transform.position = temp;

        if (GUIState == GUIStateOptions.Groups)
        {

            // A new press clears the old drag, so a swipe's momentum does not carry into the next
            // touch.
            if(Input.GetMouseButtonDown(0))
            {
                DragDelay = 0;
                Momentum = 0;
            }
            if (Input.GetMouseButton(0))
            {
                if (DragDelay < 0.2f) { DragDelay += Time.deltaTime; }
                else
                {
                    lastMomentum = Momentum;
                    // The horizontal mouse axis is scaled to whole pixels. A positive value moves
                    // the strip right, toward lower group indices.
                    Momentum = Mathf.Floor(Input.GetAxis("Mouse X") * 20);
                    LevelsDrawOffset += (int)Momentum;
                }
            }
            else if (Input.GetMouseButtonUp(0) && DragDelay >= 0.2f)
            {
                if (Mathf.Abs(lastMomentum) > 0.0f)
                {
                    // After a real swipe, the strip moves exactly one group opposite to the last
                    // movement's sign, clamped to valid groups. For example, dragging right from
                    // group 2 selects group 1.
                    CurrentLevelGroup = Mathf.Clamp(CurrentLevelGroup - (int)Mathf.Sign(lastMomentum), 0, NumberOfGroups - 1);
                }
                else
                {
                    // If the finger stopped before release, the strip snaps to the nearest page
                    // instead. For example, with a width of 1000 and an offset of -1600,
                    // -round(-1.6) gives group 2.
                    CurrentLevelGroup = -Mathf.RoundToInt(1.0f*LevelsDrawOffset/Screen.width);
                }
            }
            else
            {
                // With no touch, the strip closes 10% of the remaining gap each frame. Ceil and
                // floor keep each step at least 1 pixel, so it lands exactly on the target. For
                // example, with group 2, a width of 1000 and an offset of -1500, the gap term is
                // 50, so the offset becomes -1550.
                float DistanceToEnd = 0.1f * (CurrentLevelGroup * Screen.width + LevelsDrawOffset);
                if(DistanceToEnd>0)
                {
                    LevelsDrawOffset -= Mathf.CeilToInt(DistanceToEnd);
                }
                else if(DistanceToEnd<0)
                {
                    LevelsDrawOffset -= Mathf.FloorToInt(DistanceToEnd);
                }
            }
            // Hard limits at both ends of the strip. Momentum is also cleared, so a drag past the
            // edge does not keep pushing.
            if (LevelsDrawOffset < -(NumberOfGroups-1) * Screen.width)
            {
                LevelsDrawOffset = -(NumberOfGroups - 1) * Screen.width;
                CurrentLevelGroup = (NumberOfGroups - 1);
                Momentum = 0;
            }
            if (LevelsDrawOffset > 0)
            {
                LevelsDrawOffset = 0;
                CurrentLevelGroup = 0;
                Momentum = 0;
            }
        }

        foreach (ParalaxScroll i in Layers)
        {
            // Parallax layers get a 0 to 1 fraction across the strip. For example, with 5 groups,
            // a width of 1000 and an offset of -2000, the fraction is 0.5.
            i.Scroll(-1f * LevelsDrawOffset / ((NumberOfGroups - 1) * Screen.width));
        }
    }
    #endregion

    #region OnGUI
    /// <summary>
    /// UnlockLevel holds the group index chosen on the groups screen, so the UnlockLevel confirm
    /// screen knows which group to unlock.
    /// </summary>
    private bool showArrows = true;
    private int UnlockLevel;

    void OnGUI()
    {
        GUI.skin = skin;
        switch (GUIState)
        {
            #region Group Selection Screen
            case GUIStateOptions.Groups:
                {
                    if (GUI.Button(new Rect(Screen.width*0.01f, Screen.height - Screen.width*0.11f, Screen.width*0.1f, Screen.width*0.1f),string.Empty,BackButton))
                    {
                        SoundController.instance.PlayClip("GB_Audio_Sound Effects_Button Press", 1f);
                        SoundController.instance.PlayTrack("GB_Audio_Music_Frontend Music Loop", true, 0.8f);
                        SetGUIState(GUIStateOptions.Start);
                    }
                    if (GUI.Button(new Rect(Screen.width*0.89f, Screen.height - Screen.width*0.11f, Screen.width*0.1f, Screen.width*0.1f), string.Empty, ComicButton))
                    {
                        GA.API.Design.NewEvent("TrailerViewed");
                        Application.OpenURL("http://www.youtube.com/watch?v=trailer-example");
                    }

                    for (int i = 0; i < NumberOfGroups; i++)
                    {
                        // Each group is drawn one screen width further right and shifted by
                        // LevelsDrawOffset, so only the current page is on screen. The icon is a
                        // square half the screen height tall, centred on its page.
                        GUI.DrawTexture(new Rect(LevelsDrawOffset + Screen.width * (i + 0.2f), Screen.height * 0.05f, Screen.width * 0.6f, Screen.height * 0.25f), MyLevels[i].Title());
                        Rect icon = new Rect(LevelsDrawOffset+Screen.width*(i+0.5f)-Screen.height*0.25f, Screen.height*0.3f,Screen.height*0.5f, Screen.height*0.5f );
                        GUI.DrawTexture(icon, MyLevels[i].Icon());

                        switch (MyLevels[i].LockState)
                        {
                            case LevelGroup.LockStates.unlocked:
                                {
                                    // The button sits over the icon, so tapping the picture opens
                                    // the level grid for CurrentLevelGroup.
                                    if (GUI.Button(icon,string.Empty))
                                    {
                                        SetGUIState(GUIStateOptions.Levels);
                                        SoundController.instance.PlayClip("GB_Audio_Sound Effects_Button Press", 1f);
                                    }
                                    break;
                                }
                            case LevelGroup.LockStates.locked:
                                {
                                    if (GUI.Button(icon,string.Empty,BuyLockButton))
                                    {
                                        // A locked group asks to spend a level skip if any remain.
                                        // With no skips left, it starts the purchase of more skips
                                        // instead.
                                        if (State.SkipsLeft > 0)
                                        {
                                            SoundController.instance.PlayClip("GB_Audio_Sound Effects_Panels Close", 0.7f);

                                            UnlockLevel = i;
                                            SetGUIState(GUIStateOptions.UnlockLevel);
                                        }
                                        else
                                        { PurchaseManager.BuyProduct("Skip5");}
                                    }
                                    break;
                                }
                            case LevelGroup.LockStates.unpurchased:
                                {
                                    if (GUI.Button(icon,string.Empty,BuyLockButton))
                                    {
                                        SoundController.instance.PlayClip("GB_Audio_Sound Effects_Button Press", 1f);
                                        PurchaseManager.BuyProduct("All");									
                                    }
                                    // This check runs every frame while the group is still
                                    // unpurchased. As soon as the store reports any purchase, the
                                    // group's lock attribute (attribute 3) is set to "False" and
                                    // saved, and the achievement is incremented. After that the
                                    // group is unlocked, so this branch runs only once for it.
                                    if(PurchaseManager.HasBoughtProduct())
                                    {
                                        XmlNodeList nodes = MainMenuGUI.Levels.SelectNodes("//Levels/Group");
                                        nodes[i].Attributes[3].Value = "False";
                                        MyLevels[i].SetLockState(LevelGroup.LockStates.unlocked);
                                        AchivementsHandler.instance.IncrementAchievement("Committed to the fight");
                                        MainMenuGUI.Levels.Save(Application.persistentDataPath+"/Levels.xml");
                                    }
                                    break;
                                }
                        }
                    }
                    // The arrows and the radio indicator only change CurrentLevelGroup. The easing
                    // in Update then slides the strip to the new page.
                    if (showArrows)
                    {
                        if (CurrentLevelGroup > 0)
                        {
                            if (GUI.Button(new Rect(Screen.width * 0.05f, Screen.height * 0.43f,Screen.width*0.08f,Screen.height*0.25f),string.Empty, LeftArrowButtonStyle))
                            {
                                SoundController.instance.PlayClip("GB_Audio_Sound Effects_Button Press", 1f);
                                CurrentLevelGroup--;
                            }
                        }

                        if (CurrentLevelGroup < NumberOfGroups - 1)
                        {
                            if (GUI.Button(new Rect(Screen.width * 0.86f, Screen.height * 0.43f,Screen.width*0.08f,Screen.height*0.25f),string.Empty, RightArrowButtonStyle))
                            {
                                SoundController.instance.PlayClip("GB_Audio_Sound Effects_Button Press", 1f);
                                CurrentLevelGroup++;
                            }
                        }
                    }


                    int TempInt = CustomGUI.Radio(new Rect(Screen.width * 0.3f, Screen.height * 0.85f, Screen.width * 0.4f, Screen.height * 0.2f), NumberOfGroups, CurrentLevelGroup, IndicatorStyle);
                    if (TempInt != CurrentLevelGroup) { CurrentLevelGroup = TempInt; }
                    break;
                }
            #endregion

            #region Level Selection Screen
            case GUIStateOptions.Levels:
                {
                    // The animated energy core also becomes the indicator background, so the level
                    // icons animate together with the header icon.
                    IconSkin.Indicator.onNormal.background = EnergyCore.Texture();
                    GUI.DrawTexture(new Rect(Screen.width * 0.01f,Screen.height*0.014f,Screen.height*0.075f,Screen.height*0.075f),EnergyCore.Texture());
                    // Shows the score for the current group only. The lock checks below use
                    // TotalScore, which covers every visible level.
                    GUI.Label(new Rect(Screen.width*0.055f, Screen.height*0.025f, Screen.width*0.15f, Screen.height*0.1f),MyLevels[CurrentLevelGroup].TotalScore +"/"+MyLevels[CurrentLevelGroup].MaxScore);
					
					if(GUI.Button(new Rect(Screen.width * 0.12f, Screen.height - Screen.width * 0.11f, Screen.width * 0.1f, Screen.width * 0.1f),string.Empty,CharacterSelectButton))
                    {
                        SoundController.instance.PlayClip("GB_Audio_Sound Effects_Button Press", 1f);
                        Badger.active = false;
                        SetGUIState(GUIStateOptions.CharacterSelect);
                    }

                    for (int i = 0; i < MyLevels[CurrentLevelGroup].Count; i++)
                    {
                        float ScoreRequirement = MyLevels[CurrentLevelGroup][i].ScoreRequirement;
                        if (MyLevels[CurrentLevelGroup][i].isHidden==false)
                        {

                            // The grid has 5 columns, so level 7 sits in column 2, row 1, at 0.575
                            // of the width and 0.215 of the height. A level with a score
                            // requirement stays locked while TotalScore is below it. Without one,
                            // a level stays locked until the level before it has a score other
                            // than -1.
                            if (CustomGUI.LevelIcon(new Rect(Screen.width * (0.275f + 0.15f * (i % 5)), Screen.height * (0.025f + 0.19f * (i / 5)), Screen.width * 0.1f, Screen.width * 0.1f),
                            MyLevels[CurrentLevelGroup][i], (ScoreRequirement > 0? TotalScore < ScoreRequirement : ( i>0? MyLevels[CurrentLevelGroup][i-1].Score == -1:false )), IconSkin))
                            {
                                SoundController.instance.StopTrack();
                                SoundController.instance.PlayClip("GB_Audio_Sound Effects_Level Button Press", 0.7f);
                                // Index 0 in any group loads the scene after the menu. Other
                                // levels load the scene number that LoadLevelData gave them.
                                if (i == 0) { Application.LoadLevel(Application.loadedLevel + 1); }
                                else { Application.LoadLevel(MyLevels[CurrentLevelGroup][i].LevelNumber); }
                            }
                        }
                    }

                    if (GUI.Button(new Rect(Screen.width*0.01f, Screen.height - Screen.width*0.11f, Screen.width*0.1f, Screen.width*0.1f), string.Empty, BackButton))
                    {
                        SoundController.instance.PlayClip("GB_Audio_Sound Effects_Button Press", 1f);
                        SetGUIState(GUIStateOptions.Groups);
                    }

                    break;
                }
            #endregion

            case GUIStateOptions.CharacterSelect:
                {
                    // Goes through the characters in reverse, so lower indices are drawn last and
                    // sit on top where images overlap.
                    for (int i = Characters.Length - 1; i>=0; i--)
                    {
                        Rect unlockedImagePos = MiscMethods.ScreenPercentageToPixels(Characters[i].UnlockedScreenPos,MiscMethods.Axis.y);
                        // All character images bob up and down by 10 pixels together, driven by
                        // csTime.
                        unlockedImagePos.y += Mathf.Cos(csTime)*10;

                        if (Characters[i].Unlocked)
                        {
                            GUI.DrawTexture(unlockedImagePos, Characters[i].CharacterTexture);		             
                            GUI.DrawTexture(new Rect(unlockedImagePos.x + (unlockedImagePos.width - Screen.width*0.13f)/2, Screen.height*0.71f, Screen.width*0.13f, Screen.width*0.0325f), Characters[i].Name);
                            if (GUI.Button(unlockedImagePos, string.Empty))
                            {
                                // The array index is cast to the enum, then the texture is
                                // swapped, the voice plays and the choice is saved by
                                // SetCharacter.
                                State.Character = (PlayerController.Characters) i;
                                Badger.renderer.sharedMaterial.mainTexture = Characters[i].IngameTexture;
                                SoundController.instance.PlayClip(Characters[i].Voice, 0.7f);
                                Badger.active = true;
                                SetGUIState(GUIStateOptions.Levels);
                                SetCharacter();
                                GA.API.Design.NewEvent("CharcterSeletion:" + State.Character.ToString());
                            }
                        }
                        else
                        { GUI.DrawTexture(unlockedImagePos, instance.Characters[i].LockedTexture); }
                    }
                    csTime += Time.deltaTime * 0.5f;
                    GUI.DrawTexture(new Rect(Screen.width*0.2f, Screen.height*0.05f, Screen.width*0.6f, Screen.width*0.075f),CharacterSelectTitle);
                    GUI.Label(new Rect(Screen.width*0.2f,Screen.height*0.04f + Screen.width*0.075f, Screen.width*0.6f, Screen.width*0.075f), CharacterSelectText[State.CurrentLanguage.index]);
                    if(GUI.Button(new Rect(Screen.width*0.01f,Screen.height-Screen.width*0.11f,Screen.width*0.1f,Screen.width*0.1f),string.Empty,BackButton))
                    {
                        SoundController.instance.PlayClip("GB_Audio_Sound Effects_Button Press", 1f);
                        Badger.active = true;
                        SetGUIState(GUIStateOptions.Levels);
                    }
                    break;
                }
            case GUIStateOptions.Delete:
                {
                    GUI.Label(new Rect(Screen.width*0.25f,Screen.height*0.4f,Screen.width*0.5f,Screen.width*0.1f), DeleteText[State.CurrentLanguage.index]);
                    if (GUI.Button(new Rect(Screen.width*0.35f,Screen.height*0.5f,Screen.width*0.1f,Screen.width*0.1f),string.Empty,YesButton))
                    {
                        // Rebuilds Levels.xml from the bundled asset and clears all PlayerPrefs,
                        // then reloads the scene. GUIState is static and has just been set to
                        // Deleted, so the reloaded menu opens on the confirmation message.
                        LoadLevelData(true);
                        PlayerPrefs.DeleteAll();
                        SetGUIState(GUIStateOptions.Deleted);
                        Application.LoadLevel(Application.loadedLevel);
                    }
                    if (GUI.Button(new Rect(Screen.width*0.55f,Screen.height*0.5f,Screen.width*0.1f,Screen.width*0.1f),string.Empty,NoButton))
                    {
                        SetGUIState(GUIStateOptions.Options);
                    }
                    break;
                }
            case GUIStateOptions.Deleted:
                {
                    GUI.Label(new Rect(Screen.width*0.25f,Screen.height*0.4f,Screen.width*0.5f,Screen.width*0.1f), "Save Data Deleted!");
                    if (GUI.Button(new Rect(Screen.width*0.45f,Screen.height*0.5f,Screen.width*0.1f,Screen.width*0.1f),string.Empty,BackButton))
                    {
                        SetGUIState(GUIStateOptions.Options);
                    }
                    break;
                }
            case GUIStateOptions.UnlockLevel:
                {
                    GUI.Label(new Rect(Screen.width*0.25f,Screen.height*0.25f,Screen.width*0.5f,Screen.width*0.3f), String.Format("Use 1 Level Skip to unlock? You have {0} remaining", State.SkipsLeft));
                    if (GUI.Button(new Rect(Screen.width*0.35f,Screen.height*0.5f,Screen.width*0.1f,Screen.width*0.1f),string.Empty,YesButton))
                    {
                        // Spending a skip unlocks the group in memory and in the saved XML before
                        // the skip count is decreased.
                        MyLevels[UnlockLevel].SetLockState(LevelGroup.LockStates.unlocked);
                        Levels.SelectNodes("//Levels/Group")[UnlockLevel].Attributes[3].Value = "False";
                        Levels.Save(Application.persistentDataPath + "/Levels.xml");
                        State.SkipsLeft--;
                        SetGUIState(GUIStateOptions.Levels);
                    }
                    if (GUI.Button(new Rect(Screen.width*0.55f,Screen.height*0.5f,Screen.width*0.1f,Screen.width*0.1f),string.Empty,NoButton))
                    {
                        SetGUIState(GUIStateOptions.Groups);
                    }
                    break;
                }
            case GUIStateOptions.Credits:
                {
                    if (GUI.Button(new Rect(Screen.width*0.01f,Screen.height-Screen.width*0.11f,Screen.width*0.1f,Screen.width*0.1f),string.Empty,BackButton))
                    {
                        SoundController.instance.PlayClip("GB_Audio_Sound Effects_Button Press", 1f);
                        SoundController.instance.PlayTrack("GB_Audio_Music_Frontend Music 02", true, 0.8f);
                        SetGUIState(GUIStateOptions.Options);
                    }
                    break;
                }
            case GUIStateOptions.Start:
                {
                    if (GUI.Button(new Rect(Screen.width*0.925f, Screen.height-Screen.width*0.075f, Screen.width*0.075f, Screen.width*0.075f), LanguageOptionsButtons[State.CurrentLanguage.index] ))
                    {
                        SetGUIState(GUIStateOptions.LanguageSelect);
                    }

                    // The && stops evaluation early, so the sign-in button is only drawn when an
                    // achievements handler exists and is not signed in.
                    if (AchivementsHandler.instance != null && !AchivementsHandler.instance.SignedIn() && GUI.Button(new Rect(0, Screen.height-Screen.width*0.075f, Screen.width*0.075f, Screen.width*0.075f),string.Empty,SigninButton))
                    {
                            AchivementsHandler.instance.SignIn();
                    }
                    break;
                }
            case GUIStateOptions.LanguageSelect:
                break;
        }
    }

    #endregion
    
    #region Level Data
    /// <summary>
    /// Rebuilds MyLevels and all score totals from the XML. Attributes are read by position, not by
    /// name, so the attribute order in the file must stay fixed. Group attributes are: 0 title, 1
    /// and 2 texture resource paths, 3 lock state, 4 level count, and an optional 5 unlock
    /// threshold. Level attributes are: 0 name, 1 score, 2 boss flag, and an optional 3 score
    /// requirement.
    /// </summary>
    public void LoadLevelData(bool bReset = false)
    {
        Debug.Log("Load level data");
        TotalScore = 0;
        MaxScore = 0;
        State.TotalLevelsCompleted = 0;
        if (bReset)
        {
            // Resetting overwrites the saved file at once, so the bundled data becomes the saved
            // progress.
            Levels.LoadXml(LevelsXml.text);
            Levels.Save(Application.persistentDataPath + "/Levels.xml");
        }
        else
        {
            Levels.Load(Application.persistentDataPath + "/Levels.xml");
        }
        NumberOfGroups = int.Parse(Levels.SelectSingleNode("//Levels").Attributes[0].Value);
        XmlNodeList groups = Levels.SelectNodes("//Levels/Group");

        MyLevels = new LevelGroup[NumberOfGroups];
        // Levels are numbered in order across all groups, starting two scenes after the menu. The
        // number carries over from one group into the next.
        int LevelNumber = Application.loadedLevel + 2;
        for (int i = 0; i < NumberOfGroups; i++)
        {           
            int LevelsInGroup = int.Parse(groups[i].Attributes[4].Value);
            MyLevels[i] = new LevelGroup(LevelsInGroup, groups[i].Attributes[0].Value, Resources.Load(groups[i].Attributes[2].Value) as Texture2D, Resources.Load(groups[i].Attributes[1].Value) as Texture2D);
            if (groups[i].Attributes[3].Value.Equals("False")) { MyLevels[i].SetLockState(LevelGroup.LockStates.unlocked); }
            else if (groups[i].Attributes[3].Value.Equals("True"))
            {
                // A "True" lock opens when the optional threshold is below the number of levels
                // completed so far. Only groups earlier in the file have been counted at this
                // point. For example, a threshold of 10 opens with 11 levels completed but not
                // with 10. With no threshold, the group opens.
                if (groups[i].Attributes.Count > 5 ? System.Convert.ToInt32(groups[i].Attributes[5].Value) < State.TotalLevelsCompleted : true) { MyLevels[i].SetLockState(LevelGroup.LockStates.unlocked); }
                else { MyLevels[i].SetLockState(LevelGroup.LockStates.locked); }
            }
            else if (groups[i].Attributes[3].Value.Equals("Buy"))
            {
                MyLevels[i].SetLockState(LevelGroup.LockStates.unpurchased);
            }
                
            for (int j = 0; j < LevelsInGroup; j++)
            {
                string name = groups[i].ChildNodes[j].Attributes[0].Value;
                string score = groups[i].ChildNodes[j].Attributes[1].Value;
                string description = groups[i].ChildNodes[j].InnerText;
                // Levels without a fourth attribute get a score requirement of "0". In the level
                // grid, that means they depend on the previous level instead.
                string scoreRequirement = groups[i].ChildNodes[j].Attributes.Count>3 ? groups[i].ChildNodes[j].Attributes[3].Value : "0";
                bool isBoss = groups[i].ChildNodes[j].Attributes[2].Value.Equals("0") == false;
 
                LevelData ThisLevel = new LevelData(name, LevelNumber, score, description, isBoss, scoreRequirement, i==4);
                MyLevels[i].Add(ThisLevel);
                // Hidden levels count toward neither score. Each visible level adds 3 to MaxScore,
                // and a score of "-1" means the level has not been completed.
                if (!ThisLevel.isHidden)
                {
                    TotalScore += score == "-1" ? 0 : System.Int32.Parse(score);
                    MaxScore += 3;
                    if(score!="-1") State.TotalLevelsCompleted++;
                }
                LevelNumber++;
            }
        }
        // If group 0's level at index 8 and group 1's first level both still have a score of -1,
        // the menu starts on group 0.
        if(GetLevelData(0,8).Score == -1)
        {
            if (GetLevelData(1, 0).Score == -1) { CurrentLevelGroup = 0; }
        }
        State.TotalScore = TotalScore;
    }

    /// <summary>
    /// A negative index counts back from the end of the group. For example, with 25 levels, -1
    /// becomes 24.
    /// </summary>
    static public MenuGUIObjects.LevelData GetLevelData(int group, int index)
    {
        if(index<0){index = MyLevels[group].Count + index;}
        return MyLevels[group][index];
    }

    /// <summary>
    /// Turns a scene number into a level by subtracting the first level's number and then walking
    /// through the groups. For example, if the first number is 3 and groups hold 25 levels, level
    /// 30 gives offset 27, which is index 2 of group 1. Numbers past the end return the first
    /// level.
    /// </summary>
    static public MenuGUIObjects.LevelData GetLevelData(int level)
    {
        
        int top = level-GetLevelData(0,0).LevelNumber;

        foreach(LevelGroup group in MyLevels)
        {   
            if (top < group.Length) { return group[top]; }

            top -= group.Length;
        }
        return GetLevelData(0,0);
    }

    static public LevelGroup GetChapterData(int group)
    {
        return MyLevels[group];
    }
    #endregion
    #region Set GUI State
    /// <summary>
    /// Static, but it works through instance, so Awake must have run. Each camera, and the shop
    /// object, is active only in its own state.
    /// </summary>
    static public void SetGUIState(GUIStateOptions state)
    {

        instance.StartCamera.active = (state == GUIStateOptions.Start);
        instance.OptionsCamera.active = (state == GUIStateOptions.Options);
        instance.MediaCamera.active = (state == GUIStateOptions.Media);
        instance.Shop.active = (state == GUIStateOptions.Purhcase);
        instance.LanguageCamera.active = (state == GUIStateOptions.LanguageSelect);

        // Overlay screens dim the scene to 0.7 and turn off the lens flare. The start screen turns
        // the flare back on, clears the dimming and restarts the menu music loop.
        if (state == GUIStateOptions.Options || state == GUIStateOptions.Purhcase || state == GUIStateOptions.Media || state == GUIStateOptions.Credits)
        {
            DimScreen.instance.Alpha = 0.7f;
            ((FlareLayer)Camera.mainCamera.GetComponent("FlareLayer")).enabled = false;
        }
        else if (state == GUIStateOptions.Start)
        {
            ((FlareLayer)Camera.mainCamera.GetComponent("FlareLayer")).enabled = true;
            SoundController.instance.PlayTrack("GB_Audio_Music_Frontend Music Loop", true, 0.8f);
            DimScreen.instance.Alpha = 0.0f;
        }

        if (state == GUIStateOptions.Groups)
        {
            instance.SetSubtitleText();
        }
        else
        {
            instance.ChapterSubtitle.active = false;
        }
		
		// Credits.instance may be null. The resulting exception is logged instead of stopping the
		// state change.
		try
		{
			if(state == GUIStateOptions.Credits)
			{
				Credits.instance.gameObject.active = true;
			}
		}
		catch(NullReferenceException e)
		{
			Debug.Log(e.Message);
		}

        // The state is stored last, after the cameras and overlays have been set for it.
        GUIState = state;
    }
    #endregion
    #region Chapter Compentent
    void SetSubtitleText()
    {
        // The language picks which subtitle array to use. Any other language shows an empty
        // subtitle, although it is still positioned and turned on.
        switch (State.CurrentLanguage.systemLanguage)
        {
            case SystemLanguage.French:
                {
                    ChapterSubtitle.text = FrenchChapterSubtitles[CurrentLevelGroup];
                    break;
                }
            case SystemLanguage.German:
                {
                    ChapterSubtitle.text = GermanChapterSubtitles[CurrentLevelGroup];
                    break;
                }
            case SystemLanguage.Spanish:
                {
                    ChapterSubtitle.text = SpanishChapterSubtitles[CurrentLevelGroup];
                    break;
                }
                case SystemLanguage.Italian:
                {
                    ChapterSubtitle.text = ItalianChapterSubtitles[CurrentLevelGroup];
                    break;
                }
                case SystemLanguage.Portuguese:
                {
                    ChapterSubtitle.text = PortugueseChapterSubtitles[CurrentLevelGroup];
                    break;
                }
                case SystemLanguage.Russian:
                {
                    ChapterSubtitle.text = RussianChapterSubtitles[CurrentLevelGroup];
                    break;
                }
                case SystemLanguage.Chinese:
                {
                    ChapterSubtitle.text = ChineseChapterSubtitles[CurrentLevelGroup];
                    break;
                }
                case SystemLanguage.Korean:
                {
                    ChapterSubtitle.text = KoreanChapterSubtitles[CurrentLevelGroup];
                    break;
                }
                case SystemLanguage.Japanese:
                {
                  ChapterSubtitle.text = JapaneseChapterSubtitles[CurrentLevelGroup];  
                    break;
                }
            default:
                {
                    ChapterSubtitle.text = String.Empty;
                    break;
                }
        }
        ChapterSubtitle.transform.position = ChapterSubtitleTextPositions[CurrentLevelGroup];
        ChapterSubtitle.active =true;
    }
    #endregion

    /// <summary>
    /// Saves State.Character to PlayerPrefs under the same key that Awake reads. The save is in
    /// finally, so it runs even if the try block throws.
    /// </summary>
    private void SetCharacter()
    {
        try
        {
        }
        catch (NullReferenceException e)
        {
            Debug.Log(e.Message);
        }
        finally
        {
            PlayerPrefs.SetInt("Charcter", (int)State.Character);
        }
    }
}
