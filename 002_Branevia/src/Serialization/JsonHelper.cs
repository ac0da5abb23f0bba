/*
 * Pretty-prints JSON by copying it character by character. Outside string literals, brackets open
 * or close an indented line, commas start a new line, and colons gain a trailing space. The
 * ForEach extension repeats the indent string.
 */
using System;
using System.Linq;
using System.Text;

namespace Branevia.Serialization
{
	public class JsonHelper
	{
		private const string INDENT_STRING = "    ";

		public static string FormatJson(string str)
		{
			var indent = 0;
			var quoted = false;
			var sb = new StringBuilder();
			for (var i = 0; i < str.Length; i++)
			{
				var ch = str[i];
				switch (ch)
				{
					case '{':
					case '[':
						sb.Append(ch);
						if (!quoted)
						{
							sb.AppendLine();
							Enumerable.Range(0, ++indent).ForEach(item => sb.Append(INDENT_STRING));
						}
						break;
					case '}':
					case ']':
						if (!quoted)
						{
							sb.AppendLine();
							Enumerable.Range(0, --indent).ForEach(item => sb.Append(INDENT_STRING));
						}
						sb.Append(ch);
						break;
					case '"':
						sb.Append(ch);
						bool escaped = false;
						var index = i;
						// Counts the backslashes directly before this quote. An odd count means
						// the quote is escaped and leaves quoted unchanged, while two backslashes
						// escape each other, so the quote still toggles.
						while (index > 0 && str[--index] == '\\')
							escaped = !escaped;
						if (!escaped)
							quoted = !quoted;
						break;
					case ',':
						sb.Append(ch);
						if (!quoted)
						{
							sb.AppendLine();
							Enumerable.Range(0, indent).ForEach(item => sb.Append(INDENT_STRING));
						}
						break;
					case ':':
						sb.Append(ch);
						if (!quoted)
							sb.Append(" ");
						break;
					default:
						sb.Append(ch);
						break;
				}
			}
			return sb.ToString();
		}
	}

	internal static class Extensions
	{
		public static void ForEach<T>(
			this System.Collections.Generic.IEnumerable<T> ie,
			Action<T> action)
		{
			foreach (var i in ie)
				action(i);
		}
	}
}
