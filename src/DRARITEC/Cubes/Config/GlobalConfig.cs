/*
 * Gives scene-level access to the injected category data: the cube level cap, and lookups from an
 * element type, prefab name or element data to categories and their drag elements. Each lookup
 * scans the category list in order.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.UI.Panel;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Serialization;

namespace DRARITEC.Cubes.Config
{
    public class GlobalConfig : SceneObject
    {
        /// <summary>
        /// Range limits inspector editing to 1..7, and values set any other way are not clamped.
        /// </summary>
        [SerializeField, Range(1, 7)]
        private int _maxCubeLevel = 4;

        [Dependency]
        public CategoryDataContainer CategoryDataContainer { get; set; }

        public int MaxCubeLevel { get { return _maxCubeLevel; } }
        public List<CategoryData> CategoryDatas { get { return CategoryDataContainer.elements; } }

        public CategoryData GetCategoryDataByType(ElementTypes type)
        {
            return CategoryDataContainer.elements.FirstOrDefault(cat => cat.Type == type);
        }
        public ElementTypes[] GetAllTypes { get { return CategoryDataContainer.elements.Select(type => type.Type).ToArray(); } }
        /// <summary>
        /// The type must exist among the categories, because the FirstOrDefault result is
        /// dereferenced directly.
        /// </summary>
        public List<DragElementData> GetDragElementDatasByType(ElementTypes type)
        {
            return CategoryDataContainer.elements.FirstOrDefault(cat => cat.Type == type).Icons.elements;
        }

        /// <summary>
        /// Returns the first element with this prefab name, in category order. When nothing
        /// matches, it logs an error and returns null.
        /// </summary>
        public DragElementData GetDragElementDataByPrefabName(string prefabName)
        {
            foreach (var category in CategoryDataContainer.elements)
            {
                var result = category.Icons.elements.FirstOrDefault(ic => ic.PrefabName == prefabName);
                if (result != null)
                    return result;
            }
            Debug.LogErrorFormat("Element not found {0}", prefabName);
            return null;
        }

        /// <summary>
        /// ForEach has no early exit, so when several categories hold the element the last one
        /// wins. Equals is reference equality here, so a Copy() matches nothing.
        /// </summary>
        public CategoryData GetCategoryByDragData(DragElementData elementConfig)
        {
            CategoryData category = null;
            CategoryDataContainer.elements.ForEach(type =>
            {
                var item = type.Icons.elements.Where(ic => ic.Equals(elementConfig)).FirstOrDefault();
                if (item != null)
                    category = type;
            });
            return category;
        }
    }
}
