/*
 * Three comparison kinds: larger than, smaller than, or equal to.
 */
namespace Behave.Assets
{
    internal enum TesterType
    {
        Larger,
        Smaller,
        Equal,
    }
}
