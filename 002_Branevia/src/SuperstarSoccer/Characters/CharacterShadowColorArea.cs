/*
 * Marks a trigger as a shadow color area; among overlapping areas, higher Priority wins.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Characters {
    public class CharacterShadowColorArea : MonoBehaviour {
        public int Priority;
    }
}
