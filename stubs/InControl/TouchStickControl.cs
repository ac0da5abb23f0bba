// Stand-in for the InControl input library: an on-screen stick (ring and knob) placed at an offset from its anchor.
using UnityEngine;

namespace InControl
{
	public class TouchStickControl : MonoBehaviour
	{
		public TouchUnitType OffsetUnitType;
		public Vector2 Offset;
		public TouchSprite ring = new TouchSprite();
		public TouchSprite knob = new TouchSprite();
		public float knobRange;
	}
}
