/*
 * Cycles an array of frame textures. A background thread advances the shared frame index every
 * 1000/FPS milliseconds, while Texture reads the current frame. The first Texture call starts
 * playback if PlayOnStart is set. An empty array makes Texture return null.
 */
using UnityEngine;
using System.Threading;

[System.Serializable]
public class AnimatedTexture {

	[SerializeField]
	public Texture2D[] Frames;
	[SerializeField]
	public int FPS;
	[SerializeField]
	public bool Looping;
	[SerializeField]
	public bool PlayOnStart;
	bool playing;
	int frame;
	Thread PlayThread;

	private bool start = true;

	public bool isPlaying
	{
		get {
			return playing;
		}
	}

    public int numberOfFrames
	{
		get {
			return Frames.Length;
		}
	}

	public int CurrentFrame
	{
		get {
			return frame;
		}
	}
	
	public Texture2D Texture () {

			try {
			
				if(start && PlayOnStart)
				{
					start = false;
					Play();
				}
			
			return Frames[frame];
			
			} catch (System.IndexOutOfRangeException) {
				return null;
			}
			
			
		}

	public void Play ()
	{
		playing = true;
		// A new thread starts only when none is alive, so repeated Play calls just set the flag.
		if(PlayThread == null || !PlayThread.IsAlive) {
			PlayThread = new Thread(PlayLoop);
			PlayThread.Start();
		}
	}

	public void Stop()
	{
		playing = false;
	}

	void PlayLoop ()
	{
		while(playing)
		{
			frame = ++frame % Frames.Length;
			// Without Looping, the loop ends once the index wraps back to frame 0. At FPS 20 each
			// step sleeps 50 ms.
			playing &= frame!=0||Looping;
			Thread.Sleep(1000/FPS);
		}
	}

}
