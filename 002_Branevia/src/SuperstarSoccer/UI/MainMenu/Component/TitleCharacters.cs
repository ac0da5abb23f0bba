/*
 * Spawns a row of characters on the title stage each time the component is enabled and clears them
 * on disable. Each spawned character gets the configured animator trigger, the `TitleStage` layer,
 * a low sorting order and, when a camera is set, a head look-at toward it.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
	public class TitleCharacters : MonoBehaviour
	{
		public GameObject CameraReference;
		public string AnimatorTrigger = "TitleScreen";


		public List<CharacterContainerComponent> Characters = new List<CharacterContainerComponent>();


		public void Clear()
		{
			for (int i = 0; i < Characters.Count; i++)
			{
				Characters[i].ClearCharacter();
			}
		}


		/// <summary>
		/// Previous characters are always cleared first. Extra arguments beyond the container count
		/// are ignored, and extra containers stay empty, e.g. five models into three containers
		/// spawns three.
		/// </summary>
		public void SpawnCharacters(params CharacterModel[] p_characters)
		{
			Clear();
			for (int i = 0; i < p_characters.Length && i < Characters.Count; i++)
			{
				Characters[i].InstantiateCharacter(p_characters[i], p_characters[i], false, null, false, true, true, true, null);
				Characters[i].SetAnimatorTrigger(AnimatorTrigger);
				Characters[i].gameObject.MoveToLayerRecursive("TitleStage");
				foreach (Renderer renderer in Characters[i].GetComponentsInChildren<Renderer>())
				{
					// -5 pushes every renderer of the character behind default-order UI in the
					// same sorting layer.
					renderer.sortingOrder = -5;
				}
				if (CameraReference != null)
				{
					Characters[i].SetGumballHeadLookAtOverride(CameraReference.transform.position);
				}
				// Characters that `CharacterEnums` flags get the slow mode in addition to the
				// look-at above.
				if (CharacterEnums.IsGumballCharacter(p_characters[i]))
				{
					Characters[i].SetSlowGumballMode();
				}
			}
		}

		private void SpawnDefaultCharacters()
		{
			SpawnCharacters(CharacterModel.Gumball,
											CharacterModel.Mordecai,
											CharacterModel.Jake,
											CharacterModel.Garnet,
											CharacterModel.Steven
			);
		}

		private void OnDisable()
		{
			Clear();
		}

		private void OnEnable()
		{
			// Spawning is deferred through `InvokeLater` instead of happening directly inside
			// `OnEnable`.
			this.InvokeLater(null, SpawnDefaultCharacters);
		}
	}
}
