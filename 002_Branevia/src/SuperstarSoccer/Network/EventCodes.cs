using System.Linq;

namespace Branevia.SuperstarSoccer.Network {
    /// <summary>
    /// Each event is identified by one byte code, so codes must stay unique and within 0 to 255.
    /// Leading zeros, as in 000 and 01, are plain decimal, since C# has no octal literals.
    /// </summary>
    public static class EventCodes {
        #region Core Gameplay

        /// <summary>
        /// Signals that the match started, and players should be placed on their intended starting spots.
        /// No data should be sent with this event.
        /// </summary>
        public const byte ResetCharacterPositions = 000;

        /// <summary>
        /// Used to update agents on the position of the character and its current at from one player to another / spectator.
        /// </summary>
        public const byte PlayerStateUpdate = 01;

        /// <summary>
        /// The match-related data of a newly set ball owner is transmitted.
        /// </summary>
        public const byte SetBallOwner = 02;

        /// <summary>
        /// Codes 6 to 9 stay free before the tackle block starts at 10.
        /// </summary>
        public const byte PassBall = 03;

        /// <summary>
        /// The match-related data of a newly set ball shoot is transmitted.
        /// </summary>
        public const byte ShootBall = 04;

        /// <summary>
        /// The match-related data of a newly prepared lerp shot (lob/chip shot) is transmitted.
        /// </summary>
        public const byte LerpShotPrepare = 05;

        /// <summary>
        /// Tackle events run from 10 to 14.
        /// </summary>
        public const byte Tackle = 10;

        public const byte TackleHitCharacter = 11;

        public const byte TackleDidntHitCharacter = 12;

        public const byte TackleFinished = 13;

        public const byte TackleKick = 14;

        /// <summary>
        /// Dribble events use 20 and 21.
        /// </summary>
        public const byte Dribble = 20;

        public const byte DribbleSuccess = 21;

        /// <summary>
        /// Used to update agents on the stun effect of a character.
        /// </summary>
        public const byte Stun = 30;

        /// <summary>
        /// This code sits between Stun at 30 and the special moves at 40.
        /// </summary>
        public const byte FieryBallLevelUpdate = 35;

        /// <summary>
        /// Special move events run from 40 to 43.
        /// </summary>
        public const byte SpecialMoveActivate = 40;

        public const byte SpecialMoveHit = 41;

        public const byte SpecialMoveSpawn = 42;

        public const byte SpecialBarUpdate = 43;

        #endregion // Core Gameplay

        #region Powerups

        /// <summary>
        /// Powerup events run from 50 to 54.
        /// </summary>
        public const byte PowerupSpawn = 50;

        public const byte PowerupDespawn = 51;

        public const byte PowerupCollected = 52;

        public const byte PowerupStart = 53;

        public const byte PowerupEnd = 54;

        #endregion // Powerups

        #region Hazards

        /// <summary>
        /// Hazard codes are not contiguous: Clarence uses 60, 61 and 70 to 72, and the penguin uses
        /// 65 and 66.
        /// </summary>
        public const byte HazardClarenceStart = 60;

        public const byte HazardClarenceEnd = 61;

        public const byte HazardAdventureTimeSpawnPenguin = 65;

        public const byte HazardAdventureTimeDespawnPenguin = 66;

        public const byte HazardClarenceButtonPressed = 70;

        public const byte HazardClarenceGumHitCharacter = 71;

        public const byte HazardClarenceGumDespawn = 72;

        #endregion // Hazards

        #region Match Flow
        /// <summary>
        /// Match flow codes run from 100 to 113.
        /// </summary>
        public const byte PlayerIsReady = 100;

        public const byte SetMatchStartTime = 101;

        public const byte ResetPositions = 102;

        public const byte UpdateMatchInfoTeam = 103;

        public const byte UpdateMatchInfoStadium = 104;

        public const byte UpdateMatchInfoRequest = 105;

        public const byte TeamSelectionFinished = 106;

        public const byte UpdatePlayerInfo = 107;

        public const byte GoalScored = 110;

        public const byte GKChanceRoll = 111;

        public const byte GKReaction = 112;

        public const byte CannedChatMessage = 113;
        #endregion // Match Flow

        /// <summary>
        /// MatchEnd, at 120, sits outside the Match Flow region.
        /// </summary>
        public const byte MatchEnd = 120;
    }
}
