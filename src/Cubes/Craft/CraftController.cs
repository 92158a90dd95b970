/*
 * Reacts to each crafted drag object by recording its id as available in player progress, then
 * running the registered craft handlers one after another in a fixed type order. Input stays
 * blocked until they finish. The static event subscription lasts from Start to OnDestroy. After
 * the last handler completes, it shows a popup once per device if every recipe result is
 * available.
 */
using System.Collections.Generic;
using DRARITEC.Audio;
using DRARITEC.Cubes;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.InputControl;
using DRARITEC.Cubes.Missions;
using DRARITEC.Cubes.UI;
using DRARITEC.MoveObject;
using DRARITEC.Save;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.Assertions;
using System.Linq;
using DRARITEC.UI;
using UniRx;

namespace Cubes.Craft
{
    public class CraftController : SceneObject
    {
        private const string KeyAllObjectsAvailableShown = "AllObjectsAvailable";

        [Dependency]
        public UIController UIController { get; private set; }
        [Dependency]
        public PlayerProgress PlayerProgress { get; private set; }
        [Dependency]
        public InputController InputController { get; private set; }
        [Dependency]
        public RecipiesContainer RecipiesContainer { get; private set; }

        private List<ICraftHandler> _craftHandlers;

        public List<ICraftHandler> CraftHandlers { get { return _craftHandlers ?? (_craftHandlers = new List<ICraftHandler>()); } }

        private void Start()
        {
            BaseDragObject.OnCraftDragObject += OnCraft;
        }

        private void OnDestroy()
        {
            BaseDragObject.OnCraftDragObject -= OnCraft;
        }

        private void OnCraft(BaseDragObject dragObject)
        {
            // Stays blocked until the handler chain completes, or is released at once below when
            // no handlers are registered.
            InputController.SetBlockAfterCraft(true);
            // Read before the id is added, so handlers learn whether this craft unlocked something
            // new.
            var isNewCraft = !PlayerProgress.IsObjectAvailable(dragObject.Id);
            if (!PlayerProgress.IsLevelContainerExternal && isNewCraft)
            {
                PlayerProgress.AddNewAvalibleElement(dragObject.Id);
            }

            if (!CraftHandlers.Any())
            {
                InputController.SetBlockAfterCraft(false);
                return;
            }

            // Concat subscribes to each handler's stream only after the previous one completes, so
            // the handlers run strictly in order and both completion callbacks fire once, after
            // the last.
            CraftHandlers
                .OrderBy(CraftHandlersOrder.GetOrder)
                .Select(ch => ch.OnCraft(dragObject, isNewCraft))
                .Concat()
                .DoOnCompleted(CheckIfAllObjectsAvailable)
                .DoOnCompleted(() => InputController.SetBlockAfterCraft(false))
                .Subscribe();
        }

        private void CheckIfAllObjectsAvailable()
        {
            if (!CanShowAllObjectsAvailable() || !RecipiesContainer.Recipes.All(r => PlayerProgress.IsObjectAvailable(r.Result)))
                return;
            // The flag is saved before the popup opens, which keeps the popup to one showing per
            // device.
            PlayerPrefs.SetInt(KeyAllObjectsAvailableShown, 1);
            PlayerPrefs.Save();
            UIController.OpenWindow("AllObjectsPopUp");
        }
        
        private bool CanShowAllObjectsAvailable()
        {
            return PlayerPrefs.GetInt(KeyAllObjectsAvailableShown, 0) == 0;
        }
    }

    public static class CraftHandlersOrder
    {
        private static readonly List<System.Type> Types = new List<System.Type>
        {
            typeof(GameHud), typeof(MissionsController),
        };

        /// <summary>
        /// The position in Types sets the order: GameHud is 0 and MissionsController is 1. Any
        /// other type gives -1 and sorts before both, and OrderBy keeps ties in list order.
        /// </summary>
        public static int GetOrder<T>(T craftHandler) where T : ICraftHandler
        {
            return Types.IndexOf(craftHandler.GetType());
        }
    }
}
