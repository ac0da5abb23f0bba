/*
 * Builds and holds a single-player knockout championship as a flat list of ChampionshipMatch
 * objects linked by index. Create checks the team count. The constructor adds the final and the
 * third-place match, CreateBracketsRecursion grows the earlier rounds below the final and collects
 * the first-round matches, and SeedMatches fills those matches with the player's captain and
 * randomly drawn opponents. ToString walks the same links down from the final to print the tree.
 */
using System.Collections.Generic;
using UnityEngine;

using static Branevia.SuperstarSoccer.Profile.Model.ProgressionData;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Balance.Character;

namespace Branevia.SuperstarSoccer.Gameplay.Championship.Model
{
	[System.Serializable]
	public class SinglePlayerChampionshipModel
		{
		[SerializeField] private TeamFormation m_playerTeam = null;

		/// All matches in the tree in order. This is not "bracket aware". AllMatches[0] should be
		/// the big final, AllMatches[1] should be the third place final. The final match for each
		/// stage are right at the beginning and then assembled in pairs from there. That way a
		/// linear crossroutine would find the tree fully assembled in a bottom-up approach.
		public List<ChampionshipMatch> AllMatches = new List<ChampionshipMatch>();

		/// All championships have a final _first_place match_ and a match for third place.
		/// Stage 0 holds both of that matches. Third place match should have order 1.
		public ChampionshipMatch WinnerFinal { get { return AllMatches[0]; } }
		public ChampionshipMatch LoserFinal { get { return AllMatches[1]; } }

		public List<ChampionshipRewardType> Rewards = new List<ChampionshipRewardType>();

		/// <summary>
		/// The setter stores a copy built by CopyTeamFormation, so later changes to the formation
		/// passed in don't reach this model. A null value fails inside the copy when its Captain is
		/// read.
		/// </summary>
		public TeamFormation PlayerTeam { get { return m_playerTeam; } set { m_playerTeam = CopyTeamFormation(value); } }

		/// <summary>
		/// MaxStage is the index of the first round. For example, 8 teams give log2(8) - 1 = 2, so
		/// stage 2 holds 4 matches, stage 1 holds the 2 semifinals and stage 0 holds the final.
		/// </summary>
		public int MaxStage = -1;
		public int CurrentStage = -1;

		/// Private constructor, use Create instead.
		private SinglePlayerChampionshipModel(int p_numberOfTeams, TeamFormation p_playerTeam)
		{
			PlayerTeam = p_playerTeam;

			// Pre-create finals and 3rd place match.
			ChampionshipMatch winnerFinals = new ChampionshipMatch();
			winnerFinals.ChampionshipStage = 0;
			winnerFinals.OrderInStage = 0;

			ChampionshipMatch loserFinals = new ChampionshipMatch();
			loserFinals.ChampionshipStage = 0;
			loserFinals.OrderInStage = 1;

			AllMatches.Add(winnerFinals);
			AllMatches.Add(loserFinals);

			// With 2 teams, MaxStage is 0, so the final itself becomes the only first-round match.
			CurrentStage = MaxStage = (int)Mathf.Log(p_numberOfTeams, 2) - 1; //0-based
			List<int> leafMatches = new List<int>(); // We'll need this later.

			// Leaves are collected depth-first; for 8 teams, leafMatches ends up as [4, 5, 6, 7].
			CreateBrackets(winnerFinals, leafMatches);
			SeedMatches(leafMatches);
		}

		public static SinglePlayerChampionshipModel Create(int p_numberOfTeams, TeamFormation p_playerTeam)
		{
			// A count that is not a power of two logs an error and returns null instead of a
			// model, so callers must check the result.
			if (!Mathf.IsPowerOfTwo(p_numberOfTeams))
			{
				Debug.LogErrorFormat("[SinglePlayerChampionship::Create] Can't create championships with {0} teams (for now). Not a power of two.", p_numberOfTeams);
				return null;
			}

			return new SinglePlayerChampionshipModel(p_numberOfTeams, p_playerTeam);
		}

