/*
 * Builds MatchInfo objects from mutable settings that start as defaults. The constructor creates
 * default mine, left and right teams plus empty player records. Callers change these in place
 * through GetTeam, GetPlayer and Stadium before building, and every MatchInfo built shares the
 * same Team and Player instances. SetLocalTeam picks the side into which GetMatchInfo can place
 * the builder's own team.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Match;
using System.Text;
using UnityEngine;
using MatchInfo = Branevia.SuperstarSoccer.GameFlow.Model.MatchInfo;

namespace Branevia.SuperstarSoccer.GameFlow.Model
{
	public class MatchInfoBuilder
	{
		#region Fields

		private MatchInfo.Team LeftTeam;
		private MatchInfo.Team RightTeam;
		private MatchInfo.Team MyTeam;

		private MatchInfo.Player LeftPlayer;
		private MatchInfo.Player RightPlayer;

		/// <summary>
		/// Keeps the enum's default value until SetLocalTeam is called.
		/// </summary>
		private FieldSide m_localTeam;

		/// <summary>
		/// Passed through as is, so it stays null in the result unless assigned.
		/// </summary>
		public Match.StadiumModel Stadium;

		#endregion

		#region Constructs

		public MatchInfoBuilder()
		{
			MyTeam = MatchInfo.Team.DefaultMine;
			LeftTeam = MatchInfo.Team.DefaultLeft;
			RightTeam = MatchInfo.Team.DefaultRight;

			LeftPlayer = new MatchInfo.Player();
			RightPlayer = new MatchInfo.Player();
		}

		#endregion

		#region Builders

		public void SetLocalTeam(FieldSide p_team)
		{
			m_localTeam = p_team;
		}

		/// <summary>
		/// With local side Right and p_useMine true, the result has Left = LeftTeam and Right =
		/// MyTeam. Any local side other than Left or Right falls through to the last line, the same
		/// result as p_useMine false.
		/// </summary>
		public MatchInfo GetMatchInfo(bool p_useMine)
		{
			if (p_useMine)
			{
				if (m_localTeam == FieldSide.Left)
				{
					// MyTeam fills both the left slot and the mine slot, so edits through either
					// are seen in both, and the default LeftTeam goes unused.
					return new MatchInfo(MyTeam, RightTeam, MyTeam, Stadium, LeftPlayer, RightPlayer);
				}
				else if (m_localTeam == FieldSide.Right)
				{
					return new MatchInfo(LeftTeam, MyTeam, MyTeam, Stadium, LeftPlayer, RightPlayer);
				}
			}
			else
				return new MatchInfo(LeftTeam, RightTeam, MyTeam, Stadium, LeftPlayer, RightPlayer);

			return new MatchInfo(LeftTeam, RightTeam, MyTeam, Stadium, LeftPlayer, RightPlayer);
		}
		#endregion

		public MatchInfo.Team GetTeam(FieldSide p_side)
		{
			switch (p_side)
			{
				case FieldSide.Left:
					return LeftTeam;
				case FieldSide.Right:
					return RightTeam;
				case FieldSide.Mine:
					return MyTeam;
				default:
					return null;
			}
		}

		public MatchInfo.Player GetPlayer(FieldSide p_side)
		{
			switch (p_side)
			{
				case FieldSide.Left:
					return LeftPlayer;
				case FieldSide.Right:
					return RightPlayer;
				default:
					return null;
			}
		}

		public override string ToString()
		{
			string format = " - Controlled by {0}.\n - Formation:\n\t{1}\n\t{2}\n\t{3}\n\t{4}";

			StringBuilder sb = new StringBuilder();
			sb.Append("*Left team:\n");
			sb.AppendFormat(format, LeftTeam.Control, LeftTeam.Formation.GetCharacter(TeamPosition.Captain), LeftTeam.Formation.GetCharacter(TeamPosition.Child1), LeftTeam.Formation.GetCharacter(TeamPosition.Child2), LeftTeam.Formation.GetCharacter(TeamPosition.Child3));

			sb.Append("\n*Right team:\n");
			sb.AppendFormat(format, RightTeam.Control, RightTeam.Formation.GetCharacter(TeamPosition.Captain), RightTeam.Formation.GetCharacter(TeamPosition.Child1), RightTeam.Formation.GetCharacter(TeamPosition.Child2), RightTeam.Formation.GetCharacter(TeamPosition.Child3));

			return sb.ToString();
		}
	}
}
