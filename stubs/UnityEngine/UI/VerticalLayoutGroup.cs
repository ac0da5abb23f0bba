// Stand-in for the Unity engine (UnityEngine): VerticalLayoutGroup, a layout component that lays nothing out here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class VerticalLayoutGroup : UIBehaviour
	{
	}
}
