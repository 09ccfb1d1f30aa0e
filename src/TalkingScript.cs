/*
 * Holds one serialized speech entry: speaker portrait and name, text, reply options and the next
 * stage.
 */
using UnityEngine;

[System.Serializable]public class TalkingScript
{
    [System.Serializable]
    public class Options
    {
        public string interactionText;
        public int nextInteractionStageIs;
    }
    public Sprite speakerSprite;
    public string speakerName;
    public global::Options[] options;
    public string speech;
    public bool endTalk;
    public int nextInteractionStageIs;
}
