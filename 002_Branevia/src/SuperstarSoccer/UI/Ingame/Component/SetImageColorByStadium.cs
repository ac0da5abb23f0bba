/*
 * Each time it is enabled, tints TargetImage with the color listed for the current match stadium.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Match;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Ingame.Component
{
    public class SetImageColorByStadium : MonoBehaviour
    {
        [Serializable] public class StadiumColor
        {
            public StadiumModel Stadium;
            public Color        Color;
        }

        public Image TargetImage;
        [SerializeField] public List<StadiumColor> StadiumColors;

        void OnEnable()
        {
            // Every stadium that can be active needs an entry: Find returns null for a missing
            // one, and reading Color from null then throws.
            TargetImage.color = StadiumColors.Find( item => item.Stadium == MatchController.Stadium ).Color;
        }
    }
}
