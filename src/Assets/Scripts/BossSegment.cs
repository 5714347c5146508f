/*
 * A boss part that breaks once the boss has taken more damage than its own Health value. When
 * polled through CheckHealh, it switches to the defeated texture, removes its children and
 * attaches an explosion, and it does this only once.
 */
using UnityEngine;

public class BossSegment : MonoBehaviour 
{
    public int Health;

    public Texture2D normalTexture;
    public Texture2D defeatedTexture;

    public ParticleSystem explosion;

    private bool alive = true;
    public bool isAlive
    {
        get
        {
            return alive;
        }
    }

    public bool CheckHealh(int MaxHealth, int health)
    {
        // Health is a damage threshold here. With MaxHealth 100 and Health 30, the segment breaks
        // when boss health reaches 69, because 100 - 70 = 30 is not greater than 30.
        if (alive && MaxHealth - health > Health)
        {
            alive = false;
            renderer.material.mainTexture = defeatedTexture;
            ParticleSystem sys = (ParticleSystem)Instantiate(explosion, transform.position, Quaternion.identity);
            for (int i = 0; i < transform.childCount; i++)
                Destroy(transform.GetChild(i).gameObject);
            // The explosion is parented only after the child loop, so the loop never destroys it.
            sys.transform.parent = transform;
        }
        return alive;
    }
}
