/*
 * Pause menu: the Menu button toggles paused, and on the first paused frame the menu is shown,
 * timeScale is set to 0 and firstSelected is selected. Unpausing, by button or Resume, hides the
 * menu and restores timeScale 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class MenuScript : MonoBehaviour
{
    public GameObject firstSelected;
    private bool paused;
    private bool opened;

    public GameObject menu;

    void Update()
    {
        // Written before the toggle, so StaticPlayerStats.paused lags input by one frame.
        StaticPlayerStats.paused = paused;
        if (Input.GetButtonDown("Menu"))
        {
            paused = !paused;
        }

        if (paused && !opened)
        {
            StartCoroutine(highlightBtn());
            menu.SetActive(true);
            Time.timeScale = 0f;
            opened = true;
        }
        if (!paused)
        {
            opened = false;
            menu.SetActive(false);
            Time.timeScale = 1f;
        }
    }

    public void Resume()
    {
        paused = false;
    }

    public void Title(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    public void Exit()
    {
        Application.Quit();
    }


    IEnumerator highlightBtn()
    {
        EventSystem.current.SetSelectedGameObject(null);
        // yield return null waits one frame even at timeScale 0, so the selection is set one frame
        // after being cleared.
        yield return null;
        EventSystem.current.SetSelectedGameObject(firstSelected);
    }

}
