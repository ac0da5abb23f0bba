/*
 * Builds one player's set of InControl actions for movement, gameplay, menus and the command
 * wheel, with the four move actions joined into a single two-axis stick. The constructor only
 * creates the actions, and its only binding is Escape on UICancel. Bindings come from the mapping
 * methods, and each of them appends, so layouts pile up unless ClearMapping runs first. The
 * keyboard layouts also record which of two keyboard slots this instance holds, in static lists
 * shared by every instance.
 */
namespace Branevia.SuperstarSoccer.Input {
	using InControl;
	using System.Collections.Generic;

	public class SoccerPlayerActions : PlayerActionSet {
		public PlayerAction MoveLeft;
		public PlayerAction MoveRight;
		public PlayerAction MoveUp;
		public PlayerAction MoveDown;
		public PlayerTwoAxisAction Movement;
		public PlayerAction Pass;
		public PlayerAction Shoot;
		public PlayerAction Tackle;
		public PlayerAction Dribble;
		public PlayerAction Switch;
		public PlayerAction SpecialMove;
		public PlayerAction CommandWheel;
		public PlayerAction UIConfirm;
		public PlayerAction UICancel;
		public PlayerAction UISecondaryA;
		public PlayerAction UISecondaryB;

		/// <summary>
		/// Shared by all instances: the two keyboard slot numbers, and the slots already taken.
		/// </summary>
		private static List<int> m_allKeyboardMappings = new List<int>(){1, 2};
		private static List<int> m_usedKeyboardMappings = new List<int>();
		/// <summary>
		/// -1 means this instance holds no keyboard slot; otherwise it is 1 or 2.
		/// </summary>
		private int m_myKeyboardMapping = -1;

		public SoccerPlayerActions() {
			MoveLeft = CreatePlayerAction("Move Left");
			MoveRight = CreatePlayerAction("Move Right");
			MoveUp = CreatePlayerAction("Move Up");
			MoveDown = CreatePlayerAction("Move Down");

			// The arguments run negative X, positive X, negative Y, positive Y, so MoveDown gives
			// negative Y and MoveUp gives positive Y.
			Movement = CreateTwoAxisPlayerAction(MoveLeft, MoveRight, MoveDown, MoveUp);
			// Input below 0.2 reads as zero and above 0.9 as full, with values in between
			// rescaled: 0.55 gives (0.55-0.2)/0.7, or 0.5.
			Movement.LowerDeadZone = 0.2f;
			Movement.UpperDeadZone = 0.9f;

			Pass = CreatePlayerAction("Pass");
			Shoot = CreatePlayerAction("Shoot");
			Tackle = CreatePlayerAction("Tackle");
			Dribble = CreatePlayerAction("Dribble");
			Switch = CreatePlayerAction("Switch");
			SpecialMove = CreatePlayerAction("SpecialMove");

			UIConfirm = CreatePlayerAction("UIConfirm");
			UICancel = CreatePlayerAction("UICancel");
			UISecondaryA = CreatePlayerAction("UISecondaryA");
			UISecondaryB = CreatePlayerAction("UISecondaryB");
			UICancel.AddDefaultBinding(Key.Escape);

			CommandWheel = CreatePlayerAction("CommandWheel");

		}

		public void ClearMapping() {
			// This also drops the Escape default the constructor put on UICancel, so nothing
			// triggers until a mapping method runs again.
			for ( int i = 0; i < Actions.Count; ++i ) {
				Actions[i].ClearBindings();
			}
		}

		/// <summary>
		/// Both the left stick and the D-pad drive movement. Buttons are shared: Action1 drives
		/// Pass, Switch and UIConfirm, and Action2 drives Tackle, Dribble and UICancel, so the
		/// meaning depends on which action the caller reads.
		/// </summary>
		public void AddControllerMapping() {
			// Moving
			MoveUp.AddDefaultBinding(InputControlType.LeftStickUp);
			MoveDown.AddDefaultBinding(InputControlType.LeftStickDown);
			MoveLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
			MoveRight.AddDefaultBinding(InputControlType.LeftStickRight);

			MoveUp.AddDefaultBinding(InputControlType.DPadUp);
			MoveDown.AddDefaultBinding(InputControlType.DPadDown);
			MoveLeft.AddDefaultBinding(InputControlType.DPadLeft);
			MoveRight.AddDefaultBinding(InputControlType.DPadRight);

			// Gameplay
			Pass.AddDefaultBinding(InputControlType.Action1);
			Shoot.AddDefaultBinding(InputControlType.Action3);
			Tackle.AddDefaultBinding(InputControlType.Action2);
			Dribble.AddDefaultBinding(InputControlType.Action2);
			Switch.AddDefaultBinding(InputControlType.Action1);
			SpecialMove.AddDefaultBinding(InputControlType.Action4);

			// UI
			UIConfirm.AddDefaultBinding(InputControlType.Action1);
			UICancel.AddDefaultBinding(InputControlType.Action2);
			UISecondaryA.AddDefaultBinding(InputControlType.Action4);
			UISecondaryB.AddDefaultBinding(InputControlType.Action3);
		}

