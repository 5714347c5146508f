/*
 * Runs a boss fight each frame. The gun turns toward the player. While the player has not won, is
 * alive, is past the start, can collide, and the game is not paused, two timers fire shots. The
 * boss fires at the player, and an automatic player shot fires back at the boss and spends one
 * ammo. Each player shot that enters the boss's trigger lowers health, and at zero the boss plays
 * its death cutscene and clears spawned shots. Awake and Reset publish this instance through the
 * static field. Start reads PlayerController.instance, so that must already be set.
 */
using UnityEngine;

public class BossController : MonoBehaviour
{

		public int MaxHealth;

		public Transform BossProjectile;
		public float BossProjectileSpeed;
		/// <summary>
		/// Shots per second; the fire interval is 1/rate, so a rate of 2 fires every 0.5 s.
		/// </summary>
		public float BossProjectileRate;

		public Transform PlayerProjectile;
		public float PlayerProjectileSpeed;
		public float PlayerProjectileRate;
		public float PlayerProjectileKnockback;

		public string FireSFX;

		public Transform BossHitParticle;
		public Transform BossExplosionSmall;
		public Transform BossExplosionLarge;
		public string ExplosionSFX;

		public static BossController instance;

		protected bool isScrollBoss;

		public bool IsScrollBoss
		{
				get { return isScrollBoss;}
		}

		protected int Health;

		protected Transform Player;
		protected float BossTime;
		protected float PlayerTime;

		protected PlayerController PlayerScript;

		protected Transform Gun;
		protected Transform SpawnPoint;

		protected bool isKilled;

		protected void Awake()
		{
				instance = this;
		}

		// Use this for initialization
		void Start ()
		{
			// With no prefab assigned, an object already in the scene with the matching tag
			// becomes the template that shots are cloned from.
			if(BossProjectile == null)
				BossProjectile = GameObject.FindGameObjectWithTag("EnemyProjectile").transform;
			if(PlayerProjectile == null)
				PlayerProjectile = GameObject.FindGameObjectWithTag("PlayerProjectile").transform;
				Health = MaxHealth;

				PlayerScript = PlayerController.instance;
		Player = PlayerScript.transform;


				Gun = transform.Find("Gun");
				SpawnPoint = transform.Find("Gun/SpawnPoint");


				SoundController.instance.PlayTrack("GB_Audio_Music_Boss Battle 01", true, 0.8f);

		}

		// Update is called once per frame
		protected void Update ()
		{
				if(isKilled)
						return;

				// Turns the gun's up axis toward the player every frame, so the boss shot's spawn
				// rotation follows the gun.
				Gun.up = (Player.position - transform.position).normalized;

				if(!PlayerScript.HasWon() && !PlayerScript.IsKilled() && !PlayerScript.IsAtStart() && Player.collider.enabled && !State.isPaused)
				{
						// At most one shot fires per frame, and the boss shot wins when both are
						// due. The timers advance only in frames where neither fires.
						if(BossTime >= 1.0f/BossProjectileRate)
						{
								//Create a boss projectile aimed at the player.
								Transform Clone = Instantiate(BossProjectile, SpawnPoint.position, 
								                              Quaternion.Euler(new Vector3(90f - Gun.eulerAngles.z, 90, -90))) as Transform;
							
								Clone.rigidbody.velocity = (Player.position - transform.position).normalized * BossProjectileSpeed;
							
								BossTime = 0;
							
								SoundController.instance.PlayClip(FireSFX, 0.7f);
						}
						else if(!PlayerScript.Stationary && PlayerTime >= 1.0f/PlayerProjectileRate)
						{

								//Find the angle from the horizontal and convert it to degrees.					
								Vector3 toTarget = transform.position - Player.position;
								toTarget.Normalize();
								
								// Acos only returns 0 to π, so the player's side decides whether
								// to mirror it. For a player directly below the boss, toTarget is
								// (0,1,0), acos(0) gives 90°, and this turns it into 270°.
								float angle = Mathf.Acos(Vector3.Dot(Vector3.right, toTarget));
								angle = Player.position.y < transform.position.y ? Mathf.PI*2-angle : angle; //if the player is below us, use the reflex angle.
								
								angle = angle * Mathf.Rad2Deg;
								
								//Create a new player projectile aimed at the direction of the boss.
								Transform Clone = Instantiate(PlayerProjectile, Player.position,
								                              Quaternion.Euler(new Vector3(angle, 90f, -90f))) as Transform;
							
								// Moves from the player toward the boss, because toTarget points
								// from the player to the boss.
								Clone.rigidbody.velocity = toTarget * PlayerProjectileSpeed;
							
								PlayerTime = 0;

								ScoreController.instance.Ammo--;
							
								SoundController.instance.PlayClip("GB_Audio_Sound Effects_Badger Laser Fire", 0.7f);
						}
						else
						{
								BossTime += Time.deltaTime;
								PlayerTime += Time.deltaTime;
						}
				}		
		}

		void OnTriggerEnter(Collider obj)
		{
			if(obj.tag == "Player Collider")
			{
				Player.SendMessage("Kill");
				SoundController.instance.PlayClip("GB_Audio_Sound Effects_Object Collision", 0.7f);
			}
			else if(obj.tag == "PlayerProjectile")
			{
				
				// Any player shot counts as one hit, whoever is at the gun.
				Health--;
				
				//So the particle effects rotate and spawn on the position of the projectile.
				Instantiate(BossHitParticle, 
				            obj.renderer.bounds.center + obj.rigidbody.velocity.normalized, 
				            obj.transform.rotation); 
				
				//Play the boss hit sound effect.
				SoundController.instance.PlayClip("GB_Audio_Sound Effects_Lazer Impact", 0.7f);
				
				//Destroy the projectile.
				Destroy(obj.gameObject);
				
				// The exact test means Die runs only on the hit that takes health to zero. Later
				// hits push it negative without calling Die again.
				if(Health == 0)
				{
						Die();
				}
			}
		}

		protected virtual void Die()
		{
				isKilled = true;

				//Play the death cutscene.
				GetComponent<InGameCutscene>().Play();
				// The final score is set to the current number of lives.
				ScoreController.instance.Score = ScoreController.instance.Lives;

				GameObject[] playerShots = GameObject.FindGameObjectsWithTag("PlayerProjectile");
				GameObject[] bossShots = GameObject.FindGameObjectsWithTag ("EnemyProjectile");
				// A single loop walks both arrays: indices below playerShots.Length address player
				// shots, and the rest are offset into bossShots. With 3 player and 2 boss shots, i
				// = 3 and 4 map to bossShots 0 and 1. Only "(Clone)" objects are destroyed, so
				// templates found by tag in Start survive.
				for(int i = 0; i < playerShots.Length + bossShots.Length; i++)
				{
						if(i < playerShots.Length)
						{
								if(playerShots[i].name.Contains("(Clone)"))
								{
										Destroy(playerShots[i]);
								}
						}
						else
						{
								if(bossShots[i - playerShots.Length].name.Contains("(Clone)"))
								{
										Destroy(bossShots[i - playerShots.Length]);
								}
						}
				}
		}

		public int GetHealth()
		{
				return Health;
		}

		/// <summary>
		/// Restores health and the alive state and republishes the instance. The fire timers keep
		/// their values.
		/// </summary>
		public virtual void Reset()
		{
				instance = this;

				Health = MaxHealth;
				isKilled = false;
		}
}
