/*
 * Animates a menu orb: enabling it flies it from StartPos to EndPos while growing from nothing to
 * EndSize, then it bobs in place until MoveAway sends it off shrinking. Value is the shared 0-to-1
 * progress, rising 2 per second, so each leg takes about half a second. When a clicked exit
 * finishes, it unpauses and hides the in-game menu or switches the main menu to StateOption.
 */
using UnityEngine;

public class MoveOptions : MonoBehaviour {

    public Vector3 StartPos;
    public Vector3 EndPos;
    public Vector3 EndSize;
    public MainMenuGUI.GUIStateOptions StateOption;

    public bool InGame;
    public bool escape;

    bool Playing;
    float Value;
    TrailRenderer trail;
    float startTime;
    bool moveAway;
    bool clicked;

	// Use this for initialization
	void Start () {
        transform.position = StartPos;
        transform.localScale = Vector3.zero;
        trail = transform.GetComponentInChildren<TrailRenderer>();
	}

    void OnEnable()
    {
        Playing = true;
        transform.localScale = Vector3.zero;
        transform.position = StartPos;
        Value = 0f;
        // A NullReferenceException from the sound call is only logged, so the fly-in still starts.
        try
        {
            SoundController.instance.PlayClip("GB_Audio_Sound Effects_Orb Swoosh 02",.7f);
        }
        catch (System.NullReferenceException ex)
        {
            Debug.Log("Couldn't play");
            Debug.Log(ex.Message);
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (escape && Input.GetKeyDown("escape"))
        {
            MoveAway(true);
        }
        if (Playing)
        {
            Vector3 newPos = new Vector3();
            // Cubing Value eases x while y moves linearly, so the orb travels a curved path.
            float scaleVal = Value*Value*Value;
            newPos.x = (1-scaleVal) * StartPos.x + scaleVal * EndPos.x;
            newPos.y = (1-Value) * StartPos.y + Value * EndPos.y;
            newPos.z = 1;
            transform.position = newPos;
            transform.localScale = Vector3.Lerp(Vector3.zero, EndSize, Value);
            // The trail's width follows the orb's current half-width as it scales.
            trail.startWidth = renderer.bounds.extents.x;
            Playing = Value < 1;
            if (!Playing)
            {
                // Marks when the idle bob begins, so its sine starts at 0.
                startTime = Time.time;
            }
        }
        else if (moveAway)
        {
            Vector3 newPos = new Vector3();
            float scaleVal = Value * Value * Value;
            newPos.y = (1 - scaleVal) * EndPos.y + scaleVal * StartPos.y;
            // This leg ends at x = -StartPos.x, the mirror of the start point.
            newPos.x = (1 - Value) * EndPos.x - Value * StartPos.x;
            newPos.z = 1;
            transform.position = newPos;
            transform.localScale = Vector3.Lerp(EndSize, Vector3.zero, Value);
            trail.startWidth = renderer.bounds.extents.x;
            if (Value > 1)
            {
                if (clicked)
                {
                    if (InGame)
                    {
                        State.isPaused = false;
                        DimScreen.instance.Alpha = 0;
                        transform.parent.active = false;
                    }
                    else
                    {
                        MainMenuGUI.SetGUIState(StateOption);
                    }
                }
                moveAway = false;
            }
        }
        else
        {
            // Swings 0.5 either side of EndPos, starting downward; dividing by π gives a period of
            // 2π², about 19.7 seconds.
            transform.position = EndPos-.5f*Vector3.up*Mathf.Sin((Time.time-startTime)/Mathf.PI);
            transform.localScale = EndSize;
        }
        Value += Time.deltaTime*2;
	}

    public void MoveAway(bool Clicked)
    {
        if (!moveAway)
        {
            moveAway = true;
            // Resetting Value while the fly-in is still playing restarts the fly-in, and the exit
            // runs after it.
            Value = 0;
            clicked = Clicked;
            SoundController.instance.PlayClip("GB_Audio_Sound Effects_Orb Swoosh 01", .7f);
        }
    }
}
