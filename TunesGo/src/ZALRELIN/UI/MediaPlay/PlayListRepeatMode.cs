using System;
using System.Collections.Generic;

namespace ZALRELIN.UI.MediaPlay
{
    /// <summary>
    /// Playback mode
    /// </summary>
    public enum PlayListRepeatMode
    {
        /// <summary>
        /// Min and Max are aliases for range checks. Add new modes before Max and move Max along
        /// with them.
        /// </summary>
        Once=0,

        PlayAll,

        /// <summary>
        /// A single cycle
        /// </summary>
        RepeatOne,

        /// <summary>
        /// List cycle
        /// </summary>
        RepeatAll,

        /// <summary>
        /// Random playback
        /// </summary>
        Shuffle,

        /// <summary>
        /// Alias of Once, not a separate mode.
        /// </summary>
        Min = Once,
        Max = Shuffle
    }
}
