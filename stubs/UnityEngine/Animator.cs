// Stand-in for UnityEngine's Animator, plain: it records bools, floats, ints and triggers. The host
// may give it states (Host.State) with StateMachineBehaviours: the first is the default, a trigger
// named like a state (or Play) enters it on the animator's update after Update, calling OnStateExit
// on the old state's behaviours and OnStateEnter on the new one's.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string Name;
        public int fullPathHash { get { return Animator.StringToHash("Base Layer." + Name); } }
        public int shortNameHash { get { return Animator.StringToHash(Name); } }
        public bool IsName(string name) { return name == Name || name == "Base Layer." + Name; }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        internal class State
        {
            public string Name;
            public StateMachineBehaviour[] Behaviours;
        }

        internal List<State> _states = new List<State>();
        [NonSerialized] private readonly Dictionary<int, object> _values = new Dictionary<int, object>();
        [NonSerialized] private readonly HashSet<int> _triggers = new HashSet<int>();
        [NonSerialized] private State _current;
        [NonSerialized] private int? _play;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void SetBool(string name, bool value) { _values[StringToHash(name)] = value; }
        public bool GetBool(string name) { int h = StringToHash(name); return _triggers.Contains(h) || (_values.TryGetValue(h, out var v) && v is true); }
        public void SetFloat(string name, float value) { _values[StringToHash(name)] = value; }
        /// <summary>
        /// The damping arguments are ignored and the value is set at once, unlike Unity, which
        /// moves it toward the target over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) { return _values.TryGetValue(StringToHash(name), out var v) && v is float f ? f : 0f; }
        public void SetInteger(string name, int value) { _values[StringToHash(name)] = value; }
        public int GetInteger(string name) { return _values.TryGetValue(StringToHash(name), out var v) && v is int i ? i : 0; }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { _triggers.Add(id); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { _triggers.Remove(id); }
        public void Play(int stateNameHash) { _play = stateNameHash; }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            return _states.SelectMany(s => s.Behaviours).OfType<T>().ToArray();
        }

        /// <summary>
        /// The layer index is ignored, as this stub keeps a single layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { Name = _current?.Name };
        }

        internal override void EngineUpdate()
        {
            if (_states.Count == 0) return;
            var info = new AnimatorStateInfo();
            // A trigger named like a state enters that state directly, unlike Unity, where states
            // change only through the transitions set up in the controller.
            State next = null;
            if (_play is int p) next = _states.FirstOrDefault(s => (info = new AnimatorStateInfo { Name = s.Name }).fullPathHash == p || info.shortNameHash == p);
            else if (_current == null) next = _states[0];
            else next = _states.FirstOrDefault(s => s != _current && _triggers.Contains(StringToHash(s.Name)));
            _play = null;
            if (next == null) return;
            _triggers.Remove(StringToHash(next.Name));
            if (_current != null)
                foreach (var b in _current.Behaviours) b.OnStateExit(this, new AnimatorStateInfo { Name = _current.Name }, 0);
            _current = next;
            foreach (var b in next.Behaviours) b.OnStateEnter(this, new AnimatorStateInfo { Name = next.Name }, 0);
        }
    }
}
