/*
 * Names terrain surface kinds and the six axis directions from a cell to its adjacent cell.
 */
using UnityEngine;

namespace DRARITEC.Cubes.Cells
{
    public enum SurfaceType
    {
        Forest,
        North,
        Sand,
        Water,
        Granit,
        Air,
        Unknown,
    }

    public enum AdjacentCellType
    {
        Top,
        Down,
        Left,
        Right,
        Forward,
        Back
    }
}
