using System;
using UnityEngine;

namespace Branevia.Common.Math.Delaunay
{
    /// <summary>
    /// A 2D point of the triangulation. id is a payload (the caller's index for the point); equality
    /// and ordering use only the coordinates, ordering by x then y.
    /// </summary>
    [Serializable]
    public struct Point : IComparable<Point>
    {
        public float x;
        public float y;
        public int id;

        public Point(float p_x, float p_y)
        {
            this.x = p_x;
            this.y = p_y;
            this.id = 0;
        }

        public float Magnitude
        {
            get { return Mathf.Sqrt(x * x + y * y); }
        }

        /// <summary>
        /// Zero length stays zero.
        /// </summary>
        public Point Normalized
        {
            get
            {
                float magnitude = this.Magnitude;
                return magnitude > 0f ? this * (1f / magnitude) : new Point();
            }
        }

        public float Dot(Point p_other)
        {
            return x * p_other.x + y * p_other.y;
        }

        /// <summary>
        /// Winding of a, b, c with y pointing up: the sign of the cross product of (b - a) and (c - a).
        /// </summary>
        public static Orientation GetOrientation(Point p_a, Point p_b, Point p_c)
        {
            float cross = (p_b.x - p_a.x) * (p_c.y - p_a.y) - (p_b.y - p_a.y) * (p_c.x - p_a.x);
            if (cross > 0f)
            {
                return Orientation.Counterclockwise;
            }
            if (cross < 0f)
            {
                return Orientation.Clockwise;
            }
            return Orientation.Coliniar;
        }

        public int CompareTo(Point p_other)
        {
            int result = x.CompareTo(p_other.x);
            return result != 0 ? result : y.CompareTo(p_other.y);
        }

        public override bool Equals(object obj)
        {
            return obj is Point && this == (Point)obj;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() * 31 + y.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("({0}, {1}) #{2}", x, y, id);
        }

        public static bool operator ==(Point a, Point b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(Point a, Point b)
        {
            return !(a == b);
        }

        public static Point operator -(Point a, Point b)
        {
            return new Point(a.x - b.x, a.y - b.y);
        }

        public static Point operator *(Point a, float b)
        {
            return new Point(a.x * b, a.y * b);
        }
    }
}
