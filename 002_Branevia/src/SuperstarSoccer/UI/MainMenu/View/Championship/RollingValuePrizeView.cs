using Branevia.SuperstarSoccer.UI.Ingame.Component;
using Branevia.SuperstarSoccer.Utilities;

namespace Branevia.SuperstarSoccer.UI.MainMenu.View.Championship
{
	/// <summary>
	/// A base reward (XP or coins) whose amount rolls up to the total and down as it is delivered.
	/// </summary>
	public class RollingValuePrizeView : MonoBehaviourWithAnimator
	{
		public RollingValueComponent RollingValue;

		public void Hide()
		{
			_animator.SetBool("Show", false);
		}
	}
}
