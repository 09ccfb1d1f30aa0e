/*
 * Copies inspector HP and MP into the shared static stats, re-clamps them every frame, and sends
 * the player back to the checkpoint at full health once HP reaches zero. Hit subtracts damage,
 * knocks the player back and starts a blinking coroutine that ignores further hits while it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]public class AttackStats
{
    public int damage;
    public float pwr;
}

public class PlayerStats : MonoBehaviour
{
    //Player Character Stats 
    public int maxHP, maxMP, strength, agility;
    public AttackStats[] attackStats;
    public int teleportManaCost;
    bool invinsible;
    public MovementScript playerController;
    public SpriteRenderer sprite;

    private void Start()
    {
        StaticPlayerStats.maxHP = maxHP;
        StaticPlayerStats.maxMP = maxMP;

        StaticPlayerStats.curHP = StaticPlayerStats.maxHP;
        StaticPlayerStats.curMP = StaticPlayerStats.maxMP;
    }

    private void Update()
    {
        // Because clamping happens here, other code can push HP or MP out of range and it is
        // corrected on the next frame.
        StaticPlayerStats.curHP = Mathf.Clamp(StaticPlayerStats.curHP, 0f, StaticPlayerStats.maxHP);
        StaticPlayerStats.curMP = Mathf.Clamp(StaticPlayerStats.curMP, 0f, StaticPlayerStats.maxMP);

        if (StaticPlayerStats.curHP <= 0)
        {
            playerController.Return();
        }
    }
    public void Hit(int damage, float knockPwr, Vector2 knockDir)
    {
        if (!invinsible)
        {
            StaticPlayerStats.curHP -= damage;
            playerController.KnockBack(knockPwr, knockDir);
            StartCoroutine(Blinking());
        }
    }
    public IEnumerator Blinking()
    {
        invinsible = true;
        // Five off-on cycles of 0.05 s each give about half a second of invincibility.
        for (int i = 0; i < 5; i++)
        {
            sprite.enabled = false;
            yield return new WaitForSeconds(0.05f);
            sprite.enabled = true;
            yield return new WaitForSeconds(0.05f);
        }
        invinsible = false;
    }
}
