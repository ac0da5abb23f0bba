/*
 * Abstract base for fixed-size collections of points, such as a triangle's three corners, with
 * membership tests and set-like equality. Equality, ordering and the == operator all go through
 * CompareTo. CompareTo sorts both point arrays in place and then compares them position by
 * position. As a result, two sets holding the same points in a different order compare equal, and
 * each comparison reorders the Points of both operands. GetHashCode sums the point hashes, so it
 * matches this order-insensitive equality.
 */
using System;

namespace Branevia.Common.Math.Delaunay
{
    [Serializable]
    public abstract class PointSet : IComparable<PointSet>
    {
        public Point[] Points;

        protected PointSet(int p_numberOfPoints)
        {
            this.Points = new Point[p_numberOfPoints];
        }

        /// <summary>
        /// Allocates an array of the same length and copies every entry across, so later writes
        /// into this set's array leave the caller's array unchanged.
        /// </summary>
        protected PointSet(Point[] p_points) : this(p_points.Length)
        {
            Array.Copy(p_points, this.Points, this.Points.Length);
        }

        protected PointSet(PointSet p_other) : this(p_other.Points)
        {}

        /// <summary>
        /// Array.Sort uses Point's own comparison and sorts in place. No flag records that the
        /// array is sorted, so this runs again on every CompareTo.
        /// </summary>
        protected void OrderPoints()
        {
            Array.Sort(this.Points);
        }

        public bool Contains(Point p_point)
        {
            for (int i = 0; i < this.Points.Length; i++)
            {
                if (this.Points[i] == p_point)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts how many of the other set's points occur here and returns true only when every
        /// one does. Repeated points in the other set are each counted, and an empty other set
        /// gives true (0 == 0).
        /// </summary>
        public bool Contains(PointSet p_other)
        {
            int matches = 0;
            for (int i = 0; i < p_other.Points.Length; i++)
            {
                if (this.Contains(p_other.Points[i]))
                {
                    matches++;
                }
            }
            return matches == p_other.Points.Length;
        }

        /// <summary>
        /// Returns true at the first shared point, and false when the other set is empty.
        /// </summary>
        public bool ContainsAny(PointSet p_other)
        {
            for (int i = 0; i < p_other.Points.Length; i++)
            {
                if (this.Contains(p_other.Points[i]))
                {
                    return true;
                }
            }
            return false;
        }

        public bool Equals(PointSet p_other)
        {
            return this.CompareTo(p_other) == 0;
        }

        /// <summary>
        /// Shorter sets order first. For equal lengths, both arrays are sorted and the first
        /// differing position decides. The last position is returned straight from CompareTo, which
        /// gives zero when everything matched. Example with A &lt; B &lt; C: {B,A} against {A,C}
        /// sorts to {A,B} and {A,C}, so the result is B.CompareTo(C).
        /// </summary>
        public int CompareTo(PointSet p_other)
        {
            if (this.Points.Length != p_other.Points.Length)
            {
                return Points.Length.CompareTo(p_other.Points.Length);
            }

            this.OrderPoints();
            p_other.OrderPoints();

            int count = this.Points.Length;

            for (int i = 0; i < count-1; i++)
            {
                if (this.Points[i] != p_other.Points[i])
                {
                    return this.Points[i].CompareTo(p_other.Points[i]);
                }
            }

            return this.Points[count-1].CompareTo(p_other.Points[count-1]);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is PointSet))
            {
                return false;
            }
            PointSet other = (PointSet) obj;
            return this.Equals(other);
        }

        /// <summary>
        /// Order-independent hash: equal sets hash alike whatever the order of their points.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0;
            for (int i = 0; i < this.Points.Length; i++)
            {
                hash = unchecked(hash + this.Points[i].GetHashCode());
            }
            return hash;
        }

        /// <summary>
        /// Reference identity is checked first, which also covers two nulls. The casts to object
        /// test one side for null without re-entering this operator.
        /// </summary>
        public static bool operator==(PointSet a, PointSet b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if ((object)a == null || (object)b == null)
            {
                return false;
            }
            return a.Equals(b);
        }

        public static bool operator!=(PointSet a, PointSet b)
        {
            return !(a == b);
        }
    }
}
