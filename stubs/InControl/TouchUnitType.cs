// Stand-in for the InControl input library: the unit of touch control sizes and offsets.
namespace InControl
{
	public enum TouchUnitType
	{
		Pixels
	}
}
