/*
 * Drives one gallery customer: it walks in along a shared path with a weaving sideways offset,
 * then hands control to the agent's action system with an IdleState that keeps choosing between
 * walking to a random nearby point and going to look at a painting. Choosing a painting evaluates
 * it at once through the persona's script and shifts excitement; a buying verdict ends in a sale
 * that pays the player and removes the painting. Excitement also drains every frame, and once it
 * is below zero the idle state sends the customer to the exit, where the path is walked in reverse
 * and the object is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MoonSharp.Interpreter;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[AddComponentMenu("Scripts/Character/AI Customer Controller")]
[RequireComponent(typeof(CustomerSoundPlayer))]
[RequireComponent(typeof(AICustomerPersona))]
[RequireComponent(typeof(AgentActionSystem))]
public class AICustomerController : MonoBehaviour
{
    // AI CONTEXT
    private struct AIContext
    {
        public AICustomerController     aiController;
		public AICustomerPersona 		aiPersona;
        /// <summary>
        /// Bound in Enter to GetPainting and EvaluatePainting, so the nested states reach this
        /// customer's picking and judging logic through the context.
        /// </summary>
        public Func<Transform>          getLookableFunc;
        public Func<Transform, AICustomerPersona.EvaluationResult> 
                                        evaluatePaintingFunc;
    }

    /// <summary>
    /// Cached in Start; the nested states reach the sound player through the context's
    /// aiController.
    /// </summary>
    private AgentActionSystem           agentActionSystem;
    private AICustomerPersona           agentPersona;
    private CustomerSoundPlayer         agentSoundPlayer;

    /// <summary>
    /// Anchor passed to each speech bubble's PlaySequence in ObservePaintingState.
    /// </summary>
    [SerializeField] private Transform  speechBubbleTransform;

	// states
	private class IdleState : AgentActionSystem.State {
		private AIContext aiContext;
        /// <summary>
        /// Seconds left before the idle state acts, reset to 0.3–1 s in OnEnter; OnEnter runs again
        /// whenever a state pushed above this one pops, so the customer pauses between actions.
        /// </summary>
        private float wait;
		
		public IdleState(AIContext aiContext) {
			this.aiContext = aiContext;
		}

        public override bool Update(AgentActionSystem.State.Context context)
        {
            wait -= Time.deltaTime;
            return true;
        }

        public override bool LateUpdate(AgentActionSystem.State.Context context)
        {
            if (wait <= 0)
            {
                    // Integer Random.Range excludes its upper bound, so this yields 0 (walk to a
                    // random point) or 1 (look at a painting), each about half the time.
                    switch (Random.Range(0, 2))
                    {
                        case 0:
                            context.stateMachine.PushObjective(new AgentMoveToState(GetRandomPoint(aiContext)));
                            break;
                        case 1:
                            // Null means no eligible painting is left (GetPainting also docks 0.1
                            // excitement); the empty state then ends after one LateUpdate, which
                            // re-enters this state and restarts the wait.
                            Transform found = aiContext.getLookableFunc();
                            if (found != null)
                            {
                                context.stateMachine.PushObjective(new AICustomerController.LookAtState(found, aiContext));
                            }
                            else
                            {
                                context.stateMachine.PushObjective(new AgentEmptyState());
                            }
                            break;
                        default:
                            context.stateMachine.PushObjective(new AgentEmptyState());
                            break;
                    }
            }
            // Checked every LateUpdate regardless of the wait; if it fires in the same frame as
            // the choice above, both queued pushes run in order and GoHomeState ends on top.
            if (aiContext.aiPersona.excitement < 0)
            {
                context.stateMachine.PushObjective(new GoHomeState());
            }
            return true;
        }

        public override void OnEnter(AgentActionSystem.State.Context context)
        {
            wait = UnityEngine.Random.Range(0.3f, 1f);
        }

        /// <summary>
        /// Distance is the length of insideUnitCircle (0 to 1) times 1–5, so the point lies
        /// anywhere from 0 to 5 units away on the horizontal plane.
        /// </summary>
        private static Vector3 GetRandomPoint(AIContext context)
        {
            Vector2 rand = Random.insideUnitCircle;
            Vector3 dir = new Vector3(rand.x, 0, rand.y);
            return context.aiController.transform.position + dir * Random.Range(1f, 5f);
        }
    }

    /// <summary>
    /// Its coroutine runs Leave on the customer's own controller and waits for the walk out to
    /// finish; OnLeave then destroys the whole agent object.
    /// </summary>
    private class ExitState : AgentCoroutineState
    {
        public ExitState()
        {
        }

        protected override IEnumerator Coroutine(AgentActionSystem.State.Context context)
        {
            yield return context.stateMachine.GetComponent<AICustomerController>()
                .StartCoroutine(context.stateMachine.GetComponent<AICustomerController>().Leave());
        }

        public override void OnEnter(AgentActionSystem.State.Context context)
        {
            base.OnEnter(context);
        }
        public override void OnLeave(AgentActionSystem.State.Context context)
        {
            Destroy(context.navAgent.gameObject);
        }
    }

    /// <summary>
    /// Walks to the object tagged Exit by forwarding every callback to an inner move state, then
    /// swaps itself for ExitState; the tag lookup happens at construction, inside IdleState's
    /// LateUpdate.
    /// </summary>
    private class GoHomeState : AgentActionSystem.State {
        private AgentMoveToState    moveState;
        
        private bool                finished;

        public GoHomeState()
        {
            // find exit
            GameObject exit = GameObject.FindWithTag("Exit");
            moveState = new AgentMoveToState(exit.transform.position);
        }

        public override bool Update(Context context)
        {
            // finished latches: once any callback of the inner move state reports it is done, it
            // stays true.
            finished |= !moveState.Update(context);
            return true;
        }
        public override bool FixedUpdate(Context context)
        {
            finished |= !moveState.FixedUpdate(context);
            return true;
        }
        
        public override bool LateUpdate(Context context)
        {
            finished |= !moveState.LateUpdate(context);
            if (finished)
            {
                // The push is queued and returns false in the same call, so GoHomeState is popped
                // first and ExitState is then pushed onto whatever lay beneath it.
                context.stateMachine.PushObjective(new ExitState());
            }
            return !finished;
        }

        public override void OnEnter(Context context)
        {
            moveState.OnEnter(context);
        }
        public override void OnLeave(Context context)
        {
            moveState.OnLeave(context);
        }
    }
    
    private class WanderState : AgentActionSystem.State {
        private bool failed;

		public WanderState(AIContext context) {
		}
        
        public override bool Update(AgentActionSystem.State.Context context)
        {
            // Moves straight ahead at the agent's speed while yawing by angularSpeed degrees per
            // second, so on open floor the agent walks in a circle.
            context.navAgent.Move(context.navAgent.transform.forward * Time.deltaTime * context.navAgent.speed);
            context.navAgent.transform.rotation = Quaternion.AngleAxis(Time.deltaTime * context.navAgent.angularSpeed, Vector3.up) * context.navAgent.transform.rotation;
            return !failed;
        }

        public override bool FixedUpdate(AgentActionSystem.State.Context context)
        {
            return !failed;
        }

        public override bool LateUpdate(AgentActionSystem.State.Context context)
        {
            return !failed;
        }

        public override void OnEnter(AgentActionSystem.State.Context context)
        {
            
        }

        private static Vector3 GetRandomPoint(AIContext context)
        {
            Vector3 rand = Random.insideUnitCircle;
            return context.aiController.transform.position + rand * Random.Range(1f, 5f);
        }
    }

    /// <summary>
    /// Completes a purchase: built as a sequence with no child states, it does all its work in
    /// OnEnter and ends on its first LateUpdate.
    /// </summary>
    private class TakePaintingState : AgentStateSequence {
        private Transform   target;
        private Painting    painting;
        private AIContext   aiContext;

        public TakePaintingState(Transform target, AIContext aiContext) : base()
        {
            this.target = target;
            // The painting judged now is the one bought, if it is still on its spot then.
            painting = target.GetComponent<PaintingContainer>().painting;
            this.aiContext = aiContext;
        }
        
        public override bool LateUpdate(Context context)
        {
            return false; //end of state machine
        }

        public override void OnEnter(Context context)
        {
            // Sold to another customer, trashed or replaced meanwhile: nothing is bought.
            if (painting == null || target.GetComponent<PaintingContainer>().painting != painting) return;

            // DontRequireReceiver lets the broadcast reach objects under the InteractableRegister
            // that have no OnPaintingSold method without Unity logging an error.
            FindObjectOfType<InteractableRegister>().BroadcastMessage("OnPaintingSold", SendMessageOptions.DontRequireReceiver);

            Painting soldPainting = target.GetComponent<PaintingContainer>().TakePainting();

            // The notification shows name and price for 6 s, with the whole source texture as a
            // sprite pivoted at its centre.
            var notification = UISystem.instance.speechManager.CreateTimedNotification("Transaction", soldPainting.score.name + " has sold for:\n" + soldPainting.score.price + "€", 6f, 
				InformationInstance.NotificationType.Info, 
				Sprite.Create(soldPainting.source, new Rect(0, 0, soldPainting.source.width, soldPainting.source.height), Vector2.one*0.5f));

			notification.StartCoroutine(notification.PlaySequence(null));

			// margin is the sold price minus truePrice, e.g. 30 − 22 = 8.
			UnityEngine.Analytics.Analytics.CustomEvent("paintingSold", 	
				new System.Collections.Generic.Dictionary<string, object> {
				{ "price", soldPainting.score.price },
				{ "truePrice", soldPainting.score.truePrice },
				{ "margin", soldPainting.score.price - soldPainting.score.truePrice},
					{"customer", context.navAgent.gameObject.name}
			});

			// The player is credited the listed price before the painting object is destroyed.
			Player.inst.economy.AddTransaction (soldPainting.score.price, "Paintings", soldPainting.score.name);
            Destroy(soldPainting.gameObject);
            target = null;
        }
    }
    
    // Moves to a painting, faces it and observes it
    private class LookAtState : AgentStateSequence {
        private Transform           target;
        private Func<Transform, bool>
                                    evaluatePainting;

        /// <summary>
        /// The whole chain is built now: the ObservePaintingState constructor already evaluates the
        /// painting and changes excitement before the customer starts walking, and the vantage
        /// point and facing target are fixed at this moment.
        /// </summary>
        public LookAtState(Transform target, AIContext aiContext) : base(
            new AgentMoveToState(GetVantagePoint(target)),
            new AgentTurnToFaceState(target.position),
            new ObservePaintingState(target.GetComponent<PaintingContainer>(), aiContext)
            )
        {
            this.target = target;
        }

        private static Vector3 GetVantagePoint(Transform target)
        {
            // Stands in front of the painting along its forward axis, swung up to 18° either side
            // and 0.8–1.7 units out; e.g. angle 0 and distance 1.2 gives position + forward × 1.2.
            return target.position + 
            Quaternion.AngleAxis(Random.Range(-18f, 18f), Vector3.up) // random displacement around
            * target.forward * Random.Range(0.8f, 1.7f); // random distance from orbit
        }
    }
    
    // Observes a painting and reacts to it

    private class ObservePaintingState : AgentCoroutineState
    {
        AgentActionSystem.State internalState;
        Transform speechBubbleTransform;
        private AICustomerPersona.EvaluationResult
                evalResult;
        private Sprite authorImage;
        private Texture paintingTexture;

        private AIContext aiContext;

        public ObservePaintingState(PaintingContainer painting, AIContext aiContext)
        {
            this.speechBubbleTransform = aiContext.aiController.speechBubbleTransform;

            // Evaluated once, here, so the verdict and dialogue are settled when the look-at chain
            // is built.
            evalResult = aiContext.evaluatePaintingFunc(painting.transform);

            // The buy chain (animation, then TakePaintingState) is prepared either way but pushed
            // only in OnLeave when buying.
            internalState = new AgentStateSequence(
                new AgentPlayAnimationState("TakePainting", "TakePainting", aiContext.aiController.GetComponentInChildren<Animator>()),
                new TakePaintingState(painting.transform, aiContext));

            paintingTexture = painting.painting.source;

            authorImage = aiContext.aiPersona.authorImage;
            this.aiContext = aiContext;
        }
        
        protected override IEnumerator Coroutine(Context context)
        {
			// A refusal fires the Disgusted animation trigger and the negative sound; a purchase
			// only plays the positive sound.
			if (!evalResult.buying)
            {
				context.navAgent.GetComponentInChildren<Animator> ().SetTrigger ("Disgusted");
				aiContext.aiController.agentSoundPlayer.PlayNegativeSound();
            }
			else
				aiContext.aiController.agentSoundPlayer.PlayPositiveSound();

            Debug.Log(evalResult.dialogue);

            // Reading time grows with the text: 3 s plus 2.7 s per 14 characters, e.g. 70
            // characters gives 3 + 2.7 × 5 = 16.5 s.
            float timeForReading = 3 + 2.7f*evalResult.dialogue.Length / 14f;
            var speechBubble = UISystem.instance.speechManager.CreateTimedBubble( context.stateMachine.gameObject.name, 
                evalResult.dialogue, 
                timeForReading, 
                authorImage);

            speechBubble.SetPainting(paintingTexture);

            // The state's coroutine waits until the bubble's sequence finishes.
            yield return speechBubble.StartCoroutine(speechBubble.PlaySequence(speechBubbleTransform));
        }


        
        public override void OnLeave(AgentActionSystem.State.Context context)
        {
            if (evalResult.buying)
            {
                // The push is queued, so the buy chain lands on the stack only after the enclosing
                // LookAtState sequence has run out and been popped, i.e. after the bubble is done.
                context.stateMachine.PushObjective(internalState);
            }
        }
    }

    /// <summary>
    /// Instance IDs of Painting objects this customer has already been sent to; keyed by painting
    /// rather than container, so a painting moved elsewhere is still skipped.
    /// </summary>
    private List<int> 		paintingsLookedAt = new List<int>();
    
    /// <summary>
    /// Base excitement change per evaluation: 0.4 × 2 = 0.8 for a buy, 0.4 × 0.2 = 0.08 for a
    /// refusal.
    /// </summary>
    [SerializeField, TweakableField(TweakableField.Options.SHARED), HideInInspector]
    private float           excitementFromPainting = 0.4f;

    //FUNCTIONS

    void Start()
    {
        agentActionSystem = GetComponent<AgentActionSystem>();
        agentPersona = GetComponent<AICustomerPersona>();
        agentSoundPlayer = GetComponent<CustomerSoundPlayer>();

        // Components are cached first because the states pushed at the end of Enter read them
        // through this controller.
        StartCoroutine(Enter());
    }

    IEnumerator Enter()
    {
        Transform[] nodes = GameManager.inst.GetComponentInChildren<NavPath>().path.ToArray();

        GetComponentInChildren<Animator>().SetFloat("Speed", GetComponent<NavMeshAgent>().speed);

        // The action system stays off while the entrance sets the transform directly, node by node
        // along the shared NavPath.
        agentActionSystem.enabled = false;

        // Integer overload, so loops is 1, 2 or 3: the number of half-waves the outer sine
        // completes over the whole path.
        float loops = Random.Range(1, 4);
        float sinRange = Random.Range(0.1f, 0.8f);
        float initRotation = Random.Range(0.1f, 1.5f);

        float speed = GetComponent<NavMeshAgent>().speed;

        // Path length from the first node onward (the first iteration adds zero); it turns elapsed
        // time into a 0–1 fraction of the whole walk.
        float totDist = 0;
        Vector3 previous = nodes[0].position;
        foreach (var n in nodes)
        {
            totDist += Vector3.Distance(previous, n.position);
            previous = n.position;
        }

        float epoch = Time.time;
        Vector3 last = transform.position;
        foreach (var n in nodes)
        {
            float dist = Vector3.Distance(last, n.position);
            // Each segment takes dist / speed seconds: elapsed = (now − start) × speed / dist,
            // e.g. 6 units at speed 2 reach 1 after 3 s.
            float timeScale = speed / dist;
            float start = Time.time;
            float elapsed = 0;

            while (elapsed < 1)
            {
                float totElapsed = (Time.time-epoch)*speed/totDist;
            
                Vector3 linear = Vector3.Lerp(last,n.position, elapsed);

                Vector3 dir = n.position - last;

                // Sideways weave: an offset along the segment's horizontal perpendicular, a nested
                // sine of overall progress scaled to at most 0.13 units, so the random loops,
                // sinRange and initRotation give each customer a different gait.
                Vector3 target = linear + Vector3.Cross(dir.normalized, Vector3.up) * (Mathf.Sin(Mathf.Sin(Mathf.Sin(totElapsed*loops*Mathf.PI)*sinRange*Mathf.PI)*initRotation*Mathf.PI) * 0.13f);

                // Faces along the segment with its vertical part removed, keeping the customer
                // upright on slopes.
                transform.rotation = Quaternion.LookRotation((n.position - last - Vector3.Project(n.position - last, Vector3.up)).normalized, Vector3.up);
                transform.position = target;

                yield return null;
                elapsed = (Time.time - start) * timeScale;
            }

            last = n.position;
        }

        agentActionSystem.enabled = true;
        GetComponent<NavMeshAgent>().enabled = true;

        // The first objective; everything after the entrance is driven from IdleState through this
        // context.
        agentActionSystem.PushObjective(new IdleState(new AIContext
        {
            aiController = this,
            getLookableFunc = GetPainting, 
            evaluatePaintingFunc = EvaluatePainting, 
            aiPersona = agentPersona}));
    }

    /// <summary>
    /// Same weaving walk as Enter over the path reversed, started by ExitState; the navigation
    /// agent is disabled first so it no longer drives the transform.
    /// </summary>
    IEnumerator Leave()
    {        
        agentActionSystem.enabled = false;

		Transform[] nodes = GameManager.inst.GetComponentInChildren<NavPath>().path.Reverse().ToArray();


        GetComponent<NavMeshAgent>().enabled = false;

        //WalkAnim
        GetComponentInChildren<Animator>().SetFloat("Speed", GetComponent<NavMeshAgent>().speed);

        float loops = Random.Range(1, 4);
        float sinRange = Random.Range(0.1f, 0.8f);
        float initRotation = Random.Range(0.1f, 1.5f);

        float speed = GetComponent<NavMeshAgent>().speed;

        float totDist = 0;
        Vector3 previous = nodes[0].position;
        foreach (var n in nodes)
        {
            totDist += Vector3.Distance(previous, n.position);
            previous = n.position;
        }

        float epoch = Time.time;
        Vector3 last = transform.position;
        foreach (var n in nodes)
        {
            float dist = Vector3.Distance(last, n.position);
            float timeScale = speed / dist;
            float start = Time.time;
            float elapsed = 0;

            while (elapsed < 1)
            {
                float totElapsed = (Time.time - epoch) * speed / totDist;

                Vector3 linear = Vector3.Lerp(last, n.position, elapsed);

                Vector3 dir = n.position - last;

                Vector3 target = linear + Vector3.Cross(dir.normalized, Vector3.up) * (Mathf.Sin(Mathf.Sin(Mathf.Sin(totElapsed * loops * Mathf.PI) * sinRange * Mathf.PI) * initRotation * Mathf.PI) * 0.13f);

                transform.rotation = Quaternion.LookRotation((n.position - last - Vector3.Project(n.position - last, Vector3.up)).normalized, Vector3.up);
                transform.position = target;

                yield return null;
                elapsed = (Time.time - start) * timeScale;
            }

            last = n.position;
        }

        agentActionSystem.enabled = true;
        //agents destroyed by coroutine caller
    }

    /// <summary>
    /// Pushes excitement so far below zero that the 0.8 gain from a purchase cannot bring it back,
    /// so IdleState's next LateUpdate sends the customer home.
    /// </summary>
    private void OnDayOver()
    {
        agentPersona.excitement = -5000f;
    }

    /// <summary>
    /// At 0.03 per second a fresh customer (0.8–1.4) drops below zero after about 27–47 s if no
    /// painting raises it.
    /// </summary>
    void Update()
    {
        // Decrease excitement over time
        agentPersona.excitement -= Time.deltaTime*0.03f;
    }

    Transform GetPainting()
    {
        // Candidates: occupied containers not being viewed by the player whose painting this
        // customer has not yet been sent to.
        PaintingContainer[] list = FindObjectsOfType<PaintingContainer>()
            .Where(p => p.occupied && p.interactionState != PaintingContainer.InteractionState.PLAYER_VIEWING).Where(p=>!paintingsLookedAt.Contains(p.painting.GetInstanceID())).ToArray();

        if(list.Length > 0)
        {
            var randomElement = list[UnityEngine.Random.Range(0, list.Length)];
            // Recorded before the customer walks there, so the painting counts as seen even if the
            // trip is cut short.
            paintingsLookedAt.Add(randomElement.painting.GetInstanceID());
            return randomElement.transform;
        }
        // Finding nothing to look at costs 0.1 excitement per attempt, bringing the trip home
        // closer.
        agentPersona.excitement -= 0.1f;
        return null;
    }

    AICustomerPersona.EvaluationResult EvaluatePainting(Transform painting)
    {
        AICustomerPersona.EvaluationResult result = agentPersona.EvaluatePainting(painting.GetComponent<PaintingContainer>());
        // Called from ObservePaintingState's constructor, so excitement shifts when the look is
        // chosen, not when the customer arrives.
        agentPersona.excitement += excitementFromPainting * (result.buying ? 2 : 0.2f);
        return result;
    }

}
