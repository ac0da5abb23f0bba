using System;

namespace Branevia.SuperstarSoccer.GameFlow.Facade {
    /// <summary>
    /// This is a flags set; None is the empty set.
    /// </summary>
    [Flags]
    public enum EScreenInformation {
        None = 0,
        PlayedChampionshipMatch = 1 << 0,
        SkipTitleScreen = 1 << 1,
    }
}
