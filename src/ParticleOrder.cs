/*
 * Each frame sorts the effect just behind sprites sharing its y position.
 */
using UnityEngine;

public class ParticleOrder : MonoBehaviour {
    public ParticleSystemRenderer effect;

    void Update()
    {
        effect.sortingOrder = -(int)transform.position.y - 1;
    }
}
