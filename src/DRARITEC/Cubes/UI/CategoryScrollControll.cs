/*
 * Runs a vertically looping scroll list of category icons: one clickable view per available
 * category, then one placeholder per unavailable category, stacked in a column inside the scroll
 * content. Each frame, icons that leave a wrap range are moved by one full range so the list
 * loops, and the icon nearest a fixed focus line is tracked for haptic and sound feedback. Once a
 * drag's inertia slows below a threshold, a tween snaps the focused icon onto that line; a
 * placeholder is replaced by the first or last available icon. After every snap the content is
 * reset to its start offset and all icons shift by the same amount, then the focused category is
 * opened through the panels controller. Unlocking swaps a placeholder for a new view with scale
 * tweens, pushing later categories down by one icon height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DRARITEC.Audio;
using DRARITEC.Cubes.Config;
using DRARITEC.UI.Panel;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using UnityEngine.EventSystems;

namespace DRARITEC.Cubes.UI
{
    public class CategoryScrollControll : SceneObject
    {
        [Dependency]
        public GlobalConfig GlobalConfig { get; set; }

        [Dependency]
        public PanelsController PanelsController { get; set; }

        [Dependency]
        public Assets.Scripts.Settings Settings { get; private set; }

        [Dependency]
        public ConfigSounds ConfigSounds { get; private set; }

        [Dependency]
        public DRARITEC.Save.PlayerProgress PlayerProgress { get; set; }

        [Dependency]
        public Assets.Scripts.HapticFeedbackManager HapticFeedbackManager { get; set; }

        [SerializeField]
        private RectTransform _viewport;

        [SerializeField]
        private RectTransform _content;

        [SerializeField]
        private CategoryIconView _prefabIconView;

        [SerializeField]
        private CategoryIconViewLocked _prefabIconViewLocked;

        /// <summary>
        /// Drives which input acts: CheckVelocity only snaps in InInertia, and icon clicks are
        /// ignored during InDrag.
        /// </summary>
        private CategoryScrollStates _state;
        /// <summary>
        /// Maps each available category icon to its view; placeholder icons are never keys, which
        /// is how MoveToFocus tells them apart.
        /// </summary>
        private Dictionary<RectTransform, CategoryIconView> _categoryViews = new Dictionary<RectTransform, CategoryIconView>();
        private CategoryIconView _currentCategory;
        /// <summary>
        /// Every icon, available and placeholder, that MoveIconsInBounds wraps and CheckNewFocus
        /// scans; built available first, then placeholders, with unlocked icons appended.
        /// </summary>
        private readonly List<RectTransform> _iconRectTransforms = new List<RectTransform>();
        /// <summary>
        /// Placeholder icons only; UnlockCategory takes the first entry, so at least one must exist
        /// when a new category is unlocked.
        /// </summary>
        private readonly List<RectTransform> _iconsRectTransformsLocked = new List<RectTransform>();

        private ScrollRect _scroll;

        private Tweener _tweener;
        private bool _isLock;
        /// <summary>
        /// Count of drags in progress, so with several pointers only the last end-drag starts
        /// inertia.
        /// </summary>
        private int _draggingScroll;

        /// <summary>
        /// Content y that MoveContentToStart restores after every snap.
        /// </summary>
        private float _contentStartY;
        /// <summary>
        /// Target for an icon's y plus the content's y, equal to the first icon's sum right after
        /// setup; MoveToFocus brings the focused icon there.
        /// </summary>
        private float _focusY;
        /// <summary>
        /// Index in _iconRectTransforms of the last icon found nearest the focus line; a change
        /// rearms the feedback.
        /// </summary>
        private int _contentIndex;
        private RectTransform _focusIcon;
        private bool _onFocusSoundPlayed;

        /// <summary>
        /// True from the start of an unlock until the new icon finishes scaling in, letting IsLock
        /// report unlocked meanwhile.
        /// </summary>
        private bool _unlockingCategory;

        /// <summary>
        /// Wrap range measured from the content's middle: x is the lower limit, y the upper, and y
        /// minus x is the distance an icon jumps when it leaves the range.
        /// </summary>
        private Vector2 _boundsForElements;

        public bool IsLock
        {
            get
            {
                // Locked when a lock was requested and no unlock animation runs, or when no
                // category is available at all.
                return (_isLock && !_unlockingCategory) || !PlayerProgress.IsAnyCategoryAvailable();
            }
            set
            {
                _isLock = value;
                _scroll.enabled = !value;
            }
        }

        private Tweener Tweener
        {
            get
            {
                return _tweener;
            }
            set
            {
                // Assigning a new tween, or null, first kills a playing one, so a drag or a new
                // focus move cancels the running snap.
                if (_tweener != null && _tweener.IsPlaying())
                {
                    _tweener.Kill();
                }

                _tweener = value;
            }
        }

        private bool IsEveryCategoryAvailable => GlobalConfig.CategoryDatas.All(cd => PlayerProgress.IsCategoryAvailable(cd.Type));

        public override void Awake()
        {
            base.Awake();

            _scroll = GetComponent<ScrollRect>();
            // Layout must exist before the first wrap pass, since MoveIconsInBounds reads the
            // bounds SetupViewPortAndContent computes.
            SetupViewPortAndContent();
            MoveIconsInBounds();
            _scroll.OnBeginDragAsObservable().Subscribe(ped => OnScrollBeginDrag());
            _scroll.OnEndDragAsObservable().Subscribe(ped => OnScrollEndDrag());
        }

        private void Update()
        {
            // Wrapping runs before the nearest-icon search so it sees looped positions; the
            // inertia check runs last and may start a snap to that focus.
            MoveIconsInBounds();
            CheckNewFocus();
            CheckVelocity();
        }

        public void UpdateAllCategoriesIcons()
        {
            // The list holds placeholders too, so every old icon object is destroyed before the
            // rebuild.
            foreach (var icon in _iconRectTransforms)
            {
                Destroy(icon.gameObject);
            }

            _iconRectTransforms.Clear();
            _iconsRectTransformsLocked.Clear();

            _categoryViews.Clear();

            SetupViewPortAndContent();
            MoveIconsInBounds();
            // _focusIcon still refers to an old icon that is not a key of the rebuilt dictionary,
            // so MoveToFocus takes its fallback and snaps to the first or last available category.
            MoveToFocus(SetCurrentCategory);
        }

        public void UnlockCategory(CategoryData category)
        {
            // A category that already has a view is only scrolled to.
            if (_categoryViews.Any(cv => cv.Value.Type == category.Type))
            {
                ScrollToType(category.Type);
                return;
            }

            _unlockingCategory = true;
            int index = GlobalConfig.CategoryDatas.IndexOf(category);
            // Pairs each existing view with its config index; the query is lazy, so it is
            // evaluated later and then also sees the new view, which the Key greater than index
            // filter excludes.
            var available = _categoryViews.Select(kvp => new KeyValuePair<int, RectTransform>(GlobalConfig.CategoryDatas.IndexOf(GlobalConfig.GetCategoryDataByType(kvp.Value.Type)), kvp.Key));

            // The first placeholder is the one replaced by the new view.
            var rectLocked = _iconsRectTransformsLocked[0];

            var civ = CreateCategoryIconView(category);
            var rect = civ.GetComponent<RectTransform>();
            // Starts invisible; ChangeLockForAvailableIcon scales it up after the placeholder
            // shrinks away.
            rect.localScale = Vector3.zero;

            _iconRectTransforms.Add(rect);
            _categoryViews.Add(rect, civ);
            _focusIcon = rect;

            // Views of categories later in config order; the new icon takes the slot of the
            // nearest one and all of them move down one icon height. Example with config order A,
            // B, C, D where A and C are available and B is unlocked: B takes C's position and C
            // slides down by ScrollIconHeight.
            var belowAvailable = available.Where(ai => ai.Key > index).OrderBy(ai => ai.Key);

            if (belowAvailable.Any())
            {
                rect.anchoredPosition = belowAvailable.First().Value.anchoredPosition;

                MoveToFocus(() =>
                {
                    foreach (var kvp in belowAvailable)
                    {
                        kvp.Value.DOAnchorPosY(kvp.Value.anchoredPosition.y - Settings.ScrollIconHeight, Settings.DurationNewCategoryOpen);
                    }

                    ChangeLockForAvailableIcon(rectLocked, rect);
                });
            }
            else
            {
                // With no later available category, the new icon takes the placeholder's place
                // directly.
                rect.anchoredPosition = rectLocked.anchoredPosition;

                MoveToFocus(() =>
               {
                   ChangeLockForAvailableIcon(rectLocked, rect);
               });
            }
        }

        public void ScrollToType(ElementTypes category)
        {
            // Picks the matching view whose y is closest to zero; First throws if the category has
            // no view.
            var rect = _categoryViews.Where(elem => elem.Value.Type == category).Select(elem => elem.Key).OrderBy(r => Mathf.Abs(r.anchoredPosition.y)).First();
            // This may already start a snap, but the MoveToFocus below replaces its tween, so
            // ScrollToType moves even while IsLock is set.
            CategoryIconControlOnClick(rect);
            _focusIcon = rect;
            MoveToFocus(SetCurrentCategory);
        }

        private void CategoryIconControlOnClick(RectTransform iconRect)
        {
            // Clicks are ignored while locked or while a drag is in progress.
            if (IsLock || _state == CategoryScrollStates.InDrag) return;

            _focusIcon = iconRect;
            MoveToFocus(SetCurrentCategory);
        }

        private void MoveToFocus(Action onComplete)
        {
            _state = CategoryScrollStates.MovingToFocus;
            RectTransform focusIconRect;
            float delta;
            if (_categoryViews.ContainsKey(_focusIcon))
            {
                focusIconRect = _focusIcon;
                // delta is how far the icon's y plus the content's y sits from _focusY. Example:
                // content y -100, icon y -350, _focusY -150 gives delta -300, so the content
                // tweens to 200 and the icon's sum becomes -150.
                delta = _content.anchoredPosition.y + focusIconRect.anchoredPosition.y - _focusY;
            }
            else
            {
                // When the content sits below its start y, the last available category in config
                // order is chosen, otherwise the first.
                var isTooBig = _content.anchoredPosition.y < _contentStartY;
                var ordered = _categoryViews.OrderBy(cv => GlobalConfig.CategoryDatas.IndexOf(GlobalConfig.GetCategoryDataByType(cv.Value.Type))).Select(cv => cv.Key);
                focusIconRect = isTooBig ? ordered.Last() : ordered.First();

                delta = _content.anchoredPosition.y + focusIconRect.anchoredPosition.y - _focusY;

                // Below the start a negative delta is raised by one wrap span, otherwise a
                // positive delta is lowered by one, aiming at the icon's position after one wrap
                // on that side.
                if (isTooBig && delta < 0)
                {
                    delta += _boundsForElements.y - _boundsForElements.x;
                }
                else if (!isTooBig && delta > 0)
                {
                    delta -= _boundsForElements.y - _boundsForElements.x;
                }
            }

            // Inertia is off during the snap so ScrollRect velocity does not move the content
            // against the tween; SetCurrentCategory turns it back on.
            _scroll.inertia = false;
            Tweener = _content.DOAnchorPos(new Vector2(_content.anchoredPosition.x, _content.anchoredPosition.y - delta), Settings.ScrollTimeToMove).OnComplete(() =>
            {
                // Resetting to the start offset before the callback keeps the content's y from
                // drifting across many snaps.
                MoveContentToStart();
                onComplete();
            });
        }

        private void SetCurrentCategory()
        {
            // Opens the focused icon's category, then restores inertia and returns to Idle so
            // clicks and drags are handled again.
            _currentCategory = _categoryViews[_focusIcon];
            PanelsController.OpenCategory(_currentCategory.Type);
            _scroll.inertia = true;
            _state = CategoryScrollStates.Idle;
        }

        private void OnScrollBeginDrag()
        {
            _draggingScroll++;
            _state = CategoryScrollStates.InDrag;
            // Setting null kills any running snap so the drag takes over.
            Tweener = null;
        }

        private void OnScrollEndDrag()
        {
            _draggingScroll--;

            // Only the last drag to end switches to InInertia, where CheckVelocity waits for the
            // scroll to slow.
            if (_draggingScroll == 0)
            {
                _state = CategoryScrollStates.InInertia;
            }
        }

        private void SetupViewPortAndContent()
        {
            var categories = GetAvailableCategories();

            if (!categories.Any())
            {
                // With nothing available, Cubes is added to the player's available categories and
                // the list is read again, so the first icon can be an available view.
                PlayerProgress.AddNewAvalibleCategory(ElementTypes.Cubes);
                categories = GetAvailableCategories();
            }

            for (int i = 0; i < categories.Length; i++)
            {
                var category = categories[i];
                CategoryIconView civ = CreateCategoryIconView(category);
                var rect = civ.GetComponent<RectTransform>();
                SetCategoryViewPosition(rect, i);

                _iconRectTransforms.Add(rect);
                _categoryViews.Add(rect, civ);
            }

            // One placeholder per unavailable category, positioned after the available ones.
            var iconsToAdd = GlobalConfig.CategoryDatas.Count(cd => !PlayerProgress.IsCategoryAvailable(cd.Type));
            for (int i = 0; i < iconsToAdd; i++)
            {
                var civlocked = CreateCategoryIconViewLocked(GlobalConfig.CategoryDataContainer.SpriteCategoryLocked);
                var rect = civlocked.GetComponent<RectTransform>();
                SetCategoryViewPosition(rect, categories.Length + i);

                _iconRectTransforms.Add(rect);
                _iconsRectTransformsLocked.Add(rect);
            }

            var count = GlobalConfig.CategoryDatas.Count;
            _content.sizeDelta = new Vector2(_content.sizeDelta.x, Settings.ScrollIconHeight * count);
            // Temporary y used only for the bounds below: ScrollIconHeight when the count is even,
            // zero when odd.
            _content.anchoredPosition = new Vector2(_content.anchoredPosition.x, ((count + 1) % 2) * Settings.ScrollIconHeight);

            var contentOffset = _content.anchoredPosition.y + (_content.sizeDelta.y / 2f);
            var topBoundForElements = _iconRectTransforms.Last().anchoredPosition.y + contentOffset;
            var bottomBoundForElements = _iconRectTransforms.First().anchoredPosition.y + contentOffset;

            // Example with 3 categories and height 100: content y 0, size 300, offset 150; first
            // icon at -50 maps to 100, last at -250 to -100, giving bounds (-150, 150), a span of
            // 300, which is count times height.
            _boundsForElements = new Vector2(topBoundForElements - Settings.ScrollIconHeight / 2f, bottomBoundForElements + Settings.ScrollIconHeight / 2f);
            // Rest position is (count - 1) half-heights below zero, -100 in that example;
            // _contentStartY and _focusY come from it.
            _content.anchoredPosition = new Vector2(_content.anchoredPosition.x, (count - 1) * (-Settings.ScrollIconHeight / 2f));
            _contentStartY = _content.anchoredPosition.y;

            var firstIcon = _iconRectTransforms[0];
            _currentCategory = _categoryViews[firstIcon];
            // The focus line is where the first icon sits at rest, -150 in that example.
            _focusY = _iconRectTransforms[0].anchoredPosition.y + _content.anchoredPosition.y;
        }

        private void MoveContentToStart()
        {
            // Content jumps back to its start while each icon moves the other way by the same
            // amount. Example: content -400, start -100 gives delta -300, so every icon's y plus
            // content y stays unchanged on screen.
            var delta = new Vector2(0, _content.anchoredPosition.y - _contentStartY);
            _content.anchoredPosition = new Vector2(_content.anchoredPosition.x, _contentStartY);

            foreach (var icon in _iconRectTransforms)
            {
                icon.anchoredPosition += delta;
            }

            MoveIconsInBounds();
        }

        private void SetCategoryViewPosition(RectTransform categoryRect, int index)
        {
            // Icon centres step down one height from half a height below zero: for height 100,
            // index 0 sits at -50 and index 2 at -250.
            categoryRect.anchoredPosition = new Vector2(Settings.ScrollIconBias, (-0.5f - index) * Settings.ScrollIconHeight);
        }

        private CategoryData[] GetAvailableCategories()
        {
            return GlobalConfig.CategoryDatas.Where(cd => PlayerProgress.IsCategoryAvailable(cd.Type)).ToArray();
        }

        private CategoryIconView CreateCategoryIconView(CategoryData categoryData)
        {
            var civ = Instantiate(_prefabIconView, _content);
            civ.Init(categoryData.Type, categoryData.TypeIcon);
            // Each view's click reaches CategoryIconControlOnClick with a RectTransform.
            civ.OnClickIcon += CategoryIconControlOnClick;
            return civ;
        }

        private CategoryIconViewLocked CreateCategoryIconViewLocked(Sprite sprite)
        {
            var civ = Instantiate(_prefabIconViewLocked, _content);
            civ.Init(sprite);
            return civ;
        }

        private void MoveIconsInBounds()
        {
            // Icon y plus this offset is measured from the content's middle, the frame of
            // _boundsForElements.
            var contentOffset = _content.anchoredPosition.y + (_content.sizeDelta.y / 2f);

            foreach (var icon in _iconRectTransforms)
            {
                float iconPosition = icon.anchoredPosition.y + contentOffset;

                // An icon at or above the upper limit jumps down one span and one below the lower
                // limit jumps up one; with bounds (-150, 150) an icon at 160 moves to -140.
                if (iconPosition >= _boundsForElements.y)
                {
                    icon.anchoredPosition += Vector2.down * (_boundsForElements.y - _boundsForElements.x);
                }
                else if (iconPosition < _boundsForElements.x)
                {
                    icon.anchoredPosition += Vector2.up * (_boundsForElements.y - _boundsForElements.x);
                }
            }
        }

        private void CheckNewFocus()
        {
            // -1 marks no candidate yet, since distances are never negative.
            float precision = -1;
            foreach (var icon in _iconRectTransforms)
            {
                float posY = Mathf.Abs(icon.anchoredPosition.y + _content.anchoredPosition.y - _focusY);

                if (precision < 0 || posY < precision)
                {
                    precision = posY;
                    _focusIcon = icon;
                }
            }

            int focusIndex = _iconRectTransforms.IndexOf(_focusIcon);

            // A new nearest icon rearms the one-time feedback.
            if (_contentIndex != focusIndex)
            {
                _contentIndex = focusIndex;
                _onFocusSoundPlayed = false;
            }

            if (_onFocusSoundPlayed)
            {
                return;
            }

            // Fractional part of the distance; feedback fires once per focus change when it lies
            // strictly between 0.4 and 0.6, so at 12.5 but not at 12.0.
            float onIconFocusValue = precision - Mathf.Floor(precision);
            if (onIconFocusValue > 0.4f && onIconFocusValue < 0.6f)
            {
                Debug.Log("new focus");
                this.HapticFeedbackManager.Execute();
                _onFocusSoundPlayed = true;
                ConfigSounds.OnClickButton.Play();
            }
        }

        private void CheckVelocity()
        {
            if (_state != CategoryScrollStates.InInertia)
            {
                return;
            }

            // MoveToFocus leaves InInertia, so this snap starts once per fling.
            if (Math.Abs(_scroll.velocity.y) < Settings.ScrollMinVelocity)
            {
                MoveToFocus(SetCurrentCategory);
            }
        }

        private void ChangeLockForAvailableIcon(RectTransform locked, RectTransform newAvailableView)
        {
            // Each half of DurationNewCategoryOpen runs one scale: the placeholder shrinks, is
            // removed from both lists and destroyed, then the new view grows.
            locked.DOScale(Vector3.zero, Settings.DurationNewCategoryOpen / 2f).OnComplete(() =>
            {
                _iconRectTransforms.Remove(locked);
                _iconsRectTransformsLocked.Remove(locked);
                Destroy(locked.gameObject);

                newAvailableView.DOScale(Vector3.one, Settings.DurationNewCategoryOpen / 2f).OnComplete(() =>
                {
                    // The category opens and the unlock flag clears only after the grow, so IsLock
                    // honours _isLock again.
                    SetCurrentCategory();
                    _unlockingCategory = false;
                });
            });
        }
    }
}
