/*
 * Destroys a projectile as soon as no camera can see it.
 */
using UnityEngine;

public class ProjectileController : MonoBehaviour {

	void OnBecameInvisible() {
        Destroy(transform.gameObject);
	}
}
