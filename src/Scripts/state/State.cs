using UnityEngine;
using System.Collections.Generic;
using System;


public class State : MonoBehaviour
{
    public static List<Vector3> LastPlayerPositions = new List<Vector3>();
    public static int NumberOfGroups = 0;
    
    public static float G = 1;
    public static int LevelsPerGroup = 25;
    public static float lastLaunchAngle = 0;
    public static bool isPaused = false;
    public static bool isBeforeStart = true;
    public static bool ShowPath = true;
    public static bool audioOn = true;
    public static bool musicOn = true;

    public static bool isRestart = false;
    public static bool CutScenePlaying = false;

    public static Vector3 LastLaunchVector = new Vector3();
    public static Mesh DotMesh;
    public static Mesh LineMesh;
    public static Mesh BarMesh;
    public static Material DotMaterial;
    public static Material LineMaterial;
    static List<Material> DotMaterials = new List<Material>();

    public static DateTime LastSkipTime;

    public static int TotalScore;
    public static float CurrentLevelTime;
    public static float SessionStartTime;
    public static float SessionLevelsPlayed;
    public static float TotalPlayTime;
    public static float TotalLevelsCompleted;

    #region quotes
    public static Language[] Languages = {new Language(SystemLanguage.English, "English", "English", 0), 
                                          new Language(SystemLanguage.French, "French", "Francais", 1),
                                          new Language(SystemLanguage.German, "Greman", "Deutsch", 2),
                                          new Language(SystemLanguage.Spanish, "Spanish", "Español", 3),
                                          new Language(SystemLanguage.Italian, "Italian", "Italiano", 4),
                                          new Language(SystemLanguage.Portuguese, "Portuguese", "Português", 5),
                                          new Language(SystemLanguage.Russian, "Russian", "Ру́сский", 6),
                                          new Language(SystemLanguage.Chinese, "Simplified Chinese", "简体字", 7),
                                          new Language(SystemLanguage.Korean, "Korean", "한국어", 8),
                                          new Language(SystemLanguage.Japanese, "Japanese", "日本語", 9)
                                         };
    private static Language currentLanguage = Languages[6];
    #endregion

    public static PlayerController.Characters Character = PlayerController.Characters.TB;

    public static bool showPath
    {
        get { return ShowPath; }
        set
        {
            if (value)
            {
                GA.API.Design.NewEvent("GuideEnabled");
            }
            else
            {
                GA.API.Design.NewEvent("GuideDisabled");
            }
            ShowPath = value;
        }
    }


    public static int SkipsLeft
    {
        get { return PlayerPrefs.GetInt("SkipsLeft", 0); }
        set 
        {
            Debug.Log("Setting Skips Left");
            PlayerPrefs.SetInt("SkipsLeft", value);
            PlayerPrefs.Save();
        }
    }

    public static Language CurrentLanguage
    {
        get { return currentLanguage; }
        set
        {
            currentLanguage = value;
            PlayerPrefs.SetInt("Language", value.index);
        }
    }

    public static void LoadNextLevel()
    {
        Debug.Log("Load next level");
        SaveLevel();
        LastPlayerPositions = new List<Vector3>();
        isRestart = false;
        AdvertCenter.instance.HideBanner();
        if (Application.loadedLevel == MainMenuGUI.GetLevelData(MainMenuGUI.CurrentLevelGroup, -1).LevelNumber || MainMenuGUI.GetLevelData(Application.loadedLevel+1).ScoreRequirement > TotalScore)
        {
            UnlockNextGroup();
            if(MainMenuGUI.CurrentLevelGroup == 0)
            {
                if (MainMenuGUI.GetLevelData(1, 0).Score==-1)
                {
                    GA.API.Design.NewEvent("TutorialCompeteBeforeStart");
                }
            }
            LoadMainMenu(false, MainMenuGUI.GUIStateOptions.Groups);
        }
        else
        {
            Application.LoadLevel((Application.loadedLevel + 1) % Application.levelCount);
        }
    }

