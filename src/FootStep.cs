/*
 * Plays one random footstep clip at a random pitch when spawned, and sets the step sprite's
 * rotation and the effect's position. It then fades the step sprite out and destroys the object
 * once the sprite's alpha reaches zero.
 */
using UnityEngine;

public class FootStep : MonoBehaviour
{
    public GameObject effect;
    public GameObject step;
    public AudioClip[] soundClip;
    private AudioSource source;
    public float pitchMin;
    public float pitchMax;
    public float angle;

    // Use this for initialization
    void Start ()
    {
        source = GetComponent <AudioSource>();
        source.clip = soundClip[Random.Range(0, soundClip.Length)];
        source.pitch = Random.Range(pitchMin, pitchMax);
        source.Play();
        // The 45° tilt on x is fixed. `angle` turns the print around z on top of the 180° base.
        step.transform.eulerAngles = new Vector3(45, 0, 180 + angle);
        effect.transform.position = step.transform.position;
    }

    void Update ()
    {
        // Alpha drops by 0.1 per second, so a fully opaque print lasts about 10 seconds.
        step.GetComponent<SpriteRenderer>().color -= new Color(0, 0, 0, 1) * 0.1f * Time.deltaTime;
        if (step.GetComponent<SpriteRenderer>().color.a <= 0)
        {
            Destroy(gameObject);
        }
	}
}
