/*
 * Draws a predicted ball flight line while the Ball singleton reports a non-zero shoot position
 * and shoot vector. On each physics step it steps gravity and the rigidbody's drag forward until
 * the path reaches y <= 0 or fills 300 points. If InverseSightLine is set, it also draws a second
 * line that steps backward from that landing point. The main line's alpha fades toward zero every
 * frame.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay {
	[RequireComponent(typeof(LineRenderer))]
	public class BallTrajectory : MonoBehaviour {
		public LineRenderer SightLine;
		public LineRenderer InverseSightLine;

		private Rigidbody m_rigidBody;
		private Color m_color;
		private bool m_enabled;
		private Vector3 m_hitPosition;
		private Vector3 m_hitVelocity;

		private void Awake() {
			SightLine			= GetComponent<LineRenderer>();
			SightLine.SetWidth(0.1f, 0.1f);
			m_rigidBody			= GetComponent<Rigidbody>();
			m_color				= Color.white;
		}

		private void Update() {
			// The alpha moves 5*deltaTime of the way toward zero each frame, which is an
			// exponential fade.
			m_color.a			= Mathf.Lerp(m_color.a, 0.0f, Time.deltaTime * 5.0f);
			SightLine.SetColors(m_color, m_color);
		}

		private void FixedUpdate() {
			if (Ball.Instance.ShootPosition != Vector3.zero && Ball.Instance.ShootVector != Vector3.zero) {
				if (!m_enabled) {
					m_enabled	= true;
					// Alpha is restored only when the line switches from disabled to enabled, so a
					// continuing shot keeps fading.
					m_color.a	= 255;
				}
				simulatePath();
				if (InverseSightLine) {
					simulateInversePath();
				}
			}
			else if (m_enabled) {
				m_enabled		= false;
			}
		}

		private void simulatePath() {
			Vector3[] vertices	= new Vector3[300];
			float timeThreshold	= Time.fixedDeltaTime;
			vertices[0]			= Ball.Instance.ShootPosition;
			int numVertices		= 0;
			Vector3 velocity	= Ball.Instance.ShootVector;
			for (int i = 1; i < vertices.Length; i++) {
				// Each step adds gravity, then scales by (1 - drag*dt), then moves the point by
				// the new velocity.
				velocity		+= Physics.gravity * timeThreshold;
				velocity		*= 1 - m_rigidBody.drag * timeThreshold;
				vertices[i]		= vertices[i - 1] + velocity * timeThreshold;
				// Stops at the first point at or below ground, or at the last slot; that point is
				// stored as the hit for the inverse path but not drawn.
				if (vertices[i].y <= 0 || i == vertices.Length - 1) {
					numVertices	= i;
					m_hitPosition = vertices[i];
					m_hitVelocity = velocity;
					break;
				}
			}

			SightLine.SetVertexCount(numVertices);
			for (int i = 0; i < numVertices; i++) {
				SightLine.SetPosition(i, vertices[i]);
			}
		}

		/// <summary>
		/// Always fills all 200 points with no ground stop, running the forward step in reverse
		/// order.
		/// </summary>
		private void simulateInversePath() {
			Vector3[] vertices	= new Vector3[200];
			float timeThreshold	= Time.fixedDeltaTime;
			vertices[0]			= m_hitPosition;
			int numVertices		= vertices.Length;
			Vector3 velocity	= m_hitVelocity;
			for (int i = 1; i < vertices.Length; i++) {
				vertices[i]		= vertices[i - 1] - velocity * timeThreshold;
				velocity		*= 1 + m_rigidBody.drag * timeThreshold;
				velocity		-= Physics.gravity * timeThreshold;
			}

			InverseSightLine.SetVertexCount(numVertices);
			for (int i = 0; i < numVertices; i++) {
				InverseSightLine.SetPosition(i, vertices[i]);
			}
		}
	}
}
