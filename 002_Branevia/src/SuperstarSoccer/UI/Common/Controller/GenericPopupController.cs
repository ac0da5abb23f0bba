/*
 * Shows a single modal dialog through static calls on the last instance that woke. CallDialog
 * resolves a template or raw keys into localized title, message and option labels, enables the
 * needed buttons, stores the callback and raises the Show flag. TriggerAnswer hides the dialog and
 * passes the option index to the callback. Player 0's Cancel can answer option 1 when the template
 * allows it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Branevia.Utilities;
using static Branevia.SuperstarSoccer.Signals.Input;

namespace Branevia.SuperstarSoccer.UI.Common.Controller
{
	public class GenericPopupController : MonoBehaviour {

		/// <summary>
		/// Inspector entry that maps a DialogType to localization keys for the title, the message
		/// and one label per option button.
		/// </summary>
		[Serializable]
		public class DialogTemplateData {
			public DialogTypes DialogType;
			public string TitleKey;
			public string MessageKey;
			public string[] OptionsKeys;
			public bool ShowLoadingWheel;
			public bool BackButtonActivatesSecondOption;
		}
		/// <summary>
		/// Option indices the callback receives; Yes and Ok share button 0.
		/// </summary>
		public static class DialogOptions {
			public const int Yes = 0, No = 1, Ok = 0;
		}

		/// <summary>
		/// Values are set where each group starts, leaving gaps between groups; LeaveMatch to
		/// LeaveChampionshipMatch take 0 to 2 implicitly.
		/// </summary>
		public enum DialogTypes {
			LeaveMatch,
			LeaveChampionship,
			LeaveChampionshipMatch,
			LeaveGame = 3,

			UnableToPurchase = 9,
			PurchaseCaptain = 10,
			PurchaseItem = 11,
			RentItem = 12,
			UnableToAcquireItem = 13,

			ConnectionLost = 100,
			WaitingForOtherPlayer = 101,
			FriendLeft = 102,
			OtherPlayerLeft = 103,
			YourClientIsOutOfDate = 104,
			OtherPlayerClientIsOutOfDate = 105,
			WaitingForOtherPlayerToLoad = 106,
			TryingToReachServer = 200,
			UnableToReachServer = 201,
			RegisteringName = 300,

			NotYetImplemented = 500,

			PlayWithFriendsErrorGameCenter = 600,
			PlayWithFriendsErrorGooglePlay = 601,

			TutorialOnboardingStart = 700,
			TutorialOnboardingFinish = 701,
			TutorialStart = 702,
			TutorialFinish = 703,
		}

		
		// Public Properties
		public Text TitleLabel;
		public Text MessageLabel;
		public Text MessageLabelForOneLiner;
		public GameObject LoadingWheel;
		public List<GameObject> OptionButtons = new List<GameObject>();
		public List<Text> OptionsLabels = new List<Text>();
		public List<DialogTemplateData> DialogTemplates = new List<DialogTemplateData>();

		// Private Properties
		private static GenericPopupController m_instance = null;
		/// <summary>
		/// Static so the static API can reach the instance's animator without passing the instance
		/// around.
		/// </summary>
		private static Animator m_animator;
		private static Action<int> m_callback;
		private static bool m_backButtonActivatesSecondOption;
		/// <summary>
		/// True from CallDialog until one frame after Hide; other components check it so they
		/// ignore input while a dialog is up.
		/// </summary>
		public static bool IsVisible { get; private set; }

		[Header("Testing")]
		public string TestTitleKey;
		public string TestMessageKey;
		public List<string> TestOptionKeys = new List<string>();

		void Awake()
		{
			m_instance = this;
			m_animator = GetComponent<Animator>();
		}

		void OnEnable()
		{
			OnUIAction.AddListener(HandleUIAction);
		}

		void OnDisable()
		{
			OnUIAction.RemoveListener(HandleUIAction);
		}

		void HandleUIAction(int p_playerID, UIAction p_action)
		{
			// Only player 0's Cancel counts, and only while a dialog is visible and its template
			// asked for it; option 1 is No in DialogOptions.
			if(p_playerID==0 && p_action==UIAction.Cancel)
				if(IsVisible && m_backButtonActivatesSecondOption)
					TriggerAnswer(1);
		}

		/// <summary>
		/// Passes a null callback and an empty format array, so the message must have no
		/// placeholders.
		/// </summary>
		public static void CallDialog(DialogTypes p_dialogType){ CallDialog(p_dialogType, null); }
		public static void CallDialog(DialogTypes p_dialogType, Action<int> p_callback, params string[] p_formatParams) {
			CallDialog(p_dialogType, p_callback, false, p_formatParams);
		}
		public static void CallDialog(DialogTypes p_dialogType, Action<int> p_callback, bool p_showLoadingWheel, params string[] p_formatParams) {
			if(m_instance==null) return;
			// The first template with a matching type wins; with no match, nothing is shown and
			// the callback never runs.
			for (int i = 0; i < m_instance.DialogTemplates.Count; i++) {
				DialogTemplateData data = m_instance.DialogTemplates[i];
				if(data.DialogType==p_dialogType) {
					CallDialog(p_callback, data.TitleKey, data.MessageKey, data.OptionsKeys, p_showLoadingWheel, p_formatParams);
					// Set after the call because the inner CallDialog resets the flag to false;
					// swapping the order would lose it.
					m_backButtonActivatesSecondOption = data.BackButtonActivatesSecondOption;
					break;
				}
			}
		}

		public static void CallDialog(Action<int> p_callback, string p_titleKey, string p_messageKey, 
			params string[] p_optionsKey) 
		{
			CallDialog(p_callback, p_titleKey, p_messageKey, false, p_optionsKey);
		}

		public static void CallDialog(Action<int> p_callback, string p_titleKey, string p_messageKey, 
			bool p_showLoadingWheel, params string[] p_optionsKey) 
		{
			CallDialog(p_callback, p_titleKey, p_messageKey, p_optionsKey, p_showLoadingWheel);
		}

		public static void CallDialog(Action<int> p_callback, string p_titleKey, string p_messageKey, 
			string[] p_optionsKey, params string[] p_formatParams) 
		{
			CallDialog(p_callback, p_titleKey, p_messageKey, p_optionsKey, false, p_formatParams);
		}

		public static void CallDialog(Action<int> p_callback, string p_titleKey, string p_messageKey, 
			string[] p_optionsKey, bool p_showLoadingWheel, params string[] p_formatParams) {
			if(m_instance==null) return;

			// Buttons past the option count are hidden, so two options on three buttons shows 0
			// and 1 and hides 2.
			for(int i=0; i<m_instance.OptionButtons.Count; i++) {
				if(i<p_optionsKey.Length) ShowButton(i);
				else HideButton(i);
			}

			if(m_instance.LoadingWheel!=null) m_instance.LoadingWheel.SetActive(p_showLoadingWheel);
				
			// string.Format throws if the localized message has more placeholders than there are
			// format parameters.
			string msg = string.Format(TextLocalization.Get(p_messageKey), p_formatParams);
			// The loading wheel layout uses the one-line label in place of the regular message
			// label.
			if(p_showLoadingWheel) {
				m_instance.MessageLabel.gameObject.SetActive(false);
				m_instance.MessageLabelForOneLiner.gameObject.SetActive(true);
				m_instance.MessageLabelForOneLiner.text = msg;
			} else {
				m_instance.MessageLabelForOneLiner.gameObject.SetActive(false);
				m_instance.MessageLabel.gameObject.SetActive(true);
				m_instance.MessageLabel.text = msg;
			}
			m_instance.TitleLabel.text = TextLocalization.Get(p_titleKey);

			// OptionsLabels needs at least as many entries as there are options, or indexing
			// throws.
			for(int i=0; i<p_optionsKey.Length; i++)
				m_instance.OptionsLabels[i].text = TextLocalization.Get(p_optionsKey[i]);

			m_callback = p_callback;
			// Reset here so an earlier template's setting doesn't carry over.
			m_backButtonActivatesSecondOption = false;
			m_animator.SetBool("Show", true);
			IsVisible = true;
		}
		
		
		/// <summary>
		/// Clamps the index to the button range, so with three buttons 5 becomes 2 and -1 becomes
		/// 0; an empty list still throws.
		/// </summary>
		public static void ShowButton(int p_index = 0){
			p_index = Mathf.Clamp(p_index, 0, m_instance.OptionButtons.Count-1);
			m_instance.OptionButtons[p_index].SetActive(true);	
		}


		public static void HideButton(int p_index = 0){
			p_index = Mathf.Clamp(p_index, 0, m_instance.OptionButtons.Count-1);
			m_instance.OptionButtons[p_index].SetActive(false);	
		}

		public static void Hide(){
			if(m_instance==null) return;
			m_animator.SetBool("Show", false);
			// IsVisible drops one frame later, and only if no new CallDialog set Show again in the
			// meantime, so a dialog opened from an answer callback stays visible.
			CoroutineTools.InvokeNextFrame(()=>{ if(!m_animator.GetBool("Show")) IsVisible=false; });
		}

		/// <summary>
		/// The callback runs after Hide is called.
		/// </summary>
		public void TriggerAnswer(int p_option){
			// Hiding before invoking lets the callback open another dialog, which sets Show again
			// before the deferred visibility check runs.
			Action<int> callback = m_callback;
			Hide();
			if(callback!=null)
				callback.Invoke(p_option);
		}
		
		/// <summary>
		/// Inspector helper that opens a dialog from the Test fields and logs the chosen index.
		/// </summary>
		[ContextMenu("Execute test")]
		void ExecuteTest()
		{
			CallDialog(opt => {
				Debug.LogFormat("Answer: {0}", opt);
			}, TestTitleKey, TestMessageKey, TestOptionKeys.ToArray());
		}
	}
}
