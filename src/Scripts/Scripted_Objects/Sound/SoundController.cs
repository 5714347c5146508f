using UnityEngine;

public class SoundController : MonoBehaviour
{

    public static SoundController instance;
    public AudioClip[] clips;
    public AudioClip[] MusicTracks;
    public AudioSource MusicTrack;
    private bool isPaused;
    private float pauseTime;

    void Awake()
    {
        active = PlayerPrefs.GetInt("AudioOn", 1) == 1;
        State.audioOn = active;
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(transform.gameObject);
        }
        foreach (AudioSource Source in transform.GetComponents<AudioSource>())
        {
            if (Source.loop)
            {
                MusicTrack = Source;
                break;
            }
        }
    }

    void OnLevelWasLoaded()
    {
        if (instance == this)
        {
            DontDestroyOnLoad(gameObject);
            MusicTrack.volume = .8f;
        }
        else
        {
            Destroy(gameObject);
        }
        instance.MusicVolume(.8f);
    }

    void OnEnable()
    {
        MusicTrack.Play();
        GA.API.Design.NewEvent("MusicEnabled");
    }

    void OnDisable()
    {
        MusicTrack.Stop();
        GA.API.Design.NewEvent("MusicDisabled");
    }

    public void PlayClip(int Index, float volume = .7f)
    {
        if (Index >= 0)
        {
            foreach (AudioSource Source in transform.GetComponents<AudioSource>())
            {
                if (Source.clip == clips[Index] && Source.isPlaying) break;
                else if (!Source.isPlaying && !Source.loop)
                {
                    if (Source.clip != clips[Index]) Source.clip = clips[Index];
                    Source.volume = volume;
                    Source.Play();
                    break;
                }
            }
        }
    }

    public int PlayClip(string Name, float volume = .7f)
    {
        int i = -1;
        for (int j = 0; j < clips.Length; j++)
        {
            if (clips[j].name == Name)
            {
                i = j;
                break;
            }
        }
        PlayClip(i, volume);
        return i;
    }

    public void PlayTrack(string Name, bool loop = true, float volume = .8f)
    {

        if (MusicTrack.clip.name != Name)
        {
            MusicTrack.enabled = false;
            pauseTime = 0;
            int Index = -1;
            for (int i = 0; i < MusicTracks.Length; i++)
            {
                if (MusicTracks[i].name == Name)
                {
                    Index = i;
                    break;
                }
            }
            if (Index >= 0 && MusicTrack.clip != MusicTracks[Index])
            {
                MusicTrack.clip = MusicTracks[Index];
            }
        }
        if (!MusicTrack.enabled || isPaused)
        {

            MusicTrack.enabled = true;
            isPaused = false;
            MusicTrack.time = pauseTime;
            MusicTrack.loop = loop;
            MusicTrack.Play();
        }
    }

    public void StopTrack()
    {
        MusicTrack.enabled = false;
    }

    public void TogglePauseTrack()
    {
        isPaused = !isPaused;
        if (MusicTrack.isPlaying)
        {
            pauseTime = MusicTrack.time;
            MusicTrack.Pause();
        }
        else
        {
            MusicTrack.Play();
            pauseTime = 0;
        }
    }

    public void TrackPitch(float pitch)
    {
        MusicTrack.pitch = pitch;
    }

    public float TrackPitch()
    {
        return MusicTrack.pitch;
    }

    public void MusicVolume(float Value)
    {
        MusicTrack.volume = Value;
    }

    public void StopClip(string Name)
    {
        foreach(AudioSource Source in GetComponents<AudioSource>())
        {
            if(Source.isPlaying && Source.clip.name == Name)
            {
                Source.Stop();
                Source.clip = null;
                break;
            }
        }
    }

    public void StopClip(int Index)
    {
        if (Index >= 0)
        {
            foreach (AudioSource Source in transform.GetComponents<AudioSource>())
            {
                if (Source.clip == clips[Index] && Source.isPlaying)
                {
                    Source.Stop();
                    Source.clip = null;
                    break;
                }
            }
        }
    }

    public void StopAllClips()
    {
        foreach (AudioSource Source in GetComponents<AudioSource>())
        {
            if (Source != MusicTrack)
            {
                Source.clip = null;
                Source.Stop();
            }
        }
    }
}
