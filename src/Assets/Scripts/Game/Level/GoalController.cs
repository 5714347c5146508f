/*
 * Acts as the level's exit vortex: before the player arrives it tilts toward them, and once the
 * player collider enters it sets the score, captures the player and spirals them inward. Update
 * then runs its phases in order. First the player orbits with a shrinking radius and scale, then
 * one frame plays the disappear sound, then the hole shrinks over about half a second, and finally
 * the vortex destroys itself and calls Win.
 */
using UnityEngine;


public class GoalController : MonoBehaviour 
{
	public float PlayerSpeed;
	
	public static GoalController instance;
	
	Transform player;
	
	private float Radius;
	
	float StartAngle;
	float StartRadius;
	Vector3 StartScale;
	
	float HoleScale = 0;
	
	bool playerEntered;
	public bool PlayerEntered
	{
		get
		{
			return playerEntered;	
		}
	}
	void Awake()
	{
		instance = this;
		
		Radius = transform.GetComponent<SphereCollider>().radius;	
		
		StartRadius = Radius;
	}
	
	void OnTriggerEnter(Collider obj)
	{
		if(obj.tag == "Player Collider")
		{
			playerEntered = true;
			
			SoundController.instance.PlayClip("GB_Audio_Sound Effects_Vortex Going In", 0.7f);
			
			// Example: 5 points and 2 lives give a score of 4.
			ScoreController.instance.Score = ScoreController.instance.Points - 3 + ScoreController.instance.Lives;
			
			player = obj.transform.parent;
			
			obj.active = false;
			
			player.rigidbody.velocity = Vector3.zero;
			
			StartScale = player.localScale;
			StartScale.x = -StartScale.x;
			
			// Set the player angle
			StartAngle = Mathf.Acos(Vector3.Dot(Vector3.right, (player.position - transform.position).normalized));
		
			// Acos only spans 0 to pi, so a player below the vortex gets the mirrored angle; a
			// player directly below gives pi/2, which becomes 3pi/2.
			if(player.position.y < transform.position.y)
			{
				StartAngle = Mathf.PI * 2 - StartAngle;
			}
			
		}
	}
	
	void Update()
	{
		// I did this really old school
		if(player && Radius > 0)
		{
			transform.forward = Vector3.forward;
			
			Vector3 playerPos = player.position;
			
			player.position = transform.position + Radius * new Vector3(
				Mathf.Cos(PlayerSpeed * Time.time + StartAngle), 
				Mathf.Sin(PlayerSpeed * Time.time + StartAngle),
				0);
			
			player.right = (transform.position - player.position).normalized;
			
			player.localScale = StartScale * Radius / StartRadius;
			
			// The radius shrinks by a fixed step each frame rather than each second, and the
			// player's scale follows Radius divided by StartRadius.
			Radius -=  0.01f;
		}
		else if(player && HoleScale == 0)
		{
			SoundController.instance.PlayClip("GB_Audio_Sound Effects_Vortex Disappear", 0.7f);
			HoleScale += Time.deltaTime * 2;
		}
		else if(player && HoleScale < 1)
		{
			player.position = transform.position;
			
			transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, HoleScale);
			
			HoleScale += Time.deltaTime * 2;
		}
		else if(player)
		{
			Destroy(this.gameObject);

			PlayerController.instance.Win();

		}
		else
		{
			// Tilts the vortex by adding two-thirds of the unit direction away from the player to
			// world forward.
			transform.forward = (transform.position - PlayerController.instance.transform.position).normalized * 1/1.5f + Vector3.forward;
		}
	}
}
