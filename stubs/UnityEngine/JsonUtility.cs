// Stand-in for the Unity engine (UnityEngine): JsonUtility, with Unity's rules for which fields are written and read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
				return "";
			Type t = obj.GetType();
			if (t.IsPrimitive || t.IsEnum || obj is string || t.IsArray || obj is IList)
				return "{}";
			StringBuilder sb = new StringBuilder();
			WriteObject(sb, obj, prettyPrint, 0);
			return sb.ToString();
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			if (typeof(Object).IsAssignableFrom(type))
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			object obj = Cloner.NewInstance(type);
			Overwrite(Parse(json), obj);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json))
				return;
			Overwrite(Parse(json), objectToOverwrite);
		}

		static JsonElement Parse(string json)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
				{
					if (doc.RootElement.ValueKind != JsonValueKind.Object)
						throw new ArgumentException("JSON must represent an object type.");
					return doc.RootElement.Clone();
				}
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
		}

		static void Overwrite(JsonElement e, object obj)
		{
			if (e.ValueKind != JsonValueKind.Object)
				return;
			foreach (FieldInfo f in Cloner.SerializedFields(obj.GetType()))
			{
				JsonElement value;
				if (e.TryGetProperty(f.Name, out value))
					f.SetValue(obj, Read(value, f.FieldType, f.GetValue(obj)));
			}
		}

		static object Read(JsonElement e, Type t, object existing)
		{
			if (typeof(Object).IsAssignableFrom(t))
				return existing;
			if (t == typeof(string))
				return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? null : existing;
			if (t == typeof(bool))
				return e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False ? e.GetBoolean() : existing;
			if (t.IsEnum)
				return e.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, (long)e.GetDouble()) : existing;
			if (t.IsPrimitive)
			{
				if (e.ValueKind != JsonValueKind.Number)
					return existing;
				long l;
				if (t != typeof(float) && t != typeof(double) && e.TryGetInt64(out l))
					return Convert.ChangeType(l, t, CultureInfo.InvariantCulture);
				return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
			}
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				if (e.ValueKind != JsonValueKind.Array)
					return existing;
				Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
				foreach (JsonElement item in e.EnumerateArray())
					items.Add(Read(item, element, element.IsValueType ? Activator.CreateInstance(element) : null));
				if (!t.IsArray)
					return items;
				Array array = Array.CreateInstance(element, items.Count);
				items.CopyTo(array, 0);
				return array;
			}
			if (e.ValueKind != JsonValueKind.Object)
				return existing;
			object obj = existing ?? Cloner.NewInstance(t);
			Overwrite(e, obj);
			return obj;
		}

		static void NewLine(StringBuilder sb, bool pretty, int depth)
		{
			if (pretty)
				sb.Append('\n').Append(' ', depth * 4);
		}

		static void WriteObject(StringBuilder sb, object obj, bool pretty, int depth)
		{
			sb.Append('{');
			bool first = true;
			foreach (FieldInfo f in Cloner.SerializedFields(obj.GetType()))
			{
				if (!first)
					sb.Append(',');
				first = false;
				NewLine(sb, pretty, depth + 1);
				WriteString(sb, f.Name);
				sb.Append(pretty ? ": " : ":");
				WriteValue(sb, f.GetValue(obj), f.FieldType, pretty, depth + 1);
			}
			if (!first)
				NewLine(sb, pretty, depth);
			sb.Append('}');
		}

		static void WriteValue(StringBuilder sb, object value, Type t, bool pretty, int depth)
		{
			if (typeof(Object).IsAssignableFrom(t))
				sb.Append("{\"instanceID\":").Append((Object)value != null ? ((Object)value).GetInstanceID() : 0).Append('}');
			else if (t == typeof(string))
				WriteString(sb, (string)value ?? "");
			else if (t == typeof(bool))
				sb.Append((bool)value ? "true" : "false");
			else if (t.IsEnum)
				sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			else if (t == typeof(float))
				sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
			else if (t == typeof(double))
				sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
			else if (t == typeof(char))
				sb.Append((int)(char)value);
			else if (t.IsPrimitive)
				sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			else if (t.IsArray || value is IList || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				sb.Append('[');
				int i = 0;
				if (value != null)
					foreach (object item in (IList)value)
					{
						if (i++ > 0)
							sb.Append(',');
						NewLine(sb, pretty, depth + 1);
						WriteValue(sb, item, element, pretty, depth + 1);
					}
				if (i > 0)
					NewLine(sb, pretty, depth);
				sb.Append(']');
			}
			else
				WriteObject(sb, value ?? Cloner.NewInstance(t), pretty, depth);
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}
}
