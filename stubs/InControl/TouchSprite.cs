// Stand-in for the InControl input library: the graphic of a touch control, with its size and place.
using System;
using UnityEngine;

namespace InControl
{
	[Serializable]
	public class TouchSprite
	{
		public TouchUnitType SizeUnitType;
		public Vector2 Size;

		public Vector2 WorldSize { get; set; }

		public Vector3 Position { get; set; }
	}
}
