using UnityEngine;

public class DestroyOnBecameInvisible : MonoBehaviour 
{
    public bool allow = true;
    //destroy object once it is no longer seen by the camera
    void OnBecameInvisible()
    {
        // Clear allow to keep the object after it leaves every camera.
        if(allow)
            Destroy(gameObject);
    }
}
