/*
 * Controls how much of a square grid of granit tiles is playable, and animates the border as it
 * grows. The side length in cells comes from a table of per-level increments, read from stored
 * progress, purchased levels or an external value. UpdateBorderLevel splits the granits given to
 * SetGranits into raised playable tiles, lowered hidden tiles and sparse bobbing decor tiles, and
 * it spawns terrain on empty playable cells. An extension marker that follows Center opens a
 * purchase offer or, during the tutorial, a message whose confirmation raises the level and
 * rebuilds. SetGranits must run before any rebuild, which iterates the stored array.
 */
using System;
using UnityEngine;
using UnityDI.SceneObjectBinding;
using UniRx;
using System.Linq;
using DRARITEC.Unity.Extensions;
using DRARITEC.Generic.Extensions;
using System.Collections.Generic;
using DRARITEC.Cubes.Cells;
using UnityDI;
using DRARITEC.Cubes.UI;
using UnityUi.Localization;
using DRARITEC.Cubes.Purchases;
using DRARITEC.Cubes.Marker;
using DG.Tweening;
using Statistics;
using DRARITEC.Cubes.Config;

namespace DRARITEC.Cubes.Game
{
    public class GroundBorderManager : SceneObject
    {
        [SerializeField]
        private ExtentionMarkerController _extentionMarkerInstance;
        /// <summary>
        /// Width in cells of the ring just outside the playable square. Granits in this ring are
        /// lowered and are never picked as decor.
        /// </summary>
        [SerializeField]
        private int _zoneNoDecor = 2;

        /// <summary>
        /// Outer width, measured from the playable square, of the band in which granits may become
        /// decor; granits further out are lowered. With the defaults, decor can appear only in the
        /// third and fourth rings outside the square.
        /// </summary>
        [SerializeField]
        private int _zoneAdditionalDecor = 4;

        [Space]
        [SerializeField]
        private float _granitPosBot;

        [SerializeField]
        private float _granitPosTop;

        /// <summary>
        /// Decor tiles bob between these two heights. _granitDurationDecor is one full up-and-down
        /// period in seconds, half of it in each direction.
        /// </summary>
        [SerializeField]
        private float _granitPosDecorBot = -2.5f;

        [SerializeField]
        private float _granitPosDecorTop = -1f;

        [SerializeField]
        private float _granitDurationDecor = 8f;

        [Space]
        [SerializeField]
        private string _terrainPrefabName = "TER001_GRASS";

        /// <summary>
        /// Half-width of the square around each chosen decor tile in which other candidates cannot
        /// become decor; the default of 2 blocks the surrounding 5 by 5 cells.
        /// </summary>
        [SerializeField]
        private int _zoneNoDecorAroundDecor = 2;

        public Transform Center;

        /// <summary>
        /// Base local offset for Center; each rebuild subtracts the current side length from its x
        /// and z.
        /// </summary>
        private Vector3 _borderZeroPosition = new Vector3(0f, 0f, 4f);
        /// <summary>
        /// Cells added to the side length at each level. The side for level n is the sum of entries
        /// 0 through n, so levels 0 to 5 give sides of 3, 5, 8, 11, 15 and 19.
        /// </summary>
        private readonly int[] _levelsExpanse = new int[] { 3, 2, 3, 3, 4, 4 };

        /// <summary>
        /// Latest tween registered for each granit, so that a new tween can kill the one still
        /// moving the same tile.
        /// </summary>
        private readonly Dictionary<CellGridGranit, Tweener> _tweeners = new Dictionary<CellGridGranit, Tweener>();
        private readonly List<CellGridGranit> _decor = new List<CellGridGranit>();
        private CellGridGranit[] _granits;
        /// <summary>
        /// Set at the start of a rebuild and cleared one frame later, so further rebuild requests
        /// in that frame are dropped.
        /// </summary>
        private bool _isUpdating;

        [Dependency]
        public Assets.Scripts.Settings Settings { get; private set; }

        [Dependency]
        public Save.PlayerProgress PlayerProgress { get; private set; }

