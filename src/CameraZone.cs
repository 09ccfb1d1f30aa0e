/*
 * Turns this object's area into a camera zone. It computes a rectangle from its position and scale
 * once at start, and hands it to the main camera's `CameraController` while the player's solid
 * collider is inside. Requires an object tagged MainCamera that has that component.
 */
using UnityEngine;

public class CameraZone : MonoBehaviour
{
    private GameObject cameraObject;
    private CameraController camMove;
    private float minX;
    private float maxX;
    private float minY;
    private float maxY;

    // Use this for initialization
    void Start()
    {
        cameraObject = GameObject.FindGameObjectWithTag("MainCamera");
        camMove = cameraObject.GetComponent<CameraController>();
        // The zone is taken as 25 units per unit of scale. For example, x 100 with scale 4 gives
        // minX 50 and maxX 150.
        minX = transform.position.x - 25 * transform.localScale.x / 2;
        maxX = transform.position.x + 25 * transform.localScale.x / 2;
        minY = transform.position.y - 25 * transform.localScale.y / 2;
        maxY = transform.position.y + 25 * transform.localScale.y / 2;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (!col.isTrigger)
        {
            if (col.CompareTag("Player"))
            {
                camMove.maxCameraPos = new Vector2(maxX, maxY);
                camMove.minCameraPos = new Vector2(minX, minY);
                camMove.bounds = true;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (!col.isTrigger)
        {
            if (col.CompareTag("Player"))
            {
                // Leaving only clears `bounds`. The stored min/max stay until the next zone entry
                // overwrites them.
                camMove.bounds = false;
            }
        }
    }
}
