/*
 * Runs the player ship through a launch cycle. While atStart the ship bobs in place; a mouse press
 * on it starts aiming, and releasing the button launches it with a force opposite to the drag.
 * After launch, Update turns the ship to face its velocity and FixedUpdate records up to 1000
 * positions in State.LastPlayerPositions. InitiateGuide and State.DrawLastPositions use that
 * record to show a guide on the next attempt. Kill, Win, Reset and BossEnd end or restart a run,
 * and the static instance lets other scripts reach the ship.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour {
    /// <summary>
    /// Holds the assets for one character. CharacterData is indexed by the Characters value, so its
    /// order must match the enum.
    /// </summary>
    [System.Serializable]
    public class PlayerCharacter
    {
        [SerializeField]
        public Texture2D PlayerTexture = null;

        [SerializeField]
        public Texture2D LifeIcon = null;

        [SerializeField]
        public Texture2D BossHeadShot = null;

        [SerializeField]
        public Texture2D SpeechHeadShot = null;

        [SerializeField]
        public ParticleSystem Trail = null;
    }

    public enum Characters
    {
        TB, GRANDPA, SERY, BRONCO, CHUB, PUP, YOUNG_TB
    }
	
	/// <summary>
	/// Set to this object in Awake so planets, portals and other scripts can find the ship.
	/// </summary>
	public static PlayerController instance;
	
	/// <summary>
	/// The longest drag honoured when aiming; longer drags are clamped to this length.
	/// </summary>
	public float DragRadius;
	public float ForceMultiplier = 10;
    private bool stationary = true;
    private bool SetInitialForce = false;
    private bool atStart = true;
    private bool isKilled = false;
    private bool hasWon = false;
	
	public bool Stationary {
	    get {
	        return stationary;
	    }
	    // Setting the property also sleeps or wakes the rigidbody. Writing the stationary field
	    // directly leaves the body as it is.
	    set {
	        stationary = value;
			if(stationary)
				rigidbody.Sleep();
			else
				rigidbody.WakeUp();
	    }
	}
	
	private LineRenderer Line;
	private float LastLineOffset;
    public Mesh DotMesh;
    public Material DotMaterial;
    public Material LineMaterial;

	
    private Matrix4x4 GuideMatrix = Matrix4x4.identity;
	private Vector3 LastLaunchVector;
	
	
	public bool OverrideCharacter;
    public Characters Character;
    public PlayerCharacter[] CharacterData;

	private Vector3 StartPos;
	
	private bool frame = false;
	
	/// <summary>
	/// Velocity saved each unpaused frame, so it can be put back when the body wakes after a pause.
	/// </summary>
	private Vector3 PauseVelocity;

	private ParticleSystem trail;
	
	// Use this for initialization
	void Awake () {
		instance = this;
		// The scene's trail is looked up before SetCharacter, which destroys it and puts the
		// character's own trail in its place.
		trail = transform.Find("Trail").GetComponent<ParticleSystem>();
        if(OverrideCharacter)
            SetCharacter(Character);
        else
            SetCharacter(State.Character);
	}
	
	// Use this for initialization
	void Start () {        
        StartPos = transform.position;
		GameObject g = GameObject.FindGameObjectWithTag("Finish");
        if (g == null)
            g = GameObject.FindGameObjectWithTag("Boss");
		// Points the ship's right axis away from the finish object, or away from the boss when
		// there is no finish.
		transform.right = transform.position-g.transform.position;
		
		if(transform.right.x < 0) {
			if(transform.right.y != 0)
				transform.RotateAround(transform.right, Mathf.PI);
		}	
		
		rigidbody.Sleep();
		InitiateGuide();
	}
	
	/// <summary>
	/// Sets up the aiming line. When more than two positions were recorded, it also builds the arc
	/// and GuideMatrix for the last launch. The matrix sits at the ship, is turned by the last
	/// launch angle and is scaled by the last launch length.
	/// </summary>
	void InitiateGuide() {
		Line = transform.GetComponent<LineRenderer>();
		Line.SetPosition(0,transform.position);
        State.DotMesh = DotMesh;
        State.DotMaterial = DotMaterial;
        State.LineMaterial = LineMaterial;
		if(State.LastPlayerPositions.Count > 2) {
			State.BarMesh = State.CreateArc(State.LastLaunchVector.magnitude, Mathf.PI, 12);
			// Acos only returns 0 to PI, so launches with negative x are mirrored to 2PI minus the
			// angle. A launch vector of (-1, -1) gives PI/4, which becomes 7PI/4.
			float Angle = Mathf.Acos(Vector3.Dot(Vector3.down, State.LastLaunchVector.normalized));
			if(State.LastLaunchVector.x < 0) {
				Angle = 2*Mathf.PI - Angle;
			}
			GuideMatrix = Matrix4x4.TRS(transform.position, Quaternion.EulerAngles(0,0,Angle),new Vector3(State.LastLaunchVector.magnitude,State.LastLaunchVector.magnitude,1));
			State.lastLaunchAngle = Angle + Mathf.PI/(State.LastLaunchVector.magnitude*2);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Aiming phase: the ship is held at StartPos while the line shows the drag, clamped to
		// DragRadius.
		if(SetInitialForce) {
			Vector3 TargPos = MiscMethods.WorldMousePos();
			Vector3 Direction = TargPos - transform.position; 
			float Distance = Direction.magnitude;
			Direction.Normalize();
			transform.position = StartPos;
			
			// The offset grows by 10 per second and is passed as an int, so it steps about every
			// tenth of a second.
			State.DrawLastPositions((int)LastLineOffset, GuideMatrix);
			LastLineOffset += 10*Time.deltaTime;
			
			if(!Line.enabled) {
				Line.enabled = true;
				Line.SetPosition(0,transform.position);
			}
			
			if(Input.GetMouseButton(0)) {
				if(Distance <= DragRadius)
					Line.SetPosition(1,transform.position-Direction * Distance);
				else {
					Line.SetPosition(1,transform.position-Direction * DragRadius);
					Debug.DrawRay(transform.position, Direction*DragRadius, Color.red);
				}
			}
			// Turns the ship a little each frame toward the drag, by the dot product in degrees.
			transform.eulerAngles += Vector3.forward*Vector3.Dot(transform.up, Direction);
            // Outside boss levels, aiming with the mouse in the outer 10% of the screen zooms the
            // camera out by 0.05 per frame, up to size 10, while the drag is shorter than
            // DragRadius.
            if (!ScoreController.instance.isBoss)
            {
                if (Camera.mainCamera.orthographicSize < 10.0f)
                {
                    if (Input.mousePosition.x < Screen.width * 0.1f || Input.mousePosition.x > Screen.width * 0.9f || Input.mousePosition.y < Screen.height * 0.1f || Input.mousePosition.y > Screen.height * 0.9f)
                    {
                        if (Distance < DragRadius)
                            Camera.mainCamera.orthographicSize += 0.05f;
                    }
                }
            }
			if(Input.GetMouseButtonUp(0)) {
				// The sign of the angle comes from the side the mouse is on, because Acos alone
				// can't tell left from right.
				transform.eulerAngles = new Vector3(0,180f,Mathf.Acos(Vector3.Dot(Vector3.up, Direction))*Mathf.Rad2Deg*(TargPos.x>transform.position.x ? 1:-1)+180f);
				Stationary = false;
				SetInitialForce = false;
				atStart = false;
                // The launch vector is the clamped drag, so with DragRadius 3 a 5-unit drag counts
                // as 3. The force is applied in the opposite direction, like a slingshot.
                Vector3 LaunchVector = (Distance <= DragRadius ? Distance : DragRadius) * Direction;
                rigidbody.AddForce(-ForceMultiplier * LaunchVector);
                State.LastLaunchVector = LaunchVector;
                Line.enabled = false;
                // A fresh list begins recording this flight.
                State.LastPlayerPositions = new List<Vector3>();
                SoundController.instance.PlayClip("GB_Audio_Sound Effects_Jet Pack Launch", 0.7f);
                FireRocket(0f);
            }
		}
		else if(atStart) {
			// Idle bob: the sine of 0.2·PI·time has a 10-second period and moves the ship up to
			// 0.1 units along its up axis.
			Vector3 Offset = transform.up*0.1f*Mathf.Sin(0.2f * Time.time * Mathf.PI);
			transform.position = StartPos+Offset;
		}
		else if(transform.parent == null && !State.isPaused){
			transform.up = rigidbody.velocity.normalized;
			if(rigidbody.velocity.x != 0) {
				Vector3 Scale = transform.localScale;
				Scale.x = -Mathf.Sign(rigidbody.velocity.x)*Mathf.Abs(Scale.x);
				transform.localScale = Scale;
			}
		}
		
		// While paused the body is put to sleep. When play resumes and the body is asleep, it is
		// woken and given back the velocity saved before the pause.
		if(!State.isPaused && !stationary) {
			
			if(rigidbody.IsSleeping()) {
				rigidbody.WakeUp();
				rigidbody.velocity = PauseVelocity;
			}
			PauseVelocity = rigidbody.velocity;
		}
		else if(State.isPaused && !rigidbody.IsSleeping()) {
			rigidbody.Sleep();
		}
	}

	// Added for Jet pack effect.
	private void FireRocket(float fps) {
		trail.Play();
		
	    Transform Rocket = transform.FindChild("Rocket");
		
		foreach (ParticleSystem system in Rocket.GetComponentsInChildren<ParticleSystem>()) {
            system.Play();
		}
	}
	
	void FixedUpdate() {
		// Recording stops at 1000 positions, and it is skipped while waiting at start, after the
		// final death or after a win.
		if(!atStart && !isKilled && !hasWon && State.LastPlayerPositions.Count < 1000) {
			State.LastPlayerPositions.Add(transform.position);
		}
	}
	
	void OnMouseDown() {
		// Aiming can only begin while waiting at start, outside the pre-start phase and while not
		// paused.
		if(atStart && !State.isBeforeStart && !State.isPaused) {
			SetInitialForce = true;
			transform.eulerAngles = Vector3.up * 180;
		}
	}

    public void StopTrail()
    {
		trail.Stop();
    }
	
	/// <summary>
	/// Freezes the ship, disables its collider and releases it from a warp parent. It writes the
	/// field directly, bypassing the Stationary setter.
	/// </summary>
	public void BossEnd()
    {
        rigidbody.velocity = Vector3.zero;
        rigidbody.Sleep();
        stationary = true;
        collider.enabled = false;
        if (transform.parent)
            transform.parent.GetComponent<WarpController>().ReleasePlayer();
    }
	
	public void Kill()
	{
		StartCoroutine("kill");
	}
	
	/// <summary>
	/// Runs once per death. The guard rejects calls after a win, after the final death, or while
	/// the collider is still off from an earlier death. Each death costs one life and one score
	/// point, plays the explosion, stops the ship and removes cloned projectiles. With lives left,
	/// it waits a second and restores the ship at StartPos; otherwise it marks the game lost.
	/// </summary>
	IEnumerator kill()
	{
		if(!hasWon && !isKilled && collider.enabled)
		{
			trail.Stop();
			collider.enabled = false;
			renderer.enabled = false;
			if(transform.parent)
				transform.parent.GetComponent<WarpController>().ReleasePlayer();
			ScoreController.instance.Lives -= 1;
			ScoreController.instance.Score -= 1;
			
			transform.FindChild("Explosion").GetComponent<ParticleSystem>().Play();
            transform.FindChild("Explosion (old)").GetComponent<AnimatedSprite>().Play();
			rigidbody.velocity = Vector3.zero;
			PauseVelocity = rigidbody.velocity;
			
			// The field is written first, then the property, which also puts the body to sleep.
			stationary = true;
			Stationary = true;
			
			transform.FindChild("PlayerCollider").collider.enabled = false;
			GameObject[] Projectiles = GameObject.FindGameObjectsWithTag("PlayerProjectile");
			GameObject[] EnemyProjectiles = GameObject.FindGameObjectsWithTag("EnemyProjectile");
			// One loop covers both arrays. Indexes below Projectiles.Length address player
			// projectiles, and the rest address enemy projectiles offset by that length. Only
			// instances whose names contain (Clone) are destroyed.
			for(int i = 0; i < Projectiles.Length + EnemyProjectiles.Length; i++)
			{
				if(i < Projectiles.Length && Projectiles[i].name.Contains("(Clone)")) Destroy(Projectiles[i]);
				else if(i >= Projectiles.Length && EnemyProjectiles[i-Projectiles.Length].name.Contains("(Clone)")) Destroy(EnemyProjectiles[i-Projectiles.Length]);
			}
			if(ScoreController.instance.Lives > 0)
			{
				yield return new WaitForSeconds(1);
		
				if(transform.parent)
				    transform.parent.GetComponent<WarpController>().ReleasePlayer();
		
                TutorialFingerController finger = FindObjectOfType(typeof(TutorialFingerController)) as TutorialFingerController;
                if (finger)
                    finger.Reset();
				atStart = true;
				transform.FindChild("PlayerCollider").collider.enabled = true;
				collider.enabled = true;
				renderer.enabled = true;
				transform.position = StartPos;
                // On scrolling boss levels, the respawn point is shifted by the camera's x so the
                // ship lands on screen.
                if (ScoreController.instance.isBoss && BossController.instance.IsScrollBoss)
                    transform.position += Vector3.right * Camera.mainCamera.transform.position.x;
                InitiateGuide();
			}
			else
			{
				isKilled = true;
				DimScreen.instance.Alpha = 0.7f;
                if (ScoreController.instance.isBoss)
                    AchivementsHandler.instance.UnlockAchivement("Quit badgering me!");
                SoundController.instance.TogglePauseTrack();
                SoundController.instance.PlayClip("GB_Audio_Sound Effects_Level Failed", 0.7f);
			}
		}
	}
	
	/// <summary>
	/// Ends a run as won: hides the ship and dims the screen. It plays a boss, all-stars (score
	/// above 2) or plain completion sound, and sends time and score events through GA.API.
	/// </summary>
	public void Win()
	{
		trail.Stop();
        ScoreController.instance.HideBossHealth();
		Stationary = true;
		this.hasWon = true;
		transform.renderer.enabled = false;
		DimScreen.instance.Alpha = 0.7f;
        SoundController.instance.TogglePauseTrack();
        if (ScoreController.instance.isBoss)
            SoundController.instance.PlayClip("GB_Audio_Sound Effects_Boss Complete", 0.7f);
        else if (ScoreController.instance.Score > 2)
            SoundController.instance.PlayClip("GB_Audio_Sound Effects_Level Complete All Stars", 0.7f);
        else
            SoundController.instance.PlayClip("GB_Audio_Sound Effects_Level Complete", 0.7f);

        if (ScoreController.instance.isBoss) {
            GA.API.Design.NewEvent("LevelComplete:Boss:" + MainMenuGUI.CurrentLevelGroup + ":time", State.CurrentLevelTime);
            GA.API.Design.NewEvent("LevelComplete:Boss:" + MainMenuGUI.CurrentLevelGroup + ":Score", ScoreController.instance.Score);
        } else {
            GA.API.Design.NewEvent("LevelComplete:Stage:time", State.CurrentLevelTime);
            GA.API.Design.NewEvent("LevelComplete:Stage:Score", ScoreController.instance.Score);
        }
    }
	
	public bool IsKilled()
	{
		return isKilled;
	}
	
	public bool HasWon()
	{
		return hasWon;
	}
    public bool IsAtStart()
    {
        return atStart;
    }
	
	void OnBecameInvisible()
	{
		// Leaving every camera's view while moving counts as a crash.
		if(!transform.renderer.isVisible && rigidbody.velocity.sqrMagnitude > 0 && active){
			SoundController.instance.PlayClip("GB_Audio_Sound Effects_Object Collision",0.7f);
			Kill();
		}
	}
	
	/// <summary>
	/// Acts only while the run is neither won nor killed. It takes the current position as the new
	/// start, puts the ship back into the waiting state and releases it from any parent.
	/// </summary>
	public void Reset() 
	{
		if(!hasWon && !isKilled) {
            StartPos = transform.position;
			if(transform.parent)
				transform.parent.SendMessage("ReleasePlayer");
			stationary = true;
			atStart = true;
			hasWon = false;
			isKilled = false;	
			collider.enabled = true;
			renderer.enabled = true;
			enabled = true;
            rigidbody.velocity = Vector3.zero;
			transform.Find("PlayerCollider").collider.enabled = true;
			trail.Stop();
		}
	}

    /// <summary>
    /// Swaps the player texture and replaces the trail with a new instance of the character's
    /// trail, placed at the old trail's pose and parented to the ship. Because it uses
    /// sharedMaterial, the texture change reaches every renderer that uses the same material.
    /// </summary>
    public void SetCharacter(Characters character)
    {
        renderer.sharedMaterial.mainTexture = CharacterData[(int)character].PlayerTexture;
		ParticleSystem t = Instantiate(CharacterData[(int)character].Trail, trail.transform.position, trail.transform.rotation) as ParticleSystem;
		Destroy(trail.gameObject);
		t.transform.parent = transform;
		this.trail = t;
        Character = character;
    }
}