        [Dependency]
        public UI.UIController UIController { get; private set; }

        [Dependency]
        public UI.TutorialController TutorialController { get; private set; }

        [Dependency]
        public ResoursesController ResoursesController { get; private set; }

        [Dependency]
        public CellsContainer CellsContainer { get; private set; }

        [Dependency]
        public global::Cubes.prototype.DragController DragController { get; private set; }

        [Dependency]
        public SceneController SceneController { get; private set; }

        [Dependency]
        public ConfigCamera ConfigCamera { get; private set; }

        [Dependency]
        public InappController InappController { get; private set; }

        [Dependency]
        public ConfigProducts ConfigProducts { get; private set; }

        /// <summary>
        /// Index into _levelsExpanse for the current border. Before the tutorial ends it is the
        /// stored level alone. With an external container it is derived from ExternalBorderValue.
        /// Otherwise it is the stored level plus the purchased levels, and this getter does not
        /// clamp that sum.
        /// </summary>
        public int CurrentExpanseLevel
        {
            get
            {
                if (!PlayerProgress.IsTutorialComplete())
                {
                    return PlayerProgress.BorderLevel;
                }
                if (PlayerProgress.IsLevelContainerExternal)
                {
                    // Walks the running total of increments and returns the first level whose
                    // total reaches the target. For example, a value of 7 passes totals 3 and 5,
                    // stops at 8, and gives level 2.
                    var targetValue = CurrentExpanseValue;
                    int currentValue = 0;

                    for (int i = 0; i < _levelsExpanse.Length; i++)
                    {
                        currentValue += _levelsExpanse[i];
                        if (currentValue >= targetValue)
                        {
                            return i;
                        }
                    }

                    // Values above the table total of 19 map to the last level, 5.
                    return _levelsExpanse.Length - 1;
                }
                Debug.LogFormat("GBM BorderLevel  = {0}, BorderLevelPurchased = {1}", PlayerProgress.BorderLevel, PurchaseInfoProvider.Instance.BorderLevelPurchased);
                return PlayerProgress.BorderLevel + PurchaseInfoProvider.Instance.BorderLevelPurchased;
            }
        }

        public int MaxExpanseValue
        {
            get
            {
                // Total of all increments, 19 with the current table; the click handler compares
                // the current side length against it.
                return _levelsExpanse.Sum(le => le);
            }
        }

        public Vector3 CameraPositionMax
        {
            get
            {
                // Both camera limits are cell positions on the grid diagonal. The maximum uses
                // ConfigCamera.MinCell directly, while the minimum offsets from the last playable
                // index by ConfigCamera.MaxCell, so it moves outward as the border grows.
                return CellsContainer.GetCellPosition(new IntVector3(ConfigCamera.MinCell, 0, ConfigCamera.MinCell));
            }
        }

        public Vector3 CameraPositionMin
        {
            get
            {
                return CellsContainer.GetCellPosition(new IntVector3(CurrentExpanseValue - 1 + ConfigCamera.MaxCell, 0, CurrentExpanseValue - 1 + ConfigCamera.MaxCell));
            }
        }

