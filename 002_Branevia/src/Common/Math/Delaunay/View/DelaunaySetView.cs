/*
 * Editor-visible component that feeds transforms into a Triangulation and maps interpolation
 * results back to those transforms. Recalculate gathers either the direct children or the Points
 * list and projects each position onto this object's local XZ plane, where local x becomes point x
 * and local z becomes point y. It then tags each point with its index in m_referenceObjects and
 * runs Calculate. GetInterpolationValues uses that id to turn weighted points back into
 * transforms. Update recalculates each frame in edit mode while AutoRecalculate is on, or once
 * when RecalculateNow is ticked, and OnDrawGizmos draws the result.
 */
using System.Collections.Generic;
using UnityEngine;
using Branevia.Common.Math.Delaunay;

namespace Branevia.Common.Math.Delaunay.View
{
    [ExecuteInEditMode]
    public class DelaunaySetView : MonoBehaviour
    {
        [Header("Calculation parameters")]
        public bool PointsAreChildren = true;
        public List<Transform> Points = new List<Transform>();
        public bool AutoRecalculate;
        public bool RecalculateNow;

        [Header("Debug View")]
        public bool ShowResult;
        public bool ShowSupertriangle;
        public Transform DebugInterpolationReference;

        [SerializeField]
        private Triangulation m_triangulation = new Triangulation();
        [SerializeField]
        private List<Transform> m_referenceObjects = new List<Transform>();
        /// <summary>
        /// Scratch list of triangulation points reused by GetInterpolationValues before they are
        /// mapped to transforms.
        /// </summary>
        private List<Point> m_tempResult = new List<Point>();

        private List<Transform> p_debugResultPoints = new List<Transform>();
        private List<float> p_debugResultWeights = new List<float>();

        private void AddPoint(Transform p_transform)
        {
            Point newPoint = this.TransformToPoint(p_transform);
            // The id is read before the transform is added, so it equals that transform's index in
            // m_referenceObjects.
            newPoint.id = this.m_referenceObjects.Count;
            this.m_triangulation.AddPoint(newPoint);
            this.m_referenceObjects.Add(p_transform);
        }

        public void Recalculate()
        {
            this.m_triangulation.Reset();
            // Both lists are cleared together so ids start from zero again and stay aligned with
            // m_referenceObjects.
            this.m_referenceObjects.Clear();

            if (this.PointsAreChildren)
            {
                foreach (Transform pt in transform)
                {
                    this.AddPoint(pt);
                }
            }
            else
            {
                // Null entries are removed before the loop because each entry's position is read.
                this.Points.RemoveAll(pt => pt == null);
                foreach (Transform pt in this.Points)
                {
                    this.AddPoint(pt);
                }
            }            

            this.m_triangulation.Calculate();
        }

        /// <summary>
        /// Returns false when the triangulation has nothing to offer. Otherwise it appends one
        /// transform per weight, in the same order as p_resultWeights, using ids from the last
        /// Recalculate.
        /// </summary>
        public bool GetInterpolationValues(Vector3 p_position, List<Transform> p_resultPoints, List<float> p_resultWeights)
        {
            this.m_tempResult.Clear();
            bool found = this.m_triangulation.GetInterpolationValues(this.Vector3ToPoint(p_position), m_tempResult, p_resultWeights);
            if (!found)
            {
                return false;
            }
            for (int i = 0; i < this.m_tempResult.Count; i++)
            {
                p_resultPoints.Add(m_referenceObjects[m_tempResult[i].id]);
            }
            return true;
        }

        /// <summary>
        /// Inverse of Vector3ToPoint with local y set to 0, so drawn triangles lie on this object's
        /// local plane.
        /// </summary>
        private Vector3 PointToVector3(Point p_point)
        {
            return this.transform.TransformPoint(new Vector3(p_point.x, 0, p_point.y));
        }

        private Point Vector3ToPoint(Vector3 p_vector3)
        {
            // Local y is discarded, so transforms that differ only in height map to the same 2D
            // point.
            Vector3 localPos = this.transform.InverseTransformPoint(p_vector3);
            return new Point(localPos.x, localPos.z);
        }

        private Point TransformToPoint(Transform p_transform)
        {
            Point newPoint = this.Vector3ToPoint(p_transform.position);
            return newPoint;
        }

        private void DrawTriangle(Triangle p_triangle, Color p_color)
        {
            Vector3 p0 = this.PointToVector3(p_triangle.Points[0]);
            Vector3 p1 = this.PointToVector3(p_triangle.Points[1]);
            Vector3 p2 = this.PointToVector3(p_triangle.Points[2]);
            Gizmos.color = p_color;
            Gizmos.DrawLine(p0,p1);
            Gizmos.DrawLine(p1,p2);
            Gizmos.DrawLine(p2,p0);
        }

        private void OnDrawGizmos()
        {
            if (this.m_triangulation != null && this.m_triangulation.Result != null && this.ShowResult)
            {
                if (this.ShowSupertriangle && this.m_triangulation.SuperTriangle != null)
                {
                    foreach (Triangle tri in this.m_triangulation.SuperTriangle)
                    {
                        this.DrawTriangle(tri, Color.cyan);
                    }
                }

                foreach (Triangle tri in this.m_triangulation.Result)
                {
                    this.DrawTriangle(tri, Color.yellow);
                }

                if (DebugInterpolationReference != null)
                {
                    p_debugResultPoints.Clear();
                    p_debugResultWeights.Clear();

                    // Each line runs from the reference to a contributing transform. Its colour
                    // moves from translucent green toward red as that transform's weight rises
                    // toward 1.
                    if (GetInterpolationValues(DebugInterpolationReference.position, p_debugResultPoints, p_debugResultWeights))
                    {
                        for (int i = 0; i < p_debugResultPoints.Count; i++)
                        {
                            Color pointColor = new Color(0.1f, 0.8f, 0.1f, 0.7f);
                            Color refColor = new Color(0.8f, 0.1f, 0.1f, 1f);
                            Gizmos.color = Color.Lerp(pointColor, refColor, p_debugResultWeights[i]);
                            Gizmos.DrawLine(DebugInterpolationReference.position, p_debugResultPoints[i].position);
                        }
                    }
                }

                
            }
        }

        private void Update()
        {
            // AutoRecalculate acts only outside play mode. RecalculateNow works in both and is
            // cleared before recalculating, so it fires once.
            if (!Application.isPlaying && this.AutoRecalculate)
            {
                this.Recalculate();
            }

            if (this.RecalculateNow)
            {
                this.RecalculateNow = false;
                this.Recalculate();
            }
        }
    }
}
