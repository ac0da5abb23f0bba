/*
 * Data objects handed to main-menu screens. BuildTeamData, ChampionshipScreenData and
 * StadiumSelectData derive from BaseScreenData, which gives each instance its own change signal
 * for screens to subscribe to. BaseStatsData and its captain and minion subclasses have no such
 * signal. They read a character's role and four stats once, at construction, and the captain
 * version also reads level and experience from the profile. Because the setters are private, a
 * later change in the balance or profile data only shows up in a newly built object.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Characters;
using Branevia.SuperstarSoccer.Gameplay.Championship;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Profile;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Model
{
    /// <summary>
    /// Each instance creates its own Signal, so listeners on one screen's data are never triggered
    /// by another instance.
    /// </summary>
    public abstract class BaseScreenData
    {
        //---------------------------------------------------------------------------------
        //  Signals
        //---------------------------------------------------------------------------------
        public Signal OnDataChanged = new Signal();
    }

    /// <summary>
    /// Every value is read from the balance provider and the character info facade in the
    /// constructor and cannot be changed afterwards.
    /// </summary>
    public class BaseStatsData
    {
        //---------------------------------------------------------------------------------
        //  Attributes
        //---------------------------------------------------------------------------------
        protected CharacterDataProvider _provider;

		//---------------------------------------------------------------------------------
		//  Constructor
		//---------------------------------------------------------------------------------
		public BaseStatsData(CharacterModel p_model)
		{
			// The provider is fetched first because the four stat reads below depend on it.
			_provider = Balance.SuperstarSoccerBalance.GetCharacterDataProvider (p_model);
			Model = p_model;
			// Role is looked up through the Model property, so it relies on Model being assigned
			// on the line above.
			Role = CharacterInfoFacade.GetCharacterRole(Model);

			Running = _provider.GetStat(CharacterStat.Running);
			Passing = _provider.GetStat(CharacterStat.Passing);
			Tackling = _provider.GetStat(CharacterStat.Tackling);
			Shooting = _provider.GetStat(CharacterStat.Shooting);
		}
		
		public CharacterModel 	Model { get; private set; }
		public CharacterRole 	Role  { get; private set; }
		
		//---------------------------------------------------------------------------------
		//  Stat Values
		//---------------------------------------------------------------------------------
		public float Running  { get; private set; }
		public float Passing  { get; private set; }
		public float Tackling { get; private set; }
		public float Shooting { get; private set; }
	}

    /// <summary>
    /// All fields are public and mutable, so screens edit them in place and call OnDataChanged
    /// themselves when they want listeners to react.
    /// </summary>
    public class BuildTeamData : BaseScreenData
	{
        
        //---------------------------------------------------------------------------------
        //  Attributes
        //---------------------------------------------------------------------------------
        public TeamControl     TeamControl;
        public TeamFormation   TeamFormation;
        public TeamType        TeamType;

        //---------------------------------------------------------------------------------
        //  Attributes
        //---------------------------------------------------------------------------------
        public BuildTeamData OtherTeamData;

        /// <summary>
        /// Leaves every field at its default value; OtherTeamData is never set by either
        /// constructor, so it stays null until a caller links the opposing team.
        /// </summary>
        public BuildTeamData() { }

        public BuildTeamData(TeamControl p_teamControl, TeamFormation p_teamFormation, TeamType p_teamType)
        { 
            TeamControl     = p_teamControl;
            TeamFormation   = p_teamFormation;
            TeamType        = p_teamType;
        }

    }

    /// <summary>
    /// Adds progression data on top of the base stats: the captain's level, current experience and
    /// the experience needed for the next level.
    /// </summary>
    public class CaptainStatsData : BaseStatsData
    {
		//---------------------------------------------------------------------------------
		//  Constructor
		//---------------------------------------------------------------------------------
		public CaptainStatsData(CharacterModel p_captain) : base(p_captain)
		{
			int xp;
			int maxXp;

			// GetCaptainLevel returns the level and fills the two counts through out parameters.
			// Locals are used because C# does not allow properties to be passed as out arguments.
			Level = ProfileFacade.GetCaptainLevel(p_captain, out xp, out maxXp);

			XP    = xp;
			MaxXP = maxXp;
		}

		//---------------------------------------------------------------------------------
		//  Properties
		//---------------------------------------------------------------------------------
		public int Level { get; private set; }
		public int XP    { get; private set; }
		public int MaxXP { get; private set; }
    }

    public class ChampionshipScreenData : BaseScreenData
	{

		public SinglePlayerChampionshipController Championship;
		
		//---------------------------------------------------------------------------------
		//  Constructor
		//---------------------------------------------------------------------------------
		public ChampionshipScreenData(SinglePlayerChampionshipController p_controller)
		{
			Championship = p_controller;
		}
		
	}

    public class MinionStatsData : BaseStatsData
    {
		//---------------------------------------------------------------------------------
		//  Constructor
		//---------------------------------------------------------------------------------
		public MinionStatsData(CharacterModel p_minion, string p_minionName) : base(p_minion)
		{
			// The name is stored exactly as given and is not looked up or validated here.
			NameKey  = p_minionName;
		}

        //---------------------------------------------------------------------------------
        //  Properties
        //---------------------------------------------------------------------------------
        public string NameKey { get; private set; }
    }

    public class StadiumSelectData : BaseScreenData
	{

		public StadiumModel StadiumModel;
		
		//---------------------------------------------------------------------------------
		//  Constructor
		//---------------------------------------------------------------------------------
		public StadiumSelectData()
		{
		}
		
		public StadiumSelectData(StadiumModel p_model)
		{
			StadiumModel = p_model;
		}
		
	}
}
