// The agent action system's objective stack and its pre-made states.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AgentActionTests
{
    // Logs enter (+) and leave (-); ends through LateUpdate when done, through Update when failUpdate.
    class Probe : AgentActionSystem.State
    {
        readonly string n;
        readonly List<string> log;
        public bool done, failUpdate;
        public int updates;
        public Probe(string n, List<string> log) { this.n = n; this.log = log; }
        public override bool Update(Context c) { updates++; return !failUpdate; }
        public override bool LateUpdate(Context c) { return !done; }
        public override void OnEnter(Context c) { log.Add(n + "+"); }
        public override void OnLeave(Context c) { log.Add(n + "-"); }
    }

    class Waiter : AgentCoroutineState
    {
        public bool routineDone;
        protected override IEnumerator Coroutine(Context c)
        {
            yield return new WaitForSeconds(0.5f);
            routineDone = true;
        }
    }

    readonly List<string> log = new List<string>();
    string Log { get { return string.Join(" ", log); } }

    static AgentActionSystem Agent()
    {
        Support.Fresh();
        return new GameObject("agent").AddComponent<AgentActionSystem>();
    }

    static Animator Model(AgentActionSystem sys)
    {
        var model = new GameObject("model");
        model.transform.SetParent(sys.transform, false);
        return model.AddComponent<Animator>();
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame();
    }

    [Fact]
    public void AgentWalksThenTurnsThenPlaysItsAnimation()
    {
        var sys = Agent();
        var anim = Model(sys);
        sys.PushObjective(new Probe("idle", log));
        sys.PushObjective(new AgentStateSequence(
            new AgentMoveToState(new Vector3(4, 0, 0)),
            new AgentTurnToFaceState(new Vector3(4, 0, 5)),
            new AgentPlayAnimationState("Wave", "Wave", anim)));
        Frames(20);
        Assert.Equal("idle+ idle-", Log);
        Frames(100);
        Assert.Equal("idle+ idle- idle+", Log);
        Assert.True(Vector3.Distance(new Vector3(4, 0, 0), sys.transform.position) < 1e-3f);
        Assert.True(Vector3.Angle(Vector3.forward, sys.transform.forward) < 0.5f);
        Assert.False(anim.GetBool("Wave"));
    }

    [Fact]
    public void PushWaitsForLateUpdateAndPopsOnePerFrameReenteringTheRevealedState()
    {
        var sys = Agent();
        var a = new Probe("A", log);
        var b = new Probe("B", log);
        sys.PushObjective(a);
        sys.PushObjective(b);
        Assert.Empty(log);
        Engine.Frame();
        Assert.Equal("A+ A- B+", Log);
        Assert.Equal(0, a.updates + b.updates);
        // Both want out; B fails in Update, so it goes in this LateUpdate; A waits for the next frame.
        a.done = true;
        b.failUpdate = true;
        Engine.Frame();
        Assert.Equal("A+ A- B+ B- A+", Log);
        Engine.Frame();
        Assert.Equal("A+ A- B+ B- A+ A-", Log);
        Assert.Equal(1, a.updates);
    }

    [Fact]
    public void StoppingByTheBookNotifiesAndOtherwiseDropsSilently()
    {
        var sys = Agent();
        var a = new Probe("A", log);
        var b = new Probe("B", log);
        var c = new Probe("C", log);
        sys.PushObjective(a); sys.PushObjective(b); sys.PushObjective(c);
        Engine.Frame();
        log.Clear();
        sys.StopAllObjectives();
        Assert.Equal("C- B+ B- A+ A-", Log);
        Engine.Frame();
        Assert.Equal(0, a.updates + b.updates + c.updates);

        sys.PushObjective(a); sys.PushObjective(b); sys.PushObjective(c);
        Engine.Frame();
        log.Clear();
        sys.StopCurrentObjective();
        Assert.Equal("C- B+", Log);
        sys.StopCurrentObjective(false);
        Engine.Frame();
        Assert.Equal("C- B+", Log);
        Assert.Equal(1, a.updates);
        Assert.Equal(0, b.updates);
        sys.StopAllObjectives(false);
        Engine.Frame();
        Assert.Equal("C- B+", Log);
        Assert.Equal(1, a.updates);
    }

    [Fact]
    public void SequenceAdvancesOneStatePerLateUpdateThenEnds()
    {
        var sys = Agent();
        var s1 = new Probe("1", log) { done = true };
        var s2 = new Probe("2", log) { done = true };
        sys.PushObjective(new Probe("T", log));
        sys.PushObjective(new AgentStateSequence(s1, s2));
        Engine.Frame();
        Assert.Equal("T+ T- 1+", Log);
        Engine.Frame();
        Assert.Equal("T+ T- 1+ 1- 2+", Log);
        Assert.Equal(0, s2.updates);
        Engine.Frame();
        Assert.Equal("T+ T- 1+ 1- 2+ 2- T+", Log);
        Assert.Equal(1, s2.updates);
    }

    [Fact]
    public void BranchingRunsTheStateItsPredicatePicks()
    {
        var sys = Agent();
        var a1 = new Probe("a1", log);
        var b1 = new Probe("b1", log);
        sys.PushObjective(new AgentBranchingState(a1, b1, _ => true));
        Frames(2);
        Assert.Equal(1, a1.updates);
        Assert.Equal(0, b1.updates);
        sys.PushObjective(new AgentBranchingState(new Probe("a2", log), new Probe("b2", log), _ => false));
        Engine.Frame();
        Assert.Equal("a1+ a1- b2+", Log);
    }

    [Fact]
    public void CustomStateCallsItsHandlersWithTheirValues()
    {
        var sys = Agent();
        var seen = new List<string>();
        int updates = 0;
        sys.PushObjective(new AgentCustomState
        {
            onEnter = new Command { func = (c, v) => seen.Add("enter " + v + " " + (c.stateMachine == sys && c.navAgent == sys.GetComponent<NavMeshAgent>())), value = 7 },
            onUpdate = new CommandB { func = (c, v) => ++updates < (int)v, value = 3 },
            onLeave = new Command { func = (c, v) => seen.Add("leave " + updates) },
        });
        Frames(3);
        Assert.Equal(new[] { "enter 7 True" }, seen);
        Engine.Frame();
        Assert.Equal(new[] { "enter 7 True", "leave 3" }, seen);
    }

    [Fact]
    public void CoroutineStateEndsAfterItsRoutine()
    {
        var sys = Agent();
        var w = new Waiter();
        sys.PushObjective(new Probe("T", log));
        sys.PushObjective(w);
        int frames = 0;
        while (!w.routineDone && frames < 60)
        {
            Engine.Frame();
            frames++;
            if (!w.routineDone) Assert.Equal("T+ T-", Log);
        }
        Assert.InRange(frames, 15, 17);
        Frames(2);
        Assert.Equal("T+ T- T+", Log);

        // Left early, under a state pushed on top, its routine stops with it.
        var left = new Waiter();
        sys.PushObjective(left);
        Engine.Frame();
        sys.PushObjective(new Probe("U", log));
        Frames(30);
        Assert.False(left.routineDone);
    }

    [Fact]
    public void TurnStatesEndFacingTheTargetHeading()
    {
        var sys = Agent();
        var facing = new List<Vector3>();
        System.Func<AgentCustomState> snap = () => new AgentCustomState
        {
            onEnter = new Command { func = (c, v) => facing.Add(c.navAgent.transform.forward) },
            onLateUpdate = new CommandB { func = (c, v) => false },
        };
        sys.PushObjective(new AgentStateSequence(
            new AgentTurnToFaceState(new Vector3(10, 3, 0)), snap(),
            new AgentTurnToMatchRotation(Quaternion.Euler(30, 180, 0)), snap()));
        Frames(120);
        Assert.Equal(2, facing.Count);
        Assert.True(Vector3.Angle(Vector3.right, facing[0]) < 0.5f);
        Assert.True(Vector3.Angle(Vector3.back, facing[1]) < 0.5f);
    }

    [Fact]
    public void PlayAnimationEndsOnceItsTriggerIsConsumed()
    {
        var sys = Agent();
        var anim = Model(sys);
        anim.enabled = false;
        sys.PushObjective(new Probe("T", log));
        sys.PushObjective(new AgentPlayAnimationState("Bow", "Bow", anim));
        Frames(5);
        Assert.True(anim.GetBool("Bow"));
        Assert.Equal("T+ T-", Log);
        anim.enabled = true;
        Engine.Frame();
        Assert.Equal("T+ T-", Log);
        Engine.Frame();
        Assert.Equal("T+ T- T+", Log);
    }

    [Fact]
    public void MoveToEndsAtTheDestination()
    {
        var sys = Agent();
        var nav = sys.GetComponent<NavMeshAgent>();
        sys.PushObjective(new Probe("T", log));
        sys.PushObjective(new AgentMoveToState(new Vector3(6, 0, 0)));
        Frames(15);
        Assert.InRange(sys.transform.position.x, 0.5f, 5f);
        Assert.Equal("T+ T-", Log);
        Frames(60);
        Assert.Equal("T+ T- T+", Log);
        Assert.True(Vector3.Distance(new Vector3(6, 0, 0), sys.transform.position) < 1e-3f);
        Assert.False(nav.hasPath);
    }

    [Fact]
    public void EmptyStatePopsAtOnce()
    {
        var sys = Agent();
        var t = new Probe("T", log);
        sys.PushObjective(t);
        sys.PushObjective(new AgentEmptyState());
        Engine.Frame();
        Engine.Frame();
        Assert.Equal("T+ T- T+", Log);
        Assert.Equal(0, t.updates);
    }
}
