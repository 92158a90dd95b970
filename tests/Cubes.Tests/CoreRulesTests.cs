/*
 * Checks game rules on hand-built objects without starting the game. These are the recipe table of
 * RecipiesContainer, the index and position arithmetic of CellsContainer, the column climb past
 * terrain, and the piece count limit of GameController. Catalogue registers a
 * CategoryDataContainer with one terrain and one cube element in Container and adds GlobalConfig
 * before pieces are classified. Piece makes a BaseDragObject carrying the given id.
 */
using System.Collections.Generic;
using Cubes.Craft;
using Cubes.prototype;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Game;
using DRARITEC.MoveObject;
using DRARITEC.UI.Panel;
using UnityEngine;
using Xunit;

namespace Cubes.Tests
{
    public class CoreRulesTests : GameTest
    {
        [Fact]
        public void RecipeTableIsParsedAndFoundFromEitherIngredient()
        {
            var holder = new GameObject("Recipes");
            // Kept inactive while the text asset is set, so the container reads it only on
            // SetActive(true), with the field already filled.
            holder.SetActive(false);
            var recipes = holder.AddComponent<RecipiesContainer>();
            // The table reads as a grid: the first row names the second ingredients and each later
            // row starts with a first ingredient. EARTH+WATER gives MUD, EARTH+FIRE gives LAVA and
            // AIR+WATER gives RAIN, which is three recipes. The empty cell for AIR+FIRE gives
            // none.
            Set(recipes, "receipts", new TextAsset("receipts;WATER;FIRE\nEARTH;MUD;LAVA\nAIR;RAIN;\n"));

            holder.SetActive(true);

            Assert.Equal(3, recipes.Recipes.Count);
            Assert.Equal("LAVA", recipes.GetRecipeByIngredients("FIRE", "EARTH").Result);
            Assert.Equal("LAVA", recipes.GetRecipeByIngredients("EARTH", "FIRE").Result);
            Assert.Null(recipes.GetRecipeByIngredients("AIR", "FIRE"));
        }

        [Fact]
        public void RecipeIsFoundOnlyForItsOwnIngredientsNotForLongerIdsHoldingThem()
        {
            var holder = new GameObject("Recipes");
            holder.SetActive(false);
            var recipes = holder.AddComponent<RecipiesContainer>();
            // AIR+FIREFLY gives SPARK and AIR+FIRE gives SMOKE. The lookup for FIRE must not hit
            // the FIREFLY column.
            Set(recipes, "receipts", new TextAsset("receipts;FIREFLY;FIRE\nAIR;SPARK;SMOKE\n"));

            holder.SetActive(true);

            Assert.Equal("SMOKE", recipes.GetRecipeByIngredients("FIRE", "AIR").Result);
        }

        [Fact]
        public void CellUnderTheTopLayerIsIntermediateAndATopLayerCellIsNot()
        {
            var grid = new Cell[2];
            for (var y = 0; y < 2; y++)
                grid[y] = new Cell(0, y, 0);
            var cells = new GameObject("Cells").AddComponent<CellsContainer>();
            // A 1×2×1 grid where y = 1 is the top layer, so only y = 0 lies under it.
            cells.Init(grid, Vector3.zero, Vector3.one, new IntVector3(1, 2, 1));

            Assert.True(cells.IsIntermediateCell(new IntVector3(0, 0, 0)));
            Assert.False(cells.IsIntermediateCell(new IntVector3(0, 1, 0)));
        }

        [Fact]
        public void CellIndexAndWorldPositionMatch()
        {
            var cells = new GameObject("Cells").AddComponent<CellsContainer>();
            // Origin (10,0,5) and cell size (2,1,2): index (1,3,2) gives (10+2, 0+3, 5+4) =
            // (12,3,9). Positions map to the nearest index. For example, (12.9−10)/2 = 1.45 goes
            // to 1 and 2.6 goes to 3. An exact half goes down: x = 13 gives 1.5 and index 1, while
            // 13.1 gives 1.55 and index 2.
            cells.Init(new Cell[0], new Vector3(10f, 0f, 5f), new Vector3(2f, 1f, 2f), new IntVector3(8, 4, 8));

            Assert.Equal(new Vector3(12f, 3f, 9f), cells.GetCellPosition(new IntVector3(1, 3, 2)));
            Assert.Equal(new IntVector3(1, 3, 2), cells.GetCellIndex(new Vector3(12.9f, 2.6f, 8.1f)));
            Assert.Equal(new IntVector3(1, 0, 0), cells.GetCellIndex(new Vector3(13f, 0f, 5f)));
            Assert.Equal(new IntVector3(2, 0, 0), cells.GetCellIndex(new Vector3(13.1f, 0f, 5f)));
        }

