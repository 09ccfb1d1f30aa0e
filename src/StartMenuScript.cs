using UnityEngine;
using UnityEngine.SceneManagement;

public class StartMenuScript : MonoBehaviour {
    public GameObject options;
    public GameObject buttons;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Hides the main buttons and shows the options panel. Nothing here switches them back.
    /// </summary>
    public void Options() {
        options.SetActive(true);
        buttons.SetActive(false);
    }

    /// <summary>
    /// Overload for UI button events. Unity itself calls only the parameterless Start.
    /// </summary>
    public void Start (string scene) 
    {
        SceneManager.LoadScene(scene);
    }

    public void Exit()
    {
        Application.Quit();
    }
}
