/*
 * Describes an axis-aligned rectangle on the ground plane spanned by two corner transforms, with x
 * as width and z as height. It converts points between world and 0-to-1 relative coordinates,
 * tests and clamps points against the bounds, and provides line-based helpers. ClampOutside pushes
 * a point that has entered the area back to the side it came from. Corners are read live on every
 * call, so moving the transforms moves the area; the math assumes BottomLeft is below and left of
 * TopRight.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Field
{
    [ExecuteInEditMode]
    public class FieldArea : MonoBehaviour
    {
        public Transform BottomLeft;
        public Transform TopRight;

        public Transform AvoidanceOrigin;

        #region Public interface

        public Vector3 Center { get {
            return 0.5f * (BottomLeft.position + TopRight.position);
        } }

        public float Width { get {
            return TopRight.position.x - BottomLeft.position.x;
        } }

        public float Height { get {
            return TopRight.position.z - BottomLeft.position.z;
        } }

        /// <summary>
        /// These are side lengths, not half-extents: a 10 by 4 area gives MinRadius 4 and MaxRadius
        /// 10.
        /// </summary>
        public float MinRadius { get {
            return Mathf.Min(Width, Height);
        } }

        public float MaxRadius { get {
            return Mathf.Max(Width, Height);
        } }

        public Vector3 RandomInside { get {
            return GetAbsolute(new Vector2(Random.value, Random.value));    
        } }

        /// <summary>
        /// The comparisons are strict, so a point exactly on an edge counts as outside, while Clamp
        /// places points on the edge.
        /// </summary>
        public bool IsInsideWidth(Vector3 p_point)
        {
            return p_point.x > BottomLeft.position.x && p_point.x < TopRight.position.x;
        }

        public bool IsInsideHeight(Vector3 p_point)
        {
            return p_point.z > BottomLeft.position.z && p_point.z < TopRight.position.z;
        }

        public bool IsInside(Vector3 p_point)
        {
            return IsInsideWidth(p_point) && IsInsideHeight(p_point);
        }

        public Vector3 Clamp(Vector3 p_point)
        {
            p_point.x = Mathf.Clamp(p_point.x, BottomLeft.position.x, TopRight.position.x);
            p_point.z = Mathf.Clamp(p_point.z, BottomLeft.position.z, TopRight.position.z);
            return p_point;
        }

        /// <summary>
        /// Takes the two corners nearest the outside point as an edge and intersects it, on the y 0
        /// plane, with the line through the outside and inside points.
        /// </summary>
        public Vector3 EdgeClamp(Vector3 p_outsidePoint, Vector3 p_insidePoint)
        {
            Vector3 tr = new Vector3(BottomLeft.position.x, 0, TopRight.position.z);
            Vector3 bl = new Vector3(TopRight.position.x, 0, BottomLeft.position.z);

            var remainingPoints = new List<Vector3>();
            remainingPoints.Add(tr);
            remainingPoints.Add(BottomLeft.position);
            remainingPoints.Add(bl);
            remainingPoints.Add(TopRight.position);

            Vector3 firstPoint = Vector3.zero;
            float smallestDist = float.PositiveInfinity;
            float dist = 0;

            foreach (var point in remainingPoints)
            {
                dist = Vector3.Distance(p_outsidePoint, point);
                if (firstPoint == Vector3.zero || dist < smallestDist)
                {
                    firstPoint = point;
                    smallestDist = dist;
                }
            }

            remainingPoints.Remove(firstPoint);

            Vector3 secondPoint = Vector3.zero;
            smallestDist = float.PositiveInfinity;

            foreach (var point in remainingPoints)
            {
                dist = Vector3.Distance(p_outsidePoint, point);
                if (secondPoint == Vector3.zero || dist < smallestDist)
                {
                    secondPoint = point;
                    smallestDist = dist;
                }
            }

            Vector3 intersection = Vector3.zero;
            p_outsidePoint.y = 0;
            p_insidePoint.y = 0;
            firstPoint.y = 0;
            secondPoint.y = 0;

            // If the lines don't meet, the method only logs and returns whatever intersection
            // holds.
            var intercepted = Math3d.LineLineIntersection(out intersection, p_outsidePoint, p_insidePoint - p_outsidePoint, firstPoint, secondPoint - firstPoint);
            if (!intercepted)
                Debug.Log("lines do not intersect");
            
            return intersection;
        }

        /// <summary>
        /// The direction is lengthened 100 times, then tested against the line from BottomLeft to
        /// TopRight, all flattened to y 0.
        /// </summary>
        public bool Intercepts2DRay(Vector3 p_position, Vector3 p_direction)
        {
            p_direction *= 100;
            
            Vector3 left = BottomLeft.position; Vector3 right = TopRight.position;

            left.y = 0; right.y = 0;
            p_position.y = 0; p_direction.y = 0;

            Vector3 intersection = Vector3.zero;
            return Math3d.LineLineIntersection(out intersection, p_position, p_direction, left, right - left);
        }

        public Vector2 GetRelative(Vector3 p_point)
        {
            Vector2 result;
            // InverseLerp clamps, so outside points map to 0 or 1; x 7.5 between 5 and 15 gives
            // 0.25.
            result.x = Mathf.InverseLerp(BottomLeft.position.x, TopRight.position.x, p_point.x);
            result.y = Mathf.InverseLerp(BottomLeft.position.z, TopRight.position.z, p_point.z);
            return result;
        }

        public Vector3 GetAbsolute(Vector2 p_relative)
        {
            return new Vector3(
                Mathf.Lerp(BottomLeft.position.x, TopRight.position.x, p_relative.x),
                0,
                Mathf.Lerp(BottomLeft.position.z, TopRight.position.z, p_relative.y)
            );
        }

        /// <summary>
        /// Returns the point unchanged if it is outside, or if the origin is also inside and
        /// avoidance isn't forced. Forced avoidance invents an origin MaxRadius beyond the point,
        /// along the line from the avoidance centre through the point. After that, each axis on
        /// which the origin lies outside snaps the point to the edge on the origin's side.
        /// </summary>
        public Vector3 ClampOutside(Vector3 p_point, Vector3 p_origin, bool p_forceAvoidance = false)
        {
            if (!IsInside(p_point))
            {
                return p_point;
            }

            if (IsInside(p_origin))
            {
                if (p_forceAvoidance)
                {
                    Vector3 center = AvoidanceOrigin != null ? AvoidanceOrigin.position : Center;
                    Vector3 direction = (p_point - center).normalized;

                    p_origin = p_point + MaxRadius * direction;
                }
                else
                {
                    return p_point;
                }
            }

            var movementDirection = p_point - p_origin;

            if (!IsInsideWidth(p_origin))
            {
                // Moving toward +x means entering from the low side. Example: area x 0..10, origin
                // x -2, point x 3 gives movement +5, so x becomes 0.
                float newX = movementDirection.x > 0 ? BottomLeft.position.x : TopRight.position.x;
                p_point.x = newX;
            }

            if (!IsInsideHeight(p_origin))
            {
                float newZ = movementDirection.z > 0 ? BottomLeft.position.z : TopRight.position.z;
                p_point.z = newZ;
            }

            return p_point;
        }

        #endregion
    }
}
