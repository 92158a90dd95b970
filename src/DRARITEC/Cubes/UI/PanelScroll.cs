/*
 * Forwards drag events from another element to a ScrollRect so dragging that element scrolls the
 * panel, and reports through the static OnDrag whether a drag is in progress: true on begin and
 * each move, false at the end.
 */
using System;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
    public class PanelScroll: SceneObject
    {
        [SerializeField] private ScrollRect _scroll;
        
        public static System.Action<bool> OnDrag;
        
        public void PanelDrag(PointerEventData eventData)
        {
            _scroll.OnDrag(eventData);
            OnDrag?.Invoke(true);
        }

        public void PanelBeginDrag(PointerEventData eventData)
        {
            _scroll.OnBeginDrag(eventData);
            OnDrag?.Invoke(true);
        }

        public void PanelEndDrag(PointerEventData eventData)
        {
            _scroll.OnEndDrag(eventData);
            OnDrag?.Invoke(false);
        }

    }
}
