/*
 * Completes on the first drag of any object, closing the bubble window then; Dispose also removes
 * the static drag handler in case the tutorial ends first.
 */
using Assets.Scripts.UI;
using DRARITEC.MoveObject;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    public class WaitForDragStep : TutorialStepBase
    {
        public override void Start()
        {
            base.Start();

            BaseDragObject.OnStartDrag += OnStartDragObject;
        }

        private void OnStartDragObject(BaseDragObject obj)
        {
            BaseDragObject.OnStartDrag -= OnStartDragObject;

            Window bubleWindow = UIController.GetWindow(typeof(BubleWindow));
            UIController.CloseWindow(bubleWindow);
            Complete();
        }

        public override void Dispose()
        {
            base.Dispose();
            BaseDragObject.OnStartDrag -= OnStartDragObject;
        }
    }
}