        /// <summary>
        /// Side length of the playable square in cells. With an external container it is
        /// ExternalBorderValue as stored; otherwise it is the running total of increments through
        /// the current level.
        /// </summary>
        public int CurrentExpanseValue
        {
            get
            {
                if (PlayerProgress.IsLevelContainerExternal)
                {
                    return PlayerProgress.ExternalBorderValue;
                }
                var targetLevel = CurrentExpanseLevel;
                // A level past the end of the table, for example from stored plus purchased
                // levels, is clamped to the last index. The clamped level is also written back to
                // progress, so this getter has a side effect.
                if (targetLevel >= _levelsExpanse.Length)
                {
                    targetLevel = _levelsExpanse.Length - 1;

                    PlayerProgress.SetBorderLevel(targetLevel);
                    Debug.LogError("CurrentExpanseLevel is greater than _levelsExpanse count");
                }

                int currentValue = 0;
                // The sum includes the target level itself: level 2 gives 3 + 2 + 3 = 8 cells.
                for (int i = 0; i <= targetLevel; i++)
                {
                    currentValue += _levelsExpanse[i];
                }
                Debug.LogFormat("GBM CurrentExpanseValue = {0}", currentValue);
                return currentValue;
            }
        }
        public Vector3 GetPlaygroundCeneterPosition()
        {
            var targetValue = CurrentExpanseValue;

            // Treats cells as square and uses only the x size: 8 cells of size 1 give a side of 8.
            var maxSide = targetValue * CellsContainer.CellSize.x;

            // StartPosition is treated as the centre of cell 0, so subtracting half a cell reaches
            // its outer corner. Adding half the side on each axis then reaches the middle of the
            // square, and y is reset to 0 afterwards.
            var cornerPosition = CellsContainer.StartPosition - CellsContainer.CellSize / 2;

            var centerPosition = cornerPosition + Vector3.one * maxSide / 2;
            centerPosition.y = 0f;
            return centerPosition;
        }

		public float GetPlaygroundSize()
		{
            var targetValue = CurrentExpanseValue;

            var cellSize = CellsContainer.CellSize.x;

            var maxSide = targetValue * cellSize;
            return maxSide;
		}
		public Vector3 GetPlaygroundBottomCenterCellPosition()
        {
            var targetValue = CurrentExpanseValue - 1;
            // Integer division picks the middle index on x and z. A side of 8 gives last index 7
            // and centre cell 3; a side of 7 gives last index 6 and centre cell 3.
            var x = targetValue / 2;
            var y = 0;
            var z = targetValue / 2;
            var position = new IntVector3(x, y, z);
            var cell = CellsContainer[position];

            return CellsContainer.GetCellPosition(position);
        }

		public Vector3 GetPlaygroundTopCenterCellPosition()
		{
			var targetValue = CurrentExpanseValue - 1;
            // Same centre column as the bottom cell, but at height index Dimensions.Y.
            var y = CellsContainer.Dimensions.Y;
			var position = new IntVector3(targetValue / 2, y, targetValue / 2);
			var cell = CellsContainer[position];

			return CellsContainer.GetCellPosition(position);
		}

        private Vector3 ExtentionMarkerPos 
        {
            get
            {
                // The marker's world position is Center plus a configurable offset, so moving
                // Center moves the marker.
                var targetPos = Center.transform.position;
                targetPos += Settings.ExtentionMarkerPosition;
                return targetPos;
            }
        }

        public int ZoneAdditionalDecor { get => _zoneAdditionalDecor; }

        public override void Awake()
        {
            base.Awake();
            // In AR, or when the border is already at the last level, the marker is hidden.
            // Neither the click handler nor the tutorial subscription is set up in that case.
            if (SceneController.IsAr || CurrentExpanseLevel == _levelsExpanse.Length - 1)
            {
                _extentionMarkerInstance.gameObject.SetActive(false);
                return;
            }
            _extentionMarkerInstance.transform.position = ExtentionMarkerPos;
            _extentionMarkerInstance.OnExtentionMarkerClick += OnExpandGroundClick;

            if (!PlayerProgress.IsTutorialComplete())
            {
                // While the tutorial is running, each completed step is passed to
                // OnTutorialStepCompleted. AddTo ties the subscription's lifetime to this
                // component.
                PlayerProgress.SubjectTutorialStepComplete.Subscribe(OnTutorialStepCompleted).AddTo(this);
            }
        }

        public void SetExtensionMarkerActive(bool active)
        {
            _extentionMarkerInstance.gameObject.SetActive(active);
        }

        public void ShowExtensionMarker()
        {
            SetExtensionMarkerActive(true);
            // The marker grows from a tenth of its size to full scale over 1.2 seconds and keeps
            // Enabled set to false until that tween completes.
            _extentionMarkerInstance.Enabled = false;
            _extentionMarkerInstance.transform.localScale = Vector3.one * 0.1f;
            _extentionMarkerInstance.transform.DOScale(Vector3.one, 1.2f).OnComplete(() => { _extentionMarkerInstance.Enabled = true; });
        }

