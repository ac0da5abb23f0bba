/*
 * Two quality levels, Mobile and Standard, with the fixed values 0 and 1.
 */
namespace AmplifyColor
{
	public enum Quality { Mobile = 0, Standard = 1 }
}
