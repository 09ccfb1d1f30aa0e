/*
 * Methods for dialogue option UnityEvents; each changes shared StaticSpeechScript or
 * StaticPlayerStats state.
 */
using UnityEngine;

public class OptionFunctions : MonoBehaviour
{
    public void GoToInteractionStage(int stage)
    {
        StaticSpeechScript.talkingStage = stage;
    }

    public void Exit()
    {
        StaticSpeechScript.speechIsActive = false;
        // Requires StaticSpeechScript.curTalker to be set.
        StaticSpeechScript.curTalker.isActivated = false;
    }

    public void SetCheckPoint(Transform spawnPos)
    {
        StaticPlayerStats.checkpointPos = spawnPos.position;
    }

    public void GetSphere(GameObject sphere)
    {
        StaticPlayerStats.hasAquiredSphere = true;
        // Ends the conversation without clearing curTalker's isActivated.
        StaticSpeechScript.speechIsActive = false;
        Destroy(sphere);
    }
}
