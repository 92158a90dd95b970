/*
 * Shows a clickable bubble that follows one drag object on screen and reports its element data
 * when pressed. Setup picks the target and the data, then subscribes to the static drag events so
 * the bubble hides while the target is dragged and reappears when it is dropped. Update
 * re-projects the target's world position every frame. A click raises OnClickbubleButton and then
 * closes the window.
 */
using DRARITEC.Cubes.Game;
using DRARITEC.Cubes.UI;
using DRARITEC.Generic.Extensions;
using DRARITEC.MoveObject;
using DRARITEC.UI.Panel;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class BubleWindow : Window
    {
        [Dependency] public GameController GameController { get; private set; }
        [Dependency] public Camera Camera { get; set; }

        [SerializeField] private Button Button;
        [SerializeField] private Image Icon;
        [SerializeField] private Image RemoveIcon;

        /// <summary>
        /// The button's own RectTransform, so moving or hiding it moves or hides the whole bubble.
        /// </summary>
        private RectTransform _tutorialBubleRect;
        private BaseDragObject _targetObject;

        public event System.Action<DragElementData> OnClickbubleButton;

        private DragElementData _elementData;
        private const string AnyObjTag = "AnyDragObject";

        public override void Awake()
        {
            base.Awake();
            _tutorialBubleRect = Button.GetComponent<RectTransform>();
            Button.onClick.AddListener(OnClickbuble);
        }

        public void OnClickbuble()
        {
            OnClickbubleButton?.Invoke(_elementData);
            Close();
        }

        public void Setup(string objectId, string iconId, bool removeElement = false )
        {
            // The sentinel id picks any current drag object at random; any other id is looked up
            // and may yield null, which is handled below.
            _targetObject = objectId != AnyObjTag
                ? GameController.GetDragObjectById(objectId)
                : GameController.DragObjects.RandomElement();
            // With the sentinel, the data comes from a separate random pick, so it need not belong
            // to _targetObject.
            _elementData = objectId != AnyObjTag
                ? GlobalConfig.GetDragElementDataByPrefabName(iconId)
                : GameController.DragObjects.RandomElement().Data;

            // Checked before the drag handlers are attached, so a failed lookup closes the window
            // without subscribing.
            if (_targetObject == null)
            {
                Debug.LogErrorFormat("BubleWindow object not found {0}", objectId);
                Close();
                return;
            }

            Icon.sprite = _elementData.Icon;
            RemoveIcon.gameObject.SetActive(removeElement);

            Button.gameObject.SetActive(true);
            BaseDragObject.OnStartDrag += BaseDragObjectOnStartDrag;
            BaseDragObject.OnDropDragObject += BaseDragObjectOnDropDragObject;
        }
        
        private void BaseDragObjectOnDropDragObject(BaseDragObject dragObject)
        {
            if (dragObject != _targetObject)
                return;
            _tutorialBubleRect.gameObject.SetActive(true);
        }
        private void BaseDragObjectOnStartDrag(BaseDragObject dragObject)
        {
            if (dragObject != _targetObject)
                return;
            _tutorialBubleRect.gameObject.SetActive(false);
        }

        public void OnDestroy()
        {
            BaseDragObject.OnStartDrag -= BaseDragObjectOnStartDrag;
            BaseDragObject.OnDropDragObject -= BaseDragObjectOnDropDragObject;
        }

        private void Update()
        {
            // Skips the projection while the bubble is hidden during a drag, or when no target was
            // set up.
            if(Button.gameObject.activeInHierarchy == false || _targetObject == null)
                return;

            var position = _targetObject.transform.position;
            var screenPoint = RectTransformUtility.WorldToScreenPoint(Camera, position);
            _tutorialBubleRect.position = screenPoint;
        }
    }
}
