/*
 * Decides when to show "dream" hints that each suggest one craftable recipe, and opens that
 * recipe's details when a hint is clicked. Once the required tutorial step is complete, Init
 * subscribes to the static drag-object events and starts two idle timers. A timer running out, or
 * crafting the same id several times in a row, calls AddDream. AddDream picks recipes by the
 * configured type priority and then tries to show them as maps over on-screen cubes, then as a
 * panel, then as a corner. State records which kind of dream is up, and every set to a non-Idle
 * value raises OnDreamShown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cubes;
using Cubes.Craft;
using Cubes.prototype;
using DG.Tweening;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Game;
using DRARITEC.Cubes.Purchases;
using DRARITEC.Generic.Extensions;
using DRARITEC.MoveObject;
using DRARITEC.Save;
using DRARITEC.UI.Panel;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DRARITEC.Cubes.UI.Dreams
{
    public class DreamsController : SceneObject
    {
        #region Fields

        /// <summary>
        /// Raised each time State is set to a non-Idle value, and also directly by the tutorial
        /// dream, which leaves State unchanged.
        /// </summary>
        public Action OnDreamShown;

        [SerializeField]
        private DreamPanel _prefabDreamPanel;

        private PanelsController _panelsController;

        /// <summary>
        /// Together with _sameCraftCount, tracks the run of consecutive crafts of one id; a null id
        /// means no run is in progress.
        /// </summary>
        private string _lastCraftedId;
        private int _sameCraftCount;

        /// <summary>
        /// Restarted only by crafts and by ResetAllTimersAndCounters; running out calls AddDream.
        /// </summary>
        private IDisposable _timerCraft;
        /// <summary>
        /// Restarted by every craft, drop, drag start and drag-object destroy, so it measures how
        /// long the player has done nothing.
        /// </summary>
        private IDisposable _timerActions;
        /// <summary>
        /// Limits how long a map or panel dream stays up; corner dreams never start it.
        /// </summary>
        private IDisposable _timerDreams;

        /// <summary>
        /// Start's subscription can fire more than once, so this flag keeps the static event
        /// handlers from being added twice.
        /// </summary>
        private bool _inited;
        /// <summary>
        /// While true, dream clicks are ignored. It starts true, so nothing responds before a dream
        /// exists, and each method that adds a dream clears it.
        /// </summary>
        private bool _hasClick = true;

        private DreamsControllerStates _state;
        /// <summary>
        /// Filled by SetRecipes with no repeats; AddDreamMaps pairs _recipes[i] with cube i.
        /// </summary>
        private List<RecipeTemplate> _recipes = new List<RecipeTemplate>();

        #endregion

        #region Props

        [Dependency]
        public GameController GameController { get; private set; }

        [Dependency]
        public Camera Camera { get; private set; }

        [Dependency]
        public DreamMapController DreamMapController { get; private set; }
        [Dependency]
        public UIController UiController { get; private set; }

        [Dependency]
        public PlayerProgress PlayerProgress { get; private set; }

        [Dependency]
        public ConfigDreams ConfigDreams { get; private set; }

        [Dependency]
        public RecipiesContainer RecipiesContainer { get; private set; }

        [Dependency]
        public GlobalConfig GlobalConfig { get; private set; }

        [Dependency]
        public DragController DragController { get; private set; }

        /// <summary>
        /// The value is found once and cached, so the scene search runs again only while the field
        /// is still null.
        /// </summary>
        private PanelsController PanelsController
        {
            get
            {
                return _panelsController ??
                       (_panelsController = FindObjectOfType<PanelsController>());
            }
        }

        /// <summary>
        /// The setter always calls OnStateChanged, even when the value is unchanged, so setting
        /// DreamMaps again raises OnDreamShown again.
        /// </summary>
        private DreamsControllerStates State
        {
            get
            {
                return _state;
            }

            set
            {
                _state = value;
                OnStateChanged(value);
            }
        }

        #endregion

        /// <summary>
        /// When the level container is external, Init never runs and no dreams appear. Otherwise
        /// dreams wait for the tutorial step.
        /// </summary>
        private void Start()
        {
            if (PlayerProgress.IsLevelContainerExternal)
            {
                return;
            }
            if (PlayerProgress.IsTutorialStepComplete("StepComplete"))
            {
                Init();
            }
            else
            {
                // AddTo disposes this subscription together with the component.
                PlayerProgress.SubjectTutorialStepComplete.Subscribe(step =>
                {
                    if (step == "StepComplete")
                    {
                        Init();
                    }
                }).AddTo(this);
            }
        }

        /// <summary>
        /// The events are static, so they would keep calling this object after it is destroyed
        /// unless the handlers are removed. Removing a handler that was never added, when Init did
        /// not run, has no effect.
        /// </summary>
        private void OnDestroy()
        {
            BaseDragObject.OnCraftDragObject -= OnCraft;
            BaseDragObject.OnDropDragObject -= OnDrop;

            BaseDragObject.OnStartDrag -= OnAction;
            BaseDragObject.OnDestroyDragObject -= OnAction;
        }

        private void OnStateChanged(DreamsControllerStates newState)
        {
            if (newState != DreamsControllerStates.Idle)
            {
                if (OnDreamShown != null)
                {
                    OnDreamShown();
                }
            }
        }

        private void Init()
        {
            if (_inited)
                return;

            _inited = true;

            BaseDragObject.OnCraftDragObject += OnCraft;
            BaseDragObject.OnDropDragObject += OnDrop;

            BaseDragObject.OnStartDrag += OnAction;
            BaseDragObject.OnDestroyDragObject += OnAction;

            // Returning to Idle lets the next AddDream call show a new dream.
            DreamMapController.OnAllDreamMapsDestroyed += () => State = DreamsControllerStates.Idle;
            PanelsController.OnCategoryChange += OnPanelControllerCategoryChange;

            // Starts both idle timers, so the first dream follows the shorter of
            // DurationTimerCraft and DurationTimerActions.
            ResetAllTimersAndCounters();
        }

        #region Adding dreams

        /// <summary>
        /// A call while a dream is up is ignored, which is why stray timers are harmless. If no
        /// on-screen cube qualifies, the maps step fails and the panel is tried, then the corner.
        /// When all three fail, State goes back to Idle, which does not raise OnDreamShown.
        /// </summary>
        public void AddDream()
        {
            if (State != DreamsControllerStates.Idle)
                return;

            SetRecipes();

            if (!_recipes.Any())
                return;

            if (AddDreamMaps())
            {
                State = DreamsControllerStates.DreamMaps;
                return;
            }

            if (AddDreamPanel())
            {
                State = DreamsControllerStates.DreamPanel;
                return;
            }

            if (AddDreamCorner())
            {
                State = DreamsControllerStates.DreamCorner;
                return;
            }

            State = DreamsControllerStates.Idle;
        }

        #endregion

        #region Tutorial

        /// <summary>
        /// Expects exactly one cube among the drag objects, because SingleOrDefault throws when
        /// several match. It suggests the recipe that combines that cube with itself.
        /// </summary>
        public void AddTutorialDreamForSingleCube(Action onRecipeWindowClosed)
        {
            CubeEntity cube = GameController.DragObjects.SingleOrDefault(d => d.ElementType == ElementTypes.Cubes) as CubeEntity;

            // Both ingredients are the same cube id.
            RecipeTemplate recipe = RecipiesContainer.GetRecipeByIngredients(cube.Id, cube.Id);

            if (OnDreamShown != null)
            {
                OnDreamShown();
            }

            DreamMap dreamMap = DreamMapController.AddDreamMapToCube(cube, GetDreamIcon(recipe.Result));

            dreamMap.OnClick += () => OnClickDreamTutorial(recipe, onRecipeWindowClosed);
            _hasClick = false;
        }

        /// <summary>
        /// Shows a corner with the deleted object's icon, passing true where regular corner dreams
        /// pass false.
        /// </summary>
        public DreamCorner AddTutorialDeleteBuble(BaseDragObject deleteObject)
        {
            return PanelsController.ShowDreamCorner(deleteObject.Data.Icon, true);
        }

        public void DestroyDreamCorner()
        {
            PanelsController.DestroyDreamCorner();
        }

        #endregion

        #region Recipes methods

        /// <summary>
        /// Each pass scans DreamTypesPriorities from the start and keeps the first recipe any type
        /// yields. Passes stop when no type yields one or the limit is reached. For example, with a
        /// limit of 3, priorities [UnknownCube, KnownObject] and a single UnknownCube candidate A:
        /// pass 1 takes A, pass 2 finds A excluded and falls through to a KnownObject B, and pass 3
        /// takes another KnownObject C.
        /// </summary>
        private void SetRecipes()
        {
            _recipes.Clear();

            RecipeTemplate recipe;

            // A do-while runs at least one pass, so one recipe can be added even when
            // MaxDreamsAtCubesCount is 1 or less.
            do
            {
                int priorityIndex = 0;
                recipe = null;

                while (recipe == null && priorityIndex < ConfigDreams.DreamTypesPriorities.Count)
                {
                    recipe = GetRecipe(ConfigDreams.DreamTypesPriorities[priorityIndex]);
                    priorityIndex++;
                }

                if (recipe != null && !_recipes.Contains(recipe))
                {
                    _recipes.Add(recipe);
                }
                else
                {
                    recipe = null;
                }
            } while (recipe != null && _recipes.Count < ConfigDreams.MaxDreamsAtCubesCount);
        }

        /// <summary>
        /// A null result, including the logged default case, makes SetRecipes move on to the next
        /// priority.
        /// </summary>
        private RecipeTemplate GetRecipe(DreamTypes dreamType)
        {
            switch (dreamType)
            {
                case DreamTypes.UnknownCube:
                    return GetRecipeUnknownCube();

                case DreamTypes.UnknownObject:
                    return GetRecipeUnknownObject();

                case DreamTypes.KnownObject:
                    return GetRecipeKnownObject();

                case DreamTypes.LockedCube:
                    return GetLockedCubes();

                default:
                    Debug.Log("Can't find recipe for dreamType " + dreamType);
                    return null;
            }
        }

        /// <summary>
        /// Candidates are cube recipes whose result the player does not have yet and whose every
        /// component is either available or already purchased.
        /// </summary>
        private RecipeTemplate GetRecipeUnknownCube()
        {
            List<DragElementData> cubeDatas = GlobalConfig.GetCategoryDataByType(ElementTypes.Cubes).Icons.elements;

            var recipes = RecipiesContainer
                          .Recipes
                          .Where(r => cubeDatas.Any(cd => cd.PrefabName == r.Result)
                                      && !PlayerProgress.IsObjectAvailable(r.Result)
                                      && r.Components.All(c => PlayerProgress.IsObjectAvailable(c) || PurchaseInfoProvider.Instance.GetPurchaseItemState(c) == PurchaseItemStates.Purchased));
            recipes = recipes.Where(r => !_recipes.Contains(r));

            return recipes.Any() ? recipes.RandomElement() : null;
        }

        /// <summary>
        /// Candidates are recipes whose result belongs to a non-cube, non-terrain category and is
        /// not yet available, and whose components are all available.
        /// </summary>
        private RecipeTemplate GetRecipeUnknownObject()
        {
            var objDatas = GlobalConfig.CategoryDatas.Where(cd => cd.Type != ElementTypes.Cubes && cd.Type != ElementTypes.Terrain).SelectMany(cd => cd.Icons.elements);

            var recipes = RecipiesContainer.Recipes.Where(r => objDatas.Any(od => od.PrefabName == r.Result
                                                                                  && !PlayerProgress.IsObjectAvailable(r.Result)
                                                                                  && r.Components.All(c => PlayerProgress.IsObjectAvailable(c))));
            recipes = recipes.Where(r => !_recipes.Contains(r));

            return recipes.Any() ? recipes.RandomElement() : null;
        }

        /// <summary>
        /// Unlike the other finders, this one suggests objects the player already has and skips any
        /// component check.
        /// </summary>
        private RecipeTemplate GetRecipeKnownObject()
        {
            var objDatas = GlobalConfig.CategoryDatas.Where(cd => cd.Type != ElementTypes.Cubes && cd.Type != ElementTypes.Terrain).SelectMany(cd => cd.Icons.elements);

            var recipes = RecipiesContainer.Recipes.Where(r => objDatas.Any(od => od.PrefabName == r.Result
                                                                                  && PlayerProgress.IsObjectAvailable(r.Result)));
            recipes = recipes.Where(r => !_recipes.Contains(r));

            return recipes.Any() ? recipes.RandomElement() : null;
        }

        /// <summary>
        /// Candidates are unavailable cube or object results whose every component is still
        /// purchasable. Union merges the two sets and drops repeats before one random pick.
        /// </summary>
        private RecipeTemplate GetLockedCubes()
        {
            List<DragElementData>
                cubeDatas = GlobalConfig.GetCategoryDataByType(ElementTypes.Cubes).Icons.elements;

            var objDatas = GlobalConfig.CategoryDatas.Where(cd => cd.Type != ElementTypes.Cubes && cd.Type != ElementTypes.Terrain).SelectMany(cd => cd.Icons.elements);

            var recipesCube = RecipiesContainer
                              .Recipes
                              .Where(r => cubeDatas.Any(cd => cd.PrefabName == r.Result)
                                          && !PlayerProgress.IsObjectAvailable(r.Result)
                                          && r.Components.All(c => PurchaseInfoProvider.Instance.GetPurchaseItemState(c) == PurchaseItemStates.Purchasable));

            var recipesObj = RecipiesContainer
                              .Recipes
                              .Where(r => objDatas.Any(od => od.PrefabName == r.Result)
                                          && !PlayerProgress.IsObjectAvailable(r.Result)
                                          && r.Components.All(c => PurchaseInfoProvider.Instance.GetPurchaseItemState(c) == PurchaseItemStates.Purchasable));

            recipesCube = recipesCube.Where(r => !_recipes.Contains(r));
            recipesObj = recipesObj.Where(r => !_recipes.Contains(r));

            var recipes = recipesObj.Union(recipesCube);


            return recipes.Any() ? recipes.RandomElement() : null;
        }

        #endregion

        #region Creating and Handling dreams

        /// <returns>true if is possible to create a dream for cube</returns>
        private bool AddDreamMaps()
        {
            // A null return sends AddDream on to the panel fallback.
            List<CubeEntity> cubes = GetCubesToCreateDreams();

            if (cubes == null)
                return false;

            // Existing maps are cleared before new ones are attached.
            DreamMapController.DestroyDreamMaps();

            // GetCubesToCreateDreams returns no more cubes than there are recipes, so _recipes[i]
            // is always in range.
            for (int i = 0; i < cubes.Count; i++)
            {
                RecipeTemplate recipe = _recipes[i];

                DreamMap dreamMap = DreamMapController.AddDreamMapToCube(cubes[i], GetDreamIcon(recipe.Result));
                // recipe is declared inside the loop, so each map's handler captures its own
                // recipe.
                dreamMap.OnClick += () => OnClickDream(recipe);
            }

            _hasClick = false;

            // When the dream time ends, the maps are destroyed, State becomes Idle, and the idle
            // timers and craft run restart.
            ResetTimerDream(ResetAllTimersAndCounters);

            return true;
        }

        private bool AddDreamPanel()
        {
            // AddDream has already returned when _recipes is empty, so index 0 exists.
            RecipeTemplate recipe = _recipes[0];

            DreamPanel dreamPanel = PanelsController.ShowDreamPanel(GetDreamIcon(recipe.Result));

            // Unity's bool conversion is false when the panels controller gave no live panel,
            // which makes AddDream fall back to the corner.
            if (!dreamPanel)
                return false;

            dreamPanel.OnClick += () => OnClickDream(recipe);

            _hasClick = false;

            // When a panel expires, AddDream runs straight away, so another dream can follow at
            // once.
            ResetTimerDream(AddDream);

            return true;
        }

        /// <summary>
        /// Corner dreams get no expiry timer; they stay until a cube drop in OnDrop or a click.
        /// </summary>
        private bool AddDreamCorner()
        {
            RecipeTemplate recipe = _recipes[0];

            DreamCorner dreamCorner = PanelsController.ShowDreamCorner(GetDreamIcon(recipe.Result), false);

            if (!dreamCorner)
                return false;

            dreamCorner.OnClick += () => OnClickDream(recipe);

            _hasClick = false;

            return true;
        }

        #endregion

        public void SetEnable(bool enable)
        {
        }

        #region Checking conditions to start dream

        /// <summary>
        /// Candidates are cubes that have no Bubble, are not sleeping and are not being dragged.
        /// Only the first pick must be on screen. For example, with 3 recipes, 5 candidates and 1
        /// on screen, the list is that cube plus two random others, visible or not.
        /// </summary>
        private List<CubeEntity> GetCubesToCreateDreams()
        {
            List<CubeEntity> cubes = GameController
                                     .DragObjects
                                     .Where(d => d.ElementType == ElementTypes.Cubes && ((CubeEntity)d).Bubble == null && !d.IsSleeping && d != DragController.DraggedObject)
                                     .Select(c => c as CubeEntity).ToList();

            if (!cubes.Any())
                return null;

            IEnumerable<CubeEntity> cubesAtScreen = cubes.Where(c => IsPointAtScreen(c.transform.position));

            if (!cubesAtScreen.Any())
                return null;

            CubeEntity rDreamCube = cubesAtScreen.RandomElement();
            cubes.Remove(rDreamCube);

            List<CubeEntity> list = new List<CubeEntity>
            {
                rDreamCube
            };

            while (cubes.Any() && list.Count < _recipes.Count)
            {
                CubeEntity rSecondDreamCube = cubes.RandomElement();
                cubes.Remove(rSecondDreamCube);

                list.Add(rSecondDreamCube);
            }

            return list;
        }

        /// <summary>
        /// Viewport coordinates run from 0 to 1 across the camera view, edges included; only x and
        /// y are checked.
        /// </summary>
        private bool IsPointAtScreen(Vector3 worldPosition)
        {
            Vector3 viewPoint = Camera.WorldToViewportPoint(worldPosition);

            return viewPoint.x >= 0f && viewPoint.y >= 0
                   && viewPoint.x <= 1 && viewPoint.y <= 1;
        }

        #endregion

        #region Clicks

        /// <summary>
        /// The flag is cleared right after the window opens, so later clicks on the same map open
        /// the window again. The caller's action runs when the window closes.
        /// </summary>
        private void OnClickDreamTutorial(RecipeTemplate recipe, Action onDreamClosed)
        {
            if (_hasClick) return;
            _hasClick = true;

            ShowDreamWindow(recipe, (window) => onDreamClosed.Invoke());

            _hasClick = false;

            State = DreamsControllerStates.Idle;
        }

        /// <summary>
        /// The clicked recipe is removed. While in DreamMaps and DreamMapController.HasDreams is
        /// true, only the window opens, and the remaining maps and their timer stay. Otherwise
        /// every dream is torn down, the dream timer stops, the idle timers restart and State
        /// returns to Idle.
        /// </summary>
        private void OnClickDream(RecipeTemplate recipe)
        {
            if (_hasClick)
                return;

            _hasClick = true;
            _recipes.Remove(recipe);

            if (State == DreamsControllerStates.DreamMaps && DreamMapController.HasDreams)
            {
                ShowDreamWindow(recipe);
                _hasClick = false;
                return;
            }

            DisposeTimer(_timerDreams);
            ResetAllTimersAndCounters();
            DestroyAllDreams();

            ShowDreamWindow(recipe);

            State = DreamsControllerStates.Idle;
        }

        /// <summary>
        /// Changing the category dismisses only a panel dream; maps and corners are left alone.
        /// </summary>
        private void OnPanelControllerCategoryChange(ElementTypes type)
        {
            if (State == DreamsControllerStates.DreamPanel)
            {
                PanelsController.DestroyDreamPanel();
                State = DreamsControllerStates.Idle;
                DisposeTimer(_timerDreams);
                ResetAllTimersAndCounters();
            }
        }

        /// <summary>
        /// Destroys all three kinds, whichever one is showing.
        /// </summary>
        private void DestroyAllDreams()
        {
            DreamMapController.DestroyDreamMaps();
            PanelsController.DestroyDreamCorner();
            PanelsController.DestroyDreamPanel();
        }
        #endregion

        #region Dream Window

        /// <summary>
        /// The window is opened by name and must carry ViewDream and Window components. onClosed,
        /// when given, is attached to the window's Closed event.
        /// </summary>
        private void ShowDreamWindow(RecipeTemplate recipe, Action<Window> onClosed = null)
        {
            Window window = UiController.OpenWindow("UnknownObjectPopUp");
            ViewDream viewDream = window.GetComponent<ViewDream>();

            viewDream.Init(recipe);
            viewDream.OnClickButtonComponent += OnDreamComponentButtonClick;

            if (onClosed != null)
            {
                viewDream.GetComponent<Window>().Closed += onClosed;
            }
        }

        /// <summary>
        /// A component that can still be bought opens its offer; any other component scrolls the
        /// element panel to that element.
        /// </summary>
        private void OnDreamComponentButtonClick(string id)
        {
            bool isPurchasable = PurchaseInfoProvider.Instance.GetPurchaseItemState(id) == PurchaseItemStates.Purchasable;

            if (isPurchasable)
            {
                ShowOffer(id);
            }
            else
            {
                ShowElementInPanel(id);
            }
        }

        private void ShowOffer(string id)
        {
            PurchaseHelper.Instance.ShowItemOffer(id, Statistics.StatisticOffers.Instance.dream);
        }

        private void ShowElementInPanel(string id)
        {
            PanelsController.ScrollToElement(GlobalConfig.GetDragElementDataByPrefabName(id));
        }

        #endregion

        #region Timers

        /// <summary>
        /// A craft restarts both idle timers and advances the same-craft run.
        /// </summary>
        private void OnCraft(BaseDragObject dragObject)
        {
            ResetTimerCraft();
            ResetTimerActions();
            SetCraftObjectId(dragObject.Id);
        }

        /// <summary>
        /// Dropping a cube dismisses a corner dream. For a panel dream it only stops the expiry
        /// timer, so the panel stays until a click or a category change. Every drop restarts the
        /// action timer.
        /// </summary>
        private void OnDrop(BaseDragObject dragObject)
        {
            if (dragObject.ElementType == ElementTypes.Cubes)
            {
                if (State == DreamsControllerStates.DreamCorner)
                {
                    PanelsController.DestroyDreamCorner();
                    State = DreamsControllerStates.Idle;
                    ResetAllTimersAndCounters();
                }

                if (State == DreamsControllerStates.DreamPanel)
                {
                    DisposeTimer(_timerDreams);
                }
            }

            ResetTimerActions();
        }

        /// <summary>
        /// A different id starts a new run at 1. With CountSameCraft = 3, crafting A three times
        /// calls AddDream and sets the count to 0, so the next trigger takes three more crafts of
        /// A.
        /// </summary>
        private void SetCraftObjectId(string id)
        {
            if (string.IsNullOrEmpty(_lastCraftedId) || id != _lastCraftedId)
            {
                _lastCraftedId = id;
                _sameCraftCount = 1;
            }
            else
            {
                _sameCraftCount++;

                if (_sameCraftCount >= ConfigDreams.CountSameCraft)
                {
                    AddDream();
                    _sameCraftCount = 0;
                }
            }
        }

        private void ResetAllTimersAndCounters()
        {
            ResetTimerCraft();
            ResetTimerActions();
            ResetCounterSameCraft();
        }

        private void ResetTimerCraft()
        {
            DisposeTimer(_timerCraft);
            _timerCraft = GetDreamTimer(ConfigDreams.DurationTimerCraft);
        }

        private void OnAction(BaseDragObject dragObject)
        {
            ResetTimerActions();
        }

        private void ResetTimerActions()
        {
            DisposeTimer(_timerActions);
            _timerActions = GetDreamTimer(ConfigDreams.DurationTimerActions);
        }

        /// <summary>
        /// Fires AddDream once on completion. Disposing it first cancels the call, and AddTo ties
        /// it to this component's lifetime.
        /// </summary>
        private IDisposable GetDreamTimer(float durationSeconds)
        {
            return Observable.Timer(TimeSpan.FromSeconds(durationSeconds))
                             .DoOnCompleted(AddDream).
                              Subscribe().
                              AddTo(this);
        }

        /// <summary>
        /// Any earlier dream timer is replaced. On completion, every dream is removed before the
        /// follow-up action runs, so AddDream sees Idle.
        /// </summary>
        private void ResetTimerDream(Action onCompletedAction)
        {
            DisposeTimer(_timerDreams);
            _timerDreams = Observable.Timer(TimeSpan.FromSeconds(ConfigDreams.DurationDreams))
                                     .DoOnCompleted(() =>
                                     {
                                         DestroyAllDreams();
                                         State = DreamsControllerStates.Idle;

                                         if (onCompletedAction != null)
                                         {
                                             onCompletedAction();
                                         }
                                     }).
                                      Subscribe().
                                      AddTo(this);
        }

        /// <summary>
        /// A null id makes the next craft start a fresh run.
        /// </summary>
        private void ResetCounterSameCraft()
        {
            _lastCraftedId = null;
            _sameCraftCount = 0;
        }

        /// <summary>
        /// Null is tolerated, and the field still holds the disposed subscription afterwards.
        /// </summary>
        private void DisposeTimer(IDisposable disposable)
        {
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        #endregion

        #region Help methods

        /// <summary>
        /// A purchasable id gets LockIcon, a purchased or available id gets Icon, and any other id
        /// gets UnCountIcon.
        /// </summary>
        private Sprite GetDreamIcon(string id)
        {
            DragElementData dragElementData = GlobalConfig.GetDragElementDataByPrefabName(id);
            bool isLocked = PurchaseInfoProvider.Instance.GetPurchaseItemState(id) == PurchaseItemStates.Purchasable;
            bool isBought = PurchaseInfoProvider.Instance.GetPurchaseItemState(id) == PurchaseItemStates.Purchased;

            Sprite dreamIcon;

            if (isLocked)
            {
                dreamIcon = dragElementData.LockIcon;
            }
            else if (isBought || PlayerProgress.IsObjectAvailable(id))
            {
                dreamIcon = dragElementData.Icon;
            }
            else
            {
                dreamIcon = dragElementData.UnCountIcon;
            }

            return dreamIcon;
        }

        #endregion
    }
}
