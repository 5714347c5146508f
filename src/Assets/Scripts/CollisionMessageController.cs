using UnityEngine;

public class CollisionMessageController : MonoBehaviour 
{
    public string TargetTag;
    public string Message;
    public bool SendToParent;

    void OnTriggerEnter(Collider obj)
    {
        // With SendToParent set, the hitting object must have a parent. The message then goes to
        // that parent's components.
        if(obj.tag == TargetTag)
            if (SendToParent)
                obj.transform.parent.SendMessage(Message);
            else
                obj.SendMessage(Message);
    }

    //destroy object once it is no longer seen by the camera
    void OnBecameInvisible()
    {
        Destroy(transform.gameObject);
    }
}
