/*
 * Places Target on a downward parabola through Start, Middle and End, at the fraction Factor of
 * the way from Start to End. It can also tilt Target along the curve and size WidthTarget by
 * Width. LateUpdate recentres Middle between Start and End and recomputes the coefficients. It
 * then moves Target every frame in edit mode, but in play mode only when Factor or Width changed.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Component
{
	[ExecuteInEditMode]
	public class FollowCurvePosition : MonoBehaviour {

		public Transform Start, Middle, End, Target;
		public bool Rotate;
		public bool SetWidth;
		public RectTransform WidthTarget;
		public float WidthOffset;

		[Header("Parameters")]
		[Range(0f,1f)]
		public float Factor;
		[Range(0f,1f)]
		public float Width;

		// Curve coefficients
		private float m_curveA,m_curveB,m_curveC;
		private float m_lastFactor=-1, m_lastWidth=-1;

		// UPDATES COEFFICIENTS
		void UpdateParameters()
		{
			if(Start==null||Middle==null||End==null) return;
			Vector3 mdlPos = Middle.localPosition;
			mdlPos.x = 0.5f*(Start.localPosition.x+End.localPosition.x);
			Middle.localPosition = mdlPos;
			float width = 0.5f * (End.localPosition.x - Start.localPosition.x);
			float height = Middle.localPosition.y - Start.localPosition.y;
			// Height above Start is a·x² + c, with x measured from Middle; a = -height/width²
			// makes it zero at both ends, so Start x -100, End 100 and height 50 give a = -0.005.
			m_curveA = -height / (width*width);
			m_curveB = 0;
			m_curveC = height;
		}
			
		void LateUpdate()
		{
			UpdateParameters();
			if(Target!=null) {
				if(!Application.isPlaying || (Factor!=m_lastFactor || Width!=m_lastWidth)) {
					m_lastFactor = Factor;
					m_lastWidth = Width;
					// The last values are stored before clamping, so an out-of-range Factor is
					// clamped and then recomputed once more on the next frame.
					Factor = Mathf.Clamp01(Factor);
					float targetOffset = Mathf.Lerp(Start.localPosition.x, End.localPosition.x, Factor) - Middle.localPosition.x;
					float targetHeight = m_curveA*targetOffset*targetOffset + m_curveB*targetOffset + m_curveC;
					Vector3 targetPosition = Middle.localPosition;
					targetPosition.x += targetOffset;
					targetPosition.y = Start.localPosition.y + targetHeight;
					Target.localPosition = targetPosition;
					if(Rotate) {
						// The slope is 2ax + b, and Atan turns it into a z angle; with a = -0.005
						// at x = 100 the slope is -1, giving -45°.
						float derivative = 2f*m_curveA*targetOffset + m_curveB;
						float angle = Mathf.Atan(derivative) * Mathf.Rad2Deg;
						Vector3 targetAngle = Target.eulerAngles;
						targetAngle.z = angle;
						Target.eulerAngles = targetAngle;
					}
					if(SetWidth && WidthTarget!=null) {
						WidthTarget.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Width*(WidthOffset + End.localPosition.x - Start.localPosition.x));
					}
				}
			}
		}
			
	}
}
