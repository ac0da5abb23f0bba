/*
 * Computes an Elo-style rating change: (first-games bonus + K-factor) times (result minus expected
 * score), floored so a rating never falls below 800. UpdateRating chains the other methods.
 */
using System;


namespace Branevia.SuperstarSoccer.Profile.Model
{
    public static class RatingCalculator
    {
        public const double DefaultCasualRating = 1000;
        public const double DefaultRankedRating = 1000;

        const double BaseKFactor = 100;
        const double MinKFactor = 25;
        const double MinRating = 800;

        const double FirstGamesMaxBonus = 50;


        public static double GetKFactor(double p_mine, double p_other)
        {
            // At 1000 K is 100/(1+10^-1.875) ≈ 98.7 and at 2500 it is 50; it keeps falling as
            // rating rises until the 25 floor.
            return Math.Max(MinKFactor, BaseKFactor/(1 + Math.Pow(10, (p_mine - 2500)/MinRating)));
        }

        public static double GetAdjustFactor(double p_mine, double p_other)
        {
            // Expected score: 0.5 for equal ratings, about 0.91 when 400 points ahead.
            return 1 - 1/(1 + Math.Pow(10, (p_mine - p_other)/400));
        }

        public static double GetFirstGamesBonus(int p_gamesPlayed)
        {
            // 50 for up to 5 games played, 30 at 7, 0 from 10 on.
            return FirstGamesMaxBonus*UnityEngine.Mathf.Clamp01((10 - p_gamesPlayed) / 5f);
        }

        public static double GetAdjustPoints(double p_mine, double p_other, bool p_win, int p_gamesPlayed)
        {
            return (GetFirstGamesBonus(p_gamesPlayed) + GetKFactor(p_mine, p_other))*((p_win ? 1 : 0) - GetAdjustFactor(p_mine, p_other));
        }

        public static double UpdateRating(double p_mine, double p_other, bool p_win, int p_gamesPlayed)
        {
            UnityEngine.Debug.LogFormat("UpdateRating p_mine:{0} p_other:{1} p_win:{2} p_gamesPlayed:{3}", p_mine, p_other, p_win, p_gamesPlayed);
            
            // Both at 1000 with a first-game win: (50 + 98.7) × (1 − 0.5) ≈ 74.3, so about 1074.3.
            double adjustedPoints = GetAdjustPoints(p_mine, p_other, p_win, p_gamesPlayed);

            return Math.Max(MinRating, p_mine + adjustedPoints);
        }
    }
}