		/// <summary>
		/// Binds only movement, CommandWheel on Action4 and Pass on Action1. Shoot, Tackle and the
		/// UI actions stay unbound unless another mapping adds them.
		/// </summary>
		public void AddDoubleStickMapping() {
			MoveUp.AddDefaultBinding(InputControlType.LeftStickUp);
			MoveDown.AddDefaultBinding(InputControlType.LeftStickDown);
			MoveLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
			MoveRight.AddDefaultBinding(InputControlType.LeftStickRight);

			MoveUp.AddDefaultBinding(InputControlType.DPadUp);
			MoveDown.AddDefaultBinding(InputControlType.DPadDown);
			MoveLeft.AddDefaultBinding(InputControlType.DPadLeft);
			MoveRight.AddDefaultBinding(InputControlType.DPadRight);

			CommandWheel.AddDefaultBinding(InputControlType.Action4);

			Pass.AddDefaultBinding(InputControlType.Action1);
		}

		public void AddKeyboardMapping() {
		}

		public void RemoveKeyboardMapping() {
		}

		/// <summary>
		/// Takes keyboard slot 1 with WASD movement. J is shared by Pass and Switch, and L by
		/// Tackle and Dribble.
		/// </summary>
		private void AddPrimaryKeyboardMapping() {
			m_myKeyboardMapping = 1;
			m_usedKeyboardMappings.Add(1);

			MoveUp.AddDefaultBinding(Key.W);
			MoveDown.AddDefaultBinding(Key.S);
			MoveLeft.AddDefaultBinding(Key.A);
			MoveRight.AddDefaultBinding(Key.D);

			Pass.AddDefaultBinding(Key.J);
			Shoot.AddDefaultBinding(Key.K);
			Tackle.AddDefaultBinding(Key.L);
			Dribble.AddDefaultBinding(Key.L);
			Switch.AddDefaultBinding(Key.J);
			SpecialMove.AddDefaultBinding(Key.I);

			UIConfirm.AddDefaultBinding(Key.Return);
			UICancel.AddDefaultBinding(Key.Escape);
			UISecondaryA.AddDefaultBinding(Key.Z);
			UISecondaryB.AddDefaultBinding(Key.X);
		}

		/// <summary>
		/// Takes keyboard slot 2 with the arrow keys and the numpad. Pad1 is shared by Pass, Switch
		/// and UISecondaryA, and Pad2 by Shoot and UISecondaryB.
		/// </summary>
		private void AddSecondaryKeyboardMapping() {
			m_myKeyboardMapping = 2;
			m_usedKeyboardMappings.Add(2);

			MoveUp.AddDefaultBinding(Key.UpArrow);
			MoveDown.AddDefaultBinding(Key.DownArrow);
			MoveLeft.AddDefaultBinding(Key.LeftArrow);
			MoveRight.AddDefaultBinding(Key.RightArrow);

			Pass.AddDefaultBinding(Key.Pad1);
			Shoot.AddDefaultBinding(Key.Pad2);
			Tackle.AddDefaultBinding(Key.Pad3);
			Dribble.AddDefaultBinding(Key.Pad3);
			Switch.AddDefaultBinding(Key.Pad1);
			SpecialMove.AddDefaultBinding(Key.Pad5);

			UIConfirm.AddDefaultBinding(Key.PadEnter);
			UICancel.AddDefaultBinding(Key.Pad0);
			UISecondaryA.AddDefaultBinding(Key.Pad1);
			UISecondaryB.AddDefaultBinding(Key.Pad2);
		}
	}
}
