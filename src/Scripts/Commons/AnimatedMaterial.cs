/*
 * Shows an AnimatedTexture on this renderer's shared material each frame, and plays an optional
 * clip whenever the animation is on frame 0 when the texture is swapped. A static list keeps one
 * component per material name and frame count. A later component with the same pair pushes its
 * texture into the registered one instead of registering itself. OnDestroy stops playback and
 * unregisters.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimatedMaterial : MonoBehaviour {
		
	[SerializeField]
	AnimatedTexture tex;
	string matName;
	
	static List<AnimatedMaterial> materials = new List<AnimatedMaterial>();
	
	public AnimatedTexture texture
	{
		get {
			return tex;
		}
	}

	public string MaterialName
	{
		get {
			return matName;
		}
	}
	
	public string SFX;
	public float SFXVolume = 0.7f;
	/// <summary>
	/// Clip index cached by the first play, so later plays go by index instead of name.
	/// </summary>
	private int sfxIndex = -1;
		
	void OnEnable()
	{
		matName = renderer.sharedMaterial.name;
		
		bool shouldAdd = true;
		
		foreach(AnimatedMaterial mat in materials)
		{
			if(mat.MaterialName == matName && mat.texture.numberOfFrames == tex.numberOfFrames) 
			{
				mat.SetTexture(tex);
				shouldAdd = false;
			}
		}
		
		if(shouldAdd)
			materials.Add(this);
	}
	
	public void SetTexture (AnimatedTexture Texture)
	{
		tex = Texture;
	}

    public bool isPlaying
	{
		get {
			return tex.isPlaying;
		}
	}

	public int FPS
	{
		get {
			return tex.FPS;
		}
		set {
			tex.FPS = value;
		}
	}
	
	void Update () {
		// Swaps only when the frame differs, so the clip plays once per arrival at frame 0 rather
		// than every frame.
		if(renderer.sharedMaterial.mainTexture != tex.Texture())
		{
			renderer.sharedMaterial.SetTexture("_MainTex", tex.Texture());
			if(tex.CurrentFrame == 0 && SFX != "")
			{
				if(sfxIndex < 0)
					sfxIndex = SoundController.instance.PlayClip(SFX, SFXVolume);
				else
					SoundController.instance.PlayClip(sfxIndex, SFXVolume);
			}
		}
	}

	public void Play ()
	{
		tex.Play();
	}

	public void Stop()
	{
        tex.Stop();
	}

	void OnDestroy()
	{
		tex.Stop();
		materials.Remove(this);
	}
}
