/*
 * Gives plain C# objects the same injection as scene objects: the static Builder fills their
 * [Dependency] members during construction, then IInitializable implementers get Initialize.
 * Builder must be set before any instance is created.
 */
using System;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DRARITEC.Cubes
{
    public class DependencyObject
    {
        public static IBuilder Builder { get; set; }

        public bool BuiltUp { get; private set; }

        public DependencyObject()
        {
            if (!BuiltUp)
            {
                BuiltUp = true;
                Builder.BuildUp(this);
                // Base constructors run before derived ones, so Initialize is called before a
                // subclass constructor body has assigned its own fields.
                var initializable = this as IInitializable;
                if (initializable != null)
                    initializable.Initialize();
            }
        }
        
        /// <summary>
        /// Injects only if not done yet, and unlike the constructor it never calls Initialize.
        /// </summary>
        public void BuildUp()
        {
            if (!BuiltUp)
            {
                BuiltUp = true;
                Builder.BuildUp(this);
            }
        }
    }
}
