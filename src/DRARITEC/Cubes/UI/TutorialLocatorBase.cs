/*
 * Tags a scene object that tutorial steps find by LocatorId, point the hint at through
 * LocationTransform and attach click handlers to through OnClickAction.
 */
using System;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    public class TutorialLocatorBase : SceneObject
    {
        public string LocatorId;

        /// <summary>
        /// Starts as an empty delegate, so it is never null before handlers are added.
        /// </summary>
        Action _onClick = delegate { };

        public virtual Action OnClickAction
        {
            get { return _onClick; }
            set { _onClick = value; }
        }

        public virtual Transform LocationTransform
        {
            get { return transform; }
        }
    }
}
