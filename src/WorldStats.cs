/*
 * Static fields hold global settings, player state and the current conversation, so scripts share
 * them without references.
 */
using UnityEngine;

public static class GameSettings
{
    public static float graphicalAngle;
    /// <summary>
    /// Scales vertical rigidbody velocity relative to horizontal in MovementScript.
    /// </summary>
    public static float verToHorSpeed; 
    public static float timeSpeed;
    /// <summary>
    /// Converts metres to pixels: 18 km/h at 32 px/m gives 5 m/s * 32 = 160 px/s.
    /// </summary>
    public static int pixelPerMeter;
}

public static class StaticPlayerStats
{
    public static float curHP, maxHP,curMP, maxMP, height;
    public static bool grounded, interacting, hasAquiredSphere, paused;
    public static int pickupCount;
    public static Vector3 checkpointPos;
    public static MovementScript playerScript;
}

public static class StaticSpeechScript
{
    public static bool speechIsActive;
    public static int talkingStage;
    public static Sprite speechPicture;
    public static string speakerName, speechText, optionText1, optionText2, optionText3;
    public static bool isOptions;
    public static int optionsAmount;
    public static InteractionScript curTalker;
    public static int curOption;
}
