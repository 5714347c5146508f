using UnityEngine;

public class AsteroidRotationController : MonoBehaviour
{
    private float AngularVelocity;
    private float Max = 0.6f, Min = -0.6f;
    //Initial set up
    void Start()
    {
        // Random spin rate between -0.6 and 0.6 per second; the sign sets the direction.
        AngularVelocity = Random.Range(Min, Max);
    }
    //For each frame, the asteroid rotates around the forward axis
    void Update()
    {
        transform.RotateAround(Vector3.forward, AngularVelocity * Time.deltaTime);
    }
}
