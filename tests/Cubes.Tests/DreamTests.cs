using DRARITEC.Cubes.UI;
using DRARITEC.Cubes.UI.Dreams;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Cubes.Tests
{
    public class DreamTests : GameTest
    {
        public DreamTests()
        {
            StartGame();
            Host.RunSeconds(6f);
            Object.FindObjectOfType<TutorialController>().CompleteTutorial();
        }

        [Fact]
        public void AfterTheTimersADreamAppearsAndItsClickOpensTheRecipe()
        {
            Host.RunSeconds(55f);
            Assert.Null(Object.FindObjectOfType<BaseDream>());

            Host.RunSeconds(7f);
            var dream = Object.FindObjectOfType<BaseDream>();
            Assert.NotNull(dream);

            EventSystem.current.Click(Field<Button>(dream, "_buttonDream").gameObject);
            Host.RunFrames(2);

            var view = Object.FindObjectOfType<ViewDream>();
            Assert.Equal("UnknownObjectPopUp", view.name.Replace("(Clone)", ""));
            Assert.NotNull(Field<Image>(view, "_imageResult").sprite);
            Assert.True(dream == null);

            EventSystem.current.Click(Field<Button>(view, "_buttonComponent1").gameObject);
            Host.RunSeconds(2);
            Assert.Equal(DRARITEC.UI.Panel.ElementTypes.Cubes, Object.FindObjectOfType<PanelsController>().CurrentCategory.Value); // an owned cube: the panel scrolls to it
        }
    }
}
