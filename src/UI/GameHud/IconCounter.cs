/*
 * Shows a row of slots under a panel icon that fill up as copies of its element are placed in the
 * scene. IconController supplies the data through InitCounter. Start, guarded to run once, sorts
 * the serialized slots by ElementId, disables slots beyond the element's count and subscribes to
 * scene add and remove events. Each of those events recounts the element and refills slots from
 * the front. Elements with no data, a count above the slot total, or the Effects category get
 * every slot disabled and no counter.
 */
using System.Linq;
using DRARITEC.Generic.Extensions;
using DRARITEC.Save;
using DRARITEC.UI.Panel;
using DRARITEC.Unity.Extensions;
using FluffyUnderware.DevTools.Extensions;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using Utilities.Log;

namespace UI.GameHud
{
    public class IconCounter : SceneObject
    {
        [Dependency]
        public DRARITEC.Cubes.Game.GameController GameController { get; set; }
        
        [Dependency]
        public DRARITEC.Cubes.Config.GlobalConfig GlobalConfig { get; set; }
        
        [SerializeField]
        private RectTransform _root;
        [SerializeField]
        private CounterElement[] _elements;
        
        private System.Collections.Generic.List<CounterElement> _workListElements;
        
        private DragElementData _data;
        private bool _isInit;

        private DRARITEC.Cubes.UI.IconController _icon;

        private void Start()
        {
            if (_isInit)
                return;
            
            if (_data == null)
            {
                _elements.ForEach((elem) => { elem.SetEnabled(false); });
                _isInit = true;
                return;
            }
            var category = GlobalConfig.GetCategoryByDragData(_data);
            // For example, 3 slots with a count of 5 disables all slots.
            if (_data.Count > _elements.Length || category.Type == ElementTypes.Effects)
            {
                _elements.ForEach((elem) => { elem.SetEnabled(false); });
                _isInit = true;
                return;
            }
            
            _elements.Sort((e1, e2) => e1.ElementId.CompareTo(e2.ElementId));
            _workListElements = new System.Collections.Generic.List<CounterElement>(_elements);

            // For example, 5 slots and Count 3 gives countBack 2, which disables indices 4 and 3
            // and leaves the first three.
            var countBack = _elements.Length - _data.Count;
            if (countBack != 0)
            {
                for (int i = 0; i < countBack; i++)
                {
                    var index = _elements.Length - 1 - i;
                    _elements[index].SetEnabled(false);
                    _workListElements.Remove(_elements[index]);
                }
            }
            
            GameController.OnAddBaseDragObjectEvent += OnAddBaseDragObject;
            GameController.OnRemoveDragObjectEvent += OnRemoveDragObject;

            // Reversed so that filling from index 0 lights the highest-ID remaining slot first.
            // For example, [1,2,3] becomes [3,2,1].
            _workListElements.Reverse();
            
            _isInit = true;
            
            UpdateCounter();
        }
        
        private void OnDestroy()
        {
            GameController.OnAddBaseDragObjectEvent -= OnAddBaseDragObject;
            GameController.OnRemoveDragObjectEvent -= OnRemoveDragObject;
        }

        public void InitCounter(DragElementData data, DRARITEC.Cubes.UI.IconController icon)
        {
            _data = data;
            _icon = icon;
        }

        public void SetActive(bool active)
        {
            _root.gameObject.SetActive(active);
            
            if(active)
                UpdateCounter();
        }
        
        public void UpdateCounter()
        {
            // Calls made before Start finishes do nothing. Start calls UpdateCounter itself at the
            // end.
            if (!_isInit)
                return;
            SetCounter(GameController.GetCountElementsOnScene(_data));
        }

        private void OnRemoveDragObject(DRARITEC.MoveObject.BaseDragObject obj)
        {
            UpdateCounter();
        }

        private void OnAddBaseDragObject(DRARITEC.MoveObject.BaseDragObject obj)
        {
            UpdateCounter();
        }
        
        private void SetCounter(int currentCounter)
        {
            if (_workListElements == null || !_workListElements.Any())
                return;
            
            _workListElements.ForEach((elem) => { elem.SetFull(false); });
            
            for (int i = 0; i < currentCounter && i < _workListElements.Count; i++)
            {
                if (_workListElements[i] != null)
                    _workListElements[i].SetFull(true);
            }

            // Dims the icon to half alpha once the scene count reaches Count. For example, Count 3
            // with 3 placed gives 0.5, and 2 placed gives 1.
            _icon.Image.color = _icon.Image.color.SetAlpha(currentCounter >= _data.Count ? 0.5f : 1);
        }
    }
}
