/*
 * Builds a 2D Delaunay triangulation incrementally in the Bowyer–Watson manner. AddPoint collects
 * points and tracks their bounding box. Calculate starts from one large super triangle; for each
 * point, it removes every triangle whose circumcircle holds the point and fans new triangles from
 * that point to the boundary of the hole. At the end, triangles sharing a corner with the super
 * triangle move to SuperTriangle, and Result keeps the rest. GetInterpolationValues turns a query
 * into weighted input points, using barycentric weights inside a triangle or the nearest edge
 * outside. Calculate must run after the last AddPoint.
 */
using System.Collections.Generic;
using UnityEngine;
using Branevia.Common.Math.Delaunay;

namespace Branevia.Common.Math.Delaunay
{
    [System.Serializable]
    public class Triangulation
    {
        /// <summary>
        /// Bounding box of the added points. m_boundsAreValid stays false until the first AddPoint,
        /// so the first point sets all four values.
        /// </summary>
        private Point m_boundsMin;
        private Point m_boundsMax;
        private bool m_boundsAreValid;

        public List<Triangle> Result;
        public List<Triangle> SuperTriangle;

        [SerializeField]
        private List<Point> m_points = new List<Point>();
        /// <summary>
        /// Scratch list that GetInterpolationValues reuses for each triangle's edges.
        /// </summary>
        private List<Edge> m_tempEdges = new List<Edge>();

        public Triangulation()
        {}

        public void Reset()
        {
            this.m_points.Clear();
            this.Result = null;
            this.m_boundsAreValid = false;
        }

        public void AddPoint(Point p_point)
        {
            this.m_points.Add(p_point);

            // The !m_boundsAreValid term makes the first point after construction or Reset
            // overwrite stale bounds, whatever their values.
            if (p_point.x < this.m_boundsMin.x || !this.m_boundsAreValid)
            {
                this.m_boundsMin.x = p_point.x;
            }
            if (p_point.y < this.m_boundsMin.y || !this.m_boundsAreValid)
            {
                this.m_boundsMin.y = p_point.y;
            }
            if (p_point.x > this.m_boundsMax.x || !this.m_boundsAreValid)
            {
                this.m_boundsMax.x = p_point.x;
            }
            if (p_point.y > this.m_boundsMax.y || !this.m_boundsAreValid)
            {
                this.m_boundsMax.y = p_point.y;
            }

            this.m_boundsAreValid = true;
        }

