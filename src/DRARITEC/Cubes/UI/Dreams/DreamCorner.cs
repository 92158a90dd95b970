/*
 * UI dream button whose Init sets its sprite and shows or hides a delete overlay.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI.Dreams
{
    public class DreamCorner : BaseDream
    {
        [SerializeField] private Image _imageDelete;

        public void Init(Sprite sprite, bool showDeleteImage)
        {
            _imageDream.sprite = sprite;
            _imageDelete.gameObject.SetActive(showDeleteImage);
        }
    }
}
