// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour (messages, coroutines).
using System;
using System.Collections;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        [NonSerialized] internal bool m_Described;

        public GameObject gameObject => m_GameObject;

        public Transform transform => m_GameObject?.m_Transform;

        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.name : base.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();

        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);

        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            m_GameObject.SendMessage(methodName, value, options);
        }

        /// <summary>
        /// For components that are not MonoBehaviours (they get no messages): called once the component is
        /// on its GameObject (AddComponent; a clone or a prefab component after its fields are set), in a
        /// scene or not (gameObject.m_IsAsset tells).
        /// </summary>
        protected internal virtual void OnComponentAdded()
        {
        }

        /// <summary>Called when the component (or its GameObject) is destroyed.</summary>
        protected internal virtual void OnComponentDestroyed()
        {
        }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_Enabled = true;

        /// <summary>Turning it on or off sends OnEnable/OnDisable to a MonoBehaviour on an active object in a scene.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    Engine.Refresh(this);
                }
            }
        }
    }

    /// <summary>
    /// Gets Unity's messages by name (public or private): Awake, OnEnable, Start, Update, LateUpdate,
    /// OnDisable, OnDestroy, OnApplicationPause/Focus/Quit; see Engine for the order.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_EnabledCalled;
        [NonSerialized] internal bool m_Started;

        /// <summary>Runs the routine at once up to its first yield; it stops when the object is deactivated or destroyed.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
    }
}
