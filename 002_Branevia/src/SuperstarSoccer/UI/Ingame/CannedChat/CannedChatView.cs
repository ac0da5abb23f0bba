/*
 * Shows a canned-chat panel during matches and opens or closes its options through drag gestures.
 * Start subscribes to the match start, match end and chat-message signals, then deactivates the
 * object so it stays hidden until a match starts. OnDestroy removes the same three listeners.
 * Beginning a drag opens the options with the "Pressed" trigger. Ending the drag, or a chat
 * message sent by the local team, closes them with "Normal".
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Network;
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using static Branevia.SuperstarSoccer.Signals.Match;
using Branevia.SuperstarSoccer.Utilities;

namespace Branevia.SuperstarSoccer.UI.Ingame.CannedChat
{
  public class CannedChatView: MonoBehaviourWithAnimator, IBeginDragHandler, IDragHandler, IEndDragHandler
  {
    private void Start()
    {
      Signals.Match.OnMatchStart.AddListener(OnMatchStart);
      Signals.Match.OnMatchEnded.AddListener(OnMatchEnded);
      OnCannedChatMessage.AddListener(HandleCannedChatMessage);
      gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
      Signals.Match.OnMatchStart.RemoveListener(OnMatchStart);
      Signals.Match.OnMatchEnded.RemoveListener(OnMatchEnded);
      OnCannedChatMessage.RemoveListener(HandleCannedChatMessage);
    }

    private void OnMatchStart()
    {
      // Outside the editor, the panel appears only when the network manager reports an online
      // game. In the editor it appears for every match.
      if (NetworkManager.IsInGame || Application.isEditor)
      {
        gameObject.SetActive(true);
      }
    }

    private void OnMatchEnded()
    {
      gameObject.SetActive(false);
    }

    private void OpenOptions()
    {
      _animator.SetTrigger("Pressed");
    }

    public void CloseOptions()
    {
      _animator.SetTrigger("Normal");
    }

    private void HandleCannedChatMessage(FieldSide pTeam, int pMessageId, int pPlayerClubId, bool pIsChampionMessage)
    {
      // Messages from the other team leave the panel as it is. Only a message sent by the local
      // team collapses the options.
      if (pTeam == NetworkManager.LocalTeam)
        CloseOptions();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
      OpenOptions();
    }

    public void OnDrag(PointerEventData eventData)
    {

    }

    public void OnEndDrag(PointerEventData eventData)
    {
      CloseOptions();
    }
  }
}
