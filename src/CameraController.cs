/*
 * Drives the main camera with a three-state machine. `Update` picks a follow point and a zoom from
 * the player, the aim marker or the thrown sphere. `FixedUpdate` then damps the camera toward that
 * point. When `CameraZone` sets `bounds` and the min/max positions, the follow point is clamped to
 * the zone and the shake offset is ignored. The `Shaking` coroutine writes `shakingVector`, which
 * only the unbounded path adds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    /// <summary>
    /// `normal` follows the player. `aimdot` frames the midpoint between the player and the aim
    /// marker. `sphereOut` frames the midpoint between the player and the sphere.
    /// </summary>
    public enum CamStates { normal, aimdot, sphereOut}

    private CamStates camStates;
    private Vector2 velocity;
    private Vector2 shakingVector;
    public float smoothTimey;
    public float smoothTimex;
    public float speed;
    private float camSizeVelocity;
    private float sphereTimer;
    private float camSize;
    private bool sphereCamSwitch;
    public Transform playerPos;
    public Transform aimTransform;
    public Transform spherePos;
    public MovementScript playerScript;
    private Vector3 characterPos;
    private Vector3 aimPos;
    private Camera mainCam;
    public bool bounds;
    [HideInInspector] public Vector2 minCameraPos;
    [HideInInspector] public Vector2 maxCameraPos;

    void Start ()
    {
        camStates = CamStates.normal;
        mainCam = GetComponent<Camera>();
        camSize = mainCam.orthographicSize;
    }
	
	// Update is called once per frame
	void Update ()
    {
		// `sphereTimer` counts seconds since the sphere left the player's hands. It is read only
		// through `sphereCamSwitch`, which gates leaving `aimdot` for `sphereOut` until more than
		// 1 second has passed.
		if (!playerScript.sphereHeld)
        {
            sphereTimer += Time.deltaTime;
        }
        else
        {
            sphereTimer = 0;
        }

        if (sphereTimer > 1)
        {
            sphereCamSwitch = true;
        }
        else
        {
            sphereCamSwitch = false;
        }

        // The three state blocks are plain `if`s in sequence, so a switch made in one block runs
        // the new state's block in the same frame. In `normal`, the sphere check comes last and
        // wins over the aim check.
        if (camStates == CamStates.normal)
        {
            characterPos = playerPos.position;
            aimPos = Vector3.zero;

            if (aimTransform.gameObject.activeSelf)
            {
                camStates = CamStates.aimdot;
            }

            if (!playerScript.sphereHeld)
            {
                camStates = CamStates.sphereOut;
            }
        }

        if (camStates == CamStates.aimdot)
        {
            characterPos = (playerPos.position + aimTransform.position) * 0.5f;
            // `aimPos` only feeds the zoom: its length is the distance being framed.
            aimPos = playerPos.position - aimTransform.position;

            if (!aimTransform.gameObject.activeSelf)
            {
                if (!playerScript.sphereHeld)
                {
                    if (sphereCamSwitch)
                    {
                        camStates = CamStates.sphereOut;
                    }
                }
                else
                {
                    camStates = CamStates.normal;
                }
            }
        }

        if (camStates == CamStates.sphereOut)
        {
            // Beyond 450 units, the camera stops framing both objects and just follows the player.
            if ((playerPos.position - spherePos.position).magnitude > 450)
            {
                characterPos = playerPos.position;
                aimPos = Vector3.zero;
            }
            else
            {
                characterPos = (playerPos.position + spherePos.position) * 0.5f;
                aimPos = playerPos.position - spherePos.position;
            }

            if (playerScript.sphereHeld)
            {
                camStates = CamStates.normal;
            }
        }

        // The target size is 220 plus a fifth of the framed distance. For example, a sphere 300
        // units away gives 280, reached smoothly over about 0.15 s.
        camSize = Mathf.SmoothDamp(camSize, 220 + aimPos.magnitude * 0.2f, ref camSizeVelocity, 0.15f);
        mainCam.orthographicSize = camSize;
    }

    private void FixedUpdate()
    {
        if (!bounds)
        {
            // Both axes are damped separately so horizontal and vertical lag can differ. The
            // camera is kept at z -10.
            float posX = Mathf.SmoothDamp(transform.position.x, characterPos.x, ref velocity.x, smoothTimex);
            float posY = Mathf.SmoothDamp(transform.position.y, characterPos.y, ref velocity.y, smoothTimey);
            transform.position = new Vector3(posX, posY, -10) + (Vector3)shakingVector;
        }

        if (bounds)
        {
            // Update sets the target every frame, so it is clamped before the damp.
            // 1.78 approximates a 16:9 aspect, so half the view width is about 1.78 times the
            // orthographic size and the view edges stay inside the zone.
            characterPos = new Vector3(Mathf.Clamp(playerPos.position.x, minCameraPos.x + mainCam.orthographicSize * 1.78f, maxCameraPos.x - mainCam.orthographicSize * 1.78f),
                Mathf.Clamp(playerPos.position.y, minCameraPos.y + mainCam.orthographicSize, maxCameraPos.y - mainCam.orthographicSize), -10f);
            float posX = Mathf.SmoothDamp(transform.position.x, characterPos.x, ref velocity.x, smoothTimex);
            float posY = Mathf.SmoothDamp(transform.position.y, characterPos.y, ref velocity.y, smoothTimey);
            transform.position = new Vector3(posX, posY, -10);
        }
    }

    public IEnumerator Shaking(float shakeDuration, float magnitude)
    {
        // The loop runs `shakeDuration` × 20 times at 0.05 s each, for example 0.5 gives 10 random
        // offsets within ±`magnitude`. The offset returns to zero at the end.
        for (int i = 0; i < shakeDuration * 20; i++)
        {
            shakingVector = new Vector2(Random.Range(-magnitude, magnitude), Random.Range(-magnitude, magnitude));
            yield return new WaitForSeconds(0.05f);
        }
        shakingVector = Vector2.zero;
    }
}
