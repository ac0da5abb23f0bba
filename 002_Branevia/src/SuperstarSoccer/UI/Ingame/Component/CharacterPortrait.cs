/*
 * Shows the portrait that matches a character. SetCharacter lowercases the model's name, then
 * walks every RawImageTextureLoader below this object, including inactive ones. It activates and
 * loads each loader whose GameObject name contains that name, and unloads and hides all the
 * others.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame.Component
{
  public class CharacterPortrait: MonoBehaviour
  {
    public void SetCharacter(CharacterModel p_character)
    {
      string characterName = p_character.ToString().ToLower();
      RawImageTextureLoader[] textureLoaders = GetComponentsInChildren<RawImageTextureLoader>(true);
      for(int index = 0; index < textureLoaders.Length; ++ index)
      {
        RawImageTextureLoader textureLoader = textureLoaders[index];
        // This is a substring test on the lowercased names, so a loader named "Portrait_X_Big"
        // matches character "x". More than one child can match, and each match is loaded.
        if(textureLoader.gameObject.name.ToLower().Contains(characterName))
        {
          textureLoader.gameObject.SetActive(true);
          textureLoader.LoadTextureByName(characterName);
        }
        else
        {
          textureLoader.UnloadTexture();
          textureLoader.gameObject.SetActive(false);
        }
      }
    }
  }
}
