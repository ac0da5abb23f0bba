/*
 * Shows its GameObject only when the given captain model is in EnableForCaptains, and otherwise
 * hides it and, if asked, destroys it.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Balance.Character;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Characters
{
	public class CaptainBasedProp : MonoBehaviour
	{
		public List<CharacterModel> EnableForCaptains = new List<CharacterModel>();

		public void UpdateState(CharacterModel p_captain, bool p_destroyProp)
		{
			if (EnableForCaptains.Contains(p_captain))
			{
				base.gameObject.SetActive(true);
				return;
			}
			base.gameObject.SetActive(false);
			if (p_destroyProp)
			{
				Object.Destroy(base.gameObject);
			}
		}
	}
}
