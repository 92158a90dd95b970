/*
 * Asset holding the category list and the sprite used for a locked category.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.UI.Panel
{
    public class CategoryDataContainer : ScriptableObject
    {
        public List<CategoryData> elements = new List<CategoryData>();

        public Sprite SpriteCategoryLocked;
    }
}
