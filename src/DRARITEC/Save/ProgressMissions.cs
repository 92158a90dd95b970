/*
 * Persists the ids of completed mission parts and the time of the last portal, saving after each
 * change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Save
{
    public class ProgressMissions : ProgressPart
    {
        [SerializeField]
        private List<string> _missionsCompleted = new List<string>();

        [SerializeField]
        private long _lastPortalTime = DateTime.MinValue.ToBinary();

        protected override string Key => "ProgressMissions";


        public DateTime LastPortalTime
        {
            get => DateTime.FromBinary(_lastPortalTime);
            set
            {
                _lastPortalTime = value.ToBinary();
                Save();
            }
        }

        protected override void ResetContent()
        {
            // Only the mission list is cleared here; _lastPortalTime keeps its in-memory value
            // until it is next set or loaded.
            _missionsCompleted.Clear();
        }

        public void SetMissionPartCompleted(string missionId)
        {
            if (_missionsCompleted.Contains(missionId))
                return;
            _missionsCompleted.Add(missionId);
            Save();
        }

        public bool IsMissionPartCompleted(string missionId)
        {
            return _missionsCompleted.Contains(missionId);
        }
    }
}
