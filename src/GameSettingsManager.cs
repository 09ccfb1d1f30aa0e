/*
 * Copies Inspector values into the static GameSettings in Awake, ahead of Start methods in the
 * loaded scene, and resets timeSpeed to 1.
 */
using UnityEngine;

public class GameSettingsManager : MonoBehaviour
{
    [Range(0,1)]
    public float verToHorSpeed;
    public int graphicsAngle;
    public int pixelsPerMeter;

    private void Awake()
    {
        GameSettings.timeSpeed = 1;
        GameSettings.verToHorSpeed = verToHorSpeed;
        GameSettings.graphicalAngle = graphicsAngle;
        GameSettings.pixelPerMeter = pixelsPerMeter;
    }
}
