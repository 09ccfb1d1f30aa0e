/*
 * Final pressure button gated by other activations: each Activate message increments
 * buttonsActivated and points the camera at this button for 4 s. Once the count reaches
 * numberOfButtonsNeeded, Update sets the Active animator flag and arms the button. A grounded
 * player's solid collider then presses it once, playing sounds, shaking the camera, enabling
 * platform and sending Activate to each target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FinalButton : MonoBehaviour
{
    public Camera mainCam;
    public GameObject playerPos;
    public GameObject[] ObjectsToBeActivated;
    public GameObject platform;
    public CameraController camScript;
    public AudioSource pressSound;
    public AudioSource extraSound;

    private int buttonsActivated;
    private Animator anim;
    private bool isActivated;
    private bool isPressed;
    private SpriteRenderer sprite;
    public int numberOfButtonsNeeded = 1;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        buttonsActivated = 0;
        sprite = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {

        // The count never decreases, so once reached the button stays armed; Update re-sets the
        // flag every frame.
        if (buttonsActivated >= numberOfButtonsNeeded)
        {
            anim.SetBool("Active", true);
            isActivated = true;
        }

    }

    void PressButton()
    {
        anim.SetBool("Pressed", true);
        if (pressSound != null)
        {
            pressSound.Play();
        }
        if (extraSound != null)
        {
            extraSound.Play();
        }
        // isPressed blocks every later press, so these effects run only once.
        isPressed = true;
        StartCoroutine(camScript.Shaking(1, 2));
        platform.SetActive(true);
        foreach (GameObject obj in ObjectsToBeActivated)
        {
            obj.SendMessageUpwards("Activate");
        }
    }

    private void OnTriggerStay2D(Collider2D coll)
    {
        if (!coll.isTrigger && coll.CompareTag("Player") && isActivated && !isPressed && StaticPlayerStats.grounded)
        {
            PressButton();
        }
    }

    public void Activate()
    {
        StartCoroutine(CamMove());
        buttonsActivated++;

    }

    IEnumerator CamMove()
    {
        mainCam.GetComponent<CameraController>().playerPos = transform;
        // Overlapping calls each restore the player as camera target 4 s after their own start.
        yield return new WaitForSeconds(4);
        mainCam.GetComponent<CameraController>().playerPos = playerPos.transform;

    }

}
