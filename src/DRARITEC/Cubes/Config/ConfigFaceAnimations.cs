/*
 * Asset holding an array of face animation settings, each made of a step, an anchor name and
 * object names. Code can only read them, through properties.
 */
using UnityEngine;

namespace DRARITEC.Cubes.Config
{
    public class ConfigFaceAnimations : ScriptableObject
    {
        [SerializeField] FaceAnimationSetting[] _settings;

        public FaceAnimationSetting[] Settings { get { return _settings; } }
    }

    [System.Serializable]
    public class FaceAnimationSetting
    {
        [SerializeField] private float _step;
        [SerializeField] private string _anchorName;
        [SerializeField] private string[] _objectNames;


        public float Step { get { return _step; } }
        public string AnchorName { get { return _anchorName; } }
        public string[] ObjectNames { get { return _objectNames; } }
    }
}
