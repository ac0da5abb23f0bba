/*
 * Static helpers that turn match enums into lowercase string keys and pick stadiums. The static
 * constructor builds the stadium key list once, before the class is first used, from
 * Enum.GetValues, and GetStadiumModelKey indexes into that list; the field-side keys are written
 * out by hand instead.
 */
using Branevia.Utilities;
using System;
using System.Collections.Generic;

namespace Branevia.SuperstarSoccer.Match
{
    public static class MatchEnums
    {
        private static List<string> m_stadiumKeys;
        /// <summary>
        /// Same as AllStadiums without CNStadium. GetRandomStadium uses this pool when it is told
        /// to leave the last stadium out.
        /// </summary>
        public static readonly StadiumModel[] AllStadiumsExceptLast = new[]
        {
            StadiumModel.AdventureTime, StadiumModel.Clarence, StadiumModel.RegularShow,StadiumModel.Steven,StadiumModel.Gumball
        };
        public static readonly StadiumModel[] AllStadiums = new[]
        {
            StadiumModel.AdventureTime, StadiumModel.Clarence, StadiumModel.RegularShow,StadiumModel.Steven,StadiumModel.Gumball,StadiumModel.CNStadium
        };

        static MatchEnums()
        {
            Array stadiumvalues = Enum.GetValues(typeof(StadiumModel));
            m_stadiumKeys = new List<string>(stadiumvalues.Length);
            // Enum.GetValues returns members in ascending value order, so list index n holds the
            // key of the member whose value is n only while the values run 0, 1, 2 without gaps.
            // For example, AdventureTime is stored as "adventuretime".
            foreach (StadiumModel stadiumModel in stadiumvalues)
            {
                m_stadiumKeys.Add(stadiumModel.ToString().ToLowerInvariant());
            }
        }

        public static FieldSide GetOppositeTeam(this FieldSide p_team)
        {
            switch (p_team)
            {
                case FieldSide.Left: return FieldSide.Right;
                case FieldSide.Right: return FieldSide.Left;
                case FieldSide.Undefined:
                // Mine and any unlisted value fall through to Undefined, since only Left and Right
                // have an opposite.
                default: return FieldSide.Undefined;
            }
        }

        public static StadiumModel GetRandomStadium(bool p_considerLastStadium = true)
        {
            return p_considerLastStadium ? AllStadiums.GetRandomItem() : AllStadiumsExceptLast.GetRandomItem();
        }

        public static string GetStadiumModelKey(StadiumModel p_model)
        {
            if (p_model == StadiumModel.Random)
            {
                return m_stadiumKeys[m_stadiumKeys.Count - 1];
            }
            return m_stadiumKeys[(int)p_model];
        }

        public static string GetFieldSideKey(FieldSide p_side)
        {
            switch (p_side)
            {
                case FieldSide.Left: return "left";
                case FieldSide.Right: return "right";
                case FieldSide.Mine: return "mine";
                case FieldSide.Undefined:
                default: return "undefined";
            }
        }
    }
}
