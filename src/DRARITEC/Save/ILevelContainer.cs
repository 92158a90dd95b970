/*
 * Saved level data: a ground border level and the saved drag object states.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Save
{
    public interface ILevelContainer
    {
        int GroundBorderLevel { get; }

        List<DragObjectStateSave> GetDragObjects();
    }
}
