using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//This class speaks for itself
[AddComponentMenu("")]
[RequireComponent(typeof(DayCycle), typeof(AIAgentStorage))]
public class AgentSpawner : MonoBehaviour {

	private DayCycle dayCycle;
	private AIAgentStorage storage;

	[SerializeField]
	private Transform agentSpawnLocation;
	
	private Transform agentContainer;

	[SerializeField]
	private Sprite taxIcon;

	//A queue of names of customer prefabs that is shuffled each time so they spawn in a different order
	private Queue<string> agentList;
	[SerializeField, TweakableField(TweakableField.Options.DEFAULT)]
	private float minSpawnInterval = 15.0f;
	[TweakableField(TweakableField.Options.DEFAULT), SerializeField]
	private float maxSpawnInterval = 35.0f;

	[TweakableField(TweakableField.Options.DEFAULT), SerializeField]
	private int customerCapacity = 6;

	private Coroutine spawnRoutine;

	//Reset the agent list, since we discover what customer agents exist
	private void ResetList()
	{
		// Shuffled by sorting on random keys; only prefabs whose names start with "Customer",
		// ignoring case, are included.
		agentList = new Queue<string>(storage.ListMatchingAgents(x => x.StartsWith("Customer", System.StringComparison.InvariantCultureIgnoreCase)).OrderBy(x => UnityEngine.Random.Range(0f, 1f)));
	}
	void Start() {
		storage = GetComponent<AIAgentStorage>();
		dayCycle = GetComponent<DayCycle>();
		//These functions are called at the respective times
		dayCycle.AddScheduledDailyEvent(AlertTaxManSpawning, new System.TimeSpan(19, 0, 0));
		dayCycle.AddScheduledDailyEvent(SpawnTaxMan, new System.TimeSpan(21, 0, 0));
		dayCycle.AddScheduledDailyEvent(DayBegin, new System.TimeSpan(9, 0, 0));
		dayCycle.AddScheduledDailyEvent(DayEnd, new System.TimeSpan(19, 0, 0));

		//Container for agents
		agentContainer = new GameObject("Agent Container").transform;
		agentContainer.localPosition = Vector3.zero;
		agentContainer.localRotation = Quaternion.identity;
	}

	//Any logic implementations lie below this line
	#region Logic
	void Update() {

	}

	//Create a warning a bit before tax man spawn
	void AlertTaxManSpawning(DayCycleEvent.Context context)
	{
		var notification = UISystem.instance.speechManager.CreateTimedNotification("Economy", "Bills inbound!", 5f, InformationInstance.NotificationType.Warning, taxIcon);
		notification.StartCoroutine(notification.PlaySequence());
	}

	//Just force them to flush
	void SpawnTaxMan(DayCycleEvent.Context context)
	{
		// Totals all budget items before flushing, so the notice shows the day's balance that
		// FlushBalance then applies.
		int sum  = Player.inst.economy.PlayerBudget.budgetItems.Sum(x => x.Value.Sum(j => j.amount));
		Player.inst.economy.FlushBalance();
		Player.inst.economy.AddDailyExpenses();
		var notification = UISystem.instance.speechManager.CreateTimedNotification("Economy", "Bills paid.\nBalance was: " + sum + "€\nMoney left: "+ Player.inst.economy.money + "€", 8f, InformationInstance.NotificationType.Info, taxIcon);
		notification.StartCoroutine(notification.PlaySequence());

		// A negative balance costs one chance and losing the last one ends the game; a solvent
		// evening restores chances to startChances.
		if (Player.inst.economy.money < 0)
		{
			Player.inst.chances--;

			if (Player.inst.chances > 0)
			{
				var notification2 = UISystem.instance.speechManager.CreateTimedNotification("Economy", "Couldn't afford rent!\nChances left: " + Player.inst.chances , 8f, InformationInstance.NotificationType.Critical, taxIcon);
				notification2.StartCoroutine(notification2.PlaySequence());
			}
			else
			{
				GameManager.inst.Lose();
			}
		}
		else
		{
			Player.inst.chances = Player.inst.startChances;

		}
	}
	//Start spawning agents
	void DayBegin(DayCycleEvent.Context context)
	{
		Debug.Log("DAY begins!");

		// The previous routine is not stopped here, so calling DayBegin twice without DayEnd would
		// run two spawners.
		spawnRoutine = StartCoroutine(CustomerSpawner());
	}

	//Stop spawning agents, since the store is closed, and get rid of the ones remaining
	void DayEnd(DayCycleEvent.Context context)
	{
		Debug.Log("DAY ends!");

		if (spawnRoutine != null)
		{
			StopCoroutine(spawnRoutine);
			spawnRoutine = null;
		}
		// Every agent under the container gets OnDayOver; receivers are optional.
		agentContainer.BroadcastMessage("OnDayOver", SendMessageOptions.DontRequireReceiver);
	}

	IEnumerator CustomerSpawner()
	{
		// Waits one frame before building the list.
		yield return null;
		ResetList();
		while (true)
		{
			//Reset list if it's really empty
			if (agentList.Count < 4) {
				ResetList();
			}
			//As long as the store isn't full and we actually have an agent to spawn
			if (agentList.Count > 0 && agentContainer.childCount < customerCapacity)
			{
				//Instantiate agent and put it in the right position (spawn position)
				string agentString = agentList.Dequeue();
				GameObject agent = storage.InstantiateAgent(agentString);
				agent.transform.parent = agentContainer;
				agent.transform.position = agentSpawnLocation.position;
				agent.transform.rotation = agentSpawnLocation.rotation;
			}

			yield return new WaitForSeconds(Random.Range(minSpawnInterval, maxSpawnInterval));
		}
	}
	#endregion

	//This just makes sure the agent spawn location is set
	private void Reset()
	{
		if (agentSpawnLocation == null)
		{
			agentSpawnLocation = new GameObject("Agent Spawn Location").transform;
			agentSpawnLocation.transform.parent = transform;
			agentSpawnLocation.transform.localPosition = Vector3.zero;
			agentSpawnLocation.transform.localRotation = Quaternion.identity;
		}
	}
}
