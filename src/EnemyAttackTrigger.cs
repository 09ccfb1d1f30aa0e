/*
 * Hurts the player when its solid collider enters this attack trigger. Damage and knockback come
 * from the linked `EnemyStats`.
 */
using UnityEngine;

public class EnemyAttackTrigger : MonoBehaviour
{
    public EnemyStats stats;
    private Vector2 knockDir;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (!col.isTrigger)
        {
            if (col.CompareTag("Player"))
            {
                // The knock direction points from this trigger toward the player, normalized to
                // length 1.
                knockDir = (col.transform.position - transform.position).normalized;
                // The float `attackDmg` is truncated to int, so 7.9 deals 7.
                col.GetComponent<PlayerStats>().Hit((int)stats.attackDmg, stats.knockPwr, knockDir);
            }
        }
    }
}
