/*
 * UI dream button that exposes its CanvasGroup to callers and whose Init only sets the dream
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI.Dreams
{
    public class DreamPanel : BaseDream
    {
        [SerializeField] private CanvasGroup _canvasGroup;

        public CanvasGroup CanvasGroup
        {
            get { return _canvasGroup; }
        }
        
        public void Init(Sprite sprite)
        {
            _imageDream.sprite = sprite;
        }
    }
}
