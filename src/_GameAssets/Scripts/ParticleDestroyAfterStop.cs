using UnityEngine;

/// <summary>
/// Destroys this GameObject once its particle system stops playing. The system is looked up on this
/// object first, then on its children.
/// </summary>
public class ParticleDestroyAfterStop : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
        ps = GetComponent<ParticleSystem>();

        if(ps == null)
        {
            ps = GetComponentInChildren<ParticleSystem>();
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Without a particle system, ps stays null and the object is never destroyed.
        if (ps && !ps.isPlaying)
        {
            Destroy(gameObject);
        }
	}

    private ParticleSystem ps;
}
