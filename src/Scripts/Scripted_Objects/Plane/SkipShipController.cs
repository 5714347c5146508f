using UnityEngine;
using System.Collections;

public class SkipShipController : MonoBehaviour
{
    public Vector3[] Points;
    public Transform Twinkle;
    private TrailRenderer trail;
    private float time = -1f;
    public bool isSkip = true;
    private bool Playing = true;

    private void Start()
    {
        transform.localScale = Vector3.zero;
        trail = GetComponent<TrailRenderer>();
        Twinkle = Instantiate(Twinkle, Points[0], Quaternion.identity) as Transform;
    }

    private void Update()
    {
        if (Playing)
        {
            if (time < 0)
            {
                Twinkle.eulerAngles = Vector3.forward * time * -30;
                Twinkle.localScale = Vector3.one * Mathf.Sin(time * Mathf.PI);
            }
            else if (time < 2)
            {
                Twinkle.active = false;
                transform.position = Bezier(Points, time / 2);
                transform.localScale = Vector3.Lerp(Vector3.zero, 3 * Vector3.one, Mathf.Sin((time) * Mathf.PI / 2));
                trail.startWidth = 5 * Mathf.Sin((time) * Mathf.PI / 2);
            }
            else if (time < 3)
            {
                Twinkle.active = true;
                Twinkle.position = Points[Points.Length - 1];
                Twinkle.eulerAngles = Vector3.forward * time * -30;
                Twinkle.localScale = Vector3.one * Mathf.Sin((time - 2) * Mathf.PI);
            }
            else
            {
                Twinkle.active = false;
                renderer.enabled = false;
                if (isSkip)
                {

                    State.SkipLevel();
                    active = false;
                }
                else
                {
                    Playing = false;
                    StartCoroutine(RandomPlayDelay());
                }
            }
            time += Time.deltaTime;
            
        }
    }

    private IEnumerator RandomPlayDelay()
    {
        yield return new WaitForSeconds(Random.Range(30f, 60f));
        Playing = true;
        time = -1;
        Twinkle.position = Points[0];
        renderer.enabled = true;
        Twinkle.active = true;
    }

    Vector3 Bezier(Vector3[] points, float t)
    {
        Vector3[] tempPoints = new Vector3[points.Length - 1];
        for (int i = 0; i < tempPoints.Length; i++)
        {
            tempPoints[i] = points[i + 1] * t + points[i] * (1 - t);
        }
        if (tempPoints.Length == 1) return tempPoints[0];
        else return Bezier(tempPoints, t);
    }

    
}
