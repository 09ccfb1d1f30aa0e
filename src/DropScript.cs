/*
 * Inspector-editable entry pairing a drop object with an amount and a 0–1 chance.
 */
using UnityEngine;

[System.Serializable]
public class DropScript
{
    public GameObject drop;
    public int amount;
    [Range(0.0f, 1.0f)]
    public float chance;
}
