/*
 * Caches the nearest CharacterActor and Ball among this object and its parents when it wakes;
 * either may be null.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Actor;

namespace Branevia.SuperstarSoccer.Gameplay
{
	public class TapDetector : MonoBehaviour
	{
		public CharacterActor Actor { get; private set; }
		public Ball Ball { get; private set; }
		
		private void Awake()
		{
			Actor = GetComponentInParent<CharacterActor>();
			Ball = GetComponentInParent<Ball>();
			
		}
	}
}
