/*
 * Runs a single-player knockout championship over the bracket held in the model: AllMatches[0] is
 * the final, AllMatches[1] is the match between the two losers of the final's feeder matches, and
 * every other match feeds a later one through its PrevMatch indices. After each player match,
 * ResolvePlayerMatch lowers the shared CurrentStage counter and ResolveChampionship walks the tree
 * from the final to seat winners and auto-play matches without the player in stages above that
 * counter. The simulate methods and the factories drive that same path with fixed 1–0 scores.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Gameplay.Championship.Model;
using Branevia.SuperstarSoccer.Match;

namespace Branevia.SuperstarSoccer.Gameplay.Championship
{
	using UnityEngine;
	using System;
	using Branevia.SuperstarSoccer.GameFlow.Model;

	[Serializable]
	public class SinglePlayerChampionshipController
	{
		/// <summary>
		/// Bracket and CurrentStage; every method reads and mutates this model in place.
		/// </summary>
		[SerializeField]
		private SinglePlayerChampionshipModel m_model;
		/// <summary>
		/// Set true by the simulate methods before they resolve a match; nothing in this class sets
		/// it back to false.
		/// </summary>
		[SerializeField]
		public bool IsSimulating;
		
		public SinglePlayerChampionshipController(SinglePlayerChampionshipModel p_model)
		{
			m_model = p_model;
		}
		
		public SinglePlayerChampionshipModel Model	{	get {	return m_model;	  }}
		
		/// <summary>
		/// Written only by DistributePrizes, so both flags stay false until the championship ends
		/// with the player in first, second or third.
		/// </summary>
		public bool IsFirstWin { get; private set; }
		public bool IsCaptainFirstWin { get; private set; }
		
		/// <summary>
		/// The model stores the stage as an int that can fall to -1, which has no meaning as a
		/// stage but lets every match satisfy stage &gt; CurrentStage.
		/// </summary>
		public ChampionshipStage CurrentStage	{	get	{	return (ChampionshipStage) m_model.CurrentStage;	}	}

		public TeamFormation PlayerTeam
		{ 
			get	{	return m_model.PlayerTeam;	}	
		}
		
		public ChampionshipMatch NextPlayerMatch
		{
			get {	return FindNextMatch(m_model.PlayerTeam.Captain);	}
		}
		
		public bool IsFinished
		{
			// Finished only when both the final and the match at index 1 have a winner; either one
			// alone is not enough.
			get {	return m_model.WinnerFinal.WinnerCaptain != CharacterModel.None && m_model.LoserFinal.WinnerCaptain != CharacterModel.None;	}
		}

		/// <summary>
		/// NotFinished - The championship is still running
		/// First - Single player is the winner
		/// Second - Single Player lost the final
		/// Third - Single Player won the loser final
		/// Disqualified - Any other result
		/// </summary>
		public EPlayerStanding PlayerStanding
		{
			get 
			{ 
				if (!IsFinished)
				{
					return EPlayerStanding.NotFinished;
				}

				// Being in the final at all means first or second; only the third-place match is
				// checked otherwise.
				if (m_model.WinnerFinal.HasCaptain(m_model.PlayerTeam.Captain))
				{
					if (m_model.WinnerFinal.WinnerCaptain == m_model.PlayerTeam.Captain)
					{
						return EPlayerStanding.First;
					}
					return EPlayerStanding.Second;
				}
				if (m_model.LoserFinal.WinnerCaptain == m_model.PlayerTeam.Captain)
				{
					return EPlayerStanding.Third;
				}
				return EPlayerStanding.Disqualified;
			}
		}
		#region - Factory -
		public static SinglePlayerChampionshipController GetSimulatedChampionship(ChampionshipStage p_stage, CharacterModel p_captain)
		{
			SinglePlayerChampionshipModel model = SinglePlayerChampionshipModel.Create(16, new TeamFormation(p_captain));
			SinglePlayerChampionshipController controller = new SinglePlayerChampionshipController(model);
			// Wins needed to reach p_stage: a stage value of 1 gives 3 - 1 = 2 simulated wins, and
			// values above 3 give none.
			int matchesToWin = Mathf.Clamp(3 - (int)p_stage, 0, 4);
			for (int i = 0; i < matchesToWin; ++i)
			{
				controller.SimulatePlayerVictory();
			}

			return controller;
		}
		
		public static SinglePlayerChampionshipController GetSimulatedFinishedChampionship(int p_position, CharacterModel p_captain)
		{
			SinglePlayerChampionshipController controller = GetSimulatedChampionship(ChampionshipStage.RoundOf16, p_captain);
			controller.SimulatePlayerVictory();
			controller.SimulatePlayerVictory();
			
			// Each case plays the two matches that follow the first two wins: case 2 wins then
			// loses, case 3 loses then wins, and any other position plays like case 1.
			switch(p_position)
			{
			case 1: 
				controller.SimulatePlayerVictory();
				controller.SimulatePlayerVictory(); 
				break;
			case 2: 
				controller.SimulatePlayerVictory(); 
				controller.SimulatePlayerLoss(); 
				break;
			case 3: 
				controller.SimulatePlayerLoss(); 
				controller.SimulatePlayerVictory(); 
				break;
			default: 
				controller.SimulatePlayerVictory(); 
				controller.SimulatePlayerVictory(); 
				break;
			}

			return controller;
		}
		#endregion
		
		
		#region - Methods -
		/// <summary>
		/// Resolves the player match.
		/// </summary>
		/// <param name="p_leftScore">Left score.</param>
		/// <param name="p_rightScore">Right score.</param>
		public void ResolvePlayerMatch(int p_leftScore, int p_rightScore)
		{
			// Fails here when the player has no unresolved match, e.g. after elimination or once
			// both finals are decided.
			ChampionshipMatch match = FindNextMatch(m_model.PlayerTeam.Captain);
			if (match == null)
			{
				Debug.LogError("[SinglePlayerChampionshipController::OnPlayerMatchFinished] Could not find player match. Something terrible has happened.");
				return;
			}
			
			match.Resolve(p_leftScore, p_rightScore);
			
			// If the player didn't win, there won't be any more matches
			m_model.CurrentStage = Mathf.Max(-1, m_model.CurrentStage - 1);
			// A loss in stage 2 or higher sets the counter to -1, so ResolveChampionship plays out
			// every remaining match. A loss in stage 1 leaves it at 0, keeping the final unplayed
			// until the player's match at index 1 lowers it to -1.
			if (match.WinnerCaptain != m_model.PlayerTeam.Captain && match.ChampionshipStage > 1)
			{
				m_model.CurrentStage = -1;
			}
			
			// Must run after the counter update, since AI matches are resolved only in stages
			// above CurrentStage.
			ResolveChampionship();
		}
		
		public void SimulatePlayerVictory()
		{
			ChampionshipMatch match = FindNextMatch(m_model.PlayerTeam.Captain);
			if (match == null)
			{
				Debug.Log("[SinglePlayerChampionshipController::SimulatePlayerVictory] Could not find a player match.");
				return;
			}
			
			IsSimulating = true;

			int leftScore, rightScore;
			// Whichever side the player holds gets the 1 in a 1–0 score.
			if (m_model.PlayerTeam.Captain == match.LeftTeamCaptain)
			{
				leftScore = 1;
				rightScore = 0;
			}
			else
			{
				leftScore = 0;
				rightScore = 1;
			}
			
			ResolvePlayerMatch(leftScore, rightScore);
		}
		
		public void SimulatePlayerLoss()
		{
			ChampionshipMatch match = FindNextMatch(m_model.PlayerTeam.Captain);
			if (match == null)
			{
				Debug.Log("[SinglePlayerChampionshipController::SimulatePlayerLoss] Could not find a player match.");
				return;
			}
			
			IsSimulating = true;
			
			int leftScore, rightScore;
			// Mirror of SimulatePlayerVictory: the player's side gets the 0.
			if (m_model.PlayerTeam.Captain == match.LeftTeamCaptain)
			{
				leftScore = 0;
				rightScore = 1;
			}
			else
			{
				leftScore = 1;
				rightScore = 0;
			}

			ResolvePlayerMatch(leftScore, rightScore);
		}
		
		public int GetNumberOfGoals(CharacterModel p_captain)
		{
			int count = 0;
			// Only matches with a winner count, so the captain's side score of a seated but
			// unplayed match is skipped.
			m_model.AllMatches.ForEach((ChampionshipMatch match) => {
				if (match.WinnerCaptain != CharacterModel.None && match.HasCaptain(p_captain))
				{
					if (match.LeftTeamCaptain == p_captain)
					{
						count += match.LeftScore;
					}
					else
					{
						count += match.RightScore;
					}
				}
			});
			return count;
		}
		
		public MatchInfo GetNextPlayerMatch()
		{
			ChampionshipMatch match = FindNextMatch(m_model.PlayerTeam.Captain);

			if (match == null)
			{
				return null;
			}

			TeamFormation playerFormation = m_model.PlayerTeam;

			// The player keeps the side the bracket gave them; the AI gets the other one.
			bool playerIsPlayer1 = match.LeftTeamCaptain == playerFormation.Captain;
			CharacterModel aiCaptain = playerIsPlayer1 ? match.RightTeamCaptain : match.LeftTeamCaptain;
			// The AI formation is rebuilt from defaults each call, so it is never stored in the
			// model.
			TeamFormation aiFormation = CreateRandomAITeam(aiCaptain);

			TeamFormation f1 = playerIsPlayer1 ? playerFormation : aiFormation;
			TeamFormation f2 = playerIsPlayer1 ? aiFormation : playerFormation;
			TeamControl c1 = playerIsPlayer1 ? TeamControl.LocalPlayer : TeamControl.AI;
			TeamControl c2 = playerIsPlayer1 ? TeamControl.AI : TeamControl.LocalPlayer;
			MatchInfo.Team team1 = new MatchInfo.Team() { Formation = f1, Control = c1 };
			MatchInfo.Team team2 = new MatchInfo.Team() { Formation = f2, Control = c2 };
			MatchInfo.Team player1Team = playerIsPlayer1 ? team1 : team2;

			// Match's stadium is chosen based on Championship Stage and the AI captain's World.
			StadiumModel stadium;
			// Matches on stage 0 are always on the CN Stadium
			if (match.ChampionshipStage == 0)
			{
				stadium = StadiumModel.CNStadium;
			}
			else
			{
				// Matches on other stages choose a stadium related to the world of the AI Captain
				switch (aiCaptain)
				{
				case CharacterModel.Finn: case CharacterModel.Marceline: case CharacterModel.Jake:
					stadium = StadiumModel.AdventureTime; break;
				case CharacterModel.Rigby: case CharacterModel.Mordecai:
					stadium = StadiumModel.RegularShow; break;
				case CharacterModel.Amethyst: case CharacterModel.Steven: case CharacterModel.Garnet: case CharacterModel.Pearl:
					stadium = StadiumModel.Steven; break;
				case CharacterModel.Gumball: case CharacterModel.Anais: case CharacterModel.Darwin:
					stadium = StadiumModel.Gumball; break;
				case CharacterModel.Clarence: case CharacterModel.UncleGrandpa:
					stadium = StadiumModel.Clarence; break;
				default: 
					// Captains not listed above fall back to a random stadium.
					stadium = MatchEnums.GetRandomStadium(false);
					break;
				}
			}
			

			// player1Team points at whichever team is under local control.
			return new MatchInfo(team1, team2, player1Team, stadium);
		}
		#endregion
		
		
		#region - Accessors -
		public void SetPlayerTeam(TeamFormation p_playerTeam)
		{
			m_model.PlayerTeam = p_playerTeam;
		}
		
		/// <summary>
		/// Finds the match.
		/// </summary>
		/// <param name="p_stage">Championship stage.</param>
		/// <param name="p_orderInStage">Index of the match within the stage.</param>
		public ChampionshipMatch FindMatch(ChampionshipStage p_stage, int p_orderInStage)
		{
			return FindMatch((int)p_stage, p_orderInStage);
		}
		
		/// <summary>
		/// Finds the match.
		/// </summary>
		/// <param name="p_stage">Championship stage.</param>
		/// <param name="p_orderInStage">Index of the match within the stage.</param>
		public ChampionshipMatch FindMatch(int p_stage, int p_orderInStage)
		{
			// Returns null when no match has this stage and order.
			return m_model.AllMatches.Find((ChampionshipMatch match) => 
				match.ChampionshipStage == p_stage && match.OrderInStage == p_orderInStage);
		}
		
		public CharacterModel[] GetChampionshipStandings()
		{
			// If the championship isn't finished, there're no standings to show
			if (!IsFinished)
			{
				return null;
			}
			
			// Slots: 0–1 final winner and loser, 2–3 winner and loser of the match at index 1, 4–7
			// stage 2 losers, 8–15 stage 3 losers.
			CharacterModel[] standings = new CharacterModel[16];
			standings[0] = m_model.AllMatches[0].WinnerCaptain;
			standings[1] = m_model.AllMatches[0].LoserCaptain;
			standings[2] = m_model.AllMatches[1].WinnerCaptain;
			standings[3] = m_model.AllMatches[1].LoserCaptain;
			CharacterModel[] quartaLosers = GetLosersInStage(2);
			CharacterModel[] oitavaLosers = GetLosersInStage(3);
			for (int i = 0; i < quartaLosers.Length; ++i)
			{
				standings[4 + i] = quartaLosers[i];
			}
			for (int i = 0; i < oitavaLosers.Length; ++i)
			{
				standings[4 + quartaLosers.Length + i] = oitavaLosers[i];
			}
			
			return standings;
		}

		public override string ToString()
		{
			return m_model.ToString();
		}
		#endregion
		
		
		#region - Aux -
		private CharacterModel[] GetLosersInStage(int p_stage)
		{
			// Stages below 2 have no entries here; their losers are placed from the two finals
			// directly.
			if (p_stage < 2)
			{
				return null;
			}
			
			// 2 << (stage - 1) equals 2^stage: stage 2 gives 4 losers, stage 3 gives 8.
			CharacterModel[] losers = new CharacterModel[2 << (p_stage - 1)];
			for (int i = 0; i < losers.Length; ++i)
			{
				losers[i] = FindMatch(p_stage, i).LoserCaptain;
			}
			return losers;
		}
		
		private ChampionshipMatch FindNextMatch(CharacterModel p_captain)
		{
			// The tree walk from index 0 is tried first; the match at index 1 is checked
			// separately only when that walk finds nothing.
			ChampionshipMatch match = FindNextCharacterMatchRecursion(0, p_captain);
			if (match == null)
			{
				ChampionshipMatch loserFinal = m_model.AllMatches[1];
				if (loserFinal.HasCaptain(p_captain) && loserFinal.WinnerCaptain == CharacterModel.None)
				{
					return loserFinal;
				}
			}
			return match;
		}
		
		private ChampionshipMatch FindNextCharacterMatchRecursion(int p_matchIndex, CharacterModel p_captain)
		{
			// A match is checked before its feeders, so the latest unresolved match holding the
			// captain wins; the left subtree is preferred over the right.
			ChampionshipMatch match = m_model.AllMatches[p_matchIndex];
			if (match.HasCaptain(p_captain) && match.WinnerCaptain == CharacterModel.None)
			{
				return match;
			}
			
			// A negative feeder index marks a first-round match, where the walk stops.
			if (match.PrevMatchLeftIndex < 0 || match.PrevMatchRightIndex < 0)
			{
				return null;
			}
			
			ChampionshipMatch left = FindNextCharacterMatchRecursion(match.PrevMatchLeftIndex, p_captain);
			ChampionshipMatch right = FindNextCharacterMatchRecursion(match.PrevMatchRightIndex, p_captain);
			return left ?? right;
		}

		private void ResolveChampionship()
		{
			// Resolve the championship, but only if it is not finished already
			if (!IsFinished)
			{
				// The tree goes first so the final's feeder matches have losers before
				// ResolveLoserFinals seats them.
				ResolveChampionshipRecursion(0);
				ResolveLoserFinals();
	
				if (IsFinished)
				{
					DistributePrizes(PlayerStanding);
					return;
				}
			}
		}

		/// <summary>
		/// Nothing is given out here; the two flags are set only for a podium finish.
		/// </summary>
		private void DistributePrizes(EPlayerStanding p_standing)
		{
			if (p_standing == EPlayerStanding.Disqualified ||  p_standing == EPlayerStanding.NotFinished)
			{
				return;
			}

			// Zero in these profile counts means no championship finished so far, overall or for
			// this captain.
			IsFirstWin = ProfileFacade.GetTotalNumberOfChampionshipsFinished() == 0;
			IsCaptainFirstWin = ProfileFacade.GetNumberOfChampionshipsFinished(m_model.PlayerTeam.Captain) == 0;
		}
		#region - Champonship Logic -
		
		/// <summary>
		/// Post-order walk: both feeder matches are resolved first and their winners returned
		/// upward, with CharacterModel.None for a missing feeder or an undecided match.
		/// </summary>
		private CharacterModel ResolveChampionshipRecursion(int p_matchIndex)
		{
			if (p_matchIndex < 0)
			{
				return CharacterModel.None;
			}
			
			ChampionshipMatch match = m_model.AllMatches[p_matchIndex];

			CharacterModel winnerLeft = ResolveChampionshipRecursion(match.PrevMatchLeftIndex);
			CharacterModel winnerRight = ResolveChampionshipRecursion(match.PrevMatchRightIndex);

			// A match is seated only once, when both feeders have winners and it is not ready yet.
			if (winnerLeft != CharacterModel.None && winnerRight != CharacterModel.None && !match.IsReady)
			{
				match.LeftTeamCaptain = winnerLeft;
				match.RightTeamCaptain = winnerRight;
			}


			// Only matches without the player, above the current stage, seated and still undecided
			// are auto-played.
			if (match.ChampionshipStage > m_model.CurrentStage &&
				match.IsReady &&
				match.WinnerCaptain == CharacterModel.None &&
				!match.HasCaptain(m_model.PlayerTeam.Captain))
			{
				ResolveAIMatch(match);
			}

			return match.WinnerCaptain;
		}

		private void ResolveLoserFinals()
		{
			ChampionshipMatch semis = m_model.AllMatches[0];
			ChampionshipMatch loserFinal = m_model.AllMatches[1];
			// Once the final is seated, the losers of its two feeder matches fill the match at
			// index 1.
			if (semis.IsReady && !loserFinal.IsReady)
			{
				loserFinal.LeftTeamCaptain = m_model.AllMatches[semis.PrevMatchLeftIndex].LoserCaptain;
				loserFinal.RightTeamCaptain = m_model.AllMatches[semis.PrevMatchRightIndex].LoserCaptain;
			}
			
			// Auto-played only after the player has no further bracket match; if the player was in
			// it, it already has a winner.
			if (m_model.CurrentStage < 0 && loserFinal.WinnerCaptain == CharacterModel.None)
			{
				ResolveAIMatch(loserFinal);
			}
		}

		private void ResolveAIMatch(ChampionshipMatch p_match)
		{
			// Random.Range with ints excludes the upper bound, so scores are 0–6 and 0–9.
			int leftScore = UnityEngine.Random.Range(0, 7);
			int rightScore = UnityEngine.Random.Range(0, 10);
			// Ties are broken by adding one to the left score, e.g. 6–6 becomes 7–6, so a match
			// never ends drawn.
			if (leftScore == rightScore)
			{
				leftScore++;
			}
			// A coin flip decides which side gets the higher score, so the wider right-hand range
			// does not favour either side.
			if (UnityEngine.Random.value > 0.5f)
			{
				p_match.Resolve(Mathf.Max(leftScore, rightScore), Mathf.Min(leftScore, rightScore));
			}
			else
			{
				p_match.Resolve(Mathf.Min(leftScore, rightScore), Mathf.Max(leftScore, rightScore));
			}
		}
		#endregion
		#endregion
		
		
		/// <summary>
		/// Uses the computer default formation for that captain.
		/// </summary>
		private static TeamFormation CreateRandomAITeam(CharacterModel p_captain)
		{
			return DefaultFormations.GetComputerDefaultFormation(p_captain, false);
		}
	}
}
