/*
 * Creates and drives per-player input for a match from one scene instance that holds static
 * registries: every player's BasePlayerInput in join order, an InputModule for each local player
 * keyed by player index, and the InControl devices already claimed by modules. AddPlayer builds
 * the input object, copies this component's tuning values onto it and, for local players, resolves
 * a scheme from the profile, claims a device and builds the matching module. Update watches the
 * device count and, while input is enabled and not paused, calls ManageInput on each module.
 * ChangeInputScheme validates a new scheme, saves it to the profile and swaps the module. Match
 * reset or destruction of the live instance tears down and clears all registries.
 */
using Branevia.SuperstarSoccer.AI.Player;
using Branevia.SuperstarSoccer.Input.Module;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.UI.Ingame.VirtualInput;
using Branevia.SuperstarSoccer.Utilities;
using InControl;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;


namespace Branevia.SuperstarSoccer.Input
{
    //! Defines an input scheme and a set of input variations
    //! Such as the VirtualDualStick scheme including three different variations

    [System.Serializable]
    public struct InputSchemeConfig
    {
        //! Default input config used with a physical controller
        public static InputSchemeConfig DefaultPhysical = new InputSchemeConfig
        {
            InputScheme = EInputScheme.PhysicalJoystick,
            SchemeOption = ESchemeVariation.Default
        };

        //! Default input config used when no physical controller is detected (Touch only)
        public static InputSchemeConfig DefaultVirtual = new InputSchemeConfig
        {
            InputScheme = EInputScheme.VirtualJoystick,
            SchemeOption = ESchemeVariation.Default
        };

        /// <summary>
        /// EInputScheme.None counts as invalid: both ChangeInputScheme and GetProfileInputScheme
        /// replace it with DefaultVirtual.
        /// </summary>
        public EInputScheme InputScheme;

        public ESchemeVariation SchemeOption;

        // -- Operator override used for comparison -- 
        public override int GetHashCode()
        {
            // Equals and GetHashCode fall back to the ValueType implementations, which compare the
            // struct's fields. The operators below compare the scheme and the variation directly.
            return base.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Two configs match only when both the scheme and the variation are equal.
        /// </summary>
        public static bool operator ==(InputSchemeConfig a, InputSchemeConfig b)
        {
            return a.InputScheme == b.InputScheme && a.SchemeOption == b.SchemeOption;
        }

        public static bool operator !=(InputSchemeConfig a, InputSchemeConfig b)
        {
            return !(a == b);
        }
    }

    /// <summary>
    /// Many static members read m_instance for prefab and tuning values, so an instance must have
    /// run Awake before players are added.
    /// </summary>
    public class InputManager : MonoBehaviour
    {
        // ~~ Editor parameters ~~

        // Character indicator
        [Header("Character indicator")]
        public ActiveCharacterIndicator CharacterIndicatorPrefab;

        // Input devices settings  
        [Header("Input scheme settings")]
        public bool SimulateMobilePlatform;
        /// <summary>
        /// When set, GetProfileInputScheme returns ForcedInputConfig and ForcedLeftHandedness after
        /// all its other checks, and does not save them to the profile. ChangeInputScheme does not
        /// read this flag.
        /// </summary>
        public bool ForceInputScheme = false;
        public InputSchemeConfig ForcedInputConfig = InputSchemeConfig.DefaultPhysical;
        public bool ForcedLeftHandedness;
        /// <summary>
        /// Copied onto every BasePlayerInput, AI included, by SetupBasePlayerInput.
        /// </summary>
        public float SwitchFreezePredictionFactor;

        // Touch input options
        [Header("Touch Input Module Options")]
        public float MinDistanceToAutoSwitch = 10.0f;   //! Character needs to be at least n meters from position to consider auto switch [0.1:inf]

        /// <summary>
        /// Among the modules built here, only MixedInputModule receives this value.
        /// </summary>
        [Affix(" (cm)")] public float MinSwipeDistance = 3.0f;       //! Minimum distance to register a swipe [0.01:10]
        [Affix(" (sec)")] public float MaxSwipeDuration = 0.2f;      //! Maximum duration to register a swipe [0.01:10]

        // Base Player options
        [Header("Switch character weights", order = 2)]

