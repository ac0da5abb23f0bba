/*
 * Shows incoming canned chat messages for one field side. Each signal sets the localized text,
 * fires MessageIn and schedules MessageOut two seconds later. The view listens only while enabled
 * and drops messages while muted.
 */
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Network;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Utilities;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Ingame.CannedChat
{
	public class CannedChatMessageView : MonoBehaviourWithAnimator
    {
		private const float _messageDuration = 2f;

		public FieldSide Team;
		public Text MessageLabel;

		private bool _muted;
		private Coroutine _closeMessageCR;

		protected override void Awake()
		{
			base.Awake();
		}

		private void OnEnable()
		{
			Signals.Gameplay.OnCannedChatMessage.AddListener(HandleCannedChatMessage);
		}

		private void OnDisable()
		{
			Signals.Gameplay.OnCannedChatMessage.RemoveListener(HandleCannedChatMessage);
		}

		private void HandleCannedChatMessage(FieldSide pTeam, int pMessageId, int pPlayerClubId, bool pIsChampionMessage)
		{
			// Outside an online game, messages from every team are shown.
			if (NetworkManager.IsInGame && pTeam != Team)
			{
				return;
			}

			if (_muted)
			{
				return;
			}

			// Stopping the pending close restarts the timer, so a message arriving 1.5 s after
			// another stays up a full 2 s instead of closing 0.5 s later.
			if (_closeMessageCR != null)
			{
				StopCoroutine(_closeMessageCR);
			}

			MessageLabel.text = LocalizationFacade.GetCannedChatMessage(pMessageId, pPlayerClubId, pIsChampionMessage);

			_animator.SetTrigger("MessageIn");

			_closeMessageCR = StartCoroutine(CloseMessageCR());
		}

		private IEnumerator CloseMessageCR()
		{
			yield return new WaitForSeconds(_messageDuration);

			_animator.SetTrigger("MessageOut");
		}

		public void SetMute(bool pMute)
		{
			_muted = pMute;
			_animator.SetBool("Mute", _muted);
		}
	}
}
