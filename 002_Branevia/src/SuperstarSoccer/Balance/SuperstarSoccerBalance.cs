using System;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Balance.Common;
using Branevia.SuperstarSoccer.Balance.Mechanics;
using Branevia.SuperstarSoccer.Gameplay.PowerUps;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Balance
{
	/// <summary>
	/// The game's balance facade. Each table is a tab-separated TextAsset under Resources, loaded on
	/// first use: rows are named by the key enum, columns are indexed by the model enum value.
	/// </summary>
	public class SuperstarSoccerBalance : BalanceFacade
	{
		/// <summary>
		/// CharacterStat rows by CharacterModel columns.
		/// </summary>
		public const string CHARACTER_DATA = "Balance/Characters";
		/// <summary>
		/// Same layout, the stats a captain has while its special move is active.
		/// </summary>
		public const string SPECIAL_CHARACTER_DATA = "Balance/SpecialCharacters";
		/// <summary>
		/// CharacterStat rows by PowerUp.PowerUpTypes columns, the bonus each power-up adds.
		/// </summary>
		public const string POWER_UP_DATA = "Balance/PowerUps";
		/// <summary>
		/// StunVulnerability.Actions rows by StunVulnerability.VictimStates columns, nonzero where
		/// the action stuns.
		/// </summary>
		public const string VULNERABILITY_DATA = "Balance/Vulnerabilities";

		/// <summary>
		/// A new provider on every call, since it holds the character's own power-up and special
		/// move state; the underlying table row is shared.
		/// </summary>
		public static CharacterDataProvider GetCharacterDataProvider(CharacterModel p_model)
		{
			return new CharacterDataProvider(GetProvider(CHARACTER_DATA, typeof(CharacterStat), (int)p_model));
		}

		public static CharacterDataProvider GetSpecialCharacterDataProvider(CharacterModel p_model)
		{
			return new CharacterDataProvider(GetProvider(SPECIAL_CHARACTER_DATA, typeof(CharacterStat), (int)p_model));
		}

		public static CharacterDataProvider GetPowerUpDataProvider(PowerUp.PowerUpTypes p_powerUp)
		{
			return new CharacterDataProvider(GetProvider(POWER_UP_DATA, typeof(CharacterStat), (int)p_powerUp));
		}

		public static VulnerabilityDataProvider GetVulnerabilityDataProvider(StunVulnerability.VictimStates p_state)
		{
			return new VulnerabilityDataProvider(GetProvider(VULNERABILITY_DATA, typeof(StunVulnerability.Actions), (int)p_state));
		}

		/// <summary>
		/// Null, with an error logged, while the table is missing from Resources.
		/// </summary>
		private static DataProvider GetProvider(string p_dataAssetId, Type p_keyEnum, int p_column)
		{
			if (m_dataCaches == null || !m_dataCaches.ContainsKey(p_dataAssetId))
			{
				TextAsset asset = Resources.Load<TextAsset>(p_dataAssetId);
				if (asset == null)
				{
					Debug.LogError("Balance table not found in Resources: " + p_dataAssetId);
					return null;
				}
				SetDataAsset(p_dataAssetId, asset, p_keyEnum);
			}

			return GetDataProvider(p_dataAssetId, p_column);
		}
	}
}
