/*
 * Cutscene step that puts a texture on its object's material and fades the tint from the start
 * colour to the end colour over the step's duration.
 */
using UnityEngine;

[System.Serializable]
public class TextureAction : Action
{
#region Fields

[SerializeField]
public Texture2D texture;
[SerializeField]
public Color StartColour = Color.white;
[SerializeField]
public Color EndColour = Color.white;

#endregion

	public TextureAction() : base("Texture Action")
	{
		
	}
	
	public override void Call(InGameCutscene Scene)
	{
		base.Call(Scene);
		
		obj.renderer.material.mainTexture = texture;
		
		// Fraction of the step elapsed: at Scene.time = time + maxTime/2, the tint is halfway
		// between the two colours.
		obj.renderer.material.color = Color.Lerp(StartColour, EndColour, (Scene.time - time) / maxTime);
	}
	
	public override Action Clone()
	{
		TextureAction d = this.BaseClone<TextureAction>();
		d.type = "Texture Action";
		d.texture = texture;
		return d;
	}
}
