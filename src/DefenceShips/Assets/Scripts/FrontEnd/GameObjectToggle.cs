/*
 * A button whose textures show a static bool field of State named by StateFieldName, read by
 * reflection. When that field starts false, Normal and Off are swapped so the idle texture shows
 * the off state.
 */
using UnityEngine;

public class GameObjectToggle : GameObjectButton
{
	public Texture2D Off;
	
	public string StateFieldName;
    public string PlayerPrefName;
    public int PlayerPrefDefaultValue;
	
	System.Reflection.FieldInfo field;
	System.Reflection.PropertyInfo preoperty;
	
	bool Toggled;
	
	void Start()
	{
		System.Type t = typeof(State);
		
		field = t.GetField(StateFieldName);
		
		Toggled = (bool)field.GetValue(null);
		
        if (!Toggled)
        {
            Texture2D temp = Normal;
            Normal = Off;
            Off = temp;
        }
        
	}

    /// <summary>
    /// Unlike the base class, it does not reset the texture or tooltip; after the name-based
    /// action, the two textures swap on every click.
    /// </summary>
    protected override void OnClick()
    {
        SoundController.instance.PlayClip("GB_Audio_Sound Effects_Button Press", 1);
        ClickResponce();

        Toggled = (bool)field.GetValue(null);

        Texture2D temp = Normal;
        Normal = Off;
        Off = temp;
    }
}
