using UnityEngine;

namespace DRARITEC.Unity {
    
    public static class ScriptableObjectUtils {
        
        public static T LoadFromAsset<T>(string assetPath) where T : ScriptableObject {
            #if UNITY_EDITOR
            return (T)UnityEditor.AssetDatabase.LoadMainAssetAtPath(assetPath);
            #else
            return null;
            #endif
        }
        
        public static T LoadFromResource<T>(string resourcePath) where T : ScriptableObject {
            var config = Resources.Load<T>(resourcePath);
            config.hideFlags = HideFlags.HideAndDontSave;
            return config;
        }
    }
}
