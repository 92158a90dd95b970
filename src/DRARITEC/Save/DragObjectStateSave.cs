/*
 * Serializable record for one placed drag object: the prefab id it is recreated from and the grid
 * cells it fills.
 */
using DRARITEC.Cubes.Cells;
using System;

namespace DRARITEC.Save
{
    /// <summary>
    /// Represent save model for drag objects.
    /// </summary>
    [Serializable]
    public class DragObjectStateSave
    {
        public string PrefabID;
        /// <summary>
        /// The loader places the object at the mean position of these cells and skips the whole
        /// object if any cell lies outside the current border.
        /// </summary>
        public IntVector3[] Indexes;

        /// <summary>
        /// Save struct constructor
        /// </summary>
        /// <param name="id"> Prefab ID </param>
        /// <param name="indexes"> Occupied cells array </param>
        public DragObjectStateSave(string id, IntVector3[] indexes)
        {
            PrefabID = id;
            Indexes = indexes;
        }
    }
}
