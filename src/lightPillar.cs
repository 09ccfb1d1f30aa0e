/*
 * Makes a light pillar glow on request: two seconds after `Activate` is called, it sets the
 * animator's Active flag and plays its sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class lightPillar : MonoBehaviour {

    public AudioSource sound;
    private Animator anim;
	// Use this for initialization
	void Start () {
        anim = GetComponent<Animator>();
	}
    public void Activate()
    {
        // Each call starts its own coroutine, so repeated calls each fire again after their own
        // 2-second delay.
        StartCoroutine(Glow());
    }

    IEnumerator Glow()
    {
        yield return new WaitForSeconds(2);
        anim.SetBool("Active", true);
        sound.Play();
    }
}
