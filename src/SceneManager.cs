/*
 * Persists across scene loads and wraps scene changes in a curtain animation: LoadScene closes
 * both curtain animators, swaps the scene, then reopens them. Start records the static instance,
 * clears histograms, loads the menu scene additively and opens the curtains before showing the
 * main menu panel. It also keeps a run count in a file under the persistent data path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start; the static LoadScene goes through it, so it works only after that Start has
    /// run.
    /// </summary>
    private static SceneManager _inst;

    [SerializeField] private Animator lCurtain;
    [SerializeField] private Animator rCurtain;
    [SerializeField] private Animation openAnimation;
    [SerializeField] private Animation closeAnimation;
    #region Privates
    private bool shouldDoPopup = false;
    #endregion Privates

    // Use this for initialization
    void Start()
    {
        _inst = this;
        DontDestroyOnLoad(gameObject);
        // Ensure the histograms are cleared on running.
        CanvasEvaluator.ClearHistograms();

        // Load in the main menu.
        UnityEngine.SceneManagement.SceneManager.LoadScene("menuContent", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        StartCoroutine(Open());
        // Count amount of times it has run
        string greenLightPath = Application.persistentDataPath + "/greenlight";
        // The first run creates the counter file holding 0.
        if (!System.IO.File.Exists(greenLightPath))
        {
            System.IO.File.WriteAllText(greenLightPath, "0");
        }
        string text = System.IO.File.ReadAllText(greenLightPath);
        int amount_of_times_loaded;
        // Content that does not parse restarts the count at 0.
        if (!int.TryParse(text, out amount_of_times_loaded))
        {
            amount_of_times_loaded = 0;
        }
        // Stored counts 0, 3, 6 give remainder 0, so the flag is true on the first, fourth,
        // seventh run and so on.
        shouldDoPopup = ((amount_of_times_loaded % 3) == 0);

        // The incremented count is what the next run reads.
        System.IO.File.WriteAllText(greenLightPath, (amount_of_times_loaded + 1).ToString());

    }
    IEnumerator Open()
    {
        yield return StartCoroutine(OpenCurtains());

        // The main menu panel appears only once the curtains have finished opening.
        UISystem.instance.SetPanelsToShow(UISystem.Panel.MAIN_MENU);
    }
    #region Updates
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {

        }
    }
    IEnumerator OpenMainMenu()
    {
        UISystem.Panel previewPanel = UISystem.instance.panelStates;
        UISystem.instance.SetPanelsToShow(UISystem.Panel.NONE);

        yield return StartCoroutine(CloseCurtains());

        UISystem.instance.SetPanelsToShow(UISystem.Panel.MAIN_MENU);
    }
    #endregion Updates
    #region Public Methods
    IEnumerator OpenCurtains()
    {
        lCurtain.SetBool("Open", true);
        // The right curtain starts up to 0.137 s after the left, so the two rarely move together.
        yield return new WaitForSeconds(Random.Range(0.0f, 0.137f));
        rCurtain.SetBool("Open", true);
        // Callers that yield on this wait 1 s after opening, and 3 s after closing.
        yield return new WaitForSeconds(1.0f);
    }
    IEnumerator CloseCurtains()
    {
        lCurtain.SetBool("Open", false);
        yield return new WaitForSeconds(Random.Range(0.0f, 0.137f));
        rCurtain.SetBool("Open", false);
        yield return new WaitForSeconds(3.0f);
    }

    public static void LoadScene(string name)
    {
        _inst.StartCoroutine(_inst.SceneLoad(name));
    }

    IEnumerator SceneLoad(string name)
    {
        yield return StartCoroutine(CloseCurtains());
        // A single-mode load replaces loaded scenes; this object survives through
        // DontDestroyOnLoad.
        UnityEngine.SceneManagement.SceneManager.LoadScene(name);
        yield return StartCoroutine(OpenCurtains());
    }
    #endregion Public Methods
}
