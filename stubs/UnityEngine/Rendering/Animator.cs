// Stand-in for the Unity engine (UnityEngine): Animator with parameters, and clips described in prefab descriptions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // A clip of a prefab description: the trigger that starts it (empty: the clip plays whenever
    // its state is entered, e.g. the entry state), the state it plays in, its length in game
    // seconds, the animation-event methods sent (SendMessage) when it ends, the state entered
    // then (empty: "Idle"), and the children it keys.
    [Serializable]
    public class AnimatorClip
    {
        public string trigger;
        public string state;
        public float length;
        public string[] events;
        public string next;
        public AnimatorKey[] keys;
    }

    // A child (path from the animator's object) held at a local position while its clip's state lasts;
    // in a state that does not key it, it is back at its own position (Unity's "write defaults").
    [Serializable]
    public class AnimatorKey
    {
        public string path;
        public Vector3 position;
    }

    // A StateMachineBehaviour of a prefab description: its type name, and the states it is on
    // (empty: every state). Each Animator gets its own instances.
    [Serializable]
    public class AnimatorStateBehaviour
    {
        public string type;
        public string[] states;
    }

    public struct AnimatorStateInfo
    {
        private readonly string _name;

        internal AnimatorStateInfo(string name, float length, float normalizedTime)
        {
            _name = name;
            this.length = length;
            this.normalizedTime = normalizedTime;
        }

        public float length { get; }
        public float normalizedTime { get; }

        public bool IsName(string name)
        {
            return name == _name || name == "Base Layer." + _name;
        }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    // Parameters are kept. The first trigger-less clip plays on the first frame (else the state is
    // "Idle"). A trigger stays set (GetBool sees it) until the animator's update after the scripts'
    // Update, which enters the state of a described clip with that trigger; after its length the
    // clip's events are sent and its next state is entered.
    public class Animator : Behaviour
    {
        public const string DefaultState = "Idle";

        public List<AnimatorClip> clips;
        public List<AnimatorStateBehaviour> behaviours;

        [NonSerialized] private Dictionary<string, bool> _bools;
        [NonSerialized] private Dictionary<string, int> _ints;
        [NonSerialized] private HashSet<string> _triggers;
        [NonSerialized] private List<KeyValuePair<AnimatorStateBehaviour, StateMachineBehaviour>> _behaviours;
        [NonSerialized] private string _state;
        [NonSerialized] private AnimatorClip _playing;
        [NonSerialized] private float _time;
        [NonSerialized] private bool _started;
        [NonSerialized] private bool _subscribed;
        [NonSerialized] private Dictionary<Transform, Vector3> _defaults;

        private Dictionary<string, bool> Bools => _bools ?? (_bools = new Dictionary<string, bool>());
        private Dictionary<string, int> Ints => _ints ?? (_ints = new Dictionary<string, int>());
        private HashSet<string> Triggers => _triggers ?? (_triggers = new HashSet<string>());

        public void SetTrigger(string name)
        {
            Subscribe();
            Triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            Triggers.Remove(name);
        }

        public void SetBool(string name, bool value)
        {
            Subscribe();
            Bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool v;
            return Bools.TryGetValue(name, out v) && v || Triggers.Contains(name);
        }

        public void SetInteger(string name, int value)
        {
            Subscribe();
            Ints[name] = value;
        }

        public int GetInteger(string name)
        {
            int v;
            return Ints.TryGetValue(name, out v) ? v : 0;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Subscribe();
            return StateInfo;
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            Subscribe();
            return Behaviours.Select(p => p.Value).OfType<T>().ToArray();
        }

        private AnimatorStateInfo StateInfo
        {
            get
            {
                float length = _playing != null ? _playing.length : 1f;
                float normalized = length > 0f ? _time / length : 1f;
                return new AnimatorStateInfo(_state ?? DefaultState, length, normalized);
            }
        }

        private List<KeyValuePair<AnimatorStateBehaviour, StateMachineBehaviour>> Behaviours
        {
            get
            {
                if (_behaviours == null)
                {
                    _behaviours = new List<KeyValuePair<AnimatorStateBehaviour, StateMachineBehaviour>>();
                    foreach (AnimatorStateBehaviour d in behaviours ?? new List<AnimatorStateBehaviour>())
                    {
                        Type type = string.IsNullOrEmpty(d.type) ? null : Serial.FindType(d.type);
                        if (type == null || !typeof(StateMachineBehaviour).IsAssignableFrom(type))
                        {
                            Debug.LogError("Animator: no StateMachineBehaviour type " + d.type);
                            continue;
                        }
                        var instance = (StateMachineBehaviour)ScriptableObject.CreateInstance(type);
                        _behaviours.Add(new KeyValuePair<AnimatorStateBehaviour, StateMachineBehaviour>(d, instance));
                    }
                }
                return _behaviours;
            }
        }

        private AnimatorClip FindClip(Func<AnimatorClip, bool> match)
        {
            return clips == null ? null : clips.FirstOrDefault(c => c != null && match(c));
        }

        private void Play(AnimatorClip clip)
        {
            ChangeState(string.IsNullOrEmpty(clip.state) ? clip.trigger : clip.state, clip);
        }

        private void EnterState(string state)
        {
            AnimatorClip clip = FindClip(c => string.IsNullOrEmpty(c.trigger) && c.state == state);
            ChangeState(state, clip);
        }

        private void ChangeState(string state, AnimatorClip clip)
        {
            _state = state;
            _playing = clip;
            _time = 0f;
            _defaults = _defaults ?? new Dictionary<Transform, Vector3>();
            foreach (KeyValuePair<Transform, Vector3> p in _defaults)
            {
                p.Key.localPosition = p.Value;
            }
            foreach (AnimatorKey key in clip?.keys ?? new AnimatorKey[0])
            {
                Transform child = transform.Find(key.path);
                _defaults.TryAdd(child, child.localPosition);
                child.localPosition = key.position;
            }
            AnimatorStateInfo info = StateInfo;
            foreach (var p in Behaviours.Where(p => IsOn(p.Key, state)).ToList())
            {
                p.Value.OnStateEnter(this, info, 0);
            }
        }

        private static bool IsOn(AnimatorStateBehaviour d, string state)
        {
            return d.states == null || d.states.Length == 0 || d.states.Contains(state);
        }

        protected internal override void OnComponentAdded()
        {
            Subscribe();
        }

        protected internal override void OnComponentDestroyed()
        {
            if (_subscribed)
            {
                _subscribed = false;
                Host.Updating -= Tick;
            }
        }

        // Ticks while the component exists; does nothing while disabled, inactive or an asset.
        private void Subscribe()
        {
            if (!_subscribed)
            {
                _subscribed = true;
                Host.Updating += Tick;
            }
        }

        private void Tick()
        {
            if (this == null)
            {
                Host.Updating -= Tick;
                _subscribed = false;
                return;
            }
            if (!enabled || gameObject.m_IsAsset || !gameObject.activeInHierarchy)
            {
                return;
            }
            AnimatorClip triggered = FindClip(c => Triggers.Contains(c.trigger));
            if (triggered != null)
            {
                Triggers.Remove(triggered.trigger);
                _started = true;
                Play(triggered);
                return;
            }
            if (!_started)
            {
                _started = true;
                AnimatorClip entry = FindClip(c => string.IsNullOrEmpty(c.trigger));
                if (entry != null)
                {
                    Play(entry);
                }
                else
                {
                    EnterState(DefaultState);
                }
                return;
            }
            if (_playing == null)
            {
                return;
            }
            _time += Time.deltaTime;
            if (_time + 1e-5f < _playing.length)
            {
                return;
            }
            AnimatorClip done = _playing;
            _playing = null;
            foreach (string e in done.events ?? new string[0])
            {
                if (!string.IsNullOrEmpty(e))
                {
                    gameObject.SendMessage(e);
                }
            }
            if (this != null && _playing == null && _state == (string.IsNullOrEmpty(done.state) ? done.trigger : done.state))
            {
                EnterState(string.IsNullOrEmpty(done.next) ? DefaultState : done.next);
            }
        }
    }
}
