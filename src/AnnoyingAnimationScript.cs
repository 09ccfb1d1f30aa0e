/*
 * Relays a StopAttacking call to the parent object's FinishAttack handler.
 */
using UnityEngine;

public class AnnoyingAnimationScript : MonoBehaviour {
    void StopAttacking()
    {
        transform.parent.SendMessage("FinishAttack");
    }
}
