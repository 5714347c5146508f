// Boss scenes, each chapter's 25th level: the badger by the planet it swings round (the same drag as a level's first layout), the boss (tag Boss) with its gun,
// shots, hits and death cutscene that brings in the vortex, the boss bar and the vs overlay. By chapter: 1 a plain boss with an intro cutscene and a large worm
// biting behind it, 2 a segmented boss whose aperture opens, 3 a scroll boss inside the worm (heart beat, foreground fade) that dies twice, 4 a boss in a shield
// cage opened by two switches that its shots pass, 5 the last boss with an intro cutscene, energy particles and lightning sharing an animated material.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    static readonly Vector3 BadgerStart = new Vector3(-7, 0, 0), VortexIn = new Vector3(9, 3, 0);

    static void Boss(int chapter, int index)
    {
        bool intro = chapter == 1 || chapter == 5, scroll = chapter == 3;
        Camera main = LevelCamera();
        ScoreController score = ScoreObject(true);
        score.BossHeadShot = Tex("BossHead_" + chapter, 96, 64);
        foreach (string part in new[] { "HealthBarBack", "BossHealth", "HealthBarBorder", "HealthBarIcon" })
        {
            GameObject g = Quad(part, score.transform, new Vector3(part == "HealthBarIcon" ? -1.5f : 0, 4.3f, -1), 1, part);
            g.layer = SpeechLayer; g.SetActive(!intro);
        }
        PlayerController badger = Badger(BadgerStart);
        Planet(new Vector3(0, 2.5f, 0), 1.2f, 80);
        GameObject goal = Goal(new Vector3(9, -30, 0));
        LevelGui();
        LevelStartPan(main).transform.Find("BlackPlane").renderer.enabled = false;
        VsOverlay(score.transform);

        Vector3 at = new Vector3(scroll ? 18 : 8, -3.5f, 0);
        GameObject boss = Trigger(Quad("Boss", null, at, 3, "Boss_" + chapter, typeof(SphereCollider)));
        boss.tag = "Boss";
        GameObject gun = Quad("Gun", boss.transform, at + new Vector3(-.5f, .5f, -.1f), .5f, "Gun_" + chapter);
        Obj("SpawnPoint", gun.transform, at + new Vector3(-1, .5f, 0));
        BossController c = chapter == 2 ? Add<SegmentedBossController>(boss) : scroll ? Add<BossControllerScroll>(boss) : Add<BossController>(boss);
        c.MaxHealth = scroll ? 12 : 6;
        c.BossProjectileSpeed = 5; c.BossProjectileRate = .8f; c.PlayerProjectileSpeed = 14; c.PlayerProjectileRate = scroll ? 8 : 5;
        c.FireSFX = "GB_Audio_Sound Effects_Boss Fire"; c.ExplosionSFX = "GB_Audio_Sound Effects_Boss Explosion";
        c.BossProjectile = Shot("BossProjectile", "EnemyProjectile"); c.PlayerProjectile = Shot("PlayerProjectile", "PlayerProjectile");
        c.BossHitParticle = Burst("BossHitParticle"); c.BossExplosionSmall = Burst("BossExplosionSmall"); c.BossExplosionLarge = Burst("BossExplosionLarge");
        if (scroll) ScrollBoss((BossControllerScroll)c, badger.transform);
        else if (chapter == 2) Segments((SegmentedBossController)c, at);
        else if (chapter == 4) Cage(at);
        Death(boss, chapter, goal.transform, badger.transform, true);

        if (intro)
        {
            GameObject scene = Obj("Cutscene");
            Quad("BlackPlane", scene.transform, new Vector3(0, 0, -5), 40, null).renderer.enabled = false;
            Cutscene(scene, true, Speech(chapter == 5 ? "So you found me at last. This is where it ends, badger!" : "Who dares fly into my worm hole?", false, 1, "BossHead_" + chapter),
                Speech("A gravity badger!", true, .2f), new TranslateAction { obj = boss.transform, Start = at + Vector3.right * 6, End = at, maxTime = 1 }, new StopPlayback());
        }
        if (chapter == 1)
        {
            GameObject worm = Quad("LargeWorm", null, new Vector3(-2, -7, 3), 6, "LargeWorm_0");
            Add<LargeWormController>(worm).texture = Frames("LargeWorm", 4, 8, false);
            ClipEvent bite = Add<ClipEvent>(worm);
            bite.message = "Bite"; bite.every = 4;
        }
        if (chapter == 5)
        {
            ParticleSystem energy = Particles("Energy", boss.transform, at);
            energy.playOnAwake = true; energy.startSpeed = 2; energy.startLifetime = 2;
            Add<EnergyParicleMotion>(energy.gameObject).force = 6;
            Material lightning = Mat("BossLightning");
            for (int i = 0; i < 2; i++)
            {
                GameObject bolt = Quad("Lightning", null, at + new Vector3(i * 4 - 2, 4, 1), 2, null);
                bolt.renderer.sharedMaterial = lightning;
                AnimatedMaterial animated = Add<AnimatedMaterial>(bolt);
                animated.SetTexture(Frames("Lightning", 4, 4, true));
                animated.SFX = "GB_Audio_Sound Effects_Boss Fire";
            }
        }
    }

    static AnimatedTexture Frames(string name, int count, int fps, bool loop)
    {
        return new AnimatedTexture { Frames = Enumerable.Range(0, count).Select(i => Tex(name + "_" + i)).ToArray(), FPS = fps, Looping = loop, PlayOnStart = loop };
    }

    // The vs overlay on the ScoreCamera: the heads slide in, the vs and lightning show, then all fade.
    static void VsOverlay(Transform score)
    {
        GameObject vs = Obj("VsOverlay", score, new Vector3(0, 0, -2));
        VsOverlayController overlay = Add<VsOverlayController>(vs);
        Transform Part(string name, bool on)
        {
            GameObject g = Quad(name, vs.transform, new Vector3(0, 0, -2), 3, name);
            g.layer = SpeechLayer; g.SetActive(on);
            return g.transform;
        }
        overlay.BossHead = Part("BossHead", true); overlay.PlayerHead = Part("PlayerHead", true);
        overlay.Lightning = Part("Lightning", false); overlay.Vs = Part("Vs", false);
    }

    // A shot prefab: the boss's kills the badger it touches; the badger's passes switches on to their owner.
    static Transform Shot(string name, string tag)
    {
        GameObject shot = Trigger(Quad(name, null, Vector3.zero, .4f, name, typeof(Rigidbody), typeof(SphereCollider), typeof(ProjectileController), typeof(CollisionMessageController)));
        shot.tag = tag;
        CollisionMessageController hit = shot.GetComponent<CollisionMessageController>();
        if (tag == "PlayerProjectile") SwitchesOnTouch(shot);
        else { hit.TargetTag = "Player Collider"; hit.Message = "Kill"; hit.SendToParent = true; }
        return Host.MakePrefab(shot).transform;
    }

    static InGameCutscene Cutscene(GameObject owner, bool onAwake, params Action[] actions)
    {
        InGameCutscene cs = Add<InGameCutscene>(owner);
        cs.PlayOnAwake = onAwake; cs.nextIcon = Tex("NextIcon"); cs.Static = Tex("Static");
        cs.Actions = actions.Select(a => new ActionListLink(a)).ToList();
        return cs;
    }

    // A death: the boss speaks and flashes; the last one fades it, sinks it and brings in the vortex; the badger goes back to its start.
    static void Death(GameObject boss, int chapter, Transform goal, Transform badger, bool last)
    {
        var actions = new List<Action> { Speech(last ? "No! Beaten by a badger!" : "Not so fast, badger!", false, .5f, "BossHead_" + chapter),
            new TextureAction { obj = boss.transform, texture = Tex("Boss_" + chapter), StartColour = last ? Color.white : Color.red, EndColour = last ? Color.clear : Color.white, maxTime = 1 } };
        if (last) actions.Add(new TranslateAction { obj = boss.transform, isRelative = true, End = new Vector3(0, -12, 0), maxTime = 1 });
        else actions.Add(new TranslateAction { obj = Camera.main.transform, isRelative = true, End = new Vector3(4, 0, 0), maxTime = 1 });
        if (last) actions.Add(new TranslateAction { obj = goal, End = VortexIn });
        actions.Add(new TranslateAction { obj = badger, End = BadgerStart });
        actions.Add(new StopPlayback());
        Cutscene(boss, false, actions.ToArray());
    }

    // The scroll boss: parallax layers, an animated gun, a first death after which it comes back stronger, inside the worm's beating heart behind a fading foreground.
    static void ScrollBoss(BossControllerScroll boss, Transform badger)
    {
        boss.CameraXOffset = 8; boss.BossSpeed = 2; boss.bossHealthChangeOnReset = 2; boss.BossSpeedChangeOnReset = .5f;
        boss.UseAnimatedTexture = true; boss.gunTexture = Frames("Gun_3", 4, 12, false);
        boss.backgroundLayers = new[] { "Layer_Far", "Layer_Near" }.Select((n, i) => Quad(n, null, new Vector3(0, 1, 6 - 3 * i), 30, n).GetComponent<MeshFilter>()).ToArray();
        Death(boss.gameObject, 3, null, badger, false);
        ClipEvent again = Add<ClipEvent>(boss.gameObject);
        again.message = "Reset"; again.once = true; again.when = () => boss.GetHealth() == 0 && !State.CutScenePlaying;
        HeartBeatController heart = Add<HeartBeatController>(Obj("Heart"));
        heart.SFX = "GB_Audio_Sound Effects_Heart Beat"; heart.playing = true;
        Add<BossForegroundFade>(Quad("WormFlesh", null, new Vector3(4, -6, -2), 6, "WormFlesh"));
    }

    // Three armour segments that fall at the boss's 1st, 3rd and 4th hit, then the aperture opens.
    static void Segments(SegmentedBossController boss, Vector3 at)
    {
        boss.Segments = Enumerable.Range(0, 3).Select(i =>
        {
            GameObject g = Quad("Segment_" + i, boss.transform, at + new Vector3(-1.2f, 1.2f - 1.2f * i, -.2f), .4f, "Segment", typeof(BossSegment));
            Quad("Armour", g.transform, g.transform.position + Vector3.back * .1f, 1, "Armour");
            BossSegment s = g.GetComponent<BossSegment>();
            s.Health = new[] { 0, 2, 3 }[i]; s.normalTexture = Tex("Segment"); s.defeatedTexture = Tex("SegmentBroken");
            s.explosion = Burst("SegmentExplosion").particleSystem;
            return s;
        }).ToArray();
        GameObject aperture = Quad("Aperture", boss.transform, at + new Vector3(0, 0, -.3f), .5f, "Aperture", typeof(AnimatedSprite));
        AnimatedSprite sprite = aperture.GetComponent<AnimatedSprite>();
        sprite.rows = 1; sprite.columns = 4; sprite.FrameRate = 4;
        boss.Aperture = sprite;
    }

    // The shield cage: a barrier round the boss with three pieces that fly off when both switches have been passed.
    static void Cage(Vector3 at)
    {
        GameObject cage = Trigger(Quad("Shield", null, at, 5, "Shield", typeof(SphereCollider), typeof(BarrierController), typeof(ShieldController)));
        cage.GetComponent<ShieldController>().Triggers = 2;
        for (int i = 1; i <= 3; i++)
            Quad("CagePiece_0" + i, cage.transform, at + new Vector3(i - 2, i == 2 ? -1.5f : 1, -.5f), .4f, "CagePiece", typeof(Rigidbody), typeof(DestroyOnBecameInvisible));
        foreach (Vector3 s in new[] { new Vector3(-2.6f, 1.4f, 0), new Vector3(-1.4f, 2.6f, 0) }) Switch(cage.transform, at + s);
        foreach (Transform t in cage.transform) (t.GetComponent<DestroyOnBecameInvisible>() ?? t.gameObject.AddComponent<DestroyOnBecameInvisible>()).allow = false;
    }
}

// Stands in for the animation events of Unity's scenes: sends its message to the object's scripts every so often, or once when its moment comes.
public class ClipEvent : MonoBehaviour
{
    public string message;
    public float every;
    public bool once;
    public System.Func<bool> when = () => true;
    float time;

    void Update()
    {
        if (!when() || (time += Time.deltaTime) < every) return;
        time = 0;
        SendMessage(message);
        enabled = !once;
    }
}
