/*
 * Builds and drives the scrolling icon panels that objects are dragged from. Start builds one
 * panel per category from GlobalConfig. When the level container is external and the mission part
 * lists available ids, it builds a single panel of just those objects instead. Category switches
 * go through PanelAnimator, whose completion calls ActivateNewPanel to commit CurrentCategory and
 * swap the scroll content. UpdateIcon sets each icon's state from its purchase state, tutorial
 * progress and player availability. The class also places a dream panel over a visible cube icon,
 * shows dream corners, and scrolls to and highlights a requested element.
 */
using System;
using Cubes.prototype;
using DG.Tweening;
using DG.Tweening.Core;
using DRARITEC.Generic.Extensions;
using DRARITEC.Generic.Monads;
using DRARITEC.MoveObject;
using DRARITEC.Cubes.UI.Dreams;
using DRARITEC.Save;
using DRARITEC.Cubes.Config;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Cubes.Purchases;
using DRARITEC.UI.Panel;
using Newtonsoft.Json;
using UniRx;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using DRARITEC.Cubes.Missions;

namespace DRARITEC.Cubes.UI
{
	public class PanelsController : PanelScroll
	{
		
		/// <summary>
		/// Static, so subscribers hear drags from every instance. It is raised only while the panel
		/// is not locked.
		/// </summary>
		public static event Action<IconController> OnIconMoveToGame;
		/// <summary>
		/// Starts with an empty handler so CategoryOnClick can raise it without a null check.
		/// </summary>
		public event Action<ElementTypes> OnCategoryChange = et => { };

		/// <summary>
		/// Created in Start, so anything reading Value must run after Start. Its value changes only
		/// in ActivateNewPanel.
		/// </summary>
		public ReactiveProperty<ElementTypes> CurrentCategory { get; private set; }

		[SerializeField] private IconController _iconPrefab;
		[SerializeField] private ScrollRect scrollRect;
		
		
		[SerializeField] private Transform _panelContainer;
		[SerializeField] private RectTransform _panelViewPort;

		[SerializeField] private GameObject _categoryPanel;
		[SerializeField] private Image _categoryIcon;
		[SerializeField] private CategoryScrollControll _scrollControl;

		[Dependency] public PlayerProgress PlayerProgress { get; private set; }
		[Dependency] public SceneController SceneController { get; private set; }
		[Dependency] public GlobalConfig GlobalConfig { get; private set; }
		[Dependency] public DragController DragController { get; private set; }
		[Dependency] public MissionsController MissionsController { get; private set; }

		[Dependency] public UIController UiController { get; private set; }
		
		[Dependency] public BannerManager BannerManager { get; private set; }
		[Dependency] public InappController InappController { get; private set; }

		/// <summary>
		/// Holds every icon built by InitIconForDragElementData across all panels. The lookups
		/// below search it linearly.
		/// </summary>
		private readonly List<IconController> _allIconsOnAllPanels = new List<IconController>();

		[SerializeField] private DreamPanel _prefabDreamPanel;
		[SerializeField] private RectTransform _rootDream;

		[SerializeField] private DreamCorner _prefabDreamCorner;

		/// <summary>
		/// Filled only in the per-category branch of InitAllPanels. ActivateNewPanel and
		/// PanelAnimator index it by category.
		/// </summary>
		public Dictionary<ElementTypes, RectTransform> panelsContent = new Dictionary<ElementTypes, RectTransform>();

		/// <summary>
		/// Category requested by CategoryOnClick, committed only when the panel animation finishes.
		/// </summary>
		private ElementTypes _newCurrentType;
		/// <summary>
		/// While true, OnCubeMoveToGame drops icon drags instead of forwarding them.
		/// </summary>
		private bool _IsPanelLock;
		private PanelAnimator _panelAnimator;

		/// <summary>
		/// Viewport world corners, captured once in Start. Index 0 is the bottom-left corner and
		/// index 2 the top-right, and together they serve as the visible rectangle.
		/// </summary>
		private readonly Vector3[] _viewPortCorners = new Vector3[4];

		private DreamPanel _dreamPanel;
		private IconController _dreamIcon;
		private DreamCorner _dreamCorner;

		/// <summary>
		/// Set by ShowDreamCornerHole and cleared only by DestroyDreamCorner. While set,
		/// ShowDreamCorner refuses to create another corner.
		/// </summary>
		private bool _isDreamCornerPortal;
		
		/// <summary>
		/// Element chosen by ScrollToElement and read after the panel animation by
		/// FocusElementScrollView.
		/// </summary>
		private DragElementData _dragElementDataToFocus;
		public event Action<ElementTypes> OnCompleteAnimationPanel;
		
