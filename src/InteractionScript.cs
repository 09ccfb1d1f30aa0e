/*
 * Runs one character's dialogue over interactionStages, using StaticSpeechScript.talkingStage as
 * the shared index and writing the current stage's speaker, text or option labels into
 * StaticSpeechScript for SpeechMenu to draw. Active and Deactive only toggle the indicator, which
 * Update applies. While isActivated and speechIsActive, a Jump press moves a plain stage to
 * nextInteractionStageIs or ends the talk when endTalk is set. On an option stage, Up and Down
 * move curOption and Jump invokes that option's UnityEvent.
 */
using UnityEngine;

public class InteractionScript : MonoBehaviour
{
    bool indicatorOn;
    /// <summary>
    /// A Jump press counts only after a Jump release has been seen; this class only ever sets it to
    /// true.
    /// </summary>
    [HideInInspector]public bool buttonLifted;
    [HideInInspector]public bool isActivated;

    public GameObject interactionObject;

    private float timer;
    public TalkingScript[] interactionStages;
    // Start is called before the first frame update
    void Start()
    {
        // Resets the static index that all dialogue shares.
        StaticSpeechScript.talkingStage = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (indicatorOn)
        {
            interactionObject.SetActive(true);
        }
        else
        {
            interactionObject.SetActive(false);
        }

        if(isActivated && StaticSpeechScript.speechIsActive)
        {
            StaticSpeechScript.speakerName = interactionStages[StaticSpeechScript.talkingStage].speakerName;
            StaticSpeechScript.speechPicture = interactionStages[StaticSpeechScript.talkingStage].speakerSprite;
            // Stages with no options show their speech text, and any options turn the stage into a
            // choice menu.
            if (interactionStages[StaticSpeechScript.talkingStage].options.Length == 0)
            {
                StaticSpeechScript.isOptions =false;
                StaticSpeechScript.speechText = interactionStages[StaticSpeechScript.talkingStage].speech;

                if (Input.GetButtonUp("Jump"))
                {
                    buttonLifted = true;
                }

                if (Input.GetButtonDown("Jump") && buttonLifted)
                {
                    if (interactionStages[StaticSpeechScript.talkingStage].endTalk)
                    {
                        // Ending resets the stage to 0 so the next conversation starts at the
                        // first entry.
                        StaticSpeechScript.talkingStage = 0;
                        isActivated = false;
                        StaticSpeechScript.speechIsActive = false;
                    }
                    else
                    {
                        StaticSpeechScript.talkingStage = interactionStages[StaticSpeechScript.talkingStage].nextInteractionStageIs;
                    }
                }
            }
            else
            {
                // The timer rate-limits menu moves, so a held Up or Down changes curOption at most
                // once per 0.2 s.
                timer += Time.deltaTime;

                StaticSpeechScript.isOptions = true;

                StaticSpeechScript.optionsAmount = interactionStages[StaticSpeechScript.talkingStage].options.Length;
                if (interactionStages[StaticSpeechScript.talkingStage].options.Length >= 1)
                {
                    StaticSpeechScript.optionText1 = interactionStages[StaticSpeechScript.talkingStage].options[0].optionName;
                }
                if (interactionStages[StaticSpeechScript.talkingStage].options.Length >= 2)
                {
                    StaticSpeechScript.optionText2 = interactionStages[StaticSpeechScript.talkingStage].options[1].optionName;
                }
                if (interactionStages[StaticSpeechScript.talkingStage].options.Length >= 3)
                {
                    StaticSpeechScript.optionText3 = interactionStages[StaticSpeechScript.talkingStage].options[2].optionName;
                }

                // Down steps forward and wraps: with 3 options, curOption 2 goes to 0.
                if (Input.GetAxis("Vertical") < -0.1f && timer >0.2f)
                {
                    if(StaticSpeechScript.curOption == interactionStages[StaticSpeechScript.talkingStage].options.Length - 1)
                    {
                        StaticSpeechScript.curOption = 0;
                    }
                    else
                    {
                        StaticSpeechScript.curOption++;
                    }
                    timer = 0;
                }

                if (Input.GetAxis("Vertical") > 0.1f && timer > 0.2f)
                {
                    // Up steps back and wraps: from 0 it goes to the last index, which is 2 for 3
                    // options.
                    if (StaticSpeechScript.curOption == 0)
                    {
                        StaticSpeechScript.curOption = interactionStages[StaticSpeechScript.talkingStage].options.Length - 1;
                    }
                    else
                    {
                        StaticSpeechScript.curOption--;
                    }
                    timer = 0;
                }

                if (Input.GetButtonUp("Jump"))
                {
                    buttonLifted = true;
                }

                if (Input.GetButtonDown("Jump") && buttonLifted)
                {
                    // Runs whatever the option's UnityEvent is wired to, such as OptionFunctions
                    // methods that change talkingStage or end speech.
                    interactionStages[StaticSpeechScript.talkingStage].options[StaticSpeechScript.curOption].optionFunction.Invoke();
                }
            }
        }
    }



    public void Active()
    {
        indicatorOn = true;
    }

    public void Deactive()
    {
        indicatorOn = false;
    }
}
