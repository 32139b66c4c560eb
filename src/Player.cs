/*
 * Holds the player's remaining chances, exposes the sibling PlayerEconomy and publishes itself
 * through the static inst in Start.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Player")]
[RequireComponent(typeof(PlayerEconomy))]
public class Player : MonoBehaviour {
	public int chances = 3;

	public static Player inst { get; private set; }
	public PlayerEconomy economy { get; private set; }

	public int startChances { get; private set; }

	/// <summary>
	/// Starts at 1 and rises by one per painting sold.
	/// </summary>
	public int fame { get { return economy.paintingsSold + 1; } }

	void Start () {
		inst = this;

		economy = GetComponent<PlayerEconomy>();
		startChances = chances;
	}

	// Update is called once per frame
	void Update () {
	}
}
