/*
 * Builds the game scene's cell grid, either from scratch or from saved player progress, puts
 * granite tiles around it and saves progress on pause or quit. Start calls CheckAndLoaded, which
 * picks GenerateLevel when progress is empty and LoadLevel otherwise. Both fill a flat Cell array
 * laid out as x*W*H + y*W + z. W is the border manager's maximum expansion and H is MaxHeight.
 * Both give the array to CellsContainer, then hand the granite tiles to the border manager. Ground
 * objects they create are registered with GameController and PlayerProgress and moved under the
 * drag controller's root.
 */
using DRARITEC.Cubes;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Game;
using DRARITEC.MoveObject;
using DRARITEC.Save;
using Cubes.prototype;
using System.Linq;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Game {
    /// <summary> Manager create level game scene </summary>
    public class LevelGenerateManager : SceneObject {
        /// <summary> Max height cube </summary>
        public const int MaxHeight = 11;
        /// <summary> Start width size scene for create </summary>
        public const int StartWidthLength = 3;
        /// <summary> Start height size scene for create </summary>
        public const int StartHeight = 2;

        /// <summary>
        /// Negative x and z grow the grid toward the negative local axes, and each height level is
        /// half a unit. The AR size is one twentieth of the normal one.
        /// </summary>
        private readonly Vector3 _cellSize = new Vector3(-1f, 0.5f, -1f);
        private readonly Vector3 _cellSizeAr = new Vector3(-0.05f, 0.025f, -0.05f);

        [SerializeField]
        private string _granitPrefabName = "TER000_GRANIT";
        [SerializeField]
        private string _terrainPrefabName = "TER001_GRASS";
        [SerializeField]
        private string _granitArPrefabName = "TER000_GRANIT_Ar";

        /// <summary> The cell size. </summary>
        public Vector3 CellSize { get { return SceneController.IsAr ? _cellSizeAr : _cellSize; } }

        /// <summary> Game controller. </summary>
        [Dependency]
        public GameController GameController { get; private set; }
        /// <summary> The player progress. </summary>
        [Dependency]
        public PlayerProgress PlayerProgress { get; private set; }
        /// <summary> The resources controller. </summary>
        [Dependency]
        public ResoursesController ResoursesController { get; private set; }
        /// <summary> The ground border manager. </summary>
        [Dependency]
        public GroundBorderManager GroundBorderManager { get; private set; }
        /// <summary> The cells container. </summary>
        [Dependency]
        public CellsContainer CellsContainer { get; private set; }
        /// <summary> The drag controller. </summary>
        [Dependency]
        public DragController DragController { get; private set; }
        /// <summary> The scene controller. </summary>
        [Dependency]
        public SceneController SceneController { get; private set; }

        private Vector3 Scale { get { return Vector3.one; } }
        /// <summary>
        /// The grid always spans the maximum expansion, so cells exist ahead of time for ground not
        /// yet unlocked.
        /// </summary>
        private int MaxWidthLength { get { return GroundBorderManager.MaxExpanseValue; } }


        /// <summary> Starts level loading if the game scene is loaded. </summary>
        private void Start() {
            // When the game scene isn't loaded, nothing is built here. CheckAndLoaded is public so
            // it can be called later.
            if (SceneController.IsGameSceneLoaded) {
                CheckAndLoaded();
            }
        }

        /// <summary> Starts game content generation.
        /// If we have saved game progress we load saved scene
        /// In alternative case drag objects are generated
        /// </summary>
        public void CheckAndLoaded() {
            if (PlayerProgress.IsEmpty) {
                GenerateLevel();
            } else {
                LoadLevel(PlayerProgress.LevelContainer);
            }
        }

        /// <summary> Generating sample for pile up </summary>
        public void GenerateGround(int pos) {
            // Stacks layers y 1 to 4, each pos by pos, so pos 3 creates 36 grass cubes. They
            // aren't registered with the cells container or the progress.
            for (int y = 1; y < 5; y++) {
                for (int x = 0; x < pos; x++) {
                    for (int z = 0; z < pos; z++) {
                        CellGridGranit prefab = ResoursesController.GetTerrainObjectPrefab(_terrainPrefabName);
                        CellGridGranit instantiated = Instantiate(prefab, transform);
                        instantiated.transform.localPosition = new Vector3(CellSize.x * x, CellSize.y * y,
                            CellSize.z * z);
                        // The name uses the local position, so it holds scaled coordinates instead
                        // of grid indices.
                        instantiated.name = string.Format("{0}-({1},{2},{3})", _terrainPrefabName,
                            instantiated.transform.localPosition.x,
                            instantiated.transform.localPosition.y,
                            instantiated.transform.localPosition.z);
                        instantiated.transform.localScale = Scale;
                    }
                }
            }
        }

        /// <summary>Load level from saved data </summary>
        /// <param name="levelContainer">Level container</param>
        private void LoadLevel(ILevelContainer levelContainer) {
            // With a maximum expansion of 10 this makes 10*10*11 = 1100 cells.
            Cell[] cells = new Cell[MaxWidthLength * MaxWidthLength * MaxHeight];

            for (int y = 0; y < MaxHeight; y++) {
                for (int x = 0; x < MaxWidthLength; x++) {
                    for (int z = 0; z < MaxWidthLength; z++) {
                        Cell cell = new Cell(x, y, z);
                        // Each x is a slab of W*H cells, so with W = 10, cell (1,2,3) goes to
                        // 110+20+3 = 133.
                        cells[x * MaxWidthLength * MaxHeight + y * MaxWidthLength + z] = cell;
                    }
                }
            }

            // The container must be ready before loading objects, because their placement reads
            // cell positions and cells through it.
            InitCellsContainer(cells);

            var borderVal = GroundBorderManager.CurrentExpanseValue;

            levelContainer.GetDragObjects().ForEach(drag => {
                // An object with any cell at or past the current border is dropped. With a border
                // of 5, an index with X = 5 skips the whole object.
                if (drag.Indexes.Any(i => i.X >= borderVal || i.Z >= borderVal)) return;

                BaseDragObject prefab = ResoursesController.GetDragObjectPrefab(drag.PrefabID);
                BaseDragObject instantiated = Instantiate(prefab);
                GameController.OnCreateDragObject(instantiated);
                instantiated.SetId(drag.PrefabID);

                Vector3[] positions = drag.Indexes.Select(i => CellsContainer.GetCellPosition(i)).ToArray();
                // The object sits at the mean of its cell positions, so cells at (0,0,0) and
                // (-1,0,0) put it at (-0.5,0,0).
                Vector3 localPos = positions.Aggregate(Vector3.zero, (current, cellPosition) => current + cellPosition);
                localPos /= positions.Length;
                instantiated.transform.position = localPos;
                // The position was set first and the parent change keeps world position, so the
                // placement survives the reparenting.
                instantiated.transform.SetParent(DragController.DragObjectsRoot, true);
                instantiated.transform.localScale = Scale;

                instantiated.SetCells(drag.Indexes.Select(i => CellsContainer[i]).ToArray());
                instantiated.OnStartScene();
            });

            // Granite is created after the saved objects are placed.
            GroundBorderManager.SetGranits(GenerateGranit());

            BaseDragObject prefabGround = ResoursesController.GetDragObjectPrefab(_terrainPrefabName);
            // Fills every free cell at height 0 inside the current square with ground, such as
            // cells no saved object occupies.
            for (int i = 0; i < GroundBorderManager.CurrentExpanseValue; i++) {
                for (int j = 0; j < GroundBorderManager.CurrentExpanseValue; j++) {
                    Cell cell = CellsContainer[new IntVector3(i, 0, j)];
                    if ((cell == null) || !cell.IsFree)
                    {
                        continue;
                    }
                    BaseDragObject instantiated = Instantiate(prefabGround, transform);
                    GameController.OnCreateDragObject(instantiated);
                    instantiated.SetId(_terrainPrefabName);
                    instantiated.SetCells(cell);
                    // Only this new ground is added to progress here. The saved objects loaded
                    // above aren't added again.
                    PlayerProgress.AddDragObject(instantiated);
                    instantiated.transform.localPosition = new Vector3(CellSize.x * i, CellSize.y * 0,
                        CellSize.z * j);
                    instantiated.transform.SetParent(DragController.DragObjectsRoot, true);
                }
            }
        }

        /// <summary> Generates granit. </summary>
        /// <returns> Cell Grid. </returns>
        private CellGridGranit[] GenerateGranit()
        {
            var zoneAdditionalDecor = GroundBorderManager.ZoneAdditionalDecor;
            // Each side is the full width plus the decor margin on both sides, so width 10 with
            // margin 2 gives 14*14 = 196 tiles.
            CellGridGranit[] collection = new CellGridGranit[(MaxWidthLength + zoneAdditionalDecor * 2) * (MaxWidthLength + zoneAdditionalDecor * 2)];

            var terrainPrefabName = SceneController.IsAr ? _granitArPrefabName : _granitPrefabName;
            CellGridGranit granitPrefab = ResoursesController.GetTerrainObjectPrefab(terrainPrefabName);
            for (int x = 0; x < MaxWidthLength + zoneAdditionalDecor * 2; x++)
            {
                for (int z = 0; z < MaxWidthLength + zoneAdditionalDecor * 2; z++)
                {
                    CellGridGranit instantiated = Instantiate(granitPrefab, transform);
                    collection[x * (MaxWidthLength + zoneAdditionalDecor * 2) + z] = instantiated;
                    // Shifting by the margin starts the tiles at minus the margin, so they
                    // surround the grid on every side.
                    int posX = x - zoneAdditionalDecor;
                    int posZ = z - zoneAdditionalDecor;
                    // The tiles sit one level below cell height 0, under the ground layer.
                    instantiated.transform.localPosition = new Vector3(CellSize.x * posX, -CellSize.y * 1, CellSize.z * posZ);
                    instantiated.transform.localScale = Scale;
                    var pos = string.Format("{0}-{1}-{2}", posX, 0, posZ);
                    instantiated.name = granitPrefab.name + " " + pos;
                    instantiated.Init(posX, posZ);
                }
            }
            return collection;
        }

        /// <summary> Generates level. </summary>
        private void GenerateLevel() {
            // Every cell is created, but ground goes only into the 3 by 2 by 3 starting block,
            // which is 18 objects.
            Cell[] cells = new Cell[MaxWidthLength * MaxWidthLength * MaxHeight];
            BaseDragObject prefab = ResoursesController.GetDragObjectPrefab(_terrainPrefabName);
            for (int y = 0; y < MaxHeight; y++) {
                for (int x = 0; x < MaxWidthLength; x++) {
                    for (int z = 0; z < MaxWidthLength; z++) {
                        Cell cell = new Cell(x, y, z);
                        cells[x * MaxWidthLength * MaxHeight + y * MaxWidthLength + z] = cell;
                        // The cell still goes into the array before this check, so the grid is
                        // complete even where no ground is placed.
                        if (x >= StartWidthLength || y >= StartHeight || z >= StartWidthLength) {
                            continue;
                        }
                        BaseDragObject instantiated = Instantiate(prefab, transform);
                        GameController.OnCreateDragObject(instantiated);
                        instantiated.SetId(_terrainPrefabName);
                        instantiated.SetCells(cell);
                        // Registering with progress makes the next save include the starting
                        // ground, so the next launch loads instead of generating.
                        PlayerProgress.AddDragObject(instantiated);
                        instantiated.transform.localPosition = new Vector3(CellSize.x * x, CellSize.y * y,
                            CellSize.z * z);
                        instantiated.name = string.Format("{0}-({1},{2},{3})", _terrainPrefabName, x, y, z);
                        instantiated.transform.SetParent(DragController.DragObjectsRoot, true);
                    }
                }
            }
            // Here the container is set up after placement, which works because the objects
            // receive their Cell instances directly and not through the container.
            InitCellsContainer(cells);
            GroundBorderManager.SetGranits(GenerateGranit());
        }

        /// <summary> Initializes the cells container. </summary>
        /// <param name="cells"> The cells. </param>
        private void InitCellsContainer(Cell[] cells) {
            // The size vector is (W, H, W), which matches the index layout used to fill the array.
            CellsContainer.Init(cells, transform.position, CellSize,
                new IntVector3(MaxWidthLength, MaxHeight, MaxWidthLength));
        }

        /// <summary> Handles application pause. </summary>
        /// <param name="pauseStatus"> True to pause status. </param>
        public void OnApplicationPause(bool pauseStatus) {
            // Saves only when the app goes into the background, not when it comes back.
            if (!pauseStatus) {
                return;
            }
            SaveScene();
        }

        /// <summary> Handles applicationQuit with saving scene. </summary>
        public void OnApplicationQuit() {
            SaveScene();
        }

        /// <summary> Saves the scene. </summary>
        public void SaveScene() {
            Debug.Log("Saving game");
            // If Save throws, the completion message isn't logged.
            PlayerProgress.Save();
            Debug.Log("Successfully completed saving game");
        }
    }
}
