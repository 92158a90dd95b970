/*
 * Tutorial step that teaches swiping the placed marker onto another terrain tile. Start picks a
 * target cell one above a terrain tile and shows a swipe animation from the marker to that cell.
 * Update then polls each frame until the marker's last cell is the target while input is in the
 * dragging-timer state. When that happens it forces the marker's timer to finish and completes the
 * step.
 */
using System.Linq;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.InputControl;
using DRARITEC.Cubes.Marker;
using DRARITEC.Cubes.UI;
using DRARITEC.MoveObject;
using DRARITEC.UI.Panel;
using UnityDI;
using UnityEngine;


namespace DRARITEC.Cubes.UI
{
    public class MarkerSwipeStep : TutorialStepBase
    {
        [Dependency] public InputController InputController { get; private set; }

        private MarkerController _marker;
        private Cells.IntVector3 _targetIndex;
        private TutorialWindow tutorialWindow;

        public override void Start()
        {
            base.Start();
            TutorialController.TutorialMarkerTimerControl = true;
            
            _marker = DragController.InstantiatedMarker;
            
            // Takes the first terrain object that has some cell differing from the marker's last
            // cell in both X and Z and has nothing above its first cell. First throws if no tile
            // qualifies.
            var target =  GameController.DragObjects.First(bdo => bdo.Cells.Any(c=>c.Index.X != _marker.LastCellIndex.X && c.Index.Z != _marker.LastCellIndex.Z)
                                                                            && bdo.ElementType==ElementTypes.Terrain
                                                                            && CellsContainer.IsEmptyAbove(bdo.Cells[0].Index));
            _targetIndex = target.Cells[0].Index + IntVector3.Up;
            tutorialWindow = (TutorialWindow)UIController.OpenWindow("TutorialWindow");
            
            tutorialWindow.SetAnimationTransformTargetSwipe(_marker.transform, CellsContainer.GetCellPosition(_targetIndex));
        }

        public override void Complete()
        {
            tutorialWindow.CompleteTarget();
            tutorialWindow.Close();
            base.Complete();
        }

        public override void Dispose()
        {
            if(tutorialWindow == null)
                return;
            
            tutorialWindow.CompleteTarget();
            tutorialWindow.Close();
        }

        public override void Update()
        {
            base.Update();
            if(!_marker || InputController.State != InputStates.DraggingObjectsTimer || _marker.LastCellIndex != _targetIndex)
                return;
            
            _marker.ForciblyCompleteTimer();
            // Clearing the marker makes later Update calls return early, so Complete runs only
            // once.
            _marker = null;
            Complete();
        }
    }
}
