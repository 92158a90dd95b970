/*
 * Base of every window that the UIController opens from its prefab. The close buttons close it; closing
 * raises Closing, destroys the window and then raises Closed with the window.
 */
using System;
using DRARITEC.Cubes.Config;
using DRARITEC.Save;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
    public class Window : SceneObject
    {
        [SerializeField]
        protected Button[] _buttonsClose;

        [Dependency]
        public PlayerProgress PlayerProgress { get; private set; }

        [Dependency]
        public GlobalConfig GlobalConfig { get; private set; }

        [Dependency]
        public UIController UiController { get; private set; }

        [Dependency]
        public SceneController SceneController { get; private set; }

        public event Action Closing;
        public event Action<Window> Closed;

        public virtual void Start()
        {
            foreach (var button in _buttonsClose)
            {
                button.onClick.AddListener(Close);
            }
        }

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public virtual void Close()
        {
            Closing?.Invoke();
            Destroy(gameObject);
            Closed?.Invoke(this);
        }
    }
}
