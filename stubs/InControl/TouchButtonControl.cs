// Stand-in for the InControl input library: an on-screen button placed at an offset from its anchor.
using UnityEngine;

namespace InControl
{
	public class TouchButtonControl : MonoBehaviour
	{
		public TouchUnitType OffsetUnitType;
		public Vector2 Offset;
		public TouchSprite button = new TouchSprite();
	}
}
