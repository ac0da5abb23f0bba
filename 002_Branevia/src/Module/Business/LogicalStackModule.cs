/*
 * Keeps a stack of logical inputs for an actor, and on each Update only the input on top runs.
 * Pushing an input hands it the owner as its controlled entity. Popping never removes the bottom
 * entry, so once any input has been pushed, one always stays active.
 */
using UnityEngine;
using System.Collections.Generic;
using Branevia.Input.Logical;
using Branevia.Engine.Events;
using Branevia.Actors.Business;

namespace Branevia.Module.Business
{
    /// <summary>
    /// A module that allows use of logical inputs.
    /// </summary>
    public class LogicalStackModule : BaseModule<IActor>, IDestructable, IUpdatable, IControllerModule
    {
        #region Members
        private Stack<ILogicalInput> m_logicalStack;
        #endregion

        #region Getters/Setters
        IActor IControllerModule.Owner
        {
            get { return base.Owner; }
        }
        #endregion

        #region Constructors
        #endregion

        #region Implementation
        public LogicalStackModule()
        {
            this.m_logicalStack = new Stack<ILogicalInput>();
        }

        public override void Init(IActor p_owner)
        {
            base.Init(p_owner);

            // A non-controllable owner only causes a warning. PushLogicalInput still works
            // afterwards and sets ControlledEntity to null.
            IControllable ctr = this.Owner as IControllable;
            if (ctr == null)
            {
                Debug.LogWarning("Owner of logical stack is not controllable, logical inputs won't work. Owner: " + this.Owner);
                return;
            }
        }

        public void Update()
        {
            // Inputs under the top one get no updates until everything above them has been popped.
            if (this.m_logicalStack.Count > 0)
            {
                this.m_logicalStack.Peek().UpdateInput();
            }
        }

        public void PushLogicalInput(ILogicalInput p_input)
        {
            IControllable ctr = this.Owner as IControllable;
            p_input.ControlledEntity = ctr;
            this.m_logicalStack.Push(p_input);
        }

        public void PopLogicalInput()
        {
            // With one entry or none, nothing is popped.
            if (this.m_logicalStack.Count > 1)
            {
                this.m_logicalStack.Pop();
            }
        }
        #endregion
    }
}
