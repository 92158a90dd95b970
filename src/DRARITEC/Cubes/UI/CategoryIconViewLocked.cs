/*
 * Shows a sprite set through Init for a category icon in its locked state; it has no click
 * handling.
 */
using System;
using DRARITEC.UI.Panel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
    public class CategoryIconViewLocked : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;

        public ElementTypes Type { get; private set; }

        public void Init(Sprite sprite)
        {
            _icon.sprite = sprite;
        }
    }
}
