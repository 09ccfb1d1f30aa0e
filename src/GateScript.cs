/*
 * Gate driven by counted button messages: Activate and Deactivate only adjust buttonsPushed and
 * flag a change, and the next Update decides. A closed-by-default gate opens when the count
 * reaches buttonsNeeded and closes only when it falls back to 0, while an initially open gate does
 * the reverse. Open disables the collider and uses deactivatedSortingLayerName, Close does the
 * opposite, and both start a timed shake.
 */
using System.Collections;
using UnityEngine;

public class GateScript : MonoBehaviour
{
    public bool isInitiallyOpen;
    [Range(1, 5)]
    public int buttonsNeeded;

    private int buttonsPushed;
    /// <summary>
    /// Consumed once per Update, so several messages in one frame yield a single decision on the
    /// final count.
    /// </summary>
    private bool buttonStateChange;

    private bool shaking;
    private float shakingTimer;
    public bool doesShake;
    public float shakingAmount;
    public float shakingTime;
    public string activatedSortingLayerName;
    public string deactivatedSortingLayerName;

    private Vector3 startPos;

    public AudioSource openSound;
    public AudioSource closeSound;

    private SpriteRenderer sprite;
    private BoxCollider2D coll;
    private Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        startPos = transform.position;
        coll = GetComponent<BoxCollider2D>();
        sprite = GetComponent<SpriteRenderer>();
        // Sets the starting state directly, without sound or shake.
        if (isInitiallyOpen)
        {
            anim.SetBool("Open", true);
            sprite.sortingLayerName = deactivatedSortingLayerName;
            coll.enabled = false;
        }
        else
        {
            anim.SetBool("Open", false);
            sprite.sortingLayerName = activatedSortingLayerName;
            coll.enabled = true;
        }
    }

    // Update is called once per frame
    void Update()
    {


        if (shaking)
        {
            Shaking();
        }




        if (!isInitiallyOpen)
        {
            if (buttonStateChange)
            {
                // E.g. buttonsNeeded 2: a count going 0→1 changes nothing, 1→2 opens, 2→1 keeps it
                // open and 1→0 closes; any change leaving the count at or above buttonsNeeded runs
                // Open again.
                if (buttonsPushed >= buttonsNeeded)
                {
                    Open();
                }
                else if (buttonsPushed == 0)
                {
                    Close();
                }
                buttonStateChange = false;
            }
        }else if (buttonStateChange)
        {
            if (buttonsPushed >= buttonsNeeded)
            {
                Close();
            }
            else if (buttonsPushed == 0)
            {
                Open();
            }
            buttonStateChange = false;
        }
    }

    public void Activate()
    {
        buttonStateChange = true;
        buttonsPushed++;

    }

    public void Deactivate()
    {
        buttonStateChange = true;
        buttonsPushed--;
    }

    void Open()
    {
        if (openSound != null)
        {
            openSound.Play();
        }
        
        anim.SetBool("Open", true);
        StartCoroutine(Shake());
        sprite.sortingLayerName = deactivatedSortingLayerName;
        coll.enabled = false;
    }

    void Close()
    {
        if (closeSound != null)
        {
            closeSound.Play();
        }

        anim.SetBool("Open", false);
        StartCoroutine(Shake());
        sprite.sortingLayerName = activatedSortingLayerName;
        coll.enabled = true;
    }

    /// <summary>
    /// With doesShake set, the gate shakes for shakingTime seconds, then stands at its start position.
    /// </summary>
    IEnumerator Shake()
    {
        // shaking stays false when doesShake is off, so only the wait and the position reset
        // happen.
        shaking = doesShake;
        yield return new WaitForSeconds(shakingTime);
        shaking = false;
        transform.position = startPos;
    }

    void Shaking()
    {
        shakingTimer += Time.deltaTime;

        // Jitters at most once per 0.1 s; integer Random.Range(-1, 2) gives -1, 0 or 1, so each
        // axis moves by -shakingAmount, 0 or shakingAmount from startPos.
        if (shakingTimer >= 0.1f)
        {
            transform.position = startPos + new Vector3(Random.Range(-1, 2), Random.Range(-1, 2), 0) * shakingAmount;
            shakingTimer = 0;
        }

    }

}
