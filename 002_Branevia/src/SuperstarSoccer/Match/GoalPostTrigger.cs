/*
 * Tracks whether the ball is inside this post's trigger. A wall-hit signal that arrives while it
 * is turns into a goal-post hit for PostSide.
 */
namespace Branevia.SuperstarSoccer.Match {
	using Branevia.SuperstarSoccer.Signals;


	using UnityEngine;

	public class GoalPostTrigger : MonoBehaviour {
		public FieldSide PostSide;

		private bool m_hittingPost;

		private void OnTriggerEnter(Collider p_collider) {
			if ( p_collider.gameObject.CompareTag("Ball") ) {
				m_hittingPost = true;
			}
		}

		private void OnTriggerExit(Collider p_collider) {
			if ( p_collider.gameObject.CompareTag("Ball") ) {
				m_hittingPost = false;
			}
		}

		private void OnEnable() {
			// The listener is added only while the post is enabled, so a disabled post reports no
			// hits.
			Environment.OnBallHitWall.AddListener(OnWallHit);
		}

		private void OnDisable() {
			Environment.OnBallHitWall.RemoveListener(OnWallHit);
		}

		/// <summary>
		/// A wall hit counts as a post hit only while the ball is still inside the trigger.
		/// </summary>
		private void OnWallHit(float p_ignore) {
			if ( m_hittingPost ) {
				Environment.OnBallHitGoalPost.Dispatch(PostSide);
			}
		}
	}
}
