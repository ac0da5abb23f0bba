/*
 * Declares the global match event channels as static Strange IoC signals: loading, setup,
 * countdown, pause, overtime, goals, reset, end and quit. Any code can dispatch one or add
 * listeners without a reference to the sender, and the type arguments fix what each listener
 * receives, such as the scoring side and actor for a goal.
 */
using strange.extensions.signal.impl;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Match;


namespace Branevia.SuperstarSoccer.Signals
{


	public static class Match
	{
		/// <summary>
		/// Each signal is created once and lives for the application, so listeners stay attached
		/// until removed.
		/// </summary>
		public static Signal OnMatchLoadingFinished = new Signal();
		public static Signal OnMatchSetupFinished = new Signal();
	
		public static Signal OnMatchCountdownStart = new Signal();
		public static Signal OnMatchStart = new Signal();
	
		public static Signal OnMatchPaused = new Signal();
		public static Signal OnMatchResumed = new Signal();

		public static Signal OnMatchOvertimeStart = new Signal();
		public static Signal OnMatchExtendedOvertime = new Signal();

		public static Signal<CharacterActor, CharacterActor> OnCaptainsRunToCenter = new Signal<CharacterActor, CharacterActor>();

		public static Signal<FieldSide, CharacterActor> OnGoalScored = new Signal<FieldSide, CharacterActor>();	//< The scoreing team is at the left of the goal
		public static Signal<CharacterActor> OnGoalPoseCelebration = new Signal<CharacterActor>();	//< Parameter is the actor who scored
		
		public static Signal OnPositionsReset = new Signal();

		public static Signal OnMatchEnded = new Signal();
		public static Signal OnMatchReset = new Signal();
		public static Signal OnMatchQuit = new Signal();

		/// <summary>
		/// Carries a FieldSide and two ints; listeners must take all three in that order.
		/// </summary>
		public static Signal<FieldSide, int, int> OnMatchSubmitResults = new Signal<FieldSide, int, int>();
		public static Signal<FieldSide> OnMatchEndScreenShowResults = new Signal<FieldSide>();

		public static Signal OnMatchEndCutsceneStart = new Signal();

		public static Signal<bool> OnPause = new Signal<bool>();	//< parameter is "IsPaused"
		public static Signal<bool> OnPauseScreen = new Signal<bool>();	//< parameter is "IsShowPauseScreen"
		
        public static Signal<FieldSide, CharacterActor> OnCharacterGetFocus = new Signal<FieldSide, CharacterActor>();
        public static Signal<FieldSide, CharacterActor> OnCharacterGetPassFocus = new Signal<FieldSide, CharacterActor>();
	}
}
