/*
 * Runs the main menu's screen navigation as a scene singleton. Awake registers each child
 * ScreenDefinition by its type, and the static calls push, stack or pop entries on a list used as
 * a history stack whose last element is the active screen. Every change goes through TransitionTo,
 * which fires Animator triggers, moves the outgoing screen's cards and buttons to cloned
 * "previous" roots, and keeps that screen in m_previousScreen until ClearPreviousScreen despawns
 * it. The public instance methods at the end send Show steps to the incoming screen and Hide steps
 * to the outgoing one. HandleActionEntry routes ActionEntry objects to navigation, flow, cycling
 * or custom handlers, and the class also plays announcer audio and hands out pooled titles, cards
 * and buttons.
 */
using Branevia.SuperstarSoccer.Utilities;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Profile.View;
using strange.extensions.signal.impl;
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using UnityEngine;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using Branevia.SuperstarSoccer.UI.MainMenu.Flow;
using System;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.Utilities;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.Sound;
using Branevia.SuperstarSoccer.UI.Controller;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Screen
{
    /// <summary>
    /// Holds all of its state on the one instance stored in m_instance, so every static member
    /// needs Awake to have run first and assumes there is a single ScreensManager in the scene.
    /// </summary>
    public class ScreensManager : MonoBehaviour
    {

        #region Serializables

        /// <summary>
        /// Ties a button area to the container that the current screen's buttons use; PreviousRoot
        /// is not set in the inspector but filled in Awake with a clone of Root.
        /// </summary>
        [Serializable]
        public class ButtonDataEntry
        {
            public ButtonArea Area;
            public Transform Root;
            public Transform PreviousRoot;
        }

        /// <summary>
        /// Ties an arrow area and arrow type to a pre-placed arrow object that ActivateArrow
        /// switches on.
        /// </summary>
        [Serializable]
        public class ArrowDataEntry
        {
            public ArrowArea Area;
            public ArrowType Type;
            public Transform Root;
        }

        /// <summary>
        /// Ties a generic area to the container that InstantiateGeneric parents objects under.
        /// </summary>
        [Serializable]
        public class GenericDataEntry
        {
            public GenericArea Area;
            public Transform Root;
        }

        /// <summary>
        /// One entry of the screen history: the type to show, the data passed to Spawn and the flow
        /// buttons to show with it, so a screen that is uncovered again reappears with the same
        /// data and buttons.
        /// </summary>
        private class ScreenSetupData
        {
            public ScreenSetupData( EScreenType p_type, BaseScreenData p_data, ScreenFlowButtons p_flowButtons )
            {
                ScreenType = p_type;
                ScreenData = p_data;
                FlowButtons = p_flowButtons;
            }

            public EScreenType ScreenType { get; private set; }

            public BaseScreenData ScreenData { get; private set; }

            public ScreenFlowButtons FlowButtons { get; private set; }
        }

        #endregion

        /// <summary>
        /// Set in Awake; a second ScreensManager would replace the first one here.
        /// </summary>
        private static ScreensManager m_instance;

        /// <summary>
        /// Reports the top of the history stack, not the screen that is actually displayed, so
        /// after HideCurrentScreen it still returns the last pushed type.
        /// </summary>
        public static EScreenType CurrentScreen
        {
            get
            {
                if( m_instance.m_screenList.Count == 0 )
                    return EScreenType.None;

                return m_instance.m_screenList[ m_instance.m_screenList.Count - 1 ].ScreenType;
            }
        }

        /// <summary>
        /// True while an outgoing screen has not yet been cleared by ClearPreviousScreen, or while
        /// the animator's base layer state has not reached the end of its first loop
        /// (normalizedTime below 1). HandleActionEntry uses it to drop input in the middle of a
        /// transition.
        /// </summary>
        public static bool IsDoingTransition
        {
            get
            {
                return m_instance.m_previousScreen != null || 
                       m_instance.m_animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime < 1.0f;
            }
        }

        public static string DebugTransitionString
        {
            get
            {
                return string.Format( "previousScreen:{0} currentScreen:{1}", m_instance.m_previousScreen, m_instance.m_currentScreen );
            }
        }

        /// <summary>
        /// The screen found for the last transition; it is null after a transition to None.
        /// </summary>
        public static ScreenDefinition SpawnedScreen
        {
            get { return m_instance.m_currentScreen; }
        }

        /// <summary>
        /// Dispatched at the end of every accepted HandleActionEntry call, after the action has
        /// been started.
        /// </summary>
        public static Signal<ActionEntry> OnActionExecuted = new Signal<ActionEntry>();

        /// <summary>
        /// Seconds over which earlier announcer sounds fade out when a new one interrupts them.
        /// </summary>
        [Header( "Announcer Configuration" )]

            public float InterruptFadeDuration = 0.5f;

        /// <summary>
        /// Chooses in Awake whether the three flow button GameObjects start active or inactive.
        /// </summary>
        [Header( "Flow Buttons" )]

            [SerializeField]
            private bool m_enableFlowButtonsOnAwake;

        /// <summary>
        /// The three flow buttons are handled as a set: each method that uses them does nothing
        /// unless all three are assigned.
        /// </summary>
        public FlowButtonComponent	LeftFlowButton;
		public FlowButtonComponent  RightFlowButton;
        public FlowButtonComponent  CenterFlowButton;

		[Header("Title Data")]

			public GameObject TitlePrefab;
			public Transform  TitleRoot;
			public Transform  TitleRootUpperLayer;

		[Header("Cards Data")]

			public GameObject CardPrefab;
			/// <summary>
			/// Current screens parent their cards here; InstantiateCard uses this root.
			/// </summary>
			public Transform  CardsRoot;
			/// <summary>
			/// Overwritten in Awake with a clone of CardsRoot, so any value set in the inspector is
			/// replaced; outgoing screens move their cards here.
			/// </summary>
			public Transform  CardsPreviousRoot;

		[Header("Buttons Data")]

			public GameObject ButtonPrefab;

        /// <summary>
        /// Start runs only the first entry whose condition flag is set and skips the rest.
        /// </summary>
        [Header( "Starting Actions (happens in order, first action only)" )]

            public List<StartingActions> StartingActions = new List<StartingActions>();

            /// <summary>
            /// Each entry's PreviousRoot is created in Awake; outgoing screens move their buttons
            /// there so the incoming screen can fill Root.
            /// </summary>
            public List<ButtonDataEntry> ButtonsData = new List<ButtonDataEntry>();

        [Header("Arrows Data")]

            public List<ArrowDataEntry> ArrowsData = new List<ArrowDataEntry>();

        [Header("Generic Data")]

            public List<GenericDataEntry> GenericData = new List<GenericDataEntry>();

        /// <summary>
        /// Taken from this GameObject in Awake and used by the transition code for its "Out",
        /// "In-&lt;type&gt;" and "NextAnimationStep" triggers.
        /// </summary>
        private Animator m_animator;

        /// <summary>
        /// Kept apart from m_currentScreen so TransitionTo can tell whether anything is showing and
        /// needs an "Out" trigger.
        /// </summary>
        private EScreenType m_currentScreenType;

        /// <summary>
        /// The screen being animated out; it stays set until ClearPreviousScreen despawns it, and
        /// while set IsDoingTransition is true.
        /// </summary>
        private ScreenDefinition m_previousScreen;
        private ScreenDefinition m_currentScreen;

        /// <summary>
        /// Filled once in Awake; a type with no entry cannot be shown or given default flow
        /// buttons.
        /// </summary>
        private Dictionary<EScreenType, ScreenDefinition> m_screens = new Dictionary<EScreenType, ScreenDefinition>();

        /// <summary>
        /// The navigation history used as a stack: the last element is the active screen, and
        /// CloseScreen pops from the end.
        /// </summary>
        private List<ScreenSetupData> m_screenList = new List<ScreenSetupData>();

        /// <summary>
        /// Announcer sounds started by PlayUIAnnouncer; finished ones are pruned on each new
        /// request so only the ones still playing are faded on an interrupt.
        /// </summary>
        private List<PlayingSound> m_uiPlayingSounds = new List<PlayingSound>();

        private PlayingSound m_uiAnnouncerSound;

        public Signal OnPreviousScreenCleared = new Signal();
        
        /// <summary>
        /// Consumed by the next PlayUIAnnouncer request that has a non-empty sound name.
        /// </summary>
        private bool m_ignoreNextAnnouncer;

        /// <summary>
        /// Set by TransitionTo when the incoming screen's flow buttons must wait until the outgoing
        /// screen is cleared; ClearPreviousScreen reads it.
        /// </summary>
        private bool m_shouldShowFlowButtons;
        private ScreenFlowButtons m_flowButtonsToShow;
        /// <summary>
        /// The first screen shown has no outgoing screen to wait for, so its flow buttons are shown
        /// at once.
        /// </summary>
        private bool m_firstTimeFlowButtons = true;

	
		/// <summary>
		/// Must run before any static call: sets the instance, registers the screens, clones the
		/// "previous" roots and prepares the pools.
		/// </summary>
		void Awake()
		{
			m_instance = this;

            m_animator = GetComponent<Animator>();

            ScreenDefinition[] screenDefinitions = GetComponentsInChildren<ScreenDefinition>();
            foreach ( ScreenDefinition screen in screenDefinitions )
            {
                // Dictionary.Add throws if two child ScreenDefinitions report the same ScreenType.
                m_screens.Add( screen.ScreenType, screen );
            }

            // The clone gives outgoing cards their own container, laid out like CardsRoot, while
            // the incoming screen fills CardsRoot.
            if ( CardsRoot != null )
            {
                CardsPreviousRoot = Instantiate( CardsRoot );
                // Passing false keeps the local values, which the next lines then copy from
                // CardsRoot as well.
                CardsPreviousRoot.SetParent( CardsRoot.parent, false );
                CardsPreviousRoot.localPosition = CardsRoot.localPosition;
                CardsPreviousRoot.localRotation = CardsRoot.localRotation;
                CardsPreviousRoot.localScale = CardsRoot.localScale;
            }

            for ( int i = 0; i < ButtonsData.Count; ++i )
            {
                // Copy root to previous root
                ButtonsData[ i ].PreviousRoot = Instantiate( ButtonsData[ i ].Root );
                // Reparenting keeps the world pose by default, so the next lines copy the local
                // position, rotation and scale to line the clone up with Root.
                ButtonsData[ i ].PreviousRoot.SetParent( ButtonsData[ i ].Root.parent );
                ButtonsData[ i ].PreviousRoot.localPosition = ButtonsData[ i ].Root.localPosition;
                ButtonsData[ i ].PreviousRoot.localRotation = ButtonsData[ i ].Root.localRotation;
                ButtonsData[ i ].PreviousRoot.localScale = ButtonsData[ i ].Root.localScale;
            }

            CreateAssetPools();

            // Only toggles whether the buttons are active; listeners are added later through the
            // three-bool EnableFlowButtons.
            if ( m_enableFlowButtonsOnAwake )
                EnableFlowButtons();
            else
                DisableFlowButtons();
		}

        /// <summary>
        /// Runs after every Awake, so the singleton and the screen table are ready for the starting
        /// action.
        /// </summary>
        void Start()
        {
            for ( int i = 0; i < StartingActions.Count; ++i )
            {
                if ( GameFlowFacade.HasInformationFlag( StartingActions[ i ].Condition ) )
                {
                    // Passes true to skip the IsDoingTransition check, since the animator may not
                    // yet have finished its entry state on the first frame.
                    HandleActionEntry( StartingActions[ i ].Action, null, true );
                    EnableFlowButtons();
                    break;
                }
            }

            // Runs whether or not an action matched, so the flags are read only once per scene
            // load.
            GameFlowFacade.ResetInformationFlag();
        }

        /// <summary>
        /// Used only when a custom action arrives while no screen is current; otherwise the current
        /// screen gets the action.
        /// </summary>
        void InternalHandleCustomAction( ECustomAction p_action, UnityEngine.Component p_sender )
        {
            switch ( p_action )
            {
                case ECustomAction.SkipTitleScreen:
                {
                    // Title is pushed under ChooseGameMode without being shown, so closing
                    // ChooseGameMode brings the player back to Title.
                    StackScreens( EScreenType.Title );
                    ShowScreen( EScreenType.ChooseGameMode );
                }
                break;
            }
        }
		
		/// <summary>
		/// Creates one pool per configured prefab with 2 titles, 6 cards and 8 buttons; a prefab
		/// left unset gets no pool.
		/// </summary>
		private void CreateAssetPools()
		{
			//Title
			if (TitlePrefab != null) ObjectPool.CreatePool( TitlePrefab, 2 );

			//Cards
			if (CardPrefab != null) ObjectPool.CreatePool( CardPrefab, 6 );

            //Buttons
            if ( ButtonPrefab != null ) ObjectPool.CreatePool( ButtonPrefab, 8 );
		}


        /// <summary>
        /// Pushes the screen and shows it with the default flow buttons from its ScreenDefinition.
        /// </summary>
        public static void ShowScreen( EScreenType p_screenType, BaseScreenData p_screenData = null )
        {
            m_instance.ShowScreen_instance( p_screenType, p_screenData );
        }

        /// <summary>
        /// Pushes the screen and shows it with the given flow buttons instead of the defaults.
        /// </summary>
        public static void ShowScreen( EScreenType p_screenType, BaseScreenData p_screenData, ScreenFlowButtons p_flowButtons )
        {
            m_instance.ShowScreen_instance( p_screenType, p_screenData, p_flowButtons );
        }

        /// <summary>
        /// Animates the current screen out without touching the history stack, so a later
        /// CloseScreen or TransitionToTopScreen can bring it back.
        /// </summary>
        public static void HideCurrentScreen()
        {
            m_instance.HideCurrentScreen_instance();
        }

        /// <summary>
        /// Closes the last opened screen of the given type and every screen stacked above it.
        /// </summary>
        public static void CloseScreen( EScreenType p_screenType, bool p_showTopScreen = true )
        {
            // Passing false for p_showTopScreen pops the entries but leaves nothing on screen.
            m_instance.CloseScreen_instance( p_screenType, p_showTopScreen );
        }

        /// <summary>
        /// Pushes history entries without showing them, used to build what Back or CloseScreen will
        /// return to; each gets no data and its default flow buttons.
        /// </summary>
        public static void StackScreens( params EScreenType[] p_screenTypes )
        {
            m_instance.StackScreens_instance( p_screenTypes );
        }

        /// <summary>
        /// Play a sound for this UI Manager. 
        /// </summary>
        /// <param name="p_soundName">The name of the sound</param>
        public static void PlayUIAnnouncer( string p_soundName, bool p_interrupt = true )
        {
            m_instance.PlayUIAnnouncer_instance( p_soundName, p_interrupt );
        }

        /// <summary>
        /// Ignore the next announcer play request
        /// This is to avoid complex situations for playing the announcer
        /// and allow for last minute opt the announcer out
        /// </summary>
        public static void IgnoreNextAnnouncer()
        {
            m_instance.m_ignoreNextAnnouncer = true;
        }

        /// <summary>
        /// Sets each slot from p_buttons and then makes all three interactive and listening.
        /// </summary>
        public static void ShowFlowButtons( ScreenFlowButtons p_buttons )
        {
            if ( m_instance.LeftFlowButton != null && m_instance.CenterFlowButton != null && m_instance.RightFlowButton != null )
            {
                m_instance.LeftFlowButton.Show( p_buttons.LeftButton );
                m_instance.CenterFlowButton.Show( p_buttons.CenterButton );
                m_instance.RightFlowButton.Show( p_buttons.RightButton );
                EnableFlowButtons( true, true, true );
            }
        }

        public static void HideFlowButtons()
        {
            if ( m_instance.LeftFlowButton != null && m_instance.CenterFlowButton != null && m_instance.RightFlowButton != null )
            {
                m_instance.LeftFlowButton.Hide();
                m_instance.CenterFlowButton.Hide();
                m_instance.RightFlowButton.Hide();
            }
        }

        /// <summary>
        /// Cancels flow buttons that a transition left pending for ClearPreviousScreen; it only
        /// works when called after TransitionTo, which sets the pending flag again.
        /// </summary>
        public static void PreventFlowButtonsFromShowing()
        {
            m_instance.m_shouldShowFlowButtons = false;
        }

        /// <summary>
        /// Turns each slot's interactivity on or off and adds or removes HandleFlowButtonAction as
        /// its click listener to match, so a disabled slot no longer sends actions.
        /// </summary>
        public static void EnableFlowButtons( bool p_enableLeft, bool p_enableCenter, bool p_enableRight )
        {
            if ( m_instance.LeftFlowButton != null && m_instance.CenterFlowButton != null && m_instance.RightFlowButton != null )
            {
                m_instance.LeftFlowButton.Enable( p_enableLeft );
                m_instance.CenterFlowButton.Enable( p_enableCenter );
                m_instance.RightFlowButton.Enable( p_enableRight );

                if ( p_enableLeft )
                    m_instance.LeftFlowButton.OnButtonClicked.AddListener( m_instance.HandleFlowButtonAction );
                else
                    m_instance.LeftFlowButton.OnButtonClicked.RemoveListener( m_instance.HandleFlowButtonAction );

                if ( p_enableCenter )
                    m_instance.CenterFlowButton.OnButtonClicked.AddListener( m_instance.HandleFlowButtonAction );
                else
                    m_instance.CenterFlowButton.OnButtonClicked.RemoveListener( m_instance.HandleFlowButtonAction );

                if ( p_enableRight )
                    m_instance.RightFlowButton.OnButtonClicked.AddListener( m_instance.HandleFlowButtonAction );
                else
                    m_instance.RightFlowButton.OnButtonClicked.RemoveListener( m_instance.HandleFlowButtonAction );
            }
        }

        private void ShowScreen_instance( EScreenType p_screenType, BaseScreenData p_screenData )
        {
            // Throws a NullReferenceException if the type is neither None nor registered, because
            // GetDefaultButtons reads the missing screen.
            ShowScreen_instance( p_screenType, p_screenData, GetDefaultButtons( p_screenType ) );
        }

        private void ShowScreen_instance( EScreenType p_screenType, BaseScreenData p_screenData, ScreenFlowButtons p_flowButtons )
        {
            // None is never pushed, so the history stack holds only real screens.
            if ( p_screenType == EScreenType.None )
                return;

            ScreenSetupData screenDataSetup = new ScreenSetupData( p_screenType, p_screenData, p_flowButtons );
            m_screenList.Add( screenDataSetup );

            TransitionTo( screenDataSetup );
        }

        private void HideCurrentScreen_instance()
        {
            TransitionTo( EScreenType.None, null, ScreenFlowButtons.None );
        }

        private void CloseScreen_instance( EScreenType p_screenType, bool p_showTopScreen )
        {
            if ( p_screenType == EScreenType.None )
                return;

            // Searching from the end finds the most recent entry of that type. For example, with
            // the stack [Title, ChooseGameMode, Club, ClubChoose] and Club closed, lastIndex is 2
            // and RemoveRange(2, 2) leaves [Title, ChooseGameMode].
            int lastIndex = m_screenList.FindLastIndex( f => f.ScreenType == p_screenType );

            // A type that is not on the stack changes nothing, including what is on screen.
            if ( lastIndex < 0 )
                return;

            m_screenList.RemoveRange( lastIndex, m_screenList.Count - lastIndex );

            // Shows the new top entry again with the data and flow buttons it was pushed with.
            if ( p_showTopScreen )
                TransitionToTopScreen();
            else
                TransitionTo( EScreenType.None, null, ScreenFlowButtons.None );
        }

        private void StackScreens_instance( EScreenType[] p_screenTypes )
        {
            for ( int i = 0; i < p_screenTypes.Length; ++i )
            {
                m_screenList.Add( new ScreenSetupData( p_screenTypes[ i ], null, GetDefaultButtons( p_screenTypes[ i ] ) ) );
            }
        }

        private void PlayUIAnnouncer_instance( string p_soundName, bool p_interrupt )
        {
            // An empty name returns before the ignore flag is read, so it does not use up an
            // IgnoreNextAnnouncer request.
            if ( string.IsNullOrEmpty( p_soundName ) ) return;

            if ( m_ignoreNextAnnouncer )
            {
                m_ignoreNextAnnouncer = false;
                return;
            }

            // Drops finished sounds so the interrupt loop fades only the ones still playing.
            m_uiPlayingSounds.RemoveAll( sound => !sound.IsPlaying );

            // Without interrupt, the new sound plays on top of any announcer audio still running.
            if ( p_interrupt )
            {
                for ( int i = 0; i < m_uiPlayingSounds.Count; ++i )
                {
                    m_uiPlayingSounds[ i ].FadeOutAndStop( InterruptFadeDuration );
                }
            }

            m_uiPlayingSounds.Add( DoctorAudio.Play( p_soundName, transform ) );
        }

        /// <summary>
        /// Gives None no flow buttons; for any other type the type must be registered, or the read
        /// of DefaultFlowButtons throws.
        /// </summary>
        private ScreenFlowButtons GetDefaultButtons( EScreenType p_screenType )
        {
            if ( p_screenType == EScreenType.None )
                return ScreenFlowButtons.None;

            ScreenDefinition screen;
            m_screens.TryGetValue( p_screenType, out screen );
            return screen.DefaultFlowButtons;
        }

        /// <summary>
        /// Shows the last history entry, or hides everything when the stack is empty.
        /// </summary>
        private void TransitionToTopScreen()
        {
            if ( m_screenList.Count == 0 )
            {
                TransitionTo( EScreenType.None, null, ScreenFlowButtons.None );
                return;
            }

            ScreenSetupData screenDataSetup = m_screenList[ m_screenList.Count - 1 ];
            TransitionTo( screenDataSetup );
        }

        private void TransitionTo( ScreenSetupData p_data )
        {
            TransitionTo( p_data.ScreenType, p_data.ScreenData, p_data.FlowButtons );
        }

        /// <summary>
        /// Moves the displayed screen out and the requested one in, in a fixed order: the outgoing
        /// screen's cards and buttons are moved to the previous roots before it is disabled, so the
        /// incoming screen can spawn into the normal roots while the old content finishes
        /// animating.
        /// </summary>
        private void TransitionTo( EScreenType p_screenType, BaseScreenData p_screenData, ScreenFlowButtons p_flowButtons )
        {
            // An "Out" trigger is fired only when something is actually showing, so the first
            // transition from None starts with the "In-" trigger alone.
            if ( m_currentScreenType != EScreenType.None ) m_animator.SetTrigger( "Out" );

            if ( p_screenType == EScreenType.Title )
                AcceptPoliciesPopupController.CheckShowPopup();

            if ( m_currentScreen != null )
            {
                m_currentScreen.SetCardsRoot( CardsPreviousRoot );

                for ( int i = 0; i < ButtonsData.Count; ++i )
                {
                    m_currentScreen.SetButtonsRoot( ButtonsData[ i ].Area, ButtonsData[ i ].PreviousRoot );
                }
            }

            // The outgoing screen is kept, not despawned, until ClearPreviousScreen, because the
            // Hide* methods below still act on it.
            if ( m_currentScreen != null )
            {
                m_currentScreen.Disable();
                m_previousScreen = m_currentScreen;
            }

            // TryGetValue writes null for a type that is not registered, including None, so after
            // hiding m_currentScreen is null.
            m_screens.TryGetValue( p_screenType, out m_currentScreen );
            m_currentScreenType = p_screenType;
            // Reset on every call so a transition to None leaves no flow buttons pending for
            // ClearPreviousScreen.
            m_shouldShowFlowButtons = false;

            if ( p_screenType != EScreenType.None )
            {
                if ( m_firstTimeFlowButtons )
                {
                    ShowFlowButtons( p_flowButtons );
                    m_firstTimeFlowButtons = false;
                }
                else
                {
                    // Later screens wait until ClearPreviousScreen has despawned the outgoing
                    // screen before their flow buttons appear.
                    m_shouldShowFlowButtons = true;
                    m_flowButtonsToShow = p_flowButtons;
                }

                // The trigger name is built from the enum name, so the Title screen fires
                // "In-Title"; each screen type needs a matching trigger in the animator
                // controller.
                m_animator.SetTrigger( "In-" + p_screenType.ToString() );
                m_currentScreen.Spawn( p_screenData );

                if ( m_currentScreen.SetBackgroundMode )
                {
                    // The background mode is only queued when the screen asks for that and no
                    // background situation is active; otherwise it is applied at once.
                    if( m_currentScreen.SetBackgroundModeAsNext && BGFlagController.CurrentSituation == BGFlagSituation.None )
                        BGFlagController.SetNextSituation( m_currentScreen.BackgroundMode );
                    else
                        BGFlagController.SetSituation( m_currentScreen.BackgroundMode );
                }
            }
        }

        #region Spawn Methods

			/// <summary>
			/// Gives a pooled title placed at the origin of the normal or upper-layer title root,
			/// or null when no title prefab is set.
			/// </summary>
			public GameObject InstantiateTitle(bool p_upperLayer = false)
			{
                if ( TitlePrefab == null ) return null;

				GameObject title = GetObjectInstance(TitlePrefab);
                title.transform.SetParent( p_upperLayer? TitleRootUpperLayer : TitleRoot );
				title.transform.localPosition = Vector3.zero;
				title.transform.localRotation = Quaternion.identity;
				title.transform.localScale = Vector3.one;
                title.gameObject.SetActive( true );

				return title;
			}

			/// <summary>
			/// Spawns into CardsRoot, the root used by the incoming screen; Awake creates no card
			/// pool if CardPrefab is unset.
			/// </summary>
			public GameObject InstantiateCard()
			{
				GameObject card = GetObjectInstance(CardPrefab);
                card.transform.SetParent( CardsRoot );
				card.transform.localPosition = Vector3.zero;
				card.transform.localRotation = Quaternion.identity;
				card.transform.localScale = Vector3.one;
                card.gameObject.SetActive( true );

				return card;
			}

            /// <summary>
            /// Does no pooling: it switches on the first pre-placed arrow whose area and type both
            /// match, and returns null if none is configured.
            /// </summary>
            public GameObject ActivateArrow( ArrowArea p_area, ArrowType p_type )
            {
                for ( int i = 0; i < ArrowsData.Count; ++i )
                {
                    if ( ArrowsData[ i ].Area == p_area && ArrowsData[ i ].Type == p_type )
                    {
                        ArrowsData[ i ].Root.gameObject.SetActive( true );
                        return ArrowsData[ i ].Root.gameObject;
                    }
                }

                return null;
            }

            /// <summary>
            /// p_location must have a GenericData entry; GetGenericData returns null otherwise and
            /// the read of Root throws.
            /// </summary>
            public GameObject InstantiateGeneric( GameObject p_item, GenericArea p_location )
            {
                GameObject obj = GetObjectInstance( p_item );
                obj.transform.SetParent( GetGenericData( p_location ).Root );
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = Vector3.one;
                obj.gameObject.SetActive( true );

                return obj;
            }

            /// <summary>
            /// Only activates an existing object; it neither spawns nor reparents it.
            /// </summary>
            public GameObject ActivateGeneric( GameObject p_item )
            {
                GameObject obj = p_item;
                obj.gameObject.SetActive( true );

                return obj;
            }

        #endregion

        #region Buttons
            
            /// <summary>
            /// Linear search that returns the first entry for the area, or null.
            /// </summary>
            private ButtonDataEntry GetButtonData( ButtonArea p_area )
            {
                for ( int i = 0; i < ButtonsData.Count; ++i )
                {
                    if ( ButtonsData[ i ].Area == p_area ) return ButtonsData[ i ];
                }

                return null;
            }

            private GenericDataEntry GetGenericData( GenericArea p_area )
            {
                for ( int i = 0; i < GenericData.Count; ++i )
                {
                    if ( GenericData[ i ].Area == p_area ) return GenericData[ i ];
                }

                return null;
            }

            /// <summary>
            /// The button is spawned active but parked far below the view, so it can run for a
            /// frame before being placed under its area's root. If p_area has no ButtonsData entry,
            /// data is null and the deferred reparent fails on the next frame.
            /// </summary>
            public GameObject InstantiateButton( ButtonArea p_area )
            {
				GameObject button = GetObjectInstance(ButtonPrefab);
                
                ButtonDataEntry data = GetButtonData( p_area );

                button.gameObject.SetActive( true );

                // Clears a "Normal" trigger that may still be set from the button's last use
                // before it went back to the pool.
                button.GetComponent<Animator>().ResetTrigger( "Normal" );

                // Move out of the viewport - we just need the object to be active for some frames
                button.transform.position = Vector3.down * 999999.0f;

                // We wait until the next frame to set the parent to the region we want
                // This way the buttons will store their appropriate positions before
                // we reparent them
                CoroutineTools.InvokeLater( null, () =>
                    {
                        button.transform.SetParent( data.Root );
                        button.transform.localPosition = Vector3.zero;
                        button.transform.localRotation = Quaternion.identity;
                        button.transform.localScale = Vector3.one;
                    } );

                // The caller gets the button before it is parented, so its transform is not final
                // until the next frame.
                return button;
            }

        #endregion

        /// <summary>
        /// The Free methods return an object to its pool and do nothing for null.
        /// </summary>
        public void FreeTitle( GameObject p_title )
		{
            if ( p_title != null ) ObjectPool.Recycle( p_title );
		}

        public void FreeButton( GameObject p_button )
        {
            if ( p_button != null ) ObjectPool.Recycle( p_button );
        }

        public void FreeCard( GameObject p_card )
        {
            if ( p_card != null ) ObjectPool.Recycle( p_card );
        }

		private GameObject GetObjectInstance( GameObject p_object )
		{
            return ObjectPool.Spawn( p_object );
		}

        /// <summary>
        /// Listener added to the flow buttons; unlike starting actions it honours
        /// IsDoingTransition, so clicks during a transition are dropped.
        /// </summary>
        public void HandleFlowButtonAction( ActionEntry p_entry, UnityEngine.Component p_sender = null )
        {
            HandleActionEntry( p_entry, p_sender, false );
        }

        /// <summary>
        /// Coroutine behind GoToScreen: it may redirect the target for first-time players, waits
        /// for the server when the entry needs internet, and then tries MainMenuFlowManager before
        /// the plain ShowScreen.
        /// </summary>
        private static System.Collections.IEnumerator HandleGoToScreenRoutine( EScreenType p_targetScreen, bool p_needsInternet, UnityEngine.Component p_sender )
        {
            // Runs before any wait and again once the connection is known to be online, so the
            // online-only redirects also apply when the status was unknown at first. It changes
            // the captured p_targetScreen, and it returns false only when onboarding has taken
            // over.
            System.Func<bool> checkFirstTimeFlow = () =>
            {
                if ( ProfilePlatformSync.ConnectionStatus == Platform.v10.ConnectionStatus.Online )
                {
                    // Online players without an online account are sent to PickAName instead of
                    // ChooseGameMode, Club or ChooseOnlineMode, which also skips the onboarding
                    // check below for that call.
                    if ( !ProfileFacade.HasOnlineAccount() && ( p_targetScreen == EScreenType.ChooseGameMode || p_targetScreen == EScreenType.Club || p_targetScreen == EScreenType.ChooseOnlineMode ) )
                    {
                        p_targetScreen = EScreenType.PickAName;
                    }
                    else if ( p_targetScreen == EScreenType.Club && !ProfileFacade.IsInClub() )
                    {
                        // Club is pushed under ClubChoose so closing ClubChoose lands on Club. On
                        // the second check the target is already ClubChoose, so Club is not pushed
                        // again.
                        StackScreens( EScreenType.Club );
                        p_targetScreen = EScreenType.ClubChoose;
                    }
                }

                // This check runs whatever the connection status, so offline players who have not
                // finished onboarding are also sent to it.
                if ( p_targetScreen == EScreenType.ChooseGameMode && !ProfileFacade.HasCompletedOnboarding() )
                {
                    TrainingMainMenuFlow.DoOnboarding();
                    return false;
                }

                return true;
            };

            if ( !checkFirstTimeFlow() )
                yield break;

            if ( !p_needsInternet )
            {
                if ( !MainMenuFlowManager.TryShowScreenInFlow( p_targetScreen ) )
                {
                    ScreensManager.ShowScreen( p_targetScreen );
                }
            }
            else
            {
                int result = -1;
                // The dialog callback writes its result, so any answer other than -1 ends the wait
                // below even while the connection is still unknown.
                GenericPopupController.CallDialog( GenericPopupController.DialogTypes.TryingToReachServer, p_result => result = p_result );

                // Waits one frame at a time until the connection status is known or the player
                // answers the dialog.
                while ( ProfilePlatformSync.ConnectionStatus == Platform.v10.ConnectionStatus.Unknown && result == -1 )
                    yield return null;

                GenericPopupController.Hide();

                if ( ProfilePlatformSync.ConnectionStatus == Platform.v10.ConnectionStatus.Online )
                {
                    if ( !checkFirstTimeFlow() )
                        yield break;

                    if ( !MainMenuFlowManager.TryShowScreenInFlow( p_targetScreen ) )
                    {
                        ScreensManager.ShowScreen( p_targetScreen );
                    }
                }
                else
                {
                    // If the player answered the dialog, the "unable to reach server" dialog is
                    // not shown.
                    if ( result == -1 )
                        GenericPopupController.CallDialog( GenericPopupController.DialogTypes.UnableToReachServer );

                    // Waits a frame before calling Activate on the sender button, if it is a
                    // MainMenuButton.
                    yield return null;

                    MainMenuButton button = p_sender as MainMenuButton;
                    if ( button != null )
                        button.Activate();
                }
            }
        }

        /// <summary>
        /// Returns false and does nothing for a null entry, or during a transition unless
        /// p_ignoreTransition is set; otherwise it plays the entry's announcer line, starts the
        /// action and returns true. GoToScreen only starts a coroutine, so the screen may change in
        /// later frames.
        /// </summary>
        public static bool HandleActionEntry( ActionEntry p_entry, UnityEngine.Component p_sender = null, bool p_ignoreTransition = false, bool p_interruptAnnouncer = true )
        {
            if ( p_entry == null || ( !p_ignoreTransition && IsDoingTransition ) ) return false;

            // A null or empty ActionVO plays nothing.
            PlayUIAnnouncer( p_entry.ActionVO, p_interruptAnnouncer );

            switch ( p_entry.Action )
            {
                case ENavigationAction.Back:
                {
                    MainMenuFlowManager.BackButtonClicked();
                }
                break;
                case ENavigationAction.Next:
                {
                    MainMenuFlowManager.NextButtonClicked();
                }
                break;
                case ENavigationAction.GoToScreen:
                {
                    CoroutineTools.Invoke( HandleGoToScreenRoutine( p_entry.TargetScreen, p_entry.RequireInternetConnection, p_sender ) );
                }
				break;
                case ENavigationAction.CloseScreen:
                {
                    // The flow manager gets the first chance; CloseScreen pops the history only
                    // when the flow does not take the close.
                    if ( !MainMenuFlowManager.TryCloseScreenInFlow( p_entry.TargetScreen ) )
                    {
                        ScreensManager.CloseScreen( p_entry.TargetScreen );
                    }
                }
                break;

                // The four cycle actions pass the request to the current screen as a signal, so a
                // screen must be showing.
                case ENavigationAction.CycleLeft:
                {
                    m_instance.m_currentScreen.OnCycleLeft.Dispatch();
                }
                break;

                case ENavigationAction.CycleRight:
                {
                    m_instance.m_currentScreen.OnCycleRight.Dispatch();
                }
                break;

                case ENavigationAction.CycleUp:
                {
                    m_instance.m_currentScreen.OnCycleUp.Dispatch();
                }
                break;

                case ENavigationAction.CycleDown:
                {
                    m_instance.m_currentScreen.OnCycleDown.Dispatch();
                }
                break;

                case ENavigationAction.StartGameFlow:
                {
                    MainMenuFlowManager.StartFlow( p_entry.TargetFlow );
                }
                break;

                case ENavigationAction.CustomAction:
                {
                    // With no screen showing, only the actions InternalHandleCustomAction knows
                    // about have any effect.
                    if ( m_instance.m_currentScreen == null )
                        m_instance.InternalHandleCustomAction( p_entry.CustomAction, p_sender );
                    else
                        m_instance.m_currentScreen.OnCustomAction.Dispatch( p_entry.CustomAction, p_sender );
                }
                break;
            }

            // Dispatched for every accepted entry, including GoToScreen before its coroutine
            // finishes.
            OnActionExecuted.Dispatch( p_entry );

            return true;
        }

        /// <summary>
        /// Called by the animator to advance the current screen's
        /// animation to its next step.
        /// </summary>
        public void PlayNextScreenAnimationStep()
        {
            if ( m_currentScreen != null ) m_animator.SetTrigger( "NextAnimationStep" );
        }

        #region Javascript Section

        /// <summary>
        /// This overload only activates or deactivates the three button GameObjects; interactivity
        /// and listeners are set by the three-bool overload.
        /// </summary>
        public void EnableFlowButtons()
        {
            if ( LeftFlowButton != null && CenterFlowButton != null && RightFlowButton != null )
            {
                LeftFlowButton.gameObject.SetActive( true );
                CenterFlowButton.gameObject.SetActive( true );
                RightFlowButton.gameObject.SetActive( true );
            }
        }

        public void DisableFlowButtons()
        {
            if ( LeftFlowButton != null && CenterFlowButton != null && RightFlowButton != null )
            {
                LeftFlowButton.gameObject.SetActive( false );
                CenterFlowButton.gameObject.SetActive( false );
                RightFlowButton.gameObject.SetActive( false );
            }
        }

        /// <summary>
        /// Ends a transition: the outgoing screen is despawned and released, which makes
        /// IsDoingTransition depend only on the animator, and any flow buttons held back by
        /// TransitionTo are shown. Hide* calls that reach m_previousScreen must come before this.
        /// </summary>
        public void ClearPreviousScreen()
        {
            if ( m_previousScreen != null )
            {
                m_previousScreen.Despawn();
                m_previousScreen = null;
            }

            OnPreviousScreenCleared.Dispatch();

            // The flag is not reset here, so a second call before the next transition shows the
            // same buttons again.
            if ( m_shouldShowFlowButtons )
            {
                ShowFlowButtons( m_flowButtonsToShow );
            }
        }

        /// <summary>
        /// Needs a current screen; after a transition to None m_currentScreen is null.
        /// </summary>
        public void PlayAnnouncer()
        {
            m_currentScreen.PlayAnnouncer();
        }

        public void ShowTitle()
        {
            m_currentScreen.ShowTitle();
        }

        /// <summary>
        /// The Hide methods act on the outgoing screen and need it to be uncleared.
        /// </summary>
        public void HideTitle()
        {
            m_previousScreen.HideTitle();
        }

        /// <summary>
        /// The Show methods pass an area and index to the incoming screen; each Show and Hide
        /// method sets one fixed area, because each takes only the index.
        /// </summary>
        public void ShowButtonTopLeft( int p_index )
        {
            m_currentScreen.ShowButton( ButtonArea.TopLeft, p_index );
        }
        public void ShowButtonTopRight( int p_index )
        {
            m_currentScreen.ShowButton( ButtonArea.TopRight, p_index );
        }
        public void ShowButtonBottomLeft( int p_index )
        {
            m_currentScreen.ShowButton( ButtonArea.BottomLeft, p_index );
        }
        public void ShowButtonBottomLeftUpperLayer( int p_index )
        {
            m_currentScreen.ShowButton( ButtonArea.BottomLeftUpperLayer, p_index );
        }
        public void ShowButtonBottomRight( int p_index )
        {
            m_currentScreen.ShowButton( ButtonArea.BottomRight, p_index );
        }
        public void ShowButtonBottomCenterLeft( int p_index )
        {
            m_currentScreen.ShowButton( ButtonArea.BottomCenterLeft, p_index );
        }
        public void ShowButtonBottomCenter( int p_index )
        {
            m_currentScreen.ShowButton( ButtonArea.BottomCenter, p_index );
        }
        public void ShowButtonCustomizeCaptain( int p_index )
        {
            m_currentScreen.ShowButton( ButtonArea.CustomizeCaptain, p_index );
        }
        public void ShowButtonInfoTeam( int p_index )
        {
            m_currentScreen.ShowButton( ButtonArea.InfoTeam, p_index );
        }
        public void ShowButtonRandom( int p_index )
        {
            m_currentScreen.ShowButton( ButtonArea.Random, p_index );
        }


        /// <summary>
        /// The Hide methods mirror the Show methods but act on m_previousScreen, whose buttons were
        /// moved to the previous roots in TransitionTo.
        /// </summary>
        public void HideButtonTopLeft( int p_index )
        {
            m_previousScreen.HideButton( ButtonArea.TopLeft, p_index );
        }
        public void HideButtonTopRight( int p_index )
        {
            m_previousScreen.HideButton( ButtonArea.TopRight, p_index );
        }
        public void HideButtonBottomLeft( int p_index )
        {
            m_previousScreen.HideButton( ButtonArea.BottomLeft, p_index );
        }
        public void HideButtonBottomLeftUpperLayer( int p_index )
        {
            m_previousScreen.HideButton( ButtonArea.BottomLeftUpperLayer, p_index );
        }
        public void HideButtonBottomRight( int p_index )
        {
            m_previousScreen.HideButton( ButtonArea.BottomRight, p_index );
        }
        public void HideButtonBottomCenter( int p_index )
        {
            m_previousScreen.HideButton( ButtonArea.BottomCenter, p_index );
        }
        public void HideButtonCustomizeCaptain( int p_index )
        {
            m_previousScreen.HideButton( ButtonArea.CustomizeCaptain, p_index );
        }
        public void HideButtonInfoTeam( int p_index )
        {
            m_previousScreen.HideButton( ButtonArea.InfoTeam, p_index );
        }
        public void HideButtonRandom( int p_index )
        {
            m_previousScreen.HideButton( ButtonArea.Random, p_index );
        }

        public void HideButtonBottomCenterLeft( int p_index )
        {
            m_previousScreen.HideButton( ButtonArea.BottomCenterLeft, p_index );
        }

        /// <summary>
        /// Acts on the incoming screen's cards, which go under CardsRoot.
        /// </summary>
        public void ShowCard( int p_index )
        {
            m_currentScreen.ShowCard( p_index );
        }

        /// <summary>
        /// Acts on the outgoing screen's cards, which TransitionTo moved under CardsPreviousRoot.
        /// </summary>
        public void HideCard( int p_index )
        {
            m_previousScreen.HideCard( p_index );
        }

        public void ShowArrow( int p_index )
        {
            m_currentScreen.ShowArrow( p_index );
        }

        public void HideArrow( int p_index )
        {
            m_previousScreen.HideArrow( p_index );
        }

        /// <summary>
        /// The generic Show methods forward an area and index to the incoming screen, one fixed
        /// area for each method.
        /// </summary>
        public void ShowGenericInstanceTopLeft( int p_index )
        {
            m_currentScreen.ShowGenericInstance( GenericArea.TopLeft, p_index );
        }
        public void ShowGenericInstanceTopCenter( int p_index )
        {
            m_currentScreen.ShowGenericInstance( GenericArea.TopCenter, p_index );
        }
        public void ShowGenericInstanceTopRight( int p_index )
        {
            m_currentScreen.ShowGenericInstance( GenericArea.TopRight, p_index );
        }
        public void ShowGenericInstanceLeft( int p_index )
        {
            m_currentScreen.ShowGenericInstance( GenericArea.Left, p_index );
        }
        public void ShowGenericInstanceCenter( int p_index )
        {
            m_currentScreen.ShowGenericInstance( GenericArea.Center, p_index );
        }
        public void ShowGenericInstanceRight( int p_index )
        {
            m_currentScreen.ShowGenericInstance( GenericArea.Right, p_index );
        }
        public void ShowGenericInstanceBottomLeft( int p_index )
        {
            m_currentScreen.ShowGenericInstance( GenericArea.BottomLeft, p_index );
        }
        public void ShowGenericInstanceBottomCenter( int p_index )
        {
            m_currentScreen.ShowGenericInstance( GenericArea.BottomCenter, p_index );
        }
        public void ShowGenericInstanceBottomRight( int p_index )
        {
            m_currentScreen.ShowGenericInstance( GenericArea.BottomRight, p_index );
        }
        public void ShowGenericInstanceConfigurationsLeft( int p_index )
        {
            m_currentScreen.ShowGenericInstance( GenericArea.ConfigurationsLeft, p_index );
        }
        public void ShowGenericInstanceConfigurationsRight( int p_index )
        {
            m_currentScreen.ShowGenericInstance( GenericArea.ConfigurationsRight, p_index );
        }
        public void ShowGenericInstanceConfigurationsBottomRight( int p_index )
        {
            m_currentScreen.ShowGenericInstance( GenericArea.ConfigurationsBottomRight, p_index );
        }
        public void ShowGenericActivated( int p_index )
        {
            m_currentScreen.ShowGenericActivated( p_index );
        }

        /// <summary>
        /// The generic Hide methods forward an area and index to the outgoing screen, so they must
        /// run before ClearPreviousScreen.
        /// </summary>
        public void HideGenericInstanceTopLeft( int p_index )
        {
            m_previousScreen.HideGenericInstance( GenericArea.TopLeft, p_index );
        }
        public void HideGenericInstanceTopCenter( int p_index )
        {
            m_previousScreen.HideGenericInstance( GenericArea.TopCenter, p_index );
        }
        public void HideGenericInstanceTopRight( int p_index )
        {
            m_previousScreen.HideGenericInstance( GenericArea.TopRight, p_index );
        }
        public void HideGenericInstanceLeft( int p_index )
        {
            m_previousScreen.HideGenericInstance( GenericArea.Left, p_index );
        }
        public void HideGenericInstanceCenter( int p_index )
        {
            m_previousScreen.HideGenericInstance( GenericArea.Center, p_index );
        }
        public void HideGenericInstanceRight( int p_index )
        {
            m_previousScreen.HideGenericInstance( GenericArea.Right, p_index );
        }
        public void HideGenericInstanceBottomLeft( int p_index )
        {
            m_previousScreen.HideGenericInstance( GenericArea.BottomLeft, p_index );
        }
        public void HideGenericInstanceBottomCenter( int p_index )
        {
            m_previousScreen.HideGenericInstance( GenericArea.BottomCenter, p_index );
        }
        public void HideGenericInstanceBottomRight( int p_index )
        {
            m_previousScreen.HideGenericInstance( GenericArea.BottomRight, p_index );
        }
        public void HideGenericInstanceConfigurationsLeft( int p_index )
        {
            m_previousScreen.HideGenericInstance( GenericArea.ConfigurationsLeft, p_index );
        }
        public void HideGenericInstanceConfigurationsRight( int p_index )
        {
            m_previousScreen.HideGenericInstance( GenericArea.ConfigurationsRight, p_index );
        }
        public void HideGenericInstanceConfigurationsBottomRight( int p_index )
        {
            m_previousScreen.HideGenericInstance( GenericArea.ConfigurationsBottomRight, p_index );
        }
        public void HideGenericActivated( int p_index )
        {
            m_previousScreen.HideGenericActivated( p_index );
        }

		/// <summary>
		/// Shows or hides the background flag through BGFlagController; unlike the other methods
		/// here it needs no screen.
		/// </summary>
		public void ShowBGFlag()
		{
			BGFlagController.Show ();
		}

		public void HideBGFlag()
		{
			BGFlagController.Hide ();
		}

        #endregion

	}
}
