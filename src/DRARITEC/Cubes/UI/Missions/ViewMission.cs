/*
 * Displays one mission as a row of part views plus a done image, and runs its completion and
 * unlocking as UniRx observables driven by DOTween tweens. SetIcons fills the parts from per-part
 * icon data and completed flags; SetCompleted fades one part to completed, then fades the done
 * image in; the two SetAvailable overloads dim the whole row or fade it back through its canvas
 * group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DRARITEC.UI.Panel;
using DRARITEC.Unity.Extensions;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace DRARITEC.Cubes.Ui.Missions
{
    public class ViewMission : MonoBehaviour
    {
        [SerializeField] private UI.ViewMissionPart[] _viewMissionParts;
        [SerializeField] private Image _imageDone;
        [SerializeField] private CanvasGroup _canvasGroup;
        private const float DurationChangeColor = 1f;


        public void SetIcons(KeyValuePair<DragElementData, bool>[] datasCompleted)
        {
            // The done image is only switched on here, never off, and only when every part is
            // completed; an empty array counts as all completed.
            if (datasCompleted.All(dc => dc.Value))
            {
                _imageDone.gameObject.SetActive(true);
            }
            
            // Parts are matched by index, so the array must be no longer than _viewMissionParts.
            for (var i = 0; i < datasCompleted.Length; i++)
            {
                var kvp = datasCompleted[i];
                _viewMissionParts[i].SetSprites(kvp.Key.Icon, kvp.Key.UnCountIcon, kvp.Value);
            }
        }

        /// <summary>
        /// Устанавливает завершение миссии и возвращает IObserver о завершении анимации
        /// </summary>
        public IObservable<Unit> SetCompleted(int index)
        {
            // Alpha is zeroed at call time so the done image is invisible before SetColorCompleted
            // fades it to 1.
            _imageDone.color = _imageDone.color.SetAlpha(0); 
            return Observable.Concat(_viewMissionParts[index].SetCompleted(), SetColorCompleted());
        }

        private IObservable<Unit> SetColorCompleted()
        {
            return Observable.Create<Unit>(observer =>
            {
                 // Only OnCompleted is signalled, with no OnNext, so a Concat moves to its next
                 // step when the fade ends.
                 DOTween.ToAlpha(() => _imageDone.color, c => _imageDone.color = c, 1f, DurationChangeColor).OnComplete(observer.OnCompleted);
                 return Disposable.Empty;
            });
        }

        public void SetAvailable(bool available)
        {
            _canvasGroup.alpha = available ? 1 : 0.4f;
        }

        public IObservable<Unit> SetAvailable()
        {
            return Observable.Create<Unit>(observer =>
            {
                DOTween.To(() => _canvasGroup.alpha, a => _canvasGroup.alpha = a, 1f, DurationChangeColor).OnComplete(observer.OnCompleted);
                return Disposable.Empty;
            });
        }
    }
}
