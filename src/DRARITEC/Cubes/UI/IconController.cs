/*
 * Represents one element icon in a scrolling panel and splits each pointer drag between scrolling
 * the panel and pulling the element into the game. Init binds the element data, the panel and the
 * counter, and the Set* methods switch between locked, available and hidden states. On every drag
 * event a raycast at the pointer decides the route. Over a raycast hit, the drag scrolls the
 * panel. Otherwise, if the element is available, not limited and no drag or marker exists,
 * OnMoveToGame fires once per drag. Horizontal travel gathered while scrolling suppresses the
 * click that follows.
 */
using System;
using System.Collections.Generic;
using Cubes.prototype;
using DG.Tweening;
using DRARITEC.UI.Panel;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utilities.Log;
using Log = Utilities.Log.Log;

namespace DRARITEC.Cubes.UI
{
    public class IconController : SceneObject, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, IPointerDownHandler
    {
        [Dependency]
        public ResoursesController ResoursesController { get; set; }
        
        [Dependency]
        public Save.PlayerProgress PlayerProgress { get; set; }
        
        [Dependency]
        public Config.GlobalConfig GlobalConfig { get; set; }
        
        [Dependency]
        public DragController DragController { get; set; }
        
        [Dependency]
        public Game.GameController GameController { get; set; }
        
        [Dependency]
        public Config.ConfigSounds ConfigSounds { get; private set; }

        public DragElementData DragElementData { get; private set; }

        [SerializeField]
        private Image _image;
        
        public event Action<DragElementData> OnClick = delegate { };

        private bool _isVerticalDrag = false;
        private bool _isIconToGame = false;

        protected ScrollRect _parentScroll;
        private PanelScroll _panel;
        private global::UI.GameHud.IconCounter _iconCounter;

        /// <summary>
        /// Looked up from GlobalConfig on every access.
        /// </summary>
        public CategoryData CategoryData => GlobalConfig.GetCategoryByDragData(DragElementData);

        public ElementTypes Type { get; private set; }
        
        private bool _isAvailable = false;
        public bool IsAvailable => _isAvailable;
        /// <summary>
        /// Queried live from GameController on every access, and also used to choose the click
        /// sound.
        /// </summary>
        public bool UnCount => GameController.UnCountDragElement(DragElementData);
        public RectTransform RectTransform => Image.rectTransform;
        public Image Image => _image;

        public event Action<IconController> OnMoveToGame;
        
        /// <summary>
        /// Must run before any drag or counter call, because _panel and _iconCounter are only set
        /// here. The counter component is taken from this same GameObject.
        /// </summary>
        public void Init(DragElementData panelElement, PanelScroll panel, ElementTypes type)
        {
            Type = type;
            Image.sprite = panelElement.Icon;
            DragElementData = panelElement;
            _panel = panel;
            _iconCounter = GetComponent<global::UI.GameHud.IconCounter>();
            _iconCounter.InitCounter(panelElement, this);
        }
        
        private Sequence _animationSequence;
        
        /// <summary>
        /// Kills the pulse sequence and resets the scale of this transform, while the pulse itself
        /// tweens Image.transform.
        /// </summary>
        public void CompleteAnimation()
        {
            if (_animationSequence != null)
                _animationSequence.Kill();
            
            transform.localScale = Vector3.one;
        }
        
        const float _damp = 1.1f;

        [ContextMenu("PlayAnimation")]
        public void SetScaleAnimation()
        {
            CompleteAnimation();
            
            _animationSequence = DOTween.Sequence();
            _animationSequence.Append(Image.transform.DOScale(_damp, 0.25f));
            _animationSequence.Append(Image.transform.DOScale(1f, 0.25f));
            _animationSequence.OnComplete(SetScaleAnimation);
        }
        
        public void SetCount()
        {
            _iconCounter.UpdateCounter();
        }
        
        public void SetIconLockedByPurchase()
        {
            gameObject.SetActive(true);
            Image.sprite = DragElementData.LockIcon;
            _iconCounter.SetActive(false);
        }
        
        public void SetIconAvailable()
        {
            _isAvailable = true;
            
            gameObject.SetActive(true);
            Image.sprite = DragElementData.Icon;
            _iconCounter.SetActive(true);
        }
        
        public void SetIconNotActive()
        {
            gameObject.SetActive(false);
        }
        
        private float _dragDeltaX = 0f;

        
        /// <summary>
        /// Clears per-drag state so a previous drag's direction or hand-off does not carry over.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            _dragDeltaX = 0f;
            _isIconToGame = false;
            _isVerticalDrag = false;

            _panel.PanelBeginDrag(eventData);
        }
        
        public void OnEndDrag(PointerEventData eventData)
        {
            if (!_isVerticalDrag)
                _panel.PanelEndDrag(eventData);
            
            GetComponent<Image>().raycastTarget = true;
        }
        
        /// <summary>
        /// True when the event system's raycasters hit any object at the position, not only objects
        /// belonging to this icon's panel.
        /// </summary>
        private bool OnGameHud(Vector2 pos)
        {
            PointerEventData pointerData = new PointerEventData(EventSystem.current)
            {
                position = pos
            };
            var raycastResults = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerData, raycastResults);

            return raycastResults.Count > 0 ? true : false;
        }
        
        public void OnDrag(PointerEventData eventData)
        {
          if(_isIconToGame)
                return;
            
            // Re-evaluated on every drag event, so a drag can switch back to scrolling until an
            // icon has been sent to the game.
            _isVerticalDrag = !OnGameHud(eventData.position);

            if (!_isVerticalDrag)
            {
                // Counts only horizontal travel while over a hit. For example, deltas of 30 and
                // -20 add up to 50.
                _dragDeltaX += Mathf.Abs(eventData.delta.x);
                _panel.PanelDrag(eventData);
                return;
            }
            
            if(!_isAvailable)
                return;
            
            // Ends the panel's own drag once the pointer leaves, so the scroll stops following it.
            _panel.PanelEndDrag(eventData);
            
            if (DragController.HasDrag || DragController.InstantiatedMarker)
            {
                return;
            }
            
            if (GameController.UnCountDragElement(DragElementData))
                return;
            
            Debug.Log("Prepare create object");
            
            // Set before the prefab lookup, so even when the lookup fails, the rest of this drag
            // is ignored.
            _isIconToGame = true;
            var newDragObject = ResoursesController.GetDragObjectPrefab(DragElementData.PrefabName);
            if (newDragObject == null)
            {
                Debug.LogErrorFormat("Prefab not found {0}", DragElementData.PrefabName);
                return;
            }
            
            CompleteAnimation();
            if (OnMoveToGame != null)
                OnMoveToGame.Invoke(this);

        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Treats the press as a scroll rather than a click when horizontal travel reached half
            // the icon's width. For example, width 100 needs 50 or more to suppress the click.
            // OnPointerDown clears the total for each new press.
            if (_dragDeltaX >= GetComponent<RectTransform>().sizeDelta.x / 2f) return;
            OnClick(DragElementData);
            PlaySoundEffect();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _dragDeltaX = 0f;
        }

        private void PlaySoundEffect()
        {
            // Plays the blocked sound when UnCount is true, otherwise the normal button sound.
            if(UnCount)
                DRARITEC.Audio.SoundExtensions.Play(ConfigSounds.OnClickBlocked);
            else
                DRARITEC.Audio.SoundExtensions.Play(ConfigSounds.OnClickButton);
        }
        
    }
}
