using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Platform that shakes, collapses and later respawns once the player stands on it.
/// </summary>
public class CollapsingPlatform : MonoBehaviour
{
    public Animator anim1;
    public Animator anim2;
    public float collapsTime;
    public float shakingAmount;
    public float respawnTime;

    public SpriteRenderer sprite;
    public FloorScript floorScript;
    private bool collapsing;
    private float timer;

    public GameObject floorIndicator;

    private Vector3 startPos;

    public AudioSource shake;
    public AudioSource collapse;
    public AudioSource restore;

    // Start is called before the first frame update
    void Start()
    {
        timer = 0;
        startPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // collapsing stays true until the platform is restored, so only one collapse coroutine runs
        // per cycle.
        if (floorScript.playerOn && !collapsing)
        {
            StartCoroutine(Collapsing());
        }
    }

    public IEnumerator Collapsing()
    {
        collapsing = true;
        if (shake != null)
        {
            shake.Play();
        }
        // One jitter every 0.05 s, e.g. collapsTime 1 gives 20 jitters. Integer Random.Range(-1,
        // 2) returns -1, 0 or 1, so offsets are -shakingAmount, 0 or shakingAmount per axis.
        for(float i=0f; i<collapsTime; i += 0.05f)
        {
            transform.position = startPos + new Vector3(Random.Range(-1, 2), Random.Range(-1, 2), 0) * shakingAmount;
            yield return new WaitForSeconds(0.05f);
        }
        Destroyed();
        // While collapsed the sprite leaves the Ground layer; it returns one second after the
        // restore animation starts.
        sprite.sortingLayerName = "Default";
        yield return new WaitForSeconds(0.3f);
        if (floorIndicator != null)
        {
            floorIndicator.SetActive(false);
        }

        // A player still standing here when it falls loses the ground under them.
        if (floorScript.playerOn)
        {
            StaticPlayerStats.playerScript.overGround = false;
        }
        floorScript.playerOn = false;
        

        yield return new WaitForSeconds(respawnTime);
        Restore();
        yield return new WaitForSeconds(1f);
        sprite.sortingLayerName = "Ground";
        if (floorIndicator != null)
        {
            floorIndicator.SetActive(true);
        }
        collapsing = false;
    }

    void Destroyed()
    {
        if (collapse != null)
        {
            collapse.Play();
        }
        anim1.SetBool("collapsing", true);
        anim2.SetBool("collapsing", true);
    }

    void Restore()
    {
        if (restore != null)
        {
            restore.Play();
        }

        anim1.SetBool("collapsing", false);
        anim2.SetBool("collapsing", false);
    }
}
