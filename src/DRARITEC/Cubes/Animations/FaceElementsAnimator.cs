/*
 * Shows one child object per face part, chosen by where an anchor's local x sits. Awake builds a
 * FaceElement for each config setting, with its objects keyed by multiples of the setting's step.
 * Update then checks every anchor against its keys each frame, so a new match is recorded on one
 * call and shown on the next.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Cubes.Config;
using UnityEngine;

namespace DRARITEC.Cubes.Animations
{
    /// <summary>
    /// One animated face part: the anchor whose local x selects an object, the objects by key, and
    /// the last matched key, which starts at 0.
    /// </summary>
    public class FaceElement
    {
        public Transform Anchor;
        public Dictionary<float, GameObject> Objs;
        public float LastKey;
    }

    public class FaceElementsAnimator : MonoBehaviour
    {
        /// <summary>
        /// По config'у будем делать настройки. 
        /// </summary>
        [SerializeField]
        private ConfigFaceAnimations _config;

        /// <summary>
        /// Данные о состоянии рта/носа
        /// </summary>
        private List<FaceElement> _faceElements;

        private bool _inited;

        private void Awake()
        {
            if (_config == null)
            {
                Debug.LogError("Can't animate face elements. Config = null.");
                return;
            }

            _faceElements = new List<FaceElement>();
            // All descendants, this transform included, are searched by name; SingleOrDefault
            // throws if two of them share a name that is looked up.
            Transform[] children = GetComponentsInChildren<Transform>();
            foreach (FaceAnimationSetting fas in _config.Settings)
            {
                string anchorName = fas.AnchorName;
                if (string.IsNullOrEmpty(anchorName))
                {
                    Debug.LogError("Can't set animation if there's no name for anchor.");
                    continue;
                }

                Transform anchorTransform = children.SingleOrDefault(c => c.name == anchorName);
                if (anchorTransform == null)
                {
                    Debug.LogError($"Can't find anchor with name {anchorName}");
                    continue;
                }

                if (!fas.ObjectNames.Any())
                {
                    Debug.LogError("Can't set animation if there's no name object.");
                    continue;
                }

                GameObject[] objectGos = fas.ObjectNames
                    .Select(on =>
                    {
                        Transform child = string.IsNullOrEmpty(on)
                            ? null
                            : children.SingleOrDefault(c => c.name == on);
                        return child ? child.gameObject : null;
                    })
                    .ToArray();

                var objs = new Dictionary<float, GameObject>();
                for (var i = 0; i < objectGos.Length; i++)
                {
                    // Keys are Step times position. For example, Step 0.5 with three names gives
                    // 0.5, 1 and 1.5. A Step of 0 gives every entry the key 0, and Add throws on
                    // the second.
                    objs.Add((fas.Step * (i + 1)), objectGos[i]);
                }

                var fe = new FaceElement
                {
                    Anchor = anchorTransform,
                    Objs = objs
                };
                // With LastKey still 0, an anchor already on a key is only recorded here;
                // otherwise every object whose key is not 0 is switched off.
                UpdateFaceElement(fe);
                _faceElements.Add(fe);
            }

            _inited = true;
        }

        private void Update()
        {
            // Awake stops before setting this when the config is missing, leaving the list null.
            if (!_inited)
            {
                return;
            }
            foreach (FaceElement fe in _faceElements)
            {
                UpdateFaceElement(fe);
            }
        }

        private void UpdateFaceElement(FaceElement faceElement)
        {
            float anchorValue = faceElement.Anchor.localPosition.x;
            float lastNonNullKey = faceElement.LastKey;
            foreach (var obj in faceElement.Objs)
            {
                if (!obj.Value)
                {
                    continue;
                }

                // Exact float equality: the anchor selects an object only when its x equals a key
                // exactly.
                bool usedAsActive = anchorValue == obj.Key;
                if (!usedAsActive)
                {
                    continue;
                }

                // A newly matched key is stored and the method returns at once, while the objects
                // still follow the key read before the call. An anchor moving from 0.5 to 1
                // activates the 1 object one call later. Positions off every key leave the last
                // match shown.
                if (faceElement.LastKey != obj.Key)
                {
                    faceElement.LastKey = obj.Key;
                    return;
                }
            }

            foreach (var obj in faceElement.Objs)
            {
                if (!obj.Value)
                {
                    continue;
                }
                obj.Value.SetActive(obj.Key == lastNonNullKey);
            }
        }
    }
}
