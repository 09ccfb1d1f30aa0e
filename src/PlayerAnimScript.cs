/*
 * Forwards StepL and StepR calls to the MovementScript on the parent object, which spawns
 * footprints.
 */
using UnityEngine;

public class PlayerAnimScript : MonoBehaviour
{
    MovementScript playerScript;
    private void Start()
    {
        playerScript = transform.parent.GetComponent<MovementScript>();
    }

    void StepL()
    {
        playerScript.SteppingL();
    }
    void StepR()
    {
        playerScript.SteppingR();
    }
}
