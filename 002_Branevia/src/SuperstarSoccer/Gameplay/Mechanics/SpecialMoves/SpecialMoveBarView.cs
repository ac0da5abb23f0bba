/*
 * Draws one side's bar each frame by copying the static LeftBar or RightBar completion into a
 * Slider, turning the fill yellow and pulsing its scale while the bar is full.
 */
using UnityEngine;
using UnityEngine.UI;
using Branevia.SuperstarSoccer.Match;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves
{
    public class SpecialMoveBarView : MonoBehaviour
    {
        public FieldSide Team;
        public Slider Slider;
        public Image Fill;

        // Update is called once per frame
        void Update()
        {
            if(Team == FieldSide.Left)
            {
                Slider.value = SpecialMoveBar.LeftBar.BarCompletion;
            }
            else
            {
                Slider.value = SpecialMoveBar.RightBar.BarCompletion;
            }

            // Mathf.PingPong(Time.time, 0.1) oscillates 0→0.1→0, so the slider scales uniformly
            // between 1 and 1.1.
            if(Slider.value >= 1)
            {
                Fill.color = Color.yellow;
                Slider.transform.localScale = Vector3.one + Vector3.one * Mathf.PingPong(Time.time, 0.1f);
            }
            else
            {
                Fill.color = Color.white;
                Slider.transform.localScale = Vector3.one;
            }
        }
    }
}
