/*
 * Computes a character's stat as a base table value plus bonuses from active power-ups and, for
 * move speed only, a special-move bonus. Power-ups are themselves CharacterDataProviders held in a
 * list, so each adds its own full result, including its own power-ups. AddPowerUp, RemovePowerUp
 * and the special-move toggles change state that every later stat call reads.
 */
using UnityEngine;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Balance.Common;

namespace Branevia.SuperstarSoccer.Balance.Character
{
	public class CharacterDataProvider
	{
		protected DataProvider m_provider;
		protected List<CharacterDataProvider> m_activePowerUpDataProvider;
		protected bool m_specialMoveBuffActive = false;

		public bool IsPowerupActive {
			get {
				return m_activePowerUpDataProvider.Count > 0;
			}
		}

		public CharacterDataProvider(DataProvider p_baseProvider)
		{
			m_provider = p_baseProvider;
			m_activePowerUpDataProvider = new List<CharacterDataProvider>();
		}

		public virtual float GetStat(CharacterStat p_stat)
		{
			float buffBonus = 0;
			for (int i = 0; i < m_activePowerUpDataProvider.Count; i++)
			{
				CharacterDataProvider powerUp = m_activePowerUpDataProvider[i];
				buffBonus += powerUp.GetStat(p_stat);
			}

            if (m_specialMoveBuffActive && p_stat == CharacterStat.MoveSpeed)
			{
                // The bonus comes from this character's own SpecialMoveMovementSpeedBonus row and
                // not from any power-up.
                buffBonus += m_provider.GetStat((int)CharacterStat.SpecialMoveMovementSpeedBonus);
			}

			return m_provider.GetStat((int)p_stat) + buffBonus;
		}

		public virtual int GetIntStat(CharacterStat p_stat)
		{
			int buffBonus = 0;
			for (int i = 0; i < m_activePowerUpDataProvider.Count; i++)
			{
				CharacterDataProvider powerUp = m_activePowerUpDataProvider[i];
				// Each term is rounded separately before summing, so a base of 1.4 plus a power-up
				// of 1.4 gives 2 here, but 2.8 from GetStat.
				buffBonus += powerUp.GetIntStat(p_stat);
			}

			if (m_specialMoveBuffActive && p_stat == CharacterStat.MoveSpeed)
			{
                buffBonus += m_provider.GetIntStat((int)CharacterStat.SpecialMoveMovementSpeedBonus);
			}

			return m_provider.GetIntStat((int)p_stat) + buffBonus;
		}

		public void AddPowerUp(CharacterDataProvider p_data)
		{
			m_activePowerUpDataProvider.Add(p_data);
		}
		
		public void RemovePowerUp(CharacterDataProvider p_data)
		{
			// Removes one occurrence only, so a provider added twice keeps counting until it is
			// removed twice.
			m_activePowerUpDataProvider.Remove(p_data);
		}

		public void ActivateSpecialMove()
		{
			m_specialMoveBuffActive = true;
		}

		public void DeactivateSpecialMove()
		{
			m_specialMoveBuffActive = false;
		}
	}
}
