/*
 * Runs the game's scene flow (permission prompts, the intro video, SceneLoader, the intro and
 * outro cutscenes, the side menu) against the real scene list set in the constructor. The
 * constructor swaps Host.Scenes to Play.Program.Scenes and subscribes to scene loads and log
 * messages. These feed _loaded, _log and _alerts, which the tests assert on. Dispose unsubscribes,
 * restores the scene list, and resets the permission flags, the playlist mute and the
 * AndroidAlertMain singleton, so the next test inherits none of them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DarkTonic.MasterAudio;
using DRARITEC;
using DRARITEC.Cubes;
using DRARITEC.Cubes.DebugConsole;
using DRARITEC.Cubes.UI;
using DRARITEC.Cubes.Video;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Cubes.Tests
{
    /// <summary>Scene changes through the game's own loaders; the cutscene scenes as the start builds them.</summary>
    public class ScenesTests : GameTest, IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the scene list
        /// before the constructor replaces it; Dispose restores it.
        /// </summary>
        private readonly string[] _scenes = Host.Scenes;
        private readonly List<string> _loaded = new List<string>();
        /// <summary>
        /// Only log lines starting with "AndroidAlert: [" land here, one per alert shown.
        /// </summary>
        private readonly List<string> _alerts = new List<string>();
        private readonly List<string> _log = new List<string>();

        public ScenesTests()
        {
            Host.Scenes = Play.Program.Scenes;
            SceneManager.sceneLoaded += OnSceneLoaded;
            Application.logMessageReceived += OnLog;
        }

        private static string Active => SceneManager.GetActiveScene().name;

        // 3. Permission scene

        [Fact]
        public void GrantedPermissionLoadsTheNextScene()
        {
            UniAndroidPermission.Permitted = false;

            // Permission is missing but granted on request, so one alert is shown and the next
            // scene, Video, loads within three frames.
            new GameObject("PreloadPermission").AddComponent<PreloadPermission>();
            Host.RunFrames(3);

            Assert.Single(_alerts);
            Assert.Equal("Video", Active);
        }

        [Fact]
        public void DeniedTwiceAsksAgainThenExplainsAndGoesOn()
        {
            UniAndroidPermission.Permitted = false;
            // Denied requests: the test expects three alerts in all (two requests and the
            // explanation) and still reaches Video. The never-ask flag stays 0 because a plain
            // denial isn't remembered.
            UniAndroidPermission.AllowOnRequest = false;

            new GameObject("PreloadPermission").AddComponent<PreloadPermission>();
            Host.RunFrames(6);

            Assert.Equal(3, _alerts.Count);
            Assert.Equal("Video", Active);
            Assert.Equal(0, PlayerPrefs.GetInt("NEVER_ASK_PERMISSIONS", 0));
        }

        [Fact]
        public void NeverAskIsRememberedAndTheNextStartAsksNothing()
        {
            UniAndroidPermission.Permitted = false;
            UniAndroidPermission.AllowOnRequest = false;
            // With "never ask again" reported on deny, only two alerts appear before Video.
            UniAndroidPermission.NeverAskAgainOnDeny = true;

            new GameObject("PreloadPermission").AddComponent<PreloadPermission>();
            Host.RunFrames(4);
            Assert.Equal(2, _alerts.Count);
            Assert.Equal("Video", Active);

            SceneManager.LoadScene("Permission");
            // One frame lets the Permission scene load before the second PreloadPermission is
            // created in it.
            Host.Frame();
            new GameObject("PreloadPermission").AddComponent<PreloadPermission>();
            Host.RunFrames(3);
            // _alerts is not cleared, so a count still at 2 means the second start asked nothing.
            Assert.Equal(2, _alerts.Count);
            Assert.Equal("Video", Active);
        }

        // 2. Intro video

        [Fact]
        public void IntroVideoEndLeadsToStart()
        {
            var logo = new GameObject("Logo").AddComponent<CanvasGroup>();
            var video = new GameObject("Video");
            video.SetActive(false);
            // The video object stays inactive until its fields are set. A one-second video length
            // means the end is reached well within the 1.5 s run.
            video.AddComponent<MediaPlayerCtrl>().Length = 1f;
            Set(video.AddComponent<VideoFinishController>(), "_logoRoot", logo);
            video.SetActive(true);

            Host.RunSeconds(1.5f);
            Assert.Equal("Start", Active);
            // Right after the switch to Start the logo is still there; one more second later it is
            // destroyed.
            Assert.True(logo.gameObject.activeSelf);
            Host.RunSeconds(1f);
            Assert.True(logo == null);
        }

        [Fact]
        public void WrappedVideoClipCallsBackAtItsEnd()
        {
            var player = new GameObject("Player");
            player.AddComponent<VideoPlayer>();
            bool ended = false;

            // PlayClip needs the VideoPlayer on the same object; its callback must run within two
            // frames.
            player.AddComponent<MediaPlayerWrapper>().PlayClip("VIDEO_LOGO", () => ended = true);
            Host.RunFrames(2);

            Assert.True(ended);
        }

        // 1. Scenes

        [Fact]
        public void SceneLoaderPassesThroughMainMenuWithTheCircleAndOpensTheHud()
        {
            // This is the local StartGame below, which hides the base one.
            UIController ui = StartGame();
            GameObject circle = ui.transform.Find("Canvas/LoadingCircle").gameObject;

            // Constructing the loader starts the load; the loading circle must show at once.
            new SceneLoader("Game");
            Assert.True(circle.activeSelf);
            Host.RunFrames(4);

            // The load passes through MainMenu before Game, and the circle is hidden again when
            // done.
            Assert.Equal(new[] { "MainMenu", "Game" }, _loaded);
            Assert.False(circle.activeSelf);
            Assert.NotNull(ui.GetWindow(typeof(GameHud)));
        }

        [Fact]
        public void HudMainMenuButtonOpensTheMenuAndPlayComesBackToTheHud()
        {
            UIController ui = StartGame();
            var hud = (GameHud)ui.OpenWindow("GameHud");

            hud.ClickToMainMenu();
            Host.RunFrames(3);
            Assert.Equal("MainMenu", Active);
            // The base Window type finds the open menu, which is checked by name as
            // MainMenuWindow.
            Window menu = ui.GetWindow(typeof(Window));
            Assert.Equal("MainMenuWindow", menu.name);

            EventSystem.current.Click(menu.transform.Find("ButtonPlay").gameObject);
            Host.RunFrames(4);
            Assert.Equal("Game", Active);
            Assert.NotNull(ui.GetWindow(typeof(GameHud)));
        }

        // 2. Intro and outro

        [Fact]
        public void IntroFromTheDebugPanelMutesMusicEndsOnTheAnimatorAndComesBack()
        {
            // The base class's full start is called explicitly, since the local StartGame hides
            // it. Six seconds cover the start-up, as in the other tests.
            GameTest.StartGame();
            Host.RunSeconds(6f);

            DebugButton("ButtonLaunchIntro");
            Host.RunFrames(4);
            Assert.Equal("Intro", Active);
            Assert.True(MasterAudio.PlaylistsMuted);
            // During the intro the playlists are muted and the "Intro" preference is still 0; it
            // is set to 1 only at the end.
            Assert.Equal(0, PlayerPrefs.GetInt("Intro", 0));

            Host.RunSeconds(11f);
            Assert.Equal("Game", Active);
            Assert.False(MasterAudio.PlaylistsMuted);
            Assert.Equal(1, PlayerPrefs.GetInt("Intro", 0));
            // After 11 s the intro has ended on its own: back in Game, music unmuted, the
            // preference saved, and "Compl" logged.
            Assert.Contains("Compl", _log);
        }

        [Fact]
        public void SkipIsRefusedOnTheFirstViewingOnlyThenLeadsBackWithTheCallback()
        {
            GameTest.StartGame();
            Host.RunSeconds(6f);

            DebugButton("ButtonLaunchOutro");
            Host.RunFrames(4);
            // On a first viewing Skip is refused: after 4 s the outro is still playing.
            EventSystem.current.Click(GameObject.Find("ViewIntroOutro/Skip"));
            Host.RunSeconds(4f);
            Assert.Equal("Outro", Active);
            Host.RunSeconds(7f);
            // Seven seconds more lets it end on its own, which saves "Outro" as 1.
            Assert.Equal(1, PlayerPrefs.GetInt("Outro", 0));

            var completed = false;
            // A second launch with a completion callback: Skip is now accepted, returns to Game
            // within 4 s and runs the callback.
            UnityEngine.Object.FindObjectOfType<IntroOutroController>().LaunchOutro(null, () => completed = true);
            Host.RunFrames(4);
            Assert.Equal("Outro", Active);
            EventSystem.current.Click(GameObject.Find("ViewIntroOutro/Skip"));
            Host.RunSeconds(4f);
            Assert.Equal("Game", Active);
            Assert.True(completed);
        }

        [Fact]
        public void SkipFadesTheForegroundInFromClear()
        {
            // "Outro" is set to 1, so Skip is accepted. The prefab's foreground is made opaque
            // black, so an alpha between 0.1 and 0.9 after 1 s can only come from a fade that
            // starts at clear.
            PlayerPrefs.SetInt("Outro", 1);
            Field<Image>(Resources.Load<ViewIntroOutro>("Prefabs/ViewIntroOutro"), "_imageforeground").color = Color.black;
            GameTest.StartGame();
            Host.RunSeconds(6f);

            DebugButton("ButtonLaunchOutro");
            Host.RunFrames(4);
            EventSystem.current.Click(GameObject.Find("ViewIntroOutro/Skip"));
            Host.RunSeconds(1f);

            Assert.InRange(GameObject.Find("ViewIntroOutro/Foreground").GetComponent<Image>().color.a, 0.1f, 0.9f);
        }

        // 4. The side menu

        [Fact]
        public void TheSideMenuHidesBackToItsStartPosition()
        {
            // The prefab's start position is set to 40 before the game creates the menu. Two
            // clicks open and close it, and the root must end back at x 40.
            Set(Resources.Load<MenuPanel>("Prefabs/MenuPanel"), "_posStart", 40f);
            GameTest.StartGame();
            Host.RunSeconds(6f);

            EventSystem.current.Click(GameObject.Find("MenuPanel/ButtonMenu"));
            Host.RunSeconds(0.5f);
            EventSystem.current.Click(GameObject.Find("MenuPanel/ButtonMenu"));
            Host.RunSeconds(0.5f);

            Assert.Equal(40f, GameObject.Find("MenuPanel/RightEdge/Root").GetComponent<RectTransform>().anchoredPosition.x);
        }

        private static void DebugButton(string name)
        {
            UnityEngine.Object.FindObjectOfType<DebugPanel>().ShowPanel();
            // Click returns whether the button was found and clicked, so a missing debug button
            // fails here rather than silently.
            Assert.True(EventSystem.current.Click(GameObject.Find("DebugPanel/Panel/" + name)));
        }

        /// <summary>
        /// The class lists IDisposable itself, so this public method, not the hidden base one,
        /// implements IDisposable.Dispose; base.Dispose still runs last.
        /// </summary>
        public new void Dispose()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            Host.Scenes = _scenes;
            Application.logMessageReceived -= OnLog;
            UniAndroidPermission.Permitted = true;
            UniAndroidPermission.AllowOnRequest = true;
            UniAndroidPermission.NeverAskAgainOnDeny = false;
            MasterAudio.PlaylistsMuted = false;
            // The static _instance is cleared by reflection so the next test creates a fresh alert
            // object.
            typeof(AndroidAlertMain).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            base.Dispose();
        }

        /// <summary>What the start keeps across scenes for these jobs.</summary>
        private static new UIController StartGame()
        {
            // EventSystem, SceneController and IntroOutroController are marked to survive scene
            // loads; the UIController is not passed to Keep here.
            Keep(new GameObject("EventSystem").AddComponent<EventSystem>());
            Keep(new GameObject("SceneController").AddComponent<SceneController>());
            var ui = new GameObject("UIController").AddComponent<UIController>();
            Keep(new GameObject("IntroOutroController").AddComponent<IntroOutroController>());
            return ui;
        }

        private static void Keep(Component c)
        {
            UnityEngine.Object.DontDestroyOnLoad(c.gameObject);
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            _loaded.Add(scene.name);
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            _log.Add(condition);
            if (condition.StartsWith("AndroidAlert: ["))
            {
                _alerts.Add(condition);
            }
        }
    }
}
