/*
 * World marker that offers to expand the ground. It sits on a collider, so a tap on it reaches
 * Click() through the input controller; the click is passed on only while the marker is enabled.
 */
using System;
using DRARITEC.Cubes.InputControl;
using UnityEngine;

namespace DRARITEC.Cubes.Marker
{
    public class ExtentionMarkerController : MonoBehaviour, IClickHandler
    {
        public event Action OnExtentionMarkerClick = () => { };

        public bool Enabled { get; set; } = true;

        public void Click()
        {
            if (Enabled)
            {
                OnExtentionMarkerClick();
            }
        }
    }
}
