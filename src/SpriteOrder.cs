/*
 * Sorting order is negative y, so lower objects draw in front; static sprites set it once,
 * creatures every frame.
 */
using UnityEngine;

public class SpriteOrder : MonoBehaviour {
    void Start()
    {
        GetComponent<SpriteRenderer>().sortingOrder = -(int)transform.position.y;
    }
}

public class SpriteOrderCreatures : MonoBehaviour {
    public SpriteRenderer sprite;

    void Update()
    {
        sprite.sortingOrder = -(int)transform.position.y;
    }
}
