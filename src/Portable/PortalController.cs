/*
 * A portal that sends the player's ship to OutPortal on entry and spawns zap particles at both
 * ends. Each frame its ring and the exit ring turn to point from this portal toward the ship.
 * Without an OutPortal the rings are neither looked up nor turned.
 */
using UnityEngine;

public class PortalController : MonoBehaviour {
	public Transform OutPortal;
	public ParticleSystem ZapParticles;
	
	private Transform renderLayer;
	private Transform outRenderLayer;
	// Use this for initialization
	void Start () {
		if(OutPortal) {
			renderLayer = transform.FindChild("Portal Ring");
			outRenderLayer = OutPortal.FindChild("Portal Out Ring");
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(OutPortal) {
			renderLayer.right = (PlayerController.instance.transform.position - transform.position).normalized;
			outRenderLayer.right = renderLayer.right;
		}
	}
	
	void OnTriggerEnter(Collider obj) {
		if(obj.tag == "Player Collider"){
			obj.transform.parent.position = OutPortal.position;
			// The particles are placed 2 units along negative z from each portal.
			Instantiate(ZapParticles,transform.position-2*Vector3.forward, Quaternion.identity);
			Instantiate(ZapParticles,OutPortal.position-2*Vector3.forward, Quaternion.identity);
			SoundController.instance.PlayClip("GB_Audio_Sound Effects_Portal",0.7f);
		}
	}
}
