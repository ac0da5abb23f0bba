/*
 * Scores for ScorerTeam when the ball enters this goal, but only for a local team.
 */
namespace Branevia.SuperstarSoccer.Match {
	using Branevia.SuperstarSoccer.Gameplay;


	using UnityEngine;

	public class GoalTrigger : MonoBehaviour {
		public FieldSide ScorerTeam;

		private void OnTriggerEnter(Collider p_other) {
			if ( !MatchController.TeamIsLocal(ScorerTeam) ) {
				return;
			}

			if ( p_other.gameObject.CompareTag("Ball") ) {
				// A goal counts when the ball is loose or held by a ScorerTeam player. A ball
				// carried in by the other team scores nothing.
				if ( Ball.Instance.Owner == null || Ball.Instance.Owner.Team == ScorerTeam ) {
					MatchController.GoalScored(ScorerTeam);
				}
			}
		}
	}
}
