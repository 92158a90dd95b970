/*
 * Binds a scene object to the grid cells it occupies. SetCells links each cell back to this
 * object, and ResetCells or destruction unlinks them, so cell occupancy mirrors the objects that
 * exist.
 */
using System.Linq;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Cubes.Cells
{
	public class CellObject : SceneObject
	{
		private Cell[] _cells;

		public Cell[] Cells
		{
			get { return _cells; }
		}

		public bool HasCells
		{
			get { return _cells != null && _cells.Any(); }
		}

		/// <summary>
		/// Frees the cells on destruction so the grid does not report a destroyed object as
		/// occupant.
		/// </summary>
		protected virtual void OnDestroy()
		{
			ResetCells();
		}

		public void SetCells(Cell[] cells)
		{
			if (cells == null)
			{
				Debug.LogErrorFormat("Can't set null as cells to cellObject {0}.", name);
				return;
			}

			// An object with cells already set rejects new ones; ResetCells must be called before
			// re-placing it.
			if (_cells != null && _cells.Any())
			{
				Debug.LogErrorFormat("Can't set cells to cellObject {0}. There are already cells set to this object.", name);
				return;
			}

			Debug.LogFormat("Cells were successfully set to object {0}", name);
			_cells = cells;
			foreach (var cell in _cells)
			{
				cell.CellObject = this;
			}
		}

		public void ResetCells()
		{
			// Null or empty cells mean nothing to release.
			if (_cells == null || !_cells.Any())
			{
				return;
			}

			foreach (var cell in _cells)
			{
				cell.CellObject = null;
			}
			_cells = null;
		}

		public void SetCells(Cell cell)
		{
			SetCells(new [] {cell});
		}

		public virtual void UpdateCurrentTerrainMesh() { }
		public virtual void UpdateAllBottomCells() { }
	}
}
