// Stand-in for the InControl input library: a named action fed by key and device bindings, read once per frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public class PlayerAction : IInputControl
	{
		readonly PlayerActionSet owner;
		readonly List<BindingSource> bindings = new List<BindingSource>();
		int updatedFrame = -1;
		float value;
		bool state;
		bool lastState;

		internal PlayerAction( string name, PlayerActionSet owner )
		{
			Name = name;
			this.owner = owner;
		}

		public string Name { get; private set; }

		public void AddDefaultBinding( Key key )
		{
			bindings.Add( new KeyBindingSource( key ) );
		}

		public void AddDefaultBinding( InputControlType controlType )
		{
			bindings.Add( new DeviceBindingSource( controlType ) );
		}

		public void ClearBindings()
		{
			bindings.Clear();
		}

		public float Value
		{
			get { Update(); return value; }
		}

		public bool IsPressed
		{
			get { Update(); return state; }
		}

		public bool WasPressed
		{
			get { Update(); return state && !lastState; }
		}

		public bool WasReleased
		{
			get { Update(); return !state && lastState; }
		}

		public bool HasChanged
		{
			get { Update(); return state != lastState; }
		}

		public void ClearInputState()
		{
			updatedFrame = Time.frameCount;
			value = 0.0f;
			state = false;
			lastState = false;
		}

		// The first read in a frame polls the bindings; the state before it is the previous frame's.
		void Update()
		{
			if (updatedFrame == Time.frameCount)
			{
				return;
			}
			updatedFrame = Time.frameCount;
			lastState = state;
			value = 0.0f;
			state = false;
			for (int i = 0; i < bindings.Count; ++i)
			{
				value = Math.Max( value, bindings[i].GetValue( owner.Device ) );
				state = state || bindings[i].GetState( owner.Device );
			}
		}
	}
}
