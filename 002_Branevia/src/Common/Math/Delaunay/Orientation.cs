namespace Branevia.Common.Math.Delaunay
{
    /// <summary>
    /// When reading the input from a file, the orientation of the region
    /// being triangulated of the region will determine if we add points
    /// in front or at the end of the list of points. This ensures that
    /// we create counterclockwise-oriented triangles.
    /// </summary>
    public enum Orientation
    {
        /// <summary>
        /// Winding order of the input region; it decides whether points are prepended or appended.
        /// </summary>
        Clockwise,
        Counterclockwise,
        Coliniar
    }
}
