/*
 * Drives the HUD's reaction to crafting and to icons dragged out of the panel. Awake registers
 * this object as a craft handler. For an object already known, OnCraft only plays a sound. For a
 * new one it returns an observable that flies an icon from the object's screen position to the HUD
 * centre, plays a one-shot effect and opens the new-object popup. Once the popup closes, the icon
 * shrinks into the panel button and the observable completes, with _lastCraftElement and
 * _craftObserver carrying state between these steps. Panel events also show a drag icon that
 * follows the pointer, and a mirrored-layout flag persists in PlayerPrefs.
 */
using System;
using Assets.Scripts.UI.NewObject;
using Cubes;
using Cubes.Craft;
using Cubes.prototype;
using DG.Tweening;
using DRARITEC.MoveObject;
using DRARITEC.UI.Panel;
using DRARITEC.Unity.Extensions;
using FluffyUnderware.DevTools;
using UniRx;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
	public class GameHud : Window, ICraftHandler
	{
		private const string KeyIsGameHudReverted = "IsGameHudReverted";
		
		[Dependency]
		public Config.ConfigSounds ConfigSounds { get; set; }
		
		[Dependency]
		public InputControl.InputController InputController { get; private set; }

		[Dependency]
		public CraftController CraftController { get; private set; }
		
		[Dependency]
		public Camera Camera { get; set; }

		[SerializeField]
		private EventAnimationProxy newCraftEffect;

		[SerializeField]
		private Transform openPanelButton;
		
		[SerializeField]
		private Image craftIcon;

		[SerializeField]
		private Image dragIcon;

		public MissionsPanel MissionsPanel => _missionsPanel;

		[SerializeField]
		private MissionsPanel _missionsPanel;
		
		public PanelsController PanelsController => _panelsController;
		
		[SerializeField]
		private PanelsController _panelsController;

		private bool _dragToGame;
		private DragElementData _lastCraftElement;

		/// <summary>
		/// Stored in PlayerPrefs as 1 or 0, and any stored value other than 1 reads as false. The
		/// setter saves at once, so the choice survives a restart.
		/// </summary>
		public bool IsGameHudReverted
		{
			get
			{
				return PlayerPrefs.GetInt(KeyIsGameHudReverted, 0) == 1;
			}
			private set
			{
				PlayerPrefs.SetInt(KeyIsGameHudReverted, value ? 1 : 0);
				PlayerPrefs.Save();
			}
		}

		public static event System.Action<DragElementData> OnCompleteFirstCraftAnimation;
		public static event System.Action<CategoryData> OnCompleteOpenCategotyAnimation;

		public override void Awake()
		{
			base.Awake();
			PanelsController.OnIconMoveToGame += PanelOnIconMoveToGame;
			DragController.CreateMarker += DragControllerCreateMarker;
			
			CraftController.CraftHandlers.Add(this);
			
			// Restores a mirrored layout saved earlier before the HUD is used.
			if(IsGameHudReverted)
				RevertX(true);
		}

		private int _animationLoopCounter;
		private const int AnimationLoopCounterMax = 1;

		private IObserver<Unit> _craftObserver;
		/// <summary>
		/// Returns an empty observable when the level container is external or the object is not
		/// new. Otherwise the returned observable completes only when OnCloseNewCraftWindow
		/// finishes its tween. Subscribing is what starts the animation, and each subscription
		/// overwrites the stored observer.
		/// </summary>
		public IObservable<Unit> OnCraft(BaseDragObject dragObject, bool isNewCraft)
		{
			if (PlayerProgress.IsLevelContainerExternal)
				return Observable.Empty<Unit>();

			var craftObjectData = dragObject.Data;
			if (!isNewCraft)
			{
				OldObjectCraft(craftObjectData);
				return Observable.Empty<Unit>();
			}

			craftIcon.sprite = craftObjectData.Icon;
			
			var objectPos= dragObject.transform.position;
			// Converts the crafted object's world position to screen space so the icon starts over
			// the object before tweening to anchored position (0,0).
			var pos = RectTransformUtility.WorldToScreenPoint(Camera, objectPos);

			craftIcon.transform.localScale = Vector3.one;
			
			var craftRect = craftIcon.GetComponent<RectTransform>();
			craftRect.position = pos;
			craftRect.gameObject.SetActive(true);
			// The panel stays locked for the whole animation and is unlocked in
			// CompleteCraftAnimation.
			PanelsController.LockPanel(true);
			
			return Observable.Create<Unit>(obs =>
			{
				_craftObserver = obs;
				craftRect.DOAnchorPos(new Vector2(0,0), 1.2f, false).OnComplete(()=> NewObjectCraft(craftObjectData));
				return Disposable.Empty;
			});
		}

		public void RevertX(bool revert)
		{
			IsGameHudReverted = revert;
			RevertTransform(revert, transform);
			var textComponents = GetComponentsInChildren<Text>(true);
			foreach (var text in textComponents)
			{
				// Flips text under the HUD root a second time so that, combined with the root's
				// negative X scale, the text is not drawn mirrored.
				RevertTransform(revert, text.transform);
			}
		}
		
		/// <summary>
		/// Changes only the sign of X and keeps its magnitude, so calling it twice gives the same
		/// result. For example, scale 2 becomes -2 when reverted and stays 2 otherwise.
		/// </summary>
		private void RevertTransform(bool revert, Transform tr)
		{
			var scale = Mathf.Abs(tr.localScale.x);
			tr.localScale = tr.localScale.SetX(revert ? scale * -1 : scale);
		}
		
		private void OldObjectCraft(DragElementData objectData)
		{
			_lastCraftElement = objectData;
			DRARITEC.Audio.SoundExtensions.Play(ConfigSounds.OnCraft);
		}

		private void NewObjectCraft(DragElementData objectData)
		{
			newCraftEffect.OnAnimationEvent += NewCraftEffectOnAnimationEvent;
			newCraftEffect.gameObject.SetActive(true);
			
			_lastCraftElement = objectData;

			DRARITEC.Audio.SoundExtensions.Play(ConfigSounds.OnCraftNew);
		}

		/// <summary>
		/// With AnimationLoopCounterMax at 1, the first animation event already passes the check.
		/// </summary>
		private void NewCraftEffectOnAnimationEvent()
		{
			_animationLoopCounter++;
			if (_animationLoopCounter < AnimationLoopCounterMax)
				return;
			
			// Removed here because NewObjectCraft adds the handler again on every new craft, so
			// handlers would otherwise pile up.
			newCraftEffect.OnAnimationEvent -= NewCraftEffectOnAnimationEvent;
			newCraftEffect.gameObject.SetActive(false);
			
			// Reset so the next craft starts counting from zero.
			_animationLoopCounter = 0;

			CompleteCraftAnimation();
			
			var newObjectWindow = (NewObjectWindow)UiController.OpenWindow("NewObjectPopUp");
			newObjectWindow.InitWindow(_lastCraftElement);

			// Both Closing handlers read _lastCraftElement when the window closes, not when they
			// were added.
			newObjectWindow.Closing += () =>
			{
				var categoryData = GlobalConfig.GetCategoryByDragData(_lastCraftElement);
				PanelsController.UnlockCategory(categoryData);
			};
			newObjectWindow.Closing += OnCloseNewCraftWindow;
		}

		private void OnCloseNewCraftWindow()
		{
			//move to panel
			var seq = DOTween.Sequence();
			seq.Append(craftIcon.transform.DOMove(openPanelButton.transform.position, 0.5f, false));
			seq.Append(craftIcon.transform.DOScale(Vector3.zero, 0.5f));
			seq.OnComplete(()=>
			{
				// Ends the observable that OnCraft returned for this craft.
				_craftObserver.OnCompleted();
			});
		}

		private void CompleteCraftAnimation()
		{
			PanelsController.LockPanel(false);
			PanelsController.UpdateIconLock(_lastCraftElement.PrefabName);

			if (OnCompleteFirstCraftAnimation != null)
				OnCompleteFirstCraftAnimation(_lastCraftElement);

			var categoryData = GlobalConfig.GetCategoryByDragData(_lastCraftElement);
			// Records the crafted element's category as available in player progress.
			PlayerProgress.AddNewAvalibleCategory(categoryData.Type);
		}

		public void OpenNewCategory(CategoryData category)
		{
			PanelsController.UnlockCategory(category);
			
			if(OnCompleteOpenCategotyAnimation != null)
				OnCompleteOpenCategotyAnimation(category);
		}

		private void OnDestroy()
		{
			DragController.CreateMarker -= DragControllerCreateMarker;
			PanelsController.OnIconMoveToGame -= PanelOnIconMoveToGame;
			// Unity's object truth test, so removal is skipped when CraftController is missing or
			// destroyed.
			if (CraftController)
			{
				CraftController.CraftHandlers.Remove(this);
			}
		}

		private void PanelOnIconMoveToGame(IconController iconController)
		{
			dragIcon.sprite = iconController.DragElementData.Icon;
			dragIcon.gameObject.SetActive(true);
			_dragToGame = true;
		}
		
		private void DragControllerCreateMarker()
		{
			_dragToGame = false;
			dragIcon.gameObject.SetActive(false);
		}

		public void Update()
		{
			// Only a drag started by the panel's OnIconMoveToGame event moves the drag icon.
			if (!_dragToGame)
				return;
			
			// The icon follows the mouse position while the left button is held or any touch is
			// present. When neither holds, the drag counts as released and the icon is hidden.
			if (Input.GetMouseButton(0) || Input.touchCount > 0)
			{
				dragIcon.transform.position = Input.mousePosition;
			}
			else
			{
				_dragToGame = false;
				dragIcon.gameObject.SetActive(false);
			}
		}

		public void ClickToMainMenu()
		{
			// Subscribed before loading starts. LoadMainMenu removes itself, so it runs once per
			// click.
			SceneController.OnSceneLoaded += LoadMainMenu;
			UiController.ShowLoadingCircle();
			SceneController.LoadMainMenu();
		}
		
		private void LoadMainMenu()
		{
			SceneController.OnSceneLoaded -= LoadMainMenu;
			UiController.OpenWindow("MainMenuWindow");
			UiController.HideLoadingCircle();	
			Close();
		}
	}
}
