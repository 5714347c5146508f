/*
 * Plays a grid sprite sheet as a GUI texture. Init sizes a texture to one cell and fixes the frame
 * range, and must run before Texture. Each Texture call then derives the frame from elapsed time
 * and copies that cell's pixels only when the frame changes. Play restarts the clock, while Pause
 * and Stop freeze it.
 */
using UnityEngine;

[System.Serializable]
public class AnimatedGUISprite
{
    
    public int rows;
    public int columns;
    public int FrameRate;
    public bool Looping;
    public bool PlayOnAwake;
    /// <summary>
    /// Start and exclusive end frame indices. An end not above the start becomes rows * columns,
    /// the whole sheet.
    /// </summary>
    public int[] FrameRange = new int[2];
    public Texture2D TextureSheet;
    private int frame = -1;
    float TimeInitiated;
    private bool playing;
    private Texture2D texture;

    //Main initialiser.
    public void Init()
    {
        playing = PlayOnAwake;

        TimeInitiated = Time.time;
        texture = new Texture2D(TextureSheet.width / columns, TextureSheet.height / rows, TextureFormat.RGBA32, false);

        if (FrameRange.Length != 2) FrameRange = new int[2];
        if (FrameRange[1] <= FrameRange[0]) FrameRange[1] = rows * columns;
    }

    //Function to fetch our texture.
    public Texture2D Texture()
    {
        if (playing)
        {
            int oldFrame = frame;
            float totalTime = Time.time - TimeInitiated;
            // With FrameRate 10, 0.35 s elapsed and a range start of 2, the frame is 3 + 2 = 5.
            frame = Mathf.FloorToInt(totalTime * FrameRate) + FrameRange[0];

            int currFrame = frame;
            if (currFrame < 0)
            {
                currFrame = FrameRange[1] + currFrame;
            }

            // Past the range end, playback rewinds to the range start and restarts the clock, and
            // keeps playing only when Looping is set.
            if (currFrame >= FrameRange[1] || currFrame < 0)
            {
                frame = FrameRange[0];
                currFrame = frame;
                TimeInitiated = Time.time;
                playing = Looping;
            }

            if (frame != oldFrame)
            {
                texture.SetPixels
                    (
                    TextureSheet.GetPixels
                        (
                            Mathf.FloorToInt(TextureSheet.width * (1.0F * currFrame % columns) / (columns)),
                            Mathf.FloorToInt((TextureSheet.height) * 1.0F * (currFrame / columns) / (rows)),
                            TextureSheet.width / columns,
                            TextureSheet.height / rows
                        )
                    );
                texture.Apply();

            }
        }
        return texture;
    }

    public void Play()
    {
        playing = true;
        TimeInitiated = Time.time;
    }

    public void Pause()
    {
        playing = false;
    }

    public void Stop()
    {
        frame = 0;
        playing = false;
    }
}
