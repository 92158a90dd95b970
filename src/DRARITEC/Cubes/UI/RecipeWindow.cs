/*
 * Tutorial window that shows a recipe: the icons of the two components and of their result.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
    public class RecipeWindow : Window
    {
        [SerializeField]
        private Image _imageComponent0;
        [SerializeField]
        private Image _imageComponent1;
        [SerializeField]
        private Image _imageResult;

        public void Init(string firstObjectId, string secondObjectId, string resultObjectId)
        {
            _imageComponent0.sprite = GlobalConfig.GetDragElementDataByPrefabName(firstObjectId).Icon;
            _imageComponent1.sprite = GlobalConfig.GetDragElementDataByPrefabName(secondObjectId).Icon;
            _imageResult.sprite = GlobalConfig.GetDragElementDataByPrefabName(resultObjectId).Icon;
        }
    }
}
