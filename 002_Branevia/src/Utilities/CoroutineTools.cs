using System;
using System.Collections;
using UnityEngine;

namespace Branevia.Utilities
{
	/// <summary>
	/// The only way to ensure you can launch coroutines is to have a gameObject with a behaviour using the coroutine. 
	/// This class provides means to launch a simple proxy object with a coroutine to avoid the need to create a dummy component.
	/// </summary>
	public static class CoroutineTools
	{

		public delegate IEnumerator CoroutineDelegate();

		/// <summary>
		/// Creates a CoroutineProxy object and returns it to be able to to stop the coroutine afterwards.
		/// </summary>
		public class CoroutineProxy : MonoBehaviour
		{
			/// <summary>
			/// Handle to the wrapper routine; stopping it has to go through StopCoroutine below.
			/// </summary>
			public Coroutine Coroutine { get; private set; }

			public void ExecuteAndDestroyMe(Coroutine p_coroutine)
			{
				Coroutine = StartCoroutine(ExecuteAndDestroyMeRoutine(p_coroutine));
			}

			IEnumerator ExecuteAndDestroyMeRoutine(Coroutine p_coroutine)
			{
				// Waits for the inner coroutine and then removes the proxy object.
				yield return p_coroutine;
				Destroy(gameObject);
			}

			public void StopCoroutine()
			{
				// Destroying the host GameObject stops every coroutine it runs.
				Destroy(gameObject);
			}
		}

		private static CoroutineProxy GetProxy()
		{
			CoroutineProxy proxy = new GameObject("__CoroutineTools proxy object").AddComponent<CoroutineProxy>();
			// Keeps the proxy alive through scene loads so pending actions still run.
			GameObject.DontDestroyOnLoad(proxy);
			return proxy;
		}

		public static CoroutineProxy Invoke(CoroutineDelegate p_coroutine) {
			CoroutineProxy proxy = GetProxy();
			Coroutine startCoroutine = proxy.StartCoroutine(p_coroutine());
			proxy.ExecuteAndDestroyMe(startCoroutine);
			return proxy;
		}

		/// <summary>
		/// Waits for a certain amount of seconds but uses unscaled deltatime meaning it will execute even if Time.timeScale == 0. 
		/// This means you can use it during pause for calculating time and such.
		/// </summary>
		public static Coroutine WaitForRealSeconds (float p_time) {
			// The returned Coroutine belongs to the wrapper routine, so yielding on it waits until
			// the time has passed.
			return Invoke(WaitForRealSecondsRoutine(p_time)).Coroutine;
		}

		private static IEnumerator WaitForRealSecondsRoutine (float p_time) {
			float elapsed = 0.0f;
			while (elapsed < p_time)
			{
				yield return null;
				// Unscaled time keeps counting while Time.timeScale is 0.
				elapsed += Time.unscaledDeltaTime;
			}
		}

		public static CoroutineProxy Invoke(IEnumerator p_coroutine) {
			CoroutineProxy proxy = GetProxy();
			Coroutine startCoroutine = proxy.StartCoroutine(p_coroutine);
			proxy.ExecuteAndDestroyMe(startCoroutine);
			return proxy;
		}

		/// <summary>
		/// Runs the command after the specified amount of time has passed
		/// </summary>
		/// <param name="p_time"> Time to wait (in seconds)</param>
		public static Coroutine InvokeLater(float p_time, Action p_command)
		{
			// WaitForSeconds uses scaled time, so with timeScale 0 the command never runs.
			return InvokeLater(new WaitForSeconds(p_time), p_command);
		}

		/// <summary>
		/// Runs the command after the specified amount of time has passed
		/// </summary>
		/// <param name="p_owner">MonoBehaviour to launch the coroutine with</param>
		/// <param name="p_time"> Time to wait (in seconds)</param>
		public static Coroutine InvokeLater(MonoBehaviour p_owner, float p_time, Action p_command)
		{
			return p_owner.StartCoroutine(InvokeLaterRoutine(new WaitForSeconds(p_time), p_command));
		}

		/// <summary>
		/// Runs the command after the yield instruction is done
		/// </summary>
		public static Coroutine InvokeLater(YieldInstruction p_yieldInstruction, Action p_command)
		{
			CoroutineProxy proxy = GetProxy();
			Coroutine startCoroutine = InvokeLater(proxy, p_yieldInstruction, p_command);
			proxy.ExecuteAndDestroyMe(startCoroutine);
			return startCoroutine;
		}

		/// <summary>
		/// Runs the command after next frame
		/// </summary>
		public static Coroutine InvokeNextFrame(Action p_command) {
			CoroutineProxy proxy = GetProxy();
			// A null yield waits exactly one frame.
			Coroutine startCoroutine = InvokeLater(proxy, null, p_command);
			proxy.ExecuteAndDestroyMe(startCoroutine);
			return startCoroutine;
		}

		/// <summary>
		/// Runs the command after the yield instruction is done
		/// </summary>
		/// <param name="p_owner"> MonoBehaviour to launch the coroutine with</param>
		/// <param name="p_yieldInstruction"> Specifices the yield instruction</param>
		public static Coroutine InvokeLater(this MonoBehaviour p_owner, YieldInstruction p_yieldInstruction, Action p_command)
		{
			return p_owner.StartCoroutine(InvokeLaterRoutine(p_yieldInstruction, p_command));
		}

		private static IEnumerator InvokeLaterRoutine(YieldInstruction p_yieldInstruction, Action p_command)
		{
			yield return p_yieldInstruction;
			p_command();
		}
	}
}
