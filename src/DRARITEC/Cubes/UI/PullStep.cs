/*
 * Guides the player to drag one item from its panel icon into the scene. Setup stores the pulled
 * prefab id and an optional drop target id. Start picks the target object, hooks the static drag
 * events, pulses the icon and opens a tutorial window that swipes from the icon to the free cell
 * above the target. During a drag, the hint starts from the drag marker instead, and Update drops
 * the marker when it reaches that cell. With a drop target id the step ends on a craft, otherwise
 * on a drop of the pulled prefab.
 */
using System;
using System.Linq;
using DRARITEC.Generic.Extensions;
using DRARITEC.MoveObject;
using DRARITEC.Cubes;
using DRARITEC.Cubes.Game;
using DRARITEC.UI;
using DRARITEC.UI.Panel;
using UniRx;
using UnityDI;
using UnityEngine;
using DRARITEC.Cubes.UI;
using DRARITEC.Cubes.Cells;

namespace DRARITEC.Cubes.UI
{
	public class PullStep : TutorialStepBase
	{
		[Dependency]
		public InputControl.InputController InputController { get; private set; }

		private TutorialWindow _tutorialWindow;
		private string _pullObjectId;
		private string _dropObject;
		private Transform _endPoint;
		private IconController _icon;
		private IntVector3 _targetIndex;
		private bool _dropped;
		/// <summary>
		/// Handlers on the static BaseDragObject events outlive the step unless removed. Complete
		/// removes only OnStartDrag here; Dispose removes the drop and craft handlers.
		/// </summary>
		public override void Complete()
		{
			TutorialController.TutorialMarkerTimerControl = false;
			TutorialController.TutorialMarkerDeleteControl = false;
			BaseDragObject.OnStartDrag -= OnStartDrag;

			_tutorialWindow.CompleteTarget();

			_tutorialWindow.Close();
			
			base.Complete();
		}
		public override void Dispose()
		{
			BaseDragObject.OnCraftDragObject -= CompleteStepCraftObject;
			BaseDragObject.OnDropDragObject -= CompleteStepSetSwipeToFreeCell;
			BaseDragObject.OnDropDragObject -= OnDropInsteadCraft;
			BaseDragObject.OnStartDrag -= OnStartDrag;
			
			// Start returns before opening the window when it finds no target, so there may be no
			// window to close.
			if(_tutorialWindow == null)
				return;
			
			UIController.CloseWindow(_tutorialWindow);
		}

		public override void Setup(string stepId, TutorialStepTemplate data)
		{
			base.Setup(stepId, data);

			_pullObjectId = data.PullObjectID;
			_dropObject = data.DropObjectID;
		}


