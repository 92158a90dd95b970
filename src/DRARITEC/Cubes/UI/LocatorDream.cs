/*
 * A tutorial locator on a dream map object. It reports the serialized locator as the tutorial
 * target and unsubscribes on the first map click, so only that click invokes the click action.
 */
using DRARITEC.Cubes.UI.Dreams;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    public class LocatorDream : TutorialLocatorBase
    {
        [SerializeField] private Transform _locator;
        private DreamMap _dreamMap;
        
        public override void Awake()
        {
            base.Awake();
            _dreamMap = GetComponent<DreamMap>();
            _dreamMap.OnClick += DreamMapOnClick;
        }

        private void DreamMapOnClick()
        {
            _dreamMap.OnClick -= DreamMapOnClick;  
            OnClickAction?.Invoke();
        }

        public override Transform LocationTransform => _locator.transform;
    }
}
