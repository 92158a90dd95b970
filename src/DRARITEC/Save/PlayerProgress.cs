/*
 * Central entry point to saved player state, holding four persisted parts: tutorial steps,
 * unlocked items and categories, the player's scene and completed missions. Init loads every part
 * once and, if the tutorial's "StepComplete" step is not recorded, wipes them all. LevelContainer
 * normally points at the player's scene, but SetMission can switch it to a mission preset. While a
 * preset is active, scene-editing calls do nothing, so the preset is never written into the
 * player's save. Every other member reads the parts created by Init, so Init must run first.
 */
using System;
using System.Linq;
using Assets.Scripts;
using DRARITEC.Cubes;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Purchases;
using DRARITEC.IAP;
using DRARITEC.MoveObject;
using DRARITEC.UI.Panel;
using Statistics;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Save
{
    public class PlayerProgress : SceneObject
    {
        /// <summary>
        /// Raised once, at the end of the first Init, after the parts are loaded.
        /// </summary>
        public event Action OnInit = delegate { };

        [Dependency]
        public ITimeProvider TimeProvider { get; private set; }

        private ProgressScene _progressScene;
        private ProgressItems _progressItems;
        private ProgressTutorial _progressTutorial;
        private ProgressMissions _progressMissions;

        private readonly Subject<string> _subjectTutorialStepComplete = new Subject<string>();
        public Subject<string> SubjectTutorialStepComplete => _subjectTutorialStepComplete;
        
        /// <summary>
        /// Filled once by SetProgressParts; its order (tutorial, items, scene, missions) is the
        /// order used by Load, Save, Reset and SetSubscriptionProgress.
        /// </summary>
        private System.Collections.Generic.List<ProgressPart> _progressParts = new System.Collections.Generic.List<ProgressPart>();

        public ILevelContainer LevelContainer { get; private set; }
        public DataMissionPart MissionPart { get; private set; }
        public bool IsEmpty => _progressScene.IsEmpty;
        /// <summary>
        /// Reads LevelContainer, so during a mission this is the preset's border level, not the
        /// saved one.
        /// </summary>
        public int BorderLevel => LevelContainer.GroundBorderLevel;

        /// <summary>
        /// Set by SetMission to one past the largest X index of any cell in the preset.
        /// </summary>
        public int ExternalBorderValue { get; private set; }
        public DateTime LastPortalTime
        {
            get => _progressMissions.LastPortalTime;
            set => _progressMissions.LastPortalTime = value;
        }

        public bool IsLevelContainerExternal { get; private set; }
        public bool IsInited { get; private set; }

        #region init

        public void Init()
        {
            // Guards against repeated calls, which would rebuild the parts and append them to
            // _progressParts a second time.
            if (IsInited)
                return;
            IsInited = true;
            LoadProgress();
            // Starts on the player's own scene; only SetMission makes the container external.
            LevelContainer = _progressScene;
            OnInit();
        }

        public void ResetSceneProgress(int borderValue)
        {
            if (IsLevelContainerExternal)
            {
                Debug.LogError($"Can't reset progress while in preset.");
                return;
            }
            _progressScene.ResetProgressAndSetGround("TER001_GRASS", borderValue);
        }
        #endregion

        #region missions
        public void SetMission(DataMissionPart missionPart)
        {
            MissionPart = missionPart;
            if (missionPart == null)
            {
                SetLevelContainer(null);
                return;
            }
            SetLevelContainer(missionPart.PresetContainer);
            // Example: preset cells at X = 0, 2 and 4 give 5. Max needs at least one index in the
            // preset; on an empty sequence it throws.
            ExternalBorderValue = LevelContainer.GetDragObjects().SelectMany(d => d.Indexes).Select(i => i.X).Max() + 1;
        }
        #endregion

        #region items
        public bool IsObjectAvailable(string id)
        {
            return _progressItems.IsObjectAvailable(id);
        }

        public bool IsCategoryAvailable(ElementTypes type)
        {
            return _progressItems.IsCategoryAvailable(type);
        }

        public bool IsAnyCategoryAvailable()
        {
            return _progressItems.IsAnyCategoryAvailable();
        }

        public void AddNewAvalibleElement(string objectId)
        {
            // The statistics event is sent on every call, even when the object was already
            // available and AddNewObject changes nothing.
            StatisticsSender.SendEvent(StatisticsEventType.Combination, StatisticsEventData.new_count);
            _progressItems.AddNewObject(objectId);
        }

        public void AddNewAvalibleCategory(ElementTypes type)
        {
            _progressItems.AddNewCategory(type);
        }
        #endregion

        #region tutorial
        public bool IsTutorialComplete()
        {
            return IsTutorialStepComplete("StepComplete");
        }

        public bool IsTutorialStepComplete(string stepId)
        {
            return _progressTutorial.IsStepComplete(stepId);
        }

        public void CompleteTutorialStep(string step)
        {
            _progressTutorial.AddCompletedStep(step);
            // Subscribers are notified on every call, including for steps already recorded, which
            // AddCompletedStep ignores.
            _subjectTutorialStepComplete.OnNext(step);
        }
        #endregion

        public void AddDragObject(BaseDragObject dragObject)
        {
            // Edits made while a mission preset is loaded are not saved.
            if (IsLevelContainerExternal)
                return;
            _progressScene.AddDragObject(dragObject);
        }

        public void RemoveDragObject(BaseDragObject dragObject)
        {
            if (IsLevelContainerExternal)
                return;
            _progressScene.RemoveDragObject(dragObject);
        }

        public void SetBorderLevel(int level)
        {
            if (IsLevelContainerExternal)
                return;
            _progressScene.GroundBorderLevel = level;
        }

        public void SetMissionPartCompleted(string missionPartId) 
        {
            _progressMissions.SetMissionPartCompleted(missionPartId);
            // Completing a part also stamps the portal time with the current UTC time, and that
            // setter saves the missions part again.
            _progressMissions.LastPortalTime = TimeProvider.GetUtcNow();
        }

        public bool IsMissionPartCompleted(string missionPartId) 
        {
            return _progressMissions.IsMissionPartCompleted(missionPartId);
        }

        public void ResetProgress()
        {
            foreach (var progressPart in _progressParts)
            {
                // Reset deletes each part's stored key and restores its in-memory defaults.
                progressPart.Reset();
            }
        }

        public void Save()
        {
            foreach (var progressPart in _progressParts)
            {
                progressPart.Save();
            }
        }

        public void SetSubscriptionProgress()
        {
            foreach (var progressPart in _progressParts)
            {
                // Only parts implementing IProgressSubscription switch to subscription mode; the
                // others are skipped.
                if (progressPart is IProgressSubscription subscriptionPart)
                    subscriptionPart.SetSubscription();
            }
        }

        #region private

        private void SetLevelContainer(ILevelContainer levelContainer)
        {
            if (levelContainer == null)
            {
                LevelContainer = _progressScene;
                IsLevelContainerExternal = false;
            }
            else
            {
                LevelContainer = levelContainer;
                IsLevelContainerExternal = true;
            }
        }

        private void LoadProgress()
        {
            // The subscription flag is read once here and passed to the two subscription-aware
            // parts.
            var isSubscription = PurchaseInfoProvider.Instance.IsSubscriptionPurchased;
            _progressTutorial = new ProgressTutorial();
            _progressItems = new ProgressItems(isSubscription);
            _progressScene = new ProgressScene(isSubscription);
            _progressMissions = new ProgressMissions();
            

            SetProgressParts();
            foreach (var progressPart in _progressParts)
                progressPart.Load();
            

            // A save without the final tutorial step is treated as unfinished: every part, the
            // tutorial included, is wiped from storage and memory.
            if (!IsTutorialStepComplete("StepComplete")) 
                ResetProgress();
        }

        private void SetProgressParts()
        {
            _progressParts.Add(_progressTutorial);
            _progressParts.Add(_progressItems);
            _progressParts.Add(_progressScene);
            _progressParts.Add(_progressMissions);
        }

        #endregion
    }
}
