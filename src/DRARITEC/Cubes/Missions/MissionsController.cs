/*
 * Runs the missions. The current part is the open preset's part, or else the first part not yet
 * completed. Init shows the current mission's parts on the HUD strip (by itself once the GameHud
 * is open in "Game"; ArSceneManager calls it in AR) and lets the strip open the missions window.
 * Crafting the current part's target completes and saves the part and plays the strip's animation;
 * after a mission's last part the missions window shows it too and the statistic is sent.
 * OpenMissionPart reloads "Game" with the part's preset as the level; leaving the scene any other
 * way returns to the player's own level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cubes.Craft;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.DebugConsole;
using DRARITEC.Cubes.UI;
using DRARITEC.Cubes.Ui.Missions;
using DRARITEC.MoveObject;
using DRARITEC.Save;
using DRARITEC.UI.Panel;
using Statistics;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;

namespace DRARITEC.Cubes.Missions
{
    public class MissionsController : SceneObject, ICraftHandler
    {
        [Dependency]
        public ConfigMissions ConfigMissions { get; private set; }
        [Dependency]
        public PlayerProgress PlayerProgress { get; private set; }
        [Dependency]
        public GlobalConfig GlobalConfig { get; private set; }
        [Dependency]
        public UIController UIController { get; private set; }
        [Dependency]
        public SceneController SceneController { get; private set; }
        [Dependency]
        public CraftController CraftController { get; private set; }

        private bool _inited;
        private bool _isMissionPartOpening;

        private GameHud GameHud => (GameHud)UIController.GetWindow(typeof(GameHud));

        private DataMissionPart CurrentPart => PlayerProgress.IsLevelContainerExternal
            ? PlayerProgress.MissionPart
            : ConfigMissions.Missions.SelectMany(m => m.MissionParts).FirstOrDefault(mp => !PlayerProgress.IsMissionPartCompleted(mp.Id));

        public override void Awake()
        {
            base.Awake();
            CraftController.CraftHandlers.Add(this);
        }

        private void Update()
        {
            if (!_inited && SceneController.IsGameSceneLoaded && GameHud != null)
                Init();
        }

        public void Init()
        {
            if (_inited)
                return;
            _inited = true;
            GameHud.MissionsPanel.Button.onClick.AddListener(() => UIController.OpenWindow(UiConsts.WindowMissions));
            ShowCurrentMission();
        }

        public void OpenMissionPart(DataMissionPart missionPart)
        {
            _isMissionPartOpening = true;
            PlayerProgress.SetMission(missionPart);
            new SceneLoader("Game");
        }

        public IObservable<Unit> OnCraft(BaseDragObject dragObject, bool isNewCraft)
        {
            var part = CurrentPart;
            if (part == null || PlayerProgress.IsMissionPartCompleted(part.Id) || dragObject.Id != part.TargetId)
                return Observable.Empty<Unit>();

            var mission = ConfigMissions.Missions.First(m => m.MissionParts.Contains(part));
            var missionIndex = ConfigMissions.Missions.IndexOf(mission);
            PlayerProgress.SetMissionPartCompleted(part.Id);
            var isMissionCompleted = mission.MissionParts.All(mp => PlayerProgress.IsMissionPartCompleted(mp.Id));
            if (isMissionCompleted)
                StatisticMission.SetMissionComplete(missionIndex + 1);

            return GameHud.MissionsPanel.SetCompleted(mission.MissionParts.IndexOf(part), missionIndex)
                .DoOnCompleted(() =>
                {
                    if (isMissionCompleted)
                        ShowMissionCompleted(missionIndex);
                    ShowCurrentMission();
                });
        }

        private void ShowCurrentMission()
        {
            var part = CurrentPart;
            if (part == null || PlayerProgress.IsMissionPartCompleted(part.Id))
                return;
            var mission = ConfigMissions.Missions.First(m => m.MissionParts.Contains(part));
            var datasCompleted = mission.MissionParts.Select(mp => new KeyValuePair<DragElementData, bool>(
                GlobalConfig.GetDragElementDataByPrefabName(mp.TargetId), PlayerProgress.IsMissionPartCompleted(mp.Id))).ToArray();
            GameHud.MissionsPanel.SetIcons(datasCompleted, ConfigMissions.Missions.IndexOf(mission));
            GameHud.MissionsPanel.SetHidden(false).Subscribe();
        }

        private void ShowMissionCompleted(int missionIndex)
        {
            var viewMissionsWindow = UIController.OpenWindow(UiConsts.WindowMissions).GetComponent<ViewMissionsWindow>();
            viewMissionsWindow.Init();
            viewMissionsWindow.SetMissionCompleted(missionIndex);
        }

        private void OnDestroy()
        {
            if (CraftController)
                CraftController.CraftHandlers.Remove(this);
            // Leaving the scene leaves the preset, except when a part is being opened.
            if (!_isMissionPartOpening)
                PlayerProgress.SetMission(null);
        }
    }
}
