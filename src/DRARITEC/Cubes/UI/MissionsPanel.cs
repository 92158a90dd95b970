/*
 * Shows mission progress as a fading panel of part icons and one image per mission. SetIcons fills
 * the views before the panel is shown. SetCompleted chains four steps into one observable: a
 * fade-in, the completion animation of one part, the mission image's completion when that part is
 * the last, and a fade-out. PulseImage starts an endless scale pulse and keeps its current tween
 * in _tweenerPulse, so SetCompleted can stop the pulse when it is subscribed.
 */
using System;
using System.Collections.Generic;
using Cubes.prototype;
using DG.Tweening;
using DRARITEC.Cubes;
using DRARITEC.Save;
using DRARITEC.UI.Panel;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
	public class MissionsPanel : MonoBehaviour
	{
		
		private const float DurationShowHide = 0.3f;
		private const float DurationPulse = 1f;
		private const float ScalePulse = 1.2f;
		
		[SerializeField] private ViewMissionPart[] _missionPartIconViews; 
		[SerializeField] private ViewMissionPartImage[] _viewMissionPartImages;
		[SerializeField] private CanvasGroup _canvasGroup;
		[SerializeField] private Button _button;

		private Tweener _tweenerPulse;
		public Button Button => _button;

		/// <summary>
		/// Starts transparent and inactive, so the first SetHidden(false) fades in from zero.
		/// </summary>
		private void Awake()
		{
			_canvasGroup.alpha = 0;
			gameObject.SetActive(false);

		}

		/// <summary>
		/// Nothing runs until subscription. The observable emits no values and completes after the
		/// 0.3 s fade; when hiding, the object is deactivated just before completion. Disposing the
		/// subscription does not stop the tween.
		/// </summary>
		public IObservable<Unit> SetHidden(bool hidden)
		{
			return Observable.Create<Unit>(obs =>
			{
				if(!hidden)
					gameObject.SetActive(true);
				
				DOTween.To(() => _canvasGroup.alpha, a => _canvasGroup.alpha = a, hidden ? 0 : 1, DurationShowHide).OnComplete(() =>
				{
					if (hidden)
						gameObject.SetActive(false);
					
					obs.OnCompleted();
					
				});
				return Disposable.Empty;
			});
			
		}

		/// <summary>
		/// Views are matched by index, so datasCompleted must not be longer than
		/// _missionPartIconViews. Only the mission image at indexMission is left active.
		/// </summary>
		public void SetIcons(KeyValuePair<DragElementData, bool>[] datasCompleted, int indexMission)
		{
			for (int i = 0; i < datasCompleted.Length; i++)
			{
				var data = datasCompleted[i];
				_missionPartIconViews[i].SetSprites(data.Key.Icon, data.Key.UnCountIcon, data.Value);
			}
			
			for (int i = 0; i < _viewMissionPartImages.Length; i++) 
				_viewMissionPartImages[i].SetImageActive(indexMission == i);
		}

		/// <summary>
		/// With three part views, indexMissionPart 2 is the last, so the mission image animation
		/// runs before hiding; for 0 or 1 an empty step is used instead.
		/// </summary>
		public IObservable<Unit> SetCompleted(int indexMissionPart, int indexMission)
		{
			return SetHidden(false)
				    .Delay(TimeSpan.FromSeconds(1f))
				    .Concat(_missionPartIconViews[indexMissionPart].SetCompleted().Delay(TimeSpan.FromSeconds(1f)),
					    indexMissionPart == _missionPartIconViews.Length - 1 
						    ?_viewMissionPartImages[indexMission].SetImageCompleted().Delay(TimeSpan.FromSeconds(1f))
						    : Observable.Empty<Unit>(),
					    SetHidden(true))
				    .DoOnSubscribe(() =>
				    {
					    if (_tweenerPulse != null && _tweenerPulse.IsPlaying())
						    _tweenerPulse.Kill();
					    
				    });
		}

		public void PulseImage(int index)
		{
			var view = _missionPartIconViews[index];
			
			view.SetFxActive(true);
			PulseTransform(view.transform);
		}

		/// <summary>
		/// Each half of the pulse takes 0.5 s. The return tween replaces _tweenerPulse and its
		/// completion restarts the cycle from startScale, so the loop runs until the current tween
		/// is killed.
		/// </summary>
		private void PulseTransform(Transform tr)
		{
			var startScale = tr.localScale;
			_tweenerPulse = tr.DOScale(startScale * ScalePulse, 0.5f).OnComplete(() => _tweenerPulse = tr.DOScale(startScale, 0.5f).OnComplete(() => PulseTransform(tr)));
		}
	}
}
