/*
 * One square cell of the navigation grid. NavimeshCreator sets its centre coordinates, width and
 * "x,z" id, and CreateBorderPoint derives the Min and Max corners and the Center from them, all on
 * the ground plane. Obstacles flag the cell through UpdateObstacle and clear it through
 * ResetOnstacle; UpdateCell draws a flagged cell as a gizmo in the editor.
 */
using UnityEngine;

namespace DRARITEC.Cubes.Navimesh
{
    public class CellGrid
    {
        public string Id;
        public int X;
        public int Y;
        public float coordX;
        public float coordZ;
        public float Width;
        public Vector3 Min;
        public Vector3 Max;
        public Vector3 Center;
        public bool Obstacle;

        public void CreateBorderPoint()
        {
            Min = new Vector3(coordX - Width / 2, 0, coordZ - Width / 2);
            Max = new Vector3(coordX + Width / 2, 0, coordZ + Width / 2);
            Center = new Vector3(coordX, 0, coordZ);
        }

        public void UpdateObstacle()
        {
            Obstacle = true;
        }

        public void ResetOnstacle()
        {
            Obstacle = false;
        }

        public void UpdateCell()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawCube(Center, new Vector3(Width, 0, Width));
        }
    }
}
