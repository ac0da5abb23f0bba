/*
 * Holds one match's setup: a left team, a right team, a "mine" team, optional per-side player
 * records and a stadium, with every reference fixed once constructed. Team pairs a control mode
 * with a formation. Its static properties build fresh default teams, and FillItems copies the
 * captain's equipped items from the profile into the formation's goalkeeper or captain lists.
 * Side-based lookups map a FieldSide to the stored team or player. ToString prints both sided
 * teams' control and their four formation positions.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Match;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
namespace Branevia.SuperstarSoccer.GameFlow.Model
{
	public class MatchInfo
	{
		public class Team
		{
			public TeamControl Control;
			public TeamFormation Formation;

			//Cached items, uses only for caching!
			private static List<string> m_cachedItems = new List<string>(4);

			/// <summary>
			/// Reads through Formation, so Formation must be assigned before this is used.
			/// </summary>
			public CharacterModel Captain
			{
				get
				{
					return Formation.Captain;
				}
			}

			/// <summary>
			/// Builds a new Team on every access, so changing the returned team never alters later
			/// defaults.
			/// </summary>
			public static Team DefaultMine
			{
				get
				{
					return new Team
					{
						Control = TeamControl.LocalPlayer,
						Formation = DefaultFormations.GetPlayerDefaultFormation(CharacterModel.Finn, FieldSide.Left),
					};
				}
			}

			/// <summary>
			/// Undefined control makes FillItems return without doing anything until Control is
			/// changed.
			/// </summary>
			public static Team DefaultLeft
			{
				get
				{
					Team team = new Team();
					team.Control = TeamControl.Undefined;
					team.Formation = DefaultFormations.GetPlayerDefaultFormation(CharacterModel.Finn, FieldSide.Left);
					return team;
				}
			}

			public static Team DefaultRight
			{
				get
				{
					Team team = new Team();
					team.Control = TeamControl.Undefined;
					team.Formation = DefaultFormations.GetPlayerDefaultFormation(CharacterModel.Steven, FieldSide.Right);
					return team;
				}
			}

			/// <summary>
			/// Items are appended without clearing Formation's lists, so each call adds the
			/// captain's equipped items again.
			/// </summary>
			public void FillItems()
			{
				//Only fill items if the actual player needs it
				switch (Control)
				{
					case TeamControl.AI:
					case TeamControl.LocalPlayer:
						break;
					default:
						return;
				}

				m_cachedItems.Clear();
				Profile.ProfileFacade.GetEquippedAttachableItems(Captain, m_cachedItems);

				for (int i = 0; i < m_cachedItems.Count; i++)
				{
					// An item whose category is Goalkeeper goes to GoalkeeperItems, and every
					// other category goes to CaptainItems.
					switch (AttachableItems.AttachableItemData.GetItemCategory(m_cachedItems[i]))
					{
						case AttachableItems.AttachableItemCategory.Goalkeeper:
							Formation.GoalkeeperItems.Add(m_cachedItems[i]);
							break;
						default:
							Formation.CaptainItems.Add(m_cachedItems[i]);
							break;
					}
				}
			}
		}

		/// <summary>
		/// A participant's display name, club and ranking figures; a fresh instance has an empty
		/// name and all numbers zero.
		/// </summary>
		public class Player
		{
			public string Name = string.Empty;
			public int Club = 0;

			public double Rating = 0;
			public int PlayerLevel = 0;
			public int PlayerRank = 0;
		}

		public readonly Team LeftTeam;
		public readonly Team RightTeam;
		/// <summary>
		/// When built by MatchInfoBuilder with its own team in use, this can be the same instance
		/// as LeftTeam or RightTeam.
		/// </summary>
		public readonly Team MyTeam;
		
		public readonly Player LeftPlayer;
		public readonly Player RightPlayer;

		public readonly Match.StadiumModel Stadium;

		#region Constructs
		/// <summary>
		/// Leaves both player records null, so GetPlayer then returns null for every side.
		/// </summary>
		public MatchInfo(Team p_leftTeam, Team p_rightTeam,Team p_myTeam, Match.StadiumModel p_stadium)
			: this(p_leftTeam, p_rightTeam, p_myTeam, p_stadium, null, null)
		{ }

		public MatchInfo(Team p_leftTeam, Team p_rightTeam,Team p_myTeam, Match.StadiumModel p_stadium, Player p_leftPlayer, Player p_rightPlayer)
		{
			LeftTeam = p_leftTeam;
			RightTeam = p_rightTeam;
			MyTeam = p_myTeam;
			Stadium = p_stadium;
			LeftPlayer = p_leftPlayer;
			RightPlayer = p_rightPlayer;
		}
		#endregion

		public bool HasLocalControl
		{
			get
			{
				// True if either side is locally controlled; with Left LocalPlayer and Right AI
				// this is true while IsLocalMultiplayer is false.
				return (LeftTeam.Control == TeamControl.LocalPlayer || RightTeam.Control == TeamControl.LocalPlayer);
			}
		}

		public bool IsLocalMultiplayer
		{
			get
			{
				return (LeftTeam.Control == TeamControl.LocalPlayer && RightTeam.Control == TeamControl.LocalPlayer);
			}
		}

		/// <summary>
		/// Any side other than Left, Right or Mine yields null.
		/// </summary>
		public Team GetTeam(FieldSide p_side)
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

		/// <summary>
		/// Unlike GetTeam there is no Mine case, so asking for Mine returns null.
		/// </summary>
		public Player GetPlayer(FieldSide p_side)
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

		/// <summary>
		/// MyTeam is not printed, and both sided teams and their formations must be non-null.
		/// </summary>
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
