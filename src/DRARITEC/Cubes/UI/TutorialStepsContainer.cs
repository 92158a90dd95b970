/*
 * Data asset holding the tutorial as a list of step templates. Each template is one flat record: a
 * Type plus settings that individual steps read in Setup, such as the panel locks, camera point
 * and marker flags.
 */
using System.Collections.Generic;
using DRARITEC.UI.Panel;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    public class TutorialStepsContainer : ScriptableObject
    {
        public List<TutorialStepTemplate> Steps = new List<TutorialStepTemplate>();
    }

    [System.Serializable]
    public class TutorialStepTemplate
    {
        public TutorialStepType Type;
        public float Time;
        public bool BlockPanel;
        public bool BlockPanelCategory;
        public bool BubleDeleteIcon;
        public bool MarkerControlBlock;
        public bool MarkerEnableDelete;

        public ElementTypes PanelType;
        
        public Vector3 CameraMovePoint;
        
        public bool AllowTutorialExtention;
        public bool EnableCameraMove;
        public bool CameraScaleWithTouches; 
        public bool CameraPositiveMove;
        
        /// <summary>
        /// Object id fields default to empty strings rather than null.
        /// </summary>
        public string PullObjectID = string.Empty;
        public string DropObjectID = string.Empty;
        
        public string FirstObjectId = string.Empty;
        public string SecontObjectId = string.Empty;
        public string ResultObjectId = string.Empty;
        
        public string BubleTargetObjectId = string.Empty;
        public string BubleIconObjectId = string.Empty;
        
        public string ProxyObjectId = string.Empty;

        /// <summary>
        /// Defaults to an array holding one null element; FreeCellsOnScene defaults to 1.
        /// </summary>
        public string[] UnlockElements = new string[1];
        public List<ElementTypes> UnlockСategories = new List<ElementTypes>();

        public int FreeCellsOnScene = 1;
    }
}
