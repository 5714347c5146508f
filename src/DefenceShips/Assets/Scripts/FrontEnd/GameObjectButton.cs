/*
 * Makes a world-space object act as a menu button. It bobs, swaps to the Hover texture and shows a
 * shared tooltip under the cursor, and on release plays a click sound and runs an action chosen by
 * the object's name. Subclasses change the click behaviour by overriding OnClick, and
 * ClickResponce holds the name-based actions such as menu navigation, settings toggles, links and
 * language choice.
 */
using UnityEngine;
using System;

public class GameObjectButton : MonoBehaviour
{
    public string SoundName;

	public Texture2D Normal;
	public Texture2D Hover;
	
	private float phase;
	public bool Bob = true;
	private float amplitude = 0.3f;
	
	public string ToolTipText;
	public TextMesh ToolTipObject;
	public Vector3 ToolTipPosition;
	
	Vector3 StartPos;

	void Awake()
	{
		// A random phase of up to about pi/2 keeps buttons from bobbing in step.
		phase = UnityEngine.Random.Range(0,1.57f);
		
		StartPos = transform.position;
		
		renderer.material.mainTexture = Normal;

	}
	
	void Update()
	{
		if(Bob)
		{
			// Moves up to 0.3 units either side of the start; because time is divided by pi, one
			// full bob takes 2 pi squared, about 19.7 seconds.
			transform.position = StartPos + amplitude * Vector3.up *
				Mathf.Sin(Time.time/Mathf.PI + phase);
		}
		
		// On each frame the left button is up, the idle texture is restored and the tooltip
		// cleared, whether or not the cursor is over the button.
		if(!Input.GetMouseButton(0))
		{
			renderer.material.mainTexture = Normal;
			
			if(ToolTipObject)
			{
				ToolTipObject.text = string.Empty;
			}
		}
	}
	
	void OnMouseUpAsButton()
	{
		OnClick();
	}
	
	void OnMouseOver()
	{
		renderer.material.mainTexture = Hover;

        if (ToolTipObject)
		{
			ToolTipObject.text = ToolTipText;
			// One TextMesh can serve several buttons: it is reparented to whichever button is
			// hovered and placed at that button's local ToolTipPosition.
			ToolTipObject.transform.parent = transform;
			ToolTipObject.transform.localPosition = ToolTipPosition;
		}
	}
	
	void OnMouseExit()
	{
		renderer.material.mainTexture = Normal;

        if (ToolTipObject)
		{
			ToolTipObject.text = string.Empty;
		}
	}

    /// <summary>
    /// Virtual so that subclasses such as GameObjectToggle can replace the click handling. This
    /// version resets the look and plays the press sound before running the action.
    /// </summary>
    protected virtual void OnClick()
    {
        renderer.material.mainTexture = Normal;

        if (ToolTipObject)
        {
            ToolTipObject.text = string.Empty;
        }

        SoundController.instance.PlayClip("GB_Audio_Sound Effects_Button Press", 1);
		
		// Responce should be called last
		ClickResponce();
    }
	
