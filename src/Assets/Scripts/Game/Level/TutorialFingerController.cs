/*
 * Hides the tutorial finger's renderer once the player leaves the start; Reset returns it to its
 * Awake position and shows it.
 */
using UnityEngine;

public class TutorialFingerController : MonoBehaviour
{
	Vector3 startPos;

	void Awake()
	{
		startPos = transform.position;
	}

	void Update()
	{
		if(PlayerController.instance != null && !PlayerController.instance.IsAtStart())
			renderer.enabled = false;
	}

	public void Reset()
	{
		transform.position = startPos;
		renderer.enabled = true;
	}
}
