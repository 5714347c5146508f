/*
 * Shows a sequence of still images full-screen, fading each one in and out over its own length,
 * then loads the next scene. On start it also picks the current language, from saved preferences
 * or else from the system language.
 */
using UnityEngine;

public class IntroVideo : MonoBehaviour
{
	[System.Serializable]
	public class IntroImage
	{
		[SerializeField] public Texture2D image;
		[SerializeField] public float length;
	}
	
	public IntroImage[] images;
	
	float time;
	public int index;
	
	Color colour = new Color(.5f, .5f, .5f, 0);
	
	void Start ()
	{
		// Sizes a 16:9 rectangle to the screen height and centres it: at height 1080 this gives
		// width 1920 with insets of -960 and -540.
		guiTexture.pixelInset = new Rect(
			-Screen.height * 16f/18f, 
			-Screen.height/2, 
			Screen.height * 16f/9f, 
			Screen.height);
		
		int langCode = PlayerPrefs.GetInt("Language", -1);
		
		// If no language's been selected, get the system one
		if(langCode < 0)
		{
			// Codes 0 to 9 index State.Languages, and any language not listed falls back to 0.
			switch(Application.systemLanguage)
			{
				case SystemLanguage.English:
					langCode = 0;
					break;
				case SystemLanguage.French:
					langCode = 1;
					break;
				case SystemLanguage.German:
					langCode = 2;
					break;
				case SystemLanguage.Spanish:
					langCode = 3;
					break;
				case SystemLanguage.Italian:
					langCode = 4;
					break;
				case SystemLanguage.Portuguese:
					langCode = 5;
					break;
				case SystemLanguage.Russian:
					langCode = 6;
					break;
				case SystemLanguage.Chinese:
					langCode = 7;
					break;
				case SystemLanguage.Korean:
					langCode = 8;
					break;
				case SystemLanguage.Japanese:
					langCode = 9;
					break;
				default:
					langCode = 0;
					break;
			}
		}

        State.CurrentLanguage = State.Languages[langCode];
	}
	
	void Update()
	{
		if(index >= images.Length)
		{
			Application.LoadLevel(Application.loadedLevel + 1);
		}
		else
		{
			// Set Image
			guiTexture.texture = images[index].image;
			
			// Fade-int / out
			if(time <= images[index].length * 0.1f)
			{
				// Fades in over the first tenth of the image's length: for length 5, alpha rises
				// over 0.5 s, so at 0.25 s it is 0.5.
				colour.a = time/(images[index].length * 0.1f);
			}
			else if(time >= images[index].length * 0.9f && time < images[index].length)
			{
				// Fades out over the last tenth: for length 5, at 4.75 s alpha is 1 - 0.25/0.5 =
				// 0.5.
				colour.a = 1f - (time - images[index].length * 0.9f)/(images[index].length * 0.1f);
			}
			else if(time >= images[index].length)
			{
				// On the frame that moves to the next image, alpha is not updated and keeps its
				// previous value.
				time = 0;
				index++;
			}
			else
			{
				colour.a = 1f;
			}
			
			guiTexture.color = colour;
		}
		
		// Incriment timer
		time += Time.deltaTime;
	}
}
