/*
 * A tutorial step that applies the template's lock settings to the panel and its category panel on
 * Start and completes at once. The locks outlast completion, and Dispose unlocks both whatever was
 * set.
 */
namespace DRARITEC.Cubes.UI
{
    public class BlockPanelStep : TutorialStepBase 
    {
        private bool _isBlock;
        private bool _isBlockCategories;
        
        public override void Start()
        {
            PanelsController.LockPanel(_isBlock);
            PanelsController.LockCategotyPanel(_isBlockCategories);
            Complete();
        }

        public override void Dispose()
        {
            PanelsController.LockPanel(false);
            PanelsController.LockCategotyPanel(false);
        }

        public override void Setup(string stepId, TutorialStepTemplate data)
        {
            base.Setup(stepId, data);
            _isBlock = data.BlockPanel;
            _isBlockCategories = data.BlockPanelCategory;
        }
    }
}
