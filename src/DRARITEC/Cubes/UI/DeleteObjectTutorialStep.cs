/*
 * Tutorial step that teaches deleting an object. Start picks a random placed object that is
 * neither terrain nor a cube, adds a delete bubble to it and points the tutorial hand at it. The
 * first drag after Start swaps the drag-start subscription for the destroy subscription, shows the
 * recycle bin and moves the hand onto it. The next destroyed drag object completes the step.
 * Complete and Dispose each unsubscribe and lift the drag block.
 */
using System.Linq;
using DG.Tweening;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Marker;
using DRARITEC.Generic.Extensions;
using DRARITEC.MoveObject;
using DRARITEC.UI.Panel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Vector3 = UnityEngine.Vector3;

namespace DRARITEC.Cubes.UI
{
    public class DeleteObjectTutorialStep : TutorialStepBase
    {
        private BaseDragObject _deleteObject;
        private TutorialWindow _tutorialWindow;
        private LocatorMarker _marker;

        public override void Start()
        {
            base.Start();
            TutorialController.TutorialMarkerTimerControl = true;
            TutorialController.TutorialMarkerDeleteControl = true;
            
            TutorialController.IsDropStep = true;
            
            // Terrain tiles and cubes are excluded, so the target is some other kind of placed
            // object, chosen anew each time the step starts.
            _deleteObject = GameController.DragObjects.Where(bdo=>bdo.ElementType != ElementTypes.Terrain && bdo.ElementType != ElementTypes.Cubes).RandomElement();
            DreamsController.AddTutorialDeleteBuble(_deleteObject);
            TutorialController.TargetDragObject = _deleteObject;
            
            BaseDragObject.OnStartDrag += OnStartDrag;
            _tutorialWindow = UIController.OpenWindow("TutorialWindow") as TutorialWindow;
            _tutorialWindow.SetAnimationTargetClickAtTransform(_deleteObject.transform, true);
        }
        
        /// <summary>
        /// Unsubscribing first means only the first drag after Start reaches the rest of this
        /// handler.
        /// </summary>
        void OnStartDrag(BaseDragObject obj)
        {
            BaseDragObject.OnStartDrag -= OnStartDrag;
            BaseDragObject.OnDestroyDragObject += OnDestroyDragObject;       
            
            DreamsController.DestroyDreamCorner();
            DragController.SetRecycleBinActive(true);
            DragController.IsDraggingBlocked = true;

            _tutorialWindow.CompleteTarget();

            Vector3[] corners = new Vector3[4];
            DragController.RecycleBin.GetComponent<RectTransform>().GetWorldCorners(corners);
            
           // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so this point
           // lies 3/8 of the way along the diagonal from top-left to bottom-right; e.g. top-left
           // (0,100) and bottom-right (80,0) give (30,62.5).
           Vector3 coordinateBasket = corners[1] + (corners[3] - corners[1]) * 3/8;
            
            _tutorialWindow.RevertX();
            _tutorialWindow.SetAnimationTargetClick(coordinateBasket,false);
            
            TutorialController.TutorialMarkerDeleteControl = false;
        }

        /// <summary>
        /// Fires for any destroyed drag object, not only the chosen target.
        /// </summary>
        private void OnDestroyDragObject(BaseDragObject dragObject)
        {
            BaseDragObject.OnDestroyDragObject -= OnDestroyDragObject;
            Complete();
        }

        public override void Complete()
        {
            DragController.RecycleBin.SetActive(false);
            DragController.IsDraggingBlocked = false;

            // Repeats the unsubscribe in case the step completes before any drag has started.
            BaseDragObject.OnStartDrag -= OnStartDrag;
            _tutorialWindow.CompleteTarget();
            _tutorialWindow.Close();

            base.Complete();
        }

        public override void Dispose()
        {
            base.Dispose();

            BaseDragObject.OnStartDrag -= OnStartDrag;
            BaseDragObject.OnDestroyDragObject -= OnDestroyDragObject;
            DragController.RecycleBin.Button.onClick.RemoveListener(Complete);
            DragController.IsDraggingBlocked = false;
            UIController.CloseWindow(_tutorialWindow);
        }

        
    }
}
