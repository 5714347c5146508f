using UnityEngine;

public class ScoreController : MonoBehaviour {

    public static ScoreController instance;
    public bool isBoss;
    private int points;
    public int Lives = 3;
    private int score;
    private Camera scoreCamera;

    private Transform BossHealthBar;
    private Transform BlackPlane;
    private Transform headIcon;
    public int Ammo;

    public Texture2D BossHeadShot;

    public int Points
    {
        get { return points; }
    }

    public int Score
    {
        get { return score; }
        set
        {
            if (value > 0)
            {
                score = value;
            }
            else
            {
                score = 0;
            }
        }
    }

    public Camera ScoreCamera
    {
        get { return scoreCamera; }
    }



    private void Awake()
    {
        instance = this;
        BlackPlane = transform.Find("BlackPlane");
        scoreCamera = transform.Find("ScoreCamera").camera;
        headIcon = transform.Find("HealthBarIcon");
        if (headIcon) headIcon.renderer.sharedMaterial.mainTexture = BossHeadShot;
        if (isBoss)
        {
            BossHealthBar = transform.FindChild("BossHealth");
            Ammo = 200;
            points = 3;
        }
    }

    private void Update()
    {
        if (isBoss)
        {
            BossHealthBar.localScale = new Vector3(1.29f * BossController.instance.GetHealth() / BossController.instance.MaxHealth, 0.5f, 1f);
        }
    }

    public void GivePoint()
    {
        if (points < 3)
        {
            points++;
        }
    }

    public void ShowBossHealth()
    {
        if (isBoss)
        {
            headIcon.active = BossHealthBar.active = transform.FindChild("HealthBarBack").active = transform.FindChild("HealthBarBorder").active = true;
        }
    }
    public void HideBossHealth()
    {
        if (isBoss)
        {
            headIcon.active = BossHealthBar.active = transform.FindChild("HealthBarBack").active = transform.FindChild("HealthBarBorder").active = false;
        }
    }
}
