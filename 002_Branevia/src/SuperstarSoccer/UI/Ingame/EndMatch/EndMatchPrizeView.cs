/*
 * Shows one end-of-match prize. Prepare reads the team's stat for PrizeType, sets the label and
 * value, and activates the object only when the value is positive. Show and Hide drive its
 * animator.
 */
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Ingame.EndMatch
{
    public class EndMatchPrizeView : MonoBehaviourWithAnimator
    {
        public Text LabelText;
        public Text ValueText;
        public MatchStats.MatchStatType PrizeType;
        public int Value { get; private set; }

        private void SetValue(int pValue)
        {
            Value = pValue;
            ValueText.text = pValue.ToString();
        }

        public void Prepare(FieldSide pTeam)
        {
            LabelText.text = LocalizationFacade.GetPrizeLabel(PrizeType);

            int earnedPrizeStat = LoadStats(pTeam);

            // Goals suffered become a clean-sheet flag: 0 goals gives 1, and any other count, such
            // as 2, gives 0, so Prepare does not activate the prize.
            if(PrizeType == MatchStats.MatchStatType.GoalSuffered)
            {
                earnedPrizeStat = (earnedPrizeStat == 0 ? 1 : 0);
            }
            

            SetValue(earnedPrizeStat);

            // A value of zero leaves the object's active state as it was; Prepare never
            // deactivates it.
            if (Value > 0)
            {
                gameObject.SetActive(true);
            }
        }

        private int LoadStats(FieldSide pTeam)
        {
            return MatchStats.GetStat(pTeam, PrizeType);
        }

        public void Show()
        {
            _animator.SetBool("Show", true);
        }

        public void Hide()
        {
            _animator.SetBool("Show", false);
        }
    }
}
