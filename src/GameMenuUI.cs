using UnityEngine;

public class GameMenuUI : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnExitButtonPressed()
    {
        Application.Quit();
    }

    void OnClickOutsideUI()
    {
        // A click outside the menu resumes the game.
        GameManager.inst.Unpause();
    }
}
