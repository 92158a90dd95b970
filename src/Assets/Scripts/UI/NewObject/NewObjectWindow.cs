/*
 * A window that, once initialised with dragged-element data, shows that element's icon in its
 * completed-object image.
 */
using DRARITEC.Cubes.UI;
using DRARITEC.UI.Panel;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.NewObject
{
    public class NewObjectWindow : Window
    {
        [SerializeField] private Image CompleteObject;

        public void InitWindow(DragElementData dragObject)
        {
            CompleteObject.sprite = dragObject.Icon;
        }
    }
}
