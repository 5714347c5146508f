/*
 * While playing is set, keeps asking the sound controller to play the SFX clip. The first request
 * uses its name and stores the returned index; later requests reuse that index. Stop clears the
 * flag and stops that clip.
 */
using UnityEngine;

public class HeartBeatController : MonoBehaviour 
{
    public string SFX;
    public bool playing = false;
    private int sfxIndex = -1;

	// Update is called once per frame
	void Update ()
    {
        if (playing)
        {
            // An index of -1 means the clip has not been started yet.
            if (sfxIndex < 0)
                sfxIndex = SoundController.instance.PlayClip(SFX, 1f);
            else
                SoundController.instance.PlayClip(sfxIndex, 1f);
        }
    }

    public void Play()
    {
        playing = true;
    }

    public void Stop()
    {
        playing = false;
        SoundController.instance.StopClip(sfxIndex);
    }
}
