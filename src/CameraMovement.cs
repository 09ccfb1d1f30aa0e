/*
 * A follow camera that runs only in `FixedUpdate`. Without bounds, it damps toward the target from
 * the previous step and then retargets the player. With bounds, `timer` counts the time spent in
 * the zone. For the first second the target is clamped to the min/max box. After that the camera
 * position itself is clamped and the target is the raw player position.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour {
    private Vector2 velocity;
    public float smoothTimey;
    public float smoothTimex;
    public float speed;
    private float timer;
    public Rigidbody2D playerBody;
    public Transform playerPos;
    private Vector3 characterPos;
    public bool bounds;
    [HideInInspector] public Vector2 minCameraPos;
    [HideInInspector] public Vector2 maxCameraPos;

    void FixedUpdate()
    {
        if (!bounds)
        {
            // Resetting here means each new zone entry gets a fresh one-second clamped-target
            // phase.
            timer = 0;
            float posX = Mathf.SmoothDamp(transform.position.x, characterPos.x, ref velocity.x, smoothTimex);
            float posY = Mathf.SmoothDamp(transform.position.y, characterPos.y, ref velocity.y, smoothTimey);
            characterPos = playerPos.position;

            transform.position = new Vector3(posX, posY, -10);
        }
        if (bounds)
        {
            timer += Time.deltaTime;

            float posX = Mathf.SmoothDamp(transform.position.x, characterPos.x, ref velocity.x, smoothTimex);
            float posY = Mathf.SmoothDamp(transform.position.y, characterPos.y, ref velocity.y, smoothTimey);
            transform.position = new Vector3(posX, posY, -10);

            if (timer < 1)
            {
                // These limits apply to the camera centre itself, not to the view edges.
                characterPos = new Vector3(Mathf.Clamp(playerPos.position.x, minCameraPos.x, maxCameraPos.x),
                Mathf.Clamp(playerPos.position.y, minCameraPos.y, maxCameraPos.y), transform.position.z);
            }
            else if (timer > 1)
            {
                transform.position = new Vector3(Mathf.Clamp(transform.position.x, minCameraPos.x, maxCameraPos.x),
                Mathf.Clamp(transform.position.y, minCameraPos.y, maxCameraPos.y), transform.position.z);
                characterPos = playerPos.position;
            }
        }
    }
}
