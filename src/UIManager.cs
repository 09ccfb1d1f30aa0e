/*
 * Sizes the health and mana bars every frame so that their widths equal the current HP and MP
 * values, at a fixed height of 20.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {

    public Image healthBar;
    public Image manaBar;

    void Update()
    {
        healthBar.rectTransform.sizeDelta = new Vector2(StaticPlayerStats.curHP, 20);
        manaBar.rectTransform.sizeDelta = new Vector2(StaticPlayerStats.curMP, 20);
    }
}
