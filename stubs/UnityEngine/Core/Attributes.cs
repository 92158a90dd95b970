// Stand-in for the Unity engine (UnityEngine, UnityEngine.Serialization): the script attributes and LayerMask.
using System;

namespace UnityEngine
{
    /// <summary>A private field with it is serialized (JsonUtility, Instantiate, prefab descriptions).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// Unity's Header, Space, Range and ContextMenu attributes keep their arguments for the editor,
    /// but these stub constructors drop every argument.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute() { }

        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    /// <summary>AddComponent (and a prefab description) adds the required components when the object lacks them.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] m_Types;

        public RequireComponent(Type requiredComponent)
        {
            m_Types = new[] { requiredComponent };
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Types = new[] { requiredComponent, requiredComponent2 };
        }
    }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] private int m_Mask;
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAs : Attribute
    {
        /// <summary>
        /// Unity keeps oldName so that data saved under the old field name still loads, but this
        /// stub drops the name.
        /// </summary>
        public FormerlySerializedAs(string oldName) { }
    }
}
