/*
 * Hides the speech bubble at start and shows it only while a player's solid collider is inside
 * this trigger.
 */
using UnityEngine;

public class Unicorn : MonoBehaviour
{
    public SpriteRenderer speechBubble;
    // Start is called before the first frame update
    void Start()
    {
        speechBubble.enabled = false;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if(!col.isTrigger && col.CompareTag("Player"))
        {
            speechBubble.enabled = true;
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (!col.isTrigger && col.CompareTag("Player"))
        {
            speechBubble.enabled = false;
        }
    }
}
