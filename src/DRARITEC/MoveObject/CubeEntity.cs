/*
 * Cube variant of the drag object that also shows craft effects and carries a dream bubble. Awake
 * clones the injected positive and negative effect objects as hidden children, and PlayCraftEffect
 * shows one of them for two seconds. AddDreamMap and RemoveDreamMap set the bubble together with
 * the Dream animator flag. Dragging removes the dream, and a click on a dreaming cube is passed on
 * to its DreamMap.
 */
using DRARITEC.Cubes.Effects;
using DRARITEC.Cubes.UI.Dreams;
using System.Collections;
using UnityDI;
using UnityEngine;

namespace DRARITEC.MoveObject
{
    public class CubeEntity : BaseDragObject
    {
        [Dependency]
        public global::Cubes.Craft.RecipiesContainer RecipiesContainer { get; set; }

        [Dependency]
        public CraftEffect CraftEffect { get; set; }

        [Dependency]
        public NegativeCraftEffect NegativeCraftEffect { get; set; }

        [Dependency]
        public SceneController SceneController { get; set; }

        public GameObject Bubble;

        private GameObject _craftEffectInstance;
        private GameObject _negativeCraftEffectInstance;

        public override void Awake()
        {
            // base.Awake runs first so the animation controller is found; the injected effects and
            // SceneController must already be set at this point.
            base.Awake();
            _craftEffectInstance = CreateEffectInstance(CraftEffect.gameObject);
            _negativeCraftEffectInstance = CreateEffectInstance(NegativeCraftEffect.gameObject);
        }

        public override void StartDrag()
        {
            RemoveDreamMap();
            base.StartDrag();
        }

        private GameObject CreateEffectInstance(GameObject prefab)
        {
            // Each clone is a child of the cube, sits 0.5 above its origin, is shrunk to 0.1 in
            // AR, and starts inactive.
            var instance = Instantiate(prefab, transform);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localPosition += new Vector3(0f, 0.5f, 0f);
            if (SceneController.IsAr) instance.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            instance.gameObject.SetActive(false);
            return instance;
        }

        public void ShowEffect(bool show, GameObject currentEffect)
        {
            currentEffect.gameObject.SetActive(show);
        }

        public override void PlayCraftEffect(bool negative)
        {
            StartCoroutine(Play(negative));
        }

        private IEnumerator Play(bool negative)
        {
            // Overlapping calls are not cancelled: if the same effect plays at 0 s and again at
            // 1.5 s, the first coroutine still hides it at 2 s.
            var currentEffect = negative ? _negativeCraftEffectInstance : _craftEffectInstance;
            ShowEffect(true, currentEffect);
            yield return new WaitForSeconds(2f);
            ShowEffect(false, currentEffect);
        }

        public override void OnCraftObject()
        {
            Debug.Log("Crafting...");
            Debug.LogFormat("Craft {0}", this.Data.PrefabName);
            base.OnCraftObject();
        }

        /// <summary>
        /// Установка картинки сна к кубику
        /// </summary>
        public void AddDreamMap(GameObject dream)
        {
            Bubble = dream;

            if (_animationController)
            {
                _animationController.SetAnimationDream(true);
            }
        }

        public void RemoveDreamMap()
        {
            Bubble = null;

            if (_animationController)
            {
                _animationController.SetAnimationDream(false);
            }
        }

        public override void Click()
        {
            base.Click();

            // The base click (wake, tap animation, tap sound) runs before the dream map reacts.
            if (IsDreaming())
            {
                var dreamMap = Bubble.GetComponent<DreamMap>();
                dreamMap.Click();
            }
        }

        private bool IsDreaming()
        {
            // A bubble counts as a dream only when it carries a DreamMap component.
            if (Bubble != null)
            {
                var dreamMap = Bubble.GetComponent<DreamMap>();
                if (dreamMap != null)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
