/*
 * Plays a looping-style tick sound whose pitch slides linearly from `startPitch` to `endPitch`
 * over `duration` seconds, then destroys the object.
 */
using UnityEngine;

public class TicTocScript : MonoBehaviour
{
    public float startPitch;
    public float endPitch;
    [HideInInspector] public float duration;
    [HideInInspector] public float timer;
    private AudioSource source;
    // Use this for initialization
    void Start()
    {
        source = GetComponent<AudioSource>();
        source.Play();
        source.pitch = startPitch;
        timer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // `timer` is a 0–1 fraction of `duration`. For example, `duration` 4 adds 0.25 per second.
        // `duration` must be set before the first `Update`.
        timer += (1 / duration) * Time.deltaTime;
        source.pitch = Mathf.Lerp(startPitch, endPitch, timer);
        if (timer > 1)
        {
            Destroy(gameObject);
        }
    }
}
