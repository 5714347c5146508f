/*
 * When the player collider enters, tells the parent GivePoint, destroys this pickup and plays a
 * sound.
 */
using UnityEngine;


public class GivePoint : MonoBehaviour 
{
	
	void OnTriggerEnter(Collider obj) 
	{
		if(obj.tag == "Player Collider")
		{
			transform.parent.SendMessage("GivePoint");
			Destroy(this.gameObject);
            SoundController.instance.PlayClip("GB_Audio_Sound Effects_Pickup", 0.7f);
		}
	}
}
