using System.Linq;
using DarkTonic.MasterAudio;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Effects;
using DRARITEC.Cubes.Environment.Effects;
using DRARITEC.Cubes.Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Cubes.Tests
{
    public class EffectsTests : GameTest
    {
        public EffectsTests()
        {
            StartGame();
            Host.RunSeconds(6f);
        }

        [Fact]
        public void DroppingNightMakesNightUntilDayIsDroppedAndTheHudButtonStopsTheEffect()
        {
            var switcher = Object.FindObjectOfType<DayNightSwitcher>();
            var hud = Object.FindObjectOfType<EffectsHud>();
            var button = Field<Button>(hud, "_buttonEffect");
            var fill = Field<Image>(hud, "_imageFill");
            var night = Object.FindObjectOfType<EffectsController>().GetComponentsInChildren<EffectBase>().Single(e => e.Id == "EFF002_NIGHT");

            Object.FindObjectOfType<GameController>().CreateDragObject("EFF002_NIGHT").OnDropObject();
            Host.RunSeconds(4f);

            Assert.False(switcher.IsDay);
            Assert.True(Field<GameObject>(switcher, "_moon").activeSelf);
            Assert.False(Field<GameObject>(switcher, "_sun").activeSelf);
            Assert.Equal(Resources.Load<ConfigEffects>("Config/ConfigEffects").ColorSkyNight.ToString(), Field<RendererColor>(switcher, "_sky").Color.ToString());
            Assert.Equal("Night", MasterAudio.CurrentPlaylistName);
            Assert.True(night.IsPlaying);
            Assert.True(button.gameObject.activeSelf);
            Assert.InRange(fill.fillAmount, 0.01f, 0.99f);
            Vector2 point = EventSystem.ScreenPointOf(button.gameObject);
            Assert.True(new Rect(0, 0, Screen.width, Screen.height).Contains(point) && EventSystem.current.ObjectAt(point) == button.gameObject); // on the screen, uncovered

            EventSystem.current.Click(button.gameObject);
            Host.RunFrames(2);
            Assert.False(night.IsPlaying);
            Assert.False(button.gameObject.activeSelf);

            Object.FindObjectOfType<GameController>().CreateDragObject("EFF003_DAY").OnDropObject();
            Host.RunSeconds(4f);
            Assert.True(switcher.IsDay);
            Assert.True(Field<GameObject>(switcher, "_sun").activeSelf);
            Assert.Equal("Day", MasterAudio.CurrentPlaylistName);
        }

        [Fact]
        public void DroppedRainPlaysWithItsSoundMovesItsCloudAndEndsAfterItsDuration()
        {
            var log = new System.Collections.Generic.List<string>();
            Application.logMessageReceived += (condition, stack, type) => log.Add(condition);
            var rain = Object.FindObjectOfType<EffectsController>().GetComponentsInChildren<EffectBase>().Single(e => e.Id == "EFF001_RAIN");
            var entity = (DRARITEC.MoveObject.EffectEntity)Object.FindObjectOfType<GameController>().CreateDragObject("EFF001_RAIN");

            entity.OnDropObject();
            Host.RunSeconds(1f);
            Assert.True(rain.IsPlaying);
            Assert.Contains("MasterAudio: play " + rain.Data.SoundSettings.Single(s => s.SoundEvent == DRARITEC.Audio.SoundEvents.OnEffect).Sound, log);
            var position = rain.transform.position;
            Host.RunSeconds(2f);
            Assert.NotEqual(position, rain.transform.position);

            Host.RunSeconds(entity.Duration);
            Assert.False(rain.IsPlaying);
        }

        [Fact]
        public void ACloudRestartedAtOnceEndsAgainWhenItPassesTheFarBoundary()
        {
            var cloud = new GameObject("Cloud").AddComponent<Cloud>();
            var animator = cloud.gameObject.AddComponent<Animator>();
            var max = new GameObject("Max").transform;
            max.position = new Vector3(0f, 0f, 1f);
            var min = new GameObject("Min").transform;
            min.position = new Vector3(0f, 0f, -1f);
            var center = new GameObject("Center").transform;
            center.position = new Vector3(100f, 0f, 100f);
            cloud.transform.rotation = Quaternion.Euler(90f, 0f, 0f); // drifts along z
            cloud.speed = 1f;
            cloud.Init(max, min, center);

            cloud.DestroyThisCloud(false, true);
            Host.RunSeconds(3f);

            Assert.True(animator.GetBool("End"));
        }

        [Fact]
        public void FogTurnsOnAndFadesToItsTargetOnceItsChangeIsSet()
        {
            var holder = new GameObject("Fog");
            holder.SetActive(false);
            var fog = holder.AddComponent<FogController>();
            Set(fog, "_FogColor", Color.red);
            holder.SetActive(true);
            Host.Frame();

            Set(fog, "_ChangeFog", true);
            Host.RunSeconds(1f);

            Assert.True(RenderSettings.fog);
            Assert.Equal(Color.red, RenderSettings.fogColor);
        }

        [Fact]
        public void TheRainbowShowsTheOneForTheBorderLevelAndTheSandstormMovesOverTheCells()
        {
            Object.FindObjectOfType<GroundBorderManager>().IncreaseBorderLevel(1);
            var effects = Object.FindObjectOfType<EffectsController>().GetComponentsInChildren<EffectBase>(true);
            var rainbow = effects.Single(e => e.Id == "EFF004_RAINBOW");
            var sandstorm = effects.Single(e => e.Id == "EFF005_SANDSTORM");
            var game = Object.FindObjectOfType<GameController>();

            game.CreateDragObject("EFF004_RAINBOW").OnDropObject();
            Host.RunSeconds(1f);
            Assert.True(rainbow.IsPlaying);
            Assert.Equal(new[] { "Level1" }, rainbow.GetComponentsInChildren<Animator>().Select(a => a.name));

            game.CreateDragObject("EFF005_SANDSTORM").OnDropObject();
            Host.RunSeconds(1f);
            Assert.False(rainbow.IsPlaying);
            var position = sandstorm.transform.position;
            Host.RunSeconds(2f);
            Assert.True(sandstorm.IsPlaying);
            Assert.NotEqual(position, sandstorm.transform.position);
        }
    }
}
