/*
 * Plays a comic as a sequence of panels by panning and resizing one GUI texture across a 1024x600
 * layout scaled to the screen. Awake keeps only the comic for the current level group active and
 * starts its music. Update fades in over the first second, holds each panel for its delay, then
 * eases to the next panel over 1/Speed seconds; on the last panel it fades the image and music out
 * over one second. Stop is reached at the end or through the skip button drawn in OnGUI. It stops
 * the music, restores the volume and loads the group's first level.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComicController : MonoBehaviour 
{
    public List<ComicPanel> Panels = new List<ComicPanel>();

    public int ComicNumber;

	float time;
	public float Speed;
    int index;

    bool Playing = true;

    public GUIStyle skipStyle;
    Color skipColour = Color.white;
	Color fadeColour;
    Rect currentPanelPos;
    Rect nextPanelPos;

    Matrix4x4 ScreenScale = new Matrix4x4();

	// Use this as initialization
    void Awake()
    {
        active = (ComicNumber == MainMenuGUI.CurrentLevelGroup);

        // Maps the 1024x600 layout to the screen: on a 2048x1200 screen both factors are 2.
        ScreenScale.m00 = Screen.width / 1024f;
        ScreenScale.m11 = Screen.height / 600f;
        ScreenScale.m22 = ScreenScale.m00;
        ScreenScale.m33 = ScreenScale.m11;

        // Groups 0 to 4 share one track and group 5 has its own. Any other group goes straight to
        // its level through Stop.
        switch (MainMenuGUI.CurrentLevelGroup)
        {
            case 0:
                SoundController.instance.PlayTrack("GB_Audio_Music_Comic1", false, .8f);
                break;
            case 1:
                SoundController.instance.PlayTrack("GB_Audio_Music_Comic1", false, .8f);
                break;
            case 2:
                SoundController.instance.PlayTrack("GB_Audio_Music_Comic1", false, .8f);
                break;
            case 3:
                SoundController.instance.PlayTrack("GB_Audio_Music_Comic1", false, .8f);
                break;
            case 4:
                SoundController.instance.PlayTrack("GB_Audio_Music_Comic1", false, .8f);
                break;
            case 5:
                SoundController.instance.PlayTrack("GB_Audio_Music_Comic6", false, .8f);
                break;
            default:
                Stop();
                break;
        }
    }

    void Start()
    {
        // Panels must hold at least one entry, since element 0 is read unconditionally.
        currentPanelPos = MiscMethods.MatrixMultRect(ScreenScale, Panels[0].position);
        if(Panels.Count > 1)
            nextPanelPos = MiscMethods.MatrixMultRect(ScreenScale, Panels[1].position);
        guiTexture.pixelInset = currentPanelPos;
		fadeColour = guiTexture.color;
		// Starts the texture at black so the fade-in in Update has something to brighten.
		fadeColour.r = fadeColour.g = fadeColour.b = 0;
		guiTexture.color = fadeColour;
    }

    void Stop()
    {
        SoundController.instance.StopTrack();
        SoundController.instance.MusicVolume(1f);
        Application.LoadLevel(MainMenuGUI.GetLevelData(MainMenuGUI.CurrentLevelGroup, 0).LevelNumber);
        Playing = false;
    }

	// Update is called once per frame
	void Update () 
    {
        if (Playing)
        {
            if (index >= Panels.Count)
            {
                Stop();
            }
            else
            {
                // The skip button's alpha pulses between about 0.33 and 0.99 with a four-second
                // period.
                skipColour.a = Mathf.Sin(Time.timeSinceLevelLoad * Mathf.PI / 2) / 3 + .66f;

                ComicPanel panel = Panels[index];

                // On the last panel, after its delay, the colour falls from 0.5 to 0 and the music
                // volume from 1 to 0 over one second. The index then moves past the end, so the
                // next frame calls Stop.
                if (index == Panels.Count - 1 && time > panel.delay)
                {
                    if (time <= panel.delay + 1)
                    {
                        fadeColour.r = fadeColour.g = fadeColour.b = (panel.delay - time + 1) * 0.5f;
                        SoundController.instance.MusicVolume(panel.delay - time + 1);
                        guiTexture.color = fadeColour;
                    }
                    else
                        index++;
                }
                else if (time > panel.delay + 1 / Speed)
                {
                    index++;
                    currentPanelPos = MiscMethods.MatrixMultRect(ScreenScale, Panels[index].position);
					
					if(index < Panels.Count - 1)
						nextPanelPos = MiscMethods.MatrixMultRect(ScreenScale, Panels[index + 1].position);
                    time = 0.0f;
                }
                else if (time > panel.delay && index < Panels.Count - 1)
                {
                    // The interpolation fraction (time - delay) * Speed runs from 0 to 1 over the
                    // transition.
                    guiTexture.pixelInset = RectLerp(currentPanelPos, nextPanelPos, (time - panel.delay) * Speed);
                }

                // During the level's first second, the image brightens from black to 0.5 and the
                // panel clock is held, so delays count from the end of the fade-in.
                if (Time.timeSinceLevelLoad <= 1.0f)
                {
                    fadeColour.r = fadeColour.g = fadeColour.b = Time.timeSinceLevelLoad * 0.5f;
                    guiTexture.color = fadeColour;
                }
                else
                    time += Time.deltaTime;
            }
        }
	}

    void OnGUI()
    {
        // A square button 6.75% of the screen width wide, placed at 90% across with its bottom
        // edge at 96% of the height.
        Rect screen = new Rect(Screen.width * .9f, Screen.height * .96f - Screen.width * .0675f, Screen.width * .0675f, Screen.width * .0675f);
        // The pulsing tint applies only when the mouse is not over the button, so hovering shows
        // it at full brightness.
        if(!screen.Contains(Event.current.mousePosition))
            GUI.color = skipColour;

        if (GUI.Button(screen, string.Empty, skipStyle))
            Stop();

        // Restores the GUI colour so later GUI drawing is not tinted.
        GUI.color = Color.white;
    }

    Rect RectLerp(Rect Start, Rect End, float Value)
    {
        Rect lerp = new Rect();
        // Cosine easing: inputs 0, 0.5 and 1 map to the same values, but motion is slow near both
        // ends.
        Value = .5f - (Mathf.Cos(Value * Mathf.PI))/2;
        lerp.x = (1 - Value) * Start.x + Value * End.x;
        lerp.y = (1 - Value) * Start.y + Value * End.y;
        lerp.width = (1 - Value) * Start.width + Value * End.width;
        lerp.height = (1 - Value) * Start.height+ Value * End.height;

        return lerp;
    }
}

/// <summary>
/// A panel's position is in 1024x600 layout coordinates; delay is the seconds held before the move
/// to the next panel.
/// </summary>
[System.Serializable]
public class ComicPanel
{
    [SerializeField]
    public Rect position;
    [SerializeField]
    public float delay;
    public bool Visable;

    //constructor
    public ComicPanel(Rect Position, float Delay)
    {
        position = Position;
        delay = Delay;
    }
}
