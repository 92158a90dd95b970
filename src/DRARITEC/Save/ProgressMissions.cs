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
        private DateTime _lastPortalTime = DateTime.MinValue;

        protected override string Key => "ProgressMissions";


        public DateTime LastPortalTime
        {
            get => _lastPortalTime;
            set
            {
                _lastPortalTime = value;
                Save();
            }
        }

        protected override void ResetContent()
        {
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
