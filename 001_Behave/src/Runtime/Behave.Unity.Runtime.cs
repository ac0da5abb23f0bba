using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Behave.Runtime
{
    /// <summary>
    /// Values are addressed by numeric id rather than by name, so an id read from an asset must
    /// mean the same record here.
    /// </summary>
    public interface ICollection
    {
        float Get(int id);
        /// <summary>
        /// The bool result reports whether the write happened; a caller that ignores it cannot tell
        /// a missing id from a stored value.
        /// </summary>
        bool Set(int id, float value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IDebugCollection : ICollection
    {
        string Name { get; }
        byte[] AssetData { get; }
        /// <summary>
        /// RecordIDs and RecordNames are read as a pair, so entry i of one names entry i of the
        /// other.
        /// </summary>
        int[] RecordIDs { get; }
        string[] RecordNames { get; }
    }

    public interface IAgent
    {
        BehaveResult Tick(Tree sender);
        void Reset(Tree sender);
        /// <summary>
        /// The IDs argument may be empty when called with no ids.
        /// </summary>
        int SelectTopPriority(Tree sender, params int[] IDs);
    }

    /// <summary>
    /// IActionClass represents an in-code action which can be used in Behave trees.
    /// </summary>
    public interface IActionClass
    {
        bool OnForward(Tree sender);

        /// <summary>
        /// Initialization goes here, only ticked when first running
        /// </summary>
        /// <param name="sender">The tree which is ticking</param>
        BehaveResult Init(Tree sender);

        /// <summary>
        /// Tick is called repeatedly to determine current state
        /// </summary>
        /// <param name="sender">The tree which is ticking</param>
        BehaveResult Tick(Tree sender);

        /// <summary>
        /// Reset is called if the behavior gets interrupted, or fails.
        /// </summary>
        /// <param name="sender">The tree which is ticking</param>
        void Reset(Tree sender);
    }

    public delegate bool SetForward(ICollection sender, int id, float f);

    public delegate float GetForward(ICollection sender, int id);

    public delegate BehaveResult TickForward(Tree sender);

    public delegate void ResetForward(Tree sender);

    public enum BehaveResult
    {
        Running,
        Success,
        Failure
    }

    public enum ExceptionHandling
    {
        Throw,
        /// <summary>
        /// Logs the exception and resets instead of passing it to the caller.
        /// </summary>
        LogAndReset
    }
}
