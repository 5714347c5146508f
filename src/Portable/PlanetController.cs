/*
 * A planet that pulls the player ship with inverse-square gravity in the XY plane and kills it on
 * contact. Awake scales the planet from Radius, caches the ship through PlayerController.instance
 * and picks a random texture. FixedUpdate applies the pull only while the ship is launched and the
 * game is not paused.
 */
using UnityEngine;

public class PlanetController : MonoBehaviour {
	public Transform PlayerShip;
	
	private PlayerController PlayerShipController;
	public float Mass = 0;
	public float Radius;
	
	public Texture2D[] Textures = new Texture2D[5];
	// Use this for initialization
	void Awake () {	
		// Scale is the diameter, so Radius 3 gives scale 6.
		transform.localScale = Vector3.one * Radius * 2;
		
		PlayerShipController = PlayerController.instance;
		PlayerShip = PlayerShipController.transform;
		if(transform.childCount > 0) {
			transform.GetChild(0).particleSystem.startSize = Radius;
		}
		if(Textures.Length > 0) {
			transform.renderer.material.mainTexture = Textures[UnityEngine.Random.Range(0,Textures.Length)];
		}
	}
	
	void FixedUpdate(){
		if(PlayerShip && !PlayerShipController.Stationary && !State.isPaused)
		{
			Vector3 Dir = PlayerShip.position-transform.position;
			// Zeroing z keeps the pull inside the play plane.
			Dir.z = 0;
			// This is G·M·m/r² pointed at the planet, so doubling the distance quarters the force.
			Vector3 Force = -State.G*Mass*PlayerShip.rigidbody.mass*Dir.normalized/Dir.sqrMagnitude;
			if(!PlayerShip.rigidbody.IsSleeping())  PlayerShip.rigidbody.AddForce(Force);
		}
	}
	
	void OnTriggerEnter (Collider obj) {		
		if(obj.tag == "Player Collider"){
			PlayerShipController.Kill();
			SoundController.instance.PlayClip("GB_Audio_Sound Effects_Planet Collision",0.7f);
		}
	}
}
