/*
 * Runs a timed list of actions as a cutscene. Play freezes the player, hides the game GUI and
 * starts the clock. Each Update calls the current action every frame once its start time is
 * reached and moves on after its maxTime, while Block pauses both the clock and the advancement.
 * Stop restores the camera captured in Start, shows the GUI, resets the player and destroys the
 * listed objects, after which the next Update disables the component.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class InGameCutscene : MonoBehaviour
{
	public struct ListData
	{
		public int index;
		public ActionListLink link;
		public ListData(int Index, ActionListLink Link)
		{
			index = Index;
			link = Link;
		}
	}
	
	public Texture2D Static;
	
	private float StaticHeight = Screen.height;
	
	[SerializeField] public List<ActionListLink> Actions = new List<ActionListLink>();


	[SerializeField] public List<GameObject> DestroyOnStop = new List<GameObject>();
	
	/// <summary>
	/// Returns null when the current action is the last one.
	/// </summary>
	public Action NextAction
	{
		get
		{
			if(index < Actions.Count-1)
			{
				return Actions[index + 1].body;
			}
			return null;
		}
	}
	
	int index;
	
	public bool ShowDestroyList;
	
	public bool PlayOnAwake;
	
	public bool canFastForward = true;
	
	public Texture2D nextIcon;
	
	Transform BlackPlane;
	
	public float time;
	
	bool Playing;
	
	Vector3 DefaultCameraPos;
	float DefaultCameraSize;
	
	Transform guiController;
	Transform player;
	
	void Start()
	{
		// Get the gui controller
		guiController = GameGUIController.instance.transform;
		
		BlackPlane = transform.Find("BlackPlane");
		
		// Captured before any Play so that Stop can put the camera back.
		DefaultCameraSize = Camera.mainCamera.orthographicSize;
		DefaultCameraPos = Camera.mainCamera.transform.position;
		
		if (PlayOnAwake)
		{
			// On a restart the cutscene is skipped by going straight to Stop.
			if(!State.isRestart)
			{
				State.isBeforeStart = true;
				Play();
			}
			else
			{
				Stop();
			}
		}
	}
	
	public void Play()
	{
		enabled = true;
		
		Playing = true;
		
		time = 0;
		
		if(guiController != null)
		{
			guiController.active = false;
			
			PlayerController.instance.enabled = false;
			
			PlayerController.instance.Stationary = true;

			PlayerController.instance.collider.enabled = false;

			PlayerController.instance.rigidbody.velocity = Vector3.zero;
			
			PlayerController.instance.rigidbody.Sleep();
			
			PlayerController.instance.transform.Find("PlayerCollider").collider.enabled = false;
			
			if(PlayerController.instance.transform.parent)
			{
				PlayerController.instance.transform.parent.SendMessage("ReleasePlayer");
			}
			
			Vector3 temp = PlayerController.instance.transform.localScale;
			temp.x = Mathf.Abs(temp.x);
			PlayerController.instance.transform.localScale = temp;
			
			PlayerController.instance.StopTrail();
		}
		
		State.CutScenePlaying = true;
		
		NpcBob[] bob = FindObjectsOfType(typeof(NpcBob)) as NpcBob[];
		
		foreach(NpcBob n in bob)
		{
			if(!n.enabled)
			{
				n.enabled = true;
			}
		}
	}
	
	void Update()
	{
		if(Playing)
		{
			if(PlayerController.instance.transform.parent)
			{
				PlayerController.instance.transform.parent.SendMessage("ReleasePlayer");
			}
			
			// Fades in over the first second: at time 0.25 the dim alpha is 0.75.
			if(time <= 1 && PlayOnAwake)
			{
				DimScreen.instance.Alpha = 1 - time;
			}
			
			if(index < Actions.Count)
			{
				// Call repeats every frame from the action's start time until the index moves on.
				if(time >= Actions[index].body.time)
				{
					Actions[index].body.Call(this);
				}
				
				if(!blocked)
				{
					// Check whether to move next action
					if(index < Actions.Count - 1 &&
						time >= Actions[index].body.time + Actions[index].body.maxTime)
					{
						index++;
						
						Actions[index].body.time = time + Actions[index].body.delay;
					}
					else
					{
						time += Time.deltaTime;
					}
				}
			}
		}
		else if(enabled)
		{
			SoundController.instance.TrackPitch(1);
			enabled = false;
			
		}
	}
	
	bool blocked;
	public void Block()
	{
		blocked = true;
	}
	public void UnBlock()
	{
		blocked = false;
	}
	public bool IsBlocked()
	{
		return blocked;
	}
	public void Stop(bool resetCamera = true)
	{
		Playing = false;
		
		State.isBeforeStart = false;
		State.isRestart = false;
		
		if(resetCamera)
		{
			Camera.mainCamera.orthographicSize = DefaultCameraSize;
			Camera.mainCamera.transform.position = DefaultCameraPos;
		}
		
		State.CutScenePlaying = false;
		
		guiController.active = true;
		
		PlayerController.instance.Reset();
		
		if(ScoreController.instance.isBoss)
		{
			ScoreController.instance.ShowBossHealth();
		}
		
		foreach(GameObject o in DestroyOnStop)
		{
			Destroy(o);
		}
	}
	
	/// <summary>
	/// Inserting at or before the current index shifts which action the index points at.
	/// </summary>
	public void AddBefore(ListData data)
	{
		Actions.Insert(data.index, data.link);
		
	}
	public void AddAfter(ListData data)
	{
		Actions.Insert(data.index + 1, data.link);
	}
	
	bool fastForwarding;
	float fastForwardDelay;
}
