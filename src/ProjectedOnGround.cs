/*
 * Each frame, eases the aiming dot toward a point ahead of this object along the player's last
 * direction, and orders the sprite by screen height.
 */
using UnityEngine;

public class ProjectedOnGround : MonoBehaviour
{
    public bool aimingLine;
    public SpriteRenderer sprite;
    Quaternion savedRotation;
    Vector3 realAngle;

    Vector3 velocity;

    public MovementScript playerMovement;
    public GameObject aimingLing, aimingDOt;

    void Update()
    {
        var dir = playerMovement.lastDirection;
        // At full stick tilt the target is throwingLength * 20 away; with no input it settles on
        // this object.
        aimingDOt.transform.position = Vector3.SmoothDamp(aimingDOt.transform.position, transform.position +(Vector3)dir * playerMovement.throwingLength * playerMovement.direction.magnitude * 20, ref velocity, .15f,1000);
        sprite.sortingOrder = -(int)(transform.position.y);

       

    }
}
