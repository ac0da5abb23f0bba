// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, a game script with coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }
		public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, routine); }
		public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, routine); }
		public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, null); }

		public void Invoke(string methodName, float time) { EngineLoop.Invoke(this, methodName, time, 0f); }
	}
}
