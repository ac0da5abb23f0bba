namespace Branevia.SuperstarSoccer.Match {
    public enum TeamType {
        Undefined = -1,
        YourTeam = 0,
        OpponentsTeam,

        // Useful when called from within a deck
        LeftTeam,
        RightTeam,
    }
}
