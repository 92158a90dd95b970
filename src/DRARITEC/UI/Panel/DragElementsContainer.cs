/*
 * Asset wrapping a list of drag element settings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.UI.Panel
{
    public class DragElementsContainer : ScriptableObject
    {
        public List<DragElementData> elements = new List<DragElementData>();
    }
}
