/*
 * Maps short prefab names to Resources paths set in the inspector and loads the first path that
 * matches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DRARITEC.Unity.PrefabUtils {
    
    public class ResourcesPrefabLocator : MonoBehaviour {
        [SerializeField]
        protected List<string> _prefabPaths = new List<string>();
        
        /// <summary>
        /// Returns the live list, so a caller's changes affect later lookups.
        /// </summary>
        public List<string> PrefabPaths
        {
			get
			{
				return _prefabPaths;
			}
        }
        
        public GameObject GetPrefab(string prefabName)
        {
            // Matching is by substring, so "Tree" finds "Props/BigTree", and the first listed path
            // that matches wins.
            if(!_prefabPaths.Any(p => p.Contains(prefabName)))
            {
                Debug.LogError(string.Format("Couldn't find prefab with name \"{0}\"! Check ResourcesPrefabLocator config!", prefabName));
                return null;
            }

            string result = _prefabPaths.FirstOrDefault(p => p.Contains(prefabName));
            // Resources.Load returns null when the matched path names no prefab.
            GameObject prefab = Resources.Load<GameObject>(result);
            
            return prefab;
        }
    }
}