    public static void SkipLevel()
    {
        ScoreController.instance.Score = 0;
        LastSkipTime = DateTime.UtcNow;
        PlayerPrefs.SetString("LastSkip", LastSkipTime.ToString());
        GA.API.Design.NewEvent("LevelSkip");
        LoadNextLevel();
    }

    public static void RestartLevel()
    {
        isPaused = false;
        isRestart = true;
        GA.API.Design.NewEvent("LevelRestart");
        GA.API.Design.NewEvent("LevelRestart:LivesAtRestart",ScoreController.instance.Lives);
        AdvertCenter.instance.HideBanner();
        Application.LoadLevel(Application.loadedLevel);
        LastPlayerPositions = new List<Vector3>();
    }

    public static void LoadMainMenu(bool save = false, MainMenuGUI.GUIStateOptions GUIState = MainMenuGUI.GUIStateOptions.Levels)
    {
        if (save) SaveLevel();
        isPaused = false;
        isRestart = false;
        Time.timeScale = 1;
        LastPlayerPositions = new List<Vector3>();
        SoundController.instance.StopTrack();
        SoundController.instance.StopAllClips();
        AdvertCenter.instance.HideBanner();
        Resources.UnloadUnusedAssets();
        MainMenuGUI.GUIState = GUIState;
        Application.LoadLevel("MainMenu");
    }

