/*
 * Turns a held command-wheel button plus the right stick's direction into gameplay input signals,
 * and reports movement from the action set's Movement control. The constructor builds a
 * SoccerPlayerActions set with keyboard mapping (and double-stick mapping when a device is given),
 * creates an empty action list for each direction, and the chosen scheme variation fills them with
 * handlers. Each frame the wheel is held, ManageInput classifies the right stick and runs the hold
 * handlers for that direction plus those under Any. On the release frame it runs the release
 * handlers for the last classified direction plus Any. CleanUp releases the device and destroys
 * the action set.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Signals;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Input.Module
{
    public class DualStickInputModule : InputModule
    {
        /// <summary>
        /// None marks a stick near centre. Any never comes from EvaluateStickDirection; its lists
        /// run alongside whichever direction is current.
        /// </summary>
        private enum EStickDirection
        {
            None,
            Left,
            Right,
            Up,
            Down,
            Any
        }

        private SoccerPlayerActions m_actionSet;
        /// <summary>
        /// Keeps the direction from the last held frame, so the release frame uses the direction
        /// the stick had while the wheel was still down.
        /// </summary>
        private EStickDirection m_currentDirection;
        private Dictionary<EStickDirection, List<Action>> m_onPressActions = new Dictionary<EStickDirection, List<Action>>();
        private Dictionary<EStickDirection, List<Action>> m_onHoldActions = new Dictionary<EStickDirection, List<Action>>();
        private Dictionary<EStickDirection, List<Action>> m_onReleaseActions = new Dictionary<EStickDirection, List<Action>>();

        public DualStickInputModule(int p_playerID, InControl.InputDevice p_device, InputSchemeConfig p_config) : base(p_playerID, p_device)
        {
            // Add action sets
            m_actionSet = new SoccerPlayerActions();
            // The keyboard mapping is added whether or not a device is given.
            m_actionSet.AddKeyboardMapping();

            // Add device specific mappings
            if (p_device != null)
            {
                m_actionSet.AddDoubleStickMapping();
                m_actionSet.Device = p_device;
            }

            // The dictionaries must be filled before the variation setup, which indexes them by
            // direction.
            InitializeDictionaries();
            SetupInitialCommands(p_config.SchemeOption);
        }

        /// <summary>
        /// Every enum value gets a list in each dictionary, so lookups in ManageInput and the setup
        /// methods always find a key.
        /// </summary>
        private void InitializeDictionaries()
        {
            // init function map for easier usage
            foreach (EStickDirection direction in Enum.GetValues(typeof(EStickDirection)))
            {
                m_onPressActions.Add(direction, new List<Action>());
                m_onHoldActions.Add(direction, new List<Action>());
                m_onReleaseActions.Add(direction, new List<Action>());
            }
        }

        private void SetupInitialCommands(ESchemeVariation p_schemeVariation)
        {
            // A variation outside these three leaves every list empty, so the module then only
            // supplies movement.
            switch (p_schemeVariation)
            {
                case ESchemeVariation.Default:
                    SetupDefaultVariation();
                    break;
                case ESchemeVariation.VariationA:
                    SetupVariationA();
                    break;
                case ESchemeVariation.VariationB:
                    SetupVariationB();
                    break;
            }
        }

        private void SetupDefaultVariation()
        {
            //! Pass
            m_onHoldActions[EStickDirection.Down].Add(OnPassBegin);
            // Pass and shoot end handlers both sit under Any, so every release of the wheel
            // dispatches both end signals whatever direction was held.
            m_onReleaseActions[EStickDirection.Any].Add(OnPassEnd);

            //! Shoot
            m_onHoldActions[EStickDirection.Left].Add(OnShootBegin);
            m_onReleaseActions[EStickDirection.Any].Add(OnShootEnd);

            //! Special
            m_onHoldActions[EStickDirection.Up].Add(OnSpecialBegin);
            m_onReleaseActions[EStickDirection.Up].Add(OnSpecialEnd);

            //! Tackle & Dribble
            m_onReleaseActions[EStickDirection.Right].Add(OnDribble);
            // Dribble and tackle are dispatched together on the same release, dribble first.
            m_onReleaseActions[EStickDirection.Right].Add(OnTackle);

            //! Switch & Change strategy?
            m_onReleaseActions[EStickDirection.Down].Add(OnSwitch);
        }

        /// <summary>
        /// Same as the default except that shoot is on Right and dribble and tackle move to Left.
        /// </summary>
        private void SetupVariationA()
        {
            //! Pass
            m_onHoldActions[EStickDirection.Down].Add(OnPassBegin);
            m_onReleaseActions[EStickDirection.Any].Add(OnPassEnd);

            //! Shoot
            m_onHoldActions[EStickDirection.Right].Add(OnShootBegin);
            m_onReleaseActions[EStickDirection.Any].Add(OnShootEnd);

            //! Special
            m_onHoldActions[EStickDirection.Up].Add(OnSpecialBegin);
            m_onReleaseActions[EStickDirection.Up].Add(OnSpecialEnd);

            //! Tackle & Dribble
            m_onReleaseActions[EStickDirection.Left].Add(OnDribble);
            m_onReleaseActions[EStickDirection.Left].Add(OnTackle);

            //! Switch & Change strategy?
            m_onReleaseActions[EStickDirection.Down].Add(OnSwitch);
        }

        /// <summary>
        /// Pass and switch share Left, and shoot is on Down; special and dribble/tackle stay as in
        /// the default.
        /// </summary>
        private void SetupVariationB()
        {
            //! Pass
            m_onHoldActions[EStickDirection.Left].Add(OnPassBegin);
            m_onReleaseActions[EStickDirection.Any].Add(OnPassEnd);

            //! Shoot
            m_onHoldActions[EStickDirection.Down].Add(OnShootBegin);
            m_onReleaseActions[EStickDirection.Any].Add(OnShootEnd);

            //! Special
            m_onHoldActions[EStickDirection.Up].Add(OnSpecialBegin);
            m_onReleaseActions[EStickDirection.Up].Add(OnSpecialEnd);

            //! Tackle & Dribble
            m_onReleaseActions[EStickDirection.Right].Add(OnDribble);
            m_onReleaseActions[EStickDirection.Right].Add(OnTackle);

            //! Switch & Change strategy?
            m_onReleaseActions[EStickDirection.Left].Add(OnSwitch);
        }

        /// <summary>
        /// The base call recycles the device before the action set is torn down.
        /// </summary>
        public override void CleanUp()
        {
            base.CleanUp();
            m_actionSet.RemoveKeyboardMapping();
            m_actionSet.Destroy();
        }

        public override void ManageInput()
        {
            // Hold handlers run on every frame the wheel is held, so begin signals are dispatched
            // repeatedly, not once.
            if (IsActionActive(m_actionSet.CommandWheel, EActionState.OnHold))
            {
                // Find direction changes?
                m_currentDirection = EvaluateStickDirection(Device.RightStick.Value);

                // Invoke any possible commands (directional & any)
                InvokeDirectionalActions(m_onHoldActions[m_currentDirection]);
                InvokeDirectionalActions(m_onHoldActions[EStickDirection.Any]);
            }

            if (IsActionActive(m_actionSet.CommandWheel, EActionState.OnRelease))
            {
                // Directional release handlers run before the Any list.
                InvokeDirectionalActions(m_onReleaseActions[m_currentDirection]);
                InvokeDirectionalActions(m_onReleaseActions[EStickDirection.Any]);
            }
        }

        public override Vector2 GetDirection()
        {
            return m_actionSet.Movement.Value;
        }

        #region  Input Button Actions
        private void OnPassBegin()
        {
            Signals.Input.OnPassInputBegin.Dispatch(PlayerID, null);
        }

        private void OnPassEnd()
        {
            Signals.Input.OnPassInputEnd.Dispatch(PlayerID, null);
        }

        private void OnShootBegin()
        {
            // The shoot direction is the movement vector mapped onto the ground plane, so stick
            // (x, y) becomes (x, 0, y).
            Signals.Input.OnShootInputBegin.Dispatch(PlayerID, GetDirectionInWorldSpace(GetDirection()));
        }

        private void OnShootEnd()
        {
            Signals.Input.OnShootInputEnd.Dispatch(PlayerID);
        }

        private void OnSwitch()
        {
            Signals.Input.OnSwitchInput.Dispatch(PlayerID, null);
        }

        private void OnDribble()
        {
            Signals.Input.OnDribbleInput.Dispatch(PlayerID);
        }

        private void OnTackle()
        {
            // Tackle carries a zero direction vector.
            Signals.Input.OnTackleInput.Dispatch(PlayerID, Vector3.zero);
        }

        private void OnSpecialBegin()
        {
            Signals.Input.OnSpecialMoveInputBegin.Dispatch(PlayerID);
        }

        private void OnSpecialEnd()
        {
            Signals.Input.OnSpecialMoveInputEnd.Dispatch(PlayerID);
        }
        #endregion


        #region Helper Methods

        //! Returns primary axis, otherwise None for a near-zero direction
        private EStickDirection EvaluateStickDirection(Vector2 p_direction)
        {
            EStickDirection retDirection;
            Vector2 absoluteDir = p_direction;
            // A squared length under 0.001 means a length below about 0.032, which counts as
            // centred. Example: (0.02, 0.02) has squared length 0.0008 and gives None.
            if (absoluteDir.sqrMagnitude < 0.001f)
            {
                retDirection = EStickDirection.None;
            }
            else if (Mathf.Abs(absoluteDir.x) >= Mathf.Abs(absoluteDir.y))
            {
                // Ties go to the horizontal axis. Example: (0.5, -0.5) gives Right, while (-0.2,
                // 0.6) reaches the vertical branch and gives Up.
                retDirection = absoluteDir.x < 0 ? EStickDirection.Left : EStickDirection.Right;
            }
            else
            {
                retDirection = absoluteDir.y < 0 ? EStickDirection.Down : EStickDirection.Up;
            }
            return retDirection;
        }

        private void InvokeDirectionalActions(List<Action> p_funcs)
        {
            // Handlers run in the order they were registered.
            for (int i = 0; i < p_funcs.Count; i++)
            {
                p_funcs[i]();
            }
        }
        #endregion
    }
}
