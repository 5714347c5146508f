/*
 * When TriggerActivate runs, spawns one Shrapnel copy for each entry in ShrapnelVelocities, with
 * that velocity. It then hides the object and disables its collider without destroying it.
 */
using UnityEngine;

public class DestructableController : MonoBehaviour 
{
    public Transform Shrapnel;
    public Vector3[] ShrapnelVelocities;

	void TriggerActivate () 
    {
        foreach (Vector3 velocity in ShrapnelVelocities)
        {
            Transform shrap = (Transform)Instantiate(Shrapnel, transform.position, Quaternion.identity);
            shrap.rigidbody.velocity = velocity;
        }
        renderer.enabled = collider.enabled = false;
	}
}
