/*
 * Draws the dialogue state that InteractionScript writes into StaticSpeechScript. While
 * speechIsActive it shows the panel, speaker picture and name, then either the speech text or the
 * first optionsAmount option labels. The entry at curOption is coloured with highlightColor and
 * the rest with normalColor. When speech ends it hides the panel and resets curOption to 0, so the
 * next choice menu opens on its first entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeechMenu : MonoBehaviour
{
    public GameObject speechObject;
    public Image pictureImage;
    public Text nameText;
    public GameObject speechText;
    /// <summary>
    /// Needs at least three entries, because indexes 0 to 2 are used directly.
    /// </summary>
    public GameObject[] optionsText;

    public Color highlightColor;
    public Color normalColor;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (StaticSpeechScript.speechIsActive)
        {
            speechObject.SetActive(true);

            // Refreshed every frame, so changes to the shared state appear at once.
            pictureImage.sprite = StaticSpeechScript.speechPicture;

            nameText.text = StaticSpeechScript.speakerName;

            // Plain speech hides all three option objects.
            if (!StaticSpeechScript.isOptions)
            {
                speechText.SetActive(true);

                speechText.GetComponent<Text>().text = StaticSpeechScript.speechText;

                optionsText[0].SetActive(false);
                optionsText[1].SetActive(false);
                optionsText[2].SetActive(false);
            }
            else
            {
                speechText.SetActive(false);

                // Only counts 1 to 3 are handled; any other optionsAmount leaves the option
                // objects as they were last set.
                if (StaticSpeechScript.optionsAmount == 3)
                {
                    optionsText[0].SetActive(true);
                    optionsText[1].SetActive(true);
                    optionsText[2].SetActive(true);

                    optionsText[0].GetComponent<Text>().text = StaticSpeechScript.optionText1;
                    optionsText[1].GetComponent<Text>().text = StaticSpeechScript.optionText2;
                    optionsText[2].GetComponent<Text>().text = StaticSpeechScript.optionText3;

                    // Colours every entry, hidden ones too; e.g. curOption 1 highlights only the
                    // second label.
                    for (int i = 0; i <= optionsText.Length-1; i++)
                    {
                        if(i == StaticSpeechScript.curOption)
                        {
                            optionsText[i].GetComponent<Text>().color = highlightColor;
                        }else
                        {
                            optionsText[i].GetComponent<Text>().color = normalColor;
                        }
                    }
                }else if (StaticSpeechScript.optionsAmount == 2)
                {
                    optionsText[0].SetActive(true);
                    optionsText[1].SetActive(true);
                    // The third object is hidden but still coloured by the loop below.
                    optionsText[2].SetActive(false);

                    optionsText[0].GetComponent<Text>().text = StaticSpeechScript.optionText1;
                    optionsText[1].GetComponent<Text>().text = StaticSpeechScript.optionText2;

                    for (int i = 0; i <= optionsText.Length - 1; i++)
                    {
                        if (i == StaticSpeechScript.curOption)
                        {
                            optionsText[i].GetComponent<Text>().color = highlightColor;
                        }
                        else
                        {
                            optionsText[i].GetComponent<Text>().color = normalColor;
                        }
                    }

                }
                else if (StaticSpeechScript.optionsAmount == 1)
                {
                    optionsText[0].SetActive(true);
                    optionsText[1].SetActive(false);
                    optionsText[2].SetActive(false);

                    optionsText[0].GetComponent<Text>().text = StaticSpeechScript.optionText1;

                    for (int i = 0; i <= optionsText.Length - 1; i++)
                    {
                        if (i == StaticSpeechScript.curOption)
                        {
                            optionsText[i].GetComponent<Text>().color = highlightColor;
                        }
                        else
                        {
                            optionsText[i].GetComponent<Text>().color = normalColor;
                        }
                    }
                    
                }
            }


        }
        else
        {
            speechObject.SetActive(false);
            // Runs every inactive frame, so curOption is 0 when speech next becomes active.
            StaticSpeechScript.curOption = 0;
            
        }
    }

    
}
