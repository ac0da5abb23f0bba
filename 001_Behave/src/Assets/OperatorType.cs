/*
 * Arithmetic operation stored in an OperatorNode's Type, which defaults to Addition.
 */
namespace Behave.Assets
{
    internal enum OperatorType
    {
        Addition,
        Subtraction,
        Multiplication,
        Division,
    }
}
