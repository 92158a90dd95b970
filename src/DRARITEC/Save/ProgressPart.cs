/*
 * Base for each saved piece of progress: its serialized fields are written as JSON under Key in
 * ZPlayerPrefs and read back into the same instance.
 */
using UnityEngine;

namespace DRARITEC.Save
{
    public abstract class ProgressPart
    {
        protected abstract string Key { get; }
        
        public void Load()
        {
            // With no stored entry, the fields keep their current values, such as the defaults
            // from construction.
            if (!ZPlayerPrefs.HasKey(Key))
                return;
            
            var jsonText = ZPlayerPrefs.GetString(Key);
            JsonUtility.FromJsonOverwrite(jsonText, this);
        }

        public void Save()
        {
            var jsonText = JsonUtility.ToJson(this);
            ZPlayerPrefs.SetString(Key, jsonText);
            ZPlayerPrefs.Save();
        }
        
        public void Reset()
        {
            ZPlayerPrefs.DeleteKey(Key);
            ResetContent();
        }
        
        protected abstract void ResetContent();
    }
}
