/*
 * World-space dream marker attached to one drag object. Init moves it onto the object and listens
 * for drag starts, and the marker destroys itself once that object starts being dragged; OnDestroy
 * removes the listener. Clicks arrive through Click, which raises OnClick and plays the dream
 * sound.
 */
using DRARITEC.Audio;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.InputControl;
using DRARITEC.MoveObject;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Cubes.UI.Dreams
{
    public class DreamMap : SceneObject, IClickHandler
    {
        [Dependency] public ConfigSounds ConfigSounds { get; private set; }
        [SerializeField] private SpriteRenderer _spriteRenderer;
        [SerializeField] private SpriteRenderer _deleteIcon;
        public BaseDragObject BaseDragObject { get; private set; }
        private BaseDragObject _dragObject;
        public event System.Action OnClick = () => { };

        public void Init(BaseDragObject dragObject, Sprite sprite, bool deleteIcon = false)
        {
            _dragObject = dragObject;
            BaseDragObject = dragObject;
            transform.position = dragObject.transform.position;
            // The event is static and fires for every drag object, hence the identity check in the
            // handler.
            BaseDragObject.OnStartDrag += BaseDragObjectOnStartDrag;
            _spriteRenderer.sprite = sprite;

            if (deleteIcon)
            {
                // Only ever switched on here, so a reused marker keeps its delete icon once it has
                // been shown.
                _deleteIcon.gameObject.SetActive(true);
            }
        }

        private void BaseDragObjectOnStartDrag(BaseDragObject obj)
        {
            if (obj != _dragObject)
                return;

            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            BaseDragObject.OnStartDrag -= BaseDragObjectOnStartDrag;
        }

        public void Click()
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
