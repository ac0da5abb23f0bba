/*
 * Runs one persistent background whose animator shows a situation through four booleans, one per
 * situation. Show and Hide come from animation signals or from static calls. Show acts only while
 * nothing is shown, picking the queued next situation or StadiumFloor. SetSituation records its
 * choice as both current and next.
 */
using UnityEngine;
using UnityEngine.UI;
using static Branevia.SuperstarSoccer.Signals.Environment;
using static Branevia.SuperstarSoccer.Signals.Input;
using Branevia.SuperstarSoccer.Animation;

namespace Branevia.SuperstarSoccer.UI.Controller
{
	public class BGFlagController : MonoBehaviour {
		private const string
			m_stadiumFloorBGBool = "ShowFloor",
			m_stadiumSkyBGBool = "ShowSky",
			m_blueFlagBGBool = "ShowFlag",
			m_grayBGBool = "ShowGray";

		public bool StartVisible;

		// Controller Variables
		private static BGFlagController m_instance;
		private Animator m_animator;
		public static BGFlagSituation CurrentSituation { get; private set; }

		private static BGFlagSituation m_nextSituation;

		/// <summary>
		/// A second copy destroys its own object, so the first one persists across scene loads.
		/// </summary>
		void Awake() {
			if (m_instance == null) {
				m_instance = this;
				DontDestroyOnLoad(this);
			} else {
				DestroyImmediate(gameObject);
				return;
			}

			m_animator = GetComponent<Animator>();
			
			if (StartVisible) Show(); else Hide();
		}

		void OnEnable()
		{
			OnAnimationSignal.AddListener(HandleAnimationSignal);
		}

		void OnDisable()
		{
			OnAnimationSignal.RemoveListener(HandleAnimationSignal);
		}

		void HandleAnimationSignal(AnimationSignal p_signal, AnimatorStateInfo p_stateInfo)
		{
			switch (p_signal) 
			{
				case AnimationSignal.ShowBGFlag:
					Show();
					break;
				case AnimationSignal.HideBGFlag:
					Hide();
					break;
			}
		}
			
		// Situation
		public static void SetNextSituation(BGFlagSituation p_situation) {
			m_nextSituation = p_situation;
		}
		public static void Show() {
			// While a situation is showing, Show does nothing, so a queued situation waits for
			// Hide and then Show.
			if (CurrentSituation == BGFlagSituation.None) {
				if (m_nextSituation == BGFlagSituation.None) m_nextSituation = BGFlagSituation.StadiumFloor;
				SetSituation(m_nextSituation);
			}
		}
		public static void Hide() {
			SetSituation( BGFlagSituation.None);
		}

		// Setup
		public static void SetSituation(BGFlagSituation p_situation) {
			if (m_instance == null) return;

			// Hide also sets next to None, so a later Show falls back to StadiumFloor unless
			// SetNextSituation is called in between.
			CurrentSituation = m_nextSituation = p_situation;

			// Each flag is true only for its own situation, so None clears all four.
			m_instance.m_animator.SetBool(m_stadiumFloorBGBool, p_situation == BGFlagSituation.StadiumFloor);
			m_instance.m_animator.SetBool(m_stadiumSkyBGBool, p_situation == BGFlagSituation.StadiumSky);
			m_instance.m_animator.SetBool(m_blueFlagBGBool, p_situation == BGFlagSituation.BlueFlag);
			m_instance.m_animator.SetBool(m_grayBGBool, p_situation == BGFlagSituation.GrayBackground);
		}
	}
}
