// Stand-in for the Math3d geometry helper: line intersection, projection and signed side/angle tests.
using UnityEngine;

public static class Math3d
{
	/// <summary>
	/// Intersection of the infinite lines point1 + s * vec1 and point2 + t * vec2. Returns false,
	/// with intersection zero, when the lines are parallel or do not lie in one plane.
	/// </summary>
	public static bool LineLineIntersection(out Vector3 intersection, Vector3 linePoint1, Vector3 lineVec1, Vector3 linePoint2, Vector3 lineVec2)
	{
		Vector3 between = linePoint2 - linePoint1;
		Vector3 normal = Vector3.Cross(lineVec1, lineVec2);
		float normalSqr = normal.sqrMagnitude;
		bool parallel = normalSqr <= 1e-8f * lineVec1.sqrMagnitude * lineVec2.sqrMagnitude;
		// Out of plane when the offset between the lines has a part along their common normal.
		float offPlane = Vector3.Dot(between, normal);
		if (parallel || offPlane * offPlane > 1e-8f * between.sqrMagnitude * normalSqr)
		{
			intersection = Vector3.zero;
			return false;
		}

		// s * vec1 - t * vec2 = between; crossing both sides with vec2 leaves s * normal = between x vec2.
		float s = Vector3.Dot(Vector3.Cross(between, lineVec2), normal) / normalSqr;
		intersection = linePoint1 + lineVec1 * s;
		return true;
	}

	/// <summary>
	/// The point of the line through linePoint along lineVec that is closest to point; lineVec need
	/// not be normalized. A zero lineVec gives linePoint.
	/// </summary>
	public static Vector3 ProjectPointOnLine(Vector3 linePoint, Vector3 lineVec, Vector3 point)
	{
		float lengthSqr = lineVec.sqrMagnitude;
		if (lengthSqr == 0f)
		{
			return linePoint;
		}
		return linePoint + lineVec * (Vector3.Dot(point - linePoint, lineVec) / lengthSqr);
	}

	/// <summary>
	/// How far vectorB reaches to the right of vectorA, turning about normal: positive on the right,
	/// negative on the left (Unity's left-handed axes: right of forward about up is +x).
	/// </summary>
	public static float SignedDotProduct(Vector3 vectorA, Vector3 vectorB, Vector3 normal)
	{
		Vector3 right = Vector3.Cross(normal, vectorA);
		return Vector3.Dot(right, vectorB);
	}

	/// <summary>
	/// Angle in degrees from referenceVector to otherVector, positive when otherVector lies to the
	/// right of it about normal (forward to right about up is +90), negative to the left.
	/// </summary>
	public static float SignedVectorAngle(Vector3 referenceVector, Vector3 otherVector, Vector3 normal)
	{
		float angle = Vector3.Angle(referenceVector, otherVector);
		return Vector3.Dot(Vector3.Cross(referenceVector, otherVector), normal) < 0f ? -angle : angle;
	}
}
