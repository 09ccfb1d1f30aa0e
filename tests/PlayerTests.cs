/*
 * Drives the player character through scripted frames and checks walking, idling, jumping,
 * falling, checkpoints, the magic sphere, the ground projection, damage, moving platforms and
 * footsteps. Each test builds a scene with the Scenes builders, sets axis and button values
 * through Input, advances time with Frames at 0.02 s a frame, and reads results from public
 * fields, the animator, and private fields through Get and State. The SceneTest constructor resets
 * the static stats, so every test starts with the checkpoint at the origin.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest
{
    [Fact]
    public void GameSettingsLandBeforeAnyStart()
    {
        // The player is built before the settings object, so the speed check after one frame shows
        // the settings are in place before the player's Start reads them.
        MovementScript p = Scenes.Player(0, 0);
        Scenes.Settings();
        Frames(1);
        Assert.Equal(32, GameSettings.pixelPerMeter);
        Assert.Equal(0.7f, GameSettings.verToHorSpeed);
        Assert.Equal(1, GameSettings.timeSpeed);
        // The player's Start, created first, already saw the settings.
        Assert.Equal(32 * 20 / 3.6f, Get<float>(p, "speed"), 3);
    }

    [Fact]
    public void WalkingAcceleratesScalesVerticalAndDecelerates()
    {
        MovementScript p = PlayerOnFloor();
        var body = p.GetComponent<Rigidbody2D>();
        // Expected top speed: 32 * 20 / 3.6, about 177.78 units per second.
        float speed = 32 * 20 / 3.6f;
        Input.SetAxis("Horizontal", 1);
        Frames(2);
        // Two frames (0.04 s) in, velocity must be partway up, so acceleration is gradual rather
        // than instant.
        Assert.InRange(body.velocity.x, 1, speed - 1);
        Frames(20);
        Assert.Equal(speed, body.velocity.x, 2);
        // The animator speed is the velocity scaled by 0.144, about 25.6 at full speed.
        Assert.Equal(speed * 0.144f, p.anim.GetFloat("Speed"), 2);
        Assert.Equal(1, p.anim.GetFloat("SpeedX"));
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 1);
        Frames(20);
        // Vertical movement runs at 0.7 of the horizontal speed, about 124.4.
        Assert.Equal(0.7f * speed, body.velocity.y, 2);
        Assert.Equal(1, p.anim.GetFloat("SpeedZ"));
        Input.SetAxis("Vertical", 0);
        Frames(8);
        // Eight frames (0.16 s) after release the body must be fully stopped.
        Assert.Equal(Vector2.zero, body.velocity);
    }

    [Fact]
    public void IdleSitsAndInputStandsUp()
    {
        MovementScript p = PlayerOnFloor();
        // 240 frames (4.8 s) of idling after setup still leave the player moving; 15 frames later
        // the player must have sat down.
        Frames(240);
        Assert.Equal(MovementScript.States.moving, State(p));
        Frames(15);
        Assert.True(p.anim.GetBool("Sit"));
        Assert.Equal(MovementScript.States.sitting, State(p));
        Input.SetAxis("Horizontal", 1);
        Frames(2);
        Assert.False(p.anim.GetBool("Sit"));
        Assert.Equal(MovementScript.States.moving, State(p));
    }

    [Fact]
    public void JumpLandsAndDoubleJumpsOnce()
    {
        MovementScript p = PlayerOnFloor();
        Press("Jump");
        Frames(3);
        Assert.True(p.height > 0);
        Assert.False(p.grounded);
        // A press while airborne gives the double jump; the third press checks that a second
        // double jump in the same airtime adds no effect.
        Press("Jump");
        Assert.True(p.anim.GetBool("DoubleJump"));
        Press("Jump");
        Assert.Equal(1, Count("DoubleJumpEffect"));
        Assert.Equal(1, Count("JumpEffect"));
        Frames(60);
        Assert.Equal(0, p.height);
        Assert.True(p.grounded);
        Assert.Equal(MovementScript.States.moving, State(p));
    }

    [Fact]
    public void LeavingTheFloorFallsAndRespawnsAtTheCheckpoint()
    {
        Scenes.Settings();
        // A 60 by 60 floor is small enough that 20 frames of walking right leave it.
        Scenes.Floor(0, 0, 60, 60);
        MovementScript p = Scenes.Player(0, 0);
        Frames(3);
        // HP is lowered so that its return to 100 marks the respawn and ends the loop below.
        StaticPlayerStats.curHP = 40;
        StaticPlayerStats.curMP = 10;
        Input.SetAxis("Horizontal", 1);
        Frames(20);
        Input.SetAxis("Horizontal", 0);
        Assert.False(p.overGround);
        float lowest = 0;
        // lowest takes the height before each frame, so it ends as the last height before the
        // respawn reset it; the fall must pass -150 within 100 frames (2 s).
        for (int i = 0; i < 100 && StaticPlayerStats.curHP < 100; i++)
        {
            lowest = p.height;
            Frames(1);
        }
        Assert.True(lowest < -150);
        // The checkpoint is still the zero vector from the SceneTest reset, so the respawn lands
        // at the origin.
        Assert.Equal(Vector3.zero, p.transform.position);
        Assert.Equal(0, p.height);
        Assert.Equal(100, StaticPlayerStats.curMP);
    }

    [Fact]
    public void CheckpointsMoveTheRespawnPoint()
    {
        MovementScript p = PlayerOnFloor();
        Scenes.Checkpoint(60, 0);
        Input.SetAxis("Horizontal", 1);
        Frames(30);
        Assert.Equal(new Vector3(60, 0, 0), StaticPlayerStats.checkpointPos);
        var rest = Scenes.Obj("Rest", -50, 20).transform;
        // SetCheckPoint replaces the checkpoint, and Return moves the player there without waiting
        // a frame.
        p.gameObject.AddComponent<OptionFunctions>().SetCheckPoint(rest);
        p.Return();
        Assert.Equal(rest.position, p.transform.position);
    }

    static MovementScript WithSphere()
    {
        // The flag is set before the player is built so the player starts with the sphere; two
        // extra frames let it reach its orbit.
        StaticPlayerStats.hasAquiredSphere = true;
        MovementScript p = PlayerOnFloor();
        Frames(2);
        return p;
    }

    [Fact]
    public void SphereOrbitsAimsThrowsAndHits()
    {
        MovementScript p = WithSphere();
        var sphere = p.magicSphere.GetComponent<MagicSphere>();
        Assert.Equal(MagicSphere.SphereStates.held, sphere.sphereState);
        float orbit = (sphere.transform.position - p.transform.position).magnitude;
        // The range, about 17.4 to 25.1, accepts any orbit distance from 25 scaled by 0.7 up to
        // 25.
        Assert.InRange(orbit, 0.7f * 25 - 0.1f, 25.1f);
        Scenes.Gate(150, 0);
        Input.SetButton("Aiming", true);
        Input.SetAxis("Horizontal", 1);
        Frames(40);
        Assert.True(p.aimingDot.activeSelf);
        Assert.Equal(100, (p.aimingDot.transform.position - p.transform.position).magnitude, 2);
        Input.SetAxis("Horizontal", 0);
        Press("Throw");
        Assert.False(p.sphereHeld);
        Assert.Equal(MagicSphere.SphereStates.thrown, sphere.sphereState);
        Assert.True(sphere.GetComponent<Rigidbody2D>().velocity.x > 100);
        // Within 30 frames (0.6 s) the sphere reaches the gate at x 150, playing its collision
        // sound and leaving a particle effect at x 115 or beyond.
        Frames(30);
        Assert.True(sphere.colSound.isPlaying);
        Assert.Contains(Object.FindObjectsOfType<ParticleDestroy>(), e => e.transform.position.x >= 115);
    }

    [Fact]
    public void SphereOutAimingRecallsAndThrowTeleports()
    {
        MovementScript p = WithSphere();
        var sphere = p.magicSphere.GetComponent<MagicSphere>();
        Input.SetAxis("Vertical", 1);
        Input.SetButton("Aiming", true);
        Frames(20);
        // With the vertical axis held while aiming, this throw goes up; pressing Aiming once the
        // sphere is out calls it back.
        Press("Throw");
        Input.SetButton("Aiming", false);
        Input.SetAxis("Vertical", 0);
        Frames(30);
        Press("Aiming");
        Assert.Equal(MagicSphere.SphereStates.returning, sphere.sphereState);
        Frames(20);
        Assert.Equal(MagicSphere.SphereStates.held, sphere.sphereState);
        Assert.True(p.sphereHeld);

        Input.SetButton("Aiming", true);
        Input.SetAxis("Horizontal", 1);
        Frames(20);
        Press("Throw");
        Input.SetButton("Aiming", false);
        Input.SetAxis("Horizontal", 0);
        Frames(30);
        Vector3 target = sphere.transform.position;
        Assert.True(target.x > 60);
        // Throw with the sphere out teleports the player; 20 frames later the player is past the
        // sphere's spot, holds it again and has the collider back.
        Press("Throw");
        Assert.Equal(MovementScript.States.teleporting, State(p));
        Frames(20);
        Assert.True(p.sphereHeld);
        Assert.Equal(MovementScript.States.moving, State(p));
        Assert.True(p.transform.position.x > target.x);
        Assert.True(p.GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void ProjectedDotEasesAlongTheLastDirection()
    {
        MovementScript p = PlayerOnFloor(0, 40);
        var projection = Object.FindObjectsOfType<ProjectedOnGround>().Single();
        Input.SetAxis("Horizontal", -1);
        Frames(5);
        // After 5 frames the dot is already left of the player but less than 99 units away, so it
        // eases rather than jumps.
        Assert.InRange(projection.aimingDOt.transform.position.x - p.transform.position.x, -99, -1);
        Frames(40);
        // Trailing the walking player by the damping lag.
        Assert.InRange(projection.aimingDOt.transform.position.x - p.transform.position.x, -130, -60);
        // The player stands at y 40, and the projection's sorting order is its negation.
        Assert.Equal(-40, projection.sprite.sortingOrder);
    }

    [Fact]
    public void HitsHurtKnockBackAndBlink()
    {
        MovementScript p = PlayerOnFloor();
        var stats = p.GetComponent<PlayerStats>();
        // Hit takes damage, knockback power and direction: 10 damage takes HP from 100 to 90.
        stats.Hit(10, 200, Vector2.right);
        Assert.Equal(90, StaticPlayerStats.curHP);
        Assert.Equal(MovementScript.States.knockedBack, State(p));
        Frames(2);
        Assert.True(p.height > 0);
        Assert.False(stats.sprite.enabled);
        // A second hit during the blink changes nothing, so the player is briefly invulnerable.
        stats.Hit(10, 200, Vector2.right);
        Assert.Equal(90, StaticPlayerStats.curHP);
        Frames(45);
        Assert.True(stats.sprite.enabled);
        Assert.True(p.transform.position.x > 5);
        Assert.Equal(MovementScript.States.moving, State(p));
        // The knockback arc is the same at another frame rate.
        stats.Hit(10, 200, Vector2.right);
        Frames(20);
        float height = p.height;
        Frames(45);
        stats.Hit(10, 200, Vector2.right);
        for (int i = 0; i < 40; i++)
            FrameLoop.Run(0.01f);
        Assert.InRange(p.height, height - 3, height + 3);
        Frames(45);
        // A 100-damage hit kills; one frame later HP is full and the player is back at the origin
        // checkpoint.
        stats.Hit(100, 0, Vector2.right);
        Frames(1);
        Assert.Equal(100, StaticPlayerStats.curHP);
        Assert.Equal(Vector3.zero, p.transform.position);
    }

    [Fact]
    public void MovingPlatformCarriesAGroundedPlayer()
    {
        Scenes.Settings();
        Scenes.Floor(-150, 0, 200, 200);
        MovingPlatforms platform = Scenes.MovingPlatform(0, 0, new Vector2(200, 0));
        MovementScript p = Scenes.Player(0, 0);
        // After 50 frames (1 s) at 40 units per second the platform has carried the player about
        // 40 units, hence the 35 to 45 range.
        Frames(50);
        Assert.Equal(platform.transform, p.transform.parent);
        Assert.Equal(new Vector2(40, 0), p.groundVelocity);
        Assert.Equal(platform.currVel, p.groundVelocity);
        Assert.InRange(p.transform.position.x, 35, 45);
        // Walking left off the platform unparents the player and clears the carried velocity,
        // while the wider floor stays underneath.
        Input.SetAxis("Horizontal", -1);
        Frames(40);
        Assert.Null(p.transform.parent);
        Assert.Equal(Vector2.zero, p.groundVelocity);
        Assert.True(p.overGround);
    }

    [Fact]
    public void FootstepsLandOnTheGroundAndFade()
    {
        MovementScript p = PlayerOnFloor();
        // StepL sent to the visuals object spawns one footstep, parented to the floor's trigger at
        // the player's position.
        p.playerVisuals.SendMessage("StepL");
        FootStep step = Object.FindObjectsOfType<FootStep>().Single();
        Assert.Equal("FloorTrigger", step.transform.parent.gameObject.name);
        Assert.Equal(p.transform.position, step.transform.position);
        Frames(1);
        var source = step.GetComponent<AudioSource>();
        Assert.True(source.isPlaying);
        Assert.Contains(source.clip, step.soundClip);
        Assert.InRange(source.pitch, step.pitchMin, step.pitchMax);
        Assert.Equal(new Vector3(45, 0, 180 + p.angle), step.step.transform.eulerAngles);
        // After 300 frames (6 s) the step is below half alpha, and by 550 frames (11 s) it is
        // destroyed, which Unity's bool conversion reports as false.
        Frames(300);
        Assert.True(step.step.GetComponent<SpriteRenderer>().color.a < 0.5f);
        Frames(250);
        Assert.False(step);
    }
}
