// Stand-in for the Unity engine (UnityEngine.Events): UnityAction and UnityEvent with runtime listeners and persistent (prefab-stored) calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// One listener stored with the event in a prefab description: a method of `target` (a component or a
    /// GameObject) called by name, with no argument or with one string/int/float/bool/enum argument read from
    /// `argument`. An event with an argument (UnityEvent&lt;T0&gt;) passes its own value to a one-parameter
    /// method when `argument` is empty.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public string argument;

        internal void Invoke(bool hasDynamic, object dynamicArg)
        {
            if (target == null || string.IsNullOrEmpty(method))
            {
                return;
            }
            const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            MethodInfo chosen = null;
            object[] args = null;
            for (Type type = target.GetType(); type != null && chosen == null; type = type.BaseType)
            {
                foreach (MethodInfo candidate in type.GetMethods(Flags | BindingFlags.DeclaredOnly))
                {
                    if (candidate.Name != method)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = candidate.GetParameters();
                    if (parameters.Length == 1 && TryConvert(parameters[0].ParameterType, hasDynamic, dynamicArg, out object value))
                    {
                        chosen = candidate;
                        args = new[] { value };
                    }
                    else if (parameters.Length == 0 && string.IsNullOrEmpty(argument) && (chosen == null || args.Length == 0))
                    {
                        chosen = candidate;
                        args = new object[0];
                    }
                }
            }
            if (chosen == null)
            {
                Debug.LogError(string.Format("UnityEvent: no method {0}({1}) on {2}", method, argument, target.GetType().Name));
                return;
            }
            try
            {
                chosen.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            }
        }

        private bool TryConvert(Type type, bool hasDynamic, object dynamicArg, out object value)
        {
            value = null;
            if (string.IsNullOrEmpty(argument) && hasDynamic)
            {
                value = dynamicArg;
                return dynamicArg == null ? !type.IsValueType : type.IsInstanceOfType(dynamicArg);
            }
            if (string.IsNullOrEmpty(argument))
            {
                return false;
            }
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string))
            {
                value = argument;
            }
            else if (type == typeof(int) && int.TryParse(argument, NumberStyles.Integer, inv, out int i))
            {
                value = i;
            }
            else if (type == typeof(float) && float.TryParse(argument, NumberStyles.Float, inv, out float f))
            {
                value = f;
            }
            else if (type == typeof(bool) && bool.TryParse(argument, out bool b))
            {
                value = b;
            }
            else if (type.IsEnum && Enum.TryParse(type, argument, out object e))
            {
                value = e;
            }
            return value != null;
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] protected List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        protected void InvokePersistent(bool hasDynamic, object dynamicArg)
        {
            if (m_PersistentCalls == null)
            {
                return;
            }
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                call?.Invoke(hasDynamic, dynamicArg);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private List<UnityAction> _listeners = new List<UnityAction>();

        private List<UnityAction> Listeners => _listeners ?? (_listeners = new List<UnityAction>());

        public void AddListener(UnityAction call) => Listeners.Add(call);

        public void RemoveListener(UnityAction call) => Listeners.RemoveAll(l => l == call);

        public void Invoke()
        {
            InvokePersistent(false, null);
            foreach (UnityAction listener in Listeners.ToArray())
            {
                listener();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] private List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        private List<UnityAction<T0>> Listeners => _listeners ?? (_listeners = new List<UnityAction<T0>>());

        public void AddListener(UnityAction<T0> call) => Listeners.Add(call);

        public void RemoveListener(UnityAction<T0> call) => Listeners.RemoveAll(l => l == call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent(true, arg0);
            foreach (UnityAction<T0> listener in Listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}
