using Branevia.SuperstarSoccer.Profile.Model;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.View.Championship
{
	/// <summary>
	/// A bonus reward line (XP and coins) on the championship rewards screen.
	/// </summary>
	public class RewardView : MonoBehaviourWithAnimator
	{
		public Text XpLabel;
		public Text CoinsLabel;

		public void SetReward(ProgressionData.Reward p_reward)
		{
			XpLabel.text = p_reward.Xp.ToString();
			CoinsLabel.text = p_reward.Coins.ToString();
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
