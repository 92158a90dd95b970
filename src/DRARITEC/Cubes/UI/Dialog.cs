/*
 * Modal window with a caption, a message and a set of text buttons built from labels. Init fills
 * in the texts and, for two or more labels, reuses the template text button for the first label
 * and clones it for the rest, wiring each one through ButtonEvents. A click, Cancel or any Close
 * raises DialogClosing with the recorded button text before the base window closes.
 */
using System.Collections;
using DRARITEC.UI;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
    public class Dialog : Window
    {
        public enum DialogMode
        {
            Ok,
            YesNo,
            BlackwhiteColored,
            PrintSave
        }

        public class DialogResult
        {
            /// <summary>
            /// Stays at OK unless a labelled button or Cancel overwrites it.
            /// </summary>
            public string PressedButtonName = "OK";
        }
        public readonly DialogResult Result = new DialogResult();

        public event System.Action<string> DialogClosing;

        private DialogMode _mode;
        /// <summary>
        /// Empty unless a button or Cancel set it, so closing by any other means passes an empty
        /// string to DialogClosing.
        /// </summary>
        private string _closedButtonText = string.Empty;

        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _textButton;
        [SerializeField] private Button _iconButton;

        [SerializeField] private Text _caption;
        [SerializeField] private Text _message;

        public bool IsCloseButtonEnabled
        {
            set
            {
                _closeButton.gameObject.SetActive(value);
            }
        }
        
        public void Init(string caption, string message, params string[] _buttons)
        {
            _caption.text = caption;
            _message.text = message;
            // With zero or one label, the icon and text buttons keep their current visibility and
            // no click handlers are attached.
            if (_buttons.Length > 1)
            {
                _iconButton.gameObject.SetActive(false);
                _textButton.gameObject.SetActive(true);

                for (var i = 0; i < _buttons.Length; i++)
                {
                    var elem = _textButton;
                    if (i > 0)
                    {
                        elem = Instantiate(_textButton);
                        // Clones share the template's parent and get a reset position and scale so
                        // they sit alongside it.
                        elem.transform.SetParent(_textButton.transform.parent);
                        elem.transform.localPosition = Vector3.zero;
                        elem.transform.localScale = Vector3.one;
                    }

                    elem.GetComponentInChildren<Text>().text = _buttons[i];
                    var buttonEvents = elem.GetComponent<ButtonEvents>();
                    // Added when missing, because the click is routed through ButtonEvents rather
                    // than through the Button's own listener.
                    if (buttonEvents == null)
                    {
                       buttonEvents = elem.gameObject.AddComponent<ButtonEvents>();
                    }

                    buttonEvents.ButtonClicked += OnButtonClicked;
                }
            }
        }

        private void OnButtonClicked(Button button)
        {
            var txt = button.GetComponentInChildren<Text>();
            // A button without a child Text still closes the dialog, leaving the previous result
            // in place.
            if (txt != null)
            {
                Result.PressedButtonName = txt.text;
                _closedButtonText = txt.text;
            }

            Close();
        }

        public void Cancel()
        {
            Result.PressedButtonName = "Cancel";
            _closedButtonText = Result.PressedButtonName;
            Close();
        }

        public override void Close()
        {
            OnDialogClosing(_closedButtonText);

            base.Close();
        }

        private IEnumerator WaitAndClose()
        {
            yield return new WaitForEndOfFrame();
            Close();
        }

        private void OnDialogClosing(string buttonText)
        {
            DialogClosing?.Invoke(buttonText);
        }
    }
}
