using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#region Pre-Made States
//This state rotates to face a certain point, and ends when it is facing that point
public class AgentTurnToFaceState : AgentActionSystem.State
{
	/// <summary>
	/// When set, this transform's live position is used each frame and the fixed target is ignored.
	/// </summary>
	public Transform ttarget;
	public Vector3 target = Vector3.zero;

	public AgentTurnToFaceState(Vector3 target)
	{
		this.target = target;
	}

	public AgentTurnToFaceState(Transform target)
	{
		this.ttarget = target;
	}

	//Every frame we interpolate from the current rotation to the rotation we want
	//This is based on the angle delta because it's easier to tweak
	public override bool Update(Context context)
	{
		//Rotate to face thy target
		Transform transform = context.navAgent.transform;
		// Reading the transform every frame lets the state follow a moving target instead of a
		// position captured at construction.
		Vector3 rTarget = ttarget != null ? ttarget.position : target;
		// Flattening onto the ground plane keeps the agent upright; if the target sits directly
		// above or below, the vector is zero and LookRotation gets no usable direction.
		Vector3 projected = Vector3.ProjectOnPlane(rTarget - transform.position, Vector3.up);
		Quaternion lookRot = Quaternion.LookRotation(projected.normalized, Vector3.up);

		//The speed at which we rotate is 90 degrees plus the angle between the rotations.
		transform.rotation = Quaternion.RotateTowards(transform.rotation, lookRot, (90f + Quaternion.Angle(transform.rotation, lookRot)) * Time.deltaTime);

		//We end the current state if the angle between the rotations is less than the magic number (0.5f)
		return Quaternion.Angle(transform.rotation, lookRot) > 0.5f;
	}
	
}
//This state rotates to match a certain quaternion rotation, and ends when it matches the rotation
public class AgentTurnToMatchRotation : AgentActionSystem.State
{
	public Quaternion target; //If ttarget is null, then we use this instead
	public Transform ttarget; //If ttarget is not null then we use this

	public AgentTurnToMatchRotation(Quaternion target)
	{
		// Only the horizontal heading of the given rotation is kept, so a tilted rotation never
		// pitches the agent.
		this.target = Quaternion.LookRotation(Vector3.ProjectOnPlane(target * Vector3.forward, Vector3.up), Vector3.up); //Projects target rotation onto the horizontal plane
	}

	public AgentTurnToMatchRotation(Transform target)
	{
		this.ttarget = target;
	}

	//Every frame we interpolate from the current rotation to the rotation we want
	//This is based on the angle delta because it's easier to tweak
	public override bool Update(Context context)
	{
		//Rotate to face thy target
		Transform transform = context.navAgent.transform;
		// A transform target is read each frame and is not flattened, unlike the quaternion passed
		// to the other constructor.
		Quaternion rTarget = ttarget != null ? ttarget.rotation : target;

		//The speed at which we rotate is 180 degrees plus the normalised angle between the rotations, raised to the power of two, multiplied by 180 degrees.
		transform.rotation = Quaternion.RotateTowards(transform.rotation, rTarget, (180f + 180f * (Quaternion.Angle(transform.rotation, rTarget) / 180f) * (Quaternion.Angle(transform.rotation, rTarget) / 180f)) * Time.deltaTime);

		//We end the current state if the angle between the rotations is less than the magic number (0.5f)
		return Quaternion.Angle(transform.rotation, rTarget) > 0.5f;
	}
}
//This state plays an animation and ends once it's actually finished (ignores transitions involving blend trees)
public class AgentPlayAnimationState : AgentActionSystem.State
{
	private string trigger;
	private string animationName; //We need this to detect if we're no longer playing the animator
	private Animator animator;

	public AgentPlayAnimationState(string triggerName, string animationName, Animator animator)
	{
		this.trigger = triggerName;

		this.animator = animator;
		this.animationName = animationName;
	}