        public void SetGranits(CellGridGranit[] granits)
        {
            _granits = granits;
            // The first build snaps tiles into place, with no tweens and no terrain spawning.
            UpdateBorderLevel(true);
        }

        private void OnExpandGroundClick()
        {
            // After the tutorial, a click opens the purchase offer only while the side is below
            // the maximum. During the tutorial's extension step it shows the message instead; in
            // every other case nothing happens.
            if (TutorialController.IsTutorialComplete && CurrentExpanseValue < MaxExpanseValue)
            {
                ShowOffer();
            }
            else if (TutorialController.IsTutorialExtentionStep)
            {
                ShowMessageExpandGround();
            }
        }

        private void ShowMessageExpandGround()
        {
            var messageBox = (MessageBox)UIController.OpenWindow("TutorialBorderExpanseWindow");
            // Confirming the message raises the stored level by one, which rebuilds the border
            // with animation.
            messageBox.Init(Localization.Get("MESSAGE_EXTENTION"), Localization.Get("MESSAGE_EXTENTION_OK"), () => IncreaseBorderLevel(1));
        }

        private void ShowOffer()
        {
            PurchaseHelper.Instance.ShowPurchaseOffer(StatisticOffers.Instance.sputnik);
        }

        [ContextMenu("UnlockAllBorder")]
        public void UnlockAllBorder()
        {
            // Stores the last level index and rebuilds the border with animation.
            PlayerProgress.SetBorderLevel(_levelsExpanse.Length - 1);
            UpdateBorderLevel(false);
        }

        public void Update()
        {
            // Keeps the marker on Center every frame, since rebuilds move Center.
            _extentionMarkerInstance.transform.position = ExtentionMarkerPos;
        }

        [ContextMenu("LevelUpBorder")]
        public void IncreaseBorderLevel(int increaseValue)
        {
            // Returns only once the level already exceeds the last index. A stored level pushed
            // past the table is clamped back later by CurrentExpanseValue.
            if (CurrentExpanseLevel > _levelsExpanse.Length - 1)
            {
                return;
            }

            PlayerProgress.SetBorderLevel(PlayerProgress.BorderLevel + increaseValue);
            UpdateBorderLevel(false);
        }

        [ContextMenu("CreateGround")]
        public void CreateGround()
        {
            UpdateBorderLevel(false);
        }

