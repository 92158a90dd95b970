/*
 * Integer index of a cell in the grid: X and Z run along the ground and Y goes up. The field names
 * are the keys under which saves and presets store the cells.
 */
using System;

namespace DRARITEC.Cubes.Cells
{
    [Serializable]
    public struct IntVector3
    {
        public int X;
        public int Y;
        public int Z;

        public IntVector3(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static IntVector3 Up { get { return new IntVector3(0, 1, 0); } }
        public static IntVector3 Down { get { return new IntVector3(0, -1, 0); } }
        public static IntVector3 Right { get { return new IntVector3(1, 0, 0); } }
        public static IntVector3 Left { get { return new IntVector3(-1, 0, 0); } }
        public static IntVector3 Forward { get { return new IntVector3(0, 0, 1); } }
        public static IntVector3 Back { get { return new IntVector3(0, 0, -1); } }

        public static IntVector3 operator +(IntVector3 a, IntVector3 b)
        {
            return new IntVector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static bool operator ==(IntVector3 a, IntVector3 b)
        {
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }

        public static bool operator !=(IntVector3 a, IntVector3 b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is IntVector3 && this == (IntVector3)obj;
        }

        public override int GetHashCode()
        {
            return (X * 397 ^ Y) * 397 ^ Z;
        }
    }
}
