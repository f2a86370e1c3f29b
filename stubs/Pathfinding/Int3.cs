// Stands in for Pathfinding.Int3 (A* Pathfinding Project): an integer position in thousandths of a world unit, used as node position and dictionary key.
using System;
using UnityEngine;

namespace Pathfinding
{
    public struct Int3 : IEquatable<Int3>
    {
        public const int Precision = 1000;

        public int x;
        public int y;
        public int z;

        public Int3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static explicit operator Int3(Vector3 v)
        {
            return new Int3((int)Math.Round(v.x * Precision), (int)Math.Round(v.y * Precision), (int)Math.Round(v.z * Precision));
        }

        public static explicit operator Vector3(Int3 p)
        {
            return new Vector3(p.x / (float)Precision, p.y / (float)Precision, p.z / (float)Precision);
        }

        public static bool operator ==(Int3 a, Int3 b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public static bool operator !=(Int3 a, Int3 b)
        {
            return !(a == b);
        }

        public bool Equals(Int3 other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Int3 && this == (Int3)obj;
        }

        /// <summary>
        /// HashCode.Combine is seeded per process, so hashes change between runs, unlike the A*
        /// library's fixed multiply-and-xor formula.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }
}
