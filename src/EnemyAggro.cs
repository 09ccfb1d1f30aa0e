/*
 * Marks the parent's `EnemyStats` as aggroed and stores the player's transform when the player's
 * solid collider enters this trigger.
 */
using UnityEngine;

public class EnemyAggro : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("Player") && !coll.isTrigger)
        {
            transform.parent.GetComponent<EnemyStats>().aggroed = true;
            transform.parent.GetComponent<EnemyStats>().playerPos = coll.transform;
        }
    }
}
