/*
 * Builds a 200 by 200 grid of one-unit cells keyed by "x,z" strings, lets obstacles flag the cells
 * they cover, and maps tapped world points to cells. Awake generates the grid and builds the row
 * and column arrays that point lookup scans. It then initialises every Obstacle in the scene,
 * which calls back into FindCell, and finally splits the cells into free and locked sets. Each tap
 * is raycast, and the cell that is hit becomes the current cell, which moves the marker transform
 * to its centre. FindCell timings are gathered per frame and cleared in LateUpdate.
 */
using DRARITEC.Generic.Monads;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace DRARITEC.Cubes.Navimesh
{
    public class NavimeshCreator : MonoBehaviour
    {
        [SerializeField] private Transform _currentTransform;
        
        /// <summary>
        /// With a start of -99 and a width of 1, index x sits at coordX = -99 + x, so index 0 is at
        /// -99 and index 199 is at 100.
        /// </summary>
        private const float startPointX = -99;
        private const float startPointZ = -99;
        private const float cellWidth = 1;
        private const int cellCount = 200;
        /// <summary>
        /// Keyed by the same "x,z" string that lookups and obstacles build from integer indices,
        /// where a cell's Y holds its z index.
        /// </summary>
        public Dictionary<string, CellGrid> Cells = new Dictionary<string, CellGrid>();
        private List<CellGrid> _cells = new List<CellGrid>( );
        
        private CellGrid[] freeCell;
        private CellGrid[] lockCell;
        private Obstacle[] _allObstacles;

        private CellGrid _currentCell;

        private int count;
        private long summ;
        private long maxTime;
        
        /// <summary>
        /// Public entry used by obstacles: it times each lookup so that Diagnostics can track the
        /// slowest lookup and the total time within the current frame.
        /// </summary>
        public CellGrid FindCell(Vector3 point)
        {
            count++;
            
            Stopwatch watch = new Stopwatch();
            
            watch.Start();
            var cell = FindCellCoord(point);
            watch.Stop();
            
            Diagnostics(watch.ElapsedMilliseconds);

            return cell;
        }

        private void Awake() {
            // Order matters: SortList reads Cells, and obstacles call FindCell, which needs the
            // arrays that SortList fills.
            GenerateGrid();
            SortList();
            
            _allObstacles = FindObjectsOfType<Obstacle>();
            _allObstacles.ForEach(obs=> {
                obs.InitObstacle(this);
            });
            
            UpdateCells();
        }

        private void SortList() {
            // cellsX holds one cell per x index (the row with z index 0) and cellsY holds one cell
            // per z index, so a lookup scans 200 cells per axis instead of 40000.
            cellsX = Cells.Values.Where(x=>x.Y == 0).ToArray( );
            cellsY = Cells.Values.Where(x=>x.X == 0).ToArray( );
        }

        private CellGrid[] cellsY;
        private CellGrid[] cellsX;

        private CellGrid FindCellCoord(Vector3 point) {

            // Each axis is resolved on its own by finding the cell whose Min..Max span holds the
            // coordinate. Both indices are then joined into the dictionary key.
            CellGrid cellX = cellsX.Where(cell => point.x >= cell.Min.x && point.x < cell.Max.x).FirstOrDefault();
            CellGrid cellZ = cellsY.Where(cell => point.z >= cell.Min.z && point.z < cell.Max.z).FirstOrDefault();
            if (cellX == null || cellZ == null) {
                return null;
            }

            var id = cellX.X + "," + cellZ.Y;
            CellGrid colCell  = null;

            try {
                colCell = Cells[id];
            }
            catch (Exception e) {
                UnityEngine.Debug.Log("Error " + e);
                UnityEngine.Debug.Log("Error " + id);
            }

            return colCell;
        }

        private void UpdateCells() {
            // Partitions the cells by the Obstacle flag, which Obstacle instances set through
            // UpdateObstacle and ResetOnstacle.
            freeCell =  Cells.Values.Where(cell=>cell.Obstacle == false).ToArray();
            lockCell =  Cells.Values.Where(cell=>cell.Obstacle).ToArray();
        }

        private int UnitToCell(float unitDis) {
            return (int) Math.Round(unitDis/cellWidth,0);
        }
        
        private void GenerateGrid() {
                for (int x = 0; x < cellCount; x++) {
                    for (int z = 0; z < cellCount; z++) {
                        var cell = new CellGrid();
                        cell.coordX = startPointX + x*cellWidth;
                        cell.coordZ = startPointZ + z*cellWidth;
                        cell.Id = x + "," + z;
                        cell.X = x;
                        cell.Y = z;
                        cell.Width = cellWidth;
                        cell.CreateBorderPoint();
                        Cells.Add(cell.Id, cell);
                    }
                }
        }

        public void Update() {
            // On a press, the hit point of the main camera's ray picks a cell; when one is found,
            // it becomes current and the marker moves to its Center.
            if (Input.GetMouseButtonDown(0)) {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hitInfo;
                if (Physics.Raycast(ray, out hitInfo)) {
                    
                    var cell = FindCellCoord(hitInfo.point);
                    if (cell != null) {
                        _currentCell = cell;
                        _currentTransform.position = _currentCell.Center;
                    }

                }
            }
        }

        public void OnDrawGizmosSelected() {
            // Runs in the editor while the object is selected: it refreshes the partition and lets
            // each locked cell update itself, then draws the current cell as a small yellow
            // sphere.
            UpdateCells();

         lockCell.ForEach(cell => {
             cell.UpdateCell();
         });    
       
         Gizmos.color = Color.yellow;
             if (_currentCell != null) {
                 Gizmos.DrawSphere(_currentCell.Center, 0.2f);          
             }
        }

        private void Diagnostics(long time) {
            if (time > maxTime) {
                maxTime = time;
            }

            count++;
            summ += time;
        }

        /// <summary>
        /// Runs after all Update calls and clears the timing totals, so maxTime and summ only ever
        /// describe one frame's FindCell calls.
        /// </summary>
        private void LateUpdate() {
            if (count == 0) {
                return;
            }
            summ = 0;
            count = 0;
            maxTime = 0;
        }
    }
}
