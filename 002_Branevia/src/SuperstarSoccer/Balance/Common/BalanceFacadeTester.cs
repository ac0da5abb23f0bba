/*
 * At Start, logs the move speed, acceleration and deceleration of the CharacterModel chosen in the
 * inspector.
 */
using UnityEngine;
using Branevia.Serialization;
using Branevia.SuperstarSoccer.Balance;
using Branevia.SuperstarSoccer.Balance.Character;

namespace Branevia.SuperstarSoccer.Balance.Common
{
	public class BalanceFacadeTester : MonoBehaviour
	{
		public CharacterModel Character;

		// Use this for initialization
		void Start()
		{
			// The logged values go through CharacterDataProvider.GetStat, so they include any
			// power-ups active on the returned provider.
			CharacterDataProvider provider = SuperstarSoccerBalance.GetCharacterDataProvider(Character);
			Debug.Log(Character.ToString());
			Debug.Log("MoveSpeed: " + provider.GetStat(CharacterStat.MoveSpeed));
			Debug.Log("MoveAcceleration: " + provider.GetStat(CharacterStat.MoveAcceleration));
			Debug.Log("MoveDeceleration: " + provider.GetStat(CharacterStat.MoveDeceleration));
		}
	}
}
