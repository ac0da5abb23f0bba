/*
 * Sets an Animator bool every frame to whether the owning character's current action is the
 * special-move intro. The parameter hash is computed once in Awake, so later changes to the name
 * have no effect.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Input;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Animation
{
    public class SpecialMoveIntroAnimation : ActorComponent<CharacterActor>
    {
        public string SpecialMoveIntroParameter = "SpecialMoveIntro";

        private int m_specialMoveIntroHash;
        private Animator m_animator;

        private void Awake()
        {
            m_animator = GetComponent<Animator>();
            m_specialMoveIntroHash = Animator.StringToHash(SpecialMoveIntroParameter);
        }

        private void Update()
        {
            m_animator.SetBool(m_specialMoveIntroHash, Actor.CurrentAction == CharacterAction.SpecialMoveIntro);
        }
    }
}