        public void UpdateBorderLevel(bool isInstant)
        {
            // Ignores a second rebuild in the same frame; the one-frame timer below clears the
            // flag.
            if (_isUpdating)
            {
                return;
            }

            // When no further level exists the marker is hidden; otherwise it glides to its new
            // position over half a second.
            if (CurrentExpanseLevel == _levelsExpanse.Length - 1)
            {
                _extentionMarkerInstance.gameObject.SetActive(false);
            }
            else
            {
                _extentionMarkerInstance.transform.DOMove(ExtentionMarkerPos, 0.5f);
            }

            _isUpdating = true;
            Observable.TimerFrame(1).DoOnCompleted(() => _isUpdating = false).Subscribe();

            var targetExpanseValue = CurrentExpanseValue;

            var botGranits = new List<CellGridGranit>();
            var topGranits = new List<CellGridGranit>();
            var decorCandidates = new List<CellGridGranit>();
            _decor.Clear();
            // Each granit goes into exactly one group by its X and Z indices relative to the
            // square [0, side). Tiles inside go to botGranits, and the first _zoneNoDecor rings go
            // to topGranits. In AR, everything further out goes to topGranits; otherwise the rings
            // up to _zoneAdditionalDecor become decor candidates and the rest go to topGranits.
            // With a side of 8 and the defaults, X = -1 falls in the no-decor ring and X = -3 is a
            // candidate.
            foreach (var item in _granits)
            {
                if (item.X >= 0 && item.X < targetExpanseValue && item.Z >= 0 && item.Z < targetExpanseValue)
                {
                    botGranits.Add(item);
                    continue;
                }

                if (item.X >= -_zoneNoDecor && item.X < targetExpanseValue + _zoneNoDecor && item.Z >= -_zoneNoDecor && item.Z < targetExpanseValue + _zoneNoDecor)
                {
                    topGranits.Add(item);
                    continue;
                }

                if (SceneController.IsAr)
                {
                    topGranits.Add(item);
                    continue;
                }

                if (item.X >= -_zoneAdditionalDecor && item.X < targetExpanseValue + _zoneAdditionalDecor && item.Z >= -_zoneAdditionalDecor && item.Z < targetExpanseValue + _zoneAdditionalDecor)
                {
                    decorCandidates.Add(item);
                    continue;
                }

                topGranits.Add(item);
            }

            // About 30% of the candidates are picked, rounded. For example, 20 candidates allow up
            // to 6 picks, or fewer if the exclusion below empties the list first.
            var count = Mathf.Round(decorCandidates.Count * 0.3f);
            for (int i = 0; i < count && decorCandidates.Count > 0; i++)
            {
                // Each pick removes its neighbours within _zoneNoDecorAroundDecor on both axes
                // from the candidates and sends them to topGranits to be lowered, which keeps
                // decor tiles apart.
                var newDecor = decorCandidates.RandomElement();
                decorCandidates.Remove(newDecor);
                _decor.Add(newDecor);

                var near = decorCandidates.Where(dc => dc.X >= newDecor.X - _zoneNoDecorAroundDecor && dc.X <= newDecor.X + _zoneNoDecorAroundDecor && dc.Z >= newDecor.Z - _zoneNoDecorAroundDecor && dc.Z <= newDecor.Z + _zoneNoDecorAroundDecor).ToArray();

                decorCandidates.RemoveAll(new Predicate<CellGridGranit>(dc => near.Contains(dc)));

                topGranits.AddRange(near);
            }

			// Candidates that were neither picked nor excluded are lowered as well.
			if (decorCandidates.Any())
			{
                topGranits.AddRange(decorCandidates);
			}

            // Playable tiles are shown and raised to _granitPosTop; animated raises start after a
            // random delay of up to one second.
            for (int i = 0; i < botGranits.Count; i++)
            {
                var bg = botGranits[i];
                bg.gameObject.SetActive(true);
                bg.SetStatic();
                if (isInstant)
                {
                    bg.AnimatedPart.localPosition = bg.AnimatedPart.localPosition.SetY(_granitPosTop);
                }
                else
                {
                    var terrainPrefab = ResoursesController.GetDragObjectPrefab(_terrainPrefabName);
                    var target = bg.AnimatedPart.DOLocalMoveY(_granitPosTop, 1f).SetDelay(UnityEngine.Random.Range(0f, 1f));
                    // Registering the tween replaces any running tween on this tile, such as a
                    // lowering started by an earlier rebuild.
                    AddTweener(bg, target);

                    //spawn terrains
                    var cellIds = new IntVector3(bg.X, 0, bg.Z);
                    var cell = CellsContainer[cellIds];
                    // Terrain is spawned only on cells that exist and hold no object, so repeated
                    // rebuilds do not stack terrain on cells that are already filled.
                    if (cell != null && cell.CellObject == null)
                    {
                        // The terrain is created under this transform so that localPosition can be
                        // set from the cell position, then reparented while keeping its world
                        // position. It starts one cell height lower at zero scale, and once its
                        // granit's raise completes it rises and grows over one second.
                        var terrain = Instantiate(terrainPrefab, transform);
                        terrain.SetId(_terrainPrefabName);
                        terrain.SetCells(cell);
                        PlayerProgress.AddDragObject(terrain);

                        terrain.transform.localPosition = CellsContainer.GetCellPosition(cellIds);
                        terrain.gameObject.name = string.Format("{0}-({1},{2},{3})", _terrainPrefabName, cellIds.X, cellIds.Y, cellIds.Z);

                        terrain.transform.SetParent(DragController.DragObjectsRoot, true);
                        var targetPosition = terrain.transform.position;
                        terrain.transform.position += Vector3.down * CellsContainer.CellSize.y;
                        terrain.transform.localScale = Vector3.zero;
                        target.OnComplete(() =>
                        {
                            terrain.transform.DOMove(targetPosition, 1f);
                            terrain.transform.DOScale(Vector3.one, 1f);
                        });
                    }
                }
            }

            // Hidden tiles are lowered to _granitPosBot and deactivated, either immediately or
            // when the one-second tween ends.
            for (int i = 0; i < topGranits.Count; i++)
            {
                var bg = topGranits[i];
                bg.SetStatic();
                if (isInstant)
                {
                    bg.AnimatedPart.localPosition = bg.AnimatedPart.localPosition.SetY(_granitPosBot);
                    bg.gameObject.SetActive(false);
                }
                else
                {
                    var target = bg.AnimatedPart.DOLocalMoveY(_granitPosBot, 1f).OnComplete(() => { bg.gameObject.SetActive(false); });
                    AddTweener(bg, target);
                }
            }

            for (int i = 0; i < _decor.Count; i++)
            {
                var decor = _decor[i];
                decor.gameObject.SetActive(true);
                decor.SetDecor();
                // A random phase within the period sets both the starting height and the remaining
                // time of the first leg. With the defaults, a phase of 2 gives y = -2.5 + 1.5 * 2
                // / 8 = -2.125.
                var durationDelta = UnityEngine.Random.Range(0f, _granitDurationDecor);
                var randomY = _granitPosDecorBot + (_granitPosDecorTop - _granitPosDecorBot) * durationDelta / _granitDurationDecor;
                if (isInstant)
                {
                    decor.AnimatedPart.localPosition = decor.AnimatedPart.localPosition.SetY(randomY);
                    // Bobbing starts here directly, or after the one-second approach in the
                    // animated case, with the phase as its offset.
                    MoveDecorGranit(decor, true, durationDelta);
                }
                else
                {
                    AddTweener(decor, decor.AnimatedPart.DOLocalMoveY(randomY, 1f).OnComplete(() => { MoveDecorGranit(decor, true, durationDelta); }));
                }
            }
            // Center moves back by the side length on x and z from (0, 0, 4); a side of 8 puts it
            // at (-8, 0, -4).
            var targetPos = new Vector3(_borderZeroPosition.x - CurrentExpanseValue, 0, _borderZeroPosition.z - CurrentExpanseValue);
            Center.transform.localPosition = targetPos;
        }

