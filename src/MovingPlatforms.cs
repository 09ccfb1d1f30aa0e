using UnityEngine;

/// <summary>
/// Moves the platform along its points at speed, wrapping to the first point after the last.
/// currVel is the velocity it moves at; MovementScript reads it for a player riding the platform.
/// </summary>
public class MovingPlatforms : MonoBehaviour
{
    public Transform[] points;
    public float speed;
    [HideInInspector] public Vector2 currVel;
    private int curPoint;

    void Update()
    {
        Vector2 target = points[curPoint].position;
        currVel = (target - (Vector2)transform.position).normalized * speed;
        transform.position = Vector2.MoveTowards(transform.position, target, speed * Time.deltaTime);

        if ((Vector2)transform.position == target)
        {
            if (curPoint + 1 < points.Length)
            {
                curPoint += 1;
            }
            else
            {
                curPoint = 0;
            }
        }
    }
}
