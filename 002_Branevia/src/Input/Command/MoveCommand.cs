/*
 * Input command that carries a horizontal and a vertical movement amount and applies them to the
 * actor's view movement when executed. The parameterless constructor and SetValues let one
 * instance be refilled.
 */
using Branevia.Actors;
using Branevia.Actors.Business;

namespace Branevia.Input.Command
{
    /// <summary>
    /// Concrete command for Character Locomotion.
    /// </summary>
    public class MoveCommand : IInputCommand
    {
        private float m_horizontal;
        private float m_vertical;

        public MoveCommand() {}
        public MoveCommand(float p_horizontal, float p_vertical)
        {
            SetValues(p_horizontal, p_vertical);
        }

        public bool IsZero
        {
            get
            {
                // Exact float comparison: only both axes at exactly zero count, so any tiny
                // nonzero value does not.
                return (m_horizontal == 0.0f && m_vertical == 0.0f);
            }
        }

        public void SetValues(float p_horizontal, float p_vertical)
        {
            m_horizontal = p_horizontal;
            m_vertical = p_vertical;
        }


        public void Execute(IActor p_actor)
        {
            p_actor.View.Movement.Move(m_horizontal, m_vertical);
        }
    }
}
