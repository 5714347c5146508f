/*
 * When TriggerActivate runs, fires one projectile leftward at projectileSpeed. The cannon destroys
 * itself once no camera renders it.
 */
using UnityEngine;

public class CannonController : MonoBehaviour 
{
    public float projectileSpeed;
    public Transform playerProjectile;

	void TriggerActivate () 
    {
        Vector3 position = transform.position;
        Transform projectile = (Transform)Instantiate(playerProjectile, position, Quaternion.Euler(0, 90, 270));

        projectile.rigidbody.velocity = Vector3.left * projectileSpeed;
	}

    void OnBecameInvisible()
    {
        Destroy(gameObject);
    }
}
