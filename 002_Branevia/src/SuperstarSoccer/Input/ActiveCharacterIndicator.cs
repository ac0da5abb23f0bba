/*
 * Marks the character a team currently controls. When a focus signal for its Team arrives with a
 * character, it reparents itself onto that character at zero offset and shows DisableRoot; a null
 * character detaches and hides it. On enable it is colored P1Color when its Team is the side the
 * local team plays on, and P2Color otherwise.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.UI.Ingame.Component;

namespace Branevia.SuperstarSoccer.Input
{
    public class ActiveCharacterIndicator : MonoBehaviour 
    {
        public FieldSide Team;
        public GameObject DisableRoot;
        public Renderer TargetToColor;
        public CharacterActor Actor;
        
        public Color P1Color = Color.blue;
        public Color P2Color = Color.red;

        void OnEnable()
        {
            // Example: a Right indicator while the local team plays on the right gets P1Color.
            if(Team == FieldSide.Left)
            {
                if(ChangeActivationOnLeftTeamLocal.IsLocalTeamOnTheLeft())
                {
                    SetColors(P1Color, P1Color);
                }
                else
                {
                    SetColors(P2Color, P2Color);
                }
            }
            else
            {
                if(!ChangeActivationOnLeftTeamLocal.IsLocalTeamOnTheLeft())
                {
                    SetColors(P1Color, P1Color);
                }
                else
                {
                    SetColors(P2Color, P2Color);
                }
            }

            Signals.Match.OnCharacterGetFocus.AddListener(HandleCharacterGetFocus);
        }

        void OnDisable()
        {
            Signals.Match.OnCharacterGetFocus.RemoveListener(HandleCharacterGetFocus);
        }

        void HandleCharacterGetFocus(FieldSide p_team, CharacterActor p_actor)
        {
            // Focus changes for the other team are ignored.
            if(p_team == Team)
            {
                if(p_actor != null)
                {
                    DisableRoot.SetActive(true);
                    Actor = p_actor;
                    // Parenting to the character makes the indicator follow it without any
                    // per-frame update.
                    transform.parent = p_actor.transform;
                    transform.localPosition = Vector3.zero;
                    transform.localRotation = Quaternion.identity;
                }
                else
                {
                    Actor = null;
                    // The indicator is detached before DisableRoot is hidden, so it no longer
                    // follows the character that lost focus.
                    transform.parent = null;
                    DisableRoot.SetActive(false);
                }
            }
        }

        public void SetColors(Color p_colorA, Color p_colorB)
        {
            string COLOR_SHADER = "_TeamColor";
            // Nothing happens when no renderer is set or its material lacks _TeamColor. Reading
            // Renderer.material gives this renderer its own material instance, so other renderers
            // that share the asset keep their color.
            if(TargetToColor != null && TargetToColor.material.HasProperty(COLOR_SHADER))
            {
                TargetToColor.material.SetColor(COLOR_SHADER, p_colorA);
            }
        }
    }
}
