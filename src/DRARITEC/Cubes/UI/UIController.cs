/*
 * The window manager, kept across scenes with its canvas (Resources/Windows/Canvas). Each OpenWindow
 * makes a new window from its prefab in Resources/Windows under the canvas; the open windows are kept
 * until they close. It also shows the loading circle and the system fader that blocks the input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    public class UIController : SceneObject
    {
        private const string WindowsPath = "Windows/";
        private const string CanvasName = "Canvas";
        private const string MessageWindowName = "MessageWindow";
        private const string ParentControlName = "ParentControlWindow";
        private const string OfferParentControlName = "OfferParentControlPanel";

        private readonly List<Window> _windows = new List<Window>();

        private Canvas _canvas;
        private Transform _windowsRoot;
        private GameObject _loadingCircle;
        private GameObject _systemFader;

        public override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(gameObject);

            _canvas = Instantiate(Resources.Load<Canvas>(WindowsPath + CanvasName), transform);
            _canvas.name = CanvasName;
            _windowsRoot = _canvas.transform.Find("Windows");
            _loadingCircle = _canvas.transform.Find("LoadingCircle").gameObject;
            _systemFader = _canvas.transform.Find("SystemFader").gameObject;
        }

        public Window OpenWindow(string name)
        {
            var window = Instantiate(Resources.Load<Window>(WindowsPath + name), _windowsRoot);
            window.name = name;
            window.Closed += OnWindowClosed;
            _windows.Add(window);
            return window;
        }

        public Window GetWindow(Type type)
        {
            return _windows.FirstOrDefault(type.IsInstanceOfType);
        }

        public void CloseWindow(Window window)
        {
            if (window != null)
            {
                window.Close();
            }
        }

        public void CloseAllWindows(bool closeGameHud)
        {
            foreach (var window in _windows.ToArray())
            {
                if (closeGameHud || !(window is GameHud))
                {
                    window.Close();
                }
            }
        }

        public void OpenMessageWindow(string caption, string text)
        {
            var dialog = (Dialog)OpenWindow(MessageWindowName);
            dialog.Init(caption, text);
        }

        public ParentControlWindow ShowParentControl(bool isPromo = false)
        {
            return (ParentControlWindow)OpenWindow(isPromo ? OfferParentControlName : ParentControlName);
        }

        public void ShowLoadingCircle()
        {
            _loadingCircle.SetActive(true);
        }

        public void HideLoadingCircle()
        {
            _loadingCircle.SetActive(false);
        }

        public void SetSystemFaderActive(bool active)
        {
            _systemFader.SetActive(active);
        }

        public void ShowCanvas(bool show)
        {
            _canvas.enabled = show;
        }

        private void OnWindowClosed(Window window)
        {
            _windows.Remove(window);
        }
    }
}
