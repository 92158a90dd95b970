/*
 * Runs the in-game menu strip: a toggle button slides the row of buttons in and out along X, and
 * the other buttons open missions, settings behind parent control, save photos, or switch between
 * the regular and AR game scenes. Some buttons appear only later. On AR-capable devices, the AR
 * button shows once the tutorial controller reports completion, checked every frame. The missions
 * button shows once the tutorial is already complete or the "StepComplete" step arrives. The slide
 * distance depends on how many children of the row are active.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using DG.Tweening;
using DRARITEC.Save;
using DRARITEC.Unity.Extensions;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Log;
using Log = Utilities.Log.Log;

namespace DRARITEC.Cubes.UI
{
	public class MenuPanel : SceneObject
	{
		private const float DurationShowHide = 0.25f;

		[Dependency]
		public UIController UIController { get; set; }

		[Dependency]
		public PlayerProgress PlayerProgress { get; set; }

		[Dependency]
		public SceneController SceneController { get; set; }

		[Dependency]
		public DRARITEC.Game.LevelGenerateManager LevelGenerateManager { get; set; }
		
		[Dependency]
		public TutorialController TutorialController { get; set; }

		[SerializeField]
		private Button menuButton;
		[SerializeField]
		private Button ArButton;
		[SerializeField]
		private Button _settingsButton;
		[SerializeField]
		private Button _photoButton;
		[SerializeField]
		private Button _buttonMissions;

		[SerializeField] 
		private Button _buttonDebug;

		[Space]
		[SerializeField]
		private GridLayoutGroup _root;
		
		[SerializeField]
		private float _posStart;
		[SerializeField]
		private float _posOffset;

		private bool _isMenuShown;
		private Tweener _tweenerShowHide;
		private RectTransform _rootRectTransform;

		/// <summary>
		/// Assigning a new tween kills one that is still playing, so rapid toggles never leave two
		/// tweens driving the same anchored X.
		/// </summary>
		private Tweener TweenerShowHide
		{
			get { return _tweenerShowHide; }
			set
			{
				if (_tweenerShowHide != null && _tweenerShowHide.IsPlaying())
				{
					_tweenerShowHide.Kill();
				}
				_tweenerShowHide = value;
			}
		}

		public override void Awake()
		{
			base.Awake();
			menuButton.onClick.AddListener(OnClickButtonMenu);
			
			ArButton.gameObject.SetActive(false);
			if (Helpers.ARHelper.IsArSupported)
			{
				StartCoroutine(WaitForTutorialComplete());
			}

			if (_settingsButton != null)
			{
				_settingsButton.onClick.AddListener(ShowSettings);
			}

			if (_photoButton != null)
			{
				_photoButton.onClick.AddListener(OnPhotoButtonPressed);
			}

			if (PlayerProgress.IsTutorialComplete())
			{
				InitButtonMissions();
			}
			else
			{
				_buttonMissions.gameObject.SetActive(false);
				// AddTo ties the subscription to this component's lifetime.
				PlayerProgress.SubjectTutorialStepComplete
					.Subscribe(OnTutorialStepComplete)
					.AddTo(this);
			}

			_rootRectTransform = _root.GetComponent<RectTransform>();
			// The row starts hidden at _posStart on X, keeping its current Y.
			_rootRectTransform.anchoredPosition = new Vector2(_posStart, _rootRectTransform.anchoredPosition.y);

			_buttonDebug.gameObject.SetActive(false);
		}

		/// <summary>
		/// Checks once per frame end until the tutorial is complete, then shows the AR button.
		/// </summary>
		private IEnumerator WaitForTutorialComplete()
		{
			while (!TutorialController.IsTutorialComplete)
			{
				yield return new WaitForEndOfFrame();	
			}
			ArButton.gameObject.SetActive(true);
			if (ArButton != null)
			{
				ArButton.onClick.AddListener(LoadArScene);
			}
		}

		private void OnTutorialStepComplete(string stepId)
		{
			if (stepId != "StepComplete")
				return;
			InitButtonMissions();
		}

		private void InitButtonMissions()
		{
			_buttonMissions.gameObject.SetActive(true);
			_buttonMissions.onClick.AddListener(OnCkickButtonMissions);
		}
		
		private void OnPhotoButtonPressed()
		{
			MakeScreenShootAndSave();
		}
		
		private void MakeScreenShootAndSave()
		{
			StartCoroutine(Helpers.Camera.ScreenshotUtils.CaptureScreen(
				texture =>
				{
					// The callback given to SaveImageToPhotoLibrary opens a localized
					// photo-library permission message. When it is called is decided by that
					// helper.
					Helpers.Camera.ScreenshotUtils.SaveImageToPhotoLibrary(texture, () =>
					{
						var message = UnityUi.Localization.Localization.Get("PERMISSION_PHOTO_LIBRARY_NOT_FOUND");
						UIController.OpenMessageWindow(String.Empty, message);
					});
				}
				));
		}
		
		private void ShowSettings()
		{
			// The settings window opens only after the parent-control window reports success.
			ParentControlWindow parent = UIController.ShowParentControl(false);
			parent.OnSuccess += OpenSettingsWindow;
		}

		private void OpenSettingsWindow()
		{
			SettingsWindow settingsWindow = UIController.OpenWindow("SettingsWindow") as SettingsWindow;
		}

		private void LoadArScene()
		{
			// Saves the level and progress before switching, then loads "Game" when the current
			// scene is AR, otherwise "GameAr".
			LevelGenerateManager.SaveScene();
			PlayerProgress.Save();
			if (SceneController.IsAr == true)
			{
				new DebugConsole.SceneLoader("Game", true, null);
			}
			else
			{
				new DebugConsole.SceneLoader("GameAr", false, null);
			}
		}

		private void OnClickButtonMenu()
		{
			SetIsShown(!_isMenuShown);
		}

		private void OnClickButtonOptions()
		{
			ParentControlWindow parent = UIController.ShowParentControl(false);
			parent.OnSuccess += () => UIController.OpenWindow("SettingsWindow");
		}

		private void OnCkickButtonMissions()
		{
			UIController.OpenWindow("MissionPopUp");
			SetIsShown(false);
		}

		public void OnClickButtonScreenshot()
		{
			StartCoroutine(StartScreenShot());
		}

		private IEnumerator StartScreenShot()
		{
			// Hides the canvas and waits for the frame end so the capture is taken without UI. It
			// saves a timestamped PNG under the persistent data path, then waits another frame
			// before showing the canvas again.
			UIController.ShowCanvas(false);

			yield return new WaitForEndOfFrame();

			string path = Path.Combine(Application.persistentDataPath, "ScreenShot " + DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss") + ".png");

			Debug.Log("Screen save \n" + path);
			ScreenCapture.CaptureScreenshot(path);

			yield return new WaitForEndOfFrame();

			UIController.ShowCanvas(true);
		}

		private float GetTargetShowPosition()
		{
			// For example, with _posStart 0, _posOffset 20, cell width 100, spacing 10 and 4
			// active children: 0 - 20 - 110 × 4 = -460.
			return _posStart - _posOffset - (_root.cellSize.x + _root.spacing.x) * _root.transform.GetChildren().Count(c => c.gameObject.activeSelf);
		}

		private void SetIsShown(bool isShown)
		{
			// Repeated requests for the current state are ignored, so no tween is restarted.
			if (_isMenuShown == isShown) return;
			_isMenuShown = isShown;
			var targetX = _isMenuShown ? GetTargetShowPosition() : _posStart;
			TweenerShowHide = _rootRectTransform.DOAnchorPosX(targetX, DurationShowHide);
		}
	}
}
