// Level scenes: the camera, the Score object with the pickups, the badger, planets, the goal, the level objects, the GUI with its pause orbs, DimScreen and StartPan, laid out from the level's number.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    const int SpeechLayer = 8;

    // Each level shows one kind of layout by its index: 0, 1 and 7 planets only, 2 a pipe, 3 portals, 4 trigger switches, 5 barriers,
    // 6 movers (with the badger near enough to the screen's edge for the aim to zoom out).
    static void Level(int chapter, int index)
    {
        // index must not be negative: C#'s % keeps the sign, so index -1 gives kind -1 and the
        // goal lookup below throws. Index 9 gives kind 1, the same layout as index 1.
        int kind = index % 8;
        // On the pipe level the badger is raised to y 2, level with Pipe_A's mouth at (-1, 2).
        Vector3 badger = new Vector3(kind == 6 ? -9 : -7, kind == 2 ? 2 : 0, 0);
        // There is one goal per kind, indexed by kind, so this array needs all eight entries.
        Vector3 goal = new[] { new Vector3(9, 3, 0), new Vector3(9, -3, 0), new Vector3(0, -4, 0), new Vector3(9, 4, 0),
            new Vector3(10, 0, 0), new Vector3(9, 0, 0), new Vector3(9, 0, 0), new Vector3(9, 3, 0) }[kind];
        Camera main = LevelCamera();
        // Points reads x, y pairs: Points(-6, 0, 5, 4, 7, 4) puts three pickups at (-6, 0), (5, 4)
        // and (7, 4). Kinds 4 to 6 share the last set.
        ScoreObject(false, kind == 0 || kind == 7 ? Points(-4.5f, -.9f, 0, -1.5f, 5.4f, 0) : kind == 1 ? Points(-5, -1, 0, -1.5f, 5, -2)
            : kind == 2 ? Points(-6, 2, -3, 2, 0, -1.5f) : kind == 3 ? Points(-6, 0, 5, 4, 7, 4) : Points(-3.5f, 0, 0, 0, 6, 0));
        Badger(badger);
        // Kinds other than 0, 1 and 7 still get one small planet of mass 2, low on the left.
        if (kind == 0 || kind == 7) Planet(new Vector3(0, 2.5f, 0), 1.2f, 80);
        else if (kind == 1) { Planet(new Vector3(-2, 3, 0), 1, 20); Planet(new Vector3(4, -5, 0), 1.5f, 30); }
        else Planet(new Vector3(-4, -5.5f, 0), .8f, 2);
        Goal(goal);
        if (kind == 2) Pipe(new Vector3(0, 2, 0));
        else if (kind == 3) Portal(new Vector3(-3, 0, 0), new Vector3(3, 4, 0));
        else if (kind == 4) Switches();
        else if (kind == 5) Barriers();
        else if (kind == 6) Movers();
        LevelGui();
        if (chapter == 0) Tutorial(badger, index == 0);
        LevelStartPan(main);
    }

    /// <summary>
    /// An odd count drops the last value because xy.Length / 2 rounds down; no values give no
    /// points.
    /// </summary>
    static Vector3[] Points(params float[] xy) { return Enumerable.Range(0, xy.Length / 2).Select(i => new Vector3(xy[2 * i], xy[2 * i + 1], 0)).ToArray(); }

    static Camera LevelCamera()
    {
        Camera main = Cam("Main Camera", new Vector3(0, 1, -10), 7, "MainCamera");
        // Speech boxes and orbs are left out of the main view, since the ScoreCamera and
        // PauseCamera draw them.
        main.cullingMask = ~(1 << SpeechLayer | 1 << OrbLayer);
        // DimScreen sits one unit in front of the camera and starts fully transparent.
        Quad("DimScreen", main.transform, new Vector3(0, 1, -9), 40, null, typeof(DimScreen)).renderer.sharedMaterial.color = Color.clear;
        return main;
    }

    // The Score object: ScoreController, its ScoreCamera (speech boxes and star particles) and BlackPlane, the level's pickups as its children.
    static ScoreController ScoreObject(bool boss, params Vector3[] pickups)
    {
        GameObject score = Obj("Score");
        Camera cam = Cam("ScoreCamera", new Vector3(0, 0, -10), 5, "Untagged", score.transform);
        // This camera renders only the speech layer, after cameras of lower depth; the
        // PauseCamera's depth 2 comes after it.
        cam.cullingMask = 1 << SpeechLayer; cam.depth = 1;
        Quad("BlackPlane", score.transform, new Vector3(0, 0, -5), 40, null).renderer.enabled = false;
        foreach (Vector3 p in pickups) Trigger(Quad("Pickup", score.transform, p, .8f, "Pickup", typeof(SphereCollider), typeof(GivePoint)));
        ScoreController controller = Add<ScoreController>(score);
        controller.isBoss = boss;
        return controller;
    }

    /// <summary>
    /// g must already have a collider, or this throws.
    /// </summary>
    static GameObject Trigger(GameObject g) { g.collider.isTrigger = true; return g; }

    // Particles that wait for Play: looping (trails, atmospheres) or a short burst (jet pack, explosion).
    static ParticleSystem Particles(string name, Transform parent, Vector3 at, bool loop = true)
    {
        ParticleSystem p = Obj(name, parent, at, typeof(ParticleSystem)).particleSystem;
        // Every system made here runs half a second per cycle, and each particle lives half a
        // second.
        p.loop = loop; p.duration = .5f; p.startLifetime = .5f;
        return p;
    }

    // A particle burst that plays once on being made and then removes itself.
    static Transform Burst(string name)
    {
        ParticleSystem p = Particles(name, null, Vector3.zero, false);
        p.playOnAwake = true;
        // The burst is kept as a prefab, so the template never plays in the scene; only its copies
        // do.
        return Host.MakePrefab(p.gameObject).AddComponent<ParticleDestroyAfterStop>().transform;
    }

    // The badger: tag Player, PlayerController with every character's data, its aim line, body, colliders, jet pack and explosions.
    static PlayerController Badger(Vector3 at)
    {
        GameObject b = Quad("Badger", null, at, 1.2f, "Badger_TB", typeof(LineRenderer), typeof(Rigidbody), typeof(SphereCollider));
        b.tag = "Player";
        b.GetComponent<LineRenderer>().enabled = false;
        Particles("Trail", b.transform, at);
        Transform rocket = Obj("Rocket", b.transform, at).transform;
        Particles("Flame", rocket, at, false); Particles("Smoke", rocket, at, false);
        Particles("Explosion", b.transform, at, false);
        // A 4 by 4 sheet is 16 frames, so at 16 frames a second it runs for one second.
        GameObject old = Quad("Explosion (old)", b.transform, at, 2, "Explosion", typeof(AnimatedSprite));
        old.renderer.enabled = false;
        AnimatedSprite sprite = old.GetComponent<AnimatedSprite>();
        sprite.rows = sprite.columns = 4; sprite.FrameRate = 16;
        // This smaller inner collider, radius 0.25, is the one that presses switches, not the
        // badger's own sphere.
        GameObject body = Obj("PlayerCollider", b.transform, at, typeof(SphereCollider), typeof(CollisionMessageController));
        body.tag = "Player Collider";
        ((SphereCollider)body.collider).radius = .25f;
        SwitchesOnTouch(body);
        PlayerController player = Add<PlayerController>(b);
        player.DragRadius = 2.5f; player.ForceMultiplier = 120;
        player.DotMesh = MiscMethods.CreatePlane(); player.DotMesh.name = "Dot";
        player.DotMaterial = Mat("Dot"); player.LineMaterial = Mat("Line");
        // There is one entry per name in CharacterNames, each texture named after it, as "Badger_"
        // plus the name; the trails are prefabs, not scene objects.
        player.CharacterData = CharacterNames.Select(c => new PlayerController.PlayerCharacter
        {
            PlayerTexture = Tex("Badger_" + c), LifeIcon = Tex("LifeIcon_" + c), BossHeadShot = Tex("BossHead_" + c), SpeechHeadShot = Tex("SpeechHead_" + c),
            Trail = Host.MakePrefab(Particles("Trail_" + c, null, Vector3.zero).gameObject).particleSystem
        }).ToArray();
        return player;
    }

    static PlanetController Planet(Vector3 at, float radius, float mass)
    {
        GameObject g = Trigger(Quad("Planet", null, at, 1, "Planet_0", typeof(SphereCollider)));
        Particles("Atmosphere", g.transform, at);
        PlanetController planet = Add<PlanetController>(g);
        planet.Radius = radius; planet.Mass = mass;
        // The textures are Planet_0 to Planet_4.
        planet.Textures = Enumerable.Range(0, 5).Select(i => Tex("Planet_" + i)).ToArray();
        return planet;
    }

    static GameObject Goal(Vector3 at)
    {
        GameObject g = Trigger(Quad("Goal", null, at, 2, "Vortex", typeof(SphereCollider)));
        g.tag = "Finish";
        Add<GoalController>(g).PlayerSpeed = 6;
        return g;
    }

    // A bent pipe: in at Pipe_A moving right, out at Pipe_B moving down, or in at Pipe_B moving up and out at Pipe_A moving left.
    static void Pipe(Vector3 at)
    {
        GameObject pipe = Trigger(Quad("Pipe", null, at, 1.5f, "Pipe", typeof(BoxCollider), typeof(PipeController)));
        // Pipe_A is one unit left of the pipe and Pipe_B one unit below it: with the pipe at (0,
        // 2) they sit at (-1, 2) and (0, 1).
        Obj("Pipe_A", pipe.transform, at + new Vector3(-1, 0, 0));
        Obj("Pipe_B", pipe.transform, at + new Vector3(0, -1, 0));
    }

    static void Portal(Vector3 from, Vector3 to)
    {
        // The exit is a plain object with no collider, so only the entrance at from reacts.
        GameObject exit = Obj("OutPortal", null, to);
        Quad("Portal Out Ring", exit.transform, to, 1.5f, "PortalOut");
        GameObject portal = Trigger(Quad("Portal", null, from, 1.5f, "Portal", typeof(SphereCollider)));
        Quad("Portal Ring", portal.transform, from, 1, "PortalRing");
        PortalController controller = Add<PortalController>(portal);
        controller.OutPortal = exit.transform;
        controller.ZapParticles = Burst("ZapParticles").particleSystem;
    }

    /// <summary>
    /// Name and texture share the string; the shader is left null.
    /// </summary>
    static Material Mat(string name) { return new Material((Shader)null) { name = name, mainTexture = Tex(name) }; }

    // A switch (tag Trigger) under the object it drives: what touches it (the badger's PlayerCollider, a cannon's shot) sends TriggerActivate to the switch's parent.
    static void Switch(Transform owner, Vector3 at) { Trigger(Quad("Switch", owner, at, .8f, "Switch", typeof(SphereCollider))).tag = "Trigger"; }

    /// <summary>
    /// g must already have a CollisionMessageController.
    /// </summary>
    static void SwitchesOnTouch(GameObject g)
    {
        CollisionMessageController message = g.GetComponent<CollisionMessageController>();
        message.TargetTag = "Trigger"; message.Message = "TriggerActivate"; message.SendToParent = true;
    }

    static GameObject Barrier(string name, Transform parent, Vector3 at, Vector3 size, string texture)
    {
        GameObject g = Trigger(Quad(name, parent, at, 1, texture, typeof(BoxCollider), typeof(BarrierController)));
        // size becomes the local scale, so the same quad stretches to each barrier's shape.
        g.transform.localScale = size;
        return g;
    }

    // Along the straight line y = 0: a gate that swings open, a rock that shatters, and a cannon that fires a shot to the left.
    static void Switches()
    {
        // The gate pivots at (-2, -2); its arm, centred at (-2, 0) and four tall, spans y -2 to 2
        // across the line and swings about its bottom end.
        GameObject gate = Obj("Gate", null, new Vector3(-2, -2, 0), typeof(RotateController));
        gate.GetComponent<RotateController>().dAngle = 90;
        Barrier("Arm", gate.transform, new Vector3(-2, 0, 0), new Vector3(.5f, 4, 1), "GateArm");
        // Each switch lies on y = 0 ahead of what it drives: x -5 before the arm at -2, x 1 before
        // the rock at 3, and x 6 for the cannon.
        Switch(gate.transform, new Vector3(-5, 0, 0));
        GameObject rock = Barrier("Rock", null, new Vector3(3, 0, 0), new Vector3(1.5f, 1.5f, 1), "Rock");
        DestructableController destructable = Add<DestructableController>(rock);
        destructable.Shrapnel = Host.MakePrefab(Quad("Shrapnel", null, Vector3.zero, .5f, "Shrapnel", typeof(Rigidbody), typeof(DestroyOnBecameInvisible))).transform;
        destructable.ShrapnelVelocities = new[] { new Vector3(3, 4, 0), new Vector3(-2, 5, 0), new Vector3(4, -3, 0) };
        Switch(rock.transform, new Vector3(1, 0, 0));
        GameObject cannon = Obj("Cannon", null, new Vector3(7, 3, 0), typeof(CannonController));
        Quad("Barrel", cannon.transform, new Vector3(7, 3, 0), 1, "Cannon");
        Switch(cannon.transform, new Vector3(6, 0, 0));
        CannonController fire = cannon.GetComponent<CannonController>();
        fire.projectileSpeed = 8;
        // The shot carries its own CollisionMessageController, so it presses switches as the
        // badger does; it is kept as a prefab for the cannon to copy.
        GameObject shot = Trigger(Quad("Projectile", null, Vector3.zero, .4f, "Projectile", typeof(Rigidbody), typeof(SphereCollider), typeof(ProjectileController), typeof(CollisionMessageController)));
        shot.tag = "PlayerProjectile";
        SwitchesOnTouch(shot);
        fire.playerProjectile = Host.MakePrefab(shot).transform;
    }

    // A barrier and two cube barriers that ConvertCubesToWalls turns into a wall (long) and an asteroid (square).
    static void Barriers()
    {
        Barrier("Barrier", null, new Vector3(2, -3, 0), new Vector3(.5f, 4, 1), "Barrier");
        // The 8 by 1 cube is the long one and the 1.5 by 1.5 cube the square one.
        Barrier("Cube", null, new Vector3(0, 2.5f, 0), new Vector3(8, 1, 1), "Cube");
        Barrier("Cube", null, new Vector3(-3, -2, 0), new Vector3(1.5f, 1.5f, 1), "Cube");
        ConvertCubesToWalls convert = Add<ConvertCubesToWalls>(Obj("ConvertCubesToWalls"));
        convert.wallMaterial = Mat("Wall"); convert.endMaterial = Mat("WallEnd"); convert.asteroidMaterial = Mat("Asteroid");
    }

    // Asteroids (barriers) moving on each path kind: a line back and forth, a closed path, a closed curve and an ellipse.
    static void Movers()
    {
        // Every mover is a trigger barrier starting at speed 2; the callers set its path.
        PathFollowBehaviour Mover(Vector3 at)
        {
            GameObject g = Trigger(Quad("Asteroid", null, at, 1, "Asteroid", typeof(SphereCollider), typeof(BarrierController), typeof(PathFollowBehaviour)));
            PathFollowBehaviour path = g.GetComponent<PathFollowBehaviour>();
            path.Speed = 2;
            return path;
        }
        PathFollowBehaviour line = Mover(new Vector3(-4, 3.7f, 0));
        // This open path runs back and forth between y -4 and 4 at x -4, starting at y 3.7 on it.
        line.PathPoints = new[] { new Vector3(-4, -4, 0), new Vector3(-4, 4, 0) }; line.Closed = false;
        Mover(new Vector3(0, 5, 0)).PathPoints = new[] { new Vector3(2.3f, 5, 0), new Vector3(2.3f, 3, 0), new Vector3(0, 3, 0) };
        PathFollowBehaviour curve = Mover(new Vector3(4, -4, 0));
        // This overrides the speed of 2 that Mover set.
        curve.curved = true; curve.Speed = .3f;
        curve.PathPoints = new[] { new Vector3(4, -4, 0), new Vector3(7, -1, 0), new Vector3(4, 2, 0) };
        PathFollowBehaviour ellipse = Mover(new Vector3(0, -3, 0));
        // The points are left empty, not null. A semi-major axis of 2 with eccentricity 0.3 gives
        // a semi-minor axis of 2 × √(1 − 0.09) ≈ 1.91.
        ellipse.ellipse = true; ellipse.PathPoints = new Vector3[0]; ellipse.EllipseCentre = new Vector3(0, -3, 0); ellipse.SemiMajorAxis = 2; ellipse.Eccentricity = .3f;
    }

    // The GUI: GameGUIController with its textures and styles, the PauseCamera with the in-game orbs, the star and stamp bursts, the skip ship.
    static GameGUIController LevelGui()
    {
        GameObject g = Obj("GUI");
        GameGUIController gui = Add<GameGUIController>(g);
        // Every public Texture2D field loads the texture of its own name, and every GUIStyle field
        // the style of its name, so renaming a field changes what it gets.
        foreach (var f in typeof(GameGUIController).GetFields().Where(f => f.FieldType == typeof(Texture2D))) f.SetValue(gui, Tex(f.Name));
        foreach (var f in typeof(GameGUIController).GetFields().Where(f => f.FieldType == typeof(GUIStyle))) f.SetValue(gui, Style(f.Name));
        // The life textures are LifeCount_0 to LifeCount_3.
        gui.LifeCount = Enumerable.Range(0, 4).Select(i => Tex("LifeCount_" + i)).ToArray();
        gui.EnergyCoreFrames = EnergyCoreFrames();
        gui.BuyText = PerLanguage("Buy 5 skips");
        Camera pause = Cam("PauseCamera", new Vector3(0, 0, -10), 5, "Untagged", g.transform);
        // This camera draws only the orbs, above the ScoreCamera's depth 1.
        pause.cullingMask = 1 << OrbLayer; pause.depth = 2;
        var S = MainMenuGUI.GUIStateOptions.Start;
        Orb<GameObjectButton>("MenuButton", pause.transform, new Vector3(-3, 0, 1), 2, S, false, true);
        Orb<GameObjectButton>("RestartButton", pause.transform, new Vector3(0, 0, 1), 2, S, false, true);
        Orb<GameObjectButton>("BackButton", pause.transform, new Vector3(3, 0, 1), 2, S, true, true);
        // It starts inactive, and the orbs under it with it.
        pause.gameObject.SetActive(false);
        gui.PauseCamera = pause.transform;
        gui.StarGetParticle = Burst("StarGetParticle"); gui.StarMissParticle = Burst("StarMissParticle"); gui.FailStampParticle = Burst("FailStampParticle");
        GameObject ship = Quad("SkipShip", null, Vector3.zero, 1, "Ship", typeof(TrailRenderer), typeof(SkipShipController));
        SkipShipController skip = ship.GetComponent<SkipShipController>();
        skip.isSkip = true;
        skip.Points = new[] { new Vector3(-14, -4, 0), new Vector3(0, 7, 0), new Vector3(14, -2, 0) };
        skip.Twinkle = Host.MakePrefab(Quad("Twinkle", null, Vector3.zero, 1, "Twinkle")).transform;
        gui.Ship = Host.MakePrefab(ship).transform;
        return gui;
    }

    // The tutorial's finger by the badger, the guide's description, and on the first level a short cutscene with an NPC.
    static void Tutorial(Vector3 badger, bool cutscene)
    {
        // The finger sits right of and below the badger, one unit nearer the camera.
        Quad("TutorialFinger", null, badger + new Vector3(1.5f, -1, -1), 1, "TutorialFinger", typeof(TutorialFingerController));
        // GUIText is placed by screen fraction, so (.5, .9) is centred near the top.
        GameObject text = Obj("GuideDescriptionText", null, new Vector3(.5f, .9f, 0), typeof(GUIText), typeof(GuideDescriptionText));
        text.guiText.text = "The dots show your last flight";
        // Only the first level of chapter 0 gets the cutscene.
        if (!cutscene) return;
        GameObject npc = Quad("NPC", null, badger + new Vector3(2, 2, 0), 1.5f, "NPC_Professor", typeof(NpcBob));
        NpcBob bob = npc.GetComponent<NpcBob>();
        bob.amplitude = .2f; bob.angularSpeed = .5f;
        GameObject scene = Obj("Cutscene");
        Quad("BlackPlane", scene.transform, new Vector3(0, 0, -5), 40, null).renderer.enabled = false;
        InGameCutscene cs = Add<InGameCutscene>(scene);
        cs.PlayOnAwake = true; cs.nextIcon = Tex("NextIcon"); cs.Static = Tex("Static");
        // The NPC speaks at 5.2 s, the badger 0.2 s after, and then playback stops.
        cs.Actions = new List<ActionListLink> {
            new ActionListLink(Speech("Pull back on the badger, let go, and let the planet swing you into the vortex!", false, 5.2f)),
            new ActionListLink(Speech("Jet pack ready!", true, .2f)), new ActionListLink(new StopPlayback()) };
        // The NPC is removed when the cutscene stops.
        cs.DestroyOnStop = new List<GameObject> { npc };
    }

    // A speech box by the NPC or the badger; `at` is the first action's start time, or a later one's delay after the previous.
    static SpeechAction Speech(string text, bool player, float at, string head = "Head_Professor")
    {
        var s = new SpeechAction { time = at, delay = at, maxTime = 1, isPlayer = player, Character = Tex(head), Box = Tex("SpeechBox"),
            shader = Shader.Find("Unlit/Transparent"), font = new Font { name = "SpeechFont" } };
        // Every field ending in Text is filled: Text itself gets the line, and any other, such as
        // one named AbcText, gets the line plus " (Abc)".
        foreach (var f in typeof(SpeechAction).GetFields().Where(f => f.Name.EndsWith("Text")))
            f.SetValue(s, f.Name == "Text" ? text : text + " (" + f.Name.Replace("Text", "") + ")");
        return s;
    }

    // StartPan under the main camera, with the BlackPlane it fades out.
    static StartPan LevelStartPan(Camera main)
    {
        GameObject pan = Obj("StartPan", main.transform, main.transform.position);
        // The plane sits half a unit ahead of the camera: with the camera at (0, 1, -10) it is at
        // z -9.5, in front of DimScreen at -9, so it covers everything until it is faded.
        Quad("BlackPlane", pan.transform, main.transform.position + Vector3.forward * .5f, 40, null);
        return Add<StartPan>(pan);
    }
}
