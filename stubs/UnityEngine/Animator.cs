// Stand-in for the Unity engine (UnityEngine): Animator, holding its parameters and the last played state; no clips.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps parameter values and the last played state but has no clips to play; unlike Unity,
	/// Update does nothing, transitions never happen and a state's length is always zero.
	/// </summary>
	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public enum AnimatorCullingMode { AlwaysAnimate }

	public class AnimatorControllerParameter
	{
		public string name;
		public int nameHash;
	}

	public struct AnimatorStateInfo
	{
		internal int m_hash;
		internal float m_time;

		public int shortNameHash { get { return m_hash; } }
		public float normalizedTime { get { return m_time; } }
		public float length { get { return 0f; } }

		public bool IsTag(string tag)
		{
			return false;
		}
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
	}

	public class Animator : Behaviour
	{
		private static Dictionary<int, string> s_names = new Dictionary<int, string>();

		private List<AnimatorControllerParameter> m_parameters = new List<AnimatorControllerParameter>();
		private Dictionary<int, float> m_values = new Dictionary<int, float>();
		// With no clips every state is over at once (normalized time 1) unless a time is given to Play.
		private AnimatorStateInfo m_state = new AnimatorStateInfo { m_time = 1f };

		public float speed = 1f;
		public bool logWarnings = true;
		public AnimatorUpdateMode updateMode;
		public AnimatorCullingMode cullingMode;
		public RuntimeAnimatorController runtimeAnimatorController;

		public bool isInitialized { get { return true; } }
		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public Quaternion deltaRotation { get { return Quaternion.identity; } }
		public int parameterCount { get { return m_parameters.Count; } }
		public AnimatorControllerParameter[] parameters { get { return m_parameters.ToArray(); } }

		// A stable FNV-1a hash of the name; the name is kept so parameters set by hash can be read by name.
		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (char c in name)
			{
				hash = (hash ^ c) * 16777619;
			}
			lock (s_names)
			{
				s_names[(int)hash] = name;
			}
			return (int)hash;
		}

		public AnimatorControllerParameter GetParameter(int index)
		{
			return m_parameters[index];
		}

		private void Set(int id, float value)
		{
			if (!m_values.ContainsKey(id))
			{
				string name;
				lock (s_names)
				{
					s_names.TryGetValue(id, out name);
				}
				// Unity takes its parameters from the controller and warns when an unknown one is
				// set; here the first Set of any hash creates the parameter, named only if
				// StringToHash has seen that name.
				m_parameters.Add(new AnimatorControllerParameter { name = name, nameHash = id });
			}
			m_values[id] = value;
		}

		private float Get(int id)
		{
			float value;
			m_values.TryGetValue(id, out value);
			return value;
		}

		public void SetBool(string name, bool value) { Set(StringToHash(name), value ? 1f : 0f); }
		public void SetBool(int id, bool value) { Set(id, value ? 1f : 0f); }
		public bool GetBool(string name) { return Get(StringToHash(name)) != 0f; }
		public bool GetBool(int id) { return Get(id) != 0f; }

		public void SetFloat(string name, float value) { Set(StringToHash(name), value); }
		public void SetFloat(int id, float value) { Set(id, value); }
		/// <summary>
		/// Unity moves the value toward the target over dampTime; this stub ignores dampTime and
		/// deltaTime and sets the value at once.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }

		public void SetInteger(string name, int value) { Set(StringToHash(name), value); }
		public void SetInteger(int id, int value) { Set(id, value); }

		public void SetTrigger(string name) { Set(StringToHash(name), 1f); }
		public void SetTrigger(int id) { Set(id, 1f); }
		public void ResetTrigger(string name) { Set(StringToHash(name), 0f); }

		// Layers blend clips; with no clips a weight changes nothing.
		public void SetLayerWeight(int layerIndex, float weight)
		{
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Play(StringToHash(stateName), layer, normalizedTime);
		}

		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			m_state.m_hash = stateNameHash;
			m_state.m_time = float.IsNegativeInfinity(normalizedTime) ? 1f : normalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return m_state;
		}

		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		// Back to the defaults: every parameter false or zero, the entry state.
		public void Rebind()
		{
			foreach (AnimatorControllerParameter parameter in m_parameters)
			{
				m_values[parameter.nameHash] = 0f;
			}
			m_state = new AnimatorStateInfo { m_time = 1f };
		}

		public void Update(float deltaTime)
		{
		}
	}
}
