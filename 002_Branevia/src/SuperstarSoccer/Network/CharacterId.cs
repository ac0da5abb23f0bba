/*
 * Identifies a character by team and position and packs both into one sbyte, with Team in the low
 * two bits and TeamPosition in the bits above.
 */
using Branevia.SuperstarSoccer.Match;

namespace Branevia.SuperstarSoccer.Network
{
    public struct CharacterId
    {
        public FieldSide Team;
        public TeamPosition TeamPosition;

        public CharacterId(FieldSide p_team = FieldSide.Undefined, TeamPosition p_position = TeamPosition.Captain)
        {
            Team = p_team;
            TeamPosition = p_position;
        }

        /// <summary>
        /// A struct constructor must assign every field before it can call the Value setter, hence
        /// the placeholders that the setter then overwrites.
        /// </summary>
        public CharacterId(sbyte p_value)
        {
            Team = FieldSide.Undefined;
            TeamPosition = TeamPosition.Undefined;
            Value = p_value;
        }

        public sbyte Value
        {
            // For example, Team 1 and position 3 give 1 | 12 = 13, and the setter splits 13 back
            // into 13 & 3 = 1 and 12 >> 2 = 3.
            get { return (sbyte)((int)Team | ((int)TeamPosition) << 2); }
            set
            {
                Team = (FieldSide)(value & 3);
                TeamPosition = (TeamPosition)((value & (~3)) >> 2);
            }
        }
    }
}
