/*
 * Bridges local stun signals and the network. While enabled it listens for OnStun and, during a
 * match, packs each stun into a pooled StunEvent and sends it. On receiving a Stun event from
 * another client it looks up both characters by id and replays the stun through
 * StunVulnerability.ResolveDribbleVsTackle.
 */
using System;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Mechanics;
using Branevia.SuperstarSoccer.Network.Events;
using Branevia.SuperstarSoccer.Network.Util;
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using Branevia.SuperstarSoccer.Utilities;

namespace Branevia.SuperstarSoccer.Network.Handlers.Gameplay {
	internal class StunHandler : BaseEventHandler {
		private void Log(string p_format, params object[] p_args) {
			if (DebugMessenger.CheckDebugActivation<StunHandler>(this)) {
				DebugMessenger.LogFormat<StunHandler>(p_format, this, p_args);
			}
		}

		private void OnEnable() {
			OnStun.AddListener(new Action<CharacterActor, CharacterActor, float, StunVulnerability.Actions>(HandleStun));
		}

		private void OnDisable() {
			OnStun.RemoveListener(new Action<CharacterActor, CharacterActor, float, StunVulnerability.Actions>(HandleStun));
		}

		private static bool SendsStunEvent(CharacterActor pActor, StunVulnerability.Actions p_stunType) {
			return true;
		}

		/// <summary>
		/// Stuns are only sent while in a match. A missing stunner is passed on as null so that
		/// SendStunEvent can write a placeholder id.
		/// </summary>
		private void HandleStun(CharacterActor pStunner, CharacterActor pStunned, float pDuration, StunVulnerability.Actions pStunType) {
			if (NetworkManager.IsInGame && SendsStunEvent(pStunned, pStunType)) {
				SendStunEvent((!(pStunner != null)) ? null : pStunner.NetworkCharacter, pStunned.NetworkCharacter, pDuration, pStunType);
			}
		}

		private void SendStunEvent(NetworkCharacter pStunner, NetworkCharacter pStunned, float pDuration, StunVulnerability.Actions pStunType) {
			StunEvent stunEvent = EventPool<StunEvent>.Get();
			// With no stunner the id 99 is written instead. The duration is packed into a
			// PackedFixed, and the stun type is narrowed to sbyte for the wire.
			stunEvent.StunnerId = ((!(pStunner != null)) ? ((sbyte)99) : pStunner.CharacterId.Value);
			stunEvent.StunnedId = pStunned.CharacterId.Value;
			stunEvent.Duration = new PackedFixed(pDuration);
			stunEvent.StunType = (sbyte)pStunType;
			NetworkManager.SendEvent<StunEvent>(EventCodes.Stun, stunEvent, false);
		}

		public override void HandleEvent(byte p_eventCode, byte[] p_rawData, int p_senderID, NetworkManager p_manager) {
			// Events this client sent are skipped, because its own OnStun signal was the source of
			// them.
			if (p_senderID != NetworkManager.LocalClientId) {
				if (p_eventCode == EventCodes.Stun) {
					HandleStunEvent(GetEventData<StunEvent>(p_rawData));
				}
			}
		}

		private void HandleStunEvent(StunEvent p_data) {
			NetworkCharacter stunner = NetworkCharacterList.GetCharacter(p_data.StunnerId);
			NetworkCharacter stunned = NetworkCharacterList.GetCharacter(p_data.StunnedId);
			float duration = p_data.Duration.ToFloat();
			StunVulnerability.Actions stunType = (StunVulnerability.Actions)p_data.StunType;
			// The stun is replayed only when both ids resolve to characters; otherwise the event
			// is dropped.
			if (stunner != null && stunned != null) {
				StunVulnerability.ResolveDribbleVsTackle(stunner.Actor, stunned.Actor, stunType, duration);
			}
		}
	}
}
