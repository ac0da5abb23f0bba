/*
 * Writes the same string into every Text in Texts, so several labels show one value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Ingame.Component
{
    public class MultipleTextComponent : MonoBehaviour
    {
        public List<Text> Texts;

        public void SetText( string pText )
        {
            foreach( Text l_text in Texts )
            {
                l_text.text = pText;
            }
        }
    }
}
