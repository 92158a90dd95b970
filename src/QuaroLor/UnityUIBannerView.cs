/*
 * Shows a banner texture inside a Unity UI hierarchy and reports taps through the BannerClicked
 * and CloseClicked events. Show checks the texture and the serialized references, attaches the
 * view to a scene Canvas if it has no parent, connects both buttons and sets the image's aspect
 * ratio from the texture. Hide destroys the object, and OnDestroy then removes the button
 * listeners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace QuaroLor
{
    public class UnityUIBannerView : MonoBehaviour, IBannerView
    {
        [SerializeField] private GameObject _banner;
        [SerializeField] private Button _closeButton;
        private Texture2D Picture { get; set; }

        #region IBannerView

        public event Action BannerClicked;

        public event Action CloseClicked;

        public void Show(Texture2D texture)
        {
            if (texture == null)
            {
                Debug.LogError("[Banner] Picture not set!");
                return;
            }
            if (_banner == null)
            {
                Debug.LogError("[Banner] Background reference not set!");
                return;
            }
            if (_closeButton == null)
            {
                Debug.LogError("[Banner] CloseButton reference not set!");
                return;
            }
            Picture = texture;

            // Only a view with no parent is moved, preferring a ScreenSpaceOverlay canvas and
            // otherwise the first canvas found. SetParent with false keeps local values, and the
            // position is then zeroed.
            if (transform.parent == null)
            {
                var canvas = FindCanvas();
                if (canvas == null)
                {
                    Debug.LogError("[Banner] Canvas not found!");
                    return;
                }
                transform.SetParent(canvas.transform, false);
                transform.localPosition = Vector3.zero;
            }
            _closeButton.onClick.AddListener(OnCloseButtonClicked);
            var image = _banner.GetComponentInChildren<RawImage>();
            image.texture = Picture;
            // Aspect ratio is width over height, so 1024x512 gives 2.0; the float cast avoids
            // integer division, which would give 0 for 512x1024.
            image.GetComponent<AspectRatioFitter>().aspectRatio = (float)Picture.width / Picture.height;
            _banner.GetComponentInChildren<Button>().onClick.AddListener(OnBannerClicked);
        }

        public void Hide()
        {
            Destroy(gameObject);
        }

        #endregion

        public void Update()
        {
            // Escape acts like the close button and Space like a banner tap, raising the same
            // events.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnCloseButtonClicked();
            }
            if (Input.GetKeyDown(KeyCode.Space))
            {
                OnBannerClicked();
            }
        }

        public void OnDestroy()
        {
            if (_closeButton != null)
            {
                _closeButton.onClick.RemoveListener(OnCloseButtonClicked);
            }
            if (_banner != null)
            {
                var bannerButton = _banner.GetComponentInChildren<Button>();
                if (bannerButton != null)
                {
                    bannerButton.onClick.RemoveListener(OnBannerClicked);
                }
            }
        }

        private Canvas FindCanvas()
        {
            var canvasList = FindObjectsOfType<Canvas>();
            if (!canvasList.Any())
                return null;
            var canvas = canvasList.FirstOrDefault(c => c.renderMode == RenderMode.ScreenSpaceOverlay);
            return canvas != null ? canvas : canvasList.FirstOrDefault();
        }

        public void OnCloseButtonClicked()
        {
            // Copying the delegate first keeps the null check and the call on the same value even
            // if a subscriber is removed in between.
            var handler = CloseClicked;
            if (handler != null)
                handler();
        }

        public void OnBannerClicked()
        {
            var handler = BannerClicked;
            if (handler != null)
                handler();
        }
    }
}
