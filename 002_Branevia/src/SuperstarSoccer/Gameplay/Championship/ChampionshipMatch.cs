/*
 * Holds one knockout match: its place in a bracket, stored as indices into a shared match list,
 * plus the two captains, the scores and the winner. Fields start at -1 or CharacterModel.None to
 * mean "not set yet". Resolve fills in the scores and the winner, and the derived properties read
 * the loser and the feeder matches back from those values.
 */
using UnityEngine;

using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Balance.Character;

namespace Branevia.SuperstarSoccer.Gameplay.Championship
{
	[System.Serializable]
	public class ChampionshipMatch
	{
		/// <summary>
		/// Stage 0 is the final round and higher stages are earlier rounds. The Prev and Next
		/// indices point into SinglePlayerChampionshipModel.AllMatches, and -1 means there is no
		/// link.
		/// </summary>
		public int ChampionshipStage = -1;
		public int PrevMatchLeftIndex = -1;
		public int PrevMatchRightIndex = -1;
		public int NextMatchIndex = -1;

		public int LeftScore = -1;
		public int RightScore = -1;

		public CharacterModel LeftTeamCaptain = CharacterModel.None;
		public CharacterModel RightTeamCaptain = CharacterModel.None;
		public CharacterModel WinnerCaptain = CharacterModel.None;

		public int OrderInStage = -1;

		public bool IsReady { get { return LeftTeamCaptain != CharacterModel.None && RightTeamCaptain != CharacterModel.None; } }
		/// <summary>
		/// Before Resolve sets a winner this returns None; after it, the loser is whichever of the
		/// two captains is not the winner.
		/// </summary>
		public CharacterModel LoserCaptain { get { return (WinnerCaptain == CharacterModel.None ? CharacterModel.None : (WinnerCaptain == LeftTeamCaptain ? RightTeamCaptain : LeftTeamCaptain)); } }

		public bool IsThirdPlaceFinal { get { return ChampionshipStage == 0 && OrderInStage == 1; } }

		/// <summary>
		/// These give the index of the earlier match that the winner or loser came from. For
		/// example, if the right captain won, the winner index is PrevMatchRightIndex. First-round
		/// matches keep -1 in both fields, so they return -1 even after they are resolved.
		/// </summary>
		public int WinnerCaptainMatchIndex { get { return WinnerCaptain == CharacterModel.None ? -1 : LeftTeamCaptain == WinnerCaptain ? PrevMatchLeftIndex : PrevMatchRightIndex; } }
		public int LoserCaptainMatchIndex { get { return WinnerCaptain == CharacterModel.None ? -1 : LeftTeamCaptain == WinnerCaptain ? PrevMatchRightIndex : PrevMatchLeftIndex; } }

		public CharacterModel GetCaptain(FieldSide p_side)
		{
			switch (p_side)
			{
				case FieldSide.Left:
					return LeftTeamCaptain;
				case FieldSide.Right:
					return RightTeamCaptain;
				default:
					Debug.LogError("[ChampionshipMatch::GetCaptain] Invalid captain side: " + p_side);
					return CharacterModel.None;
			}
		}

		public int GetScore(FieldSide p_side)
		{
			switch (p_side)
			{
				case FieldSide.Left:
					return LeftScore;
				case FieldSide.Right:
					return RightScore;
				default:
					Debug.LogError("[ChampionshipMatch::GetScore] Invalid captain side: " + p_side);
					return -1;
			}
		}

		/**
		 * Returns true if this match includes the specified captain. False otherwise.
		 */
		public bool HasCaptain(CharacterModel p_captain)
		{
			return LeftTeamCaptain == p_captain || RightTeamCaptain == p_captain;
		}

		/**
		 * Registers the result of this match. Left and right scores should be >= 0 and not tied.
		 */
		public void Resolve(int p_leftScore, int p_rightScore)
		{
			// Any negative score or a tie logs a warning and leaves the match unchanged, so
			// Resolve(1, 1) does nothing. This method only records the result on this match and
			// does not follow NextMatchIndex.
			if (p_leftScore < 0 || p_rightScore < 0 || p_leftScore == p_rightScore)
			{
				Debug.LogWarningFormat("[ChampionshipMatch::ResolveMatch] Negative or equal match scores submitted ({0} x {1}). Unable to resolve match.", p_leftScore, p_rightScore);
				return;
			}
			LeftScore = p_leftScore;
			RightScore = p_rightScore;

			if (LeftScore > RightScore)
			{
				WinnerCaptain = LeftTeamCaptain;
			}
			else if (RightScore > LeftScore)
			{
				WinnerCaptain = RightTeamCaptain;
			}
			else
			{
				WinnerCaptain = LeftTeamCaptain;
			}
		}
	}
}
