using UnityEngine;

public class ShieldController : MonoBehaviour
{

    public int Triggers;
    private int TriggerCount;
    private int ChildCount;
    private bool released;
    private float ExplosionForce = 200;

    void Awake()
    {
        ChildCount = transform.childCount;
    }

    void TriggerActivate()
    {
        TriggerCount++;
        if (TriggerCount >= Triggers)
        {
            Release();
        }
    }

    public void Release()
    {
        released = true;
        collider.enabled = false;
        SoundController.instance.PlayClip("GB_Audio_Sound Effects_Sheild Shut Down", 1f);
        foreach (Transform P in transform)
        {
            if (P.name == "CagePiece_01")
            {
                P.rigidbody.AddForce(ExplosionForce * new Vector3(.5f, .5f, 0));
                P.rigidbody.AddTorque(30 * Vector3.forward);
            }
            if (P.name == "CagePiece_02")
            {
                P.rigidbody.AddForce(ExplosionForce * new Vector3(0, -1, 0));
                P.rigidbody.AddTorque(-30 * Vector3.forward);
            }
            if (P.name == "CagePiece_03")
            {
                P.rigidbody.AddForce(ExplosionForce * new Vector3(-.5f, .5f, 0));
                P.rigidbody.AddTorque(30 * Vector3.forward);
            }
            P.GetComponent<DestroyOnBecameInvisible>().allow = true;
        }
    }
}
