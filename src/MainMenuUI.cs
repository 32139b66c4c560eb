using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuUI : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnStartButtonPressed()
    {
        // Hides the main menu panel before the scene load, keeping all other panels as they are.
        UISystem.instance.SetPanelsToShow(UISystem.instance.panelStates & ~UISystem.Panel.MAIN_MENU);
        SceneManager.LoadScene("demo");
    }

    void OnExitButtonPressed()
    {
        Application.Quit();
    }
}
