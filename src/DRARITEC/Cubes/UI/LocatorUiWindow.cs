/*
 * A tutorial locator for a UI window. It targets the serialized icon transform, and the click
 * action fires when the window starts closing rather than on a click.
 */
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    public class LocatorUiWindow : TutorialLocatorBase
    {
        [SerializeField] private Transform _unknowObjectIcon;
        
        public override void Awake()
        {
            base.Awake();
            GetComponent<Window>().Closing += WindowClosing;
        }
        
        private void WindowClosing()
        {
            OnClickAction?.Invoke();
        }

        public override Transform LocationTransform => _unknowObjectIcon;
    }
}
