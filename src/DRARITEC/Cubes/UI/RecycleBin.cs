/*
 * Fades a recycle bin control in and out. Showing activates it and enables raycasts before the 0.5
 * s fade; hiding disables both only when the fade ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
	public class RecycleBin : MonoBehaviour
	{
		[SerializeField] private Button _button;
		[SerializeField] private CanvasGroup _canvasGroup;
		[SerializeField] private GameObject _root;

		private const float DurationTurnOnOff = 0.5f;

		private Tweener _tweener;

		public Button Button => _button;

		/// <summary>
		/// Assigning kills a tween that is still playing, so a show that interrupts a fade-out also
		/// cancels that fade-out's deactivation callback.
		/// </summary>
		private Tweener Tweener
		{
			get => _tweener;
			set
			{
				if (_tweener != null && _tweener.IsPlaying())
					_tweener.Kill();
				_tweener = value;
			}
		}

		private void Start()
		{
			_canvasGroup.alpha = 0f;
			_canvasGroup.blocksRaycasts = false;
			_root.SetActive(false);
		}

		public void SetActive(bool active)
		{
			if (active)
			{
				_root.SetActive(true);
				_canvasGroup.blocksRaycasts = true;
			}

			Tweener = DOTween.To(() => _canvasGroup.alpha, a => _canvasGroup.alpha = a, active ? 1 : 0, DurationTurnOnOff);
			
			if(!active)
				Tweener.OnComplete(() =>
				{
					_root.SetActive(false);
					_canvasGroup.blocksRaycasts = false;
				});
		}
	}
}
