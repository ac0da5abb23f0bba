#region Using Statements
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
#endregion IF

namespace Branevia.Serialization
{
	/// <summary>
	/// CSV (Comma Separated Values) utilities to read CSV data from files or strings
	/// </summary>
	public class CSVReader
	{
		/// <summary>
		/// Null when the input string is null or empty or the TextAsset is null; CanRead then
		/// returns false.
		/// </summary>
		private StreamReader m_reader;
		private char m_separator;

		public CSVReader(string p_input, char p_separator = ',') : this(GetReaderFromString(p_input, System.Text.Encoding.UTF8), p_separator) { }
		public CSVReader(string p_input, Encoding p_encoding, char p_separator = ',') : this(GetReaderFromString(p_input, p_encoding), p_separator) { }
		public CSVReader(TextAsset p_input, char p_separator = ',') : this(GetReaderFromTextAsset(p_input), p_separator) { }
		public CSVReader(TextAsset p_input, Encoding p_encoding, char p_separator = ',') : this(GetReaderFromTextAsset(p_input, p_encoding), p_separator) { }
		public CSVReader(StreamReader p_reader, char p_separator = ',')
		{
			m_reader = p_reader;
			m_separator = p_separator;
		}

		#region StreamGetter methods
		private static StreamReader GetReaderFromString(string p_input) { return GetReaderFromString(p_input, Encoding.UTF8); }
		private static StreamReader GetReaderFromString(string p_input, Encoding p_encoding)
		{
			// Empty input yields no reader rather than an empty stream, so ReadLine returns null
			// at once.
			if (string.IsNullOrEmpty(p_input))
				return null;

			return new StreamReader(new MemoryStream(p_encoding.GetBytes(p_input ?? string.Empty)));
		}

		private static StreamReader GetReaderFromTextAsset(TextAsset p_input)
		{
			if (p_input == null)
				return null;

			return new StreamReader(new MemoryStream(p_input.bytes));
		}

		private static StreamReader GetReaderFromTextAsset(TextAsset p_input, Encoding p_encoding)
		{
			// Unlike the overload without encoding, this one does not check for a null asset and
			// throws when p_input is null.
			return new StreamReader(new MemoryStream(p_input.bytes), p_encoding);
		}
		#endregion StreamGetter methods


		/// <summary>
		/// Take a CSV operation input and split it into its fields
		/// 
		/// Example: 
		///		string toRead = "abc,\"qwe,rty,ui\""
		///		result: "abc", "qwe,rty,ui"
		/// 
		/// Example with '|' as separator:
		///		string toRead = "abc|\"qwe,rty|||ui\"";
		///		result: "abc," "qwe,rty|||ui"
		/// </summary>
		/// <param name="sr">StreamReader of the CSV input</param>
		public static string[] SplitCSVFields(StreamReader sr, bool trim = false) { return SplitCSVFields(sr, ',', trim); }
		/// <summary>
		/// Reads one record from the current position; a field starting with a quote may span
		/// separators and newlines until its closing quote.
		/// </summary>
		public static string[] SplitCSVFields(StreamReader sr, char separator, bool trim = false)
		{
			List<string> input = new List<string>();

			// true only at the end of the csv line
			bool lineEnded = false;

			while (!lineEnded)
			{
				bool isEscaped = false;
				// Only a quote as the first char of a field starts escaping; a quote later in the
				// field is kept as text.
				if (sr.Peek() == '"')
				{
					isEscaped = true;
					sr.Read();
				}

				string field = string.Empty;

				while (!lineEnded)
				{
					// store if the reader is at the end of the stream
					// otherwise line will be closed at the end of the file
					bool endOfFile = sr.EndOfStream;

					// next char of the file
					char c = (char)sr.Read();

					// just add the comma if it's escaped
					if (c == separator && !isEscaped)
						break;

					// check if the reader reached the end of the line
					if ((c == '\r' || c == '\n') && !isEscaped || endOfFile)
					{
						// if the line is empty it's skipped
						while (sr.Peek() == '\r' || sr.Peek() == '\n')
							sr.Read();
						// Blank lines after a record are eaten here, so the next call begins on
						// real data.
						lineEnded = true;
						break;
					}
					// check if it's escaping end
					else if (c == '"' && isEscaped && sr.Peek() != '"')
						isEscaped = false;
					// check for double (escaped) quotes
					else if (c == '"' && isEscaped && sr.Peek() == '"')
					{
						// A doubled quote inside an escaped field becomes one quote: "a""b" reads
						// as a"b.
						field += c;
						sr.Read();
					}
					else
						field += c;
				}

				if (trim)
					input.Add(field.Trim());
				else
					input.Add(field);
			}

			return input.ToArray();
		}

		/// <summary>
		/// Escapes a string and encloses it in quotes
		/// </summary>
		public static string Escape(string str)
		{
			// Escape("a\"b") gives "\"a\"\"b\"", the form SplitCSVFields reads back.
			return '\"' + str.Replace("\"", "\"\"") + '\"';
		}

		/// <summary>
		/// True if there are more lines available
		/// </summary>
		public bool CanRead
		{
			get
			{
				if (m_reader == null)
					return false;
				return !m_reader.EndOfStream;
			}
		}

		/// <summary>
		/// Reads the next CSV line and returns its fields
		/// </summary>
		public string[] ReadLine()
		{
			if (!CanRead)
				return null;

			return CSVReader.SplitCSVFields(m_reader, m_separator);
		}
	}
}
