// Stand-in for the InControl input library: one finger on the screen.
using UnityEngine;

namespace InControl
{
	public class Touch
	{
		public int fingerId;
		public TouchPhase phase;
		public Vector2 position;
	}
}
