/*
 * Shows one mission part as two stacked images, completed and not completed, plus an effect object
 * that can be toggled. SetSprites assigns both sprites and shows only the one matching the current
 * state at full alpha; SetCompleted cross-fades to the completed image as an observable that
 * completes when the fade ends.
 */
using System;
using DG.Tweening;
using DRARITEC.Unity.Extensions;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
    public class ViewMissionPart : MonoBehaviour
    {
        [SerializeField] private Image _imageCompleted;
        [SerializeField] private Image _imageUnCompleted;
        [SerializeField] private GameObject _fx;

        private const float DurationCompletion = 1;
        
        public void SetSprites(Sprite completed, Sprite uncompleted, bool isCompleted)
        {
            _imageCompleted.sprite = completed;
            _imageCompleted.gameObject.SetActive(isCompleted);
            // Alpha is reset to 1 because SetCompleted leaves the uncompleted image faded to 0.
            _imageCompleted.color = _imageCompleted.color.SetAlpha(1);
            _imageUnCompleted.sprite = uncompleted;
            _imageUnCompleted.gameObject.SetActive(!isCompleted);
            _imageUnCompleted.color = _imageUnCompleted.color.SetAlpha(1);
        }

        public IObservable<Unit> SetCompleted()
        {
            return Observable.Create<Unit>(observer =>
            {
                _imageCompleted.gameObject.SetActive(true);
                _imageCompleted.color = _imageCompleted.color.SetAlpha(0);
                // Both fades run in parallel for DurationCompletion; completion is reported from
                // the fade-out, after it deactivates the uncompleted image.
                DOTween.ToAlpha(() => _imageCompleted.color, c => _imageCompleted.color = c, 1, DurationCompletion);
                DOTween.ToAlpha(() => _imageUnCompleted.color, c => _imageUnCompleted.color = c, 0, DurationCompletion).OnComplete(() =>
                {
                    _imageUnCompleted.gameObject.SetActive(false);
                    observer.OnCompleted();
                });
                return Disposable.Empty;
            });
        }

        public void SetFxActive(bool active)
        {
            _fx.SetActive(active);
        }
    }
}
