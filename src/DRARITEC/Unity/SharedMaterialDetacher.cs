/*
 * Gives a renderer its own copy of its shared material at Awake, so edits to it don't reach other
 * renderers, and destroys that copy with the component.
 */
using UnityEngine;

namespace DRARITEC.Unity {
    
    internal class SharedMaterialDetacher : MonoBehaviour {
        [SerializeField, HideInInspector]
        private Material _materialCopy;
        
        public void Awake() {
            Renderer _renderer = GetComponent<Renderer>();
            // Without a Renderer nothing is copied and OnDestroy has nothing to free.
            if(_renderer == null) {
                return;
            }

            _materialCopy = new Material(_renderer.sharedMaterial);
            _renderer.material = _materialCopy;
        }
        
        public void OnDestroy() {
            if(_materialCopy != null) {
                DestroyImmediate(_materialCopy);
            }
        }
    }
}
