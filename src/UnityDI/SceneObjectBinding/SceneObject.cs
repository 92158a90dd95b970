/*
 * Scene component that is built up by the current builder in its Awake, so that its dependency
 * properties are filled before any Start runs. Subclasses that need their own Awake override it
 * and call the base first.
 */
using UnityEngine;

namespace UnityDI.SceneObjectBinding
{
    public class SceneObject : MonoBehaviour
    {
        public static IBuilder Builder { get; set; }

        public virtual void Awake()
        {
            Builder.BuildUp(this);
        }
    }
}
