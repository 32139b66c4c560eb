using UnityEngine;

public class LoseUI : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Quits the application; in the Editor this call has no effect.
    /// </summary>
    void OnExitButtonPressed()
    {
        Application.Quit();
    }
}
