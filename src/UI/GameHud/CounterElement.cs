/*
 * Holds a serialized element id and toggles visibility of the whole element and of its icon
 * object.
 */
using UnityEngine;

namespace UI.GameHud
{
    public class CounterElement : MonoBehaviour
    {
        [SerializeField]
        GameObject _fullIcon;

        [SerializeField]
        private int _elementId;

        public int ElementId => _elementId;

        public void SetEnabled(bool enable)
        {
            gameObject.SetActive(enable);
        }

        /// <summary>
        /// The icon is active when full is false and hidden when full is true.
        /// </summary>
        public void SetFull(bool full)
        {
            _fullIcon.gameObject.SetActive(!full);
        }
    }
}
