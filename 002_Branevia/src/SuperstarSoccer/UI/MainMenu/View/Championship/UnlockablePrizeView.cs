using Assets._Project.Scripts.SuperstarSoccer.UI;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.View.Championship
{
	/// <summary>
	/// An unlocked prize on the championship rewards screen. An item prize shows the item's name
	/// and sprite and offers to equip it on the captain; a fixed prize (the stadium) is only shown.
	/// </summary>
	public class UnlockablePrizeView : MonoBehaviourWithAnimator
	{
		public Text NameLabel;
		public AttachableItemImage ItemImage;
		public EquipItemButtonComponent EquipButton;

		public void SetUnlockable(string p_itemId)
		{
			NameLabel.text = LocalizationFacade.GetItemName(p_itemId);
			ItemImage.Load(p_itemId);
			EquipButton.SetItemId(p_itemId);
		}

		public void Show()
		{
			_animator.SetBool("Show", true);
		}
	}
}
