/*
 * Persists which element categories and object ids the player has unlocked. Both add methods
 * ignore duplicates and save only when something was actually added. SetSubscription switches the
 * part to subscription mode and merges in what was unlocked before the switch.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.UI.Panel;
using UnityEngine;

namespace DRARITEC.Save
{
    public class ProgressItems : BaseProgressSubscription
    {
        [SerializeField]
        private List<ElementTypes> _avalibleCategory = new List<ElementTypes>();

        [SerializeField]
        private List<string> _availableObjects = new List<string>();
        
        public ProgressItems(bool isSubscription) : base(isSubscription) {}

        protected override string KeyBase => "ProgressItems";

        public override void SetSubscription()
        {
            _isSubscription = true;
            // Snapshots the current lists, because Load overwrites them from storage; if nothing
            // is stored, Load leaves them unchanged and the merge below adds nothing.
            var savedObjects = new List<string>(_availableObjects);
            var savedCategories = new List<ElementTypes>(_avalibleCategory);
            Load();
            
            // Keeps entries from before the switch that storage lacks. Example: in memory A and B,
            // stored B and C, result B, C, A.
            var actualObjects = savedObjects.Where(id => !_availableObjects.Contains(id)).ToArray();
            if(actualObjects.Any())
                _availableObjects.AddRange(actualObjects);
            
            var actualCategories = savedCategories.Where(c => !_avalibleCategory.Contains(c)).ToArray();
            if(actualCategories.Any())
                _avalibleCategory.AddRange(actualCategories);
            Save();
        }

        protected override void ResetContent()
        {
            _avalibleCategory = new List<ElementTypes>();
            _availableObjects = new List<string>();
        }

        public bool IsCategoryAvailable(ElementTypes category)
        {
            return _avalibleCategory.Contains(category);
        }

        public bool IsAnyCategoryAvailable()
        {
            return _avalibleCategory.Any();
        }

        public void AddNewCategory(ElementTypes category)
        {
            if (!_avalibleCategory.Contains(category))
            {
                _avalibleCategory.Add(category);
                Save();
            }
        }

        public bool IsObjectAvailable(string id)
        {
            return _availableObjects.Contains(id);
        }

        public void AddNewObject(string id)
        {
            if (!_availableObjects.Contains(id))
            {
                _availableObjects.Add(id);
                Save();
            }
        }
    }
}
