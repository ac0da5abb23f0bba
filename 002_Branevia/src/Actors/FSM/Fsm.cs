using System;
using System.Collections.Generic;
using Branevia.Module;
using Branevia.Module.Signals;
using Branevia.Module.Business;
using Branevia.Actors.Business;
using Branevia.Engine.Events;
using UnityEngine;
using Branevia.Actors;

namespace Branevia.Actors.FSM
{

    /// <summary>
    /// The base abstract Fsm class. Inherits from IUpdatable as it has to be updated each frame by
    /// its owner to follow the GameLoop. It also inherits from IDestructable as it may be destroyed
    /// by its owner.
    /// An extra FixedUpdate is provided specifically for physics and other framerate-independent
    /// operations.
    /// </summary>
    /// <param name="T">The owner of this fsm. It must implement IActor.</param>
    /// <param name="E">The type of the different states of this Fsm. It must implement IConvertible.</param>
    public abstract class Fsm<T, E> : IUpdatable,
                                            IDestructable,
                                            IControllerModule
                                            where T : IActor
                                            where E : IConvertible
    {
        protected Dictionary<E, StateBase> m_states;
        protected StateBase m_currentState;
        protected StateBase m_previousState;
        protected StateBase m_nextState;

        protected bool m_pause;

        protected Fsm()
        {

        }

        /// <summary>
        /// Throws NullReferenceException until the first state change has applied the initial
        /// state, which happens on the first Update or ForceChangeState.
        /// </summary>
        public E CurrentStateType
        {
            get
            {
                return m_currentState.StateType;
            }
        }

        public StateBase CurrentState
        {
            get
            {
                return m_currentState;
            }
        }

        public StateBase this[E state]
        {
            get
            {
                // Throws KeyNotFoundException for a state type that was never registered.
                return m_states[state];
            }
        }

        public ModuleDestroyedSignal OnDestroySignal { get; protected set; }
        IActor IControllerModule.Owner {
            get {
                return Owner;
            }
        }
        public T Owner { get; protected set; }

        /// <summary>
        /// Owner is set before CreateStates because InitStates hands it to every state. The cast
        /// throws if p_owner is not a T.
        /// </summary>
        public void Init(IActor p_owner)
        {
            Owner = (T)p_owner;
            m_pause = false;

            m_states = new Dictionary<E, StateBase>();
            OnDestroySignal = new ModuleDestroyedSignal();

            CreateStates();
        }

        /// <summary>
        /// For a duplicate StateType the first state wins; later ones are skipped and never
        /// initialised. p_initialState must be registered, or the lookup throws. It is only queued
        /// here and is entered on the next state change.
        /// </summary>
        protected void InitStates(StateBase[] p_states, E p_initialState)
        {

            foreach (StateBase state in p_states)
            {
                E stateType = state.StateType;
                if (m_states.ContainsKey(stateType))
                {
                    Debug.LogWarning("[FSM] Trying to add state with duplicate StateType (" + stateType + ")");
                    continue;
                }

                state.Init(Owner, this);
                m_states.Add(stateType, state);
            }

            m_nextState = m_states[p_initialState];
            m_previousState = null;
            m_currentState = null;
        }

        public abstract void CreateStates();

        /// <summary>
        /// Pending state changes are applied even while paused; only the state's Update is skipped.
        /// </summary>
        public virtual void Update()
        {
            //Might change state upon entering
            CheckStateChange();

            if (m_currentState != null && !m_pause)
            {
                //Process rest
                m_currentState.Update();
            }
        }

        /// <summary>
        /// Pending transitions are not applied here, so a requested state takes over only at the
        /// next Update.
        /// </summary>
        public virtual void FixedUpdate()
        {

            if (m_currentState != null && !m_pause)
            {
                m_currentState.FixedUpdate();
            }
        }

        public virtual void Destroy()
        {

        }

        /// <summary>
        /// Deferred until the next Update. A later call before then replaces the request. An
        /// unknown type is ignored and leaves any earlier request pending.
        /// </summary>
        public void SetNextState(E p_stateType)
        {
            if(!m_states.ContainsKey(p_stateType))
            {
                Debug.LogWarning("[FSM] Trying to change to unmanaged StateType (" + p_stateType + ")");
                return;
            }

            m_nextState = m_states[p_stateType];
        }

        /// <summary>
        /// Exits the current state and enters the new one within this call, even while paused.
        /// </summary>
        public void ForceChangeState(E p_stateType)
        {
            if (!m_states.ContainsKey(p_stateType))
            {
                Debug.LogWarning("[FSM] Trying to force change to unmanaged StateType (" + p_stateType + ")");
                return;
            }

            m_nextState = m_states[p_stateType];
            CheckStateChange();
        }

        public void Pause() { m_pause = true; }
        public void Resume() { m_pause = false; }

        /// <summary>
        /// The old state exits before the new one enters. The request is cleared before
        /// OnEnterState, so a SetNextState made inside OnEnterState is applied on the next Update.
        /// Requesting the current state again runs its exit and enter.
        /// </summary>
        protected void CheckStateChange()
        {
            if (m_nextState == null)
            {
                return;
            }

            m_previousState = m_currentState;

            if (m_currentState != null)
            {
                m_currentState.OnExitState();
            }

            m_currentState = m_nextState;
            m_nextState = null;

            m_currentState.OnEnterState();
        }      


        /// <summary>
        /// The base abstract Fsm State class. (Duh!)
        /// Every state within a Fsm must inherits from this base class. Using the State Pattern,
        /// this State class provides every obvious needs, such as enter and exit functions used
        /// as an access point for the actual machine.
        /// </summary>
        public abstract class StateBase
        {
            /// <summary>
            /// The owner of this State.
            /// It may be null and may thus throw exceptions if naively referenced.
            /// It's the programmer's job to verify validity.
            /// </summary>
            protected T m_owner;
            protected Fsm<T,E> m_fsm;

            /// <summary>
            /// Used as the dictionary key, so it must be unique within one fsm.
            /// </summary>
            public abstract E StateType { get; }    

            protected StateBase()
            {

            }

            /// <summary>
            /// Base Init method.
            /// Initialize this state. Include here anything required before a Fsm.Update call.
            /// May be expanded in derived classes.
            /// </summary>
            /// <param name="owner">This State's owner.</param>
            public virtual void Init(T owner, Fsm<T, E> fsm)
            {
                m_owner = owner;
                m_fsm = fsm;
            }

            /// <summary>
            /// Base OnEnterState method. May be expanded in derived classes.
            /// </summary>
            public virtual void OnEnterState()
            {

            }

            /// <summary>
            /// Update method. Acts as firewall between State method calls and State code. Makes sure
            /// anything included is always executed within a State.
            /// </summary>
            public virtual void Update()
            {

            }

            public virtual void FixedUpdate()
            {

            }

            /// <summary>
            /// Base OnExitState method. May be expanded in derived classes
            /// </summary>
            public virtual void OnExitState()
            {

            }
        }


    }
}