	protected void ClickResponce()
	{
		// Switches on the GameObject's name, so renaming an object changes or removes its action,
		// and names not listed do nothing.
		switch(name)
		{
			case "PlayButton":
			case "OptionsButton":
			case "MediaButton":
				SoundController.instance.PlayTrack("GB_Audio_Music_Frontend Music 02", true, 0.8f);
				// Every MoveOptions in the scene is sent away, with true only for the one on this
				// object or on its parent.
				foreach (MoveOptions m in FindObjectsOfType(typeof(MoveOptions)) as MoveOptions[])
				{
					m.MoveAway(m.gameObject == this.gameObject || m.transform == this.transform.parent);
				}
				break;
			case "ShopButton":
				// Starts a purchase of the product named Skip5.
				PurchaseManager.BuyProduct("Skip5");
				break;
			case "BackButton":
				foreach (MoveOptions m in FindObjectsOfType(typeof(MoveOptions)) as MoveOptions[])
				{
					m.MoveAway(m.gameObject == this.gameObject || m.transform == this.transform.parent);
				}
				break;
			case "SfxButton":
				// Toggles sound and saves the setting to preferences as 1 or 0 so it persists.
				SoundController.instance.active = !SoundController.instance.active;
				PlayerPrefs.SetInt("AudioOn", SoundController.instance.active ? 1 : 0);
				break;
			case "GuideButton":
				// Toggles the guide path and saves it in the same way.
				State.showPath = !State.showPath;
				PlayerPrefs.SetInt("ShowPath", State.showPath ? 1 : 0);
				break;
			case "CreditsButton":
				// Switches the menu to its Credits state, which the credits scroller checks every
				// frame.
				MainMenuGUI.SetGUIState(MainMenuGUI.GUIStateOptions.Credits);
				SoundController.instance.PlayTrack("GB_Audio_Music_Frontend Music Loop", true, 0.8f);
				break;
            case "DeleteButton":
                MainMenuGUI.SetGUIState(MainMenuGUI.GUIStateOptions.Delete);
                break;
			case "MenuButton":
				// Loads the main menu in the Levels state.
				State.LoadMainMenu(false, MainMenuGUI.GUIStateOptions.Levels);
				break;
			case "RestartButton":
				State.RestartLevel();
				break;
			case "AchivementsButton":
				AchivementsHandler.instance.ShowAchievementsUI();
				break;
			case "FacebookButton": 
				// Each social button opens an external page and logs a design event naming it.
				Application.OpenURL(@"http://www.facebook.com/examplestudio");
				GA.API.Design.NewEvent("SocialNetworkView:Facebook");
				break;
			case "MoreAppsButton":
				Application.OpenURL(@"https://play.google.com/store/apps/developer?id=Example+Studio");
				GA.API.Design.NewEvent("SocialNetworkView:MoreApps");
				break;
			case "TwitterButton":
				Application.OpenURL(@"https://twitter.com/ExampleStudio");
				GA.API.Design.NewEvent("SocialNetworkView:Twitter");
				break;
			case "EnglishButton":
				// Language buttons set indices 0 to 9, in the same order as the system-language
				// mapping used on startup, then leave the menu the way the Play button does.
				State.CurrentLanguage = State.Languages[0];
				SoundController.instance.PlayTrack("GB_Audio_Music_Frontend Music 02", true, 0.8f);
				
				foreach (MoveOptions m in FindObjectsOfType(typeof(MoveOptions)) as MoveOptions[])
				{
					m.MoveAway(m.gameObject == this.gameObject || m.transform == this.transform.parent);
				}
				break;
			case "FrenchButton":
				State.CurrentLanguage = State.Languages[1];
				SoundController.instance.PlayTrack("GB_Audio_Music_Frontend Music 02", true, 0.8f);
				
				foreach (MoveOptions m in FindObjectsOfType(typeof(MoveOptions)) as MoveOptions[])
				{
					m.MoveAway(m.gameObject == this.gameObject || m.transform == this.transform.parent);
				}
				break;
			case "GremanButton":
				State.CurrentLanguage = State.Languages[2];
				SoundController.instance.PlayTrack("GB_Audio_Music_Frontend Music 02", true, 0.8f);
				
				foreach (MoveOptions m in FindObjectsOfType(typeof(MoveOptions)) as MoveOptions[])
				{
					m.MoveAway(m.gameObject == this.gameObject || m.transform == this.transform.parent);
				}
				break;
			case "SpanishButton":
				State.CurrentLanguage = State.Languages[3];
				SoundController.instance.PlayTrack("GB_Audio_Music_Frontend Music 02", true, 0.8f);
				
				foreach (MoveOptions m in FindObjectsOfType(typeof(MoveOptions)) as MoveOptions[])
				{
					m.MoveAway(m.gameObject == this.gameObject || m.transform == this.transform.parent);
				}
				break;
			case "ItalianButton":
				State.CurrentLanguage = State.Languages[4];
				SoundController.instance.PlayTrack("GB_Audio_Music_Frontend Music 02", true, 0.8f);
				
				foreach (MoveOptions m in FindObjectsOfType(typeof(MoveOptions)) as MoveOptions[])
				{
					m.MoveAway(m.gameObject == this.gameObject || m.transform == this.transform.parent);
				}
				break;
			case "PortugueseButton":
				State.CurrentLanguage = State.Languages[5];
				SoundController.instance.PlayTrack("GB_Audio_Music_Frontend Music 02", true, 0.8f);
				
				foreach (MoveOptions m in FindObjectsOfType(typeof(MoveOptions)) as MoveOptions[])
				{
					m.MoveAway(m.gameObject == this.gameObject || m.transform == this.transform.parent);
				}
				break;
			case "RussianButton":
				State.CurrentLanguage = State.Languages[6];
				SoundController.instance.PlayTrack("GB_Audio_Music_Frontend Music 02", true, 0.8f);
				
				foreach (MoveOptions m in FindObjectsOfType(typeof(MoveOptions)) as MoveOptions[])
				{
					m.MoveAway(m.gameObject == this.gameObject || m.transform == this.transform.parent);
				}
				break;
			case "ChineseButton":
				State.CurrentLanguage = State.Languages[7];
				SoundController.instance.PlayTrack("GB_Audio_Music_Frontend Music 02", true, 0.8f);
				
				foreach (MoveOptions m in FindObjectsOfType(typeof(MoveOptions)) as MoveOptions[])
				{
					m.MoveAway(m.gameObject == this.gameObject || m.transform == this.transform.parent);
				}
				break;
			case "KoreanButton":
				State.CurrentLanguage = State.Languages[8];
				SoundController.instance.PlayTrack("GB_Audio_Music_Frontend Music 02", true, 0.8f);
				
				foreach (MoveOptions m in FindObjectsOfType(typeof(MoveOptions)) as MoveOptions[])
				{
					m.MoveAway(m.gameObject == this.gameObject || m.transform == this.transform.parent);
				}
				break;
			case "JapaneseButton":
				State.CurrentLanguage = State.Languages[9];
				SoundController.instance.PlayTrack("GB_Audio_Music_Frontend Music 02", true, 0.8f);
				
				foreach (MoveOptions m in FindObjectsOfType(typeof(MoveOptions)) as MoveOptions[])
				{
					m.MoveAway(m.gameObject == this.gameObject || m.transform == this.transform.parent);
				}
				break;
		}
	}
}
