/*
 * Shows the sprite for one element type. Init stores the type and sprite, and a click raises
 * OnClickIcon with this icon's RectTransform so listeners know which icon was clicked.
 */
using System;
using DRARITEC.UI.Panel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
    public class CategoryIconView : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private Image _icon;

        public ElementTypes Type { get; private set; }

        public event Action<RectTransform> OnClickIcon;

        public void Init(ElementTypes type, Sprite sprite)
        {
            Type = type;
            _icon.sprite = sprite;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The event is raised only when it has subscribers.
            if (OnClickIcon != null)
            {
                OnClickIcon(GetComponent<RectTransform>());
            }
        }
    }
}
