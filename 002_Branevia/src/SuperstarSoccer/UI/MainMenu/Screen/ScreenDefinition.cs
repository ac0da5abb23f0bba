/*
 * Describes one main-menu screen as inspector data and builds it at runtime through a
 * ScreensManager found on this object or an ancestor. Lists of ActionEntry subclasses say which
 * buttons, cards, arrows and generic items the screen has and what each does when used. Spawn asks
 * the manager for instances of all of them and records them. The Show and Hide methods then
 * animate single elements and attach or detach their click handlers, and Despawn returns or
 * destroys everything. Clicks are mapped back to their entry by area and type and handed to
 * ScreensManager.HandleActionEntry, and signals let other components react around spawning and
 * despawning.
 */
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Input;
using static Branevia.SuperstarSoccer.Signals.Input;
using Branevia.SuperstarSoccer.UI.Controller;
using Branevia.SuperstarSoccer.UI.Component;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using Branevia.Utilities;
using strange.extensions.signal.impl;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Screen
{
    #region Data Structures
    /// <summary>
    /// Inspector data for one user action: the navigation action it performs and, depending on that
    /// action, the screen, game flow or custom action it targets. The card, button, arrow and
    /// generic entries below inherit these fields, and every click path in ScreenDefinition ends by
    /// passing an entry of this type to ScreensManager.HandleActionEntry.
    /// </summary>
    [Serializable]
    public class ActionEntry
    {
        public ENavigationAction Action;
        public EScreenType TargetScreen;
        public EFlowType TargetFlow;
        public ECustomAction CustomAction;
        public bool RequireInternetConnection = false;
        /// <summary>
        /// When not UIAction.None on a button entry, Spawn adds a JoystickButtonComponent bound to
        /// this action to the button instance made from the entry.
        /// </summary>
        public UIAction JoystickAction;
        public string ActionVO = string.Empty;

        /// <summary>
        /// Each access builds a new entry, so a caller can change the returned object without
        /// affecting what later callers get.
        /// </summary>
        public static ActionEntry DefaultEmpty
        {
            get
            {
                ActionEntry l_entry = new ActionEntry();
                l_entry.Action = ENavigationAction.None;
                return l_entry;
            }
        }

        /// <summary>
        /// Like DefaultEmpty, returns a fresh entry on each access with only Action set and every
        /// other field at its default.
        /// </summary>
        public static ActionEntry DefaultBack
        {
            get
            {
                return new ActionEntry() { Action = ENavigationAction.Back };
            }
        }

        public static ActionEntry DefaultNext
        {
            get
            {
                return new ActionEntry() { Action = ENavigationAction.Next };
            }
        }
    }
    #endregion

    /*=========================================================================
	 * 
	 * Screen Definition Class
	 *  
	 =========================================================================*/
    public class ScreenDefinition : MonoBehaviour
    {
        #region Public Properties and Attributes
        public EScreenType ScreenType;
        /// <summary>
        /// Spawn creates a title only when this key is neither null nor empty, and hands the key to
        /// the MainMenuTitle found under the title instance.
        /// </summary>
        public string ScreenTitleKey = "screen_title_example";
        public bool ShowTitleInUpperLayer = false; // if the title grows we may need a layer above the loaded screen in order to be visible
        public bool SetBackgroundMode = false;
        public bool SetBackgroundModeAsNext = false;
        public bool ShowCoins = false;
        public bool ShowPlayerStats = false;
        /// <summary>
        /// Passed to ScreensManager.PlayUIAnnouncer by PlayAnnouncer.
        /// </summary>
        public string ScreenAnnouncerAudioName = string.Empty;
        public BGFlagSituation BackgroundMode = BGFlagSituation.StadiumFloor;
        public ScreenFlowButtons DefaultFlowButtons = ScreenFlowButtons.None;

        /// <summary>
        /// When set, Start calls Spawn with no screen data and with cards shown automatically, so
        /// the screen builds itself without another caller.
        /// </summary>
        [Header("Testing")]
        public bool SpawnOnStart = false;

        /// <summary>
        /// Buttons are grouped by area. ShowButton and HideButton reach only the first group with a
        /// given area, while clicks and SetButtonsRoot look at every group with that area.
        /// </summary>
        public List<ButtonListEntry> Buttons = new List<ButtonListEntry>();
        public List<CardEntry> Cards = new List<CardEntry>();
        public List<ArrowEntry> Arrows = new List<ArrowEntry>();
        public List<GenericListEntry> GenericInstantiateItems = new List<GenericListEntry>();
        public List<GameObject> GenericActivateItems = new List<GameObject>();

        /// <summary>
        /// OnBeforeSpawn and OnSpawn bracket Spawn and carry the same data argument, which is null
        /// when Spawn is called without one, as from Start.
        /// </summary>
        public Signal<BaseScreenData> OnBeforeSpawn = new Signal<BaseScreenData>();
        public Signal<BaseScreenData> OnSpawn = new Signal<BaseScreenData>();
        /// <summary>
        /// Dispatched by Disable, not by Despawn.
        /// </summary>
        public Signal OnDespawn = new Signal();
        /// <summary>
        /// Dispatched whenever the manager's OnPreviousScreenCleared fires, through the listener
        /// added in Awake.
        /// </summary>
        public Signal OnFinishedShowingScreen = new Signal();
        public Signal OnCycleLeft = new Signal();
        public Signal OnCycleRight = new Signal();
        public Signal OnCycleUp = new Signal();
        public Signal OnCycleDown = new Signal();
        public Signal<ECustomAction, UnityEngine.Component> OnCustomAction = new Signal<ECustomAction, UnityEngine.Component>();
        #endregion

        #region Public Methods
        [Serializable]
        public class ButtonEntry : ActionEntry
        {
            public ButtonType Type;
        }

        /// <summary>
        /// Spawn fills InstantiatedButtons in the same order as Buttons, so index q in one list
        /// matches index q in the other; ShowButton reads the Type of Buttons[q] for the instance
        /// at InstantiatedButtons[q]. The instance list is NonSerialized so runtime objects are not
        /// saved with the inspector data.
        /// </summary>
        [Serializable]
        public class ButtonListEntry
        {
            public ButtonArea Area;
            public List<ButtonEntry> Buttons = new List<ButtonEntry>();

            [NonSerialized]
            public List<GameObject> InstantiatedButtons = new List<GameObject>();
        }

        [Serializable]
        public class CardEntry : ActionEntry
        {
            /// <summary>
            /// The type a clicked card reports; GetCardInfo maps it back to the first entry with
            /// this type.
            /// </summary>
            public CardType Type;
            public bool HideForMobile = false;
            public bool HideForAndroid = false;
        }

        [Serializable]
        public class ArrowEntry : ActionEntry
        {
            public ArrowArea Area;
            public ArrowType Type;
            
            /// <summary>
            /// Filled by Spawn from the manager's ActivateArrow and cleared by Despawn; while null,
            /// ShowArrow and HideArrow do nothing for this entry.
            /// </summary>
            [NonSerialized]
            public MainMenuArrow Arrow;
        }

        [Serializable]
        public class GenericEntry : ActionEntry
        {
            public GenericType Type;
            /// <summary>
            /// Passed to the manager's InstantiateGeneric for this area on every Spawn; each
            /// resulting instance is destroyed by Despawn.
            /// </summary>
            public GameObject Item;
        }

        [Serializable]
        public class GenericListEntry
        {
            public GenericArea Area;
            public List<GenericEntry> Items;

            [NonSerialized]
            public List<GameObject> InstantiatedItems = new List<GameObject>();
        }

        /// <summary>
        /// InstantiatedCards and m_instantiatedCardIndices are parallel: entry k of the second is
        /// the position in Cards of the instance at entry k of the first. Both are filled in Spawn
        /// and cleared together in Despawn.
        /// </summary>
        public List<GameObject> InstantiatedCards = new List<GameObject>();
        /// <summary>
        /// Set only when Spawn created a title; ShowTitle and HideTitle return early while it is
        /// null.
        /// </summary>
        private GameObject m_instantiatedTitle;
        private List<int> m_instantiatedCardIndices = new List<int>();

        public void PlayNextScreenAnimationStep()
        {
            m_manager.PlayNextScreenAnimationStep();
        }

        public void PlayAnnouncer()
        {
            ScreensManager.PlayUIAnnouncer(ScreenAnnouncerAudioName, true);
        }
        #endregion

        #region Properties and Attributes
        protected ScreensManager m_manager { get; private set; }
        #endregion

        #region Engine Methods
        /// <summary>
        /// GetComponentInParent searches this object and then its ancestors. A ScreensManager must
        /// be found there, because this listener and every spawn, free and animation call go
        /// through m_manager. Awake runs before Start, so SpawnOnStart can rely on it.
        /// </summary>
        private void Awake()
        {
            m_manager = GetComponentInParent<ScreensManager>();
            m_manager.OnPreviousScreenCleared.AddListener(FinishedShowingScreen);
        }

        private void Start()
        {
            if (SpawnOnStart)
            {
                Spawn(null, true);
            }
        }
        #endregion

        #region Methods
        private void FinishedShowingScreen()
        {
            OnFinishedShowingScreen.Dispatch();
        }

        /// <summary>
        /// Builds the configured elements in a fixed order: title, buttons, cards, card navigation,
        /// arrows, instantiated generics, activated generics, then the coin and stats views. Only
        /// cards can be shown automatically here; the title, buttons, arrows and generics are left
        /// to ShowTitle, ShowButton, ShowArrow and the generic Show methods. Calling Spawn again
        /// without Despawn appends new instances to the existing lists.
        /// </summary>
        public void Spawn(BaseScreenData p_data = null, bool p_autoSpawnComponents = false)
        {
            OnBeforeSpawn.Dispatch(p_data);

            // title
            if (!string.IsNullOrEmpty(ScreenTitleKey))
            {
                // A null result from the manager leaves m_instantiatedTitle null, and the title is
                // then skipped everywhere.
                m_instantiatedTitle = m_manager.InstantiateTitle(ShowTitleInUpperLayer);

                if (m_instantiatedTitle != null)
                {
                    m_instantiatedTitle.GetComponentInChildren<MainMenuTitle>().LocalizationKey = ScreenTitleKey;
                }
            }

            for (int i = 0; i < Buttons.Count; i++)
            {
                for (int q = 0; q < Buttons[i].Buttons.Count; q++)
                {
                    GameObject l_button = m_manager.InstantiateButton(Buttons[i].Area);
                    // Stored at the same index as its ButtonEntry so ShowButton can pair the
                    // instance with the entry's Type.
                    Buttons[i].InstantiatedButtons.Add(l_button);

                    UIAction l_uiAction = Buttons[i].Buttons[q].JoystickAction;
                    if (l_uiAction != UIAction.None)
                    {
                        JoystickButtonComponent l_buttonComponent = l_button.AddComponent<JoystickButtonComponent>();
                        l_buttonComponent.UpdateAction(l_uiAction);
                    }
                }
            }

            GameObject l_firstCard = null;
            for (int i = 0; i < Cards.Count; i++)
            {
                // A card with HideForMobile or HideForAndroid set is skipped here on the matching
                // platform, so no instance exists for it and InstantiatedCards can be shorter
                // than Cards.
                if (Cards[i].HideForMobile && Application.isMobilePlatform)
                {
                    continue;
                }
                if (Cards[i].HideForAndroid && Application.platform == RuntimePlatform.Android)
                {
                    continue;
                }

                var l_card = m_manager.InstantiateCard();
                InstantiatedCards.Add(l_card);
                // Records which Cards entry this instance came from, since skipped cards shift
                // positions between the two lists.
                m_instantiatedCardIndices.Add(i);

                // The first card actually created, not necessarily Cards[0], becomes the joystick
                // focus below.
                if (l_firstCard == null)
                {
                    l_firstCard = l_card;
                }

                if (p_autoSpawnComponents)
                {
                    // The delay counts back from the end of Cards: with 3 cards and none skipped,
                    // card 2 shows at once, card 1 after 0.7 s and card 0 after 1.4 s. The delay
                    // uses the position in Cards while l_index is the position among instances, so
                    // a skipped card leaves its 0.7 s slot empty. l_index is a new local on each
                    // pass, so each delayed call shows its own card.
                    int l_index = InstantiatedCards.Count - 1;
                    int l_reverseIndex = (Cards.Count - 1) - i;

                    CoroutineTools.InvokeLater(l_reverseIndex * 0.7f, () => ShowCard(l_index));
                }
            }

            for (int i = 0; i < InstantiatedCards.Count; i++)
            {
                NavigationElementComponent l_navigationElement = InstantiatedCards[i].GetComponent<NavigationElementComponent>();
                if (l_navigationElement != null)
                {
                    // Left and right targets wrap around the instantiated cards. With 4 cards, card
                    // 0 points left to 3 and card 3 points right to 0.
                    l_navigationElement.OnLeft.CardTargetIndex = (i - 1 + InstantiatedCards.Count) % InstantiatedCards.Count;
                    // With one card both expressions give 0, so left and right lead back to the
                    // same card.
                    l_navigationElement.OnRight.CardTargetIndex = (i + 1) % InstantiatedCards.Count;
                }
            }

            // Focus moves to the first created card only when joystick input is in use and that
            // card has a NavigationElementComponent.
            if (UIInputManager.UseJoystickInput && l_firstCard != null && l_firstCard.GetComponent<NavigationElementComponent>() != null)
            {
                NavigationElementComponent.SetCurrentTarget(l_firstCard.GetComponent<NavigationElementComponent>());
            }

            for (int i = 0; i < Arrows.Count; i++)
            {
                // A null result leaves Arrow unset, and ShowArrow and HideArrow then skip this
                // entry.
                GameObject l_arrow = m_manager.ActivateArrow(Arrows[i].Area, Arrows[i].Type);
                if (l_arrow != null)
                {
                    Arrows[i].Arrow = l_arrow.GetComponent<MainMenuArrow>();
                }
            }

            for (int i = 0; i < GenericInstantiateItems.Count; i++)
            {
                GenericListEntry l_entry = GenericInstantiateItems[i];

                for (int q = 0; q < l_entry.Items.Count; q++)
                {
                    GameObject l_generic = m_manager.InstantiateGeneric(l_entry.Items[q].Item, l_entry.Area);

                    // A MainMenuGeneric is added when the root lacks one, so Initialize always has
                    // a component to receive this screen and the item's entry.
                    MainMenuGeneric l_component = l_generic.GetComponent<MainMenuGeneric>();
                    if (l_component == null)
                    {
                        l_component = l_generic.AddComponent<MainMenuGeneric>();
                    }

                    l_component.Initialize(this, GenericInstantiateItems[i].Items[q]);

                    l_entry.InstantiatedItems.Add(l_generic);
                }
            }

            for (int i = 0; i < GenericActivateItems.Count; i++)
            {
                GameObject l_generic = m_manager.ActivateGeneric(GenericActivateItems[i]);

                MainMenuGeneric l_component = l_generic.GetComponent<MainMenuGeneric>();
                if (l_component == null)
                {
                    l_component = l_generic.AddComponent<MainMenuGeneric>();
                }

                // Activated items get no entry, so they carry no action of their own.
                l_component.Initialize(this, null);
            }

            // The coin and stats views are static and shared, so every spawn sets them explicitly;
            // a screen that does not want them hides them even if they are currently shown.
            if (ShowCoins)
            {
                PlayerCoinsView.Show(true);
            }
            else
            {
                PlayerCoinsView.Hide();
            }

            if (ShowPlayerStats)
            {
                PlayerStatsComponent.Show(true);
            }
            else
            {
                PlayerStatsComponent.Hide();
            }

            OnSpawn.Dispatch(p_data);
        }

        /// <summary>
        /// Returns the first group whose Area matches, or null; later groups with the same area are
        /// never returned.
        /// </summary>
        private ButtonListEntry GetButtonsForArea(ButtonArea p_area)
        {
            for (int i = 0; i < Buttons.Count; i++)
            {
                if (Buttons[i].Area == p_area)
                {
                    return Buttons[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Same first-match lookup as GetButtonsForArea, over GenericInstantiateItems.
        /// </summary>
        private GenericListEntry GetGenericInstancesForArea(GenericArea p_area)
        {
            for (int i = 0; i < GenericInstantiateItems.Count; i++)
            {
                if (GenericInstantiateItems[i].Area == p_area)
                {
                    return GenericInstantiateItems[i];
                }
            }

            return null;
        }

        public void ShowTitle()
        {
            if (m_instantiatedTitle == null)
            {
                return;
            }

            MainMenuTitle l_title = m_instantiatedTitle.GetComponentInChildren<MainMenuTitle>();
            l_title.Show();
        }

        public void HideTitle()
        {
            if (m_instantiatedTitle == null)
            {
                return;
            }

            MainMenuTitle l_title = m_instantiatedTitle.GetComponentInChildren<MainMenuTitle>();
            l_title.Hide();
        }

        /// <summary>
        /// p_index counts buttons within the area's group, and an index at or past the count
        /// returns silently. With p_direct the instance is only activated, with no Show animation
        /// and no click listener added; otherwise the button is shown with its area and type and
        /// its clicks are routed to HandleButtonClick.
        /// </summary>
        public void ShowButton(ButtonArea p_area, int p_index, bool p_direct = false)
        {
            var l_buttonList = GetButtonsForArea(p_area);
            if (l_buttonList == null || p_index >= l_buttonList.InstantiatedButtons.Count)
            {
                return;
            }

            if (p_direct)
            {
                GameObject l_instance = l_buttonList.InstantiatedButtons[p_index];
                
                l_instance.SetActive(true);
            }
            else
            {
                MainMenuButton l_button = l_buttonList.InstantiatedButtons[p_index].GetComponentInChildren<MainMenuButton>();

                l_button.Show(p_area, l_buttonList.Buttons[p_index].Type);
                l_button.OnClick.AddListener(HandleButtonClick);
            }
        }

        /// <summary>
        /// Mirrors ShowButton: the direct path only deactivates the instance and leaves any
        /// listener attached, while the animated path hides the button and removes the listener.
        /// </summary>
        public void HideButton(ButtonArea p_area, int p_index, bool p_direct = false)
        {
            var l_buttonList = GetButtonsForArea(p_area);
            if (l_buttonList == null || p_index >= l_buttonList.InstantiatedButtons.Count)
            {
                return;
            }

            if (p_direct)
            {
                GameObject l_instance = l_buttonList.InstantiatedButtons[p_index];
                
                l_instance.SetActive(false);
            }
            else
            {
                MainMenuButton l_button = l_buttonList.InstantiatedButtons[p_index].GetComponentInChildren<MainMenuButton>();

                l_button.Hide();
                l_button.OnClick.RemoveListener(HandleButtonClick);
            }
        }

        /// <summary>
        /// p_index is a position in InstantiatedCards, not in Cards; the two differ once a card has
        /// been skipped for the platform.
        /// </summary>
        public void ShowCard(int p_index)
        {
            if (p_index >= InstantiatedCards.Count)
            {
                return;
            }

            MainMenuCard l_card = InstantiatedCards[p_index].GetComponentInChildren<MainMenuCard>();
            
            // The card type is read from the Cards entry that this instance was created from.
            l_card.Show(Cards[m_instantiatedCardIndices[p_index]].Type);
            l_card.OnClick.AddListener(HandleCardClick);
        }

        public void HideCard(int p_index)
        {
            if (p_index >= InstantiatedCards.Count)
            {
                return;
            }

            MainMenuCard l_card = InstantiatedCards[p_index].GetComponentInChildren<MainMenuCard>();
            
            l_card.Hide();
            l_card.OnClick.RemoveListener(HandleCardClick);
        }

        /// <summary>
        /// p_index is a position in Arrows; an arrow that was not activated in Spawn, or was
        /// cleared by Despawn, is ignored.
        /// </summary>
        public void ShowArrow(int p_index)
        {
            if (p_index >= Arrows.Count)
            {
                return;
            }

            MainMenuArrow l_arrow = Arrows[p_index].Arrow;
            if (l_arrow == null)
            {
                return;
            }

            l_arrow.gameObject.SetActive(true);
            l_arrow.Show(Arrows[p_index].Area, Arrows[p_index].Type);
            l_arrow.OnClick.AddListener(HandleArrowClick);
        }

        public void HideArrow(int p_index)
        {
            if (p_index >= Arrows.Count)
            {
                return;
            }

            MainMenuArrow l_arrow = Arrows[p_index].Arrow;
            if (l_arrow == null)
            {
                return;
            }

            l_arrow.Hide();
            l_arrow.OnClick.RemoveListener(HandleArrowClick);
        }

        /// <summary>
        /// p_index counts instances in the first group for the area, in the order Spawn created
        /// them.
        /// </summary>
        public void ShowGenericInstance(GenericArea p_area, int p_index)
        {
            var l_entry = GetGenericInstancesForArea(p_area);
            if (l_entry == null)
            {
                return;
            }

            if (p_index >= l_entry.InstantiatedItems.Count)
            {
                return;
            }

            GameObject l_object = l_entry.InstantiatedItems[p_index];
            GenericShow(l_object);
        }

        public void HideGenericInstance(GenericArea p_area, int p_index)
        {
            var l_entry = GetGenericInstancesForArea(p_area);
            if (l_entry == null)
            {
                return;
            }

            if (p_index >= l_entry.InstantiatedItems.Count)
            {
                return;
            }

            GameObject l_object = l_entry.InstantiatedItems[p_index];
            GenericHide(l_object);
        }

        /// <summary>
        /// p_index is a position in GenericActivateItems, and the listed object itself is used
        /// rather than the object the manager's ActivateGeneric returned in Spawn.
        /// </summary>
        public void ShowGenericActivated(int p_index)
        {
            if (p_index >= GenericActivateItems.Count)
            {
                return;
            }

            GameObject l_object = GenericActivateItems[p_index];
            GenericShow(l_object);
        }

        public void HideGenericActivated(int p_index)
        {
            if (p_index >= GenericActivateItems.Count)
            {
                return;
            }

            GameObject l_object = GenericActivateItems[p_index];
            GenericHide(l_object);
        }

        /// <summary>
        /// Unlike GenericHide, this adds a MainMenuGeneric when none is found on the object or its
        /// children; such a component has not gone through Initialize.
        /// </summary>
        private void GenericShow(GameObject p_object)
        {
            MainMenuGeneric l_generic = p_object.GetComponentInChildren<MainMenuGeneric>();
            if (l_generic == null)
            {
                l_generic = p_object.AddComponent<MainMenuGeneric>();
            }

            l_generic.Show();
        }

        private void GenericHide(GameObject p_object)
        {
            MainMenuGeneric l_generic = p_object.GetComponentInChildren<MainMenuGeneric>();
            if (l_generic != null)
            {
                l_generic.Hide();
            }
        }

        /// <summary>
        /// Only dispatches OnDespawn; no element is freed or hidden here, that is left to Despawn.
        /// </summary>
        public void Disable()
        {
            OnDespawn.Dispatch();
        }

        /// <summary>
        /// Undoes Spawn: the title, buttons and cards go back to the manager, arrows are
        /// deactivated and forgotten, instantiated generics are terminated and destroyed, and
        /// activated generics are deactivated and terminated. Each instance list is cleared, so a
        /// later Spawn starts from empty lists.
        /// </summary>
        public void Despawn()
        {
            m_manager.FreeTitle(m_instantiatedTitle);

            for (int i = 0; i < Buttons.Count; i++)
            {
                for (int q = 0; q < Buttons[i].InstantiatedButtons.Count; q++)
                {
                    m_manager.FreeButton(Buttons[i].InstantiatedButtons[q]);
                }
                
                Buttons[i].InstantiatedButtons.Clear();
            }

            for (int i = 0; i < InstantiatedCards.Count; i++)
            {
                m_manager.FreeCard(InstantiatedCards[i]);
            }

            InstantiatedCards.Clear();
            // Cleared together with InstantiatedCards to keep the two lists paired.
            m_instantiatedCardIndices.Clear();

            for (int i = 0; i < Arrows.Count; i++)
            {
                if (Arrows[i].Arrow != null)
                {
                    Arrows[i].Arrow.gameObject.SetActive(false);
                    Arrows[i].Arrow = null;
                }
            }

            for (int i = 0; i < GenericInstantiateItems.Count; i++)
            {
                for (int q = 0; q < GenericInstantiateItems[i].InstantiatedItems.Count; q++)
                {
                    GameObject l_instance = GenericInstantiateItems[i].InstantiatedItems[q];
                    MainMenuGeneric l_component = l_instance.GetComponentInChildren<MainMenuGeneric>();

                    if (l_component != null)
                    {
                        l_component.Terminate();
                    }

                    // Instantiated generics are destroyed rather than handed back to the manager,
                    // so the next Spawn creates new ones.
                    Destroy(l_instance);
                }

                GenericInstantiateItems[i].InstantiatedItems.Clear();
            }

            for (int i = 0; i < GenericActivateItems.Count; i++)
            {
                // These objects belong to the screen and are only deactivated, so they stay in the
                // list for the next Spawn.
                GenericActivateItems[i].SetActive(false);

                MainMenuGeneric l_component = GenericActivateItems[i].GetComponentInChildren<MainMenuGeneric>();
                if (l_component != null)
                {
                    l_component.Terminate();
                }
            }
        }

        /// <summary>
        /// First match wins: if two cards share a type, clicks on either resolve to the earlier
        /// entry. Returns null when no entry has the type.
        /// </summary>
        private CardEntry GetCardInfo(CardType p_type)
        {
            for (int i = 0; i < Cards.Count; i++)
            {
                if (Cards[i].Type == p_type)
                {
                    return Cards[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Searches every group with the matching area, unlike GetButtonsForArea, and returns the
        /// first button of the given type or null.
        /// </summary>
        private ButtonEntry GetButtonInfo(ButtonArea p_area, ButtonType p_type)
        {
            for (int i = 0; i < Buttons.Count; i++)
            {
                if (Buttons[i].Area == p_area)
                {
                    for (int q = 0; q < Buttons[i].Buttons.Count; q++)
                    {
                        if (Buttons[i].Buttons[q].Type == p_type)
                        {
                            return Buttons[i].Buttons[q];
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Both area and type must match; returns the first such entry or null.
        /// </summary>
        private ArrowEntry GetArrowInfo(ArrowArea p_area, ArrowType p_type)
        {
            for(int i = 0; i < Arrows.Count; i++)
            {
                if (Arrows[i].Area == p_area && Arrows[i].Type == p_type)
                {
                    return Arrows[i];
                }
            }

            return null;
        }

        private void HandleCardClick(CardType p_type)
        {
            var l_entry = GetCardInfo(p_type);

            HandleActionEntry(l_entry);
        }

        /// <summary>
        /// The button is deactivated only when the manager returns true and the entry's action is
        /// one of the five listed; for any other action it stays active.
        /// </summary>
        private void HandleButtonClick(MainMenuButton p_button, ButtonArea p_area, ButtonType p_type)
        {
            var l_entry = GetButtonInfo(p_area, p_type);

            bool l_shouldDeactivate = HandleActionEntry(l_entry, p_button);
            if (l_shouldDeactivate)
            {
                switch(l_entry.Action)
                {
                    case ENavigationAction.Back: 
                    case ENavigationAction.Next:
                    case ENavigationAction.GoToScreen:
                    case ENavigationAction.StartGameFlow:
                    case ENavigationAction.CustomAction:
                        p_button.Deactivate();
                        break;
                }
            }
        }

        private void HandleArrowClick(ArrowArea p_area, ArrowType p_type)
        {
            var l_entry = GetArrowInfo(p_area, p_type);
            
            HandleActionEntry(l_entry);
        }

        /// <summary>
        /// Public path for a caller holding its own entry to run it through the same handling as
        /// card, button and arrow clicks.
        /// </summary>
        public void HandleGenericInstance(ActionEntry p_action)
        {
            HandleActionEntry(p_action);
        }

        /// <summary>
        /// SetParent with one argument keeps each card's world position, so cards change parent
        /// without moving on screen.
        /// </summary>
        public void SetCardsRoot(Transform p_root)
        {
            for (int q = 0; q < InstantiatedCards.Count; q++)
            {
                InstantiatedCards[q].transform.SetParent(p_root);
            }
        }

        /// <summary>
        /// Every click path ends here with the same two fixed flags; the bool result is what
        /// HandleButtonClick uses to decide whether to deactivate the button.
        /// </summary>
        private bool HandleActionEntry(ActionEntry p_entry, UnityEngine.Component p_sender = null)
        {
            return ScreensManager.HandleActionEntry(p_entry, p_sender, false, true);
        }

        /// <summary>
        /// Unlike ShowButton, this reparents the instances of every group with the given area,
        /// keeping their world positions.
        /// </summary>
        public void SetButtonsRoot(ButtonArea p_area, Transform p_root)
        {
            for (int i = 0; i < Buttons.Count; i++)
            {
                if (Buttons[i].Area == p_area)
                {
                    for (int q = 0; q < Buttons[i].InstantiatedButtons.Count; q++)
                    {
                        Buttons[i].InstantiatedButtons[q].transform.SetParent(p_root);
                    }
                }
            }
        }

        #endregion
    }

    #region Serializable Classes
    /// <summary>
    /// Pairs a set of EScreenInformation flags, edited through the EnumFlags attribute, with the
    /// ActionEntry that goes with them.
    /// </summary>
    [Serializable]
    public class StartingActions
    {
        [EnumFlags(EnumFlagAttributeOption.Vertical, true)]
        public EScreenInformation Condition;

        public ActionEntry Action;
    }

    #endregion
}
