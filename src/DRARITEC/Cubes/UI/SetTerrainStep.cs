/*
 * Teaches placing three grass terrain blocks. Start locks the category panel, pulses the terrain
 * icon and shows a swipe from it to the target cell. The first drag start caches the marker, and
 * one frame later the hint swipes from the marker to the target. Once the timed drag hovers the
 * target, click handlers are added. Each accepted click drops terrain and moves the target to a
 * free neighbour that rests on terrain. After the third click the hint points at the marker's Ufo,
 * and the step completes when the marker is destroyed.
 */
using System;
using System.Collections.Generic;
using DRARITEC.MoveObject;
using DRARITEC.Cubes;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Game;
using DRARITEC.UI;
using DRARITEC.UI.Panel;
using UniRx;
using UnityDI;
using UnityEngine;
using System.Linq;
using DRARITEC.Cubes.Marker;
using DRARITEC.Cubes.UI;

namespace DRARITEC.Cubes.UI
{
	public class SetTerrainStep : TutorialStepBase
	{
		private TutorialWindow _tutorialWindow;
		private Transform _endPoint;
		private IconController _icon;
		private const string _terrainPrefabId = "TER001_GRASS";
		private MarkerController _marker;
		private int _terrain;
		/// <summary>
		/// _terrain counts from 0, so clicks 1 and 2 choose a new target and click 3 ends the
		/// placing phase.
		/// </summary>
		private int _terrainMax = 3;
		private bool _swiping;
		private IntVector3 _targetIndex;

		[Dependency]
		public GroundBorderManager GroundBorderManager { get; private set; }
		[Dependency]
		public InputControl.InputController InputController { get; private set; }

		public override void Complete()
		{
			_tutorialWindow.CompleteTarget();
			_tutorialWindow.Close();
			TutorialController.TutorialMarkerTimerControl = false;
			
			base.Complete();
		}
		/// <summary>
		/// When no window was opened, the early return skips relocking the category panel and
		/// clearing the marker timer flag.
		/// </summary>
		public override void Dispose()
		{
			InputController.OnClickDragObject -= OnClickBDO;
			InputController.OnTerrainDragClick -= OnTerrainDragClick;
			BaseDragObject.OnStartDrag -= BaseDragObjectOnStartDrag;
			DragController.OnMarkerDestroyed -= OnMarkerDestroyed;
			
			if(_tutorialWindow == null)
				return;
			
			UIController.CloseWindow(_tutorialWindow);
			PanelsController.LockCategotyPanel(true);
			TutorialController.TutorialMarkerTimerControl = false;
		}

		public override void Start()
		{
			PanelsController.LockCategotyPanel(true);
			PanelsController.LockPanel(false);
			TutorialController.TutorialMarkerTimerControl = true;

			_icon = PanelsController.GetIconControllerByPanelElement(GlobalConfig.GetDragElementDataByPrefabName(_terrainPrefabId));
			_icon.SetScaleAnimation();
			_targetIndex = GetLowUpperIndex();
			var pos = CellsContainer.GetCellPosition(_targetIndex);
			
			_tutorialWindow = (TutorialWindow) UIController.OpenWindow("TutorialWindow");
			_tutorialWindow.SetAnimationTargetSwipe(_icon.transform, PanelsController, pos);

			if (PanelsController.CurrentCategory.Value != _icon.CategoryData.Type)
			{
				OpenCurrentPanel();
			}
			
			BaseDragObject.OnStartDrag += BaseDragObjectOnStartDrag;
		}

		

		public override void Update()
		{
			base.Update();
			
			if (!_marker)
			{
				return;
			}
			
			if (_swiping)
			{
				UpdateSwiping();
			}
		}

		private void UpdateSwiping()
		{
			// The click handlers are added only once, because _swiping turns false below and later
			// frames skip this method.
			if (InputController.State != InputControl.InputStates.DraggingObjectsTimer || _marker.LastCellIndex != _targetIndex)
			{
				return;
			}
			
			InputController.OnClickDragObject += OnClickBDO;
			InputController.OnTerrainDragClick += OnTerrainDragClick;
			
			ShowClickAtTarget();
			
			_swiping = false;
		}
		
		

		private void ShowClickAtTarget()
		{
			_tutorialWindow.CompleteTarget();
			var worldPos = Camera.WorldToScreenPoint(CellsContainer.GetCellPosition(_targetIndex));
			_tutorialWindow.SetAnimationTargetClick(worldPos);
		}

