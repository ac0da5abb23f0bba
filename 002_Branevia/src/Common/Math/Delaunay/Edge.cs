using System;

namespace Branevia.Common.Math.Delaunay
{
    /// <summary>
    /// A segment between two points; like every PointSet, equal to its reverse.
    /// </summary>
    [Serializable]
    public class Edge : PointSet
    {
        public Edge() : base(2)
        {}
    }
}
