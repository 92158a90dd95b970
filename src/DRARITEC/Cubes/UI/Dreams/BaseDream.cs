/*
 * Base for dream buttons: once Start attaches the listener, a click raises OnClick and then plays
 * the shared dream click sound from the injected sound config.
 */
using DRARITEC.Audio;
using DRARITEC.Cubes.Config;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI.Dreams
{
    public class BaseDream : SceneObject
    {
        [Dependency] public ConfigSounds ConfigSounds { get; private set; }
        [SerializeField] private Button _buttonDream;
        [SerializeField] protected Image _imageDream;

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event System.Action OnClick = () => { };

        public Image ImageDream
        {
            get { return _imageDream; }
        }

        private void Start()
        {
            _buttonDream.onClick.AddListener(OnButtonDreamClick);
        }

        private void OnButtonDreamClick()
        {
            OnClick();
            PlaySoundEffect();
        }

        private void PlaySoundEffect()
        {
            ConfigSounds.DreamOnClick.Play();
        }
    }
}
