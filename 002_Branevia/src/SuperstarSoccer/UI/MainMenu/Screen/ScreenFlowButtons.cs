using System;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Screen
{
	/// <summary>
	/// The left, centre and right flow buttons of a screen. The presets are built anew on each
	/// read, so callers can copy one and change a button without touching the others.
	/// </summary>
	[Serializable]
	public class ScreenFlowButtons
	{
		public FlowButtonSetup LeftButton;
		public FlowButtonSetup CenterButton;
		public FlowButtonSetup RightButton;

		public ScreenFlowButtons(FlowButtonSetup p_left, FlowButtonSetup p_right) : this(p_left, FlowButtonSetup.None, p_right)
		{
		}

		public ScreenFlowButtons(FlowButtonSetup p_left, FlowButtonSetup p_center, FlowButtonSetup p_right)
		{
			LeftButton = p_left;
			CenterButton = p_center;
			RightButton = p_right;
		}

		public static ScreenFlowButtons None
		{
			get { return new ScreenFlowButtons(FlowButtonSetup.None, FlowButtonSetup.None); }
		}

		public static ScreenFlowButtons Back
		{
			get { return new ScreenFlowButtons(BackButton, FlowButtonSetup.None); }
		}

		public static ScreenFlowButtons Next
		{
			get { return new ScreenFlowButtons(FlowButtonSetup.None, NextButton); }
		}

		public static ScreenFlowButtons BackAndNext
		{
			get { return new ScreenFlowButtons(BackButton, NextButton); }
		}

		/// <summary>
		/// Play sends Next, so on the last screen of a flow it finishes the flow and starts the game.
		/// </summary>
		public static ScreenFlowButtons BackAndPlay
		{
			get { return new ScreenFlowButtons(BackButton, new FlowButtonSetup(EFlowButton.Play, ActionEntry.DefaultNext)); }
		}

		private static FlowButtonSetup BackButton
		{
			get { return new FlowButtonSetup(EFlowButton.Back, ActionEntry.DefaultBack); }
		}

		private static FlowButtonSetup NextButton
		{
			get { return new FlowButtonSetup(EFlowButton.Next, ActionEntry.DefaultNext); }
		}
	}
}
