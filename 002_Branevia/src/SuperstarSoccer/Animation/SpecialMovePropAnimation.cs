/*
 * Copies the owning character's special-move-active flag into an Animator bool every frame. The
 * name is hashed in Awake, and no write happens while no actor is assigned.
 */
using Branevia.SuperstarSoccer.Actor;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Animation
{
    public class SpecialMovePropAnimation : ActorComponent<CharacterActor>
    {
        public string SpecialMoveActiveParameter = "SpecialMove";

        private int m_specialMoveHash;
        private Animator m_animator;

        private void Awake()
        {
            m_animator = GetComponent<Animator>();
            m_specialMoveHash = Animator.StringToHash(SpecialMoveActiveParameter);
        }

        private void Update()
        {
            if (Actor != null)
            {
                m_animator.SetBool(m_specialMoveHash, Actor.IsSpecialMoveActive);
            }
        }
    }
}
