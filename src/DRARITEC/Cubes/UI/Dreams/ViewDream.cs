/*
 * Fills a window with a recipe: two component icons and a result icon, each chosen from purchase
 * state and player progress. Clicking either component button reports that component's id through
 * OnClickButtonComponent and then closes the window. GlobalConfig and PlayerProgress must be
 * injected before Init, since every icon lookup uses them.
 */
using System;
using DRARITEC.Cubes.Config;
using DRARITEC.Save;
using DRARITEC.UI.Panel;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
using Window = DRARITEC.Cubes.UI.Window;

namespace DRARITEC.Cubes.UI.Dreams
{
    [RequireComponent(typeof(Window))]
    public class ViewDream : SceneObject
    {
        /// <summary>
        /// Receives the id of the clicked component; the empty default lambda keeps Invoke working
        /// with no subscriber.
        /// </summary>
        public Action<String> OnClickButtonComponent = s => { };

        [SerializeField]
        private Image _imageComponent0;
        [SerializeField]
        private Image _imageComponent1;
        [SerializeField]
        private Image _imageResult;
        [SerializeField]
        private Button _buttonComponent0;
        [SerializeField]
        private Button _buttonComponent1;
        [SerializeField]
        private Button _buttonResult;

        [Dependency]
        public GlobalConfig GlobalConfig
        {
            get;
            private set;
        }

        [Dependency]
        public PlayerProgress PlayerProgress
        {
            get;
            private set;
        }

        /// <summary>
        /// Expects recipe.Components to hold at least two ids; index 0 and index 1 each fill one
        /// image and one button.
        /// </summary>
        public void Init(global::Cubes.Craft.RecipeTemplate recipe)
        {
            _imageComponent0.sprite = GetActualIconById(recipe.Components[0]);
            _imageComponent1.sprite = GetActualIconById(recipe.Components[1]);
            _imageResult.sprite = GetActualIconById(recipe.Result);
          
            // Each lambda captures the recipe, so a click reports the id given to Init.
            _buttonComponent0.onClick.AddListener(() =>
            {
                OnButtonIngrClick(recipe.Components[0]);
            });
            _buttonComponent1.onClick.AddListener(() =>
            {
                OnButtonIngrClick(recipe.Components[1]);
            });
        }

        private void OnButtonIngrClick(String id)
        {
            OnClickButtonComponent.Invoke(id);
            // The Window component is guaranteed on this object by RequireComponent.
            GetComponent<Window>().Close();
        }

        private Sprite GetActualIconById(String id)
        {
            Sprite icon;
            DragElementData byPrefabName = GlobalConfig.GetDragElementDataByPrefabName(id);
            // Order of checks: a purchasable item shows its lock icon even if progress makes it
            // available; a purchased or available item shows its normal icon; anything else shows
            // UnCountIcon.
            bool canWePurchase = Cubes.Purchases.PurchaseInfoProvider.Instance.GetPurchaseItemState(id) == Purchases.PurchaseItemStates.Purchasable;
            bool alreadyBoyucht = Cubes.Purchases.PurchaseInfoProvider.Instance.GetPurchaseItemState(id) == Purchases.PurchaseItemStates.Purchased;
            if (canWePurchase)
            {
                icon = byPrefabName.LockIcon;
            }
            else if (alreadyBoyucht || PlayerProgress.IsObjectAvailable(id))
            {
                icon = byPrefabName.Icon;
            }
            else
            {
                icon = byPrefabName.UnCountIcon;
            }
            return icon;
        }
    }
}
