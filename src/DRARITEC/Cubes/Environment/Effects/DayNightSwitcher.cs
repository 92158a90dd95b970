/*
 * Animates the scene between day and night and reports every request. Start shows the sun, hides
 * the moon, applies day colors, silences night particles and marks it as day; in AR it also hides
 * the sky. SwitchDayNight first publishes the requested state. Only if the state changes does it
 * tween sky and cloud colors, grow the incoming body from a near-zero scale and shrink then
 * deactivate the outgoing one. It also toggles night emission and switches the music playlist
 * unless the level container is external.
 */
using System;
using DG.Tweening;
using DRARITEC.Audio;
using DRARITEC.Cubes.Config;
using DRARITEC.Save;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Cubes.Environment.Effects
{
    public class DayNightSwitcher : SceneObject, IDayNightSwitcher
    {
        [SerializeField]
        private RendererColor _sky;

        [SerializeField]
        private RendererColor[] _clouds;

        [SerializeField]
        private GameObject _sun;

        [SerializeField]
        private GameObject _moon;

        [SerializeField]
        private ParticleSystem[] _nightEffects;

        [Dependency]
        public ConfigEffects ConfigEffects { get; private set; }

        [Dependency]
        public SceneController SceneController { get; private set; }

        [Dependency]
        public PlayerProgress PlayerProgress { get; private set; }

        [Dependency]
        public MusicController MusicController { get; private set; }

        /// <summary>
        /// False until Start sets it to true; SwitchDayNight compares against it so repeated
        /// requests skip all animation.
        /// </summary>
        private bool _isDay;
        
        private readonly Subject<bool> _subjectIsDay = new Subject<bool>();
        public Subject<bool> SubjectIsDay => _subjectIsDay;

        public bool IsDay => _isDay;

        /// <summary>
        /// Captured in Start and used as the targets when the sun or moon grows back in.
        /// </summary>
        private Vector3 _startScaleSun;
        private Vector3 _startScaleMoon;
        private IDisposable _timerAurora;

        /// <summary>
        /// The scale a body is tweened from when appearing and to when disappearing.
        /// </summary>
        private readonly Vector3 _scaleHidden = new Vector3(0.0001f, 0.0001f, 0.0001f);

        private void Start()
        {
            if (SceneController.IsAr && _sky != null)
            {
                _sky.gameObject.SetActive(false);
            }

            _startScaleSun = _sun.transform.localScale;
            _startScaleMoon = _moon.transform.localScale;

            _sun.SetActive(true);
            _moon.SetActive(false);

            if (_sky != null)
            {
                _sky.Color = ConfigEffects.ColorSkyDay;
            }

            foreach (var cloud in _clouds)
            {
                cloud.Color = ConfigEffects.ColorCloudsDay;
            }

            foreach (var ne in _nightEffects)
            {
                ne.enableEmission = false;
                ne.Clear();
            }

            _isDay = true;
        }

        public void SwitchDayNight(bool day)
        {
            // Published before the equality check, so subscribers see every request, including
            // ones that change nothing.
            _subjectIsDay.OnNext(day);
            
            if (day == _isDay)
            {
                return;
            }
            
            _isDay = day;
            
            if (_sky != null)
            {
                DOTween.To(() => _sky.Color, c => _sky.Color = c, day ? ConfigEffects.ColorSkyDay : ConfigEffects.ColorSkyNight, ConfigEffects.DayNightChangeDuration);
            }
            
            foreach (var cloud in _clouds)
            {
                // Copies the loop variable so each getter and setter closure targets its own
                // cloud.
                var current = cloud;
                DOTween.To(() => current.Color, 
                    c => current.Color = c,
                    day ? ConfigEffects.ColorCloudsDay : ConfigEffects.ColorCloudsNight, ConfigEffects.DayNightChangeDuration);
            }

            var objOn = day ? _sun : _moon;
            var scaleOn = day ? _startScaleSun : _startScaleMoon;
            objOn.SetActive(true);
            // Reset to hidden first, so the grow tween always starts from near zero.
            objOn.transform.localScale = _scaleHidden;
            objOn.transform.DOScale(scaleOn, ConfigEffects.DayNightChangeDuration);

            var objOff = day ? _moon : _sun;
            // The outgoing body stays active while it shrinks and is deactivated only when the
            // tween completes.
            objOff.transform.DOScale(_scaleHidden, ConfigEffects.DayNightChangeDuration).OnComplete(() => { objOff.SetActive(false); });

            foreach (var ne in _nightEffects)
            {
                ne.enableEmission = !day;
            }

            // Reads _isDay, which already holds the new state set above.
            if (!PlayerProgress.IsLevelContainerExternal)
            {
                MusicController.PlaylistSwitched(_isDay ? Playlists.Day.ToString() : Playlists.Night.ToString());
            }
        }
    }
}
