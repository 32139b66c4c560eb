using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Scripts/Character/Main Character Controller")]
[RequireComponent(typeof(AgentActionSystem))]
public class MainCharacterController : MonoBehaviour
{
	private AgentActionSystem agentActionSystem;
	private AgentControlledMoveState movementController;

	void Start()
	{
		agentActionSystem = GetComponent<AgentActionSystem>();
		// The move state becomes the base objective; interaction sequences are pushed on top of it
		// and pop back to it.
		movementController = new AgentControlledMoveState();
		agentActionSystem.PushObjective(movementController);
	}

	void Update()
	{
	}


	#region Agent Controlled State
	//This state lets you control the agent, which in this case is the worker
	private class AgentControlledMoveState : AgentActionSystem.State
	{
		Vector3 target; //The target the agent has to move towards;  Should have an associated action at that point in order to do anything
		Transform interactable = null;
		/// <summary>
		/// SetDestination is called only after a new target is set, not every frame.
		/// </summary>
		bool targetDirty = false; //We don't need to update the destination if it hasn't changed

		AgentInteractable currentlySelected = null;

		bool frozen = true; //If frozen, the agent is unable to make further input commands

		public AgentControlledMoveState()
		{
			// Input stays blocked until ten minutes of game time have passed on the DayCycle
			// clock.
			DayCycle.instance.AddDelayedEvent(DelayedEnable, new System.TimeSpan(0, 10, 0)); //Unfreeze after 10 minutes
		}

		//Unfreeze, this is used in the delayed event above
		private void DelayedEnable(DayCycleEvent.Context context)
		{
			frozen = false;
		}

		//Set the target to a point, and the currently selected interactable to null
		public void SetTarget(Vector3 target)
		{
			this.target = target;
			this.targetDirty = true;
			interactable = null;
		}

		//Set the target to a transform, and if there's an AgentInteractable on the transform, set the interactable to that, otherwise set it to null
		public void SetTarget(Transform target)
		{
			// Walks to the interactable's interaction point when one exists, otherwise to the
			// object's own position.
			AgentInteractable agentInteractable = target.GetComponent<AgentInteractable>();
			if (agentInteractable != null)
			{
				this.target = agentInteractable.interactionPoint;
			}
			else
			{
				this.target = target.position;
			}
			this.targetDirty = true;
			interactable = target;
		}

		//We check for input and path towards the target.
		public override bool Update(Context context)
		{
			if (frozen)
			{
				// True keeps this state running while input is blocked.
				return true;
			}
			UpdateInput();   //We update input every frame                         
			if (targetDirty) //If the target is dirty, then we update the NavMeshAgent with the new destination
			{
				context.navAgent.SetDestination(target);
				targetDirty = false;
			}
			//Kinda weird to read, but this just refers to if we're done pathing
			if (!context.navAgent.pathPending && !(context.navAgent.remainingDistance > context.navAgent.stoppingDistance) && !context.navAgent.hasPath)
			{
				//If difference in velocity is zero and the distance from the agent to the target is significantly small enough that the agent could not possibly see it
				if (context.navAgent.velocity.sqrMagnitude == 0f && Vector3.Distance(target, context.navAgent.transform.position) < 0.1f)
				{
					//We snap the agent onto the target
					context.navAgent.transform.position = target;

					//If the target was set to an interactable, we push a custom state that rotates the agent to be facing the interactable, and lets it interact
					if (interactable != null)
					{
						// The highlight is cleared before interacting so the object is not left
						// selected during its actions.
						if (currentlySelected != null)
						{
							currentlySelected.OnSelectEnd();
							currentlySelected = null;
						}

						//This is queued in a stack, one pop is for the turn to face, one is for the interaction
						context.stateMachine.PushObjective(new AgentStateSequence(new AgentActionSystem.State[] { new AgentTurnToMatchRotation(interactable.GetComponent<AgentInteractable>().GetInteractionRotation(context.navAgent.transform)), new AgentInteractionState(interactable) }));
						// Cleared so arrival does not push the same interaction again on the next
						// frame.
						interactable = null; //We don't need to keep track of the interactable now that it's interacting
					}
				}
			}
			return true;
		}

