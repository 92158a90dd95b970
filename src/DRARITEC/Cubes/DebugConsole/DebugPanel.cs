/*
 * Debug panel whose buttons unlock categories, elements and ground borders, wipe progress, skip
 * the tutorial, run the intro and outro, and reload scenes. Update keeps an FPS readout current.
 * Most actions change PlayerProgress, save it and ask PanelsController to refresh locked items.
 * SceneLoader in this file reloads through MainMenu in two steps, driven by SceneController's
 * OnSceneLoaded event, with the loading circle shown throughout.
 */
using System.Collections.Generic;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Game;
using DRARITEC.Cubes.UI;
using DRARITEC.Generic.Monads;
using DRARITEC.Save;
using DRARITEC.UI.Panel;
using UnityDI;
using UnityDI.SceneObjectBinding;
using DRARITEC.Cubes;
using UnityEngine;
using UnityEngine.UI;
using DRARITEC.Cubes.UI.Dreams;
using DRARITEC.Game;
using DarkTonic.MasterAudio;
using UnityEngine.SceneManagement;

namespace DRARITEC.Cubes.DebugConsole
{
    public class DebugPanel : SceneObject
    {
        [Dependency]
        public SceneController SceneController { get; set; }

        [Dependency]
        public UIController UIController { get; set; }

        [Dependency]
        public PlayerProgress PlayerProgress { get; set; }

        [Dependency]
        public PanelsController PanelsController { get; set; }

        [Dependency]
        public GlobalConfig GlobalConfig { get; set; }

        [Dependency]
        public GameController GameController { get; set; }

        [Dependency]
        public GroundBorderManager GroundBorderManager { get; set; }

        [Dependency]
        public DRARITEC.Cubes.DebugConsole.CubesLogHandler CubesLogHandler { get; set; }

        [Dependency]
        public LevelGenerateManager LevelGenerateManager { get; set; }

        [Dependency]
        public TutorialController TutorialController { get; set; }

        [Dependency]
        public Assets.Scripts.Settings Settings { get; set; }

        [Dependency]
        public CameraGroup CameraGroup { get; set; }

        [Dependency]
        public IntroOutroController Intro_OutroController { get; set; }

        [SerializeField]
        GameObject Panel;

        [SerializeField]
        Text fpsTextPanel;

        [SerializeField]
        RectTransform OpenCategoryPanel;

        [Space()]
        [SerializeField]
        Button _buttonCreateDream;

        bool showPanel;
        float deltaTime;
        float lastTime;

        List<Text> textLabels = new List<Text>();

        public override void Awake()
        {
            base.Awake();
            InitOpenCategoryPanel();
            // The panel starts hidden; ShowPanel toggles it.
            Panel.SetActive(false);
            
            InitButtons();
        }

        void InitOpenCategoryPanel()
        {
            // Buttons are paired with types by position, so GlobalConfig.GetAllTypes needs at
            // least as many entries as the panel has buttons.
            var buttons = OpenCategoryPanel.GetComponentsInChildren<Button>();
            var allTypes = GlobalConfig.GetAllTypes;

            int index = 0;
            buttons.ForEach(btn => 
            {
                var label = btn.GetComponentInChildren<Text>();
                // id is a fresh local per button, so each listener unlocks its own type rather
                // than whatever index holds at click time.
                var id = allTypes[index];
                label.text = "Unlock" + id;

                btn.onClick.AddListener(() => 
                {
                    OpenCurrentCategory(id);
                });
                index++;
            });
        }

        void InitButtons()
        {
            _buttonCreateDream.onClick.AddListener(CreateDream);
        }

        public void CreatePlatform()
        {
            ClearAllObjects();
        }

        void OpenCurrentCategory(ElementTypes category)
        {
            // Opens the category and every element in it, then saves and refreshes element locks.
            PlayerProgress.AddNewAvalibleCategory(category);
            var elements = GlobalConfig.GetDragElementDatasByType(category);
            elements.ForEach(elem => { PlayerProgress.AddNewAvalibleElement(elem.PrefabName); });

            PlayerProgress.Save();
            PanelsController.UpdateLockElements();
        }

        void Update()
        {
            UpdateFpsCounter();
        }

        void UpdateFpsCounter()
        {
            // Exponential average of frame time: each frame moves it 10% toward the latest
            // unscaled delta, smoothing spikes.
            deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
            // The label refreshes only once per Settings.UpdateCounterTime, not every frame.
            if (Time.unscaledTime > lastTime + Assets.Scripts.Settings.UpdateCounterTime)
            {
                float msec = deltaTime * 1000.0f;
                float fps = 1.0f / deltaTime;

                // An average of 0.02 s shows as "20.0 ms (50 fps)" in green; below 30 fps the text
                // turns red.
                fpsTextPanel.color = (fps < 30) ? Color.red : Color.green;
                
                string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
                fpsTextPanel.text = text;
                lastTime = Time.unscaledTime;
            }
        }

        public void ResetCurentScene()
        {
            UIController.ShowLoadingCircle();

            // Wipes all PlayerPrefs and the progress object before reloading Game, so the scene
            // starts from a fresh state.
            PlayerPrefs.DeleteAll();
            PlayerProgress.ResetProgress();
            // Constructing the loader starts the reload; the instance needs no further reference.
            var loader = new SceneLoader("Game");
        }

        void SceneControllerOnSceneLoaded()
        {
            // Removes itself first so it runs once per subscription.
            SceneController.OnSceneLoaded -= SceneControllerOnSceneLoaded;

            UIController.HideLoadingCircle();
        }

