using System.Collections.Generic;
using System.Linq;
using System;
using Branevia.Actors.Business;
using Branevia.Input.Command;

namespace Branevia.Actors.FSM
{
    /// <summary>
    /// Fsm whose owner holds a queue of input commands. On each Update the current state
    /// processes the commands it supports, after which the owner's command queue is cleared.
    /// </summary>
    /// <param name="T">The owner of this fsm. It must derive from ControllableActor.</param>
    /// <param name="E">The type of the different states of this Fsm. It must implement IConvertible.</param>
    public abstract class ControllableFsm<T, E> : Fsm<T, E> where T : ControllableActor
                                                            where E : IConvertible
    {
        protected ControllableFsm()
        {

        }

        public ControllableStateBase CurrentControllableState
        {
            get
            {
                return m_currentState as ControllableStateBase;
            }
        }

        /// <summary>
        /// The state change runs first, so a state entered this frame is the one that processes
        /// this frame's commands. While paused or before any state exists, the queue is not
        /// cleared, so commands queued then are kept until the next active frame.
        /// </summary>
        public override void Update()
        {
            //Might change state upon entering
            CheckStateChange();

            if(m_currentState != null && !m_pause)
            {
                //Process rest
                CurrentControllableState.ProcessCommands();
                m_currentState.Update();

                // Cleared after the state's Update, so commands the current state does not support
                // are dropped, not carried over to a later state.
                Owner.CommandQueue.Clear();
            }
        }

        public abstract class ControllableStateBase : StateBase
        {

            /// <summary>
            /// List of every command handled by this state.
            /// </summary>
            protected List<Type> m_supportedCommands;

            /// <summary>
            /// Defines every command that will be handled by this state. Called once when this state is created.
            /// </summary>
            protected abstract void InitSupportedCommands();

            protected ControllableStateBase()
            {

            }

            /// <summary>
            /// Extended initialization to create collection of commands that will be handled by this state.
            /// </summary>
            public override void Init(T p_owner, Fsm<T,E> p_fsm)
            {
                base.Init(p_owner, p_fsm);
                // The list must exist before InitSupportedCommands runs so the override can add to
                // it. Each Init starts a fresh list.
                m_supportedCommands = new List<Type>();
                InitSupportedCommands();
            }

            public virtual void ProcessCommands()
            {
                Queue<IInputCommand> commandQueue = m_owner.CommandQueue;

                // The count is read once, so commands enqueued by an Execute are not dequeued in
                // this pass. When called from Update they are then discarded by the Clear.
                int commandsNum = commandQueue.Count;
                for (int i = 0; i < commandsNum; ++i)
                {
                    IInputCommand currentCommand = commandQueue.Dequeue();
                    // Matching is on the exact runtime type, so a subclass of a supported command
                    // is not handled. OnExecuteCommand is asked only about supported commands, and
                    // rejected ones are still dequeued and lost.
                    if (m_supportedCommands.Contains(currentCommand.GetType()) && OnExecuteCommand(currentCommand))
                    {
                        currentCommand.Execute(m_owner); //process only supported and valid commands
                    }                    
                }
            }

            protected virtual bool OnExecuteCommand(IInputCommand p_command)
            {
                return true;
            }
        }

    }

}
