using System;

namespace Branevia.SuperstarSoccer.GameFlow.Facade {
    /// <summary>
    /// This is a flags set with no zero member, so an empty set has no named value.
    /// </summary>
    [Flags]
    public enum EScreenInformation {
        PlayedChampionshipMatch = 1 << 0,
        SkipTitleScreen = 1 << 1,
    }
}
