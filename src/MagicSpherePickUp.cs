/*
 * Tracks whether a non-trigger collider tagged Player is inside this trigger, setting active on
 * entry and clearing it on exit.
 */
using UnityEngine;

public class MagicSpherePickUp : MonoBehaviour {

	bool active;

	// Update is called once per frame
	void Update () {
		if(active)
		{
			
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.CompareTag("Player") && !other.isTrigger)
		{
			active = true;
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if(other.CompareTag("Player") && !other.isTrigger)
		{
			active = false;
		}		
	}
}
