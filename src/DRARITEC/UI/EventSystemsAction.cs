/*
 * Turns Unity EventSystem pointer and drag callbacks on this object into C# events, so other code
 * can react to them without implementing the handler interfaces. Each handler raises its matching
 * event with the received PointerEventData and does nothing when no one is subscribed.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DRARITEC.UI
{
    public class EventSystemsAction: MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDropHandler, IDragHandler,
        IBeginDragHandler, IEndDragHandler
    {
        public event Action<PointerEventData> PointerDown;
        public event Action<PointerEventData> PointerUp;
        public event Action<PointerEventData> Drop;
        public event Action<PointerEventData> Drag;
        public event Action<PointerEventData> BeginDrag;
        public event Action<PointerEventData> EndDrag;
        
        public void OnBeginDrag(PointerEventData eventData) => BeginDrag?.Invoke(eventData);
        
        public void OnDrag(PointerEventData eventData) => Drag?.Invoke(eventData);
        
        /// <summary>
        /// The EventSystem calls OnDrop on the object under the pointer when a drag is released
        /// over it.
        /// </summary>
        public void OnDrop(PointerEventData eventData) => Drop?.Invoke(eventData);
        
        public void OnEndDrag(PointerEventData eventData) => EndDrag?.Invoke(eventData);
        
        public void OnPointerDown(PointerEventData eventData) => PointerDown?.Invoke(eventData);

        public void OnPointerUp(PointerEventData eventData) => PointerUp?.Invoke(eventData);
    }
}