		public bool IsDreamCornerPortal => _isDreamCornerPortal;

		public IconController GetIconControllerByPanelElement(DragElementData panelElement)
		{
			// Matches by Equals on the data and returns null when no icon holds it.
			return _allIconsOnAllPanels.FirstOrDefault(icCon => icCon.DragElementData.Equals(panelElement));
		}

		public void LockCategotyPanel(bool isLock)
		{
			_scrollControl.IsLock = isLock;
		}

		public void Start()
		{
			// Must exist before ActivateNewPanel below writes to it.
			CurrentCategory = new ReactiveProperty<ElementTypes>();
			
			InitAllPanels();

			_panelAnimator = GetComponent<PanelAnimator>();

			// Subscribed before the first activation, so later category switches commit when the
			// rotate animation completes.
			_panelAnimator.OnCompleteAnimation += ActivateNewPanel;
			
			// In external mode no category panel is activated, because panelsContent stays empty
			// there.
			if (!PlayerProgress.IsLevelContainerExternal)
			{
				_newCurrentType = GlobalConfig.GetAllTypes[0];
				ActivateNewPanel();
			}
			
			_panelViewPort.GetWorldCorners(_viewPortCorners);

			// Hidden under the same condition that makes InitAllPanels build the single mission
			// panel.
			_scrollControl.gameObject.SetActive(!PlayerProgress.IsLevelContainerExternal || !PlayerProgress.MissionPart.AvailableObjectIds.Any());
			
			// Cube icons are refreshed when the tutorial step completes; the subscription is tied
			// to this component's lifetime.
			if (!PlayerProgress.IsTutorialStepComplete("StepComplete"))
			{
				PlayerProgress.SubjectTutorialStepComplete.Subscribe(OnTutorialStepComplete).AddTo(this);
			}
		}

		private void Update()
		{
			UpdateDreamPanel();
		}

		/// <summary>
		/// Uses the first icon with the same prefab name and does nothing when none matches.
		/// </summary>
		public void UpdateLockCountIcon(BaseDragObject dragObject)
		{
			var icCon = _allIconsOnAllPanels.FirstOrDefault(btn =>
				btn.DragElementData.PrefabName == dragObject.Data.PrefabName);
			
			if (icCon)
				icCon.SetCount();
		}

		public void UpdateIconLock(string dragObjectId)
		{
			// Single throws when no icon, or more than one icon, has this prefab name.
			var icCon = _allIconsOnAllPanels.Single(btn => btn.DragElementData.PrefabName == dragObjectId);
			
			if (icCon)
				UpdateIcon(icCon);
		}
		
		public void LockPanel(bool isLock)
		{
			_IsPanelLock = isLock;
		}

		public void UpdateLockElements()
		{
			_allIconsOnAllPanels.ForEach(UpdateIcon);
		}

		public DreamPanel ShowDreamPanel(Sprite sprite)
		{
			// Dream panels are placed only over cube icons, so any other category yields null.
			if (CurrentCategory.Value != ElementTypes.Cubes)
			{
				return null;
			}
			
			// Candidates are cube icons that are active, available and not UnCount.
			var icons = _allIconsOnAllPanels
				.Where(i => i.Type == ElementTypes.Cubes && i.gameObject.activeSelf && i.IsAvailable && !i.UnCount)
				.ToArray();
			
			var viewPortMinCorner = _viewPortCorners[0];
			var viewPortMaxCorner = _viewPortCorners[2];
			
			// Keeps only icons whose whole rectangle lies inside the viewport, comparing
			// world-space bottom-left and top-right corners.
			icons = icons.Where(ci =>
				{
					var iconCorners = new Vector3[4];
					ci.GetComponent<RectTransform>().GetWorldCorners(iconCorners);
					var iconMinCorner = iconCorners[0];
					var iconMaxCorner = iconCorners[2];

					return iconMinCorner.x >= viewPortMinCorner.x && iconMinCorner.y >= viewPortMinCorner.y
					       && iconMaxCorner.x <= viewPortMaxCorner.x && iconMaxCorner.y <= viewPortMaxCorner.y;
					
				})
				.ToArray();
			
			if (!icons.Any())
			{
				return null;
			}
			
			// A random icon among the fully visible ones anchors the panel, and UpdateDreamPanel
			// keeps the panel attached to it each frame.
			var icon = icons.RandomElement();
			
			_dreamPanel = Instantiate(_prefabDreamPanel, _rootDream);
			_dreamPanel.Init(sprite);
			_dreamIcon = icon;

			return _dreamPanel;
		}