		private void OnClickBDO(BaseDragObject dragObject)
		{
			// Only a single-cell object standing exactly on the target counts as a click on it.
			if (dragObject.Cells.Length != 1 ||
			    dragObject.Cells[0].Index != _targetIndex)
			{
				return;
			}
			
			DropTerrain();
		}


		private void OnTerrainDragClick()
		{
			if (_marker == null || _marker.LastCellIndex != _targetIndex)
			{
				return;
			}
			
			DropTerrain();
		}

		private void DropTerrain()
		{
			_terrain++;
			
			DragController.DropTerrain();
			if (_terrain < _terrainMax)
			{
				_targetIndex = GetNextTargetIndex();
				ShowClickAtTarget();
				return;
			}
			
			InputController.OnClickDragObject -= OnClickBDO;
			InputController.OnTerrainDragClick -= OnTerrainDragClick;
			
			TutorialController.TutorialMarkerDeleteControl = false;
			_tutorialWindow.SetAnimationTargetClick(_marker.Ufo);
			DragController.OnMarkerDestroyed += OnMarkerDestroyed;
		}

		

		private void OnMarkerDestroyed()
		{
			DragController.OnMarkerDestroyed -= OnMarkerDestroyed;
			Complete();
		}

		private void BaseDragObjectOnStartDrag(BaseDragObject bdo)
		{
			// The handler unsubscribes at once, so only the first drag caches the marker and
			// switches on swiping mode.
			BaseDragObject.OnStartDrag -= BaseDragObjectOnStartDrag;
			_marker = DragController.InstantiatedMarker;
			Observable.TimerFrame(1).DoOnCompleted(() =>
			{
				_tutorialWindow.CompleteTarget();
				
				_tutorialWindow.SetAnimationTransformTargetSwipe(DragController.InstantiatedMarker.transform, CellsContainer.GetCellPosition(_targetIndex));
				_swiping = true;
			}).Subscribe();
		}

		private void OpenCurrentPanel()
		{
			PanelsController.OpenCategory(_icon.CategoryData.Type);
		}

		private IntVector3 GetNextTargetIndex()
		{
			// Neighbours are tried in the order right, forward, left, back. The first one that is
			// free and sits on a cell holding terrain wins; otherwise the lowest-top search runs
			// again.
			var indices = new[]
			{
				_targetIndex + IntVector3.Right,
				_targetIndex + IntVector3.Forward,
				_targetIndex + IntVector3.Left,
				_targetIndex + IntVector3.Back
			}.Where((n) =>
			{
				var ncc = CellsContainer[n];
				
				if (ncc == null || ncc.IsFree == false)
				{
					return false;
				}
				
				var bottom = CellsContainer[n + IntVector3.Down];
				
				return bottom != null && bottom.IsFree == false && (bottom.CellObject as BaseDragObject).ElementType == ElementTypes.Terrain;
			}).ToArray();

			return indices.Any() ? indices.First() : GetLowUpperIndex();
		}

		private IntVector3 GetLowUpperIndex()
		{
			var cells = GetLowUpperTerrainCells();
			// Ties in height go to the smallest X, then the smallest Z: from tops (2,1,0) and
			// (0,1,3) the target is (0,2,3). First needs at least one candidate.
			var targetCell = cells.OrderBy((c) => c.Index.X).ThenBy((c) => c.Index.Z).First();
			return targetCell.Index + IntVector3.Up;
		}

		private List<Cell> GetLowUpperTerrainCells()
		{
			var cells = new List<Cell>();
			// Scans every column with X and Z from 0 to CurrentExpanseValue - 1. For each, it
			// takes the cell under the free non-terrain cell above the ground and keeps only the
			// lowest: tops at Y 2, 1 and 1 leave the two Y 1 cells.
			var max = GroundBorderManager.CurrentExpanseValue;
			
			for (int x = 0; x < max; x++)
			{
				for (int z = 0; z < max; z++)
				{
					var nfc = CellsContainer.GetNotTerrainCellAbove(CellsContainer[new IntVector3(x, 0, z)]);
					
					if(nfc == null || nfc.IsFree == false)
						continue;
					
					var nfcd = CellsContainer[nfc.Index + IntVector3.Down];
					if (nfcd == null)
					{
						continue;
					}

					//add
					if (cells.Any() == false)
					{
						cells.Add(nfcd);
					}
					else
					{
						//skip high ufcd
						if (cells[0].Index.Y < nfcd.Index.Y)
						{
							continue;
						}

						if (cells[0].Index.Y == nfcd.Index.Y)
						{
							cells.Add(nfcd);
						}
						else
						{
							cells.Clear();
							cells.Add(nfcd);
						}
					}
				}
			}

			return cells;
		}

	}
}