		public override void Start()
		{
			TutorialController.TutorialMarkerTimerControl = true;
			TutorialController.TutorialMarkerDeleteControl = true;

			BaseDragObject dobj;
			if (string.IsNullOrEmpty(_dropObject))
			{
				// Without a drop id, the target is a random terrain object whose first cell has
				// nothing above it.
				var terrainNullAbove = GameController.DragObjects.Where( terrain => terrain is TerrainEntity && CellsContainer.IsEmptyAbove(terrain.Cells[0].Index))
				                                                  .ToArray();
				dobj = terrainNullAbove.RandomElement();
				_endPoint = dobj.transform;
				BaseDragObject.OnDropDragObject += CompleteStepSetSwipeToFreeCell;
			}
			else
			{
				dobj = GameController.GetDragObjectById(_dropObject);
				_endPoint = dobj.transform;
				BaseDragObject.OnCraftDragObject += CompleteStepCraftObject;
				BaseDragObject.OnDropDragObject += OnDropInsteadCraft;
			}

			// Without a target the step opens no window and adds no drag-start handler, though the
			// drop or craft handlers above are already attached.
			if (_endPoint == null)
			{
				Debug.LogErrorFormat("PullStep object not found {0}", _dropObject);
				return;
			}
			
			BaseDragObject.OnStartDrag += OnStartDrag;
			
			
			_icon = PanelsController.GetIconControllerByPanelElement(GlobalConfig.GetDragElementDataByPrefabName(_pullObjectId));
			_icon.SetScaleAnimation();
			
			// Forcing Y to 0 takes the ground cell of the target's column. The hint and the
			// auto-drop aim at the cell that GetNotTerrainCellAbove returns for it.
			var freeCell = CellsContainer.GetNotTerrainCellAbove(CellsContainer[dobj.Cells[0].Index.SetY(0)]);
			_targetIndex = freeCell.Index;
			var pos = CellsContainer.GetCellPosition(_targetIndex);
			
			_tutorialWindow = (TutorialWindow) UIController.OpenWindow("TutorialWindow");
			_tutorialWindow.SetAnimationTargetSwipe(_icon.transform, PanelsController, pos);

			if (PanelsController.CurrentCategory.Value != _icon.CategoryData.Type)
			{
				OpenCurrentPanel();
			}
			
			// Each time the player switches to another category, the hint is cleared, the icon's
			// category is reopened and the swipe restarts one second later. AddTo disposes both
			// subscriptions when the window's GameObject is destroyed.
			PanelsController.CurrentCategory.Where(type => type != _icon.CategoryData.Type)
										   .Subscribe(
											   _ =>
											   {
												   _tutorialWindow.CompleteTarget();
												   OpenCurrentPanel();
												   Observable.Timer(TimeSpan.FromSeconds(1))
												             .Subscribe(
												                 (time) =>
												                 {
													                 _tutorialWindow.SetAnimationTargetSwipe(_icon.transform, PanelsController, pos);
												                 }).AddTo(_tutorialWindow.gameObject);
											   }).AddTo(_tutorialWindow.gameObject);
		}

		private void OnStartDrag(BaseDragObject dragObject)
		{
			// Waits one frame before reading DragController.InstantiatedMarker, then retargets the
			// swipe from that marker to the target cell. The Unity null check skips this if the
			// window is already destroyed.
			Observable.TimerFrame(1).DoOnCompleted(() =>
			{
				if (!_tutorialWindow)
				{
					return;
				}

				_tutorialWindow.CompleteTarget();
				
				_tutorialWindow.SetAnimationTransformTargetSwipe(DragController.InstantiatedMarker.transform, CellsContainer.GetCellPosition(_targetIndex));
			}).Subscribe();
		}


		public override void Update()
		{
			base.Update();
			var marker = DragController.InstantiatedMarker;

			// Drops the marker as soon as a timed drag hovers the target cell. _dropped stops
			// later frames from dropping again.
			if (_dropped == false && marker != null && InputController.State == InputControl.InputStates.DraggingObjectsTimer && marker.LastCellIndex == _targetIndex)
			{
				marker.OnClickFloorMarker();
				_dropped = true;
			}
		}

		private void OpenCurrentPanel()
		{
			PanelsController.OpenCategory(_icon.CategoryData.Type);
		}

		
		/// <summary>
		/// Runs on the first plain drop in craft mode. It removes itself and shows a swipe from the
		/// dropped object to the craft target.
		/// </summary>
		private void OnDropInsteadCraft(BaseDragObject obj)
		{
			BaseDragObject.OnDropDragObject -= OnDropInsteadCraft;
			
			if (_tutorialWindow == null)
			{
				return;
			}
			
			_tutorialWindow.CompleteTarget();
			_tutorialWindow.SetAnimationTargetSwipeWorldToScreen(obj.transform.position, _endPoint.transform.position);
		}

		private void CompleteStepCraftObject(BaseDragObject obj)
		{
			BaseDragObject.OnDropDragObject += CompleteStepSetSwipeToFreeCell;
			BaseDragObject.OnCraftDragObject -= CompleteStepCraftObject;
			Complete();
		}

		private void CompleteStepSetSwipeToFreeCell(BaseDragObject obj)
		{
			// Drops of any other prefab leave the step running.
			if (obj.Data.PrefabName != _pullObjectId)
			{
				return;
			}
			
			BaseDragObject.OnDropDragObject -= CompleteStepSetSwipeToFreeCell;
			Complete();
		}
	}
}