		public override string ToString()
		{
			string tree = string.Empty;
			PrintBracketsRecursion(string.Empty, 0, ref tree);
			return tree;
		}

		/// Well, this is an ugly hack because of the unity component at the minion level (creature controller).
		/// It would be safer to copy every component manually.
		private TeamFormation CopyTeamFormation(TeamFormation p_original)
		{
			// Only the captain and the three child slots' characters and minion names are taken
			// from the original. The copy gets its own TeamFormation instance.
			TeamFormation copy = new TeamFormation(p_original.Captain);
			copy.SetCharacter(TeamPosition.Child1, p_original.GetCharacter(TeamPosition.Child1));
			copy.SetCharacter(TeamPosition.Child2, p_original.GetCharacter(TeamPosition.Child2));
			copy.SetCharacter(TeamPosition.Child3, p_original.GetCharacter(TeamPosition.Child3));

			copy.SetMinionName(TeamPosition.Child1, p_original.GetMinionName(TeamPosition.Child1));
			copy.SetMinionName(TeamPosition.Child2, p_original.GetMinionName(TeamPosition.Child2));
			copy.SetMinionName(TeamPosition.Child3, p_original.GetMinionName(TeamPosition.Child3));

			return copy;
		}

		private void CreateBrackets(ChampionshipMatch p_finals, List<int> p_leafMatches)
		{
			CreateBracketsRecursion(p_finals, 0, 1, p_leafMatches);
		}

		private void CreateBracketsRecursion(ChampionshipMatch p_match, int p_matchIndex, int p_currentStage, List<int> p_leafMatches)
		{
			// Past MaxStage no more feeder matches are made, and this match is recorded as a
			// first-round match to be seeded.
			if (p_currentStage > MaxStage)
			{
				p_leafMatches.Add(p_matchIndex);
				return;
			}

			ChampionshipMatch leftMatch = new ChampionshipMatch();
			leftMatch.ChampionshipStage = p_currentStage;
			leftMatch.NextMatchIndex = p_matchIndex;
			// Order doubles at each stage: the children of order k get 2k and 2k + 1. So stage 1
			// has orders 0 and 1, and stage 2 has orders 0 to 3, left to right.
			leftMatch.OrderInStage = 2 * p_match.OrderInStage;

			// Children are appended after their parent, so every feeder match has a larger index
			// than the match it feeds. For 8 teams, the semifinals land at 2 and 3, and the first
			// round at 4 and 5 (under 2) and 6 and 7 (under 3). The third-place match at index 1
			// gets no feeders.
			AllMatches.Add(leftMatch);
			int leftMatchIndex = AllMatches.Count - 1;

			ChampionshipMatch rightMatch = new ChampionshipMatch();
			rightMatch.ChampionshipStage = p_currentStage;
			rightMatch.NextMatchIndex = p_matchIndex;
			rightMatch.OrderInStage = 2 * p_match.OrderInStage + 1;

			AllMatches.Add(rightMatch);
			int rightMatchIndex = AllMatches.Count - 1;

			p_match.PrevMatchLeftIndex = leftMatchIndex;
			p_match.PrevMatchRightIndex = rightMatchIndex;

			// The left subtree is built completely before the right one, which gives the
			// depth-first index order.
			CreateBracketsRecursion(leftMatch, leftMatchIndex, p_currentStage + 1, p_leafMatches);
			CreateBracketsRecursion(rightMatch, rightMatchIndex, p_currentStage + 1, p_leafMatches);
		}

