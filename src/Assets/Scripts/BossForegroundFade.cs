/*
 * Sets the material's alpha from the camera's horizontal distance d as 1 - e^(-0.2d²), also in
 * edit mode. It is fully transparent when the camera is level with the object and about 0.55
 * opaque at d = 2.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BossForegroundFade : MonoBehaviour 
{
	Color colour = Color.white;

    void Update()
    {
        float distance = Camera.mainCamera.transform.position.x - transform.position.x;
        colour.a = 1-Mathf.Exp(-0.2f*distance*distance);
        renderer.sharedMaterial.color = colour; 

    }
}
