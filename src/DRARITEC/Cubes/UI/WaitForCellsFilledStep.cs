/*
 * Waits until the player has filled the build area: after every drop it counts free cells over the
 * ground columns and completes once at most FreeCellsOnScene are left. While it runs the object
 * panel is unlocked and category panels stay locked; Complete locks the panel again and stops
 * listening to drops.
 */
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Game;
using DRARITEC.MoveObject;

namespace DRARITEC.Cubes.UI
{
    public class WaitForCellsFilledStep : TutorialStepBase
    {
        private int _freeCellsCountMax;
        private float _expanceValue;

        [UnityDI.Dependency]
        public GroundBorderManager GroundBorderManager { get; private set; }

        public override void Setup(string stepId, TutorialStepTemplate data)
        {
            base.Setup(stepId, data);
            _freeCellsCountMax = data.FreeCellsOnScene;
            // The area size is read once at Setup, so later expansion does not widen the scan.
            _expanceValue = GroundBorderManager.CurrentExpanseValue;
        }

        public override void Start()
        {
            base.Start();

            PanelsController.LockCategotyPanel(true);
            PanelsController.LockPanel(false);

            DragController.OnDragObjectDropped += OnDrop;
        }

        public override void Complete()
        {
            base.Complete();
            PanelsController.LockPanel(true);
            DragController.OnDragObjectDropped -= OnDrop;
        }

        /// <summary>
        /// With expanse 3 and a maximum of 2, nine columns are checked; finding a third free cell
        /// returns at once, otherwise the step completes. Columns whose lookup yields null count as
        /// filled.
        /// </summary>
        private void OnDrop(BaseDragObject dragObject)
        {
            int freeCellsCountCurrent = 0;

            for (var x = 0; x < _expanceValue; x++)
            {
                for (var z = 0; z < _expanceValue; z++)
                {
                    IntVector3 pos = new IntVector3(x, 0, z);
                    Cell cell = CellsContainer.GetNotTerrainCellAbove(CellsContainer[pos]);

                    if (cell != null)
                        if (cell.IsFree) freeCellsCountCurrent += 1;

                    if (freeCellsCountCurrent > _freeCellsCountMax)
                        return;
                }
            }

            Complete();
        }
    }
}
