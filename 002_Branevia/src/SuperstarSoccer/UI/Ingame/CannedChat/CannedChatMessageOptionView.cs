/*
 * One canned chat option. Start hides it when it is the own-club message and the club ID is
 * negative; otherwise Start labels it with the localized message. Dropping onto it sends the
 * message, and hover fires Highlighted and Normal triggers on the Animator found in Start.
 */
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Ingame.CannedChat
{
	public class CannedChatMessageOptionView : MonoBehaviourWithAnimator, IEventSystemHandler, IDropHandler, IPointerEnterHandler, IPointerExitHandler
    {
		public int MessageId;

		private Text _buttonLabel;
		private int _playerClubID;
		private bool _isChampionMessage;

        private void Start()
        {
            // GetComponentInParent checks this object before its parents, so an Animator here
            // takes priority.
            _animator = GetComponentInParent<Animator>();

			_playerClubID = ProfileFacade.GetPlayerClubID();

			if (MessageId == (int)CannedChatMessageType.OurClub && _playerClubID < 0)
			{
				gameObject.SetActive(false);
				return;
			}

			_isChampionMessage = ProfileFacade.IsCurrentClubChampion();

			_buttonLabel = GetComponentInChildren<Text>();
			_buttonLabel.text = LocalizationFacade.GetCannedChatMessage(MessageId, _playerClubID, _isChampionMessage);
		}

		public void SelectMessageOption()
		{
			CannedChatController.SelectMessageOption(MessageId, _playerClubID, _isChampionMessage);
		}

		public void OnDrop(PointerEventData eventData)
		{
			SelectMessageOption();
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			_animator.SetTrigger("Highlighted");
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			_animator.SetTrigger("Normal");
		}
	}
}
