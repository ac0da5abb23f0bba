/*
 * Holds uniform materials per role and picks one by role and by primary or secondary kit. Captains
 * use the high variant when asked and when it is assigned, otherwise the normal captain uniform.
 * The goalkeeper has its own pair, and every other model gets the minion pair.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Characters {
    public class CharacterUniforms : MonoBehaviour {
        public Material CaptainPrimaryUniform;
        public Material CaptainSecondaryUniform;
        public Material CaptainHighPrimaryUniform;
        public Material CaptainHighSecondaryUniform;
        public Material MinionPrimaryUniform;
        public Material MinionSecondaryUniform;
        public Material GoalkeeperPrimaryUniform;
        public Material GoalkeeperSecondaryUniform;

        /// <summary>
        /// Only the six normal uniforms are required; the two high captain variants are optional,
        /// since GetUniform falls back from them.
        /// </summary>
        public bool UniformsAreSet {
            get { return CaptainPrimaryUniform != null && CaptainSecondaryUniform != null && MinionPrimaryUniform != null && MinionSecondaryUniform != null && GoalkeeperPrimaryUniform != null && GoalkeeperSecondaryUniform != null; }
        }

        public Material GetUniform(CharacterModel p_character, bool p_secondary, bool p_high = false) {
            if (CharacterEnums.IsCaptain(p_character)) {
                Material mat = null;
                if (p_high) {
                    mat = p_secondary ? CaptainHighSecondaryUniform : CaptainHighPrimaryUniform;
                }
                if (mat == null) {
                    mat = p_secondary ? CaptainSecondaryUniform : CaptainPrimaryUniform;
                }
                return mat;
            }
            else if (p_character == CharacterModel.GoalKeeper) {
                return p_secondary ? GoalkeeperSecondaryUniform : GoalkeeperPrimaryUniform;
            }
            else {
                return p_secondary ? MinionSecondaryUniform : MinionPrimaryUniform;
            }
        }
    }
}