		public void DestroyDreamPanel()
		{
			if (_dreamPanel)
			{
				Destroy(_dreamPanel.gameObject);
			}
		}
		
		/// <summary>
		/// Runs every frame from Update and does nothing unless both the panel and its icon exist.
		/// </summary>
		private void UpdateDreamPanel()
		{
			if (!_dreamPanel || !_dreamIcon)
			{
				return;
			}
			
			_dreamPanel.transform.position = _dreamIcon.transform.position;
			
			var iconCorners = new Vector3[4];
			_dreamIcon.RectTransform.GetWorldCorners(iconCorners);
			
			// This is half the icon width. For an icon 100 wide whose centre is 20 units inside
			// the left viewport edge, distFactorLeft is 20/50 = 0.4. The panel is then drawn at
			// 0.4 scale and alpha and stops blocking raycasts, which needs a factor above 0.5. An
			// icon centred at least half its width inside both edges gets factor 1.
			var distToCorner = (iconCorners[2].x - iconCorners[0].x) / 2;
			var iconPosX = _dreamIcon.transform.position.x;

			var distFactorLeft = Mathf.Clamp01((iconPosX - _viewPortCorners[0].x) / distToCorner);
			var distFactorRight = Mathf.Clamp01((_viewPortCorners[2].x - iconPosX) / distToCorner);
			var scaleFactor = Mathf.Min(distFactorLeft, distFactorRight);
			
			_dreamPanel.transform.localScale = Vector3.one * scaleFactor;
			_dreamPanel.CanvasGroup.alpha = scaleFactor;
			_dreamPanel.CanvasGroup.blocksRaycasts = scaleFactor > 0.5f;
		}
		
		public DreamCorner ShowDreamCorner(Sprite sprite, bool showDeleteSprite = false)
		{
			// Only one portal corner may exist, and ordinary corners also return null while it is
			// shown.
			if (IsDreamCornerPortal)
			{
				return null;
			}
			
			_dreamCorner = Instantiate(_prefabDreamCorner, _rootDream);
			_dreamCorner.Init(sprite, showDeleteSprite);

			return _dreamCorner;
		}
		
		public DreamCorner ShowDreamCornerHole(Sprite sprite)
		{
			var dreamCorner = ShowDreamCorner(sprite);
			
			// Set even when ShowDreamCorner returned null because a portal was already active.
			_isDreamCornerPortal = true;

			return dreamCorner;
		}

		public void DestroyDreamCorner()
		{
			_isDreamCornerPortal = false;
			
			if (_dreamCorner)
			{
				Destroy(_dreamCorner.gameObject);
			}
		}

		private void InitAllPanels()
		{
			// Mission mode: one cloned container gets an icon for each available id, each forced
			// available. The method returns before the template is hidden or any panelsContent
			// entry is added.
			if (PlayerProgress.IsLevelContainerExternal && PlayerProgress.MissionPart.AvailableObjectIds.Any())
			{
				var parent = Instantiate(_panelContainer.gameObject, _panelContainer.transform.parent);
				parent.transform.localPosition = _panelContainer.transform.localPosition;
				
				var missionPartDatas =
					PlayerProgress.MissionPart.AvailableObjectIds.Select(id => GlobalConfig.GetDragElementDataByPrefabName(id));
				
				foreach (var dragElData in missionPartDatas)
				{
					InitIconForDragElementData(dragElData, parent.transform, GlobalConfig.GetCategoryByDragData(dragElData).Type, true);
				}

				return;
			}
			
			// Per-category mode: each category gets its own clone named "<type>Panels", registered
			// in panelsContent and hidden until ActivateNewPanel shows it.
			GlobalConfig.CategoryDatas.ForEach(cat =>
			{
				var type = cat.Type;
				
				var cont = Instantiate(_panelContainer.gameObject, _panelContainer.transform.parent);
				cont.transform.localPosition = _panelContainer.transform.localPosition;
				cont.name = type + "Panels";
				InitCurrentPanel(cont, type);
				
				var rectTransform = cont.GetComponent<RectTransform>();
				panelsContent.Add(type, rectTransform);
				
				cont.SetActive(false);
			});

			_panelContainer.gameObject.SetActive(false);
		}
		
		public void InitCurrentPanel(GameObject content, ElementTypes type)
		{
			var dragElementDatas = GlobalConfig.GetDragElementDatasByType(type);
			
			dragElementDatas.ForEach(panelElement =>
			{
				InitIconForDragElementData(panelElement, content.transform, type);
			});
		}

