/*
 * Runs the category switch animation. SelectNewPanel clones the requested panel at the fake
 * container's position, replacing any earlier clone, and sets the "Rotate" trigger. When
 * OnCompleteRotate runs, it raises OnCompleteAnimation, which PanelsController uses to commit the
 * real panel, and then destroys the clone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.UI.Panel
{
	public class PanelAnimator : MonoBehaviour
	{
		[SerializeField] private Transform _fakePanelContainer;
		public event Action OnCompleteAnimation;
		
		private Animator _animator;
		private GameObject _fakePanel;
		

		
		public void SelectNewPanel(ElementTypes type, Dictionary<ElementTypes, RectTransform> panelsContent)
		{
			var prefabContent = panelsContent[type];

			if (_fakePanel != null)
			{
				Destroy(_fakePanel.gameObject);
			}
			
			var cont = Instantiate(prefabContent.gameObject, _fakePanelContainer.transform.parent);
			cont.transform.localPosition = _fakePanelContainer.transform.localPosition;
			cont.name = type + "FakePanels";
			_fakePanel = cont;
			_fakePanel.SetActive(true);
			
			if (_animator == null)
			{
				// Looked up on first use only.
				_animator = GetComponent<Animator>();
			}
			
			_animator.SetTrigger("Rotate");
			
		}
		
		private void OnCompleteRotate()
		{
			OnCompleteAnimation?.Invoke();
			
			if (_fakePanel != null)
			{
				Destroy(_fakePanel.gameObject);
			}
		}
		
	}
}
