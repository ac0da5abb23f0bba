// Stand-in for the InControl input library: the current touches; none are added here.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
	/// <summary>
	/// Touches stay empty here, while InControl's TouchManager fills them from screen input.
	/// </summary>
	public static class TouchManager
	{
		static readonly List<Touch> touches = new List<Touch>();
		static readonly ReadOnlyCollection<Touch> readOnlyTouches = touches.AsReadOnly();

		public static ReadOnlyCollection<Touch> Touches
		{
			get { return readOnlyTouches; }
		}

		public static int TouchCount
		{
			get { return touches.Count; }
		}

		public static Touch GetTouchByFingerId( int fingerId )
		{
			for (int i = 0; i < touches.Count; ++i)
			{
				if (touches[i].fingerId == fingerId)
				{
					return touches[i];
				}
			}
			return null;
		}
	}
}