        /// <summary>
        /// Linear scan that returns the first triangle in Result accepting the point. It returns
        /// null before Calculate or when no triangle holds the point.
        /// </summary>
        public Triangle GetTriangleContaining(Point p_point)
        {
            if (this.Result == null)
            {
                return null;
            }
            for (int i = 0; i < this.Result.Count; i++)
            {
                if (this.Result[i].IsInside(p_point))
                {
                    return this.Result[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Appends to both lists in step, so point i gets weight i; neither list is cleared.
        /// Returns false only when nothing is calculated, Result is empty or there are no points.
        /// </summary>
        public bool GetInterpolationValues(Point p_point, List<Point> p_resultPoints, List<float> p_resultWeights)
        {
            if (this.Result == null || this.Result.Count == 0 || this.m_points.Count == 0)
            {
                return false;
            }
            // A lone point takes the full weight.
            if (this.m_points.Count == 1)
            {
                p_resultPoints.Add(this.m_points[0]);
                p_resultWeights.Add(1f);
                return true;
            }

            // Find Triangle that contains the point.
            Triangle tri = GetTriangleContaining(p_point);
            if (tri != null)
            {
                p_resultPoints.Add(tri.Points[0]);
                p_resultPoints.Add(tri.Points[1]);
                p_resultPoints.Add(tri.Points[2]);
                tri.GetBarycentricCoordinates(p_point, p_resultWeights);
                return true;
            }

            // (if not in triangle) Find closest edge and interpolate between its points
            // Brute force all edges and pick closest one
            while (this.m_tempEdges.Count < 3)
            {
                this.m_tempEdges.Add(new Edge());
            }
            float closestDist = Mathf.Infinity;
            float edgeWeight = 0;
            Point edgeP0 = new Point();
            Point edgeP1 = new Point();
            for (int i = 0; i < this.Result.Count; i++)
            {
                this.Result[i].GetEdges(m_tempEdges);
                for (int j = 0; j < this.m_tempEdges.Count; j++)
                {
                    Point pA = this.m_tempEdges[j].Points[0];
                    Point pB = this.m_tempEdges[j].Points[1];
                    Point edgeDiff = pB - pA;
                    Point edgeDir = edgeDiff.Normalized;
                    Point dist = p_point - this.m_tempEdges[j].Points[0];
                    float proj = dist.Dot(edgeDir);
                    // Example: edge A(0,0) to B(4,0) with query (1,3) gives edgeDir (1,0), proj 1,
                    // onTri (1,0) and error 3. That yields edgeWeight 0.25, so A gets 0.75 and B
                    // gets 0.25.
                    Point onTri = edgeDir * Mathf.Clamp(proj, 0, edgeDiff.Magnitude);
                    float error = (dist-onTri).Magnitude;
                    if (error < closestDist)
                    {
                        closestDist = error;
                        edgeP0 = pA;
                        edgeP1 = pB;
                        edgeWeight = onTri.Magnitude / edgeDiff.Magnitude;
                    }
                }
            }

            float w0 = 1 - edgeWeight;
            float w1 = edgeWeight;
            // Weights at or below 0.0001 are dropped, so a query whose projection lands on an
            // endpoint returns just that point.
            if (w0 > 0.0001f)
            {
                p_resultPoints.Add(edgeP0);
                p_resultWeights.Add(w0);
            }
            if (w1 > 0.0001f)
            {
                p_resultPoints.Add(edgeP1);
                p_resultWeights.Add(w1);
            }
            return true;
        }

        /// <summary>
        /// Replaces Result on every call. One or two points produce a single triangle with repeated
        /// corners, so Result still has an entry.
        /// </summary>
        public void Calculate()
        {
            this.Result = new List<Triangle>();

            if (this.m_points.Count == 0)
            {
                return;
            }
            else if (this.m_points.Count == 1)
            {
                this.Result.Add(new Triangle(this.m_points[0], this.m_points[0], this.m_points[0]));
            }
            else if (this.m_points.Count == 2)
            {
                this.Result.Add(new Triangle(this.m_points[0], this.m_points[1], this.m_points[1]));
            }
            else
            {
                // Create a super triangle with known orientation
                float w = m_boundsMax.x - m_boundsMin.x;
                float h = m_boundsMax.y - m_boundsMin.y;
                Point p0 = new Point(m_boundsMin.x - 2*w, m_boundsMin.y - 1*h);
                Point p1 = new Point(m_boundsMax.x + 2*w, m_boundsMin.y - 1*h);
                Point p2 = new Point(0.5f*(p0.x+p1.x), m_boundsMax.y + 2.5f*h);
                Triangle initialTriangle = new Triangle(p0, p1, p2);
                Result.Add(initialTriangle);

                List<Triangle> badTriangles = new List<Triangle>();
                List<Edge> badTriangleEdges = new List<Edge>();
                List<Edge> cleanBadEdges = new List<Edge>();
                // After each point, Result is the Delaunay triangulation of the points inserted so
                // far plus the super corners.
                foreach (Point pt in m_points)
                {
                    // find bad triangles
                    badTriangles.Clear();
                    foreach (Triangle tri in Result)
                    {
                        if (tri.IsInsideCircumcircle(pt))
                        {
                            badTriangles.Add(tri);
                        }
                    }

                    // find edges of bad triangles
                    cleanBadEdges.Clear();
                    foreach (Triangle t in badTriangles)
                    {
                        badTriangleEdges.Clear();
                        t.GetEdges(badTriangleEdges);
                        foreach (Edge e in badTriangleEdges)
                        {
                            // An edge is on the hole boundary only when no other bad triangle also
                            // contains it. Shared inner edges are dropped, so the new fan does not
                            // overlap itself.
                            bool edgeFound = false;
                            foreach (Triangle tri in badTriangles)
                            {
                                if (t == tri)
                                {
                                    continue;
                                }
                                if (tri.Contains(e))
                                {
                                    edgeFound = true;
                                    break;
                                }
                            }
                            if (!edgeFound)
                            {
                                cleanBadEdges.Add(e);
                            }
                        }
                    }

                    // remove bad triangles
                    Result.RemoveAll((Triangle tri) => badTriangles.Contains(tri));

                    // create new triangles
                    foreach (Edge e in cleanBadEdges)
                    {
                        // Each new triangle joins the inserted point to one boundary edge.
                        Triangle newTriangle = new Triangle(pt, e.Points[0], e.Points[1]);
                        Result.Add(newTriangle);
                    }
                }

                // Clean super triangle
                this.SuperTriangle = new List<Triangle>();
                foreach (Triangle tri in this.Result)
                {
                    // ContainsAny matches any corner shared with the initial triangle.
                    // SuperTriangle is kept so the view can draw it.
                    if (tri.ContainsAny(initialTriangle))
                    {
                        this.SuperTriangle.Add(tri);
                    }
                }

                this.Result.RemoveAll((Triangle tri) => this.SuperTriangle.Contains(tri));
            }
        }
    }
}
