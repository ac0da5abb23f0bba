// Stand-in for the Unity engine (UnityEngine): EngineLoop, the frame loop a host calls, in Unity's message order.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineLoop
	{
		sealed class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public float time;
			public float rate;
		}

		enum Phase { Fixed, Update, EndOfFrame }

		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();
		static bool s_QuitRequested;

		public static bool hasQuit { get; private set; }

		public static void Run(int frames)
		{
			for (int i = 0; i < frames && !hasQuit; i++)
				Frame();
		}

		public static void Frame()
		{
			if (hasQuit)
				return;
			Time.frameCount++;
			// Each pending scene load completes in one step at the start of the next frame, with
			// progress going straight to 1, whereas Unity loads over several frames and reports
			// partial progress.
			foreach (AsyncOperation op in s_Operations.ToArray())
			{
				s_Operations.Remove(op);
				op.m_Finish();
				op.progress = 1f;
				op.isDone = true;
			}
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (!b.m_Started && b.m_Live && !b.m_Destroyed)
				{
					b.m_Started = true;
					Messages.Send(b, "Start");
				}
			// Nothing caps how many fixed steps one frame runs, unlike Unity, which limits the
			// catch-up with Time.maximumDeltaTime.
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.s_InFixedStep = true;
				Each("FixedUpdate");
				StepCoroutines(Phase.Fixed);
				Time.s_InFixedStep = false;
			}
			Each("Update");
			RunInvokes();
			StepCoroutines(Phase.Update);
			Each("LateUpdate");
			RunDestroys();
			StepCoroutines(Phase.EndOfFrame);
			RunDestroys();
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			if (s_QuitRequested)
				Quit();
			// Time moves by captureDeltaTime each frame and real time plays no part; in Unity a
			// zero captureDeltaTime means time follows the real clock, but here it would leave
			// time standing still.
			Time.unscaledTime += Time.captureDeltaTime;
			Time.time += Time.captureDeltaTime * Time.timeScale;
		}

		// Sends OnApplicationQuit, destroys every object and saves PlayerPrefs.
		public static void Quit()
		{
			if (hasQuit)
				return;
			hasQuit = true;
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (!b.m_Destroyed)
					Messages.Send(b, "OnApplicationQuit");
			foreach (GameObject go in GameObject.s_All.ToArray())
				if (go.transform.parent == null)
					Object.DestroyImmediate(go);
			PlayerPrefs.Save();
		}

		internal static void RequestQuit() { s_QuitRequested = true; }

		static void Each(string message)
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (b.m_Live && b.m_Started && !b.m_Destroyed)
					Messages.Send(b, message);
		}

		internal static void Register(MonoBehaviour b) { s_Behaviours.Add(b); }

		internal static void Forget(MonoBehaviour b)
		{
			StopCoroutines(b, null);
			CancelInvoke(b, null);
		}

		internal static MonoBehaviour[] Behaviours() { return s_Behaviours.ToArray(); }

		// Finishes the operation (a scene load) when the next frame starts.
		internal static void Schedule(AsyncOperation op, Action finish)
		{
			op.m_Finish = finish;
			s_Operations.Add(op);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, delay > 0f ? Time.time + delay : float.MinValue));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> d in s_Destroys.ToArray())
				if (Time.time >= d.Value)
				{
					s_Destroys.Remove(d);
					Object.DestroyImmediate(d.Key);
				}
		}

		internal static void Invoke(MonoBehaviour owner, string name, float time, float rate)
		{
			s_Invokes.Add(new Invocation { owner = owner, name = name, time = Time.time + time, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			s_Invokes.RemoveAll(i => i.owner == (object)owner && (name == null || i.name == name));
		}

		static void RunInvokes()
		{
			foreach (Invocation i in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(i) || Time.time < i.time)
					continue;
				if (i.rate > 0f)
					i.time += i.rate;
				else
					s_Invokes.Remove(i);
				Messages.Send(i.owner, i.name);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine };
			co.m_Stack.Push(routine);
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		// Stops the owner's coroutines that match: all (null), an IEnumerator or a Coroutine.
		internal static void StopCoroutines(MonoBehaviour owner, object which)
		{
			foreach (Coroutine co in s_Coroutines)
				if (co.m_Owner == (object)owner && (which == null || which == co.m_Routine || which == co))
					co.m_Done = true;
		}

		// Runs a coroutine until it waits for something; a yielded IEnumerator runs nested in it.
		static void Step(Coroutine co)
		{
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.m_Done = true;
					return;
				}
				if (co.m_Done)
					return;
				if (!more)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0)
						co.m_Done = true;
					continue;
				}
				object wait = top.Current;
				if (wait is IEnumerator)
				{
					co.m_Stack.Push((IEnumerator)wait);
					continue;
				}
				co.m_Wait = wait;
				co.m_WaitFrame = Time.frameCount;
				if (wait is WaitForSeconds)
					co.m_WaitUntil = Time.time + ((WaitForSeconds)wait).m_Seconds;
				return;
			}
		}

		static bool Ready(Coroutine co, Phase phase)
		{
			object wait = co.m_Wait;
			if (wait is WaitForFixedUpdate)
				return phase == Phase.Fixed;
			if (wait is WaitForEndOfFrame)
				return phase == Phase.EndOfFrame;
			if (phase != Phase.Update)
				return false;
			if (wait is Coroutine)
				return ((Coroutine)wait).m_Done;
			if (wait is AsyncOperation)
				return ((AsyncOperation)wait).isDone;
			if (Time.frameCount == co.m_WaitFrame)
				return false;
			return !(wait is WaitForSeconds) || Time.time >= co.m_WaitUntil;
		}

		static void StepCoroutines(Phase phase)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
				if (!co.m_Done && Ready(co, phase))
					Step(co);
			s_Coroutines.RemoveAll(co => co.m_Done);
		}
	}
}
