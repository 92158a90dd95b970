/*
 * Forwards a Button's clicks as an event that carries that Button. The Button is cached in Awake
 * and the listener is attached in Start, so clicks before Start are not forwarded.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DRARITEC.UI
{
    public class ButtonEvents : MonoBehaviour
    {
        public event System.Action<Button> ButtonClicked;
        private Button _button;

        private void Awake()
        {
            _button = GetComponent<Button>();
        }

        public void Start()
        {
            _button.onClick.AddListener(OnButtonClicked);
        }

        private void OnButtonClicked()
        {
            ButtonClicked?.Invoke(_button);
        }
    }
}