        public void ShowPanel()
        {
            // Toggles, so a second call hides the panel again.
            showPanel = !showPanel;
            Panel.SetActive(showPanel);
        }

        public void CompleteTutorial()
         {
             TutorialController.CompleteTutorial();
             var window = UIController.GetWindow(typeof(DRARITEC.Cubes.UI.TutorialWindow));
             UIController.CloseWindow(window);

             // Разблокировка всех выходов на доске после завершения обучения
             PanelsController.UpdateLockElements();
             PanelsController.UpdateLockCategores();

             PlayerProgress.Save();

             // Разблокировка панели после завершения обучения
             PanelsController.LockPanel(false);

             // Разблокировка границы после завершения обучения
             GroundBorderManager.IncreaseBorderLevel(1);
             
             // Запуск счетчика для марекра
             TutorialController.TutorialMarkerTimerControl = false;
             // The marker controller is looked up in the scene rather than injected; without one
             // the timer start is skipped.
             var markerController = GameObject.FindObjectOfType<DRARITEC.Cubes.Marker.MarkerController>();
             if (markerController != null)
             { 
                 markerController.StartTimer();
             }
        }

        public void LaunchIntro()
        {
            Intro_OutroController.LaunchIntro(() => { Debug.Log ("Prepare"); }, () => { Debug.Log ("Compl"); });
        }

        public void LaunchOutro()
        {
            Intro_OutroController.LaunchOutro(null, null);
        }

        [ContextMenu("LoadMainScene")]
        void LoadMainScene()
        {
            // Unmutes music playlists before reloading Game; runnable from the component's context
            // menu in the editor.
            MasterAudio.PlaylistsMuted = false;
            var loader = new SceneLoader("Game");
        }

        public void UnlockAll()
        {
            var types = GlobalConfig.GetAllTypes;
            // Unlocks every type and all of its elements, saving once after the loop.
            types.ForEach(type => 
            {
                PlayerProgress.AddNewAvalibleCategory(type);
                var elements = GlobalConfig.GetDragElementDatasByType(type);
                elements.ForEach(_elem => { PlayerProgress.AddNewAvalibleElement(_elem.PrefabName);});
            });

            PlayerProgress.Save();
            PanelsController.UpdateLockElements();
            PanelsController.UpdateLockCategores();
        }

        /// <summary>
        /// Removes every drag element, refreshes locks and saves; CreatePlatform and SetGround
        /// reuse it.
        /// </summary>
        public void ClearAllObjects()
        {
            GameController.ClearAllDragElements();
            PanelsController.UpdateLockElements();
            PlayerProgress.Save();
        }

        public void SetGround()
        {
            ClearAllObjects();
            GameController.ClearAllGround();

            // Разблокировка нового борта
            int currentBorder = GroundBorderManager.CurrentExpanseValue;
            Debug.Log ("Open ground level " + currentBorder);
            // Ground is regenerated at the expanse value the border manager reports now, after
            // both elements and old ground were cleared.
            LevelGenerateManager.GenerateGround(currentBorder);

            PlayerProgress.Save();
        }

        public void UnloclNextBorderLevel()
        {
            GroundBorderManager.IncreaseBorderLevel(1);
        }

        public void UnloclAllBorderLevel()
        {
            GroundBorderManager.UnlockAllBorder();
        }

        void CreateDream()
        {
            var dreamsController = FindObjectOfType<DreamsController>();
            // Does nothing without a DreamsController in the scene; on success the panel toggles,
            // closing it when open.
            if (dreamsController)
            {
                dreamsController.AddDream();
                ShowPanel();
            }
        }
    }

    /// <summary>
    /// One-shot scene reload, injected on construction through DependencyObject; it starts at once,
    /// and each handler unhooks itself after it fires.
    /// </summary>
    public class SceneLoader : DependencyObject
    {
        [Dependency]
        public SceneController SceneController { get; private set; }

        [Dependency]
        public UIController UiController { get; private set; }

        
        private string sceneName;
        bool _gameHudChange;
        System.Action _onComplete;

        /// <summary>
        /// The base constructor has already injected SceneController and UiController when this
        /// body runs, which is why they are usable here.
        /// </summary>
        public SceneLoader(string sceneName, bool gameHudChange = true, System.Action onComplete = null)
        {
            _gameHudChange = gameHudChange;
            this.sceneName = sceneName;
            _onComplete = onComplete;

            UiController.CloseAllWindows(false);
            // The HUD window is fetched before it is closed; GameHud is reopened after the target
            // scene loads when gameHudChange is true.
            var window = UiController.GetWindow(typeof(GameHud));
            UiController.ShowLoadingCircle();
            UiController.CloseWindow(window);

            SceneController.OnSceneLoaded += SceneControllerOnSceneLoaded;
            // MainMenu is loaded first in every case; the requested scene follows in the handler
            // below.
            SceneController.LoadScene("MainMenu");
        }

        void SceneControllerOnSceneLoaded()
        {
            SceneController.OnSceneLoaded -= SceneControllerOnSceneLoaded;
            // Handlers are swapped so the next OnSceneLoaded, from the target scene, reaches the
            // final step instead of loading it again.
            SceneController.OnSceneLoaded += SceneControllerOnLoadSceneGame;

            SceneController.LoadScene(sceneName);
        }

        void SceneControllerOnLoadSceneGame()
        {
            SceneController.OnSceneLoaded -= SceneControllerOnLoadSceneGame;

            if( _gameHudChange)
                UiController.OpenWindow("GameHud");

            // The callback runs before the loading circle is hidden.
            if (_onComplete != null)
                _onComplete();
            
            UiController.HideLoadingCircle();
        }
    }
}