		private void SeedMatches(List<int> p_leafMatches)
		{
			// Random.Range with int bounds excludes the upper bound, so any leaf from 0 to Count -
			// 1 can take the player.
			int playerLeafIndex = Random.Range(0, p_leafMatches.Count);
			bool isPlayerLeft = Random.value > 0.5f;

			CharacterModel playerCaptain = PlayerTeam.Captain;
			// The pool starts as all captains except the player's. Each drawn captain is removed,
			// so no captain appears twice while the pool lasts.
			List<CharacterModel> captainPool = new List<CharacterModel>(CharacterEnums.AllCaptains);
			captainPool.Remove(playerCaptain);

			CharacterModel playersOpponent = GetRandomPooledCaptain(captainPool);
			captainPool.Remove(playersOpponent);

			AllMatches[p_leafMatches[playerLeafIndex]].LeftTeamCaptain = isPlayerLeft ? playerCaptain : playersOpponent;
			AllMatches[p_leafMatches[playerLeafIndex]].RightTeamCaptain = isPlayerLeft ? playersOpponent : playerCaptain;

			for (int i = 0; i < p_leafMatches.Count; i++)
			{
				// The player's match already had both captains set above.
				if (i == playerLeafIndex) continue;

				CharacterModel captainLeft = GetRandomPooledCaptain(captainPool);
				captainPool.Remove(captainLeft);
				CharacterModel captainRight = GetRandomPooledCaptain(captainPool);
				captainPool.Remove(captainRight);

				AllMatches[p_leafMatches[i]].LeftTeamCaptain = captainLeft;
				AllMatches[p_leafMatches[i]].RightTeamCaptain = captainRight;
			}
		}

		private CharacterModel GetRandomPooledCaptain(List<CharacterModel> p_captainPool)
		{
			// An empty pool, which happens when there are more team slots than captains, yields
			// CharacterModel.Finn on every call, so that captain can repeat.
			if (p_captainPool == null || p_captainPool.Count == 0)
			{
				Debug.LogWarning("Empty captain pool. Defaulting CharacterModel.Finn.");
				return CharacterModel.Finn;
			}

			return Branevia.Utilities.RandomTools.GetRandomItem(p_captainPool, null);
		}

		private void PrintBracketsRecursion(string p_prefix, int p_index, ref string p_message)
		{
			// An index of -1 marks a missing feeder match, which ends the recursion below the
			// first-round matches.
			if (p_index < 0) return;

			ChampionshipMatch thisMatch = AllMatches[p_index];

			// "x" marks a match whose captains aren't both known yet. A resolved match wraps the
			// winner in asterisks, and the player's captain gets a "(player: ...)" suffix.
			string thisMatchMessage = "x";
			if (thisMatch.IsReady)
			{
				if (thisMatch.WinnerCaptain == CharacterModel.None)
				{
					thisMatchMessage = thisMatch.LeftTeamCaptain.ToString() + " vs " + thisMatch.RightTeamCaptain.ToString();
					if (thisMatch.LeftTeamCaptain == PlayerTeam.Captain) thisMatchMessage += " (player: " + thisMatch.LeftTeamCaptain.ToString() + ")";
					if (thisMatch.RightTeamCaptain == PlayerTeam.Captain) thisMatchMessage += " (player: " + thisMatch.RightTeamCaptain.ToString() + ")";
				}
				else
				{
					bool leftWon = thisMatch.WinnerCaptain == thisMatch.LeftTeamCaptain;
					string leftCaptainString = leftWon ? "*" + thisMatch.LeftTeamCaptain.ToString() + "*" : thisMatch.LeftTeamCaptain.ToString();
					string rightCaptainString = leftWon ? thisMatch.RightTeamCaptain.ToString() : "*" + thisMatch.RightTeamCaptain.ToString() + "*";
					thisMatchMessage = leftCaptainString + " vs " + rightCaptainString;
					if (thisMatch.LeftTeamCaptain == PlayerTeam.Captain) thisMatchMessage += " (player: " + thisMatch.LeftTeamCaptain.ToString() + ")";
					if (thisMatch.RightTeamCaptain == PlayerTeam.Captain) thisMatchMessage += " (player: " + thisMatch.RightTeamCaptain.ToString() + ")";
				}
			}

			p_message += p_prefix + " " + thisMatchMessage + "\n";

			// Left feeders print under a " |" prefix and right feeders under " \\", with the
			// prefix growing at each level. Because printing starts at index 0, the third-place
			// match is never reached.
			PrintBracketsRecursion(p_prefix + " |", thisMatch.PrevMatchLeftIndex, ref p_message);
			PrintBracketsRecursion(p_prefix + " \\", thisMatch.PrevMatchRightIndex, ref p_message);
		}
	}
}
