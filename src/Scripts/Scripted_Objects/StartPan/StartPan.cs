using UnityEngine;

public class StartPan : MonoBehaviour
{
    private Vector3 FianlPosition = new Vector3(0, 1, -10);
    private GameObject badger;
    private GameObject goal;
    private Transform BlackPlane;
    private float CameraSize;
    private float TotalTime;
    private Color colour = Color.black;
    private float skipTime;
    private void Awake()
    {
        enabled = !State.isRestart && !ScoreController.instance.isBoss && enabled;
        CameraSize = -2.25f*Camera.mainCamera.aspect + 11;
        Camera.mainCamera.orthographicSize = CameraSize;
        if (!enabled) State.isBeforeStart = false;
    }
    private void Start()
    {
        State.isRestart = false;
        State.isBeforeStart = false;
        badger = GameObject.FindGameObjectWithTag("Player");
        goal = GameObject.FindGameObjectWithTag("Finish");
        BlackPlane = transform.FindChild("BlackPlane");
        Camera.mainCamera.orthographicSize = 3;
        Camera.mainCamera.transform.position = goal.transform.position + Vector3.back * 10;
        BlackPlane.renderer.material.color = colour;
    }
    void Update()
    {
        if (!State.isPaused)
        {

            if (TotalTime <= 2)
            {
                colour.a = 1 - TotalTime;
                BlackPlane.renderer.material.color = colour;
            }
            else if (TotalTime > 2 && TotalTime <= 3)
            {
                Camera.mainCamera.transform.position = Vector3.Lerp(goal.transform.position, badger.transform.position, TotalTime - 2) + Vector3.back * 10;
            }
            else if (TotalTime > 3 && TotalTime <= 4)
            {
            }
            else if (TotalTime > 4 && TotalTime < 5)
            {
                Camera.mainCamera.transform.position = Vector3.Lerp(badger.transform.position, FianlPosition, TotalTime - 4) + Vector3.back * 10;
                Camera.mainCamera.orthographicSize = (5 - TotalTime) * 3 + (TotalTime - 4) * CameraSize;
            }
            State.isBeforeStart = TotalTime < 5;
            if (!State.isBeforeStart) Stop();
            TotalTime += Time.deltaTime;
            if (skipTime > 0) skipTime -= Time.deltaTime;
            if (Input.GetMouseButtonUp(0))
            {
                if (skipTime > 0)
                {
                    Stop();
                }
                else
                {
                    skipTime = 1;
                }
            }
        }
        else
        {
            skipTime = 0;
        }
    }

    void Stop()
    {
        Camera.mainCamera.orthographicSize = CameraSize;
        Camera.mainCamera.transform.position = FianlPosition;
        enabled = false;
        State.isBeforeStart = false;
        DimScreen.instance.Alpha = 0;
    }
}
