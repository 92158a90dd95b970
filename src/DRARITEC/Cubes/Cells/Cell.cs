/*
 * One slot of a 3D integer grid, holding at most one CellObject; a slot is free when nothing
 * occupies it.
 */
using DRARITEC.MoveObject;
using DRARITEC.UI.Panel;
using UnityEngine;

namespace DRARITEC.Cubes.Cells
{
	public class Cell
	{
		public CellObject CellObject;
		private readonly IntVector3 _index;

		public Cell(IntVector3 index)
		{
			_index = index;
		}
		
		public Cell(int x, int y, int z)
		{
			_index = new IntVector3(x, y, z);
		}
		
		public IntVector3 Index
		{
			get { return _index; }
		}

		public bool IsFree
		{
			get { return CellObject == null; }
		}

		public bool IsTerrain
		{
			// Terrain only when the occupant is a drag object whose element type is Terrain.
			get { return CellObject != null && (CellObject is BaseDragObject && ((BaseDragObject) CellObject).ElementType == ElementTypes.Terrain); }
		}
	}
}
