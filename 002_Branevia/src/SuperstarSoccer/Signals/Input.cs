using strange.extensions.signal.impl;
using Branevia.SuperstarSoccer.Actor;

namespace Branevia.SuperstarSoccer.Signals
{
	public static class Input
	{

		/// <summary>
		/// Every input signal carries an int as its first argument, ahead of any payload.
		/// </summary>
		public class InputSignal : Signal<int>{}
		
		public class InputSignal<T> : Signal<int, T>{}

		// Player Input filtering signals

		// Parameter is the Target Actor of the Input
		public static InputSignal<CharacterActor> 		OnPassInputBegin = new InputSignal<CharacterActor>();
		public static InputSignal<CharacterActor> 		OnPassInputEnd = new InputSignal<CharacterActor>();

		// Parameter is the 3D non-normalized vector of the Direction of the Input
		public static InputSignal<UnityEngine.Vector3> 	OnShootInputBegin = new InputSignal<UnityEngine.Vector3>();
		public static InputSignal<UnityEngine.Vector3> 	OnChipShotInputBegin = new InputSignal<UnityEngine.Vector3>();
		public static InputSignal 						OnShootInputEnd = new InputSignal();

		public static InputSignal 						OnDribbleInput = new InputSignal();

		public static InputSignal<CharacterActor> 		OnSwitchInput = new InputSignal<CharacterActor>();
		public static InputSignal<UnityEngine.Vector3> 	OnSwitchByDirectionInput = new InputSignal<UnityEngine.Vector3>();

		// Parameter is the 3D non-normalized vector of the Direction of the Input
		public static InputSignal<UnityEngine.Vector3> 	OnTackleInput = new InputSignal<UnityEngine.Vector3>();
		public static InputSignal<CharacterActor>		OnTackleActorInput = new InputSignal<CharacterActor>();
		
		public static InputSignal 						OnSpecialMoveInputBegin = new InputSignal();
		public static InputSignal 						OnSpecialMoveInputEnd = new InputSignal();

		/// <summary>
		/// A plain Signal&lt;int&gt;, not an InputSignal, so the int is its only argument.
		/// </summary>
		public static Signal<int>						OnInputDeviceCountChanged = new Signal<int>();

		// UI Input
		public static InputSignal<UIDirection> 	OnUIDirection = new InputSignal<UIDirection>();
		public static InputSignal<UIAction> 	OnUIAction = new InputSignal<UIAction>();
		

		//------ Values
		
		public enum UIAction
		{
			/// <summary>
			/// Any sits below None. None is 0, so default(UIAction) is None, and Confirm through
			/// SecondaryB are 1 to 4.
			/// </summary>
			Any = -1,
			None = 0,
			Confirm,
			Cancel,
			SecondaryA,
			SecondaryB,
		}

		public enum UIDirection
		{
			/// <summary>
			/// Down is 0, so default(UIDirection) is Down.
			/// </summary>
			Down,
			Up,
			Left,
			Right,
		}	
	}


}
