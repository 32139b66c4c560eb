using UnityEngine;

public class WinUI : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	// Send to Exit button from UI
	private void OnExitButtonPressed() {
		// Quits the built player. The editor ignores Application.Quit.
		Application.Quit();
	}
}
