/*
 * Week data and result wrappers for week calls; WeekInfo names as champion the index of the
 * highest filtered score.
 */
using System;

using LitJson;

namespace Branevia.SuperstarSoccer.Platform.v10
{
    public class WeekInfo
    {
        public string _id;
        public DateTime startTime;
        public DateTime endTime;
        public double[] filteredScores;
        public double totalPoints;
        public int season;
        
        /// <summary>
        /// Returns the first index holding the highest score, because a tie does not replace the
        /// current best; scores {3, 5, 5} give 1. An empty array gives 0.
        /// </summary>
        public int GetChampion()
        {
            var bestListPos = 0;

            for(var i=0; i<filteredScores.Length; i++)
            {
                if(filteredScores[i] > filteredScores[bestListPos])
                {
                    bestListPos = i;
                }
            }

            return bestListPos;
        }

        /// <summary>
        /// Is this particular club the weekly champion?
        /// </summary>
        public bool IsClubChampion(Branevia.SuperstarSoccer.UI.EPlayerClub pClubId)
        {
            // Compares the enum's numeric value with the champion index, so the enum order must
            // match the order of filteredScores.
            return ((int)pClubId == this.GetChampion());
        }
    }

    public class PreviousAndCurrentWeekInfo
    {
        public WeekInfo previous;
        public WeekInfo current;
    }

    public class GetCurrentWeekesult : Result<WeekInfo> { }
    public class GetPreviousWeekResult : Result<WeekInfo> { }
    public class GetPreviousAndCurrentWeekResult : Result<PreviousAndCurrentWeekInfo> { }
    public class GetWeekByIdResult : Result<WeekInfo> { }
}
