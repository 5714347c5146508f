/*
 * A pipe with two mouths, the child transforms Pipe_A and Pipe_B. A player collider entering
 * within 0.3 squared units of a mouth while heading almost straight into it is moved to the other
 * mouth. It keeps its speed but takes a new heading and rotation. Any other entry kills the
 * player's parent object and plays a collision sound.
 */
using UnityEngine;

public class PipeController : MonoBehaviour {
	void OnTriggerEnter (Collider obj) {		
		if(obj.tag == "Player Collider")
		{
			Vector3 InDir = obj.transform.parent.rigidbody.velocity.normalized;
			float PipeASqrDist = (obj.transform.position - transform.FindChild("Pipe_A").position).sqrMagnitude;
			float PipeBSqrDist = (obj.transform.position - transform.FindChild("Pipe_B").position).sqrMagnitude;
			// A dot product below -0.9 means the incoming direction is within about 26 degrees of
			// transform.right, which is the way into mouth A.
			if(Vector3.Dot(-transform.right,InDir) < -0.9f && PipeASqrDist < 0.3f)
			{
				obj.transform.parent.position = transform.FindChild("Pipe_B").position;
				// Speed is kept and the direction becomes -transform.up as the player leaves mouth
				// B.
				obj.transform.parent.rigidbody.velocity = obj.transform.parent.rigidbody.velocity.magnitude * -transform.up;
				obj.transform.parent.eulerAngles = transform.eulerAngles + Vector3.forward*180;
				SoundController.instance.PlayClip("GB_Audio_Sound Effects_Pipe",0.7f);
			}
			else if(Vector3.Dot(-transform.up,InDir) < -0.9f && PipeBSqrDist < 0.3f)
			{
				obj.transform.parent.position = transform.FindChild("Pipe_A").position;
				obj.transform.parent.rigidbody.velocity = obj.transform.parent.rigidbody.velocity.magnitude * -transform.right;
				obj.transform.parent.eulerAngles = transform.eulerAngles - Vector3.forward*90;
				SoundController.instance.PlayClip("GB_Audio_Sound Effects_Pipe",0.7f);
			}
			else
			{
				obj.transform.parent.SendMessage("Kill");
				SoundController.instance.PlayClip("GB_Audio_Sound Effects_Object Collision",0.7f);
			}
		}
	}
}
