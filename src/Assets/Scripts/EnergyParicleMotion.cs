/*
 * Each frame after Update, also in edit mode, pulls up to 100 live particles toward this object by
 * adding force per second along the direction to it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EnergyParicleMotion : MonoBehaviour 
{
	public float force;
	private ParticleSystem.Particle[] particles = new ParticleSystem.Particle[100];
	
	void LateUpdate()
	{
		int c = particleSystem.GetParticles(particles);
		for(int i = 0; i < c; i++)
		{
			Vector3 diff = (transform.position - particles[i].position).normalized;
		
			particles[i].velocity += diff * Time.deltaTime * force;
		}
		particleSystem.SetParticles(particles, c);
	}
}