        private void MoveDecorGranit(CellGridGranit granit, bool upward, float durationDelta = 0f)
        {
            // The first leg lasts half the period minus the phase, and a phase past half the
            // period flips the direction. With a period of 8, phase 2 moves up for 2 seconds and
            // phase 6 moves down for 2 seconds. Later legs use phase 0, so each direction then
            // takes 4 seconds.
            var moveDuration = _granitDurationDecor / 2f - durationDelta;
            if (moveDuration < 0f)
            {
                moveDuration = -moveDuration;
                upward = !upward;
            }
            // The completion callback starts the opposite leg, so the motion loops until the tween
            // is replaced.
            var target = granit.AnimatedPart.DOLocalMoveY(upward ? _granitPosDecorTop : _granitPosDecorBot, moveDuration).SetEase(Ease.InOutQuad).OnComplete(() => { MoveDecorGranit(granit, !upward); });

            AddTweener(granit, target);
        }

        private void AddTweener(CellGridGranit granit, Tweener tweener)
        {
            // Kills a still-playing earlier tween for the tile before storing the new one, so the
            // old and new tweens do not both move the same AnimatedPart.
            if (_tweeners.Keys.Contains(granit))
            {
                var tween = _tweeners[granit];
                if (tween != null && tween.IsPlaying())
                {
                    tween.Kill();
                }
            }

            _tweeners[granit] = tweener;
        }

        private void OnTutorialStepCompleted(string stepId)
        {
            // Only the step id StepComplete triggers an animated rebuild; every other step id is
            // ignored.
            if (stepId != "StepComplete")
            {
                return;
            }

            UpdateBorderLevel(false);
        }
    }
}
