/*
 * Bite starts the animated texture, and while it plays, each frame is copied to the material just
 * before rendering.
 */
using UnityEngine;

public class LargeWormController : MonoBehaviour 
{
	public float delay;

	public AnimatedTexture texture;

	void OnWillRenderObject()
	{
        if (texture.isPlaying)
        {
            renderer.material.mainTexture = texture.Texture();
        }
	}

	void Bite()
	{
		texture.Play();
	}
}
