/*
 * Rotates its object by dAngle degrees about z each time TriggerActivate is received, and Reset
 * restores the starting rotation. During either change, children tagged Trigger are detached and
 * then reattached. This keeps their world positions instead of letting them turn with the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class RotateController : MonoBehaviour {
	public float dAngle;
	
	private Quaternion StartRot;
	
	void Awake () {
		StartRot = transform.rotation;
	}
	
	void TriggerActivate() {
		Vector3 EulerRot = transform.eulerAngles;
		EulerRot.z += dAngle;
		List<Transform> Triggers = GetTriggers();
		transform.eulerAngles = EulerRot;
		SetTriggers(Triggers);
	}

    List<Transform> GetTriggers()
    {
        List<Transform> Triggers = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
            if (transform.GetChild(i).tag == "Trigger")
            {
                Transform childTrans = transform.GetChild(i);
                childTrans.parent = null;
                Triggers.Add(childTrans);
                // Detaching a child shifts the later children down one index, so i is stepped back
                // to avoid skipping one.
                i--;
            }
        return Triggers;
    }

    void SetTriggers(List<Transform> Triggers)
    {
        foreach(Transform trig in Triggers)
            trig.parent = transform;
    }
	
	public void Reset() {
		List<Transform> triggers = GetTriggers();
		transform.rotation = StartRot;
		foreach(Transform t in triggers) {
			// Reset also re-enables each trigger's collider and renderer.
			t.collider.enabled = t.renderer.enabled = true;
		}
		SetTriggers(triggers);
	}
}
