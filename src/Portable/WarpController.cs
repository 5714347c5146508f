using UnityEngine;

public class WarpController : MonoBehaviour
{
	//Lets the badger go if it is held by this object.
	public void ReleasePlayer()
	{
		PlayerController player = PlayerController.instance;
		if(player != null && player.transform.parent == transform)
			player.transform.parent = null;
	}
}
