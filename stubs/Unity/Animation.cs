// Stand-in for UnityEngine.Animator (parameters only: no controller, so no state plays) and the legacy Animation.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        // No controller: no named state is ever playing.
        public bool IsName(string name) { return false; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;

        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetTrigger(string name) { triggers.Add(name); }

        // A trigger reads as true while it is set and not yet consumed.
        public bool GetBool(string name)
        {
            return triggers.Contains(name) || (bools.TryGetValue(name, out bool v) && v);
        }

        public bool IsInTransition(int layerIndex) { return false; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

        // The state machine consumes set triggers at the end of the frame.
        protected internal override void OnEngineTick()
        {
            triggers.Clear();
        }
    }

    // Legacy animation component: the game only references it as a field type.
    public class Animation : Behaviour { }
}
