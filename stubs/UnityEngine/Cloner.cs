// Stand-in for the Unity engine (UnityEngine): the deep copy behind Instantiate, and Unity's serialized-field rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Deep-copies objects for Instantiate: a GameObject tree is rebuilt first, then each copied
	/// component takes its original's field values, with references inside the tree redirected to
	/// their copies; only then do the copies go live in the active scene and, if active, get
	/// activated.
	/// </summary>
	internal static class Cloner
	{
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Assembly s_Engine = typeof(Object).Assembly;
		static readonly Type[] s_Core = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject), typeof(GameObject) };
		static readonly Dictionary<Type, List<FieldInfo>> s_CloneFields = new Dictionary<Type, List<FieldInfo>>();
		static readonly Dictionary<Type, List<FieldInfo>> s_SerializedFields = new Dictionary<Type, List<FieldInfo>>();

		internal static bool IsEngine(Type t) { return t.Assembly == s_Engine; }

		// Unity serializes public or [SerializeField] fields, not static, readonly or [NonSerialized], of serializable types.
		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType, true);
		}

		internal static bool IsSerializable(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
				return t != typeof(IntPtr) && t != typeof(UIntPtr);
			if (typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return allowCollection && IsSerializable(t.GetGenericArguments()[0], false);
			if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t))
				return false;
			if (IsEngine(t))
				return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
		}

		// Serialized fields of a type, base class fields first; the engine's own bookkeeping is left out.
		internal static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> list;
			if (s_SerializedFields.TryGetValue(type, out list))
				return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				if (Array.IndexOf(s_Core, t) < 0)
					list.InsertRange(0, Array.FindAll(t.GetFields(Declared), IsSerialized));
			s_SerializedFields[type] = list;
			return list;
		}

		// What a copy takes over: the engine's own fields unless [NonSerialized], and the serialized fields of scripts.
		static List<FieldInfo> CloneFields(Type type)
		{
			List<FieldInfo> list;
			if (s_CloneFields.TryGetValue(type, out list))
				return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				if (Array.IndexOf(s_Core, t) < 0)
					foreach (FieldInfo f in t.GetFields(Declared))
						if (IsEngine(t) ? !f.IsDefined(typeof(NonSerializedAttribute), false) : IsSerialized(f))
							list.Add(f);
			s_CloneFields[type] = list;
			return list;
		}

		internal static object NewInstance(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		// A copy of an object; for a GameObject or Component, of its whole object with children and components.
		internal static Object Instantiate(Object original)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (src == null)
			{
				Object copy = (Object)NewInstance(original.GetType());
				map[original] = copy;
				Copy(original, copy, map);
				copy.name = original.name + "(Clone)";
				copy.hideFlags = original.hideFlags;
				if (copy is ScriptableObject)
					((ScriptableObject)copy).Enable();
				return copy;
			}
			GameObject root = CloneTree(src, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component)
					Copy(pair.Key, pair.Value, map);
			root.name = src.name + "(Clone)";
			root.transform.m_LocalPosition = src.transform.position;
			root.transform.m_LocalRotation = src.transform.rotation;
			GoLive(root, SceneManager.GetActiveScene());
			if (root.activeInHierarchy)
				root.Activate();
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, true);
			go.tag = src.tag;
			go.layer = src.layer;
			go.hideFlags = src.hideFlags;
			go.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = go;
			foreach (Component c in src.m_Components)
				if (!c.m_Destroyed)
					map[c] = go.AddRaw(c.GetType());
			Transform from = src.transform, to = go.transform;
			to.m_LocalPosition = from.m_LocalPosition;
			to.m_LocalRotation = from.m_LocalRotation;
			to.m_LocalScale = from.m_LocalScale;
			foreach (Transform child in from.m_Children)
			{
				Transform copy = CloneTree(child.m_GameObject, map).transform;
				copy.m_Parent = to;
				to.m_Children.Add(copy);
			}
			return go;
		}

		static void GoLive(GameObject go, Scene scene)
		{
			go.GoLive(scene);
			foreach (Transform child in go.transform.m_Children)
				GoLive(child.m_GameObject, scene);
		}

		// Copies field values; references to objects inside the copied hierarchy point to their copies.
		internal static void Copy(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in CloneFields(src.GetType()))
			{
				object value = f.GetValue(src);
				if (!(value is Delegate))
					f.SetValue(dst, CloneValue(value, map));
			}
			if (src is Behaviour)
				((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
		}

		static object CloneValue(object value, Dictionary<object, object> map)
		{
			object copy;
			if (value == null || (!(value is Object) && (value is string || value is Type || value is Delegate)))
				return value;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || (t.IsValueType && IsEngine(t)))
				return value;
			if (map.TryGetValue(value, out copy))
				return copy;
			if (value is Object)
				return value;
			if (value is Array)
			{
				Array array = (Array)value;
				Type element = t.GetElementType();
				Array result = Array.CreateInstance(element, typeof(Delegate).IsAssignableFrom(element) ? 0 : array.Length);
				map[value] = result;
				for (int i = 0; i < result.Length; i++)
					result.SetValue(CloneValue(array.GetValue(i), map), i);
				return result;
			}
			if (value is IEnumerable)
			{
				copy = NewInstance(t);
				map[value] = copy;
				Type[] args = t.IsGenericType ? t.GetGenericArguments() : Type.EmptyTypes;
				if (Array.Exists(args, a => typeof(Delegate).IsAssignableFrom(a)))
					return copy;
				if (value is IDictionary)
					foreach (DictionaryEntry e in (IDictionary)value)
						((IDictionary)copy)[CloneValue(e.Key, map)] = CloneValue(e.Value, map);
				else if (value is IList)
					foreach (object item in (IList)value)
						((IList)copy).Add(CloneValue(item, map));
				return copy;
			}
			// Unlike Unity, which writes plain serializable objects inline, a copy here keeps the
			// runtime type, a null field stays null, and two fields sharing one object still share
			// its single copy.
			copy = NewInstance(t);
			if (!t.IsValueType)
				map[value] = copy;
			Copy(value, copy, map);
			return copy;
		}
	}
}
