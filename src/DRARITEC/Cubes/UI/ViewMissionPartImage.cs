/*
 * Controls a single mission image: shows or hides it, or reveals it as an observable that fades it
 * from a configurable start alpha to fully opaque.
 */
using System;
using DG.Tweening;
using DRARITEC.Unity.Extensions;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
    public class ViewMissionPartImage : MonoBehaviour
    {
        [SerializeField] private Image _image;
        [SerializeField] private float _alphaStart;

        private const float DurationShow = 1;
        
        public void SetImageActive(bool active)
        { 
            _image.gameObject.SetActive(active);
        }

        public IObservable<Unit> SetImageCompleted()
        {
            return Observable.Create<Unit>(observer =>
            {
                _image.gameObject.SetActive(true);
                // _alphaStart is clamped into 0..1 so an out-of-range inspector value still gives
                // a valid start alpha.
                _image.color = _image.color.SetAlpha(Mathf.Clamp01(_alphaStart));
                var tweener = DOTween.ToAlpha(() => _image.color, c => _image.color = c, 1, DurationShow).OnComplete(observer.OnCompleted);
                // Disposing the subscription kills the fade if it is still playing.
                return Disposable.Create(() =>
                {
                    if (tweener.IsPlaying()) tweener.Kill();
                });
            });
        }
    }
}
