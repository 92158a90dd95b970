/*
 * Points at the scene locator whose LocatorId matches the template's ProxyObjectId and completes
 * when that locator's click action fires; if none matches, the error is logged and the step
 * completes at once.
 */
using System;
using System.Linq;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    public class WaitForClickStep : TutorialStepBase
    {
        private string _locatorElementId;

        private TutorialWindow _window;
        private TutorialLocatorBase _locator;

        public override void Setup(string stepId, TutorialStepTemplate data)
        {
            base.Setup(stepId, data);

            _locatorElementId = data.ProxyObjectId;
        }

        public override void Start()
        {
            // The first matching locator is used if several share the id.
            _locator = UnityEngine.Object.FindObjectsOfType<TutorialLocatorBase>().FirstOrDefault(prx => prx.LocatorId == _locatorElementId);

            if (_locator == null)
            {
                Debug.LogErrorFormat("Tutorial Locator with id {0} not found", _locatorElementId);
                Complete();
                return;
            }

            _locator.OnClickAction += OnClick;

            _window = (TutorialWindow)UIController.OpenWindow(nameof(TutorialWindow));

            _window.SetAnimationTargetClick(_locator.LocationTransform);
        }

        /// <summary>
        /// Removes the handler first so a later click cannot complete the step again, then stops
        /// the pointer loop and closes the window.
        /// </summary>
        private void OnClick()
        {
            _locator.OnClickAction -= OnClick;  
            _window.CompleteTarget();
            _window.Close();
            Complete();
        }
    }
}
