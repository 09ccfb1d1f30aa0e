/*
 * Checks hazards, enemies, pickups, buttons, gates and platforms by building small scenes and
 * stepping them at 0.02 s a frame. Player damage is read from StaticPlayerStats.curHP, which is
 * 100 before any hit, and enemy or object damage from their own health fields. Strike acts as a
 * player attack: a one-frame trigger with 10 damage whose contact drives knockback, drops and
 * deaths. Many assertions are frame windows, so changing timers, speeds or the frame step moves
 * them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : SceneTest
{
    [Fact]
    public void SpikesAlternateAndHurtOnlyALowPlayer()
    {
        MovementScript p = PlayerOnFloor();
        Spikes spikes = Scenes.Spikes(0, 0);
        var coll = spikes.GetComponent<BoxCollider2D>();
        // After 40 frames the spikes are down with the collider off.
        Frames(40);
        Assert.False(coll.enabled);
        Assert.Equal(spikes.downSprite, spikes.GetComponent<SpriteRenderer>().sprite);
        // Holding Jump for 10 frames puts the player in the air as the spikes rise, so the first
        // raised phase costs no HP.
        Input.SetButton("Jump", true);
        Frames(10);
        Input.SetButton("Jump", false);
        Frames(4);
        Assert.True(coll.enabled);
        Assert.Equal(spikes.upSprite, spikes.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(100, StaticPlayerStats.curHP);
        // Once the player has landed on the raised spikes, 25 frames later, one hit takes HP to
        // 90; 30 frames later they are down again.
        Frames(25);
        Assert.Equal(90, StaticPlayerStats.curHP);
        Frames(30);
        Assert.False(coll.enabled);
        Assert.Equal(spikes.downSprite, spikes.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void BulletsCopyTheSpawnerHurtPassThePlayerAndDie()
    {
        MovementScript p = PlayerOnFloor(100, 0);
        BulletSpawner spawner = Scenes.BulletSpawner(0, 0);
        spawner.timeBetweenShots = 10;
        Scenes.Gate(200, 0);
        // 501 frames are 10.02 s, just past the 10 s between shots, so exactly one bullet exists.
        Frames(501);
        BulletScript bullet = Object.FindObjectsOfType<BulletScript>().Single();
        // The bullet carries the spawner's speed, damage, duration and knockback power.
        Assert.Equal((4, 5, 3f, 100f), (bullet.speed, bullet.damage, bullet.duration, bullet.knockBackPwr));
        Frames(1);
        Assert.Equal(new Vector2(100, 0), bullet.GetComponent<Rigidbody2D>().velocity);
        // At 100 units per second the bullet reaches the player at x 100 in about 1 s, dealing its
        // 5 damage while it flies on.
        Frames(50);
        Assert.Equal(95, StaticPlayerStats.curHP);
        Assert.True(bullet);
        // By 2.2 s the bullet has reached the gate at x 200 and gone, before its 3 s duration.
        Frames(60);
        Assert.False(bullet);

        // Raised to y 300, the next bullet misses player and gate, lives past 140 frames (2.8 s)
        // and is gone by 160 (3.2 s), ending at its duration.
        spawner.transform.position = new Vector3(0, 300, 0);
        while (Object.FindObjectsOfType<BulletScript>().Length == 0)
            Frames(1);
        bullet = Object.FindObjectsOfType<BulletScript>().Single();
        Frames(140);
        Assert.True(bullet);
        Frames(20);
        Assert.False(bullet);
    }

    /// <summary>
    /// The brute is built after the settings and a 2000 by 500 floor; patrol points, if any, go to
    /// Scenes.Brute.
    /// </summary>
    static EnemyBrute BruteOnFloor(float x, params Vector2[] patrol)
    {
        Scenes.Settings();
        Scenes.Floor(0, 0, 2000, 500);
        return Scenes.Brute(x, 0, patrol);
    }

    [Fact]
    public void BruteChasesWindsUpChargesAndEndsTheAttack()
    {
        EnemyBrute brute = BruteOnFloor(300, new Vector2(300, 0), new Vector2(400, 0));
        var stats = brute.GetComponent<EnemyStats>();
        Frames(30);
        Assert.Equal(EnemyBrute.MindStates.patrolling, brute.mindState);
        Frames(70);
        // Patrolling between x 300 and 400 has moved the brute past x 330 within 100 frames.
        Assert.True(brute.transform.position.x > 330);
        // A player 80 units away aggroes the brute within 2 frames and becomes its target.
        MovementScript p = Scenes.Player(brute.transform.position.x - 80, 0);
        Frames(2);
        Assert.Equal(EnemyBrute.MindStates.aggroed, brute.mindState);
        Assert.Equal(p.transform, stats.playerPos);
        float windUp = 0;
        // windUp counts the frames with WindUp set before the attack collider turns on, capped at
        // 300 frames; 20 to 26 frames is 0.4 to 0.52 s.
        for (int i = 0; i < 300 && !brute.attackCol.GetComponent<CircleCollider2D>().enabled; i++)
        {
            Frames(1);
            if (brute.anim.GetBool("WindUp")) windUp++;
        }
        Assert.InRange(windUp, 20, 26);
        Assert.True(brute.anim.GetBool("Attacking"));
        // The charge moves faster than 300 units per second and hits the player within 3 frames
        // for 10 damage.
        Assert.True(brute.GetComponent<Rigidbody2D>().velocity.magnitude > 300);
        Frames(3);
        Assert.Equal(90, StaticPlayerStats.curHP);
        // StopAttacking sent to the sprite object turns the attack collider and hyper armor off.
        brute.sprite.SendMessage("StopAttacking");
        Assert.False(brute.attackCol.GetComponent<CircleCollider2D>().enabled);
        Assert.False(stats.hyperArmor);
    }

    [Fact]
    public void BruteFleesOnLowHealthAndGivesUpWhenFar()
    {
        EnemyBrute brute = BruteOnFloor(0);
        var stats = brute.GetComponent<EnemyStats>();
        Frames(2);
        Assert.Equal(EnemyBrute.MindStates.waiting, brute.mindState);
        var target = Scenes.Obj("Target", -100, 0).transform;
        stats.playerPos = target;
        stats.aggroed = true;
        Frames(2);
        Assert.Equal(EnemyBrute.MindStates.aggroed, brute.mindState);
        // With the target 600 away the brute gives up: it waits and clears aggroed.
        target.position = new Vector3(-600, 0, 0);
        Frames(2);
        Assert.Equal(EnemyBrute.MindStates.waiting, brute.mindState);
        Assert.False(stats.aggroed);

        target.position = new Vector3(-100, 0, 0);
        stats.aggroed = true;
        // At 5 health an aggroed brute flees, moving right, away from the target at x -100.
        stats.curHealth = 5;
        Frames(4);
        Assert.Equal(EnemyBrute.MindStates.escaping, brute.mindState);
        Frames(100);
        Assert.True(brute.transform.position.x > 20);
        // 300 more frames (6 s) take it far enough to give up again.
        Frames(300);
        Assert.Equal(EnemyBrute.MindStates.waiting, brute.mindState);
        Assert.False(stats.aggroed);
    }

    [Fact]
    public void BruteKnockedOffTheFloorFallsAndDies()
    {
        EnemyBrute brute = BruteOnFloor(990);
        Frames(2);
        // A 300-power strike at x 980, just left of the brute at x 990, knocks it right and lifts
        // its sprite off the ground.
        Strike(980, 0, 300);
        Assert.Equal(EnemyBrute.MindStates.knockedBack, brute.mindState);
        Frames(1);
        Assert.True(brute.sprite.transform.localPosition.y > 0);
        // The loop runs up to 200 frames (4 s) until the fallen brute is destroyed, which drops 2
        // or 3 orbs.
        for (int i = 0; i < 200 && brute; i++)
            Frames(1);
        Assert.False(brute);
        Assert.InRange(Count("ManaOrb"), 2, 3);
    }

    /// <summary>An attack trigger appears at the point for one frame.</summary>
    static void Strike(float x, float y, float power = 100)
    {
        GameObject attack = Scenes.Obj("Attack", x, y);
        // The Rigidbody2D lets the trigger collider report contacts.
        attack.AddComponent<Rigidbody2D>();
        var circle = attack.AddComponent<CircleCollider2D>();
        circle.isTrigger = true;
        circle.radius = 20;
        var trigger = attack.AddComponent<AttackTrigger>();
        trigger.damage = 10;
        trigger.knockPwr = power;
        trigger.knockDir = Vector2.right;
        // One frame for the contact, then the attack is destroyed and one more frame lets the
        // destroy take effect.
        Frames(1);
        Object.Destroy(attack);
        Frames(1);
    }

    [Fact]
    public void EnemyDamageKnocksBackDropsBlinksAndKills()
    {
        EnemyBrute brute = BruteOnFloor(0);
        var stats = brute.GetComponent<EnemyStats>();
        stats.playerPos = Scenes.Obj("Target", -200, 0).transform;
        stats.aggroed = true;
        Frames(2);
        // Ten damage takes health from 30 to 20, starts knockback, drops one orb and starts the
        // blink.
        Strike(0, 0);
        Assert.Equal(20, stats.curHealth);
        Assert.True(stats.knockedBack);
        Assert.Equal(1, Count("ManaOrb"));
        Assert.False(stats.sprite.enabled);
        // 40 frames (0.8 s) end both the blink and the knockback.
        Frames(40);
        Assert.True(stats.sprite.enabled);
        Assert.False(stats.knockedBack);

        // Hyper armor still lets damage through, 20 to 10, but blocks knockback.
        stats.hyperArmor = true;
        Strike(brute.transform.position.x, 0);
        Assert.Equal(10, stats.curHealth);
        Assert.False(stats.knockedBack);
        // The third strike takes health to 0 and destroys the brute, bringing the orb count to 4
        // or 5.
        Strike(brute.transform.position.x, 0);
        Assert.False(brute);
        Assert.InRange(Count("ManaOrb"), 4, 5);
    }

    [Fact]
    public void DestructablesDropWhileHitAndOnceWhenDestroyed()
    {
        Destructable box = Scenes.Destructable(0, 0);
        // A chance of 1 makes every hit drop.
        box.dropsWhenHit[0].chance = 1;
        Frames(1);
        Strike(0, 0);
        Assert.Equal(10, box.curHealth);
        Assert.True(box.hitSound.isPlaying);
        Assert.Equal(1, Count("ManaOrb"));
        // The second strike destroys the box, bringing the count to 3, one orb per hit plus the
        // destruction drop.
        Strike(0, 0);
        Frames(5);
        Assert.False(box);
        Assert.Equal(3, Count("ManaOrb"));

        Destructable rock = Scenes.Destructable(100, 0);
        // An indestructible object keeps its health of 20 through every strike, and with a chance
        // of 0 drops nothing.
        rock.indestructable = true;
        rock.dropsWhenHit[0].chance = 0;
        Frames(1);
        Strike(100, 0);
        Strike(100, 0);
        Strike(100, 0);
        Assert.True(rock);
        Assert.Equal(20, rock.curHealth);
        Assert.Equal(3, Count("ManaOrb"));
        // Raising the chance to 1 makes the same object drop on a hit.
        rock.dropsWhenHit[0].chance = 1;
        Strike(100, 0);
        Assert.Equal(4, Count("ManaOrb"));
    }

    [Fact]
    public void ManaOrbsFloatArePulledAndCollected()
    {
        MovementScript p = PlayerOnFloor();
        GameObject orb = Scenes.Instantiate(Scenes.ManaOrb(), 50, 0);
        var script = orb.GetComponent<ManaOrbScript>();
        Frames(3);
        Assert.True(script.moveTowardsPlayer);
        // Within 3 frames the orb is drawn toward the player and its sprite floats above its base
        // object.
        Assert.True(script.sprite.transform.position.y > script.spriteObj.transform.position.y);
        for (int i = 0; i < 200 && orb; i++)
            Frames(1);
        Assert.False(orb);
        // Collection within 200 frames destroys the orb, counts one pickup and spawns one
        // PickupFX.
        Assert.Equal(1, StaticPlayerStats.pickupCount);
        Assert.Equal(1, Count("PickupFX"));
    }

    [Fact]
    public void SpecialFieldPullsOrbsInPlaceOfThePlayer()
    {
        // With no player in the scene, an object tagged SpecialField with a trigger collider pulls
        // the orb, moving it below x 45 within 30 frames.
        GameObject field = Scenes.Obj("Field", 0, 0, null, "SpecialField");
        field.AddComponent<CircleCollider2D>().isTrigger = true;
        GameObject orb = Scenes.Instantiate(Scenes.ManaOrb(), 50, 0);
        Frames(30);
        Assert.True(orb.GetComponent<ManaOrbScript>().moveTowardsPlayer);
        Assert.True(orb.transform.position.x < 45);
    }

    [Fact]
    public void ButtonPressOpensTheGateUntilReleased()
    {
        GateScript gate = Scenes.Gate(0, -200);
        ButtonScript button = Scenes.Button(0, 0, gate.gameObject);
        MovementScript p = PlayerOnFloor();
        var sprite = button.GetComponent<SpriteRenderer>();
        // The player starts on the button, so 2 frames press it: pressed sprite, press sound, one
        // button counted and the gate opened.
        Frames(2);
        Assert.Equal(button.sprites[1], sprite.sprite);
        Assert.True(button.pressSound.isPlaying);
        Assert.Equal(1, Get<int>(gate, "buttonsPushed"));
        Assert.False(gate.GetComponent<BoxCollider2D>().enabled);
        Assert.True(gate.GetComponent<Animator>().GetBool("Open"));
        TicTocScript tic = Object.FindObjectsOfType<TicTocScript>().Single();
        // While the player stays on, the countdown's pitch stays at its start value.
        Frames(60);
        Assert.Equal(1, Get<int>(gate, "buttonsPushed"));
        Assert.Equal(tic.startPitch, tic.GetComponent<AudioSource>().pitch, 1);
        // Once the player steps off, within 60 frames the pitch rises to 1.3 to 1.8; 50 frames
        // later the countdown is gone, the button pops up and the gate closes with its count at 0.
        p.transform.position = new Vector3(300, 0, 0);
        Frames(60);
        Assert.InRange(tic.GetComponent<AudioSource>().pitch, 1.3f, 1.8f);
        Frames(50);
        Assert.False(tic);
        Assert.Equal(button.sprites[0], sprite.sprite);
        Assert.True(button.returnSound.isPlaying);
        Assert.True(gate.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(0, Get<int>(gate, "buttonsPushed"));
    }

    [Fact]
    public void InfiniteButtonStaysPressed()
    {
        GateScript gate = Scenes.Gate(0, -200);
        ButtonScript button = Scenes.Button(0, 0, gate.gameObject);
        button.isInfinite = true;
        MovementScript p = PlayerOnFloor();
        p.transform.position = new Vector3(300, 0, 0);
        // An infinite button stays pressed and the gate open 200 frames (4 s) after the player
        // leaves.
        Frames(200);
        Assert.Equal(button.sprites[1], button.GetComponent<SpriteRenderer>().sprite);
        Assert.False(gate.GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void GatesCountButtonsTurnBackAtZeroAndShake()
    {
        GateScript gate = Scenes.Gate(0, 0);
        gate.buttonsNeeded = 2;
        gate.doesShake = true;
        var coll = gate.GetComponent<BoxCollider2D>();
        Frames(1);
        // The float sent with Activate reaches the gate; one activation of the two needed leaves
        // the gate closed.
        gate.SendMessageUpwards("Activate", 2f);
        Frames(1);
        Assert.True(coll.enabled);
        gate.SendMessageUpwards("Activate", 2f);
        // The second activation opens the gate, which shakes off the origin and settles back at it
        // within 20 more frames.
        Frames(10);
        Assert.False(coll.enabled);
        Assert.NotEqual(Vector3.zero, gate.transform.position);
        Frames(20);
        Assert.Equal(Vector3.zero, gate.transform.position);
        // One Deactivate leaves the gate open with one button still counted; the second brings the
        // count to 0 and closes it.
        gate.SendMessageUpwards("Deactivate");
        Frames(1);
        Assert.False(coll.enabled);
        gate.SendMessageUpwards("Deactivate");
        Frames(1);
        Assert.True(coll.enabled);

        GateScript open = Scenes.Gate(200, 0);
        // An initially open gate starts with its collider off, and Activate closes it without
        // moving it, since doesShake is off.
        open.isInitiallyOpen = true;
        Frames(1);
        Assert.False(open.GetComponent<BoxCollider2D>().enabled);
        open.SendMessageUpwards("Activate");
        Frames(1);
        Assert.True(open.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(new Vector3(200, 0, 0), open.transform.position);
    }

    [Fact]
    public void FinalButtonCountsPansAndPressesOnce()
    {
        MovementScript p = PlayerOnFloor(300, 0);
        CameraController cam = Scenes.MainCamera(p);
        lightPillar pillar = Scenes.LightPillar(400, 0);
        FinalButton final = Scenes.FinalButton(0, 0, p, cam, pillar.gameObject);
        final.numberOfButtonsNeeded = 2;
        Frames(1);
        // The first of two activations pans the camera to the final button and, within 200 frames,
        // back to the player.
        final.SendMessageUpwards("Activate", 2f);
        Frames(1);
        Assert.Equal(final.transform, cam.playerPos);
        Frames(200);
        Assert.Equal(p.transform, cam.playerPos);
        p.transform.position = Vector3.zero;
        Frames(5);
        // With the player on the button, 5 frames still leave the platform hidden.
        Assert.False(final.platform.activeSelf);
        // The second activation shows the platform, sets Pressed and shakes the camera.
        final.SendMessageUpwards("Activate");
        Frames(3);
        Assert.True(final.platform.activeSelf);
        Assert.True(final.GetComponent<Animator>().GetBool("Pressed"));
        Assert.NotEqual(Vector2.zero, Get<Vector2>(cam, "shakingVector"));
        // The pillar turns on between 90 and 110 frames (1.8 to 2.2 s) later and plays its sound.
        Frames(90);
        Assert.False(pillar.GetComponent<Animator>().GetBool("Active"));
        Frames(20);
        Assert.True(pillar.GetComponent<Animator>().GetBool("Active"));
        Assert.True(pillar.sound.isPlaying);
        // Once stopped, the press sound stays off, so the button does not press again.
        final.pressSound.Stop();
        Frames(5);
        Assert.False(final.pressSound.isPlaying);
    }

    [Fact]
    public void CollapsingPlatformDropsThePlayerThenRestores()
    {
        Scenes.Settings();
        CollapsingPlatform platform = Scenes.CollapsingPlatform(0, 0);
        MovementScript p = Scenes.Player(0, 0);
        // Standing on the platform sets it shaking within 5 frames.
        Frames(5);
        Assert.NotEqual(Vector3.zero, platform.transform.position);
        int shaking = 5;
        // shaking counts from the 5 frames already run until collapsing starts, which must fall
        // within 55 to 70 frames (1.1 to 1.4 s).
        for (; shaking < 100 && !platform.anim1.GetBool("collapsing"); shaking++)
            Frames(1);
        Assert.InRange(shaking, 55, 70);
        Assert.Equal("Default", platform.sprite.sortingLayerName);
        // 16 frames later the floor indicator is off and the player is no longer counted as on it;
        // 5 more and the player has started to fall.
        Frames(16);
        Assert.False(platform.floorIndicator.activeSelf);
        Assert.False(platform.floorScript.playerOn);
        Frames(5);
        Assert.True(p.height < 0);
        // The collapse lasts past 140 more frames and ends within 20 after that.
        Frames(140);
        Assert.True(platform.anim1.GetBool("collapsing"));
        Frames(20);
        Assert.False(platform.anim1.GetBool("collapsing"));
        // 50 frames later the platform is back on the Ground sorting layer with its floor
        // indicator active.
        Frames(50);
        Assert.Equal("Ground", platform.sprite.sortingLayerName);
        Assert.True(platform.floorIndicator.activeSelf);
    }

    [Fact]
    public void SortingOrderFollowsDepth()
    {
        FloorScript floor = Scenes.Floor(0, -40.5f, 10, 10);
        MovementScript p = Scenes.Player(0, 25);
        Frames(2);
        // Sorting order is the negated height: the floor at y -40.5 gives 40 and the player at y
        // 25 gives -25.
        Assert.Equal(40, floor.transform.parent.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(-25, p.playerSprite.sortingOrder);
        GameObject burst = Scenes.Instantiate(p.warpParticlesBurst, 0, 12);
        Frames(2);
        // A warp burst placed at y 12 ends up with sorting order -13.
        Assert.Equal(-13, burst.GetComponent<ParticleSystemRenderer>().sortingOrder);
    }
}
