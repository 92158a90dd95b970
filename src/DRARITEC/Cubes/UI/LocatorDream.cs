using DRARITEC.Cubes.UI.Dreams;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    public class LocatorDream : TutorialLocatorBase
    {
        [SerializeField] private Transform _locator;
        private DreamMap _dreamMapController;
        
        public override void Awake()
        {
            base.Awake();
            _dreamMapController = GetComponent<DreamMap>();
            _dreamMapController.OnClick += DreamMapControllerOnClick;
        }

        private void DreamMapControllerOnClick()
        {
            _dreamMapController.OnClick -= DreamMapControllerOnClick;  
            OnClickAction?.Invoke();
        }

        public override Transform LocationTransform => _locator.transform;
    }
}
