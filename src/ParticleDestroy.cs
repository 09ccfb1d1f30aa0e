using UnityEngine;

public class ParticleDestroy : MonoBehaviour
{
    private float timer;
	
	// Update is called once per frame
	void Update ()
    {
        // Destroys its object half a second after it starts updating.
        timer += Time.deltaTime;
        if (timer > 0.5f)
        {
            Destroy(gameObject);
        }
	}
}
