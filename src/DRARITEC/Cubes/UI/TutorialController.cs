/*
 * Runs the tutorial as a queue of step objects. Start calls InitialiseController, which returns at
 * once if PlayerProgress already reports completion; otherwise it disables dreams, locks category
 * panels, camera and joystick, hides the extension marker, builds one step per template through
 * TutorialStepsFactory and starts the first. Each step's OnCompleteStep calls StartNextStep, which
 * dequeues the following step; an empty queue or an exception while starting a step leads to
 * CompleteTutorial, which restores input, disposes remaining steps and saves completion.
 */
using System;
using System.Collections.Generic;
using DRARITEC.Cubes.UI.Dreams;
using DRARITEC.MoveObject;
using DRARITEC.Save;
using DRARITEC.UI.Panel;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UniRx;
using Statistics;

namespace DRARITEC.Cubes.UI
{
    public class TutorialController : SceneObject
    {
        [Dependency]
        public UIController UiController { get; private set; }
        [Dependency]
        public SceneController SceneController { get; private set; }
        [Dependency]
        public PlayerProgress PlayerProgress { get; private set; }
        [Dependency]
        public Container Container { get; private set; }
        [Dependency]
        public TutorialStepsContainer Steps { get; private set; }
        [Dependency]
        public CameraGroup CameraGroup { get; private set; }
        [Dependency]
        public Cubes.Config.GlobalConfig GlobalConfig { get; private set; }
        [Dependency]
        public Game.GroundBorderManager GroundBorderManager { get; private set; }

        /// <summary>
        /// Found with FindObjectOfType on first access and cached; while no PanelsController exists
        /// in the scene the search repeats on each access.
        /// </summary>
        public PanelsController PanelsController
        {
            get
            {
                if(_panel == null)
                    _panel = FindObjectOfType<PanelsController>();

                return _panel;
            }
        }

        private DreamsController DreamsController
        {
            get
            {
                if (_dreamsController == null)
                {
                    _dreamsController = FindObjectOfType<DreamsController>();
                    
                }

                return _dreamsController;
            }
        }

        public bool TutorialMarkerTimerControl { get; set; }
        public bool TutorialMarkerDeleteControl { get; set; }
        public bool IsTutorialComplete { get; private set; }
        public bool IsTutorialExtentionStep { get; set; }
        public bool IsDropStep { get; set; }
        public BaseDragObject TargetDragObject { get; set; }

        /// <summary>
        /// Steps not yet started, in template order; a step leaves the queue when it becomes
        /// _currentStep.
        /// </summary>
        readonly Queue<ITutorialStep> _steps = new Queue<ITutorialStep>();
        DreamsController _dreamsController;

        ITutorialStep _currentStep;

        PanelsController _panel;

        /// <summary>
        /// Looked up in InitialiseController only when the tutorial is not already complete;
        /// CompleteTutorial clears its tutorial and blocked flags.
        /// </summary>
        CameraControlJoystick _joystick;

        private void Start()
        {
            InitialiseController();
        }

        /// <summary>
        /// Disposes the running step, drops pending ones without disposing them and runs
        /// initialisation again, which returns early if progress marks the tutorial complete.
        /// </summary>
        private void DebugResetOnReset()
        {
            if (_currentStep != null)
            {
                _currentStep.Dispose();
                _currentStep = null;
            }

            _steps.Clear();

            InitialiseController();


        }

