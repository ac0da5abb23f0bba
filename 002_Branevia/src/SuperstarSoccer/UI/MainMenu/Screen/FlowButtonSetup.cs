using System;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Screen
{
	/// <summary>
	/// One flow button: which button is shown and the action its click runs.
	/// </summary>
	[Serializable]
	public class FlowButtonSetup
	{
		public EFlowButton Type;
		public ActionEntry Action = new ActionEntry();

		public FlowButtonSetup()
		{
		}

		public FlowButtonSetup(EFlowButton p_type, ActionEntry p_action)
		{
			Type = p_type;
			Action = p_action;
		}

		/// <summary>
		/// A hidden button. Built anew on each read, so a caller may change the one it gets.
		/// </summary>
		public static FlowButtonSetup None
		{
			get { return new FlowButtonSetup(EFlowButton.None, ActionEntry.DefaultEmpty); }
		}
	}
}
