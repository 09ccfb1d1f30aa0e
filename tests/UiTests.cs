/*
 * Checks the camera rigs, the hermit's dialogue, the pause and start menus, the HUD, short-lived
 * effects, the unicorn's speech bubble, the wheel example and the material factory. Most tests
 * build a scene, hold inputs for a counted number of 0.02 s frames and then compare positions,
 * sizes, texts or flags. The dialogue tests share Talk, which walks the player into the hermit's
 * zone and opens the talk, and Shown, which renders the visible options with the highlighted one
 * in brackets. Menu tests watch quitting through Quits and scene loads through SceneManager after
 * Scenes.Register.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class UiTests : SceneTest
{
    [Fact]
    public void CameraFollowsFramesTheAimZoomsAndShakes()
    {
        MovementScript p = PlayerOnFloor();
        CameraController cam = Scenes.MainCamera(p);
        StaticPlayerStats.hasAquiredSphere = true;
        Input.SetAxis("Horizontal", 1);
        Frames(60);
        Input.SetAxis("Horizontal", 0);
        Frames(40);
        // Precision 0 rounds both values to whole units.
        Assert.Equal(p.transform.position.x, cam.transform.position.x, 0);
        // At rest the orthographic size settles at 220; while aiming it widens to 240 and the
        // camera centres between the player and the aiming dot.
        Assert.Equal(220, cam.GetComponent<Camera>().orthographicSize, 1);
        Input.SetButton("Aiming", true);
        Input.SetAxis("Vertical", 1);
        Frames(60);
        Vector3 mid = (p.transform.position + p.aimingDot.transform.position) * 0.5f;
        Assert.Equal(mid.y, cam.transform.position.y, 0);
        Assert.Equal(240, cam.GetComponent<Camera>().orthographicSize, 0);
        Input.SetButton("Aiming", false);
        Input.SetAxis("Vertical", 0);
        Frames(120);
        Vector3 still = cam.transform.position;
        // Shaking runs as a coroutine for 0.5 s; 34 frames (0.68 s) later the shake vector is
        // zero, and 50 frames after that the camera is back within 0.5 of its resting spot.
        cam.StartCoroutine(cam.Shaking(0.5f, 5));
        Frames(2);
        Assert.NotEqual(still, cam.transform.position);
        Frames(32);
        Assert.Equal(Vector2.zero, Get<Vector2>(cam, "shakingVector"));
        Frames(50);
        Assert.True((still - cam.transform.position).magnitude < 0.5f);
    }

    [Fact]
    public void CameraZoneClampsTheView()
    {
        MovementScript p = PlayerOnFloor();
        CameraController cam = Scenes.MainCamera(p);
        // Entering the zone turns on the camera's bounds with a maximum of (500, 500).
        Scenes.CameraZone(0, 0, 40);
        Input.SetAxis("Horizontal", 1);
        Frames(120);
        Assert.True(cam.bounds);
        Assert.Equal(new Vector2(500, 500), cam.maxCameraPos);
        // The view stops at the zone's edge: for example a size of 220 holds the centre at 500 -
        // 391.6 = 108.4 while the player walks on past it.
        float edge = 500 - cam.GetComponent<Camera>().orthographicSize * 1.78f;
        Assert.True(p.transform.position.x > edge + 50);
        Assert.Equal(edge, cam.transform.position.x, 0);
    }

    [Fact]
    public void CameraMovementFollowsAndClampsToBounds()
    {
        GameObject target = Scenes.Obj("Target", 100, 50);
        var cam = Scenes.Obj("Camera", 0, 0).AddComponent<CameraMovement>();
        cam.smoothTimex = cam.smoothTimey = 0.1f;
        cam.playerPos = target.transform;
        // With smooth times of 0.1 s, 60 frames (1.2 s) bring the camera onto the target with z
        // kept at -10; Unity's Vector3 == allows a tiny difference.
        Frames(60);
        Assert.True(new Vector3(100, 50, -10) == cam.transform.position);
        cam.bounds = true;
        cam.minCameraPos = new Vector2(-50, -50);
        cam.maxCameraPos = new Vector2(60, 60);
        // Bounds clamp x to the maximum 60, while y 50 is already inside.
        Frames(80);
        Assert.Equal(60, cam.transform.position.x, 1);
        Assert.Equal(50, cam.transform.position.y, 1);
    }

    /// <summary>The player walked into the hermit's zone and started the talk.</summary>
    InteractionScript Talk(out MovementScript p, out SpeechMenu menu)
    {
        p = PlayerOnFloor(-100, 0);
        menu = Scenes.SpeechPanel();
        GameObject pickup = Scenes.Obj("SpherePickup", 0, 50);
        InteractionScript npc = Scenes.Npc(0, 0, pickup);
        // 25 frames of walking from x -100 reach the hermit's zone; 10 still frames let the prompt
        // show before Jump starts the talk.
        Input.SetAxis("Horizontal", 1);
        Frames(25);
        Input.SetAxis("Horizontal", 0);
        Frames(10);
        Assert.True(npc.interactionObject.activeSelf);
        Press("Jump");
        Frames(1);
        Assert.Equal(npc, StaticSpeechScript.curTalker);
        return npc;
    }

    /// <summary>
    /// Only active options are listed; the one whose colour equals highlightColor is wrapped in
    /// brackets.
    /// </summary>
    static string[] Shown(SpeechMenu menu) => menu.optionsText.Where(o => o.activeSelf)
        .Select(o => o.GetComponent<Text>()).Select(t => t.color == menu.highlightColor ? "[" + t.text + "]" : t.text).ToArray();

    [Fact]
    public void DialogueAdvancesChoosesAndExits()
    {
        InteractionScript npc = Talk(out MovementScript p, out SpeechMenu menu);
        Assert.True(menu.speechObject.activeSelf);
        Assert.Equal("Hermit", menu.nameText.text);
        Assert.Equal("Hello, traveller.", menu.speechText.GetComponent<Text>().text);
        Assert.Equal(MovementScript.States.interacting, State(p));
        // The first Jump after the greeting hides the speech text and shows the options with the
        // first highlighted.
        Press("Jump");
        Frames(1);
        Assert.False(menu.speechText.activeSelf);
        Assert.Equal(new[] { "[Tell me more]", "Give me the sphere", "Goodbye" }, Shown(menu));
        // Holding down puts the highlight on option 1 after 12 frames and on Goodbye after 24.
        Input.SetAxis("Vertical", -1);
        Frames(12);
        Assert.Equal(1, StaticSpeechScript.curOption);
        Frames(12);
        Input.SetAxis("Vertical", 0);
        Frames(1);
        Assert.Equal(new[] { "Tell me more", "Give me the sphere", "[Goodbye]" }, Shown(menu));
        // Choosing Goodbye ends the talk, deactivates the hermit and returns the player to moving.
        Press("Jump");
        Frames(1);
        Assert.False(StaticSpeechScript.speechIsActive);
        Assert.False(npc.isActivated);
        Assert.False(menu.speechObject.activeSelf);
        Assert.Equal(MovementScript.States.moving, State(p));
    }

    [Fact]
    public void DialogueOptionsWrapGoToStagesSetCheckpointsAndGiveTheSphere()
    {
        InteractionScript npc = Talk(out MovementScript p, out SpeechMenu menu);
        Press("Jump");
        // Up from the first of three options wraps to index 2, and down from the last wraps back
        // to 0.
        Input.SetAxis("Vertical", 1);
        Frames(12);
        Input.SetAxis("Vertical", 0);
        Frames(1);
        Assert.Equal(2, StaticSpeechScript.curOption);
        Input.SetAxis("Vertical", -1);
        Frames(12);
        Input.SetAxis("Vertical", 0);
        Assert.Equal(0, StaticSpeechScript.curOption);
        // Tell me more leads to stage 2, whose Rest here option moves the checkpoint to (0, -30,
        // 0).
        Press("Jump");
        Frames(1);
        Assert.Equal(2, StaticSpeechScript.talkingStage);
        Assert.Equal(new[] { "[Rest here]", "Goodbye" }, Shown(menu));
        Press("Jump");
        Frames(1);
        Assert.Equal(new Vector3(0, -30, 0), StaticPlayerStats.checkpointPos);
        Assert.Equal("Rested. Farewell.", menu.speechText.GetComponent<Text>().text);
        // Closing the talk also sets talkingStage back to 0.
        Press("Jump");
        Assert.False(StaticSpeechScript.speechIsActive);
        Assert.Equal(0, StaticSpeechScript.talkingStage);

        Frames(2);
        // The player is still in the zone, so Jump starts a new talk, which Cancel ends at once.
        Press("Jump");
        Assert.True(StaticSpeechScript.speechIsActive);
        Press("Cancel");
        Assert.False(StaticSpeechScript.speechIsActive);
        Assert.Equal(MovementScript.States.moving, State(p));

        // Open the talk and its options, move down one to Give me the sphere and choose it: the
        // sphere flag is set, the talk ends, the player's sphere shows and the pickup object is
        // gone.
        Press("Jump");
        Press("Jump");
        Input.SetAxis("Vertical", -1);
        Frames(12);
        Input.SetAxis("Vertical", 0);
        Press("Jump");
        Frames(2);
        Assert.True(StaticPlayerStats.hasAquiredSphere);
        Assert.False(StaticSpeechScript.speechIsActive);
        Assert.True(p.magicSphere.activeSelf);
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.gameObject.name == "SpherePickup");
    }

    /// <summary>
    /// Reports whether exit raised Application.quitting; the handler is removed again so the static
    /// event carries nothing into later tests.
    /// </summary>
    static bool Quits(Action exit)
    {
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        exit();
        Application.quitting -= onQuit;
        return quit;
    }

    [Fact]
    public void PauseMenuPausesResumesLoadsAndQuits()
    {
        MenuScript menu = Scenes.PauseMenu();
        // One frame first lets the menu finish its setup before Menu is pressed.
        Frames(1);
        Press("Menu");
        Assert.True(menu.menu.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.True(StaticPlayerStats.paused);
        // Pausing stops time, sets the paused flag and selects firstSelected in the event system.
        Assert.Equal(menu.firstSelected, EventSystem.current.currentSelectedGameObject);
        menu.Resume();
        Frames(1);
        Assert.False(menu.menu.activeSelf);
        Assert.Equal(1, Time.timeScale);
        // Two presses open and close the menu again, leaving time at normal speed.
        Press("Menu");
        Press("Menu");
        Assert.False(menu.menu.activeSelf);
        Assert.Equal(1, Time.timeScale);

        Assert.True(Quits(menu.Exit));
        Scenes.Register();
        // Title loads the Menu scene on the next frame, destroying the pause menu with the old
        // scene and providing a start menu.
        menu.Title("Menu");
        Frames(1);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.False(menu);
        Assert.True(Scenes.startMenu);
    }

    [Fact]
    public void StartMenuShowsOptionsStartsAndQuits()
    {
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Frames(1);
        StartMenuScript start = Scenes.startMenu;
        start.Options();
        Assert.True(start.options.activeSelf);
        Assert.False(start.buttons.activeSelf);
        Assert.True(Quits(start.Exit));
        // Two frames after Start the level is active and its player is the one in
        // StaticPlayerStats; a scene name that was never registered throws ArgumentException.
        start.Start("Level");
        Frames(2);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Assert.Equal(Scenes.player, StaticPlayerStats.playerScript);
        Assert.Throws<ArgumentException>(() => start.Start("Nowhere"));
    }

    [Fact]
    public void HudBarsMatchHealthAndMana()
    {
        UIManager hud = Scenes.Hud();
        StaticPlayerStats.curHP = 70;
        StaticPlayerStats.curMP = 35;
        Frames(1);
        // Bar width equals the stat value and height stays 20, so 70 HP gives 70 by 20.
        Assert.Equal(new Vector2(70, 20), hud.healthBar.rectTransform.sizeDelta);
        Assert.Equal(new Vector2(35, 20), hud.manaBar.rectTransform.sizeDelta);
    }

    [Fact]
    public void EffectsVanishAndTheUnicornTalksWhileThePlayerIsNear()
    {
        MovementScript p = PlayerOnFloor();
        GameObject burst = Scenes.Instantiate(p.jumpEffect, 0, 0);
        Unicorn unicorn = Scenes.Unicorn(100, 0);
        // The jump effect still exists after 24 frames (0.48 s) and is gone by 27 (0.54 s).
        Frames(24);
        Assert.True(burst);
        Frames(3);
        Assert.False(burst);
        Assert.False(unicorn.speechBubble.enabled);
        // At 10 units from the unicorn at x 100 the bubble shows; back at the origin, 100 away, it
        // hides.
        p.transform.position = new Vector3(90, 0, 0);
        Frames(2);
        Assert.True(unicorn.speechBubble.enabled);
        p.transform.position = Vector3.zero;
        Frames(2);
        Assert.False(unicorn.speechBubble.enabled);
    }

    [Fact]
    public void WheelSpinsAndSetsTheMotionAmount()
    {
        ExampleWheelController wheel = Scenes.Wheel(0, 0);
        int motion = Shader.PropertyToID("_MotionAmount");
        Material material = wheel.motionVectorRenderer.material;
        Input.SetKey(KeyCode.UpArrow, true);
        // Holding Up for 10 frames (0.2 s) raises the motion amount to 0.1; it caps at 0.25, and
        // holding Down drives it to -0.25.
        Frames(10);
        Assert.Equal(0.1f, material.GetFloat(motion), 2);
        Frames(100);
        Assert.Equal(0.25f, material.GetFloat(motion));
        Input.SetKey(KeyCode.UpArrow, false);
        Input.SetKey(KeyCode.DownArrow, true);
        Frames(200);
        Assert.Equal(-0.25f, material.GetFloat(motion));
        // After 200 frames of Down the wheel's angular velocity x is expected to be 100, to one
        // decimal.
        Assert.Equal(100, wheel.GetComponent<Rigidbody>().angularVelocity.x, 1);
    }

    [Fact]
    public void MaterialFactoryCachesNamesThrowsAndDisposes()
    {
        var factory = new MaterialFactory();
        // The material's name is PostFX - plus the shader name's part after the slash, it is
        // marked DontSave, and a second Get with the same name returns the cached instance.
        Material m = factory.Get("Sprites/Default");
        Assert.Equal("PostFX - Default", m.name);
        Assert.Equal(HideFlags.DontSave, m.hideFlags);
        Assert.Same(m, factory.Get("Sprites/Default"));
        Assert.Equal("PostFX - Standard", factory.Get("Standard").name);
        // A shader name that cannot be found throws ArgumentException.
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Nothing"));
        factory.Dispose();
        // Dispose destroys the cached material at once, so it equals null without waiting a frame,
        // and a later Get builds a new one.
        Assert.True(m == null);
        Assert.NotSame(m, factory.Get("Sprites/Default"));
    }
}
