/*
 * Builds the scrolling mission list: each mission's parts are resolved from config and saved
 * progress into pairs of element data and a completed flag, pushed into the ViewMission rows and
 * their images, and the list is scrolled to the mission currently in play. The no-argument Init
 * reads the injected dependencies and runs from Start unless Init was already called.
 * SetMissionCompleted then plays a chain: show the finished mission, fade in its last part and
 * images, and, if a next mission exists, scroll to it and fade it in. FocusViewMission computes
 * the scroll offset that centres a row in the viewport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DRARITEC.Cubes.Config;
using DRARITEC.Save;
using DRARITEC.UI.Panel;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.Ui.Missions
{
    public class ViewMissionsWindow: SceneObject
    {
        [SerializeField] private VerticalLayoutGroup _content;
        [SerializeField] private RectTransform _viewport;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private ViewMission[] _viewsMissions;
        [SerializeField] private DRARITEC.Cubes.UI.ViewMissionPartImage[] _viewMissionImages;
        [Dependency] public ConfigMissions ConfigMissions { get; private set; }
        [Dependency] public PlayerProgress PlayerProgress { get; private set; }
        [Dependency] public GlobalConfig GlobalConfig { get; private set; }

        public ViewMission[] ViewsMissions => _viewsMissions;
        /// <summary>
        /// Set by the array overload of Init, which itself does not check it; only the
        /// parameterless Init skips when it is true.
        /// </summary>
        private bool _inited;
        private KeyValuePair<DragElementData, bool>[][] _datasCompleted;
        private const float DurationFocusMission = 1;
        
        private void Start()
        {
            Init();
        }

        /// <summary>
        /// Инициализация используя конфиг
        /// </summary>
        public void Init()
        {
            if(_inited) return;
            Init(ConfigMissions.Missions.Select(m => m.MissionParts.Select(mp =>
                new KeyValuePair<DragElementData, bool>(GlobalConfig.GetDragElementDataByPrefabName(mp.TargetId), PlayerProgress.IsMissionPartCompleted(mp.Id))).ToArray()).ToArray());
        }
        
        /// <summary>
        /// Инициализация на основе входящих данных
        /// </summary>
        public void Init(KeyValuePair<DragElementData, bool>[][] datasCompleted)
        {
            _inited = true;
            _datasCompleted = datasCompleted;
            // Stays -1 when no mission has all parts completed, which makes mission 0 the active
            // one.
            var lastCompletedIndex = -1;
            for (int i = 0; i < _datasCompleted.Length && i < _viewsMissions.Length; i++)
            {
                _viewsMissions[i].SetIcons(_datasCompleted[i]);
                if(_datasCompleted[i].All(kvp => kvp.Value))
                {
                    lastCompletedIndex = i;
                }
            }

            for (int i = 0; i < _datasCompleted.Length && i < _viewMissionImages.Length; i++)
            {
                _viewMissionImages[i].SetImageActive(_datasCompleted[i].All(kvp => kvp.Value));
            }

            //Активация миссии, которая горит на текущий момент
            var activeIndex = lastCompletedIndex == _datasCompleted.Length - 1 ? lastCompletedIndex : lastCompletedIndex + 1;
            // activeIndex is the mission after the last fully completed one, or that mission
            // itself when it is the final one; e.g. with 4 missions and mission 1 completed,
            // activeIndex is 2, so rows 0 to 2 get full alpha and row 3 gets 0.4.
            for (int i = 0; i < _viewsMissions.Length; i++)
            {
                _viewsMissions[i].SetAvailable(i <= activeIndex);
            }
            //Фокусировка на текущей_миссии
            FocusViewMission(_viewsMissions[activeIndex], true).Subscribe();
        }

        public void SetMissionCompleted(int index)
        {
            // The finished mission is snapped into view immediately, before any animation starts.
            FocusViewMission(_viewsMissions[index], true).Subscribe();
            IObservable<Unit> tweenAvailable;

            if (index < _viewsMissions.Length - 1)
            {
                var indexNext = index + 1;
                // Dimmed at once so the later SetAvailable tween fades it from 0.4 up to 1.
                _viewsMissions[indexNext].SetAvailable(false);
               tweenAvailable = Observable.Concat(FocusViewMission(_viewsMissions[indexNext], false),
                    _viewsMissions[indexNext].SetAvailable());
            }
            else
            {
                // After the last mission there is nothing to unlock, so the chain ends with the
                // completion animations.
                tweenAvailable = Observable.Empty<Unit>();
            }            
            // Hidden first; SetImageCompleted reactivates it and fades it in from its start alpha.
            _viewMissionImages[index].SetImageActive(false);
            // Concat subscribes to each step only after the previous one completes: the mission's
            // last part fades to completed and its done image fades in, then the mission image
            // fades in, then the next mission is scrolled to and lit.
            Observable.Concat(_viewsMissions[index].SetCompleted(_datasCompleted[index].Length - 1), 
	            _viewMissionImages[index].SetImageCompleted(),
	            tweenAvailable).Subscribe();
        }

        private IObservable<Unit> FocusViewMission(ViewMission viewMission, bool immediate)
        {
            // The layout walk uses the row's sibling index, since offsets follow the content's
            // actual child order.
            var targetSiblingIndex = viewMission.transform.GetSiblingIndex();
            var contentRT = _content.GetComponent<RectTransform>();
            // Sums top padding, the height plus spacing of each earlier child, and half the
            // target's height, giving the target's centre measured from the content top.
            float sumSize = _content.padding.top;
            for (int i = 0; i <= targetSiblingIndex; i++)
            {
                var child = contentRT.GetChild(i).GetComponent<RectTransform>();
                if (i == targetSiblingIndex)
                {
                    sumSize += child.sizeDelta.y/2;
                }
                else
                {
                    sumSize += child.sizeDelta.y;
                    sumSize += _content.spacing;
                }
            }

            // Subtracting half the viewport puts that centre mid-viewport, and the clamp keeps the
            // offset within the scroll range; e.g. padding 10, two earlier rows of 100 with
            // spacing 20, target 100 tall, viewport 300: 10 + 240 + 50 - 150 = 150.
            sumSize -= _viewport.rect.height / 2;
            sumSize = Mathf.Clamp(sumSize, 0, contentRT.sizeDelta.y - _viewport.rect.height);
            var target = new Vector2(contentRT.anchoredPosition.x, sumSize);
            // The target is computed at call time but applied only on subscription: immediate sets
            // it and completes at once, otherwise DOAnchorPos tweens to it over
            // DurationFocusMission.
            return Observable.Create<Unit>(observer =>
            {
                if (immediate)
                {
                    contentRT.anchoredPosition = target;
                    observer.OnCompleted();
                    return Disposable.Empty;
                }
                
                contentRT.DOAnchorPos(target, DurationFocusMission).OnComplete(observer.OnCompleted);
                return Disposable.Empty;
            });
        }
     
    }
}