	public override bool Update(Context context)
	{
		// The state stays alive while the trigger is still unconsumed, while a transition runs, or
		// while the named state plays, so it cannot end on the frame the trigger is set.
		return animator.GetBool(trigger) || animator.IsInTransition(0) || animator.GetCurrentAnimatorStateInfo(0).IsName(animationName);
	}

	/// <summary>
	/// The trigger is set on entry and the animator consumes it on a later update.
	/// </summary>
	public override void OnEnter(Context context)
	{
		animator.SetTrigger(trigger);
	}
}

//A simple container for a function and a value.  We use this to avoid delegate closures, which have funny scoping issues in iterators and within for loops.
public class Command
{
	/// <summary>
	/// The value travels with the function and is handed back on each call, so no captured variable
	/// is needed.
	/// </summary>
	public System.Action<AgentActionSystem.State.Context, object> func = null;
	public object value = null;
}
public class CommandB
{
	/// <summary>
	/// Returns true to keep the state running and false to end it, matching the State update
	/// contract.
	/// </summary>
	public System.Func<AgentActionSystem.State.Context, object, bool> func = null;
	public object value = null;
}


//This state does whatever you want it to do!  We provide the methods for Update, FixedUpdate, LateUpdate, OnEnter, and OnLeave
//These methods use Command function objects, which allows the programmer to either specify the functions or switch them up dynamically
public class AgentCustomState : AgentActionSystem.State
{
	public CommandB onUpdate;
	public CommandB onFixedUpdate;
	public CommandB onLateUpdate;
	public Command onEnter;
	public Command onLeave;

	public AgentCustomState()
	{
	}

	public override bool Update(Context context)
	{
		// With no handler the state never ends by itself through this update.
		if (onUpdate != null)
		{
			return onUpdate.func(context, onUpdate.value);
		}
		return true;
	}

	public override bool FixedUpdate(Context context)
	{
		if (onFixedUpdate != null)
		{
			return onFixedUpdate.func(context, onFixedUpdate.value);
		}
		return true;
	}

	public override bool LateUpdate(Context context)
	{
		if (onLateUpdate != null)
		{
			return onLateUpdate.func(context, onLateUpdate.value);
		}
		return true;
	}

	public override void OnEnter(Context context)
	{
		if (onEnter != null)
		{
			onEnter.func(context, onEnter.value);
		}
	}

	public override void OnLeave(Context context)
	{
		if (onLeave != null)
		{
			onLeave.func(context, onLeave.value);
		}
	}

}

//This state plays back a single routine just fine!  Easy tiger.
//We override the Coroutine function, which is IEnumerator (i.e. yield states) in the base class, and it will start the coroutine when this state is entered, and close it on exit
public class AgentCoroutineState : AgentActionSystem.State
{
	/// <summary>
	/// Kept so that leaving the state early can stop the host coroutine and the inner routine it started.
	/// </summary>
	private Coroutine routine;
	private Coroutine innerRoutine;
	private bool finished = false;

	protected AgentCoroutineState() { }

	public override bool LateUpdate(Context context)
	{
		//The coroutine host is what is actually run, it is used to easily end the state once we have finished, regardless of the structure of the routine.
		return !finished;
	}

	/// <summary>
	/// Waits for the inner routine to finish before flagging completion, so LateUpdate ends the
	/// state only after the whole routine has run.
	/// </summary>
	private IEnumerator CoroutineHost(Context context)
	{
		yield return innerRoutine = context.stateMachine.StartCoroutine(Coroutine(context));
		finished = true;
	}

	protected virtual IEnumerator Coroutine(Context context)
	{
		yield return null;
	}

	public override void OnEnter(Context context)
	{
		finished = false;
		// The host is started rather than the inner routine so that completion is always detected
		// through the finished flag.
		routine = context.stateMachine.StartCoroutine_Auto(CoroutineHost(context));
	}

	public override void OnLeave(Context context)
	{
		// Marked finished before stopping, so a stale LateUpdate cannot keep the state alive.
		finished = true;
		context.stateMachine.StopCoroutine(routine);
		context.stateMachine.StopCoroutine(innerRoutine);
	}
}
#endregion
