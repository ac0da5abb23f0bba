// Stand-in for the InControl input library: a stick of a device.
using UnityEngine;

namespace InControl
{
	public class TwoAxisInputControl
	{
		public Vector2 Value { get; set; }
	}
}
