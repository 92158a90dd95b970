using System.Linq;
using Assets.Scripts;
using Cubes.Craft;
using Cubes.prototype;
using DRARITEC;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Game;
using DRARITEC.Cubes.Missions;
using DRARITEC.Cubes.UI;
using DRARITEC.Cubes.Ui.Missions;
using DRARITEC.IAP;
using DRARITEC.MoveObject;
using DRARITEC.Save;
using DRARITEC.UI.Panel;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Cubes.Tests
{
    public class MissionTests : GameTest
    {
        private readonly ConfigMissions _config = Resources.Load<ConfigMissions>("Config/ConfigMissions");
        private readonly PlayerProgress _progress;
        private readonly MissionsController _missions;

        public MissionTests()
        {
            Host.Scenes = new[] { "Game", "MainMenu" };
            Container.RegisterInstance(_config);
            Container.RegisterInstance(ScriptableObject.CreateInstance<ConfigProducts>());
            Container.RegisterInstance(Resources.Load<CategoryDataContainer>("Config/CategoryDataContainer"));
            Container.RegisterInstance(Resources.Load<Settings>("Config/Settings"));
            Container.RegisterInstance<ITimeProvider>(new UtcTimeProvider());
            new GameObject("SceneController").AddComponent<SceneController>();
            _progress = Persistent<PlayerProgress>();
            _progress.Init();
            var ui = Persistent<UIController>();
            Persistent<GlobalConfig>();
            Persistent<CraftController>();
            Persistent<GameSettings>();
            Persistent<GameController>();
            ui.OpenWindow("GameHud");
            _missions = new GameObject("MissionsController").AddComponent<MissionsController>();
            _missions.Init();
        }

        [Fact]
        public void CraftingThePartTargetCompletesThePartForGood()
        {
            var part = _config.Missions[0].MissionParts[0];

            _missions.OnCraft(Piece(part.TargetId), false).Subscribe();

            Assert.True(_progress.IsMissionPartCompleted(part.Id));
            Host.Init(null, DataPath);
            var reloaded = new ProgressMissions();
            reloaded.Load();
            Assert.True(reloaded.IsMissionPartCompleted(part.Id));
        }

        [Fact]
        public void CompletingAPartKeepsTheLastPortalTimeForTheNextStart()
        {
            _missions.OnCraft(Piece(_config.Missions[0].MissionParts[0].TargetId), false).Subscribe();

            Host.Init(null, DataPath);
            var reloaded = new ProgressMissions();
            reloaded.Load();
            Assert.NotEqual(System.DateTime.MinValue, reloaded.LastPortalTime);
            Assert.Equal(_progress.LastPortalTime, reloaded.LastPortalTime);
        }

        [Fact]
        public void CraftingAnotherPieceCompletesNothing()
        {
            _missions.OnCraft(Piece("CUB002_BLUE"), true).Subscribe();

            Assert.DoesNotContain(_config.Missions.SelectMany(m => m.MissionParts), mp => _progress.IsMissionPartCompleted(mp.Id));
        }

        [Fact]
        public void OpeningAPartInTheRunningGameLoadsItsPresetWithOnlyItsElements()
        {
            Host.Reset();
            Host.Init(null, DataPath);
            ZPlayerPrefs.SetString("ProgressTutorial", "{\"_tutorialStepComplete\":[\"StepComplete\"]}");
            StartGame();
            Host.RunSeconds(6f);
            var part = _config.Missions[1].MissionParts[0];

            Object.FindObjectOfType<MissionsController>().OpenMissionPart(part);
            Host.RunSeconds(6f);

            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.Equal(part.PresetContainer.GetDragObjects().Select(d => d.PrefabID).OrderBy(id => id),
                Object.FindObjectOfType<GameController>().DragObjects.Select(d => d.Id).OrderBy(id => id));
            Assert.Equal(part.AvailableObjectIds, Object.FindObjectsOfType<IconController>().Select(i => i.DragElementData.PrefabName).Distinct().OrderBy(id => id));
        }

        [Fact]
        public void CraftingAMissionLastPartShowsTheMissionCompletedWhenTheStripIsDone()
        {
            var parts = _config.Missions[0].MissionParts;
            _progress.SetMissionPartCompleted(parts[0].Id);
            var done = false;
            var log = new System.Collections.Generic.List<string>();
            Application.logMessageReceived += (condition, stack, type) => log.Add(condition);

            _missions.OnCraft(Piece(parts[1].TargetId), false).Subscribe(_ => { }, () => done = true);
            Host.RunSeconds(6);

            Assert.True(done);
            Assert.NotNull(Object.FindObjectOfType<ViewMissionsWindow>());
            Assert.Contains("AppMetrica: event Mission {\"Done\": \"1\"}", log);
        }

        [Fact]
        public void LeavingTheSceneReturnsToTheOwnLevel()
        {
            _progress.SetMission(_config.Missions[0].MissionParts[1]);

            SceneManager.LoadScene("MainMenu");
            Host.Frame();

            Assert.False(_progress.IsLevelContainerExternal);
        }

        private static BaseDragObject Piece(string id)
        {
            var piece = new GameObject(id).AddComponent<BaseDragObject>();
            piece.SetId(id);
            return piece;
        }

        private static T Persistent<T>() where T : Component
        {
            var component = new GameObject(typeof(T).Name).AddComponent<T>();
            Object.DontDestroyOnLoad(component.gameObject);
            return component;
        }
    }
}
