/*
 * Tracks health for a breakable object, plays a randomly pitched sound on each Hit and spawns
 * random drops thrown along the hit direction. While the object survives, or is indestructable,
 * hits spawn dropsWhenHit; the fatal hit spawns dropsWhenDestroyed instead, and Update then
 * removes the object.
 */
using UnityEngine;

public class Destructable : MonoBehaviour {
    public bool indestructable;

    public float health;
    public DropScript[] dropsWhenHit;
    public DropScript[] dropsWhenDestroyed;

    [HideInInspector]
    public float curHealth;

    public AudioSource hitSound;

    public Sprite[] spriteStages;

    SpriteRenderer spriteRend;

    // Use this for initialization
    void Start () {
        // The renderer is cached for the sprite stages but is not used yet.
        spriteRend = GetComponent<SpriteRenderer>();
        curHealth = health;
    }
	
	// Update is called once per frame
	void Update () {
        // Hit has already spawned the destroyed drops, so only the object is removed here.
        if(curHealth <= 0)
        {
            Destroy(gameObject);
        }
	}

    public void Hit(float damage, float pwr, Vector2 dir)
    {
        hitSound.pitch = Random.Range(0.8f, 1.2f);
        hitSound.Play();
        // Indestructable objects keep full health, so they always take the surviving branch below.
        if(!indestructable){ curHealth -= damage;}

        if (curHealth > 0 || indestructable)
        {
            foreach (DropScript drop in dropsWhenHit)
            {
                // Each entry rolls amount times against chance, so amount 3 with chance 0.5
                // averages 1.5 drops.
                for (int i = 0; i < drop.amount; i++)
                {
                    if (Random.Range(0f, 1f) < drop.chance)
                    {
                        // Integer Random.Range excludes its max, so the spawn offset is -10 to 9
                        // units per axis and the velocity jitter below is -1 or 0.
                        GameObject drp = Instantiate(drop.drop, transform.position + new Vector3(Random.Range(-10, 10), Random.Range(-10, 10), 0), transform.rotation);
                        drp.GetComponent<Rigidbody2D>().velocity = (dir + new Vector2(Random.Range(-1, 1), Random.Range(-1, 1))) * pwr;
                    }
                }
            }
        }
        else
        {
            foreach (DropScript drop in dropsWhenDestroyed)
            {
                for (int i = 0; i < drop.amount; i++)
                {
                    if (Random.Range(0f, 1f) < drop.chance)
                    {
                        GameObject drp = Instantiate(drop.drop, transform.position + new Vector3(Random.Range(-10, 10), Random.Range(-10, 10), 0), transform.rotation);
                        drp.GetComponent<Rigidbody2D>().velocity = (dir + new Vector2(Random.Range(-1, 1), Random.Range(-1, 1))) * pwr;
                    }
                }
            }
        }
    }
}
