// Stands in for the Unity engine's Animator: parameters and a small state table handed over by the host.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorState> states = new List<AnimatorState>();
    }

    public class AnimatorState
    {
        public string name;
        public float length;
        public string next;
        public List<AnimEvent> events = new List<AnimEvent>();
        public List<AnimTransition> transitions = new List<AnimTransition>();
    }

    public class AnimEvent { public float time; public string function; }
    public class AnimTransition { public string[] conditions; public string to; }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return name == state || name == "Base Layer." + state; }
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController controller;
        public float speed = 1;
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        readonly HashSet<string> triggers = new HashSet<string>();
        AnimatorState state;
        float time;
        int version;

        public RuntimeAnimatorController runtimeAnimatorController { get { return controller; } set { controller = value; state = null; } }
        AnimatorState Current
        {
            get
            {
                // The controller's first listed state acts as the start state, whereas Unity
                // enters the default state set on the layer.
                if (state == null && controller != null && controller.states.Count > 0) { state = controller.states[0]; time = 0; }
                return state;
            }
        }

        float Get(string name) { return values.TryGetValue(name, out var v) ? v : 0; }
        public void SetFloat(string name, float value) { values[name] = value; }
        public float GetFloat(string name) { return Get(name); }
        public void SetBool(string name, bool value) { values[name] = value ? 1 : 0; }
        public bool GetBool(string name) { return Get(name) != 0; }
        public void SetInteger(string name, int value) { values[name] = value; }
        public void SetTrigger(string name) { triggers.Add(name); }

        public void Play(string stateName)
        {
            // An unknown state name is silently ignored here; Unity logs a warning and keeps the
            // current state.
            var s = controller?.states.Find(x => x.name == stateName);
            if (s == null) return;
            state = s;
            time = 0;
            version++;
        }
        /// <summary>
        /// layerIndex is ignored because this stub has a single layer, whereas Unity reports the
        /// state of the given layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = Current?.name ?? "Idle" }; }

        // Unity resets the state and parameters of an animator that gets disabled.
        void OnDisable() { state = null; values.Clear(); triggers.Clear(); }

        internal void Step(float dt)
        {
            var s = Current;
            if (s == null) return;
            var tr = s.transitions.FirstOrDefault(t => t.conditions.All(c => triggers.Contains(c) || Get(c) != 0));
            if (tr != null)
            {
                foreach (var c in tr.conditions) triggers.Remove(c);
                Play(tr.to);
                s = state;
            }
            float from = time, to = from + dt * speed;
            if (to <= from || from >= s.length && s.next == null) return;
            int v = version;
            bool end = to >= s.length;
            time = end ? s.length : to;
            foreach (var e in s.events.OrderBy(x => x.time).ToList())
                if (e.time >= from && (e.time < to || end && e.time <= s.length))
                {
                    gameObject.SendMessage(e.function);
                    if (v != version || !isActiveAndEnabled) return;
                }
            if (end && s.next != null) Play(s.next);
        }
    }
}
