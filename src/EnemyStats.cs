/*
 * Holds an enemy's tunable stats and the shared flags that `EnemyBrute`, `EnemyAggro` and
 * `EnemyAttackTrigger` read or set. Callers use `Damage` to apply a hit. It lowers health, pushes
 * the body, spawns a magic orb, plays a pitched hit sound and starts a sprite blink. At zero
 * health it calls `Dead`, which scatters orbs and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyStats : MonoBehaviour
{
    public float maxHealth;
    public float escapeTreshold;
    public float attackDmg;
    public float knockPwr;
    public float speed;
    [HideInInspector] public float curHealth;
    public GameObject magicOrb;
    public SpriteRenderer sprite;
    [HideInInspector] public bool hyperArmor;
    [HideInInspector] public bool attackTriggerEnabled;
    [HideInInspector] public bool aggroed;
    [HideInInspector] public bool knockedBack;
    [HideInInspector] public Transform playerPos;
    public AudioSource hit;

    void Start()
    {
        curHealth = maxHealth;
    }

    void Update ()
    {
		
	}

    public void Dead(float pwr, Vector3 dir)
    {
        // Integer `Random.Range` excludes the maximum, so 1 or 2 orbs drop.
        int randomNumber = Random.Range(1, 3);

        for (int i = 0; i < randomNumber; i++)
        {
            // Each orb is placed up to 10 units off the enemy's position, between -10 and 9 on
            // each axis.
            GameObject bloodSandCopy = Instantiate(magicOrb, transform.position + new Vector3(Random.Range(-10, 10), Random.Range(-10, 10)), transform.rotation);
            bloodSandCopy.GetComponent<Rigidbody2D>().velocity = (dir + new Vector3(Random.Range(-1, 1), Random.Range(-1, 1))) * pwr * 0.2f;
        }

        Destroy(gameObject);
    }

    public void Damage(float damage, float pwr, Vector3 dir)
    {
        // Hyper armor only prevents the knockback flag. Damage, push, sound and blink still apply.
        if (!hyperArmor)
        {
            knockedBack = true;
        }

        hit.pitch = Random.Range(0.8f, 1.2f);
        hit.Play();
        curHealth -= damage;
        GameObject bloodSandCopy = Instantiate(magicOrb, transform.position, transform.rotation);

        // The orb flies the same way as the push at a fifth of its speed. For example, `pwr` 50
        // gives the body 50 and the orb 10.
        bloodSandCopy.GetComponent<Rigidbody2D>().velocity = dir * pwr * 0.2f;

        GetComponent<Rigidbody2D>().velocity = dir * pwr;
        StartCoroutine(Blinking());

        // Death is checked after the hit effects, so the killing blow still spawns its orb before
        // `Dead` adds more.
        if (curHealth <= 0)
        {
            Dead(pwr, dir);
        }
    }

    public IEnumerator Blinking()
    {
        // Five hide/show cycles of 0.1 s each give a 0.5 s blink.
        for (int i = 0; i < 5; i++)
        {
            sprite.enabled = false;
            yield return new WaitForSeconds(0.05f);
            sprite.enabled = true;
            yield return new WaitForSeconds(0.05f);
        }
    }
}