        [Fact]
        public void ColumnClimbPassesTerrainAndStopsAtAPiece()
        {
            Catalogue(new DragElementData { PrefabName = "TER001_GRASS" }, new DragElementData { PrefabName = "CUB001" });
            // A 2×3×1 grid stored at x*3+y. Terrain fills (0,0), (0,1) and (1,0), and the cube
            // sits on (1,1). The climb from (0,0) passes both terrain cells to (0,2). The climb
            // from (1,0) returns the cube's own cell (1,1).
            var grid = new Cell[6];
            for (var x = 0; x < 2; x++)
                for (var y = 0; y < 3; y++)
                    grid[x * 3 + y] = new Cell(x, y, 0);
            var cells = new GameObject("Cells").AddComponent<CellsContainer>();
            cells.Init(grid, Vector3.zero, Vector3.one, new IntVector3(2, 3, 1));
            Piece("TER001_GRASS").SetCells(grid[0]);
            Piece("TER001_GRASS").SetCells(grid[1]);
            Piece("TER001_GRASS").SetCells(grid[3]);
            Piece("CUB001").SetCells(grid[4]);

            Assert.Equal(new IntVector3(0, 2, 0), cells.GetNotTerrainCellIndexAbove(new IntVector3(0, 0, 0)));
            Assert.Equal(new IntVector3(1, 1, 0), cells.GetNotTerrainCellIndexAbove(new IntVector3(1, 0, 0)));
        }

        [Fact]
        public void PieceLimitIsReachedAtCountButExceededOnDropOnlyAboveIt()
        {
            // With Count 2, one cube gives false and two give true from UnCountDragElement.
            // UnCountDragElementOnDrop turns true only with the third cube. The terrain piece
            // never counts toward the cube's limit.
            var cube = new DragElementData { PrefabName = "CUB001", Count = 2 };
            Catalogue(new DragElementData { PrefabName = "TER001_GRASS" }, cube);
            new GameObject("Settings").AddComponent<GameSettings>();
            var game = new GameObject("Game").AddComponent<GameController>();
            game.OnCreateDragObject(Piece("CUB001"));
            game.OnCreateDragObject(Piece("TER001_GRASS"));

            Assert.False(game.UnCountDragElement(cube));

            game.OnCreateDragObject(Piece("CUB001"));

            Assert.True(game.UnCountDragElement(cube));
            Assert.False(game.UnCountDragElementOnDrop(cube));

            game.OnCreateDragObject(Piece("CUB001"));

            Assert.True(game.UnCountDragElementOnDrop(cube));
        }

        /// <summary>The element catalogue: terrain first, then cubes, each with the given element.</summary>
        private void Catalogue(DragElementData terrain, DragElementData cube)
        {
            // Terrain category first, then cubes, each holding the single element passed in.
            var categories = ScriptableObject.CreateInstance<CategoryDataContainer>();
            categories.elements = new List<CategoryData>
            {
                Category(ElementTypes.Terrain, terrain),
                Category(ElementTypes.Cubes, cube)
            };
            Container.RegisterInstance(categories);
            new GameObject("GlobalConfig").AddComponent<GlobalConfig>();
        }

        private static CategoryData Category(ElementTypes type, DragElementData element)
        {
            var icons = ScriptableObject.CreateInstance<DragElementsContainer>();
            icons.elements.Add(element);
            return new CategoryData { Type = type, Icons = icons };
        }

        /// <summary>
        /// The id is set right after the component is added, before the piece is placed or counted.
        /// </summary>
        private static BaseDragObject Piece(string id)
        {
            var piece = new GameObject(id).AddComponent<BaseDragObject>();
            piece.SetId(id);
            return piece;
        }

    }
}
