/*
 * Draggable terrain block that shows one of three meshes depending on its depth in the grid. The
 * skin is Default when its first cell is a top cell; otherwise the container's check decides
 * between Intermediate and Deep. After a drag completes, it refreshes its own mesh and then walks
 * down the column refreshing every occupied cell below. UpdateAllBottomCells instead sets the
 * block directly below to Default and the one below that to Intermediate.
 */
using System.Linq;
using DRARITEC.Cubes;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Game;
using DRARITEC.Generic.Extensions;
using FluffyUnderware.DevTools.Extensions;
using UnityDI;
using UnityEngine;

namespace DRARITEC.MoveObject
{
    public class TerrainEntity : BaseDragObject
    {
        [SerializeField]
        private Transform[] _defaultMeshes;
        
        [SerializeField]
        private Transform _intermediateMesh;
        
        [SerializeField]
        private Transform _deepMesh;

        public enum SkinType
        {
            Default,
            Intermediate,
            Deep
        }

        [Dependency]
        public ResoursesController ResoursesController { get; set; }

        [Dependency]
        public GameController GameController { get; set; }

        [Dependency]
        public CellsContainer CellsContainer { get; set; }

        public void Start()
        {
            UpdateCurrentTerrainMesh();
        }

        public override void UpdateCurrentTerrainMesh()
        {
            // Until the block occupies a cell there is nothing to skin; an empty cell list returns
            // the same way below.
            if (Cells == null)
            {
                return;
            }

            var cell = Cells.FirstOrDefault();
            if (cell == null)
            {
                return;
            }

            var skin = SkinType.Default;
            
            if (!CellsContainer.IsTopCell(cell.Index))
            {
                SetSkin(SkinType.Default);

                skin = CellsContainer.IsIntermediateCell(cell.Index)
                    ? SkinType.Intermediate
                    : SkinType.Deep;
            }

            SetSkin(skin);
        }

        /// <summary>
        /// Deactivates every mesh first so only the chosen one stays visible. Default picks a
        /// random default mesh, so applying Default again can change the look.
        /// </summary>
        public void SetSkin(SkinType skin)
        {
            _defaultMeshes.ForEach(mesh => mesh.gameObject.SetActive(false));
            _intermediateMesh.gameObject.SetActive(false);
            _deepMesh.gameObject.SetActive(false);

            switch (skin)
            {
                case SkinType.Default:
                    _defaultMeshes.RandomElement().gameObject.SetActive(true);
                break;
                    
                case SkinType.Deep:
                    _deepMesh.gameObject.SetActive(true);
                    break;
                
                case SkinType.Intermediate:
                    _intermediateMesh.gameObject.SetActive(true);
                    break;
                default:
                    Debug.Log("Skin is not registred");
                break;
            }
        }

        private void UpdateAllBottomMeshesOnDropTerrain()
        {
            var cell = Cells.FirstOrDefault();
            // Steps down from this block's first cell through BottomCell until it returns null,
            // refreshing each occupied cell so blocks beneath the drop update their depth skins.
            while (cell != null)
            {
                if (cell.CellObject != null)
                {
                    cell.CellObject.UpdateCurrentTerrainMesh();
                }

                cell = CellsContainer.BottomCell(cell.Index);
            }
        }

        public override void UpdateAllBottomCells()
        {
            var bottomCell = CellsContainer.BottomCell(Cells.FirstOrDefault().Index);
            if (bottomCell == null) return;

            // Stops at the first cell below that does not hold a terrain block.
            var bottomTerrain = bottomCell.CellObject as TerrainEntity;
            if (bottomTerrain == null)
            {
                return;
            }

            bottomTerrain.SetSkin(SkinType.Default);

            var secondCell = CellsContainer.BottomCell(bottomCell.Index);
            if (secondCell == null)
            {
                return;
            }

            bottomTerrain = secondCell.CellObject as TerrainEntity;
            if (bottomTerrain == null)
            {
                return;
            }
            
            bottomTerrain.SetSkin(SkinType.Intermediate);
        }

        /// <summary>
        /// Skins are recomputed after the base completion: first for this block, then for every
        /// occupied cell beneath it.
        /// </summary>
        public override void CompleteDrag()
        {
            base.CompleteDrag();
            UpdateCurrentTerrainMesh();
            UpdateAllBottomMeshesOnDropTerrain();
        }
    }
}