        [Header("-- BasePlayerInput settings --", order = 1)]
        public float SwitchAngleWeight = 0.5f;          //! Weighting used when searching for closest character best character [0:1]
        /// <summary>
        /// These switch settings are copied onto each BasePlayerInput when it is created, so edits
        /// made later do not reach players that already exist.
        /// </summary>
        public float SwitchDistanceWeight = 1.0f;       //! Weighting used when searching for closest character best character [0:1]
        public float AutoSwitchDirectionFreezeTime = 0.5f; //! How long is a player to keep the switched player when auto switching using analog controls [0.01:10]
        public float AutoSwitchCooldown = 0.5f;         //! How long will player be locked until switching to next player again [0:10]
        [Header("Analog options")]
        public bool AnalogInput;                        //! Should use analog input?
        /// <summary>
        /// The analog values, like the charge flags and ErrorMargin, are copied only onto local
        /// PlayerInput objects, never onto AI agents.
        /// </summary>
        public float AnalogMinValue = 0.30f;              //! Minimum value of analog input to be considered (helps avoiding shooting on release) 
        public float AnalogCompensationWeight = 0.70f;  //! Compensation weight used to cover the min. value we ignore as [100% movement = analog.minvalue + weight], where weight=1 means we are ignoring analog.min and using only [analog.min:1] values while weight=0 means we are using all values ranging from [0:1]

        // Charge options
        [Header("Charge options")]
        public bool ShootOnMaxCharge; //! Release shoot on max charge reached
        public bool PassOnMaxCharge; //! Release pass on max charge reached

        // Behaviour & Constraints
        [Header("Special options")]
        public bool SpecialMoveNeedsCaptainActive = true;

        /// <summary>
        /// Copied onto every player input, including AI agents.
        /// </summary>
        [Header("Goalkeeper options")]
        public float GoalkeeperAutoPassTimeout = 2; //! Auto shoot timeout until shoot is performed [0:10]

        [Header("Kick direction error")]
        public float ErrorMargin;  // Allowed angle margin for the kick direction error [0-360] degrees
 
        [Header("Sprint values")]
        public float SpecialHoldToSprintTime = 0.15f; // Max time needed to hold special to sprint

        // ~~ Internal parameters ~~

        // Singleton handling
        private static InputManager m_instance = null;

        // Stored input modules  
        private bool m_isPaused = false;
        /// <summary>
        /// A player's PlayerId equals its index in this list, because AddPlayer uses the list count
        /// as the id. The list is static, so it outlives any single instance until HandleMatchReset
        /// clears it.
        /// </summary>
        private static List<BasePlayerInput> m_inputs = new List<BasePlayerInput>();
        /// <summary>
        /// Holds modules only for local players; AI players have no entry, which is how other
        /// methods tell local players apart.
        /// </summary>
        private static Dictionary<int, InputModule> m_modules = new Dictionary<int, InputModule>();

        // Device Management
        private int m_deviceCount = 0;
        /// <summary>
        /// A device listed here is skipped by GetAvailableInputDevice. Modules release their device
        /// through RecycleInputDevice in CleanUp, and a match reset clears the whole list.
        /// </summary>
        private static List<InputDevice> m_usedDevices = new List<InputDevice>();

        // Has input been enabled
        public static bool InputEnabled { get; set; }

        #region Public Methods

        /// <summary>
        /// Returns the lowest-indexed player that has a module, that is, the first local player. It
        /// logs an error and returns null when there is none.
        /// </summary>
        public static BasePlayerInput GetLocalPlayerInput()
        {
            for (int i = 0; i < m_inputs.Count; i++)
            {
                InputModule module;
                if (m_modules.TryGetValue(m_inputs[i].PlayerId, out module))
                {
                    return m_inputs[i];
                }
            }
            Debug.LogError("[BasePlayerInput::GetLocalPlayerInput] No local player found. Nullref incoming.");
            return null;
        }

        #endregion Public Methods

        #region Private Methods

        //! On touch compatible platform, always create touch inputs
        private static bool PlatformSupportsTouchControls
        {
            // Touch counts as supported on mobile, in the editor before any instance exists, or
            // when the live instance has SimulateMobilePlatform set.
            get { return Application.isMobilePlatform || (Application.isEditor && m_instance == null) || (m_instance != null && m_instance.SimulateMobilePlatform); } 
        }

