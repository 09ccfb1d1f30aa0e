/*
 * Fits a floor child to its parent sprite by snapping to the parent's origin and sizing its
 * collider, the ground wall and the mask from the parent sprite's size.
 */
using UnityEngine;

public class FloorScript : MonoBehaviour {
    public float floorHeight;
    public bool playerOn;
    public BoxCollider2D groundWall;
    public GameObject mask;

    // Use this for initialization
    void Start () {
        transform.localPosition = new Vector3(0, 0, 0);
        SpriteRenderer parentSpriteRend = transform.parent.GetComponent<SpriteRenderer>();
        // The mask is sized by scale, so the sprite size is divided by 25; a 100-wide sprite gives
        // scale 4.
        mask.transform.localScale = new Vector2(parentSpriteRend.size.x / 25, parentSpriteRend.size.y / 25);
        GetComponent<BoxCollider2D>().size = new Vector2(parentSpriteRend.size.x, parentSpriteRend.size.y);
        groundWall.size = new Vector2(parentSpriteRend.size.x, parentSpriteRend.size.y);
    }
}
