/*
 * Plays a sprite sheet on a generated plane by rewriting its four UVs to the current grid cell, in
 * edit mode too. Awake builds the plane and aims the UVs at the first cell. Update advances a time
 * counter and rewrites the UVs when the frame changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimatedSprite : MonoBehaviour {
	
	public int rows;
	public int columns;
	public int FrameRate;
	public bool Looping;
	public bool PlayOnAwake;
	
	int frame;
	float playTime;
	
	private bool playing;

	MeshFilter meshfilter;

	public bool isPlaying
	{
		get {
			return playing;
		}
	}

	public bool isStopped
	{
		get {
			return !playing;
		}
	}
	
	void Awake () {
		playing = PlayOnAwake;
		meshfilter = transform.GetComponent<MeshFilter>();
		meshfilter.sharedMesh = MiscMethods.CreatePlane();
		
		Initialise();		
	}
	
	void Initialise()
	{
		meshfilter.sharedMesh.uv = new Vector2[4]{new Vector2(0,0),new Vector2(0,1.0F/(rows)),
			new Vector2(1.0F/(columns),0),new Vector2(1.0F/(columns),1.0F/(rows))};
	}

	void Update () {
		
		if(playing)
		{
			int oldFrame = frame;
			// With FrameRate 12 and 0.5 s played, this gives frame 6.
			frame = Mathf.FloorToInt(playTime*FrameRate);
			int currframe = frame;
		
			if(currframe < 0)
			{
				currframe = rows*columns + currframe;
			}

			// Time advances after the frame is computed, so each frame is based on the total time
			// before this update.
			playTime+=Time.deltaTime;
														
			if(currframe >= rows*columns || currframe < 0) //We're using this instead of frame because frame might be -ve.
			{
				// A non-looping sprite keeps its last shown frame and stops playing.
				if(Looping) frame=0; else frame = oldFrame;
				currframe = frame;
				playTime = 0;
				playing = Looping;
			}
			
			if(frame != oldFrame)
			{
					// The column sets u and the row sets v. With 4 columns and 2 rows, frame 5 is
					// column 1, row 1, so u spans 0.25–0.5 and v spans 0.5–1.
					meshfilter.sharedMesh.uv = new Vector2[4]{
			new Vector2(1.0F*currframe%columns/(columns),1.0F*(currframe/columns)/(rows)),
			new Vector2(1.0F*currframe%columns/(columns),(currframe/columns + 1.0F)/(rows)),
			new Vector2((currframe%columns+1.0F)/(columns),1.0F*(currframe/columns)/(rows)),
			new Vector2((currframe%columns+1.0F)/(columns),(currframe/columns + 1.0F)/(rows))
				};
			}		
		}
	}
	
	public void Play()
	{
		playing = true;
		Initialise();
	}

	public void Pause()
	{
		playing = false;
	}

	public void Stop()
	{
		frame = 0;
		playTime = 0;
		playing = false;
	}
}
