// Stand-in for the InControl input library: a 2D value made of four actions, with dead zones applied per axis.
using System;
using UnityEngine;

namespace InControl
{
	public class PlayerTwoAxisAction
	{
		readonly PlayerAction negativeX;
		readonly PlayerAction positiveX;
		readonly PlayerAction negativeY;
		readonly PlayerAction positiveY;

		internal PlayerTwoAxisAction( PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY )
		{
			this.negativeX = negativeX;
			this.positiveX = positiveX;
			this.negativeY = negativeY;
			this.positiveY = positiveY;
			LowerDeadZone = 0.0f;
			UpperDeadZone = 1.0f;
		}

		public float LowerDeadZone { get; set; }

		public float UpperDeadZone { get; set; }

		public Vector2 Value
		{
			get
			{
				float x = ApplyDeadZones( positiveX.Value - negativeX.Value );
				float y = ApplyDeadZones( positiveY.Value - negativeY.Value );
				return new Vector2( x, y );
			}
		}

		// Below the lower dead zone reads 0, above the upper reads full, and between is rescaled to 0..1.
		float ApplyDeadZones( float axis )
		{
			float magnitude = Math.Abs( axis );
			if (magnitude <= LowerDeadZone)
			{
				return 0.0f;
			}
			float scaled = Math.Min( 1.0f, (magnitude - LowerDeadZone) / (UpperDeadZone - LowerDeadZone) );
			return Math.Sign( axis ) * scaled;
		}
	}
}
