using System;

namespace Branevia.SuperstarSoccer.Utilities {
    /// <summary>
    /// The target policy when processing trigger calls.
    /// </summary>
    [Flags]
    public enum ETriggerPolicy {
        /// <summary>
        /// Indicates that a trigger's processing should be put into queue for later processing.
        /// Better used when next time/turn multiple calls are processed.
        /// </summary>
        Enqueue = 1 << 0,

        /// <summary>
        /// Indicates that a trigger's processing should be performed immediately.
        /// </summary>
        /// <remarks>
        /// This policy is enough to perform the processing of our current entities.
        /// However, in the future we might consider having groups of handlers (e.g. Priority) or another policy to signify that the group needs to be traversed next, forcing the queued messages to be processed in an orderly manner.
        /// </remarks>
        Interrupt = 1 << 1,
    }
}