		private void UpdateInput()
		{
			RaycastHit hit;
			//Raycast from the camera towards the mouse position, on the walkable and interactable layers, for infinity units.
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, LayerMask.GetMask(new string[] { "Walkable", "Interactable" })))
			{
				//Same as above, get the AgentInteractable of whatever we hit, if we can
				AgentInteractable agentInteractable = hit.transform.GetComponentInParent<AgentInteractable>();
				if (agentInteractable != null)
				{
					//If the agent interactable is not null and the currently selected interactable is not the same as the one we hit
					if (agentInteractable != currentlySelected && agentInteractable.IsInteractable())
					{
						//Calls OnSelectEnd (which de-highlights) and OnSelectBegin (which highlights) and sets the currentlySelected to the interactable
						if (currentlySelected != null)
						{
							currentlySelected.OnSelectEnd();
						}
						agentInteractable.OnSelectBegin();
						currentlySelected = agentInteractable;
					}
				}
				else if (currentlySelected != null)  // Otherwise the currentlyselected is null, then call selection end and set it to null
				{
					currentlySelected.OnSelectEnd();
					currentlySelected = null;
				}

				//If we pressed left click, then either select a walkable ground point to walk to, or set an interactable as the target to walk to.
				if (Input.GetMouseButtonDown(0))
				{
					// On the Interactable layer agentInteractable is assumed non-null; an object
					// without the component in its parents would throw here.
					if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Interactable")) //If it's an interactable, check if we can interact, and then go towards it
					{
						if (agentInteractable.IsInteractable())
						{
							SetTarget(agentInteractable.transform);
						}
					}
					else
					{
						SetTarget(hit.point); //Otherwise set the target to wherever we clicked.
					}
				}
			}
			else if (currentlySelected != null) //if no interactable or walkable layers were hit, unselect anything that was previously selected
			{
				currentlySelected.OnSelectEnd();
				currentlySelected = null;
			}
		}

		public override void OnEnter(Context context)
		{
			targetDirty = false;
		}

		//Reset our path when we leave the state
		public override void OnLeave(Context context)
		{
			// Clears any leftover destination so the agent stops while a pushed state runs.
			context.navAgent.ResetPath();
		}
	}
	#endregion

	//This is the action queue, wherein each state in the queue is done in a queue (unsurprisingly).
	//You can add more actions to it, which is kinda nice
	public class AgentActionQueue : AgentStateSequence
	{
		/// <summary>
		/// Starts empty; the interacted object fills it through QueueAction during OnAgentInteract.
		/// </summary>
		public AgentActionQueue() : base(new AgentActionSystem.State[] { })
		{
		}

		public void QueueAction(AgentActionSystem.State action)
		{
			stateList.Enqueue(action);
		}
	}

	//The AgentInteractionState pauses the pathing, enables the nav obstacle so the other agents don't try pathing over this one, and calls OnAgentInteract of the interactable type.
	//This lets the AgentActionQueue give its own states to be executed, before continuing on its way (once the action queue is cleared the state will move go onwards)
	//This state lasts an extra five frames.
	private class AgentInteractionState : AgentActionSystem.State
	{
		private Transform interactable;
		private bool finished = false;
		private int tick = 0;
		AgentActionQueue actionQueue = new AgentActionQueue();

		public AgentInteractionState(Transform interactable)
		{
			this.interactable = interactable;
		}

		public override bool Update(Context context)
		{
			// Once the queue reports done, the flag stays set even if later calls return true.
			finished |= !actionQueue.Update(context);
			return true;
		}

		public override bool FixedUpdate(Context context)
		{
			finished |= !actionQueue.FixedUpdate(context);
			return true;
		}

		public override bool LateUpdate(Context context)
		{
			finished |= !actionQueue.LateUpdate(context);
			if (finished)
			{
				// The obstacle is disabled as soon as the queue finishes, then five more
				// LateUpdates pass before the state ends, giving the carve time to clear before
				// the agent is enabled again.
				NavMeshObstacle navMeshObstacle = context.stateMachine.GetComponent<NavMeshObstacle>();
				navMeshObstacle.enabled = false;
				if (tick < 5)
				{
					tick++;
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		public override void OnEnter(Context context)
		{
			tick = 0;
			NavMeshObstacle navMeshObstacle = context.stateMachine.GetComponent<NavMeshObstacle>();
			// The agent is disabled while standing, because an enabled NavMeshAgent and
			// NavMeshObstacle on one object conflict; the obstacle makes others path around it.
			navMeshObstacle.enabled = true;
			context.navAgent.enabled = false;                                                    
			// The interactable fills the action queue here, so the queue's OnEnter must run after
			// this call.
			interactable.SendMessage("OnAgentInteract", new AgentInteractionContext() { agent = context.navAgent.transform, actionQueue = actionQueue });
			actionQueue.OnEnter(context);
		}

		public override void OnLeave(Context context)
		{
			actionQueue.OnLeave(context);
			// Re-enabling the agent here resumes pathing for the move state underneath.
			context.navAgent.enabled = true;
		}
	}
}
