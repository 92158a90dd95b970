/*
 * Base for tutorial steps. It holds the injected game services and the StepId, offers empty
 * virtual Start, Update and Dispose hooks, and reports the end of a step through OnCompleteStep.
 * Setup must run before Start so that subclasses have their template data.
 */
using DRARITEC.Cubes;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Game;
using DRARITEC.Cubes.UI.Dreams;
using UniRx;
using Cubes.prototype;
using DRARITEC.Save;
using UnityDI;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
	public class TutorialStepBase : IInitializable, ITutorialStep
	{
		public string StepId;
		[Dependency]
		public TutorialController TutorialController { get; set; }
		[Dependency] 
		public GlobalConfig GlobalConfig { get; set; }
		[Dependency] 
		public PanelsController PanelsController { get; set; }
		[Dependency] 
		public GameController GameController { get; set; }
		[Dependency]
		public UIController UIController { get; set; }
		[Dependency]
		public PlayerProgress PlayerProgress { get; set; }
		[Dependency]
		public global::Cubes.prototype.DragController DragController { get; set; }
		[Dependency]
		public CameraGroup CameraGroup { get; set; }
		[Dependency]
		public Camera Camera { get; private set; }

		[Dependency]
		public CellsContainer CellsContainer { get; set; }
		[Dependency]
		public DreamsController DreamsController { get; set; }
		

		/// <summary>
		/// Listeners learn through this subject that this step has finished.
		/// </summary>
		public Subject<TutorialStepBase> OnCompleteStep = new Subject<TutorialStepBase>();

		public virtual void Update()
		{

		}

		public virtual void Start()
		{

		}

		/// <summary>
		/// Emits this step and then completes the subject, so subscribers see one value followed by
		/// completion.
		/// </summary>
		public virtual void Complete()
		{
			if (OnCompleteStep == null)
				return;

			OnCompleteStep.OnNext(this);
			OnCompleteStep.OnCompleted();
		}

		public virtual void Setup(string stepId, TutorialStepTemplate data)
		{
			StepId = stepId;
		}

		public virtual void Dispose()
		{
			
		}

		public void Initialize()
		{
		}


		/// <summary>
		/// The window is cast with as, so the result is null if the opened window is not a
		/// TutorialWindow.
		/// </summary>
		protected TutorialWindow GetTutorialWindow()
		{
			return UIController.OpenWindow("TutorialWindow") as TutorialWindow;
		}

	}
}
