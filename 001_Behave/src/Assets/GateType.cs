/*
 * Comparison mode stored in a GateNode's Type, which defaults to Largest.
 */
namespace Behave.Assets
{
    internal enum GateType
    {
        Largest,
        Smallest,
        Equal,
    }
}
