/*
 * Runs the in-level overlay: the HUD, the pause trigger, pinch zoom, and the chapter-unlock,
 * game-end, fail and win screens that take over once the level ends. Awake picks the level music
 * and records session stats. Update advances level time and decides whether the pause menu may be
 * open. OnGUI then checks the screen flags (showChapterUnlockScreen, showGameEndScreen) and the
 * player state (killed, won) in a fixed priority, so exactly one screen draws per pass. The end
 * screens pace their animations from LevelEndTimer.Position and hand control to State to restart,
 * load the next level or return to the menu.
 */
using UnityEngine;
using System;

public class GameGUIController : MonoBehaviour {

	public Transform Player;
	/// <summary>
	/// Filled from PlayerController.instance in Start, so any inspector value is replaced.
	/// </summary>
	public PlayerController PlayerScript;
	//Textures
	public float pieValue = 1.0f;
	public Texture2D TopDoor;
	public Texture2D PieHalf;
	public Texture2D GoldMedal;
	public Texture2D Finished;
	public Texture2D Complete;
	public Texture2D CharacterUnlocked;
	public Texture2D ChapterUnlocked;
	public Texture2D Failed;
	public Texture2D EndBackground;
	public Texture2D LifeIcon;
	/// <summary>
	/// Indexed by the current life count, so it needs one texture for each life value that can
	/// occur, starting at zero.
	/// </summary>
	public Texture2D[] LifeCount;
	public Transform PauseCamera;
	public Texture2D BuyScreen;
	public Texture2D BuyScreen2;
	/// <summary>
	/// Indexed by State.CurrentLanguage.index in ChapterUnlock, so every language index must be
	/// below the array length.
	/// </summary>
	public string[] BuyText = new string[9];
	public Texture2D EndScreenImage;
	public Texture2D EndScreenTextBox;
	public Texture2D EndScreenText;

	//Particles
	public Transform StarGetParticle;
	public Transform StarMissParticle;
	public Transform FailStampParticle;
	public Transform Ship;

	//Styles
	public GUIStyle PauseButton;
	public GUIStyle BuyButton;
	public GUIStyle EndTextStyle01;
	public GUIStyle EndTextStyle02;
	public GUIStyle BackButton;
	public GUIStyle XButton;
	public GUIStyle MenuButton;
	public GUIStyle MusicButton;
	public GUIStyle GuideButton;
	public GUIStyle ResetButton;
	public GUIStyle NextButton;
	public GUIStyle LockedNextButton;
	public GUIStyle EnergyCore;
	public AnimatedTexture EnergyCoreFrames;
	public float levelSkipTime = 10.0f;
	public GUIStyle Star;

	// members
	//textures
	private IncrementingNumber topDoorPos = new IncrementingNumber((int)(-Screen.height*0.5f), 0, (int)(-Screen.height*0.5f), -10);
	private IncrementingNumber bottomDoorPos = new IncrementingNumber((int)(Screen.height*0.5f), (int)(Screen.height*0.5f), 0, 10);
	private IncrementingNumber LevelEndTimer = new IncrementingNumber(0, 150, 0, 1);
	private float StarPositionTimer;
	/// <summary>
	/// Percent chance, out of 100, that finishing a normal level shows an ad before the next level
	/// loads.
	/// </summary>
	private int AdShowChance = 20;
	/// <summary>
	/// Squared finger separation from the previous frame of a two-touch gesture. Zero means no
	/// pinch was in progress.
	/// </summary>
	private float lastPinchDistance = 0f;

	// getters
	public static bool IsSkipping { 
		// Reports false when no controller exists, so callers outside a level can query it.
		get { if(instance) return instance.Skipping; else return false; }
	}

	/// <summary>
	/// When set, OnGUI draws nothing at all while the skip sequence plays.
	/// </summary>
	private bool Skipping = false;
	private bool showChapterUnlockScreen = false;
	private bool showGameEndScreen = false;

	// references
	public static GameGUIController instance;


