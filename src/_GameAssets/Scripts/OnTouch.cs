/*
 * Turns the first touch into Unity mouse messages: each frame it raycasts from the touch point and
 * sends OnMouseDown, OnMouseUp, OnMouseDrag, OnMouseOver, OnMouseEnter and OnMouseExit to the
 * objects hit, remembering the last one in hitTransform.
 */
using UnityEngine;

public class OnTouch : MonoBehaviour {

    Transform hitTransform;

    void Update()
    {
        RaycastHit hit = new RaycastHit();
        if (Input.touchCount > 0)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
            if (Physics.Raycast(ray, out hit))
            {

                if (Input.GetTouch(0).phase.Equals(TouchPhase.Began))
                {
                    // Down and Up are sent before the enter check, so a newly touched object gets
                    // OnMouseDown before OnMouseEnter; SendMessage's default RequireReceiver logs
                    // an error when a target has no such method.
                    hit.transform.gameObject.SendMessage("OnMouseDown");
                }
                if (Input.GetTouch(0).phase.Equals(TouchPhase.Ended))
                {
                    hit.transform.gameObject.SendMessage("OnMouseUp");
                }
                if (Input.GetTouch(0).phase.Equals(TouchPhase.Moved) || Input.GetTouch(0).phase.Equals(TouchPhase.Stationary))
                {
                    if (hitTransform != null)
                    {
                        // Drag goes to the object hit on the previous frame, not this one.
                        hitTransform.gameObject.SendMessage("OnMouseDrag");
                    }
                }
                hit.transform.gameObject.SendMessage("OnMouseOver");
                if (hitTransform != hit.transform)
                {
                    if (hitTransform != null) hitTransform.gameObject.SendMessage("OnMouseExit");
                    hitTransform = hit.transform;
                    hit.transform.gameObject.SendMessage("OnMouseEnter");
                }
            }
            else
            {
                if (hitTransform != null)
                {
                    hitTransform.gameObject.SendMessage("OnMouseExit");
                    hitTransform = null;
                }
            }
        }
        else if (hitTransform != null)
        {
            hitTransform.gameObject.SendMessage("OnMouseExit");
            hitTransform = null;
        }
    }
}
