/*
 * Grants the categories and elements listed in the step's template, adding each to PlayerProgress
 * and unlocking it on the panels. Dispose performs the same grants, so they also happen when
 * CompleteTutorial disposes this step without it having started.
 */
using System.Collections.Generic;
using DRARITEC.UI.Panel;
using FluffyUnderware.DevTools.Extensions;

namespace DRARITEC.Cubes.UI
{
    public class UnlockElementsStep : TutorialStepBase
    {
        private string[] _unlockElements;
        private List<ElementTypes> _unlockСategories;

        public override void Start()
        {
            Complete();

            _unlockСategories.ForEach(cat =>
            {
                PlayerProgress.AddNewAvalibleCategory(cat);

                CategoryData data = GlobalConfig.GetCategoryDataByType(cat);
                PanelsController.UnlockCategory(data);
            });

            _unlockElements.ForEach(elem =>
            {
                PlayerProgress.AddNewAvalibleElement(elem);
                PanelsController.UpdateIconLock(elem);
            });

            Complete();
        }

        /// <summary>
        /// Repeats the grants from Start; whatever PlayerProgress does with an entry that is
        /// already available applies here too.
        /// </summary>
        public override void Dispose()
        {
            _unlockСategories.ForEach(cat =>
            {
                PlayerProgress.AddNewAvalibleCategory(cat);

                CategoryData data = GlobalConfig.GetCategoryDataByType(cat);
                PanelsController.UnlockCategory(data);
            });

            _unlockElements.ForEach(elem =>
            {
                PlayerProgress.AddNewAvalibleElement(elem);
                PanelsController.UpdateIconLock(elem);
            });

        }

        /// <summary>
        /// Keeps the template's category list and element array as given; Start and Dispose iterate
        /// them.
        /// </summary>
        public override void Setup(string stepId, TutorialStepTemplate data)
        {
            base.Setup(stepId, data);

            _unlockElements = data.UnlockElements;
            _unlockСategories = data.UnlockСategories;
        }
    }
}
