/*
 * Timed spike trap: timer alternates down phases of timeDown and up phases of timeUp, starting
 * down because isUp begins false, and the BoxCollider2D is enabled only while up. A player's solid
 * collider staying in the trigger while StaticPlayerStats.height is below damageHeight takes
 * damage on each physics step of contact. The knockback points from the spikes to the player.
 */
using UnityEngine;

public class Spikes : MonoBehaviour
{
    public int damage;
    public int knockPwr;
    public float timeUp;
    public float timeDown;
    public float damageHeight;

    public Sprite upSprite;
    public Sprite downSprite;

    public AudioSource spikeUpSound;
    public AudioSource spikeDownSound;

    private BoxCollider2D coll;

    private float timer;
    private bool isUp;
    // Start is called before the first frame update
    void Start()
    {
        coll = GetComponent<BoxCollider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;

        // Each branch zeroes timer, so at most one phase change happens per frame.
        if(timer > timeUp && isUp)
        {
            if(spikeDownSound != null)
            {
                spikeDownSound.Play();
            }
            coll.enabled = false;
            isUp = false;
            GetComponent<SpriteRenderer>().sprite = downSprite;
            timer = 0;
        }
        if(timer > timeDown && !isUp)
        {
            if (spikeUpSound != null)
            {
                spikeUpSound.Play();
            }
            coll.enabled = true;
            isUp = true;
            GetComponent<SpriteRenderer>().sprite = upSprite;
            timer = 0;
        }


    }

    private void OnTriggerStay2D(Collider2D col)
    {
        if (!col.isTrigger && col.CompareTag("Player") && StaticPlayerStats.height < damageHeight)
        {
            Vector2 knockDir = (col.transform.position - transform.position).normalized;
            col.GetComponent<PlayerStats>().Hit(damage, knockPwr, knockDir);
        }
    }
}
