/*
 * String tokens wrapped in dollar signs; SceneTriggerData describes its FieldSide, Agent and
 * Target as data for these macros.
 */
namespace Branevia.SuperstarSoccer.Sound {
    public static class SoundTriggerableMacros {
        // Common
        public const string AgentMacro = "$AGENT$";
        public const string AgentCaptainMacro = "$AGENTCAPTAIN$";
        public const string TargetMacro = "$TARGET$";
        public const string TargetCaptainMacro = "$TARGETCAPTAIN$";
        public const string FieldSideMacro = "$FIELDSIDE$";
        /// <summary>
        /// The token text is $FIELDCAPTAIN$, which differs from the constant's name, so match on
        /// the value.
        /// </summary>
        public const string FieldSideCaptainMacro = "$FIELDCAPTAIN$";
        public const string LeftCaptainMacro = "$LEFTCAPTAIN$";
        public const string RightCaptainMacro = "$RIGHTCAPTAIN$";
        public const string StadiumMacro = "$STADIUM$";
    }
}
