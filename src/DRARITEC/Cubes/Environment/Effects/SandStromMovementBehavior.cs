/*
 * Moves a sand storm from cell to cell over the terrain in an endless chain of constant-speed
 * tweens. On start it snaps to the cell under the drop point at the playground's bottom-center
 * height. Each leg then picks among the four side neighbours that are terrain columns, excluding
 * the column it just left. It keeps the free cell above each column only if its height is within
 * _maximumObstacleHeight of the current cell's. With no candidate, the storm stays in its own
 * column. OnEndMovement does nothing, so movement runs until the next start kills the tween.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Game;
using DRARITEC.Generic.Extensions;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Cubes.Environment.Effects
{
#pragma warning disable 649
    public class SandStromMovementBehavior : SceneObject, IMovementBevavior
    {
        [SerializeField]
        private float _velocity = 10f;

        [SerializeField] 
        private int _maximumObstacleHeight = 1;
        
        [Dependency]
        public GroundBorderManager GroundBorderManager { get; private set; }
        
        [Dependency]
        public CellsContainer CellsContainer { get; private set; }

        /// <summary>
        /// Speed in world units, scaled by the world x scale, because the tween below is
        /// speed-based.
        /// </summary>
        private float Velocity => _velocity * transform.lossyScale.x;

        private Tweener _movementBehavior;
        /// <summary>
        /// Cell the storm stood on when the previous leg was chosen; its column is excluded next
        /// time so the storm does not step straight back.
        /// </summary>
        private Cell _prevMovementCell;

        public void OnStartMovement(Vector3 ufoDropPosition)
        {
            if (_movementBehavior != null)
            {
                _movementBehavior.Kill(false);
            }
            InitMovementBehavior(ufoDropPosition);
        }

        private void InitMovementBehavior(Vector3 ufoDropPosition)
        {
            transform.position = InitStartPosition(ufoDropPosition);
            
            //First random platform
            var randomPlatfom = GetNeighboringRandomCell(CellsContainer[transform.position]);
            Vector3 randomPosition = CellsContainer.GetCellPosition(randomPlatfom.Index);
            
            MoveRecursevlyToRandomCell(randomPosition);
        }

        private void MoveRecursevlyToRandomCell(Vector3 nextPosition)
        {
            _movementBehavior = transform
                .DOMove(nextPosition, Velocity)
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                        {
                           //Generate new random platform
                            var currentPlatfom = CellsContainer[transform.position];
                            // The lookup uses the position the tween actually reached, so each leg
                            // starts from the storm's real cell.
                            var randomPlatfom = GetNeighboringRandomCell(currentPlatfom);
                            
                            var randomPosition = CellsContainer.GetCellPosition(randomPlatfom.Index);
                            
                            //Move to new random platform
                            MoveRecursevlyToRandomCell(randomPosition); 
                        }
                    );
        }
        
        private Cell GetNeighboringRandomCell(Cell cell)
        {
            var cellRightPlatfom = CellsContainer[cell.Index + IntVector3.Right];
            var cellLeftPlatfom = CellsContainer[cell.Index + IntVector3.Left];
            var cellForwardPlatfom = CellsContainer[cell.Index + IntVector3.Forward];
            var cellBackPlatfom = CellsContainer[cell.Index + IntVector3.Back];

            var neighboringPlatforms = new List<Cell>()
            {
                cellRightPlatfom,
                cellLeftPlatfom,
                cellForwardPlatfom,
                cellBackPlatfom
            };

            //Exclude null value
            neighboringPlatforms.RemoveAll((item) => item == null);
            
            //Get bottom cells
            var bottomPlatfoms = neighboringPlatforms.Select((item) => BottomCell(item)).ToList();
            
            //Exclude cubes
            bottomPlatfoms.RemoveAll((item) => !item.IsTerrain);
            
            //Exclude prev point of movement
            if(_prevMovementCell != null)
            {
                // Compares only X and Z, so the whole previous column is excluded whatever its
                // height.
                bottomPlatfoms.RemoveAll((item) => item.Index.Z == _prevMovementCell.Index.Z && item.Index.X == _prevMovementCell.Index.X);
            }
            
            //If you can get on obstacle, get cells above any cell of bottomPlatfoms
            var platofromsAvailableForMoving = bottomPlatfoms.Select((item) => CellsContainer.GetNotTerrainCellAbove(item)).ToList();
            // With _maximumObstacleHeight 1 and the current cell at Y 1, free cells at Y 0, 1 or 2
            // are kept and one at Y 3 is dropped.
            platofromsAvailableForMoving = GetPlatfromsForMoving(platofromsAvailableForMoving, cell);

            // With no candidate left, the current cell is chosen, and the free cell above it
            // becomes the target.
            var randomPlatfom = platofromsAvailableForMoving.IsEmpty() ? cell : platofromsAvailableForMoving[UnityEngine.Random.Range(0, platofromsAvailableForMoving.Count)];

            //If Exist - return cell above this 
            var cellAbove = CellsContainer.GetNotTerrainCellAbove(randomPlatfom);
            
            // Recorded after the choice, so the next call excludes the column the storm is
            // leaving.
            _prevMovementCell = cell;
            
            return cellAbove;
        }

        private List<Cell> GetPlatfromsForMoving(List<Cell> neighboringPlatforms, Cell currentPlatfom)
        {
            var resultList = neighboringPlatforms.Where((item) =>
            {
                return Math.Abs(currentPlatfom.Index.Y - item.Index.Y) <= _maximumObstacleHeight;
            }).ToList();
       
            return resultList;
        }
        
        private Cell BottomCell(Cell cell)
        {
            // Y 0 indexes the ground row of the neighbour's column, which is then checked for
            // terrain.
            var bottomIndex = new IntVector3(cell.Index.X, 0, cell.Index.Z);

            return CellsContainer[bottomIndex];
        }
        
        public void OnEndMovement()
        {

        }

        private Vector3 InitStartPosition(Vector3 ufoDropPosition)
        {
            var point = ufoDropPosition;
            // Replaces the drop height with the bottom-center cell's height, so the lookup hits
            // the ground row.
            point.y = GroundBorderManager.GetPlaygroundBottomCenterCellPosition().y;

            var cell = CellsContainer[point];

            // Uses the cell's position instead of the raw drop point, snapping the storm onto the
            // grid.
            var position = CellsContainer.GetCellPosition(cell.Index);

            return position;
        }
    }
#pragma warning restore 649
}
