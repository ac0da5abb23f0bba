// Stand-in for the InControl input library: a player's actions, read from the keyboard and one optional device.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
	public abstract class PlayerActionSet
	{
		readonly List<PlayerAction> actions = new List<PlayerAction>();

		protected PlayerActionSet()
		{
			Actions = actions.AsReadOnly();
		}

		public ReadOnlyCollection<PlayerAction> Actions { get; private set; }

		public InputDevice Device { get; set; }

		protected PlayerAction CreatePlayerAction( string name )
		{
			PlayerAction action = new PlayerAction( name, this );
			actions.Add( action );
			return action;
		}

		protected PlayerTwoAxisAction CreateTwoAxisPlayerAction( PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY )
		{
			return new PlayerTwoAxisAction( negativeX, positiveX, negativeY, positiveY );
		}

		// Drops every binding and the device, so the set reads nothing afterwards.
		public void Destroy()
		{
			for (int i = 0; i < actions.Count; ++i)
			{
				actions[i].ClearBindings();
			}
			Device = null;
		}
	}
}
