/*
 * The game's start: the component in the first scene. Awake fills the dependency container (the
 * config assets, the prefabs and services injected by type), makes it the builder of scene and
 * dependency objects, and builds the objects kept across scenes. Then each scene's objects are
 * built when it loads: every object of a scene is made under one inactive root, so that all of them
 * exist when the first of them wakes. An object is the prefab Prefabs/<name> when Resources has one,
 * else a blank object with the listed components. PlayerProgress is handed out initialised, so
 * progress is loaded before it is first read; the scene "Start" loads the game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Ar;
using Assets.Scripts.Entity;
using Cubes.Craft;
using Cubes.prototype;
using DRARITEC.Audio;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.DebugConsole;
using DRARITEC.Cubes.Effects;
using DRARITEC.Cubes.Environment;
using DRARITEC.Cubes.Environment.Effects;
using DRARITEC.Cubes.Game;
using DRARITEC.Cubes.InputControl;
using DRARITEC.Cubes.Marker;
using DRARITEC.Cubes.Missions;
using DRARITEC.Cubes.Purchases;
using DRARITEC.Cubes.UI;
using DRARITEC.Cubes.UI.Dreams;
using DRARITEC.Game;
using DRARITEC.IAP;
using DRARITEC.Market;
using DRARITEC.NetLog;
using DRARITEC.Save;
using DRARITEC.UI.Panel;
using QuaroLor;
using Statistics;
using UnityDI;
using UnityDI.Providers;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace DRARITEC.Cubes
{
    public class GameStart : MonoBehaviour
    {
        private const string ScenePrefabs = "Prefabs/";

        // Kept across scenes.
        private static readonly Type[][] Persistent =
        {
            new[] { typeof(SceneController) },
            new[] { typeof(UIController) },
            new[] { typeof(BannerManager), typeof(AppodealAdapter) },
            new[] { typeof(MarketController) },
            new[] { typeof(NetLogger) },
            new[] { typeof(PlayerProgress) },
            // The controller that launches a cutscene completes it in the cutscene's scene.
            new[] { typeof(IntroOutroController) },
        };

        // What the game scenes' code expects to find.
        private static readonly Type[][] Common =
        {
            new[] { typeof(InappController) },
            new[] { typeof(PurchaseSuccessHandler) },
            new[] { typeof(StatisticCubeInfo) },
            new[] { typeof(MusicController) },
            new[] { typeof(HapticFeedbackManager) },
            new[] { typeof(EventSystem) },
        };

        // The board, its controllers and its UI: "Game" and "GameAr".
        private static readonly Type[][] Board =
        {
            new[] { typeof(CameraGroup) },
            new[] { typeof(GameSettings) },
            new[] { typeof(GlobalConfig) },
            new[] { typeof(ResoursesController) },
            new[] { typeof(RecipiesContainer) },
            new[] { typeof(CellsContainer) },
            new[] { typeof(LevelGenerateManager) },
            new[] { typeof(GroundBorderManager) },
            new[] { typeof(GameController) },
            new[] { typeof(DragController) },
            // Updated before the input, so a touch after two idle minutes still finds the cubes' Sad trigger set.
            new[] { typeof(InGameActivityDetector) },
            new[] { typeof(InputController) },
            new[] { typeof(CraftController) },
            new[] { typeof(MissionsController) },
            new[] { typeof(TutorialController) },
            new[] { typeof(DreamsController) },
            new[] { typeof(DreamMapController) },
            new[] { typeof(DreamsBannerController) },
            new[] { typeof(DreamsControllerSoundEffects) },
            new[] { typeof(EffectsController) },
            new[] { typeof(EffectsHud) },
            new[] { typeof(ReactionsController) },
            new[] { typeof(FaceCameraController) },
            new[] { typeof(MenuPanel) },
        };

        private static readonly Type[][] Ar =
        {
            new[] { typeof(ARDayNightSwitcher) },
            new[] { typeof(ArSceneManager) },
            new[] { typeof(MainGroup) },
            new[] { typeof(ARFocusSquare) },
#if UNITY_EDITOR
            new[] { typeof(Assets.Scripts.Ar.DRARITEC.EditorPlaneManager) },
#else
            new[] { typeof(IosPlaneManager) },
#endif
        };

        private static readonly Type[][] IntroOutro =
        {
            new[] { typeof(EndAnimationDetector), typeof(Animator) },
            new[] { typeof(ViewIntroOutro) },
            new[] { typeof(EventSystem) },
        };

        private static readonly Dictionary<string, Type[][]> Scenes = new Dictionary<string, Type[][]>
        {
            { "Permission", new[] { new[] { typeof(PreloadPermission) } } },
            { "Video", new[] { new[] { typeof(VideoFinishController), typeof(MediaPlayerCtrl) } } },
            { SceneConsts.Start, new Type[0][] },
            { "MainMenu", new[] { new[] { typeof(EventSystem) } } },
            { SceneConsts.SceneGame, Common.Concat(Board).Append(new[] { typeof(DayNightSwitcher) }).ToArray() },
            { SceneConsts.SceneGameAr, Common.Concat(Board).Concat(Ar).ToArray() },
            { SceneConsts.SceneIntro, IntroOutro },
            { SceneConsts.SceneOutro, IntroOutro },
        };

        private Container _container;

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            _container = new Container();
            RegisterConfig<CategoryDataContainer>();
            RegisterConfig<ConfigCamera>();
            RegisterConfig<ConfigDreams>();
            RegisterConfig<ConfigEffects>();
            RegisterConfig<ConfigFaceAnimations>();
            RegisterConfig<ConfigMarker>();
            RegisterConfig<ConfigMissions>();
            RegisterConfig<ConfigProducts>();
            RegisterConfig<ConfigReactions>();
            RegisterConfig<ConfigSounds>();
            RegisterConfig<TutorialStepsContainer>();
            RegisterConfig<Settings>();
            _container.RegisterInstance<ITimeProvider>(new UtcTimeProvider());
            _container.RegisterInstance(new CubesLogHandler());
            _container.RegisterInstance(Resources.Load<MarkerController>("Prefabs/Marker"));
            _container.RegisterInstance(Resources.Load<CraftEffect>("Prefabs/CraftEffect"));
            _container.RegisterInstance(Resources.Load<NegativeCraftEffect>("Prefabs/NegativeCraftEffect"));
            _container.RegisterProvider(new ProgressProvider());
            SceneObject.Builder = _container;
            DependencyObject.Builder = _container;

            GameObject persistent = Build("Persistent", Persistent);
            DontDestroyOnLoad(persistent);
            persistent.SetActive(true);

            SceneManager.sceneLoaded += OnSceneLoaded;
            BuildScene(SceneManager.GetActiveScene().name);
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            BuildScene(scene.name);
        }

        private void RegisterConfig<T>() where T : ScriptableObject
        {
            _container.RegisterInstance(Resources.Load<T>("Config/" + typeof(T).Name));
        }

        private void BuildScene(string scene)
        {
            Type[][] objects;
            if (!Scenes.TryGetValue(scene, out objects))
            {
                return;
            }
            GameObject root = Build(scene, objects);
            _container.RegisterInstance(root.GetComponentInChildren<Camera>(true));
            _container.RegisterInstance(root.GetComponentInChildren<IDayNightSwitcher>(true));
            _container.RegisterInstance(root.GetComponentInChildren<IPlaneManager>(true));
            root.SetActive(true);

            if (scene == SceneConsts.Start)
            {
                new SceneLoader(SceneConsts.SceneGame);
            }
        }

        private static GameObject Build(string name, IEnumerable<Type[]> objects)
        {
            var root = new GameObject(name);
            root.SetActive(false);
            foreach (Type[] components in objects)
            {
                Object prefab = Resources.Load(ScenePrefabs + components[0].Name, components[0]);
                GameObject go = ((Component)Instantiate(prefab, root.transform)).gameObject;
                go.name = prefab.name;
                foreach (Type type in components.Where(t => go.GetComponent(t) == null))
                {
                    go.AddComponent(type);
                }
            }
            return root;
        }

        // The kept PlayerProgress, its progress loaded.
        private class ProgressProvider : IObjectProvider<PlayerProgress>
        {
            public PlayerProgress GetObject(Container container)
            {
                var progress = FindObjectOfType<PlayerProgress>();
                if (progress != null)
                {
                    progress.Init();
                }
                return progress;
            }
        }
    }
}
