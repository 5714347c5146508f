/*
 * Shows the text only while the player is at the start and positions have been recorded.
 */
using UnityEngine;

public class GuideDescriptionText : MonoBehaviour
{
	void Start ()
	{
		guiText.enabled = false;
	}
	
	void Update ()
	{
        guiText.enabled = PlayerController.instance.IsAtStart() && State.LastPlayerPositions.Count > 0;
	}
}