        /// <summary>
        /// Hands control back to the player; called when the last step finishes or when starting a
        /// step throws.
        /// </summary>
        public void CompleteTutorial()
        {
            LockPanelOfCategory(false);
            PanelsController panels = FindObjectOfType<PanelsController>();
            panels.LockPanel(false);
            DreamsController.SetEnable(true);
            TutorialMarkerDeleteControl = false;
            TutorialMarkerTimerControl = false;
            IsTutorialComplete = true;
            LockPanelOfCategory(false);

            StatisticsSender.SendEvent(StatisticsEventType.Tutorial, StatisticsEventData.complete);

            // Disposes the current step, then drains the queue disposing every step that never
            // started; with two steps pending, three Dispose calls run, and an UnlockElementsStep
            // among them still grants its unlocks from Dispose.
            if (_currentStep != null)
            {
                ITutorialStep step = _currentStep;
                while (step != null)
                {
                    step.Dispose();
                    step = _steps.Count > 0 ? _steps.Dequeue() : null;
                }
                _currentStep = null;
            }

            PlayerProgress.CompleteTutorialStep(TutorialConsts.StepComplete);
            PlayerProgress.Save();

            _joystick.IsInTutorial = false;
            _joystick.IsBlocked = false;

            CameraGroup.EnableCameraScaling(true);
            CameraGroup.EnableCameraMoving(true);
            CameraGroup.EnableCameraRotating(true);
        }

        void InitialiseController()
        {
            if (PlayerProgress.IsTutorialComplete())
            {
                IsTutorialComplete = true;
                return;
            }

            DreamsController.SetEnable(false);

            LockPanelOfCategory(true);
            CameraGroup.EnableCameraScaling(false);
            CameraGroup.EnableCameraMoving(false);
            CameraGroup.EnableCameraRotating(false);

            _joystick = FindObjectOfType<CameraControlJoystick>();
            _joystick.IsInTutorial = true;
            _joystick.IsBlocked = true;

            GroundBorderManager.SetExtensionMarkerActive(false);

            InitSteps();
            StartNextStep();
        }

        void LockPanelOfCategory(bool isLock)
        {
            PanelsController.LockCategotyPanel(isLock);
        }

        /// <summary>
        /// Turns each template into a configured step in template order. The id is the zero-based
        /// position plus the type, so a third template of type Wait gets "2:Wait". Setup runs
        /// before queuing, so every step holds its data before Start.
        /// </summary>
        void InitSteps()
        {
            var number = 0;
            Steps.Steps.ForEach(
                step =>
                {
                    var id = number + ":" + step.Type;
                    var tutorialStep = TutorialStepsFactory.GetTutorialStep(step.Type, Container);
                    tutorialStep.Setup(id, step);
                    _steps.Enqueue(tutorialStep);
                    number++;
                });

            Debug.Log("\t Tutorial Start");
            Debug.Log("\t Steps count " + _steps.Count);
        }

        /// <summary>
        /// Called once with no argument to start the first step, then as each step's OnCompleteStep
        /// handler with the finished step.
        /// </summary>
        void StartNextStep(TutorialStepBase prevStep = null)
        {
            try
            {
                if (prevStep != null)
                {
                    Debug.Log("\t Complete step " + prevStep.StepId);
                }

                if (_steps.Count == 0)
                {
                    Debug.Log("Tutorial Сomplete");
                    CompleteTutorial();
                    return;
                }

                _currentStep = _steps.Dequeue();
                var tutorialStepBase = _currentStep as TutorialStepBase;

                Debug.Log("\t Start step " + tutorialStepBase.StepId);
                // The subscription must exist before Start, because steps such as
                // UnlockElementsStep call Complete inside their own Start.
                tutorialStepBase.OnCompleteStep.Subscribe(StartNextStep);
                _currentStep.Start();
            }
            catch (Exception ex)
            {
                Debug.LogError("Tutorial error" + ex.Message + "//" + ex);
                CompleteTutorial();
            }
        }

        public void Update()
        {
            if (_currentStep != null)
                _currentStep.Update();
        }

        /// <summary>
        /// Maps the prefab name to its drag data and then its category; a category not yet
        /// available is added and unlocked on the panel, and the element is added and its icon
        /// refreshed in either case.
        /// </summary>
        void UnlockNewObject(string id)
        {
            var categoryType = GlobalConfig.GetCategoryByDragData(GlobalConfig.GetDragElementDataByPrefabName(id));

            if (!PlayerProgress.IsCategoryAvailable(categoryType.Type))
            {
                PlayerProgress.AddNewAvalibleCategory(categoryType.Type);
                PanelsController.UnlockCategory(categoryType);
            }

            PlayerProgress.AddNewAvalibleElement(id);
            PanelsController.UpdateIconLock(id);
        }
    }
}
