/*
 * Central place for audio group names passed to DoctorAudio: fixed names for gameplay and UI cues,
 * and builders that derive per-captain names from a CharacterModel.
 */
using Branevia.Sound;
using Branevia.SuperstarSoccer.Balance.Character;
using UnityEngine;


namespace Branevia.SuperstarSoccer.Sound
{
    public static class SoundNameFacade
    {
        /// <summary>
        /// Public static fields rather than constants, so they can be reassigned at runtime and
        /// every reader sees the change.
        /// </summary>
        public static class Gameplay
        {
            /// <summary>
            /// Each value is a group name handed to DoctorAudio.Play; changing a string here
            /// changes which group every user of the field plays.
            /// </summary>
            public static string Pass = "sfx_action_basicmovement_pass";
            public static string Kick0 = "sfx_action_basicmovement_kick";
            public static string Kick50 = "sfx_action_basicmovement_chargedkick_50";
            public static string Kick100 = "sfx_action_basicmovement_chargedkick_100";
            public static string PerfectKick = "sfx_action_basicmovement_perfectkick";
            public static string PickPowerUp = "sfx_action_specialmovement_powerup";
            public static string KickCharge = "sfx_action_basicmovement_charging";
        }

        public static class UI
        {
            public static string ButtonClick = "sfx_ui_mainmenu_button";
            public static string Countdown = "sfx_ui_ingame_countdown";
            public static string CountdownEnd = "sfx_ui_ingame_countdown_go";
        }

        public static class Cheer
        {
            /// <summary>
            /// Returns null for models that CharacterEnums.IsCaptain rejects; for a captain the
            /// lowercased enum name is appended.
            /// </summary>
            public static string GetCaptainChant(CharacterModel p_captain)
            {
                if (CharacterEnums.IsCaptain(p_captain))
                {
                    // A model named AbcDef gives sfx_environment_crowd_cheer_abcdef.
                    return "sfx_environment_crowd_cheer_" + p_captain.ToString().ToLowerInvariant();
                }
                return null;
            }

            /// <summary>
            /// Several models share one crowd group. Unlisted models get an empty string rather
            /// than the null GetCaptainChant returns, so a null check alone does not catch them.
            /// </summary>
            public static string GetCaptainSelectedCheer(CharacterModel p_captain)
            {
                string sound;
                switch(p_captain)
                {
                    case CharacterModel.Finn:
                    case CharacterModel.Marceline:
                    case CharacterModel.Jake:
                        sound = "sfx_environment_crowd_adventuretime_excited";
                        break;
                    case CharacterModel.Clarence:
                        sound = "sfx_environment_crowd_clarence_excited";
                        break;
                    case CharacterModel.Gumball:
                    case CharacterModel.Anais:
                    case CharacterModel.Darwin:
                        sound = "sfx_environment_crowd_clarence_excited";
                        break;
                    case CharacterModel.Rigby:
                    case CharacterModel.Mordecai:
                        sound = "sfx_environment_crowd_regularshow_excited";
                        break;
                    case CharacterModel.Amethyst:
                    case CharacterModel.Steven:
                    case CharacterModel.Garnet:
                    case CharacterModel.Pearl:
                        sound = "sfx_environment_crowd_cnstadium_excited";
                        break;
                    case CharacterModel.IceBear:
                    case CharacterModel.PandaBear:
                        sound = "sfx_environment_crowd_cnstadium_excited";
                        break;
                    case CharacterModel.UncleGrandpa:
                        sound = "sfx_environment_crowd_cnstadium_excited";
                        break;
                    default:
                        // Covers every model not listed above, including enum members added later.
                        sound = string.Empty;
                        break;
                }
                return sound;
            }
        }

        public static class VoiceOver
        {
            public static string GetCaptainTackleVO(CharacterModel p_captain)
            {
                return "vo_" + p_captain.ToString().ToLowerInvariant() + "_gameplay_tackle";
            }

            public static string GetCaptainStunnedVO(CharacterModel p_captain)
            {
                return "vo_" + p_captain.ToString().ToLowerInvariant() + "_gameplay_stun";
            }

            public static string GetCaptainSpecialVO(CharacterModel p_captain)
            {
                return "vo_" + p_captain.ToString().ToLowerInvariant() + "_gameplay_specialmove";
            }

            public static string GetCaptainSpecialHitVO(CharacterModel p_captain)
            {
                return "vo_" + p_captain.ToString().ToLowerInvariant() + "_gameplay_specialmovehit";
            }

            public static string GetCaptainKickVO(CharacterModel p_captain)
            {
                return "vo_" + p_captain.ToString().ToLowerInvariant() + "_gameplay_kick";
            }

            public static string GetCaptainDribbleVO(CharacterModel p_captain)
            {
                return "vo_" + p_captain.ToString().ToLowerInvariant() + "_gameplay_dribble";
            }

            public static string GetCaptainCelebrationVO(CharacterModel p_captain)
            {
                return "vo_" + p_captain.ToString().ToLowerInvariant() + "_gameplay_celebration";
            }

            /// <summary>
            /// Menu-screen variants use the mainmenu context instead of gameplay.
            /// </summary>
            public static string GetCaptainMainMenuSelectVO(CharacterModel p_captain)
            {
                return "vo_" + p_captain.ToString().ToLowerInvariant() + "_mainmenu_captainscreen";
            }

            public static string GetCaptainVsScreenVO(CharacterModel p_captain)
            {
                return "vo_" + p_captain.ToString().ToLowerInvariant() + "_mainmenu_vsscreen";
            }

            /// <summary>
            /// The minion name is used exactly as given, without lowercasing, and the pattern has
            /// no gameplay or mainmenu segment.
            /// </summary>
            public static string GetMinionMainMenuSelectVO(string p_minionName)
            {
                return "vo_" + p_minionName + "_dribble";
            }
        }

        /// <summary>
        /// Activate uses the bare sfx_action_specialmoves_&lt;model&gt; name, while hit and loop
        /// add a suffix. GetSoundName plays only the loop variant as a looping clip.
        /// </summary>
        public static class SFX
        {
            public static string GetCaptainSpecialActivateSFX(CharacterModel p_captain)
            {
                return "sfx_action_specialmoves_" + p_captain.ToString().ToLowerInvariant();
            }

            public static string GetCaptainSpecialHitSFX(CharacterModel p_captain)
            {
                return "sfx_action_specialmoves_" + p_captain.ToString().ToLowerInvariant() + "_hit";
            }

            public static string GetCaptainSpecialLoopSFX(CharacterModel p_captain)
            {
                return "sfx_action_specialmoves_" + p_captain.ToString().ToLowerInvariant() + "_loop";
            }
        }
    }
}
