/*
 * Persists the ids of completed tutorial steps; adding a recorded step again does nothing, and a
 * new one is saved at once. PlayerProgress checks for "StepComplete" to decide whether the whole
 * save is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DRARITEC.Save
{
    [Serializable]
    public class ProgressTutorial : ProgressPart
    {
        [SerializeField]
        private List<string> _tutorialStepComplete = new List<string>();

        protected override string Key => "ProgressTutorial";


        protected override void ResetContent()
        {
            _tutorialStepComplete = new List<string>();
        }

        public bool IsStepComplete(string stepId)
        {
            return _tutorialStepComplete.Contains(stepId);
        }

        public void AddCompletedStep(string stepId)
        {
            if (_tutorialStepComplete.Contains(stepId))
                return;
            _tutorialStepComplete.Add(stepId);
            Save();
        }
    }
}
