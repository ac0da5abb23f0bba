namespace Branevia.SuperstarSoccer.Balance.Character {
    /// <summary>
    /// The types of role that a character can have in a team.
    /// </summary>
    public enum CharacterRole {
        Offensive,
        Defensive,
        Playmaker,
        GoalKeeper,
        Captain,
    }
}
