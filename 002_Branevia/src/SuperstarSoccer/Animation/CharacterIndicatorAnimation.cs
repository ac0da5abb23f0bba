/*
 * Every frame, sets two Animator bools on the indicator from the actor held by the parent
 * ActiveCharacterIndicator. StarBall is true when that actor owns the ball while FieryBallSystem's
 * star ball is active. SpecialMove is true while the actor is in the special move intro or has a
 * special move running.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Characters;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Gameplay.FieryBall;

namespace Branevia.SuperstarSoccer.Animation
{
	public class CharacterIndicatorAnimation : MonoBehaviour
	{
		public string StarBallActiveParameter = "StarBall";
		public string SpecialMoveActiveParameter = "SpecialMove";
		
		#region Variables
		private ActiveCharacterIndicator m_indicator;
		
		private int m_starBallHash;
		private int m_specialMoveHash;
		private Animator m_animator;
		#endregion
		
		#region Methods
		private void Awake()
		{
			// Looked up once; a null indicator is tolerated in Update.
			m_indicator = this.GetComponentInParent<ActiveCharacterIndicator>();
			m_animator = this.GetComponent<Animator>();
			
			m_starBallHash = Animator.StringToHash(StarBallActiveParameter);
			m_specialMoveHash = Animator.StringToHash(SpecialMoveActiveParameter);
		}
		
		private void Update()
		{
            // Both flags default to false, so a missing indicator or actor clears the parameters
            // instead of leaving old values in place.
            bool starBallActive = false;
            bool specialMoveActive = false;
            
			if (m_indicator != null)
			{	
				CharacterActor actor = m_indicator.Actor;
				if (actor != null)
				{
					starBallActive = (Ball.Instance.Owner == actor.BallOwner && FieryBallSystem.StarBallActive);
					specialMoveActive = (actor.CurrentAction == CharacterAction.SpecialMoveIntro || actor.IsSpecialMoveActive);
				}
			}
			
			m_animator.SetBool(m_starBallHash, starBallActive);
			m_animator.SetBool(m_specialMoveHash, specialMoveActive);
		}
        #endregion
	}
}
