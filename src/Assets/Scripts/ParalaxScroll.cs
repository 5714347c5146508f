/*
 * Places the object between two set world positions by a given fraction.
 */
using UnityEngine;

public class ParalaxScroll : MonoBehaviour {
	public Vector3 StartPosition;
	public Vector3 EndPosition;


	public void Scroll(float Value)
	{
		// Lerp clamps Value to 0..1, so 0.5 lands midway.
		transform.position = Vector3.Lerp (StartPosition,EndPosition,Value );
	}
}
