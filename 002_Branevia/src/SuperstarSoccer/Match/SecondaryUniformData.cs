/*
 * Decides which team, if any, switches to its secondary uniform. At most one side is ever
 * switched, and a locally controlled left team always keeps its primary.
 */
using Branevia.SuperstarSoccer.Balance.Character;

namespace Branevia.SuperstarSoccer.Match
{
    public static class SecondaryUniformData
    {
        public static void ShouldUseSecondaryUniform(TeamControl p_leftControl, CharacterModel p_leftCaptain, 
            TeamControl p_rightControl, CharacterModel p_rightCaptain, out bool p_leftUniformSecondary, out bool p_rightUniformSecondary)
        {
            if (p_leftControl == TeamControl.LocalPlayer && p_rightControl == TeamControl.LocalPlayer)
            {
                p_leftUniformSecondary = false;
                p_rightUniformSecondary = ShouldUseSecondaryUniform(p_rightCaptain, p_leftCaptain);
            }
            else if (p_leftControl == TeamControl.LocalPlayer)
            {
                p_leftUniformSecondary = false;
                p_rightUniformSecondary = ShouldUseSecondaryUniform(p_rightCaptain, p_leftCaptain);
            }
            else
            {
                // Reached when the left team is not local, so the left side is the one that may
                // change.
                p_leftUniformSecondary = ShouldUseSecondaryUniform(p_leftCaptain, p_rightCaptain);
                p_rightUniformSecondary = false;
            }
        }

        public static bool ShouldUseSecondaryUniform(CharacterModel p_myCaptain, CharacterModel p_otherCaptain)
        {
            // Identical captains always clash. Beyond that, only Pearl facing Anais or Finn
            // counts, and the check is one-way: Finn facing Pearl returns false.
            if (p_myCaptain == p_otherCaptain)
                return true;
            switch (p_myCaptain)
            {
                case CharacterModel.Pearl:
                    return (p_otherCaptain == CharacterModel.Anais || p_otherCaptain == CharacterModel.Finn);
            }
            return false;
        }
    }
}
