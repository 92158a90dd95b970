/*
 * Sets a dialog's message text and, when a callback is given, adds it as a listener of the OK
 * button; each further Init call adds another listener.
 */
using Assets.Scripts.UI.GameHud;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GameHud
{
    public class DialogView : MonoBehaviour
    {
        [SerializeField]
        private Text _textMessage;
        [SerializeField]
        private Button _buttonOk;

        public void Init(string message, Action onClickOk)
        {
            _textMessage.text = message;

            if (onClickOk != null)
                _buttonOk.onClick.AddListener(new UnityEngine.Events.UnityAction(()=> { onClickOk(); }));
        }
    }
}
