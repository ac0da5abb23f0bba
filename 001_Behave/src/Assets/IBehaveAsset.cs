/*
 * Holds an asset both as raw bytes and as text. BehaveAsset implements it.
 */
namespace Behave.Assets
{
    internal interface IBehaveAsset
    {
        byte[] Data { get; set; }
        string Text { get; set; }
    }
}
