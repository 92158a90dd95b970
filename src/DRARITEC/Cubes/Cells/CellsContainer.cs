/*
 * Holds the level grid as a flat cell array together with the world origin, cell size and
 * dimensions. It converts between world positions, integer cell indices and cells. Init must run
 * before any lookup. The indexers return null outside the grid, and the neighbour queries rely on
 * that to treat the grid edges as empty or as the top.
 */
using DRARITEC.MoveObject;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.Assertions;

namespace DRARITEC.Cubes.Cells
{
    public class CellsContainer : SceneObject
    {
        #region Private data
        private Cell[] _cells;
        private Vector3 _startPosition;
        private Vector3 _cellSize;
        private IntVector3 _dimensions;
        #endregion

        #region Public methods
        public void Init(Cell[] cells, Vector3 startPosition, Vector3 cellSize, IntVector3 dimensions)
        {
            _cells = cells;
            _startPosition = startPosition;
            _cellSize = cellSize;
            _dimensions = dimensions;
        }
        #endregion

        #region Getter / Setter
        public Cell[] Cells { get { return _cells; } }
        public Vector3 CellSize { get { return _cellSize; } }
        public Vector3 StartPosition { get { return _startPosition; } }
        public IntVector3 Dimensions { get { return _dimensions; } }

        public Cell this[IntVector3 position]
        {
            get
            {
                if (position.X < 0 || position.X >= _dimensions.X || position.Y < 0 || position.Y >= _dimensions.Y || position.Z < 0 || position.Z >= _dimensions.Z)
                    return null;
                // The flat layout is X-major, then Y, then Z: with dimensions (4,3,2), cell
                // (1,2,1) is at 1*3*2 + 2*2 + 1 = 11.
                return _cells[(position.X * _dimensions.Y) * _dimensions.Z + position.Y * _dimensions.Z + position.Z];
            }
        }

        public Cell this[Vector3 position] { get { return this[GetCellIndex(position)]; } }
        #endregion

        #region Helpers
        public Cell GetNotTerrainCellAbove(Cell cell)
        {
            if (cell == null)
                return null;
            return this[GetNotTerrainCellIndexAbove(cell.Index)];
        }
        /// <summary>
        /// Climbs upward past terrain objects and returns the first index that is outside the grid,
        /// empty, not a drag object or not terrain. An index outside the grid makes
        /// GetNotTerrainCellAbove return null.
        /// </summary>
        public IntVector3 GetNotTerrainCellIndexAbove(IntVector3 index)
        {
            while (true)
            {
                Cell cell = this[index];
                if (cell == null)
                    return index;
                BaseDragObject dragObject = cell.CellObject as BaseDragObject;
                if (!dragObject)
                    return index;
                else if (dragObject.ElementType == DRARITEC.UI.Panel.ElementTypes.Terrain)
                    index += IntVector3.Up;
                else
                    return index;
            }
        }
        public IntVector3 GetCellIndex(Vector3 position)
        {
            position -= _startPosition;
            // The ceiling of (offset - half a cell) / size rounds to the nearest cell centre. With
            // size 1, x offsets above -0.5 up to 0.5 give 0, 0.6 gives 1 and -0.5 gives -1.
            // GetCellPosition is the inverse and returns that centre.
            IntVector3 intPosition = new IntVector3(Mathf.CeilToInt((position.x - _cellSize.x / 2f) / _cellSize.x),
                                                    Mathf.CeilToInt((position.y - _cellSize.y / 2f) / _cellSize.y),
                                                    Mathf.CeilToInt((position.z - _cellSize.z / 2f) / _cellSize.z));
            return intPosition;
        }
        public Vector3 GetCellPosition(IntVector3 intPosition)
        {
            return _startPosition + new Vector3(_cellSize.x * intPosition.X, _cellSize.y * intPosition.Y, _cellSize.z * intPosition.Z);
        }
        /// <summary>
        /// A position above the top of the grid has no cell, so it counts as empty.
        /// </summary>
        public bool IsEmptyAbove(IntVector3 index)
        {
            var cell = this[index + IntVector3.Up];
            return cell == null || cell.CellObject == null;
        }
        public Cell BottomCell(IntVector3 index)
        {
            return this[index + IntVector3.Down];
        }
        /// <summary>
        /// Only a terrain object directly above keeps a cell from being the top. Nothing above, an
        /// empty cell or a non-terrain object all count as top.
        /// </summary>
        public bool IsTopCell(IntVector3 index)
        {
            var cell = this[index + IntVector3.Up];
            if (cell == null)
                return true;
            if (cell.CellObject == null)
                return true;
            if (cell.IsTerrain)
                return false;
            return true;
        }
        /// <summary>
        /// True when a cell exists directly above and that cell's own upper neighbour is absent,
        /// empty or not terrain.
        /// </summary>
        public bool IsIntermediateCell(IntVector3 index)
        {
            var cell = this[index + IntVector3.Up];
            return cell != null && IsTopCell(cell.Index);
        }
        #endregion
    }

    public static class IntVector3Extensions
    {
        public static IntVector3 SetX(this IntVector3 vec, int x)
        {
            return new IntVector3(x, vec.Y, vec.Z);
        }

        public static IntVector3 SetY(this IntVector3 vec, int y)
        {
            return new IntVector3(vec.X, y, vec.Z);
        }

        public static IntVector3 SetZ(this IntVector3 vec, int z)
        {
            return new IntVector3(vec.X, vec.Y, z);
        }
    }
}
