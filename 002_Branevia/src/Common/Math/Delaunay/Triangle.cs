/*
 * Represents a triangle as a three-point set and supplies the geometric tests the triangulation
 * relies on. It tests containment by matching edge orientations, produces barycentric weights for
 * interpolation, and provides the in-circumcircle determinant that finds triangles a new point
 * invalidates. GetEdges fills a list owned by the caller, which lets repeated calls reuse Edge
 * objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.Common.Math.Delaunay
{
    [Serializable]
    public class Triangle : PointSet
    {
        public Triangle() : base(3)
        {}

        public Triangle(Point p_pointA, Point p_pointB, Point p_pointC) : this()
        {
            this.Points[0] = p_pointA;
            this.Points[1] = p_pointB;
            this.Points[2] = p_pointC;
        }

        /// <summary>
        /// Pads or trims the list to exactly three edges and overwrites their endpoints in place,
        /// running 0 to 1, 1 to 2 and 2 to 0. Edge objects already in the list are reused, so a
        /// caller that keeps edges across calls must clear the list first, as Triangulation does,
        /// to get fresh ones.
        /// </summary>
        public void GetEdges(List<Edge> p_result)
        {
            while (p_result.Count < 3)
            {
                p_result.Add(new Edge());
            }
            while (p_result.Count > 3)
            {
                p_result.RemoveAt(p_result.Count-1);
            }

            p_result[0].Points[0] = this.Points[0];
            p_result[0].Points[1] = this.Points[1];

            p_result[1].Points[0] = this.Points[1];
            p_result[1].Points[1] = this.Points[2];

            p_result[2].Points[0] = this.Points[2];
            p_result[2].Points[1] = this.Points[0];
        }

        /// <summary>
        /// The point counts as inside when it sits on the same side of all three directed edges,
        /// whichever winding the corners have.
        /// </summary>
        public bool IsInside(Point p_point)
        {
            Orientation or1 = Point.GetOrientation(p_point, Points[0], Points[1]);
            Orientation or2 = Point.GetOrientation(p_point, Points[1], Points[2]);
            Orientation or3 = Point.GetOrientation(p_point, Points[2], Points[0]);
            return or1 == or2 && or1 == or3;
        }

        public void GetBarycentricCoordinates(Point p_point, out float p_lambda0, out float p_lambda1, out float p_lambda2)
        {
            float x = p_point.x;
            float y = p_point.y;
            float x0 = this.Points[0].x;
            float y0 = this.Points[0].y;
            float x1 = this.Points[1].x;
            float y1 = this.Points[1].y;
            float x2 = this.Points[2].x;
            float y2 = this.Points[2].y;

            // The magnitude of denom is twice the triangle's area, and it is zero when the corners
            // are collinear. Example: corners (0,0), (1,0), (0,1) give denom 1, and the point
            // (0.25,0.25) gives lambda0 = -0.25 + 0.75 = 0.5, lambda1 = 0.25 and lambda2 = 0.25.
            float denom = (y1 - y2) * (x0 - x2) + (x2 - x1) * (y0 - y2);

            p_lambda0 = ((y1 - y2) * (x - x2) + (x2 - x1) * (y - y2)) / denom;
            p_lambda1 = ((y2 - y0) * (x - x2) + (x0 - x2) * (y - y2)) / denom;
            // The three weights sum to one, so the third follows from the other two.
            p_lambda2 = 1f - p_lambda0 - p_lambda1;
        }

        /// <summary>
        /// Appends the three weights in corner order without clearing the list, so they line up
        /// with corners appended in the same order.
        /// </summary>
        public void GetBarycentricCoordinates(Point p_point, List<float> p_result)
        {
            float bary0;
            float bary1;
            float bary2;

            this.GetBarycentricCoordinates(p_point, out bary0, out bary1, out bary2);
            p_result.Add(bary0);
            p_result.Add(bary1);
            p_result.Add(bary2);
        }

        /// <summary>
        /// Swapping a and c when the corners run clockwise makes the determinant below always see
        /// counter-clockwise corners, where a positive value means the point lies inside the
        /// circumcircle.
        /// </summary>
        public bool IsInsideCircumcircle(Point p_point)
        {
            Point a = this.Points[0];
            Point b = this.Points[1];
            Point c = this.Points[2];

            if (Point.GetOrientation(a, b, c) == Orientation.Clockwise)
            {
                a = this.Points[2];
                c = this.Points[0];
            }

            Point p = p_point;

            float px = a.x - p.x;
            float py = b.x - p.x;
            float pz = c.x - p.x;
            float qx = a.y - p.y;
            float qy = b.y - p.y;
            float qz = c.y - p.y;
            // This column uses |a|² - |p|² rather than |a - p|². The two differ by 2p·(a - p), a
            // combination of the first two columns, so the determinant is unchanged.
            float ux = a.x*a.x - p.x*p.x + (a.y*a.y - p.y*p.y);
            float uy = b.x*b.x - p.x*p.x + (b.y*b.y - p.y*p.y);
            float uz = c.x*c.x - p.x*p.x + (c.y*c.y - p.y*p.y);

            float det = px*qy*uz + qx*uy*pz + ux*py*qz - ux*qy*pz - px*uy*qz - qx*py*uz;

            // A point exactly on the circle gives zero and is not counted as inside, up to float
            // rounding.
            return det > 0;
        }
    }
}
