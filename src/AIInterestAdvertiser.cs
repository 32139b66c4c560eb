using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An AI Interest Advertiser. Generates its attractivity based on its current Game object
/// </summary>
public class AIInterestAdvertiser
{
	public AIInterestNeeds needs;
	public Transform source;
}

/// <summary>
/// An AI Interest Customer. Implements interest to objects that it has visibility on
/// </summary>
public class AIInterestCustomer
{
	public float[] needs;
	public List<Transform>[] sources;

	public Transform source;

	public AIInterestCustomer ()
	{
		// One need slot and one source list per need, all starting at zero or empty.
		needs = new float[(int)AIInterestNeeds.NUM_NEEDS];
		sources = new List<Transform>[(int)AIInterestNeeds.NUM_NEEDS];
		for (int i = 0; i < (int)AIInterestNeeds.NUM_NEEDS; i++) {
			needs [i] = 0;
			sources [i] = new List<Transform> ();
		}
	}

	/// <summary>
	/// Computes interest based on the known interest sources
	/// </summary>
	public void TickInterest()
	{
		// Needs only increase: each tick adds the distance from this customer to every source.
		for (int i = 0; i < (int)AIInterestNeeds.NUM_NEEDS; i++) {
			foreach (var elem in sources[i])
				needs [i] += Vector3.Distance (elem.position, source.position);
		}
	}
}

/// <summary>
/// AI interest manager. 
/// Manages interest information in a customer-to-advertiser manner
/// </summary>
[AddComponentMenu("")]
public class AIInterestManager : MonoBehaviour
{
	private static AIInterestManager _inst;

	private List<AIInterestAdvertiser>	advertisers;
	private List<AIInterestCustomer>	customers;

	public static AIInterestManager inst
	{
		get {
			// Created on first access, so the first caller gets a new GameObject holding the
			// manager.
			if (_inst == null) 
			{
				GameObject o = new GameObject("AI Interest Manager");
				_inst = o.AddComponent<AIInterestManager> ();
			} 
			return _inst;
		}
	}

	public AIInterestManager()
	{
		advertisers = new List<AIInterestAdvertiser> ();
		customers = new List<AIInterestCustomer> ();
	}

	public void RegisterAdvertiser(AIInterestAdvertiser advertiser)
	{
		advertisers.Add (advertiser);
	}

	public void RegisterCustomer(AIInterestCustomer customer)
	{
		customers.Add (customer);
	}

	void Update()
	{
		for (int i = 0; i < (int)AIInterestNeeds.NUM_NEEDS; i++) {
			// Selects advertisers whose needs mask is bit i alone or zero.
			foreach (var e in advertisers.FindAll(x => ((int)x.needs & (1 << i)) == (int)x.needs)) {
				
			}
		}
	}
}
