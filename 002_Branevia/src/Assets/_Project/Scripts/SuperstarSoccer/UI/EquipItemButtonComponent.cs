/*
 * Equip button for one attachable item. SetItemId must be called before any click. A click equips
 * that item on the captain being customized, shows the equipped text and makes the button
 * non-interactable.
 */
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace Assets._Project.Scripts.SuperstarSoccer.UI
{
	public class EquipItemButtonComponent : MonoBehaviourWithAnimator, IPointerClickHandler
	{
		public Text ButtonText;
		private string _itemId;
		
		public void SetItemId(string pItemId)
		{
			_itemId = pItemId;
		}
		
		public void OnPointerClick(PointerEventData pEventData)
		{
			ProfileFacade.EquipAttachableItem(GameFlowFacade.CustomizeThisCaptain, _itemId);
			ButtonText.text = TextLocalization.Get("button_equipped");
			// With the button non-interactable, it stays in its equipped state until something
			// re-enables it.
			GetComponent<Button>().interactable = false;
		}
		
	}
}
