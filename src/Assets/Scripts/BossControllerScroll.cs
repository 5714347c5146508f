/*
 * Runs a boss that scrolls along with the camera. Each frame it aims its gun at the player and
 * fires either a boss projectile or an automatic player shot back at the boss, each on its own
 * timer. It also eases itself toward a fixed offset from the camera and scrolls the textures of
 * the parallax background layers. Its speed and parallax rate rise as its health drops. Die plays
 * the next attached cutscene in turn and clears spawned projectiles, while Reset adds the
 * per-reset increments to health, speed and parallax rate.
 */
using UnityEngine;

public class BossControllerScroll : BossController
{
    // Boss Scrolling Settings
    public float BossSpeed;
    public float CameraXOffset = -8.0f;

    public float BossSpeedChangeOnReset = 0.0f;
    public float paralaxScrollSpeedChangeOnReset = 0.0f;
    public int bossHealthChangeOnReset = 0;

    public float paralaxScrollMultiplier = 0.4f;
    public bool UseAnimatedTexture;
    public AnimatedTexture gunTexture;
    // Stores the parralax layers of the boss scroll
    public MeshFilter[] backgroundLayers;

    private int deaths =0;
    void Awake()
    {
        isScrollBoss = true;
        BossController.instance = instance = this;
    }

    void Update()
    {
        if (!isKilled)
        {
            Gun.up = (Player.position - transform.position).normalized;
            if (!PlayerScript.HasWon() && !PlayerScript.IsKilled() && !PlayerScript.IsAtStart() && Player.collider.enabled && !State.isPaused)
            {
                // At most one shot is fired per frame: the boss shot comes first, then the
                // player's shot. Both timers advance only on frames when neither fires.
                if (BossTime >= 1.0f / BossProjectileRate)
                {
                    Transform projectile = (Transform)Instantiate(BossProjectile, SpawnPoint.position, Quaternion.Euler(new Vector3(90.0f - Gun.eulerAngles.z, 90.0f, -90.0f)));
                    projectile.rigidbody.velocity = (Player.position - transform.position).normalized * BossProjectileSpeed;
                    BossTime = 0.0f;
                    SoundController.instance.PlayClip(FireSFX, 0.7f);
                    if (UseAnimatedTexture)
                        gunTexture.Play();
                }
                else if (!PlayerScript.Stationary && PlayerTime >= 1.0f / PlayerProjectileRate)
                {
                    // The player's shot flies from the player toward the boss. For a boss straight
                    // to the right, acos(1) gives 0°. For a boss straight above, acos(0) gives
                    // 90°, and because the player is lower this becomes 360 - 90 = 270°.
                    Vector3 direction = transform.position - Player.position;
                    direction.Normalize();
                    float angle = Mathf.Acos(Vector3.Dot(Vector3.right, direction));
                    angle = Player.position.y < transform.position.y ? 2 * Mathf.PI - angle : angle;
                    angle *= Mathf.Rad2Deg;
                    Transform projectile = (Transform)Instantiate(PlayerProjectile, Player.position, Quaternion.Euler(new Vector3(angle, 90.0f, -90.0f)));
                    projectile.rigidbody.velocity = direction * PlayerProjectileSpeed;
                    PlayerTime = 0.0f;
                    ScoreController.instance.Ammo--;
                    SoundController.instance.PlayClip("GB_Audio_Sound Effects_Badger Laser Fire", 0.7f);
                }
                else
                {
                    BossTime += Time.deltaTime;
                    PlayerTime += Time.deltaTime;
                }
            }

            // Move the level section
            if (!State.CutScenePlaying)
                transform.position += Vector3.right * Time.deltaTime * (Camera.mainCamera.transform.position.x - transform.position.x + CameraXOffset);

            // Move the background
            foreach (MeshFilter layer in backgroundLayers)
            {
                // The array holds four entries, so each layer mesh must have at most four UVs. The
                // offset is divided by the layer's depth from the camera, so a layer twice as far
                // away scrolls half as fast.
                Vector2[] uvs = new Vector2[4];
                for (int i = 0; i < layer.mesh.uv.Length; i++)
                    // Move the background the distance times the multiplier
                    uvs[i] = layer.mesh.uv[i] + Vector2.right * paralaxScrollMultiplier * BossSpeed / (layer.transform.position.z - Camera.mainCamera.transform.position.z) * Time.deltaTime;
                layer.mesh.uv = uvs;
            } 

            if (UseAnimatedTexture)
            {
                Gun.renderer.sharedMaterial.mainTexture = gunTexture.Texture();
            }
        }

        // While Health is above 10, both values are recomputed every frame, replacing any earlier
        // value. With MaxHealth 50 and Health 30, BossSpeed = 20*1.5/40 + 2 = 2.75 and the
        // multiplier = 20*0.8/40 + 0.4 = 0.8. At full health they are 2.0 and 0.4.
        if(Health > 10)
        {
            BossSpeed = (MaxHealth - Health)*1.5f/(MaxHealth-10) + 2.0f;
            paralaxScrollMultiplier = (MaxHealth - Health)*0.8f/(MaxHealth-10) + 0.4f;
        }
    }

    protected override void Die()
    {
        isKilled = true;
        // The cutscene component is picked by death count, so the object needs one InGameCutscene
        // for each death.
        GetComponents<InGameCutscene>()[deaths].Play();
        deaths++;
        ScoreController.instance.Score = ScoreController.instance.Lives;

        GameObject[] playerObjects = GameObject.FindGameObjectsWithTag("PlayerProjectile");
        GameObject[] enemyObjects = GameObject.FindGameObjectsWithTag("EnemyProjectile");
        // One loop walks both arrays. Indices below playerObjects.Length address player
        // projectiles, and the rest are offset into the enemy array. Only instantiated copies,
        // whose names contain "(Clone)", are destroyed.
        for (int i = 0; i < playerObjects.Length + enemyObjects.Length; i++)
        {
            if (i < playerObjects.Length && playerObjects[i].name.Contains("(Clone)"))
                Destroy(playerObjects[i]);
            else if(i >= playerObjects.Length && enemyObjects[i - playerObjects.Length].name.Contains("(Clone)"))
                Destroy(enemyObjects[i - playerObjects.Length]);
        }
    }

    public override void Reset()
    {
        // The increments add up over resets: with bossHealthChangeOnReset 5, two resets raise
        // MaxHealth by 10.
        MaxHealth += bossHealthChangeOnReset;

        base.Reset();

        BossSpeed +=  BossSpeedChangeOnReset;
        paralaxScrollMultiplier += paralaxScrollSpeedChangeOnReset;
    }
}
