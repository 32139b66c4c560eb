/*
 * Keeps one scene-persistent UI root that shows or hides seven panels by bit flags, where flag bit
 * i selects the i-th GameObject in the panel array. Start fills the array, activates every panel
 * so the Initialize broadcast reaches them, then hides them all. After that, SetPanelsToShow is
 * the single switch, and GetPanel and GetPanels look panels up by the same flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISystem : MonoBehaviour {

	public enum Panel {
		NONE                            = 0,
		EASEL							= 1,
		PAINTING_INSPECTOR				= 2,
		ECONOMY_OVERVIEW				= 4,
		MAIN_MENU						= 8,
		GAME_MENU						= 16,
		WIN_PANEL						= 32,
		LOSE_PANEL						= 64,
		END,
	}
	
	private static UISystem _inst;
	public static UISystem instance {
		get { return _inst; }
	}

	/// <summary>
	/// Counts halvings from the highest flag down to one: 64 halves six times, giving 7, one per
	/// panel.
	/// </summary>
	public static int N_PANELS {
		get {
			int result = (int)Panel.LOSE_PANEL;
			int count = 1;
			while (result > 1) {
				result /= 2;
				count++;
			}
			return count;
		}
	}

	[SerializeField]
	private GameObject easel;
	[SerializeField]
	private GameObject paintingInspector;
	[SerializeField]
	private GameObject economyOverviewUI;
	[SerializeField]
	private GameObject mainMenu;
	[SerializeField]
	private GameObject gameMenu;
	[SerializeField]
	private GameObject winPanel;
	[SerializeField]
	private GameObject losePanel;
	public SpeechBubbleManager speechManager;

	public Panel panelStates { get; private set; }
	private GameObject[] panelArr;

	// Whether the UI is popptup or not
	public bool locked = false;

	// Use this for initialization
	void Start () {
		// Singleton logic
		_inst = this;

		DontDestroyOnLoad(gameObject);

		panelArr = new GameObject[] {easel, paintingInspector, economyOverviewUI, mainMenu, gameMenu, winPanel, losePanel };
		foreach (GameObject panel in panelArr) {
			panel.SetActive(true);
		}

		BroadcastMessage("Initialize");
		this.SetPanelsToShow(Panel.NONE);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Sets the panels to show. OR operation between the panels
	/// </summary>
	/// <param name="panels">Panels to open overall.</param>
	public void SetPanelsToShow(Panel panels) {

		// Only flags that were not already shown get OnOpen; going from EASEL|GAME_MENU (17) to
		// EASEL|MAIN_MENU (9) gives 9 & ~17 = 8, so only the main menu is told.
		Panel newPanels = panels & ~(panelStates);

		this.panelStates = panels;

		for (int i = 0; i < panelArr.Length; i++) {
			int panelFlag = (1 << i);
			panelArr[i].SetActive((panels & (Panel)panelFlag) == (Panel)panelFlag);

			if ((newPanels & (Panel)panelFlag) == (Panel)panelFlag) {
				panelArr[i].SendMessage("OnOpen", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Returns the first matching panel in flag order, so with several flags the lowest bit wins;
	/// returns null if none match or, with onlyActive, none of the matches is active.
	/// </summary>
	public GameObject GetPanel(Panel panel, bool onlyActive = true) {
		for (int i = 0; i < panelArr.Length; i++) {
			int panelFlag = (1 << i);

			if ((panel & (Panel)panelFlag) == (Panel)panelFlag) {
				if (panelArr[i].activeSelf || !onlyActive)
					return panelArr[i];
			}
		}

		return null;
	}

	public GameObject[] GetPanels(Panel panel, bool onlyActive = true) {
		List<GameObject> list = new List<GameObject>();

		for (int i = 0; i < panelArr.Length; i++) {
			int panelFlag = (1 << i);

			if ((panel & (Panel)panelFlag) == (Panel)panelFlag) {
				if (panelArr[i].activeSelf || !onlyActive)
					list.Add(panelArr[i]);
			}
		}

		return list.ToArray();
	}
}
