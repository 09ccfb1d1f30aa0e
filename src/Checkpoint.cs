/*
 * Any collider entering this trigger stores checkpointPos's position in
 * StaticPlayerStats.checkpointPos.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    public Transform checkpointPos;
    private void OnTriggerEnter2D(Collider2D other)
    {
        StaticPlayerStats.checkpointPos = checkpointPos.position;
    }
}