        public static bool HasPhysicalDevice
        {
            get
            {
                // Only devices not yet claimed count, so once every controller is assigned this
                // returns false even with controllers plugged in.
                ReadOnlyCollection<InputDevice> devices = InControl.InputManager.Devices;
                for (int i = 0; i < devices.Count; ++i)
                {
                    if (!IsTouchDevice(devices[i]) && !m_usedDevices.Contains(devices[i]))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private void Awake()
        {
            // A second instance removes only its own component and leaves the first as the
            // singleton.
            if (m_instance != null)
            {
                Destroy(this);
                return;
            }
            m_instance = this;
        }

        private void Start()
        {
            // Recording the count here keeps the first Update from dispatching a change signal for
            // devices already present.
            m_deviceCount = InControl.InputManager.Devices.Count;
        }

        private void OnEnable()
        {
            Signals.Match.OnMatchReset.AddListener(HandleMatchReset);
			Signals.Match.OnPause.AddListener(HandlePause);
        }

        private void OnDisable()
        {
            Signals.Match.OnMatchReset.RemoveListener(HandleMatchReset);
			Signals.Match.OnPause.RemoveListener(HandlePause);
        }

        private void Update()
        {
            // Any change in the count, up or down, dispatches the new total.
            if (m_deviceCount != InControl.InputManager.Devices.Count)
            {
                m_deviceCount = InControl.InputManager.Devices.Count;
                Signals.Input.OnInputDeviceCountChanged.Dispatch(m_deviceCount);
            }
            // Modules are polled in player order and only while input is enabled and the match is
            // not paused. AI players have no module and are skipped.
            if (InputEnabled && !m_isPaused)
            {
                for (int i = 0; i < m_inputs.Count; i++)
                {
                    InputModule module;
                    if (m_modules.TryGetValue(m_inputs[i].PlayerId, out module))
                    {
                        module.ManageInput();
                    }
                }
            }
        }

        private void OnDestroy()
        {
            // Guard so only final singleton instance (not always in control of mything)
            if (m_instance != this)
            {
                return;
            }
            // Clear all existing players in desctruction

            m_instance = null;
            // Destroys every input object, cleans up every module and empties all three
            // registries.
            HandleMatchReset();
        }

        private void HandlePause(bool p_isPaused)
        {
            m_isPaused = p_isPaused;
        }

        /// <summary>
        /// Returns zero movement with no filtering when input is disabled, when the player has no
        /// module (AI or unknown id), or when the game is paused.
        /// </summary>
        public static Vector2 GetPlayerMovement(int p_playerIndex, out bool p_requireFiltering)
        {
            InputModule module;
            if (InputEnabled && m_modules.TryGetValue(p_playerIndex, out module))
            {
                if (TimescaleManager.GameIsPaused)
                {
                    p_requireFiltering = false;
                    return Vector2.zero;
                }
                p_requireFiltering = module.RequireFiltering;
                return module.GetDirection();
            }
            p_requireFiltering = false;
            return Vector2.zero;
        }

        public static void ChangeInputScheme(int p_playerId, InputSchemeConfig p_config, bool p_isLeftHanded)
        {
            // The checks run in order without re-checking earlier steps. Example: None becomes
            // DefaultVirtual, a touch scheme, and on a platform without touch the next check then
            // turns it into DefaultPhysical.
            if (p_config.InputScheme == EInputScheme.None)
            {
                Debug.LogWarning("[InputManager::SetTouchInputScheme] Invalid scheme: " + p_config.InputScheme + ". Defaulting to " + InputSchemeConfig.DefaultPhysical.InputScheme + ".");
                p_config = InputSchemeConfig.DefaultVirtual;
                p_isLeftHanded = false;
            }
            if (IsTouchScheme(p_config.InputScheme))
            {
                if (!PlatformSupportsTouchControls)
                {
                    Debug.LogWarning("[InputManager::SetTouchInputScheme] Platform does not support touch controls. Defaulting to " + InputSchemeConfig.DefaultPhysical.InputScheme + ".");
                    p_config = InputSchemeConfig.DefaultPhysical;
                    p_isLeftHanded = false;
                }
            }
            else if (!HasPhysicalDevice)
            {
                Debug.LogWarning("[InputManager::SetTouchInputScheme] No physical device detected. Defaulting to " + InputSchemeConfig.DefaultVirtual.InputScheme + ".");
                p_config = InputSchemeConfig.DefaultVirtual;
                p_isLeftHanded = false;
            }
            // The validated choice is saved to the profile even when the player has no module to
            // replace.
            ProfileFacade.SetSelectedInputScheme(p_config);
            ProfileFacade.SetInputLeftHandedness(p_isLeftHanded);
            // Only a player that already has a module can be switched. The virtual controls are
            // then set up with the player's position among local players, not the absolute id.
            if (ReplacePlayerInputModule(p_playerId, p_config))
            {
                int localPlayerId;
                if (TryGetLocalPlayerId(p_playerId, out localPlayerId))
                {
                    VirtualIncontrolsView.SetupVirtualInput(p_config, p_isLeftHanded, localPlayerId);
                }
            }
            else
            {
                Debug.LogError("[InputManager::SetTouchInputScheme] Trying to replace a non-player input scheme. Please review this behavior.");
            }
        }

        //! Replace player input scheme module
        private static bool ReplacePlayerInputModule(int p_playerID, InputSchemeConfig p_config)
        {
            InputModule module;
            // CleanUp releases the old device before the new module claims one, so the same device
            // can be picked up again.
            if (m_modules.TryGetValue(p_playerID, out module))
            {
                // Clean up and remove player scheme
                module.CleanUp();
                // Indexing m_inputs by player id relies on ids matching list positions, as
                // AddPlayer guarantees.
                m_modules[p_playerID] = CreatePlayerInputModule(p_playerID, p_config, m_inputs[p_playerID]);
                return true;
            }
            return false;
        }

        public static BasePlayerInput AddPlayer(FieldSide p_team, TeamControl p_control)
        {
            // Ids are handed out as 0, 1, 2 in the order players are added, and a reset starts
            // them again at 0.
            int playerIndex = m_inputs.Count;
            BasePlayerInput input = CreateBasePlayerInput("Player " + playerIndex, p_control, p_team, playerIndex);
            m_inputs.Add(input);
            // AI players get only the BasePlayerInput; they are never given a module or a device.
            if (p_control == TeamControl.LocalPlayer)
            {
                InputSchemeConfig config;
                bool leftHandedness;

                // The scheme comes from the profile after fallback checks and any debug override.
                GetProfileInputScheme(out config, out leftHandedness);
                InputModule module = CreatePlayerInputModule(playerIndex, config, input);
                m_modules.Add(playerIndex, module);

                int localPlayerId;
                if (TryGetLocalPlayerId(playerIndex, out localPlayerId))
                {
                    VirtualIncontrolsView.SetupVirtualInput(config, leftHandedness, localPlayerId);
                }
            }
            return input;
        }

        /// <summary>
        /// Local players get a PlayerInput with the charge, error-margin and analog settings; AI
        /// players get a PlayerInputAgent. Any other control type is logged and returns null before
        /// setup.
        /// </summary>
        private static BasePlayerInput CreateBasePlayerInput(string p_name, TeamControl p_control, FieldSide p_side, int p_id)
        {
            BasePlayerInput input;
            switch (p_control)
            {
                case TeamControl.LocalPlayer:

                    // Creates a new GameObject named, for example, "Player 0 (Local)".
                    input = new GameObject(p_name + " (Local)").AddComponent<PlayerInput>();

                    // Assign additional features
                    input.ShootOnMaxCharge = m_instance.ShootOnMaxCharge;
                    input.PassOnMaxCharge = m_instance.PassOnMaxCharge;
                    input.ErrorMargin = m_instance.ErrorMargin;
                    (input as PlayerInput).UseAnalogInput = m_instance.AnalogInput;
                    (input as PlayerInput).AnalogCompensationWeight = m_instance.AnalogCompensationWeight;
                    (input as PlayerInput).AnalogMinValue = m_instance.AnalogMinValue;
                    break;

                case TeamControl.AI:
                    input = new GameObject(p_name + " (AI)").AddComponent<PlayerInputAgent>();
                    break;

                default:
                    Debug.LogError("[InputManager::AddPlayer] Cannot add a player of type " + p_control);
                    return null;

            }
            SetupBasePlayerInput(input, p_side, p_id);

            return input;
        }

        private static void SetupBasePlayerInput(BasePlayerInput p_input, FieldSide p_team, int p_id)
        {
            // The input object is parented under the manager with an identity local transform.
            p_input.transform.parent = m_instance.transform;
            p_input.transform.localPosition = Vector3.zero;
            p_input.transform.localRotation = Quaternion.identity;
            p_input.transform.localScale = Vector3.one;


            p_input.TeamId = p_team;
            p_input.PlayerId = p_id;
            // Each player gets its own indicator instance for its team.
            p_input.ActiveIndicator = CreateCharacterIndicator(p_team);

            p_input.AngleWeight = m_instance.SwitchAngleWeight;
            p_input.DistanceWeight = m_instance.SwitchDistanceWeight;
            p_input.AutoSwitchDistance = m_instance.MinDistanceToAutoSwitch;
            p_input.SpecialMoveNeedsCaptainActive = m_instance.SpecialMoveNeedsCaptainActive;
            p_input.GoalkeeperAutoPassTimeout = m_instance.GoalkeeperAutoPassTimeout;
            p_input.AutoSwitchDirectionFreezeTime = m_instance.AutoSwitchDirectionFreezeTime; 
            p_input.SwitchFreezePredictionFactor = m_instance.SwitchFreezePredictionFactor;
            p_input.AutoSwitchCooldown = m_instance.AutoSwitchCooldown;

            p_input.SpecialHoldToSprintTime = m_instance.SpecialHoldToSprintTime;
        }

        /*  Returns local player input config */
        private static void GetProfileInputScheme(out InputSchemeConfig p_config, out bool p_leftHandedness)
        {
            // The steps run in order: a None scheme is replaced by DefaultVirtual and written back
            // to the profile, a touch scheme on a platform without touch becomes DefaultPhysical,
            // and a non-touch scheme with no free physical device becomes DefaultVirtual. Only the
            // first replacement is saved. Example: a saved PhysicalJoystick on a phone with no
            // controller resolves to DefaultVirtual.
            InputSchemeConfig config = ProfileFacade.GetSelectedInputScheme();
            bool leftHandedness = ProfileFacade.GetInputLeftHandedness();
            
            // Check if invalid input scheme
            if (config.InputScheme == EInputScheme.None)
            {
                // Force using default virtual
                ProfileFacade.SetSelectedInputScheme(InputSchemeConfig.DefaultVirtual);
                config = InputSchemeConfig.DefaultVirtual;
            }
            // Check platform don't support specified config
            if (!PlatformSupportsTouchControls && IsTouchScheme(config.InputScheme))
            {
                config = InputSchemeConfig.DefaultPhysical;
            }
            // Check if no valid device was found to use 
            if (!IsTouchScheme(config.InputScheme) && !HasPhysicalDevice)
            {
                config = InputSchemeConfig.DefaultVirtual;
            }

            // Force local input scheme for debugging 
            if (m_instance.ForceInputScheme)
            {
                config = m_instance.ForcedInputConfig;
                leftHandedness = m_instance.ForcedLeftHandedness;
            }

            p_config = config;
            p_leftHandedness = leftHandedness;
        }

        /*  Return local player index from absolute player index */
        private static bool TryGetLocalPlayerId(int p_playerId, out int p_localId)
        {
            // Starting at -1 makes the first local player found get 0. Example: with player 0 AI
            // and players 1 and 2 local, player 2 maps to local id 1. It returns -1 and false when
            // the id has no module.
            int localPlayerCount = -1;
            for (int i = 0; i < m_inputs.Count; ++i)
            {
                InputModule module;
                if (m_modules.TryGetValue(i, out module))
                {
                    ++localPlayerCount;
                    if (module.PlayerID == p_playerId)
                    {
                        p_localId = localPlayerCount;
                        return true;
                    }
                }
            }
            Debug.Log("[InputManager::AddPlayer] Could not find a local player ID. Please check.");
            p_localId = -1;
            return false;
        }

        /*  Creates appropriate input module based on selected input scheme config
            Excludes non-player control modules (local & AI) */
        private static InputModule CreatePlayerInputModule(int p_playerID, InputSchemeConfig p_config, BasePlayerInput p_playerInput)
        {
            // The device is claimed before the scheme is examined. Touch schemes need a device
            // whose name contains "Touch", and the physical scheme needs one that does not.
            InputDevice device = GetAvailableInputDevice(IsTouchScheme(p_config.InputScheme));
            if (device == null)
            {
                Debug.LogWarning("[InputManager::CreatePlayerInputModule] Could not find any valid device for playerID=" + p_playerID+". Creating \"empty\" input module.");
                //! @warning THIS IS DANGEROUS! Creates joystick input module and pass it an invalid device
                return new JoystickInputModule(p_playerID, null);
            }

            switch (p_config.InputScheme)
            {
                // Both joystick schemes use the same module; they differ only in which kind of
                // device was claimed above.
                case EInputScheme.VirtualJoystick:
                case EInputScheme.PhysicalJoystick:
                    return new JoystickInputModule(p_playerID, device);
                case EInputScheme.VirtualDualStick:
                    return new DualStickInputModule(p_playerID, device, p_config);
                case EInputScheme.VirtualMixed:
                    // The mixed module also receives the player input object and the swipe
                    // distance threshold.
                    return new MixedInputModule(p_playerID, device, p_playerInput, m_instance.MinSwipeDistance);

                default:
                    // An unrecognised scheme gets a joystick module with no device.
                    return new JoystickInputModule(p_playerID, null);
            }
        }

        public static ActiveCharacterIndicator CreateCharacterIndicator(FieldSide p_team)
        {
            // Each call instantiates a new indicator from the prefab, parented under the manager
            // with an identity local transform.
            ActiveCharacterIndicator indicator = Instantiate(m_instance.CharacterIndicatorPrefab);
            indicator.Team = p_team;
            indicator.transform.parent = m_instance.transform;
            indicator.transform.localPosition = Vector3.zero;
            indicator.transform.localRotation = Quaternion.identity;
            indicator.transform.localScale = Vector3.one;
            indicator.gameObject.SetActive(true);

            return indicator;
        }

        private static bool IsTouchDevice(InputDevice p_device)
        {
            // Includes virtual joysticks
            return (p_device != null && p_device.Name.Contains("Touch"));
        }


        public static bool IsTouchScheme(EInputScheme p_inputScheme)
        {
            // Every scheme except None and PhysicalJoystick counts as touch, including
            // VirtualJoystick, VirtualDualStick and VirtualMixed.
            return p_inputScheme != EInputScheme.None && p_inputScheme != EInputScheme.PhysicalJoystick;
        }

        public static void RecycleInputDevice(InputDevice p_device)
        {
            // Returns a device to the pool so a later GetAvailableInputDevice call can claim it.
            m_usedDevices.Remove(p_device);
        }

        //! Returns unused approved device
        private static InputDevice GetAvailableInputDevice(bool p_findTouchDevice)
        {
            // Scans in InControl's device order and returns the first unclaimed device of the
            // requested kind. It returns null when none is left.
            ReadOnlyCollection<InputDevice> devices = InControl.InputManager.Devices;
            for (int i = 0; i < devices.Count; i++)
            {
                if (!m_usedDevices.Contains(devices[i]) && IsTouchDevice(devices[i]) == p_findTouchDevice)
                {
                    // Claiming the device immediately means the next call for another player gets
                    // a different one.
                    m_usedDevices.Add(devices[i]);
                    return devices[i];
                }
            }
            return null;
        }

        private static void HandleMatchReset()
        {
            // Input objects are destroyed, then each module's CleanUp releases its device, and
            // finally all registries are emptied. Being static, this runs both on the match-reset
            // signal and from OnDestroy.
            foreach (BasePlayerInput input in m_inputs)
            {
                CleanUpPlayerInput(input);
            }
            foreach (InputModule module in m_modules.Values)
            {
                module.CleanUp();
            }
            m_inputs.Clear();
            m_modules.Clear();
            m_usedDevices.Clear();
        }

        private static void CleanUpPlayerInput(BasePlayerInput p_input)
        {
            // Unity objects that were already destroyed compare equal to null, so inputs destroyed
            // elsewhere are skipped.
            if (p_input != null && p_input.gameObject != null)
            {
                Destroy(p_input.gameObject);
            }
        }

        #endregion Private Methods
    }
}
