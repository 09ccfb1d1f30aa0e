/*
 * Applies this hitbox's damage and knockback to solid colliders tagged Enemy or Destructable that
 * enter it.
 */
using UnityEngine;

public class AttackTrigger : MonoBehaviour {
    public float damage;
    public float knockPwr;
    public Vector2 knockDir;
    public PlayerStats stats;

    void OnTriggerEnter2D(Collider2D col)
    {
        // Trigger colliders are skipped, so only physical bodies take hits.
        if (!col.isTrigger && col.CompareTag("Enemy"))
        {
            col.GetComponent<EnemyStats>().Damage(damage, knockPwr, knockDir);
        }

        if(!col.isTrigger && col.CompareTag("Destructable"))
        {
            col.GetComponent<Destructable>().Hit(damage, knockPwr, knockDir);
        }
    }
}