		/// <summary>
		/// Icons built with setIconAvailable skip the purchase and tutorial checks in UpdateIcon.
		/// </summary>
		private void InitIconForDragElementData(DragElementData data, Transform root, ElementTypes type, bool setIconAvailable = false)
		{
			var cube = Instantiate(_iconPrefab, root);
			cube.Init(data, this, type);
			if (setIconAvailable)
			{
				cube.SetIconAvailable();
			}
			else
			{
				UpdateIcon(cube);
			}
			cube.OnMoveToGame += OnCubeMoveToGame;

			// Only terrain icons forward clicks to DragController.
			if (type == ElementTypes.Terrain)
			{
				cube.OnClick += OnIconClick;
			}
			
			_allIconsOnAllPanels.Add(cube);
		}

		private void OnCubeMoveToGame(IconController iconController)
		{
			if (_IsPanelLock)
			{
				return;
			}
			
			Debug.Log("OnCubeMoveToGame");
			OnIconMoveToGame?.Invoke(iconController);
		}

		private void OnIconClick(DragElementData data)
		{
			DragController.OnElementIconClick(data);
		}

		public void OpenCategory(ElementTypes type)
		{
			CategoryOnClick(type);
		}
		
		public void ScrollToType(ElementTypes type)
		{
			_scrollControl.ScrollToType(type);
		}
		
		/// <summary>
		/// Subscribes FocusOnElement, which removes itself on the next OnCompleteAnimationPanel.
		/// The focus therefore runs once, after the target category is shown.
		/// </summary>
		public void ScrollToElement(DragElementData dragElementData)
		{
			_dragElementDataToFocus = dragElementData;
			var categoryType = GlobalConfig.GetCategoryByDragData(dragElementData).Type;
			_scrollControl.ScrollToType(categoryType);
			OnCompleteAnimationPanel += FocusOnElement;
		}
		
		private void FocusOnElement(ElementTypes type)
		{
			OnCompleteAnimationPanel -= FocusOnElement;
			StartCoroutine(FocusElementScrollView());
		}
		
		/// <summary>
		/// Waits for the end of the frame before reading the icon's place in its layout. The focus
		/// index is the sibling index, which counts inactive siblings, while the total counts only
		/// active children.
		/// </summary>
		private IEnumerator FocusElementScrollView()
		{
			yield return new WaitForEndOfFrame();
			
			var icon = GetIconControllerByPanelElement(_dragElementDataToFocus);
			
			var horizontalLayout = icon.transform.parent;
			var activeContentCount = ActiveContentCount(horizontalLayout);
			var focusIndex = icon.gameObject.transform.GetSiblingIndex();
			
			var targetNormalizedposition = CalculateNormalizedPosition(activeContentCount, focusIndex);
			
			AnimateElementFocus(icon, targetNormalizedposition);
		}

		/// <summary>
		/// SetSpeedBased turns the 0.5 into a speed of half the normalized range per second, so a
		/// move from 0 to 0.54 takes about 1.08 s.
		/// </summary>
		private void AnimateElementFocus(IconController icon, float targetNormalizedposition)
		{
			var durationAnimation = 0.5f;

			DOTween.To(() =>
			{
				return scrollRect.horizontalNormalizedPosition;
			}, value =>
			{
				scrollRect.horizontalNormalizedPosition = value;
			}, targetNormalizedposition, durationAnimation)
			.SetSpeedBased()
			.OnComplete(() =>
			{
				
				var iconInitialScale = icon.Image.transform.localScale;
				var iconEndScale = 1.3f * iconInitialScale;
				var animationScaleDuration = 0.5f;
				var loopCount = 3;

				// After the tutorial, the icon image scales to 1.3 times its size and back three
				// times, one second per cycle.
				if (PlayerProgress.IsTutorialComplete())
				{
					var selectIconSequence = DOTween.Sequence();
		
					selectIconSequence.Append(icon.Image.transform.DOScale(iconEndScale, animationScaleDuration));
					selectIconSequence.Append(icon.Image.transform.DOScale(iconInitialScale, animationScaleDuration));
					selectIconSequence.SetLoops(loopCount);
				}
			});
		}
		
		/// <summary>
		/// Centres the focused icon among seven visible slots. With 20 active icons and focusIndex
		/// 10, scrollDistance is 13 and focusDistance is 10 − 3 = 7, clamped to 0..13, giving 7/13
		/// ≈ 0.54. Exactly seven active icons give 0.
		/// </summary>
		private static float CalculateNormalizedPosition(int activeContentCount, int focusIndex)
		{
			var countToShowOnScreen = 7;
			
			var scrollDistance = activeContentCount - countToShowOnScreen;
			var focusDistance = focusIndex - countToShowOnScreen / 2;
			
			focusDistance = Mathf.Clamp(focusDistance, 0, scrollDistance);
			var targetNormalizedposition = scrollDistance != 0 ? focusDistance / (float)scrollDistance : 0f;
			
			return targetNormalizedposition;
		}

