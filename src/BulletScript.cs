/*
 * Gives a spawned projectile a constant velocity, removes it after `duration` seconds, and checks
 * touching solid colliders each physics step. It damages the player only while the player's static
 * height is below the bullet's `height`.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour
{
    public Vector2 dir;
    public int speed;
    public int damage;
    public float duration;
    public float knockBackPwr;
    public float height;
    private Rigidbody2D rb2d;
    private float timer;

	// Use this for initialization
	void Start ()
    {
        rb2d = GetComponent<Rigidbody2D>();
        // The speed is the direction scaled by `speed` and 25. For example, `dir` (1,0) with speed
        // 4 gives 100 units per second.
        rb2d.velocity = dir * speed * 25f;
	}
	
	// Update is called once per frame
	void Update ()
    {
        timer += Time.deltaTime;
        if (timer > duration)
        {
            Destroy(gameObject);
        }
	}

    private void OnTriggerStay2D(Collider2D col)
    {
        if (!col.isTrigger)
        {
            if (col.CompareTag("Player") && StaticPlayerStats.height < height)
            {
                col.GetComponent<PlayerStats>().Hit(damage, knockBackPwr, dir);
            }

            // Player and MagicSphere colliders let the bullet pass through. Any other non-trigger
            // collider destroys it.
            if (!(col.CompareTag("Player") || col.CompareTag("MagicSphere")))
            {
                Destroy(gameObject);
            }
        }
    }
}