    public static void SaveLevel()
    {
        Debug.Log("Attempting to save level");
        try
        {
            CurrentLevelTime = 0;
            System.Xml.XmlNodeList xnList = MainMenuGUI.Levels.SelectNodes("//Levels/Group")[MainMenuGUI.CurrentLevelGroup].ChildNodes;
            System.Xml.XmlNode xn = xnList[Application.loadedLevel - MainMenuGUI.GetLevelData(MainMenuGUI.CurrentLevelGroup,0).LevelNumber];


            if (xn != null)
            {
                if (xn.Attributes[1].Value == "-1" && MainMenuGUI.CurrentLevelGroup == 0)
                    AchivementsHandler.instance.IncrementAchievement("Welcome to the Gravity Badgers");
                if (ScoreController.instance.Score > System.Xml.XmlConvert.ToDouble(xn.Attributes[1].Value))
                {
                    int PreviousScore = int.Parse(xn.Attributes[1].Value);
                    if (PreviousScore < 0) PreviousScore = 0;
                    AchivementsHandler.instance.IncrementAchievement("Gravity Badger Captain", ScoreController.instance.Score - PreviousScore);
                    AchivementsHandler.instance.IncrementAchievement("Gravity Badger Colonel", ScoreController.instance.Score - PreviousScore);
                    AchivementsHandler.instance.IncrementAchievement("Gravity Badger Commander", ScoreController.instance.Score - PreviousScore);
                    TotalScore += ScoreController.instance.Score - PreviousScore;
                    if (ScoreController.instance.Score == 3)
                        AchivementsHandler.instance.UnlockAchivement("Badger of Honour");
                    if (ScoreController.instance.isBoss)
                    {

                        switch (MainMenuGUI.CurrentLevelGroup)
                        {
                            case 1:
                                AchivementsHandler.instance.UnlockAchivement("Opened up a whole can of worms");
                                if (ScoreController.instance.Score == 3)
                                    AchivementsHandler.instance.UnlockAchivement("Come at me Badger!");
                                break;
                            case 2:
                                AchivementsHandler.instance.UnlockAchivement("Won't worm your way out of this one");
                                if (ScoreController.instance.Score == 3)
                                    AchivementsHandler.instance.UnlockAchivement("Who are you calling a skunk?");
                                break;
                            case 3:
                                AchivementsHandler.instance.UnlockAchivement("You spineless coward!");
                                if (ScoreController.instance.Score == 3)
                                    AchivementsHandler.instance.UnlockAchivement("Setting you up for a fall");
                                break;
                            case 4:
                                AchivementsHandler.instance.UnlockAchivement("Let's finish this worm");
                                if (ScoreController.instance.Score == 3)
                                    AchivementsHandler.instance.UnlockAchivement("Honey Badger don't give a...");
                                break;
                        }
                    }
                    if (PlayerController.instance.IsKilled() && !GameGUIController.IsSkipping)
                    {
                        xn.Attributes[1].Value = (-1).ToString();
                    }
                    else
                    {
                        xn.Attributes[1].Value = ScoreController.instance.Score.ToString();
                    }
                    MainMenuGUI.Levels.Save(Application.persistentDataPath + "/Levels.xml");
                }
            }
            Debug.Log("Saved");
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public static void UnlockNextGroup()
    {
        if (MainMenuGUI.CurrentLevelGroup + 1 < NumberOfGroups && MainMenuGUI.Levels.SelectNodes("//Levels/Group")[MainMenuGUI.CurrentLevelGroup + 1].Attributes[3].Value != "Buy")
        {
            MainMenuGUI.Levels.SelectNodes("//Levels/Group")[MainMenuGUI.CurrentLevelGroup + 1].Attributes[3].Value = "False";
            MainMenuGUI.Levels.Save(Application.persistentDataPath + "/Levels.xml");
            if (MainMenuGUI.CurrentLevelGroup > 1) AchivementsHandler.instance.IncrementAchievement("Committed to the fight");
        }
        MainMenuGUI.CurrentLevelGroup++;
    }

    public static void DrawLastPositions(int start, Matrix4x4 GuideMatrix)
    {
        
        
        if (showPath)
        {
            if (LastPlayerPositions.Count>2)
                Graphics.DrawMesh(BarMesh, LastPlayerPositions[0] + Vector3.back * 9.5f, Quaternion.EulerAngles(0, 0, lastLaunchAngle), LineMaterial, 0);
            
            for (int i = start % 10; i < LastPlayerPositions.Count; i += 10)
            {
                if (DotMaterials.Count <= i / 10) DotMaterials.Add(new Material(DotMaterial));
                Material temp = DotMaterials[i / 10];
                Color tempC = temp.color;
                tempC.a = 1 - (float)i / LastPlayerPositions.Count;
                temp.color = tempC;
                Matrix4x4 tempM = Matrix4x4.TRS(LastPlayerPositions[i] + Vector3.back * 9.5f, Quaternion.identity, Vector3.one * .2f * tempC.a);
                Graphics.DrawMesh(DotMesh, tempM, temp, 0);
            }
        }
    }

    public static Mesh CreateArc(float Radius, float ArcLength, int Segments)
    {
        bool CutArc = false;
        if (ArcLength>Radius*2 * Mathf.PI)
        {
            ArcLength = Radius*2 * Mathf.PI;
            CutArc = true;
        }
        float Angle = ArcLength / (Radius *Segments);
        float CurrentAngle = 0;
        Mesh Mesh = new Mesh();
        Vector3[] Verticies = new Vector3[4 * Segments];

        Vector2[] UVs = new Vector2[4 * Segments];
        int[] Triangles = new int[24 * Segments + (CutArc ? 24 : 0)];
        try
        {
            for (int i = 0; i < Segments; i++)
            {
                int v = i * 4;
                if (i == Mathf.FloorToInt(Segments / 2f) || i == Mathf.CeilToInt(Segments / 2f))
                {
                    Verticies[v + 0] = new Vector3((Radius + 0.00f) * Mathf.Sin(CurrentAngle), (Radius + 0.00f) * Mathf.Cos(CurrentAngle), -.1f);
                    Verticies[v + 1] = new Vector3((Radius + 0.15f) * Mathf.Sin(CurrentAngle), (Radius + 0.15f) * Mathf.Cos(CurrentAngle), -.1f);
                    Verticies[v + 2] = new Vector3((Radius + 0.00f) * Mathf.Sin(CurrentAngle), (Radius + 0.00f) * Mathf.Cos(CurrentAngle), .1f);
                    Verticies[v + 3] = new Vector3((Radius + 0.15f) * Mathf.Sin(CurrentAngle), (Radius + 0.15f) * Mathf.Cos(CurrentAngle), .1f);
                }
                else
                {
                    Verticies[v + 0] = new Vector3((Radius + 0.00f) * Mathf.Sin(CurrentAngle), (Radius + 0.00f) * Mathf.Cos(CurrentAngle), -.1f);
                    Verticies[v + 1] = new Vector3((Radius + 0.05f) * Mathf.Sin(CurrentAngle), (Radius + 0.05f) * Mathf.Cos(CurrentAngle), -.1f);
                    Verticies[v + 2] = new Vector3((Radius + 0.00f) * Mathf.Sin(CurrentAngle), (Radius + 0.00f) * Mathf.Cos(CurrentAngle), .1f);
                    Verticies[v + 3] = new Vector3((Radius + 0.05f) * Mathf.Sin(CurrentAngle), (Radius + 0.05f) * Mathf.Cos(CurrentAngle), .1f);
                }
                CurrentAngle += Angle;

                UVs[v + 0] = new Vector2(0, 0);
                UVs[v + 1] = new Vector2(0, 1);
                UVs[v + 2] = new Vector2(1, 0);
                UVs[v + 3] = new Vector2(1, 1);
                if (i>0)
                {
                    Triangles[v*6] = v;
                    Triangles[v*6 + 1] = v + 2;
                    Triangles[v*6 + 2] = v -4;
                    Triangles[v*6 + 3] = v + 2;
                    Triangles[v*6 + 5] = v -4;
                    Triangles[v*6 + 4] = v -2;
                    Triangles[v*6 + 6] = v +1;
                    Triangles[v*6 + 7] = v;
                    Triangles[v*6 + 8] = v -3;
                    Triangles[v*6 + 9] = v;
                    Triangles[v*6 +10] = v -4;
                    Triangles[v*6 +11] = v -3;
                    Triangles[v*6 +12] = v +1;
                    Triangles[v*6 +13] = v -3;
                    Triangles[v*6 +14] = v -1;
                    Triangles[v*6 +15] = v +1;
                    Triangles[v*6 +16] = v -1;
                    Triangles[v*6 +17] = v +3;
                    Triangles[v*6 +18] = v -1;
                    Triangles[v*6 +19] = v +2;
                    Triangles[v*6 +20] = v +3;
                    Triangles[v*6 +21] = v -1;
                    Triangles[v*6 +23] = v +2;
                    Triangles[v * 6 + 22] = v - 2;
                    if (i == Segments-1 && CutArc)
                    {
                        Triangles[v*6 +24] = 0;
                        Triangles[v*6 +25] = v +2;
                        Triangles[v*6 +26] = v;
                        Triangles[v*6 +27] = v +2;
                        Triangles[v*6 +28] = 0;
                        Triangles[v*6 +29] = 2;
                        Triangles[v*6 +30] = 1;
                        Triangles[v*6 +31] = v;
                        Triangles[v*6 +32] = v +1;
                        Triangles[v*6 +33] = 1;
                        Triangles[v*6 +34] = 0;
                        Triangles[v*6 +35] = v;
                        Triangles[v*6 +36] = 3;
                        Triangles[v*6 +37] = 1;
                        Triangles[v*6 +38] = v +1;
                        Triangles[v*6 +39] = v +3;
                        Triangles[v*6 +40] = 3;
                        Triangles[v*6 +41] = v +1;
                        Triangles[v*6 +42] = v +3;
                        Triangles[v*6 +43] = v +2;
                        Triangles[v*6 +44] = 3;
                        Triangles[v*6 +45] = 3;
                        Triangles[v*6 +46] = v +2;
                        Triangles[v*6 +47] = 2;
                    }
                }
            }
        }
        catch (IndexOutOfRangeException e)
        {
            Debug.Log(e.Message);
        }
        Mesh.vertices = Verticies;
        Mesh.triangles = Triangles;
        Mesh.uv = UVs;
        Mesh.RecalculateNormals();
        Mesh.RecalculateBounds();
        Mesh.name = "Arc";
        return Mesh;
    }
}
