using System;

namespace Branevia.SuperstarSoccer.Balance.Character {
    /// <summary>
    /// List of Character assets available in the game.
    /// </summary>
    [Serializable]
    public enum CharacterModel {
        /// <summary>
        /// None is -1, so a zero-initialized value is OffensiveKid. Later members take implicit
        /// values, so inserting one shifts every value after it.
        /// </summary>
        None = -1,

        // Generic models
        OffensiveKid = 0,
        DefensiveKid,
        PlaymakerKid,
        GoalKeeper,

        Finn,
        Marceline,
        Rigby,

        Amethyst,
        Gumball,

        Anais,
        Steven,

        Jake,
        Garnet,

        Clarence,
        Darwin,
        IceBear,
        Pearl,

        Mordecai,
        UncleGrandpa,
        PandaBear,
    }
}
