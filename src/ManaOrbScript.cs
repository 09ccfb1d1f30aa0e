/*
 * Pickup orb with two bodies: rb2d moves this root object, and orbRb, on the sprite object, is
 * pushed every physics step by a random wander force plus a pull back toward the root's position.
 * A separate simulated height bobs around floatingHeight and lifts the sprite visually. While the
 * player's solid collider or a SpecialField overlaps, rb2d is pulled toward that object, and
 * within 15 units of the shadow the orb counts a pickup, spawns FX and destroys itself.
 */
using UnityEngine;

public class ManaOrbScript : MonoBehaviour
{
    public int manaRestore;
    public int healthRestore;
    public float wildness;
    public float accelerationTime;
    public float suctionForce;
    public float spriteSpeed;
    public float floatingHeight;

    [HideInInspector]
    public bool moveTowardsPlayer;

    public GameObject spriteObj;
    public GameObject sprite;
    public GameObject shadow;
    public GameObject FX;

    Vector2 groundVelocity;
    Vector2 groundPos;
    Vector2 centerDir;
    Vector2 movement;
    float verVelocity;
    float heightDir;
    float verRandom;
    float height;

    float timeLeft;

    Rigidbody2D rb2d;
    public Rigidbody2D orbRb;
    GameObject player;

    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
        // The sprite body starts with the root's velocity.
        orbRb.velocity = rb2d.velocity;

        height = 15;
        verVelocity = 100;
    }

    void Update()
    {
        // timeLeft starts at 0, so the first frame already picks a wander direction, and a new one
        // follows every accelerationTime seconds.
        timeLeft -= Time.deltaTime;
        if(timeLeft <= 0)
        {
            movement = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
            // Integer Random.Range excludes its upper bound, so this is -1 or 0.
            verRandom = Random.Range(-1, 1);
            timeLeft = accelerationTime;
        }

        #region Floating

        heightDir = floatingHeight - height;
        // Spring toward floatingHeight: e.g. height 15 and floatingHeight 10 add -5 to the
        // velocity this frame.
        verVelocity += verRandom + heightDir;

        // Damping: each frame removes a deltaTime fraction of the velocity.
        verVelocity += -verVelocity * Time.deltaTime;
        height += verVelocity * Time.deltaTime;
        height = Mathf.Clamp(height, 0, 1000);

        #endregion

        centerDir = transform.position - spriteObj.transform.position;
        sprite.transform.position = spriteObj.transform.position + new Vector3(0, height, 0);
    }

    private void FixedUpdate()
    {
        orbRb.AddForce(movement * wildness + centerDir * spriteSpeed);

        if (moveTowardsPlayer)
        {
            Vector2 direction = new Vector2(player.transform.position.x-transform.position.x, player.transform.position.y-transform.position.y);

            // Normalized, so the pull is always suctionForce regardless of distance.
            rb2d.AddForce((3* direction).normalized*suctionForce);
            
            if ((player.transform.position - shadow.transform.position).magnitude < 15)
            {
                StaticPlayerStats.pickupCount++;
                Instantiate(FX, player.transform.position + new Vector3(0, 20 , 0),transform.rotation);
                Destroy(gameObject);
            }
        }

    }

    private void OnTriggerStay2D(Collider2D col)
    {
        if(col.CompareTag("Player") && !col.isTrigger)
        {
            player = col.gameObject;
            moveTowardsPlayer = true;
        }

        if (col.CompareTag("SpecialField"))
        {
            player = col.gameObject;
            moveTowardsPlayer = true;
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player") && !col.isTrigger)
        {
            moveTowardsPlayer = false;
        }

        if (col.CompareTag("SpecialField"))
        {
            moveTowardsPlayer = false;
        }
    }

}
