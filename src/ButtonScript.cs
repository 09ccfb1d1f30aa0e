/*
 * Pressure button: a grounded player's solid collider inside the trigger latches the button on,
 * and Update then drives the press. On the first pressed frame it swaps to sprites[1], plays
 * pressSound, spawns a tictocSound object carrying activatioDuration, and sends Activate with that
 * duration up the hierarchy of each target. A non-infinite button stays held while the player is
 * sampled on it and counts down activatioDuration once they leave. It then sends Deactivate,
 * restores sprites[0] and clears its flags so it can be pressed again, while an infinite button
 * never releases.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ButtonScript : MonoBehaviour
{
    /// <summary>
    /// When true, the button never counts down or sends Deactivate once pressed.
    /// </summary>
    public bool isInfinite;

    /// <summary>
    /// Seconds the button stays pressed after the player leaves; also sent with Activate and copied
    /// into the spawned tictoc object's duration.
    /// </summary>
    public float activatioDuration;

    public GameObject[] ObjectsToBeActivated;

    public GameObject tictocSound;

    public Sprite[] sprites;
    public AudioSource pressSound;
    public AudioSource returnSound;
    
    private bool isActivated;
    private bool isOnBool;
    /// <summary>
    /// Sampled result of isOnBool, updated every 0.1 s by IsOnChecker; while true the countdown is
    /// held at zero.
    /// </summary>
    private bool isOn;
    /// <summary>
    /// Guards the one-time press effects in ButtonPressed; it is reset only when a timed press
    /// expires.
    /// </summary>
    private bool singleTime;

    private SpriteRenderer sprite;

    private float timer;
    private float extratimer;
    private GameObject curTic;
    // Start is called before the first frame update
    void Start()
    {
        sprite = GetComponent<SpriteRenderer>();
        // sprites[0] is the raised look and sprites[1] the pressed one, so both indexes must
        // exist.
        sprite.sprite = sprites[0];
    }

    // Update is called once per frame
    void Update()
    {
        // Sampling runs before the press logic so the countdown sees this frame's isOn value.
        IsOnChecker();

        if (isActivated)
        {
            ButtonPressed();
        }

        
    }

    /// <summary>
    /// Coroutine form of a timed press: applies the press and, for a non-infinite button, waits
    /// activatioDuration and releases without checking whether the player is still on it.
    /// </summary>
    IEnumerator Activate()
    {
        if (pressSound != null)
        {
            pressSound.Play();
        }
        sprite.sprite = sprites[1];
        isActivated = true;
        foreach (GameObject obj in ObjectsToBeActivated)
        {
            obj.SendMessageUpwards("Activate", activatioDuration);
        }

        if (isInfinite)
        {
            yield break;
        }
        else
        {
            GameObject tic;

            if (tictocSound != null)
            {
                tic = Instantiate(tictocSound, transform);
                tic.GetComponent<TicTocScript>().duration = activatioDuration;
            }

            yield return new WaitForSeconds(activatioDuration);

            if (returnSound != null)
            {
                returnSound.Play();
            }

            foreach (GameObject obj in ObjectsToBeActivated)
            {
                obj.SendMessageUpwards("Deactivate");
            }
            sprite.sprite = sprites[0];
            isActivated = false;
        }

        
    }

    void ButtonPressed()
    {
        if (!singleTime)
        {
            if (pressSound != null)
            {
                pressSound.Play();
            }
            sprite.sprite = sprites[1];
            if (tictocSound != null)
            {
                curTic = Instantiate(tictocSound, transform);
                curTic.GetComponent<TicTocScript>().duration = activatioDuration;
            }

            foreach (GameObject obj in ObjectsToBeActivated)
            {
                obj.SendMessageUpwards("Activate", activatioDuration);
            }

            singleTime = true;
        }
        
        if(!isInfinite)
        {
            if (isOn)
            {
                if(tictocSound != null)
                {
                    // curTic is only created when tictocSound is set, so this reset sits under the
                    // same check; zeroing both timers restarts the countdown each frame the player
                    // is sampled on the button.
                    curTic.GetComponent<TicTocScript>().timer = 0;
                }
                timer = 0;
            }
            else
            {
                timer += Time.deltaTime;

                // E.g. activatioDuration 3: after the player steps off, isOn turns false at the
                // next 0.1 s sample, and about 3 s of frames later the button releases.
                if (timer > activatioDuration)
                {
                    if (returnSound != null)
                    {
                        returnSound.Play();
                    }
                    foreach (GameObject obj in ObjectsToBeActivated)
                    {
                        obj.SendMessageUpwards("Deactivate");
                    }
                    sprite.sprite = sprites[0];

                    // Clearing singleTime and isActivated lets the next touch from OnTriggerStay2D
                    // start a fresh press.
                    singleTime = false;
                    timer = 0;
                    isActivated = false;

                }
            }
            
        }
        
        
    }

    /// <summary>
    /// OnTriggerStay2D sets isOnBool on physics steps. This samples it every 0.1 s, so isOn means
    /// "touched at least once in the last window" and does not flicker between physics steps.
    /// </summary>
    void IsOnChecker()
    {
        extratimer += Time.deltaTime;

        if(extratimer > 0.1f)
        {
            if (!isOnBool)
            {
                isOn = false;
            }
            else if (isOnBool)
            {
                isOn = true;
                isOnBool = false;
            }

            extratimer = 0;

        }

        
    }

    private void OnTriggerStay2D(Collider2D coll)
    {
        if (!coll.isTrigger && coll.CompareTag("Player") && StaticPlayerStats.grounded)
        {
            isOnBool = true;
            isActivated = true;
        }
    }
    
}
