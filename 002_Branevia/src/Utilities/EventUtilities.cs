using System;
using System.Reflection;

namespace Branevia.Utilities
{
    public static class EventUtilities
    {
		public static Delegate[] GetInvocationList(string eventName, object obj)
		{
			bool tryRes;
			var res = TryGetInvocationList(eventName, obj, out tryRes);
			if (tryRes) return res;
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Success is true once a delegate field exists, even if it holds null and null is
		/// returned.
		/// </summary>
		public static Delegate[] TryGetInvocationList(string eventName, object obj, out bool success)
		{
			success = false;

			if (obj == null) { throw new ArgumentNullException("obj"); }
			if (eventName == null) { throw new ArgumentNullException("eventName"); }

			var fieldInfo = GetField(eventName, obj.GetType());
			if (fieldInfo == null)
			{
				// there is no such event
				// so return null
				return null;
			}

			success = true;
			var eventDelegate = fieldInfo.GetValue(obj) as MulticastDelegate;
			if (eventDelegate == null)
			{
				return null;
			}

			return eventDelegate.GetInvocationList();
		}

		/// <summary> returns false if the event is not found </summary>
		public static bool ClearInvocationList(string eventName, object obj)
		{
			if (obj == null) { throw new ArgumentNullException("obj"); }
			if (eventName == null) { throw new ArgumentNullException("eventName"); }

			var fieldInfo = GetField(eventName, obj.GetType());
			if (fieldInfo == null)
			{
				// there is no such event
				// so return false
				return false;
			}

			// Fields that can hold an Action get an empty Action; other delegate types are set to null.
			Action emptyDelegate = () => { };
			fieldInfo.SetValue(obj, fieldInfo.FieldType.IsInstanceOfType(emptyDelegate) ? emptyDelegate : null);

			return true;
		}

		static FieldInfo GetField(string eventName, Type type)
		{
			// find event field
			var fieldInfo = type.GetField(eventName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (fieldInfo == null) return null;

			// make sure delegate is MulticastDelegate
			if (fieldInfo.FieldType == typeof(MulticastDelegate)) return fieldInfo;
			if (fieldInfo.FieldType.IsSubclassOf(typeof(MulticastDelegate))) return fieldInfo;

			return null;
		}
	}
}
