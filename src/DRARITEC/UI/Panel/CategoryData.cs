/*
 * One category: its element type, icon, container of drag elements and default availability flag.
 */
using System;

namespace DRARITEC.UI.Panel
{
    [Serializable]
    public class CategoryData
    {
        public ElementTypes Type;
        public UnityEngine.Sprite TypeIcon;

        public DragElementsContainer Icons;

        public bool AvalibleDefault;
    }
}
