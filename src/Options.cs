/*
 * One dialogue choice: its menu label and the UnityEvent run when it is picked.
 */
using UnityEngine;

[System.Serializable]
public class Options
{
    public string optionName;
    public UnityEngine.Events.UnityEvent optionFunction;
}
