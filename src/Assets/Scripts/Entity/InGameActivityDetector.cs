/*
 * Tracks how long the player has been idle and sets the mood of the game's drag objects. Every
 * drag-object event, and every input state other than Idle, resets the timer and turns sad objects
 * happy. Once the timer passes the limit, each frame makes every object whose HasCells is true
 * sad, until activity returns.
 */
using System.Linq;
using DRARITEC.Cubes.Game;
using DRARITEC.Cubes.InputControl;
using DRARITEC.Generic.Monads;
using DRARITEC.MoveObject;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace Assets.Scripts.Entity
{
    public class InGameActivityDetector : SceneObject
    {
        /// <summary>
        /// Seconds without activity before objects turn sad.
        /// </summary>
        [SerializeField]
        private float _maxInactivityTime = 120.0f;
        private float _inactivityTime;

        [Dependency]
        public InputController InputController { get; set; }

        [Dependency]
        public GameController GameController { get; set; }

        private void Start()
        {
            RegisterGameEvents();
        }

        private void RegisterGameEvents()
        {
           // These events are static, so activity on any drag object counts. InputController must
           // be injected before Start because it is dereferenced here.
           BaseDragObject.OnCraftDragObject += (dragObject => OnGameActivity());
           BaseDragObject.OnDestroyDragObject += (dragObject => OnGameActivity());
           BaseDragObject.OnDropDragObject += (dragObject => OnGameActivity());
           BaseDragObject.OnStartDrag += (dragObject => OnGameActivity());
           InputController.OnInputStateChanged += (states =>
           {
               if (states != InputStates.Idle)
               {
                   OnGameActivity();
               }
           });
        }


        private void Update()
        {
            _inactivityTime += Time.deltaTime;

            // Nothing here resets the timer, so once past the limit, BecomeSad is called again on
            // every frame.
            if (_inactivityTime > _maxInactivityTime)
            {
                RaiseInactivityEvent();
            }
        }

        private void RaiseInactivityEvent()
        {
           MakeAllObjectsSad();
        }

        private void MakeAllObjectsSad()
        {
            GameController.DragObjects.Where(o => o.HasCells).ForEach(o => o.BecomeSad());
        }

        private void OnGameActivity()
        {
            InGameActivityRegistered();
        }

        private void InGameActivityRegistered()
        {
            _inactivityTime = 0.0f;
            MakeAllObjectsHappyIfSad();
        }

        private void MakeAllObjectsHappyIfSad() {
            GameController.DragObjects.Where(o => o.HasCells).Where(o => o.IsSad).ForEach(o => o.BecomeHappy());
        }

    }
}
