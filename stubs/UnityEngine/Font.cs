// Stand-in for the Unity engine (UnityEngine): Font, a font asset that is never drawn.
namespace UnityEngine
{
	public class Font : Object
	{
	}
}