	/// <summary>
	/// On suspend, reports the seconds played since State.SessionStartTime. On resume, reports the
	/// local hour as a fraction (14:30 gives 14.5) and restarts the session clock, so the next
	/// suspend measures only the new stretch.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if(pauseStatus == true) {
			GA.API.Design.NewEvent("GameSessionEnd:PlayTime", Time.realtimeSinceStartup - State.SessionStartTime);
		} else {
			GA.API.Design.NewEvent("GameSessionStart:LocalTime", DateTime.Now.Hour + DateTime.Now.Minute / 60f);
			State.SessionStartTime = Time.realtimeSinceStartup;
		}
	}


	/// <summary>
	/// Sets the static instance before any Start runs. Normal levels pick a music track by level
	/// group 0 to 5; any other group, and every boss level, starts no track here.
	/// </summary>
	void Awake() {
		instance = this;
		if(!ScoreController.instance.isBoss) {
			switch(MainMenuGUI.CurrentLevelGroup) {
			case 0:
				SoundController.instance.PlayTrack("GB_Audio_Music_Tutorial", true, 0.8f);
				break;
			case 1:
				SoundController.instance.PlayTrack("GB_Audio_Music_In Game 01", true, 0.8f);
				break;
			case 2:
				SoundController.instance.PlayTrack("GB_Audio_Music_In Game 02", true, 0.8f);
				break;
			case 3:
				SoundController.instance.PlayTrack("GB_Audio_Music_In Game 03", true, 0.8f);
				break;
			case 4:
				SoundController.instance.PlayTrack("GB_Audio_Music_In Game 04", true, 0.8f);
				break;
			case 5:
				SoundController.instance.PlayTrack("GB_Audio_Music_In Game 05", true, 0.8f);
				break;
			}
		}

		// Restarts are not counted as newly played levels.
		if(!State.isRestart)
			State.SessionLevelsPlayed++;

		AdvertCenter.instance.ShowBanner();
	}

	// Use this for initialization
	void Start () {
		// Start needs PlayerController.instance to have been set by the time it runs. It then
		// takes the life icon from the selected character's data.
		Resources.UnloadUnusedAssets();

		//Local References
		PlayerScript = PlayerController.instance;
		Player = PlayerScript.transform;
		LifeIcon = PlayerScript.CharacterData[(int)PlayerScript.Character].LifeIcon;
	}

	void Pause() {
		State.isPaused = true;
		DimScreen.instance.Alpha = 0.7f;
		PauseCamera.active = true;
	}

	public void UnPause() {
		State.isPaused = false;
		PauseCamera.active = false;
	}

	// Update is called once per frame
	void Update () {
		// Runs on every frame, whether or not the game is paused.
		State.CurrentLevelTime += Time.deltaTime;

		//wait until the end of the level before enabling the pause menu
		if(PlayerController.instance.IsKilled() || PlayerController.instance.HasWon() || State.CutScenePlaying || (!ScoreController.instance.isBoss && GoalController.instance.PlayerEntered)) {
			UnPause();
		} else if(Input.GetKeyDown("escape")) {
			Pause();
		} 

		// Pinch zoom works only on non-boss levels. It compares the squared distance between two
		// touches with last frame's value. With last 10000, now 10900 and a screen height of 900,
		// deltaDistance = 2*900/900 = 2, and the orthographic size shrinks by 0.02, zooming in.
		if(!ScoreController.instance.isBoss && Input.touchCount > 1) {
			float TouchSep = (Input.GetTouch(1).position - Input.GetTouch(0).position).sqrMagnitude;
			float deltaDistance = lastPinchDistance;
			// On the first frame of a pinch lastPinchDistance is 0, so deltaDistance stays 0 and
			// the camera does not jump.
			if(deltaDistance != 0) {
				deltaDistance = 2.0f*(TouchSep - lastPinchDistance)/Screen.height;
			}
			// Zooms only toward the 6 to 10 range, and the clamp that follows catches any
			// overshoot from a large step.
			if(Camera.mainCamera.orthographicSize > 6 && deltaDistance > 0 ||
				Camera.mainCamera.orthographicSize < 10 && deltaDistance < 0)
				Camera.mainCamera.orthographicSize -= deltaDistance * 0.01f;
			if(Camera.mainCamera.orthographicSize < 6) 
				Camera.mainCamera.orthographicSize = 6;
			else if(Camera.mainCamera.orthographicSize > 10)
				Camera.mainCamera.orthographicSize = 10;

			lastPinchDistance = TouchSep;
		} else {
			// Clears the baseline whenever fewer than two touches are down, so the next pinch
			// starts fresh.
			lastPinchDistance = 0;
		}
	}

	void OnGUI ()
	{
		// Priority order is chapter unlock, then game end, then fail, then win, then the HUD.
		// Earlier flags hide the later screens even after the player has won.
		if(!Skipping)
		{
			if(showChapterUnlockScreen)
			{
				ChapterUnlock();
			}
			else if(showGameEndScreen)
			{
				EndScreen();
			}
			else if(PlayerScript.IsKilled())
			{
				FailScreen();
			}
			else if(PlayerScript.HasWon())
			{
				// A boss win shows the character-unlock screen only while the current group's
				// character is still locked. Otherwise the normal star screen is used.
				if(ScoreController.instance.isBoss && !MainMenuGUI.instance.Characters[MainMenuGUI.CurrentLevelGroup].Unlocked)
				{	
					BossWinScreen(new Rect(Screen.width*0.3f, 0, Screen.width*0.4f, Screen.height));
				}
				else
				{
					WinScreen(new Rect(Screen.width*0.3f, 0, Screen.width*0.4f, Screen.height));
				}
			}
			else
			{
				// The pause button is hidden once the goal is reached. Returning right after Pause
				// skips the HUD for that pass.
				if (!State.isPaused && !(GoalController.instance != null && GoalController.instance.PlayerEntered))
				{
					if (GUI.Button(
						new Rect(Screen.width*0.9f, Screen.height*0.04f, Screen.width*0.0675f, Screen.width*0.0675f),
						string.Empty,
						PauseButton))
					{   
						Pause();
						return;
					}}

					if(!State.isPaused)
					{
						if(!ScoreController.instance.isBoss)
						{		
							EnergyCore.onNormal.background = EnergyCoreFrames.Texture();
							// Each of the three energy cores lights when live exceeds its index.
							// With Points 2 and Lives 3, live is 2, so the first two cores are
							// lit.
							int live = (ScoreController.instance.Points - 3 + ScoreController.instance.Lives);
							GUI.Toggle(
								new Rect(Screen.width*0.07f, Screen.width*0.08f, Screen.width*0.03f, Screen.width*0.03f),
								live > 0,
								string.Empty,
								EnergyCore);
							GUI.Toggle(
								new Rect(Screen.width*0.108f, Screen.width*0.074f, Screen.width*0.03f, Screen.width*0.03f),
								live > 1,
								string.Empty,
								EnergyCore);
							GUI.Toggle(
								new Rect(Screen.width*0.13f, Screen.width*0.044f, Screen.width*0.03f, Screen.width*0.03f),
								live > 2,
								string.Empty,
								EnergyCore);
						}

						GUI.DrawTexture(new Rect(Screen.width*0.015f, Screen.width*0.01f, Screen.width*0.11f, Screen.width*0.072f),LifeIcon);

						// Negative lives are clamped to index 0 so the texture lookup stays in
						// range.
						GUI.DrawTexture(new Rect(Screen.width*0.087f, Screen.width*0.037f, Screen.width*0.03f, Screen.width*0.03f),LifeCount[ScoreController.instance.Lives >= 0? ScoreController.instance.Lives : 0] );
					}
				}
			}
		}

	void ChapterUnlock ()
	{
		// Builds a 16:9 area at full screen height, centred horizontally. At 1280x600 it is 1066.8
		// wide with an x offset of 106.6.
		float MenuWidth = Screen.height*1.778f;
		float MenuHeight = Screen.height;
		float MenuXOffset = 0.5f*(Screen.width - MenuWidth);
		float MenuYOffset = 0;

		if(State.CurrentLanguage.systemLanguage == SystemLanguage.English)
			GUI.DrawTexture(new Rect(MenuXOffset , MenuYOffset, MenuWidth, MenuHeight),BuyScreen);
		else
			GUI.DrawTexture(new Rect(MenuXOffset , MenuYOffset, MenuWidth, MenuHeight),BuyScreen2);

		GUI.Label(new Rect(MenuWidth*0.42f-MenuXOffset, MenuHeight*0.85f, MenuWidth*0.167f, MenuHeight*0.1f),BuyText[State.CurrentLanguage.index], BuyButton);

		// Menu Buttons
		if(GUI.Button(new Rect(0, Screen.height*0.05f+Screen.width*0.05f,Screen.width, Screen.height),
		              string.Empty,
		              BuyButton) || 
				GUI.Button(new Rect(Screen.width * 0.07f, 0,Screen.width, Screen.height),
		              	   string.Empty,
		                   BuyButton))
		{
			SoundController.instance.PlayClip ("GB_Audio_Sound Effects_Button Press", 1f);
			PurchaseManager.BuyProduct("Skip5");
		}
		else if (
			PurchaseManager.HasBoughtProduct() || //Skip for those who bought the full game
			GUI.Button(new Rect(Screen.width*0.02f, Screen.height*0.05f, Screen.width*0.05f, Screen.width*0.05f),
		           string.Empty,
		           XButton))
		{
			//Close this window.
			SoundController.instance.StopAllClips();
			SoundController.instance.PlayClip ("GB_Audio_Sound Effects_Button Press", 1f);
			showChapterUnlockScreen = false;
			State.LoadNextLevel();
		}
	}

	/// <summary>
	/// Drawn after the final chapter. A tap anywhere reports total play time and score, then opens
	/// the main menu at the credits.
	/// </summary>
	void EndScreen ()
	{
		float MenuWidth = Screen.height*1.778f;
		float MenuHeight = Screen.height;
		float MenuXOffset = 0.5f*(Screen.width - MenuWidth);
		float MenuYOffset = 0;

		GUI.DrawTexture(new Rect(MenuXOffset , MenuYOffset, MenuWidth, MenuHeight),EndScreenImage);
		GUI.DrawTexture(new Rect(0 , Screen.height*0.8f, Screen.width, Screen.height*0.2f),EndScreenTextBox);
		GUI.DrawTexture(new Rect(Screen.width*0.5f-Screen.height*0.305f, Screen.height*0.85f, Screen.height*0.61f, Screen.height*0.1f),EndScreenText);

		SoundController.instance.PlayTrack("GB_Audio_Music_Frontend Music 02", true, 0.8f);
		
		if(GUI.Button(new Rect(0, 0,Screen.width, Screen.height),
		              string.Empty,
		              BuyButton) )
		{
			//Close this window.
			SoundController.instance.StopAllClips();
			SoundController.instance.PlayClip ("GB_Audio_Sound Effects_Button Press", 1f);
			showChapterUnlockScreen = false;
			GA.API.Design.NewEvent("GameComplete:TotalPlayTime", State.TotalPlayTime);
			GA.API.Design.NewEvent("GameComplete:TotalScore", State.TotalScore);
			State.LoadMainMenu(true, MainMenuGUI.GUIStateOptions.Credits);
		}
	}
	
	/// <summary>
	/// Characters are drawn from last to first. Unlocked ones show their art and name. Other locked
	/// ones show only the locked art. The current group's character gets a star burst when Position
	/// is 100, then its locked overlay fades out.
	/// </summary>
	void BossWinScreen (Rect position)
	{
		int Timer = this.LevelEndTimer.Position;
		
		Rect characterRect = new Rect(position.width*0.5f, position.height*0.6f, 0, 0);
		
		for(int i = MainMenuGUI.instance.Characters.Length-1; i >= 0; i--)
		{  
			Rect temp = MiscMethods.ScreenPercentageToPixels(MainMenuGUI.instance.Characters[i].UnlockedScreenPos, MiscMethods.Axis.y);
			if(MainMenuGUI.instance.Characters[i].Unlocked)
			{
				GUI.DrawTexture(temp, MainMenuGUI.instance.Characters[i].CharacterTexture);
				GUI.DrawTexture(new Rect(temp.x + (temp.width - Screen.width*0.13f)/2, Screen.height*0.71f, Screen.width*0.13f, Screen.width*0.0325f), MainMenuGUI.instance.Characters[i].Name);
			}
			else if(MainMenuGUI.CurrentLevelGroup == i)
			{
				GUI.DrawTexture(temp, MainMenuGUI.instance.Characters[i].CharacterTexture);
				GUI.DrawTexture(new Rect(temp.x + (temp.width - Screen.width*0.13f)/2, Screen.height*0.71f, Screen.width*0.13f, Screen.width*0.0325f), MainMenuGUI.instance.Characters[i].Name);
				if(Timer == 100)
				{
					Vector2 StarPosition = new Vector2();
					// UnlockedScreenPos is used here as viewport fractions, aiming at a quarter
					// across and halfway down the character's box.
					StarPosition.x = MainMenuGUI.instance.Characters[i].UnlockedScreenPos.x + MainMenuGUI.instance.Characters[i].UnlockedScreenPos.width/4;
					StarPosition.y = MainMenuGUI.instance.Characters[i].UnlockedScreenPos.y + MainMenuGUI.instance.Characters[i].UnlockedScreenPos.height/2;
					
					Instantiate(StarGetParticle, ScoreController.instance.ScoreCamera.ViewportToWorldPoint(StarPosition),Quaternion.identity);
				}
				else if(Timer > 100)
				{
					// Alpha runs from 1 toward 0 as Position goes from 100 to 150. At 125 it is
					// 0.5.
					GUI.color = new Color(1,1,1,(150-Timer)/50.0f);
				}
				GUI.DrawTexture(temp, MainMenuGUI.instance.Characters[i].LockedTexture);
				// Resetting the tint keeps the fade from affecting anything drawn afterwards.
				GUI.color = Color.white;
			}
			else
			{
				GUI.DrawTexture(temp, MainMenuGUI.instance.Characters[i].LockedTexture);
			}
		}
		
		GUI.DrawTexture(new Rect(Screen.width*0.2f, Screen.height*0.05f, Screen.width*0.6f, Screen.width*0.075f),CharacterUnlocked);
		
		GUI.BeginGroup(position);	
		
		if(GUI.Button(new Rect(position.width*0.167f, position.height*0.8f, position.width*0.25f, position.width*0.25f),
		              string.Empty,
		              ResetButton))
		{
			SoundController.instance.StopAllClips();
			SoundController.instance.PlayClip ("GB_Audio_Sound Effects_Button Press", 1f);
			State.RestartLevel();
		}
		
		if(GUI.Button(new Rect(position.width*0.583f, position.height*0.8f, position.width*0.25f, position.width*0.25f),
		              string.Empty,
		              MenuButton))
		{
			SoundController.instance.StopAllClips();
			SoundController.instance.PlayClip ("GB_Audio_Sound Effects_Button Press", 1f);
			// The second-to-last group is treated as the last chapter, so its boss leads to the
			// game-end screen instead of another level.
			if(MainMenuGUI.CurrentLevelGroup == State.NumberOfGroups - 2)
			{
				showGameEndScreen = true;
			}
			else
			{
				active = false;
				State.LoadNextLevel();
			}
		}
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Animates up to three stars, one every 25 steps of LevelEndTimer.Position. Each star flies
	/// from a zero-size rect at the group's centre into its slot. When it lands at 50, 75 and 100,
	/// a get or miss particle spawns, decided by Score exceeding 0, 1 or 2, along with a swoosh.
	/// After 100 a banner zooms in.
	/// </summary>
	void WinScreen(Rect position)
	{
		GUI.BeginGroup(position);	
		
		// winning screen stuff

		int Timer = this.LevelEndTimer.Position;

		Rect StarStart = new Rect(position.width*0.5f, position.height*0.6f, 0, 0);

		// Stars bob by 15 pixels on a cosine that advances half a radian per second of frame time.
		StarPositionTimer += Time.deltaTime*0.5f;
		float starUpDown = 15* Mathf.Cos(StarPositionTimer);
		
		if(Timer >= 25 && Timer < 50)
			GUI.Toggle(LerpRect(StarStart, new Rect(0, position.height*0.35f, position.width*0.33f, position.width*0.33f), ((float)Timer-25)/25),
		        ScoreController.instance.Score > 0,
		        string.Empty, 
		        Star);
		else if(Timer == 50)
		{
			if(ScoreController.instance.Score > 0)
				Instantiate(StarGetParticle, ScoreController.instance.ScoreCamera.ScreenToWorldPoint(new Vector2(position.x + position.width*0.165f, position.y + position.height*0.515f))+Vector3.forward,Quaternion.identity);
			else
				Instantiate(StarMissParticle, ScoreController.instance.ScoreCamera.ScreenToWorldPoint(new Vector2(position.x + position.width*0.165f, position.y + position.height*0.515f))+Vector3.forward,Quaternion.identity);

			SoundController.instance.PlayClip("GB_Audio_Sound Effects_Orb Swoosh 01",0.7f);
		}
		else if(Timer > 50 && Timer < 75)
		{
			GUI.Toggle(new Rect(0, position.height*0.35f + starUpDown, position.width*0.33f, position.width*0.33f),
		        ScoreController.instance.Score > 0,
		        string.Empty, 
		        Star);
			GUI.Toggle(LerpRect(StarStart, new Rect(position.width*0.33f, position.height*0.35f, position.width*0.33f, position.width*0.33f), ((float)Timer-50)/25),
		        ScoreController.instance.Score > 1,
		        string.Empty, 
		        Star);
		}
		else if(Timer == 75)
		{
			if(ScoreController.instance.Score > 1)
				Instantiate(StarGetParticle, ScoreController.instance.ScoreCamera.ScreenToWorldPoint(new Vector2(position.x + position.width*0.495f, position.y + position.height*0.515f))+Vector3.forward,Quaternion.identity);
			else
				Instantiate(StarMissParticle, ScoreController.instance.ScoreCamera.ScreenToWorldPoint(new Vector2(position.x + position.width*0.495f, position.y + position.height*0.515f))+Vector3.forward,Quaternion.identity);

			SoundController.instance.PlayClip("GB_Audio_Sound Effects_Orb Swoosh 02",0.7f);
		}
		else if(Timer > 75 && Timer < 100)
		{
			GUI.Toggle(new Rect(0, position.height*0.35f + starUpDown, position.width*0.33f, position.width*0.33f),
		        ScoreController.instance.Score > 0,
		        string.Empty, 
		        Star);
			GUI.Toggle(new Rect(position.width*0.33f, position.height*0.35f + starUpDown, position.width*0.33f, position.width*0.33f),
		        ScoreController.instance.Score > 1,
		        string.Empty, 
		        Star);
			GUI.Toggle(LerpRect(StarStart, new Rect(position.width*0.66f, position.height*0.35f, position.width*0.33f, position.width*0.33f), ((float)Timer-75)/25),
		        ScoreController.instance.Score > 2,
		        string.Empty, 
		        Star);
		}
		else if(Timer == 100)
		{
			if(ScoreController.instance.Score > 2)
				Instantiate(StarGetParticle, ScoreController.instance.ScoreCamera.ScreenToWorldPoint(new Vector2(position.x + position.width*0.825f, position.y + position.height*0.515f))+Vector3.forward,Quaternion.identity);
			else
				Instantiate(StarMissParticle, ScoreController.instance.ScoreCamera.ScreenToWorldPoint(new Vector2(position.x + position.width*0.825f, position.y + position.height*0.515f))+Vector3.forward,Quaternion.identity);

			SoundController.instance.PlayClip("GB_Audio_Sound Effects_Orb Swoosh 03",0.7f);
		}
		else if(Timer > 100)
		{
			GUI.Toggle(new Rect(0, position.height*0.35f + starUpDown, position.width*0.33f, position.width*0.33f),
			        ScoreController.instance.Score > 0,
			        string.Empty, 
			        Star);
			GUI.Toggle(new Rect(position.width*0.33f, position.height*0.35f + starUpDown, position.width*0.33f, position.width*0.33f),
			        ScoreController.instance.Score > 1,
			        string.Empty, 
			        Star);
			GUI.Toggle(new Rect(position.width*0.66f, position.height*0.35f + starUpDown, position.width*0.33f, position.width*0.33f),
			        ScoreController.instance.Score > 2,
			        string.Empty, 
			        Star);
			if (ScoreController.instance.Score > 2)
			{
				// Three stars bring in the Complete banner. Fewer bring in Finished. Either way
				// the banner shrinks from an oversized rect above the group to its final place
				// over Position 100 to 150.
				GUI.DrawTexture(LerpRect(new Rect(position.width*-0.5f, position.height*-0.8f, position.width*2, position.width*0.5f),new Rect(0, position.height*0.05f, position.width, position.width*0.4f), ((float)Timer-100)/50),Complete);
				if(Timer == 149)
					Instantiate(StarGetParticle, ScoreController.instance.ScoreCamera.ScreenToWorldPoint(new Vector2(position.x + position.width/2, position.height*0.95f-position.width*0.2f))+Vector3.forward,Quaternion.identity);
			}
			else
				GUI.DrawTexture(LerpRect(new Rect(position.width*-0.5f, position.height*-0.8f, position.width*2, position.width*0.5f),new Rect(0, position.height*0.15f, position.width, position.width*0.15f), ((float)Timer-100)/50),Finished);
		}

		if(GUI.Button(new Rect(0, position.height*0.7f, position.width*0.25f, position.width*0.25f),
		              string.Empty,
		              MenuButton))
		{
			// The chapter-unlock screen is offered when the chapter after this one is unpurchased.
			// Otherwise the level list opens.
			if(MainMenuGUI.GetChapterData(MainMenuGUI.CurrentLevelGroup+1).LockState == MenuGUIObjects.LevelGroup.LockStates.unpurchased)
			{
				showChapterUnlockScreen = true;
			}
			else
			{
				SoundController.instance.StopAllClips();
				SoundController.instance.PlayClip ("GB_Audio_Sound Effects_Button Press", 1f);
				State.LoadMainMenu(true, MainMenuGUI.GUIStateOptions.Levels);
			}
		}
		
		if(GUI.Button(new Rect(position.width*0.375f, position.height*0.7f, position.width*0.25f, position.width*0.25f),
		              string.Empty,
		              ResetButton))
		{
			SoundController.instance.StopAllClips();
			SoundController.instance.PlayClip ("GB_Audio_Sound Effects_Button Press", 1f);
			State.RestartLevel();
		}
		
		if(GUI.Button(new Rect(position.width*0.75f, position.height*0.7f, position.width*0.25f, position.width*0.25f),
		              string.Empty,
		              NextButton))
		{
			SoundController.instance.StopAllClips();
			SoundController.instance.PlayClip ("GB_Audio_Sound Effects_Button Press", 1f);
			if(ScoreController.instance.isBoss)
			{
				if(MainMenuGUI.CurrentLevelGroup == State.NumberOfGroups - 2)
				{
					showGameEndScreen = true;
				}
				else if(MainMenuGUI.GetChapterData(MainMenuGUI.CurrentLevelGroup+1).LockState == MenuGUIObjects.LevelGroup.LockStates.unpurchased)
				{
					showChapterUnlockScreen = true;
				}
				else
				{
					State.LoadNextLevel();
				}
			}
			else
			{
				// Reaching the last group's level found by GetLevelData(6, 4) ends the game.
				if(MainMenuGUI.CurrentLevelGroup == State.NumberOfGroups - 1 && 
					MainMenuGUI.GetLevelData(6, 4).LevelNumber == Application.loadedLevel)
				{
					showGameEndScreen = true;
				}
				else if(!PurchaseManager.HasBoughtProduct() && UnityEngine.Random.Range(0,100) < AdShowChance)
					AdvertCenter.instance.ShowAd(delegate(object sender, System.EventArgs args) {
					State.LoadNextLevel();
				     		}
					);
				else
					State.LoadNextLevel();
			}
		}
		
		GUI.EndGroup();
	}
	
	void FailScreen()
	{
		int Timer = this.LevelEndTimer.Position;
		
		// The Failed stamp drops from an oversized off-screen rect to its resting place. Its
		// fraction (Position-25)/125 is 0 at 25 and would reach 1 at 150. The stamp sound and
		// particle fire once, on the step before Max.
		if(Timer >= 25 && Timer < LevelEndTimer.Max)
		{
			GUI.DrawTexture(LerpRect(
				new Rect(-Screen.width*0.2f, -Screen.height*0.8f, Screen.width*1.2f, Screen.width*0.3f),
				new Rect(Screen.width*0.3f, Screen.height*0.35f, Screen.width*0.4f, Screen.width*0.12f),
				((float)(LevelEndTimer.Position-25)/125)),
				Failed);
			
			if(Timer == LevelEndTimer.Max - 1)
			{
				SoundController.instance.PlayClip("GB_Audio_Sound Effects_Level Failed Stamp Sound",0.7f);
				Instantiate(FailStampParticle, ScoreController.instance.ScoreCamera.ScreenToWorldPoint(new Vector2(Screen.width*0.498f, Screen.height*0.55f))+Vector3.forward,Quaternion.identity);
			}
		}
		else if(Timer == LevelEndTimer.Max)
		{
			GUI.DrawTexture(new Rect(Screen.width*0.3f, Screen.height*0.35f, Screen.width*0.4f, Screen.width*0.12f),Failed);
		}
		
		if(GUI.Button(new Rect(Screen.width*0.30f, Screen.height*0.7f, Screen.width*0.1f, Screen.width*0.1f),
		              string.Empty,
		              MenuButton))
		{
			SoundController.instance.StopAllClips();
			SoundController.instance.PlayClip ("GB_Audio_Sound Effects_Button Press", 1f);
			State.LoadMainMenu(true, MainMenuGUI.GUIStateOptions.Levels);
		}
		
		if(GUI.Button(new Rect(Screen.width*0.45f, Screen.height*0.7f, Screen.width*0.1f, Screen.width*0.1f),
		              string.Empty,
		              ResetButton))
		{
			SoundController.instance.StopAllClips();
			SoundController.instance.PlayClip ("GB_Audio_Sound Effects_Button Press", 1f);
			State.RestartLevel();
		}
		
		// Spending a skip hides all GUI through Skipping, clears the dim overlay and spawns the
		// Ship at the origin, turned 180 degrees about y. With no skips left, the locked button
		// calls BuyProduct("Skip5") instead.
		if(State.SkipsLeft > 0)
		{
			if(GUI.Button(new Rect(Screen.width*0.6f, Screen.height*0.7f, Screen.width*0.1f, Screen.width*0.1f),
			              State.SkipsLeft.ToString(),
			              NextButton))
			{
				State.SkipsLeft--;
				SoundController.instance.StopAllClips();
				SoundController.instance.PlayClip ("GB_Audio_Sound Effects_Button Press",1f);
				
				Skipping = true;
				DimScreen.instance.Alpha = 0;
				Instantiate(Ship, Vector3.zero, Quaternion.Euler(0,180,0));
			}
		}
		else
		{
			if (GUI.Button(new Rect (Screen.width * 0.6f, Screen.height * 0.7f, Screen.width * 0.1f, Screen.width * 0.1f),
			               State.SkipsLeft.ToString (),
				               LockedNextButton)) {

				SoundController.instance.PlayClip ("GB_Audio_Sound Effects_Button Press", 1f);
				PurchaseManager.BuyProduct ("Skip5");
			}
		}
	}
	
	/// <summary>
	/// Linear blend of every rect field. Value 0 gives start and 1 gives end. With x from 0 to 100
	/// at Value 0.25, x is 25.
	/// </summary>
	Rect LerpRect (Rect start, Rect end, float Value)
	{
		return new Rect((1-Value)*start.x + Value*end.x, (1-Value)*start.y + Value*end.y, (1-Value)*start.width + Value*end.width, (1-Value)*start.height + Value*end.height);
	}


	public class Pie {
		/// <summary>
		/// Shows one cell of a rows by columns sheet chosen from Value. With 2x2 and Value 0.5,
		/// curValue = ceil(0.5*4) = 2, giving uv x = (2-1-0)/2 = 0.5 and y = (2-1-1)/2 = 0, which
		/// is the right-hand cell of the bottom half of the texture. Cell 0 is the top-right one.
		/// </summary>
		public static void Draw(Rect position, Texture2D texture, float Value, int rows, int columns) {
			int count = rows * columns;
			float curValue = Mathf.Ceil(Value * count);

			Rect uvs = new Rect((columns - 1 - (curValue % columns)) / columns, ( rows - 1 - Mathf.Floor(curValue / columns))/rows, 1.0f/columns, 1.0f / rows);

			GUI.DrawTextureWithTexCoords(position, texture, uvs);


		}
	}

}
