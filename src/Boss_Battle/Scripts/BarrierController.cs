/*
 * Trigger volume that kills the player's parent object with a collision sound, and destroys any
 * projectile that enters it.
 */
using UnityEngine;

public class BarrierController : MonoBehaviour 
{
		void OnTriggerEnter(Collider obj)
		{
			if(obj.tag == "Player Collider")
			{
				obj.transform.parent.SendMessage("Kill");
				SoundController.instance.PlayClip("GB_Audio_Sound Effects_Object Collision", 0.7f);
			}
			else if(obj.tag == "EnemyProjectile" || obj.tag == "PlayerProjectile")
			{
				Destroy(obj.gameObject);
			}
		}
}
