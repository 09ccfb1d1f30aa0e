using UnityEngine;

/// <summary>
/// Holds a list of menu option objects and the selected index; it has no behaviour of its own.
/// </summary>
public class SecondaryMenu : MonoBehaviour
{
    public GameObject[] menuOptions;
    public int curSelected;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
       
    }
}
