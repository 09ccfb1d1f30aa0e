// The host's part: builds in code the scenes the engine would load from its scene files. Art and
// sounds are blank placeholders.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builders create objects with Obj or Prefab and attach components with Add, whose callback fills
/// a component's fields as soon as AddComponent returns. Each builder returns what a caller needs
/// for later wiring, so Level's call order follows those dependencies.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// startMenu is set only when the Menu scene is built and the other four only when Level is;
    /// loading another scene leaves the old references in place.
    /// </summary>
    public static StartMenuScript startMenu;
    /// <summary>
    /// Program's Status reads position, height and the sphere from this; it is null until Level has
    /// been built.
    /// </summary>
    public static MovementScript player;
    public static CameraController mainCamera;
    public static SpeechMenu speechMenu;
    public static MenuScript pauseMenu;

    /// <summary>
    /// Must run before the first SceneManager.LoadScene, which throws for a name it has not
    /// registered; the builders themselves run later, inside LoadPending, after the previous
    /// scene's objects are cleared.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register("Menu", () => startMenu = StartMenu());
        // Level is passed as a method group, so each load of the scene runs it again and makes a
        // fresh set of objects.
        SceneManager.Register("Level", Level);
    }

    public static StartMenuScript StartMenu()
    {
        // The options panel and the buttons are children of the menu, so removing the menu removes
        // them too; options start inactive, so FrameLoop.Runs skips them until something activates
        // them.
        var menu = Obj("StartMenu", 0, 0).Add<StartMenuScript>();
        menu.options = Obj("Options", 0, 0, menu.transform);
        menu.options.SetActive(false);
        menu.buttons = Obj("Buttons", 0, 0, menu.transform);
        return menu;
    }

    /// <summary>One of each scripted object, wired as the game's level.</summary>
    public static void Level()
    {
        // Settings comes first and the camera after the player because MainCamera reads the aiming
        // dot and sphere that Player creates; FinalButton needs the player, camera and pillar, and
        // Button needs the gate and final button, so those follow too.
        Settings();
        Floor(0, 0, 1000, 500);
        player = Player(0, 0);
        mainCamera = MainCamera(player);
        Hud();
        speechMenu = SpeechPanel();
        pauseMenu = PauseMenu();
        Checkpoint(-100, 0);
        // The pickup is built here rather than in Npc because a dialogue option hands this very
        // object to GetSphere.
        GameObject pickup = Obj("SpherePickup", 100, 40);
        pickup.Add<MagicSpherePickUp>();
        Circle(pickup, 10, true);
        Npc(60, 40, pickup);
        var pillar = LightPillar(350, -100);
        var final = FinalButton(300, -150, player, mainCamera, pillar.gameObject);
        // The floor button's targets are the gate's GameObject and the final button's GameObject,
        // passed as its params array.
        Button(-200, -100, Gate(-200, -200).gameObject, final.gameObject);
        Spikes(200, 0);
        BulletSpawner(-400, 150);
        Brute(300, 150, new Vector2(300, 150), new Vector2(400, 150));
        Destructable(-300, 0);
        // ManaOrb returns a prefab, which the frame loop never runs; the orb placed in the level
        // is the one Instantiate returns at (-300, 100).
        Instantiate(ManaOrb(), -300, 100);
        CollapsingPlatform(650, 0);
        // The platform starts at (850, -200) and heads first to (850, 200); moving 40 × 0.02 = 0.8
        // units a frame, that 400-unit leg takes 500 frames, 10 seconds.
        MovingPlatform(850, -200, new Vector2(850, 200));
        CameraZone(-400, -150, 8);
        Unicorn(400, 0);
        Wheel(0, -1000);
    }

    public static GameSettingsManager Settings()
        => Obj("GameSettings", 0, 0).Add<GameSettingsManager>(s => { s.verToHorSpeed = 0.7f; s.graphicsAngle = 45; s.pixelsPerMeter = 32; });

    /// <summary>
    /// The MovementScript is added and filled first because PlayerStats and SpriteOrderCreatures
    /// take its playerSprite and Sphere takes the script itself, so magicSphere is assigned only
    /// after the callback.
    /// </summary>
    public static MovementScript Player(float x, float y)
    {
        GameObject p = Obj("Player", x, y, null, "Player");
        p.Add<Rigidbody2D>();
        Box(p, 16, 8, false);
        GameObject visuals = Obj("Visuals", 0, 0, p.transform);
        visuals.Add<PlayerAnimScript>();
        var m = p.Add<MovementScript>(s =>
        {
            s.speedInKiloPerHour = 20; s.accelerationTime = 0.2f; s.deccelerationTime = 0.1f;
            s.jumpingHeight = 2; s.jumpDur = 0.5f; s.doubleJumpHeight = 1.5f; s.leapDur = 0.5f; s.throwingLength = 5; s.throwSpeed = 5;
            s.playerVisuals = visuals;
            s.playerSprite = visuals.Add<SpriteRenderer>();
            // The stub Animator has no controller, so the state must be named here;
            // GetCurrentAnimatorStateInfo reports Idle until something sets another.
            s.anim = visuals.Add<Animator>(a => a.currentState = "Idle");
            // Each FootStep call builds a separate prefab, so the left and right steps share no
            // object.
            s.footStepL = FootStep();
            s.footStepR = FootStep();
            s.jumpEffect = Effect("JumpEffect");
            s.dobbleJumpEffet = Effect("DoubleJumpEffect");
            s.warpParticlesBurst = Effect("WarpBurst");
            s.teleportParticles = Obj("TeleportParticles", 0, 0, p.transform);
            s.teleportParticles.Add<ParticleSystem>();
            s.attackTrigger = Obj("AttackTrigger", 0, 0, p.transform);
            s.attackTrigger.Add<AttackTrigger>(a => { a.damage = 10; a.knockPwr = 100; a.knockDir = Vector2.right; });
            Circle(s.attackTrigger, 20, true);
            // Deactivated after its collider is added, so the trigger and its AttackTrigger do not
            // run until something activates the object.
            s.attackTrigger.SetActive(false);
            s.swoosh = p.Add<AudioSource>();
            s.hit = p.Add<AudioSource>();
            s.teleportSound = p.Add<AudioSource>();
            // The aiming dot has no parent, so it starts at the player's world position but does
            // not follow the player through the hierarchy; the camera is later given its
            // transform.
            s.aimingDot = Obj("AimingDot", x, y);
            s.aimingDot.Add<SpriteRenderer>();
        });
        // Added after the MovementScript callback, since s.sprite reads m.playerSprite, which that
        // callback set.
        p.Add<PlayerStats>(s => { s.maxHP = 100; s.maxMP = 100; s.playerController = m; s.sprite = m.playerSprite; });
        p.Add<SpriteOrderCreatures>(s => s.sprite = m.playerSprite);
        // Sphere reads the player's transform position and needs the finished script, so it is
        // built only now.
        m.magicSphere = Sphere(m);
        GameObject projection = Obj("Projection", 0, 0, p.transform);
        projection.Add<ProjectedOnGround>(s =>
        {
            s.sprite = projection.Add<SpriteRenderer>();
            s.playerMovement = m;
            // Like the aiming dot, the projected dot is unparented and placed at the player's
            // start position in world space.
            s.aimingDOt = Obj("ProjectedDot", x, y);
            s.aimingLing = Obj("AimingLine", 0, 0, projection.transform);
        });
        return m;
    }

    /// <summary>
    /// The sphere is a separate, unparented object at the player's position, tagged MagicSphere,
    /// with drag 2 and a solid circle of radius 6.
    /// </summary>
    static GameObject Sphere(MovementScript player)
    {
        GameObject g = Obj("MagicSphere", player.transform.position.x, player.transform.position.y, null, "MagicSphere");
        g.Add<Rigidbody2D>(r => r.drag = 2);
        Circle(g, 6, false);
        g.Add<MagicSphere>(s =>
        {
            s.radius = 1; s.rotationTime = 2; s.aveFloatHeight = 20; s.verWaveHeight = 3; s.verWaveFrequency = 1;
            s.playerPos = player.transform;
            s.playerScript = player;
            s.sphereSprite = Obj("SphereSprite", 0, 0, g.transform);
            s.sprite = s.sphereSprite.Add<SpriteRenderer>();
            s.forceField = Obj("ForceField", 0, 0, g.transform);
            s.returnParticles = Obj("ReturnParticles", 0, 0, g.transform);
            s.colParticles = Effect("SphereHit");
            s.colSound = g.Add<AudioSource>();
        });
        // It starts inactive; Program's Status reads its MagicSphere only once
        // StaticPlayerStats.hasAquiredSphere is true.
        g.SetActive(false);
        return g;
    }

    static GameObject FootStep()
    {
        // A prefab, so it and its children never run until copied; each gets two blank clips and a
        // pitch range of 0.9 to 1.1.
        GameObject g = Prefab("FootStep");
        g.Add<AudioSource>();
        g.Add<FootStep>(s =>
        {
            s.soundClip = new[] { new AudioClip(), new AudioClip() };
            s.pitchMin = 0.9f; s.pitchMax = 1.1f;
            s.step = Obj("Step", 0, 0, g.transform);
            s.step.Add<SpriteRenderer>();
            s.effect = Obj("Effect", 0, 0, g.transform);
        });
        return g;
    }

    /// <summary>A particle burst prefab that removes itself.</summary>
    static GameObject Effect(string name)
    {
        GameObject g = Prefab(name);
        g.Add<ParticleSystem>();
        g.Add<ParticleDestroy>();
        // The renderer is added to the same prefab and handed to ParticleOrder in one step.
        g.Add<ParticleOrder>(s => s.effect = g.Add<ParticleSystemRenderer>());
        return g;
    }

    public static CameraController MainCamera(MovementScript player)
    {
        GameObject g = Obj("Main Camera", 0, 0, null, "MainCamera");
        // Moved to z -10 after Obj, which always sets z to 0.
        g.transform.position = new Vector3(0, 0, -10);
        // Program's Status prints this orthographic size; the stub's default of 5 is replaced by
        // 220.
        g.Add<Camera>(c => c.orthographicSize = 220);
        return g.Add<CameraController>(c =>
        {
            c.smoothTimex = 0.1f; c.smoothTimey = 0.1f;
            c.playerPos = player.transform;
            // These references exist only after Player has run, which is why Level builds the
            // camera right after it.
            c.aimTransform = player.aimingDot.transform;
            c.spherePos = player.magicSphere.transform;
            c.playerScript = player;
        });
    }

    public static UIManager Hud()
    {
        GameObject g = Obj("HUD", 0, 0);
        return g.Add<UIManager>(u =>
        {
            // Both bars are Image components on children of the HUD object.
            u.healthBar = Obj("HealthBar", 0, 0, g.transform).Add<Image>();
            u.manaBar = Obj("ManaBar", 0, 0, g.transform).Add<Image>();
        });
    }

    public static SpeechMenu SpeechPanel()
    {
        GameObject g = Obj("SpeechMenu", 0, 0);
        return g.Add<SpeechMenu>(s =>
        {
            s.speechObject = Obj("Panel", 0, 0, g.transform);
            s.pictureImage = Obj("Picture", 0, 0, s.speechObject.transform).Add<Image>();
            s.nameText = Obj("Name", 0, 0, s.speechObject.transform).Add<Text>();
            s.speechText = Obj("Speech", 0, 0, s.speechObject.transform);
            s.speechText.Add<Text>();
            // Three option slots; the NPC's choices use at most three, and Program's Speech lists
            // only the active ones.
            s.optionsText = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                s.optionsText[i] = Obj("Option" + (i + 1), 0, 0, s.speechObject.transform);
                s.optionsText[i].Add<Text>();
            }
            // Program's Speech finds the selected option by comparing its text color with
            // highlightColor, so this must differ from normalColor.
            s.highlightColor = new Color(1, 0.8f, 0);
            s.normalColor = Color.white;
        });
    }

    public static MenuScript PauseMenu()
    {
        // An EventSystem is created with the pause menu, so each Level build gets one.
        Obj("EventSystem", 0, 0).Add<EventSystem>();
        GameObject g = Obj("PauseMenu", 0, 0);
        return g.Add<MenuScript>(m =>
        {
            m.menu = Obj("Menu", 0, 0, g.transform);
            // The resume button is a child of the menu, so deactivating the menu on the next line
            // also keeps it from running.
            m.firstSelected = Obj("ResumeButton", 0, 0, m.menu.transform);
            m.menu.SetActive(false);
        });
    }

    /// <summary>A floor sprite with its Floor trigger, ground wall and mask.</summary>
    public static FloorScript Floor(float x, float y, float w, float h, string tag = "Floor")
    {
        // The sprite object is the root and the returned FloorScript sits on its child trigger, so
        // callers reach the sprite object through transform.parent.
        GameObject g = Obj("Floor", x, y);
        g.Add<SpriteRenderer>(r => { r.size = new Vector2(w, h); r.sortingLayerName = "Ground"; });
        g.Add<SpriteOrder>();
        // The tag is Floor by default; MovingPlatform passes MovingFloor.
        GameObject trigger = Obj("FloorTrigger", 0, 0, g.transform, tag);
        Box(trigger, 1, 1, true);
        return trigger.Add<FloorScript>(f =>
        {
            // The wall only meets characters below ground, a layer pairing the stand-in has no
            // matrix for, so it stays off.
            f.groundWall = Box(Obj("GroundWall", 0, 0, g.transform), 1, 1, false);
            f.groundWall.enabled = false;
            // CollapsingPlatform later puts an Animator on this mask child.
            f.mask = Obj("Mask", 0, 0, g.transform);
        });
    }

    public static Checkpoint Checkpoint(float x, float y)
    {
        GameObject g = Obj("Checkpoint", x, y);
        Box(g, 20, 20, true);
        // The spawn point is a child at the checkpoint's own position.
        return g.Add<Checkpoint>(c => c.checkpointPos = Obj("SpawnPoint", 0, 0, g.transform).transform);
    }

    public static GateScript Gate(float x, float y)
    {
        GameObject g = Obj("Gate", x, y);
        g.Add<Animator>();
        g.Add<SpriteRenderer>();
        Box(g, 60, 20, false);
        return g.Add<GateScript>(s =>
        {
            // One button is needed, and Level wires exactly one Button to this gate.
            s.buttonsNeeded = 1; s.shakingAmount = 2; s.shakingTime = 0.5f;
            s.activatedSortingLayerName = "Character"; s.deactivatedSortingLayerName = "Ground";
            s.openSound = g.Add<AudioSource>();
            s.closeSound = g.Add<AudioSource>();
        });
    }

    public static ButtonScript Button(float x, float y, params GameObject[] targets)
    {
        GameObject g = Obj("Button", x, y);
        g.Add<SpriteRenderer>();
        Box(g, 20, 20, true);
        // Every button gets its own tick prefab, with pitch set from 1 to 2.
        GameObject tictoc = Prefab("TicToc");
        tictoc.Add<AudioSource>();
        tictoc.Add<TicTocScript>(t => { t.startPitch = 1; t.endPitch = 2; });
        return g.Add<ButtonScript>(b =>
        {
            b.activatioDuration = 2;
            // The params array is stored as given, so the targets keep the order the caller
            // passed.
            b.ObjectsToBeActivated = targets;
            b.tictocSound = tictoc;
            // Two named sprites: Released at index 0, Pressed at index 1.
            b.sprites = new[] { new Sprite { name = "Released" }, new Sprite { name = "Pressed" } };
            b.pressSound = g.Add<AudioSource>();
            b.returnSound = g.Add<AudioSource>();
        });
    }

    public static lightPillar LightPillar(float x, float y)
    {
        GameObject g = Obj("LightPillar", x, y);
        g.Add<Animator>();
        return g.Add<lightPillar>(l => l.sound = g.Add<AudioSource>());
    }

    public static FinalButton FinalButton(float x, float y, MovementScript player, CameraController camera, params GameObject[] targets)
    {
        GameObject g = Obj("FinalButton", x, y);
        g.Add<Animator>();
        g.Add<SpriteRenderer>();
        Box(g, 20, 20, true);
        // Floor returns the trigger's FloorScript, so parent.gameObject is the floor root; for
        // Level's (300, -150) the 100 by 100 platform lands at (450, -150) and starts inactive.
        GameObject platform = Floor(x + 150, y, 100, 100).transform.parent.gameObject;
        platform.SetActive(false);
        return g.Add<FinalButton>(f =>
        {
            f.mainCam = camera.GetComponent<Camera>();
            f.camScript = camera;
            // playerPos holds the player's GameObject, not its transform.
            f.playerPos = player.gameObject;
            f.ObjectsToBeActivated = targets;
            f.platform = platform;
            f.pressSound = g.Add<AudioSource>();
        });
    }

    public static Spikes Spikes(float x, float y)
    {
        GameObject g = Obj("Spikes", x, y);
        var sprite = g.Add<SpriteRenderer>();
        // Authored down, the state the script starts in.
        Box(g, 30, 30, true).enabled = false;
        return g.Add<Spikes>(s =>
        {
            s.damage = 10; s.knockPwr = 200; s.timeUp = 1; s.timeDown = 1; s.damageHeight = 10;
            s.upSprite = new Sprite { name = "SpikesUp" };
            // The same Sprite object is both the renderer's first sprite and downSprite.
            s.downSprite = sprite.sprite = new Sprite { name = "SpikesDown" };
        });
    }

    public static BulletSpawner BulletSpawner(float x, float y)
    {
        // The bullet is a prefab with a trigger circle of radius 4; the spawner holds the
        // template, never a live bullet.
        GameObject bullet = Prefab("Bullet");
        bullet.Add<Rigidbody2D>();
        Circle(bullet, 4, true);
        bullet.Add<BulletScript>(b => b.height = 20);
        return Obj("BulletSpawner", x, y).Add<BulletSpawner>(s =>
        {
            s.timeBetweenShots = 2; s.duration = 3; s.knockBackPwr = 100; s.dir = Vector2.right; s.speed = 4; s.damage = 5;
            s.bullet = bullet;
        });
    }

    public static GameObject ManaOrb()
    {
        // Each call makes a new prefab, so the placed orb, the brute's orb and the destructable's
        // orb are three separate templates.
        GameObject g = Prefab("ManaOrb");
        g.Add<Rigidbody2D>(r => r.drag = 3);
        Circle(g, 60, true);
        GameObject body = Obj("SpriteObj", 0, 0, g.transform);
        g.Add<ManaOrbScript>(o =>
        {
            o.manaRestore = 10; o.wildness = 5; o.accelerationTime = 1; o.suctionForce = 300; o.spriteSpeed = 5; o.floatingHeight = 10;
            o.spriteObj = body;
            // The sprite child carries its own Rigidbody2D with drag 5, apart from the root's drag
            // 3.
            o.orbRb = body.Add<Rigidbody2D>(r => r.drag = 5);
            o.sprite = Obj("Sprite", 0, 0, body.transform);
            o.sprite.Add<SpriteRenderer>();
            o.shadow = Obj("Shadow", 0, 0, body.transform);
            o.FX = Effect("PickupFX");
        });
        return g;
    }

    public static EnemyBrute Brute(float x, float y, params Vector2[] patrol)
    {
        GameObject g = Obj("Brute", x, y, null, "Enemy");
        g.Add<Rigidbody2D>(r => { r.mass = 10; r.drag = 10; });
        Box(g, 16, 8, false);
        GameObject sprite = Obj("Sprite", 0, 0, g.transform);
        sprite.Add<AnnoyingAnimationScript>();
        // Stats are created before the attack trigger because EnemyAttackTrigger is handed them.
        var stats = g.Add<EnemyStats>(s =>
        {
            s.maxHealth = 30; s.escapeTreshold = 10; s.attackDmg = 10; s.knockPwr = 200; s.speed = 1;
            s.magicOrb = ManaOrb();
            s.sprite = sprite.Add<SpriteRenderer>();
            s.hit = g.Add<AudioSource>();
        });
        GameObject attack = Obj("AttackCol", 0, 0, g.transform);
        attack.Add<EnemyAttackTrigger>(a => a.stats = stats);
        // The attack circle starts disabled, while the aggro circle of radius 120 stays on.
        Circle(attack, 20, true).enabled = false;
        GameObject aggro = Obj("Aggro", 0, 0, g.transform);
        aggro.Add<EnemyAggro>();
        Circle(aggro, 120, true);
        return g.Add<EnemyBrute>(b =>
        {
            b.attackRange = 40; b.windUpTime = 0.5f; b.openingTime = 0.5f; b.escapeDistance = 10; b.giveUpDistance = 15;
            b.waitTimeAtPatrolPoint = 1;
            // One unparented PatrolPoint per position, in the order given; Level passes (300, 150)
            // and (400, 150), so the first point is the brute's own start.
            b.patrolPoints = Array.ConvertAll(patrol, p => Obj("PatrolPoint", p.x, p.y).transform);
            b.sprite = sprite;
            b.attackCol = attack;
            b.anim = sprite.Add<Animator>();
        });
    }

    public static Destructable Destructable(float x, float y)
    {
        GameObject g = Obj("Destructable", x, y, null, "Destructable");
        g.Add<SpriteRenderer>();
        Box(g, 30, 30, false);
        // One orb prefab serves both drop lists.
        GameObject orb = ManaOrb();
        return g.Add<Destructable>(d =>
        {
            d.health = 20;
            // On a hit the list holds one orb at chance 0.5; on destruction, two orbs at chance 1.
            d.dropsWhenHit = new[] { new DropScript { drop = orb, amount = 1, chance = 0.5f } };
            d.dropsWhenDestroyed = new[] { new DropScript { drop = orb, amount = 2, chance = 1 } };
            d.hitSound = g.Add<AudioSource>();
        });
    }

    public static CollapsingPlatform CollapsingPlatform(float x, float y)
    {
        FloorScript floor = Floor(x, y, 200, 100);
        // The platform scripts go on the floor root, the parent of the returned trigger.
        GameObject g = floor.transform.parent.gameObject;
        return g.Add<CollapsingPlatform>(c =>
        {
            c.anim1 = g.Add<Animator>();
            // The second Animator goes on the mask child that Floor created.
            c.anim2 = floor.mask.Add<Animator>();
            c.collapsTime = 1; c.shakingAmount = 2; c.respawnTime = 3;
            c.sprite = g.GetComponent<SpriteRenderer>();
            c.floorScript = floor;
            // Turning the floor trigger off is what takes the ground away.
            c.floorIndicator = floor.gameObject;
        });
    }

    public static MovingPlatforms MovingPlatform(float x, float y, Vector2 to)
    {
        FloorScript floor = Floor(x, y, 100, 100, "MovingFloor");
        return floor.transform.parent.gameObject.Add<MovingPlatforms>(m =>
        {
            m.speed = 40;
            // The target point comes first, so the platform leaves its start at once; the start
            // point second makes it shuttle back, since MovingPlatforms wraps to index 0 after the
            // last.
            m.points = new[] { Obj("PlatformPoint", to.x, to.y).transform, Obj("PlatformPoint", x, y).transform };
        });
    }

    public static InteractionScript Npc(float x, float y, GameObject spherePickup)
    {
        // The NPC root holds the OptionFunctions whose methods the options call, and the zone
        // child holds the InteractionScript that is returned.
        GameObject npc = Obj("NPC", x, y);
        npc.Add<SpriteRenderer>();
        var say = npc.Add<OptionFunctions>();
        // The rest point is 30 units below the NPC and is what the Rest option passes to
        // SetCheckPoint.
        Transform rest = Obj("RestPoint", 0, -30, npc.transform).transform;
        GameObject zone = Obj("InteractionZone", 0, 0, npc.transform, "InteractionZone");
        Circle(zone, 40, true);
        return zone.Add<InteractionScript>(i =>
        {
            i.interactionObject = Obj("Indicator", 0, 30, npc.transform);
            // Stage numbers match array indexes: the line at 0 leads to 1, Tell me more goes to 2,
            // Rest here goes to 3, and the last line ends the talk with next set to 0.
            i.interactionStages = new[]
            {
                Line("Hello, traveller.", 1, false),
                Choice(Option("Tell me more", () => say.GoToInteractionStage(2)),
                    Option("Give me the sphere", () => say.GetSphere(spherePickup)),
                    Option("Goodbye", say.Exit)),
                Choice(Option("Rest here", () => { say.SetCheckPoint(rest); say.GoToInteractionStage(3); }),
                    Option("Goodbye", say.Exit)),
                Line("Rested. Farewell.", 0, true),
            };
        });
    }

    /// <summary>
    /// Lines get an empty options array and Choices no speech text; both use the speaker name
    /// Hermit.
    /// </summary>
    static TalkingScript Line(string speech, int next, bool end)
        => new TalkingScript { speakerName = "Hermit", speech = speech, nextInteractionStageIs = next, endTalk = end, options = new Options[0] };
    static TalkingScript Choice(params Options[] options) => new TalkingScript { speakerName = "Hermit", options = options };
    static Options Option(string name, UnityEngine.Events.UnityAction call)
    {
        // Each option gets its own UnityEvent holding the one listener.
        var o = new Options { optionName = name, optionFunction = new UnityEngine.Events.UnityEvent() };
        o.optionFunction.AddListener(call);
        return o;
    }

    public static CameraZone CameraZone(float x, float y, float scale)
    {
        GameObject g = Obj("CameraZone", x, y);
        // The scale goes on the transform while the box stays 25 by 25; Level passes 8.
        g.transform.localScale = new Vector3(scale, scale, 1);
        Box(g, 25, 25, true);
        return g.Add<CameraZone>();
    }

    public static Unicorn Unicorn(float x, float y)
    {
        GameObject g = Obj("Unicorn", x, y);
        Circle(g, 30, true);
        // The bubble's SpriteRenderer sits on a child 40 units above.
        return g.Add<Unicorn>(u => u.speechBubble = Obj("Bubble", 0, 40, g.transform).Add<SpriteRenderer>());
    }

    public static ExampleWheelController Wheel(float x, float y)
    {
        GameObject g = Obj("Wheel", x, y);
        // A 3D Rigidbody, unlike the Rigidbody2D bodies elsewhere.
        g.Add<Rigidbody>();
        return g.Add<ExampleWheelController>(w => { w.acceleration = 50; w.motionVectorRenderer = g.Add<MeshRenderer>(); });
    }

    /// <summary>
    /// Places the copy at z 0 with no rotation.
    /// </summary>
    public static GameObject Instantiate(GameObject prefab, float x, float y)
        => UnityEngine.Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);

    public static GameObject Obj(string name, float x, float y, Transform parent = null, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        // Parenting happens before the position is set, so x and y are an offset from the parent,
        // or world coordinates when parent is null.
        g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    /// <summary>
    /// isPrefab makes FrameLoop.Runs skip this object and every child under it on each frame.
    /// </summary>
    static GameObject Prefab(string name) => new GameObject(name) { isPrefab = true };

    public static T Add<T>(this GameObject g, Action<T> set = null) where T : Component, new()
    {
        // set runs right after AddComponent and before the component is returned, so callers can
        // read the fields it filled.
        T c = g.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    /// <summary>
    /// Returns the collider so callers can disable or store it, as Spikes and Floor do.
    /// </summary>
    static BoxCollider2D Box(GameObject g, float w, float h, bool trigger)
        => g.Add<BoxCollider2D>(c => { c.size = new Vector2(w, h); c.isTrigger = trigger; });

    static CircleCollider2D Circle(GameObject g, float radius, bool trigger)
        => g.Add<CircleCollider2D>(c => { c.radius = radius; c.isTrigger = trigger; });
}