		private static int ActiveContentCount(Transform horizontalLayout)
		{
			var activeContentCount = 0;
			
			for (var i = 0; i < horizontalLayout.childCount; i++)
			{
				if (horizontalLayout.GetChild(i).gameObject.activeSelf)
				{
					activeContentCount++;
				}
			}

			return activeContentCount;
		}
		
		private void CategoryOnClick(ElementTypes type)
		{
			// Re-selecting the current category skips the animation but still raises
			// OnCompleteAnimationPanel, so a pending FocusOnElement still runs.
			if (CurrentCategory.Value == type)
			{
				OnCompleteAnimationPanel?.Invoke(type);
				return;
			}
			
			_newCurrentType = type;
			OnCategoryChange(type);
			// ActivateNewPanel runs when the animator reports completion, not here.
			_panelAnimator.SelectNewPanel(type, panelsContent);
		}
		
		private void MoveContentToStart()
		{
			scrollRect.horizontalNormalizedPosition = 0f;
		}

		public void UnlockCategory(CategoryData category)
		{
			_scrollControl.UnlockCategory(category);
		}

		public void UpdateLockCategores()
		{
			_scrollControl.UpdateAllCategoriesIcons();
		}

		/// <summary>
		/// Indexes panelsContent, so it requires an entry for _newCurrentType.
		/// </summary>
		private void ActivateNewPanel()
		{
			CurrentCategory.Value = _newCurrentType;
			
			_categoryIcon.sprite = GlobalConfig.GetCategoryDataByType(_newCurrentType).TypeIcon;
			// Hides every category panel, then shows only the selected one, makes it the scroll
			// content and resets it to the start.
			panelsContent.Values.ForEach(x => x.gameObject.SetActive(false));
			panelsContent[_newCurrentType].gameObject.SetActive(true);
			
			scrollRect.content = panelsContent[_newCurrentType];
			
			MoveContentToStart();
			OnCompleteAnimationPanel?.Invoke(_newCurrentType);
			
		}

		/// <summary>
		/// Purchased items are available only once the tutorial is complete. Purchasable items are
		/// offered for purchase only when they are cubes and the tutorial is complete, and are
		/// otherwise shown not active. Non-purchasable items follow the player's availability. An
		/// unknown state throws.
		/// </summary>
		private void UpdateIcon(IconController icon)
		{
			switch (PurchaseInfoProvider.Instance.GetPurchaseItemState(icon.DragElementData.PrefabName))
			{
				case PurchaseItemStates.Purchased:
					
					if (PlayerProgress.IsTutorialComplete())
					{
						icon.SetIconAvailable();
					}
					else
					{
						icon.SetIconNotActive();
					}
					break;
				case PurchaseItemStates.Purchasable:
					
					if (icon.Type == ElementTypes.Cubes)
					{
						if (PlayerProgress.IsTutorialComplete())
						{
							icon.SetIconLockedByPurchase();
							// Removing before adding keeps a single handler when the same icon is
							// updated repeatedly.
							icon.OnClick -= OnPurchasableIconClick;
							icon.OnClick += OnPurchasableIconClick;
						}
						else
						{
							icon.SetIconNotActive();
						}
					}
					else
					{
						icon.SetIconNotActive();
					}
					break;
				case PurchaseItemStates.NonPurchasable:
					
					if (PlayerProgress.IsObjectAvailable(icon.DragElementData.PrefabName))
					{
						icon.SetIconAvailable();
					}
					else
					{
						icon.SetIconNotActive();
					}
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private void OnPurchasableIconClick(DragElementData data)
		{
			var iapProdId = data.PrefabName;
			PurchaseHelper.Instance.ShowItemOffer(iapProdId, Statistics.StatisticOffers.Instance.menu);
		}
		
		/// <summary>
		/// Ignores other steps. On "StepComplete" it re-evaluates cube icons, because their
		/// purchased and purchasable states depend on tutorial completion.
		/// </summary>
		private void OnTutorialStepComplete(string stepId)
		{
			if (stepId != "StepComplete")
			{
				return;
			}

			var cubeIcons = _allIconsOnAllPanels.Where(i => i.Type == ElementTypes.Cubes);
			
			foreach (var icon in cubeIcons)
			{
				UpdateIcon(icon);
			}
		}
		
	}
}
