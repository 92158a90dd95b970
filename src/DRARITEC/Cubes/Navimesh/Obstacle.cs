/*
 * Flags the grid cells under an obstacle's collider as blocked and keeps them current as the
 * obstacle moves, rotates, scales or spins. The collider bounds are flattened to their min and max
 * x,z corners, and each corner is mapped to a cell through NavimeshCreator.FindCell. The rectangle
 * between those two cells, plus a one-cell margin, is flagged. NavimeshCreator calls InitObstacle
 * once from its Awake; after that, Update repeats the marking whenever the transform differs from
 * its cached values.
 */
using System.Collections.Generic;
using UnityEngine;
using DRARITEC.Generic.Monads;

namespace DRARITEC.Cubes.Navimesh

{
    public class Obstacle : MonoBehaviour
    {
        [SerializeField] private Collider obstacleColider;
        
        private NavimeshCreator _cellController;
        private List<CellGrid> cells = new List<CellGrid>();
        public Vector3 MinPoint => borderPoint1;
        public Vector3 MaxPoint => borderPoint3;
        

        private Vector3 borderPoint1;
        private Vector3 borderPoint3;
        
        private Vector3 lastPos;
        private Vector3 scale;
        private Vector3 rotation;
        
        [SerializeField]
        private bool rotate;

        private const bool AllRotate = false;

        private CellGrid MaxCell;
        private CellGrid MinCell;
        
        private CellGrid curMinCell;
        private CellGrid curMaxCell;

        private bool init;

        public void InitObstacle(NavimeshCreator controller) {
            _cellController = controller;
            UpdateCellObstacle();
        }

        public void UpdateCellObstacle() {
            borderPoint1 = new Vector3(obstacleColider.bounds.min.x, 0, obstacleColider.bounds.min.z);
            borderPoint3 = new Vector3(obstacleColider.bounds.max.x, 0, obstacleColider.bounds.max.z);
            
            MinCell = _cellController.FindCell(borderPoint1);
            MaxCell = _cellController.FindCell(borderPoint3);

            // When both corner cells are unchanged, the flagged set is kept and only the transform
            // cache is refreshed, so the change check in Update stops firing.
            if (curMinCell == MinCell && curMaxCell == MaxCell) {
                lastPos = transform.position;
                rotation = transform.localEulerAngles;
                scale = transform.localScale;
                return;
            }

            curMinCell = MinCell;
            curMaxCell = MaxCell;

            // Old cells are reset before the new set is flagged, so a cell that is in both sets
            // ends up flagged.
            cells.ForEach( cell => {
                cell.ResetOnstacle();
            });
             
                cells = new List<CellGrid>();

                // Margin example: corner cells (10,20) and (12,21) give x 9..13 and y 19..22,
                // which is 20 cells. Ids past the grid edge are skipped by ContainsKey.
                for (int x = MinCell.X - 1; x <= MaxCell.X + 1 ; x++) {
                    for (int y = MinCell.Y - 1; y <= MaxCell.Y + 1 ; y++) {
                        var id = x + "," + y;
                        if (_cellController.Cells.ContainsKey(id)) {
                            cells.Add( _cellController.Cells[id] );
                        }
                    }
                }    
            
            cells.ForEach(cll => {
                cll.UpdateObstacle();
            });

            lastPos = transform.position;
            rotation = transform.localEulerAngles;
            scale = transform.localScale;
            init = true;

        }

        public void Update() {
            if (!init) {
                return;
            }

            if (transform.position != lastPos || 
                transform.localEulerAngles != rotation || 
                transform.localScale != scale) {
                UpdateCellObstacle();
            }

            // Turning 0.5 degrees per frame about y changes localEulerAngles, so the next Update
            // flags the cells again.
            if (rotate) {
                transform.localEulerAngles =  new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y + 0.5f, transform.localEulerAngles.z);
            }
        }
        
     

    }
}
