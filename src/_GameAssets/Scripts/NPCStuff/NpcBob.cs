/*
 * Bobs an object on a sine wave around a centre that follows any other movement, and parents a
 * coloured particle trail to it while enabled.
 */
using UnityEngine;

public class NpcBob : MonoBehaviour
{
    public float amplitude;
    public float angularSpeed;
    public Vector3 particleOffset = Vector3.forward * .5f;
    public float ZAngle;
    public ParticleSystem Trail;
    public Color TrailColour = Color.cyan;

    float time;
    ParticleSystem trail;
    Vector3 lastOffset;
    Vector3 Center;
    Vector3 lastCenter;

    void OnEnable()
    {
        Vector3 temp = transform.eulerAngles;
        // The trail is parented while rotation is only ZAngle about z, so its local pose is kept
        // as if that were the rotation.
        transform.eulerAngles = Vector3.zero + Vector3.forward * ZAngle;
        if (Trail)
        {
            trail = Instantiate(Trail, transform.position + particleOffset, Quaternion.Euler(90, 0, 0)) as ParticleSystem;
            trail.transform.parent = transform;
            trail.startColor = TrailColour;
        }
        transform.eulerAngles = temp;
    }

    void OnDisable()
    {
        if (Trail)
        {
            Destroy(trail.gameObject);
        }
    }

    void LateUpdate()
    {
        // A y more than 0.01 off last frame's centre plus offset means something else moved the
        // object, so its position becomes the new centre.
        if (Mathf.Abs(transform.position.y - lastOffset.y - Center.y) > .01f)
        {
            Center = transform.position;
        }
        else
        {
            Center = transform.position - lastOffset;
        }

        // angularSpeed counts full cycles per second.
        lastOffset = Vector3.up * amplitude * Mathf.Sin(2 * Mathf.PI * angularSpeed * time);
        transform.position = Center + lastOffset;

        time += Time.deltaTime;
        enabled = transform != PlayerController.instance.transform || State.CutScenePlaying;
    }

    void Stop()
    {
        enabled = false;
    }
}
