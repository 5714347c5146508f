/*
 * Cutscene step that stops the scene when called, resetting the camera by default.
 */
using UnityEngine;

[System.Serializable]
public class StopPlayback : Action
{
	[SerializeField]
	public bool resetCamera = true;

	public StopPlayback() : base("Stop Playback")
	{
		
	}
	
	public override void Call (InGameCutscene Scene)
	{
		base.Call (Scene);
	
		Scene.Stop(resetCamera);
	}
	
	public override Action Clone ()
	{
		return this.BaseClone<StopPlayback>();
	}
}
