/*
 * Cutscene step that moves its object from Start to End over maxTime. In relative mode both points
 * are offsets from where the object was on the first call. A step with zero or negative duration
 * jumps straight to End, or adds End when relative.
 */
using UnityEngine;

[System.Serializable]
public class TranslateAction : Action
{
#region Fields
	
//The start and end of the Translation.
[SerializeField]
public Vector3 Start;
[SerializeField]
public Vector3 End;

[SerializeField]
public bool isRelative;

private bool firstCall = true;
private Vector3 relativeTo = new Vector3();

#endregion
	
	public TranslateAction() : base("Translate Action")
	{
		
	}
	
	public override void Call(InGameCutscene Scene)
	{
		base.Call(Scene);
		
		//Don't interpolate if maxTime is 0 or below.
		if(maxTime > 0)
		{
			//Translate from start to end, interpolating over maxTime.
			if(!isRelative)
			{
				obj.position = Vector3.Lerp(Start, End, (Scene.time - time) / maxTime);
			}
			else
			{
				// The first call captures the object's position as the origin for the offsets.
				// Nothing here resets the flag, so later runs of this instance keep that origin.
				if(firstCall)
				{
					relativeTo.Set(obj.position.x, obj.position.y, obj.position.z);
					firstCall = false;
				}
				obj.position = Vector3.Lerp(Start + relativeTo, End + relativeTo, (Scene.time - time) / maxTime);
			}			
		}
		else if(isRelative)
		{
			// With no duration, the relative move adds End on every call.
			obj.position += End;
		}
		else
		{
			obj.position = End;
		}
	}
	
	public override Action Clone()
	{
		TranslateAction translation = this.BaseClone<TranslateAction>();
		translation.type = "Translate Action";
		translation.Start = Start;
		translation.End = End;
		
		return translation;	
	}
}
