/*
 * Fades a child Image to fully opaque or fully transparent over one second with DOTween. Show can
 * also turn on the bear object, and Hide turns it off. Both return the tween so callers can wait
 * for it or chain more steps.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
    public class Fader : MonoBehaviour
    {
        [SerializeField]
        private GameObject _bear;

        private Image _image;

        public void Awake()
        {
            // Found once in Awake, so Show and Hide must not be called before Awake runs.
            _image = GetComponentInChildren<Image>();
        }

        public Tweener Show(bool withBear = false)
        {
            if (withBear && _bear != null)
            {
                _bear.SetActive(true);
            }

            return _image.DOFade(1f, 1f);
        }

        public Tweener Hide()
        {
            if (_bear != null)
            {
                _bear.SetActive(false);
            }

            return _image.DOFade(0f, 1f);
        }
    }
}
