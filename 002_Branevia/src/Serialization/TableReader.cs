using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Branevia.Serialization
{
	/// <summary>
	/// Table of floats indexed by enum value per row and by header name per column.
	/// </summary>
	public class TableReader
	{
		Dictionary<string, int> m_columnNames;
		float[,] m_values;

		private TableReader(string[] p_header, float[,] p_values)
		{
			m_columnNames = new Dictionary<string, int>();

			// cannot be 0 because (should be) the csv/tsv header is line-column
			for (int i = 1; i < p_header.Length; i++)
			{
				// A duplicate header keeps its first column index.
				if (!m_columnNames.ContainsKey(p_header[i]))
					// heading name -> column index
					m_columnNames.Add(p_header[i], i - 1);
			}

			m_values = p_values;
		}

		public static TableReader ReadFromCSV(string p_input, Type p_keyEnum, char p_separator = ',')
		{
			return ReadFromCSV(new CSVReader(p_input, p_separator), p_keyEnum);
		}

		public static TableReader ReadFromCSV(TextAsset p_input, Type p_keyEnum, char p_separator = ',')
		{
			return ReadFromCSV(new CSVReader(p_input, p_separator), p_keyEnum);
		}

		/// <summary>
		/// Basically the constructor. Fills the tables with the values from the csvreader passed in
		/// </summary>
		public static TableReader ReadFromCSV(CSVReader p_reader, Type p_keyEnum)
		{
			// get the different entriesidentifiers from the enum so we don't depend on file order
			var keyDict = new Dictionary<string, int>();

			// Rows are found by enum name, so file row order does not matter; enum values are used
			// as row indices and must lie in 0..Count-1.
			if (!p_keyEnum.IsEnum)
				throw new ArgumentException("Key type is not an enum!");

			foreach (object val in Enum.GetValues(p_keyEnum))
			{
				string name = val.ToString();
				int value = (int)Enum.Parse(p_keyEnum, name);
				keyDict.Add(name, value);
			}

			// first line is the header
			var header = p_reader.ReadLine();
			if (header == null)
				throw new FormatException("No header found! check your input");

			// Column 0 holds the row key, so data width is header.Length - 1; rows with no line in
			// the file stay 0.
			var buffer = new float[keyDict.Count, header.Length - 1];

			while (p_reader.CanRead)
			{
				// read next line
				var line = p_reader.ReadLine();

				// reject corrupted lines
				if (line.Length != header.Length)
					throw new FormatException(string.Format("Invalid line length. Expected: {0} Found: {1}", header.Length, line.Length));

				// find the associated value
				string entryKey = line[0];
				if (!keyDict.ContainsKey(entryKey))
					throw new FormatException("Invalid key: " + entryKey);
				int tableIndex = keyDict[entryKey];

				for (int i = 1; i < line.Length; i++)
				{
					int bufferIndex = i - 1;

					// remove ',' for float parsing
					line[i] = line[i].Replace(',', '.');

					var culture = CultureInfo.CreateSpecificCulture("en-US");
					// A field that fails to parse leaves 0 in the buffer with no error.
					float.TryParse(line[i], NumberStyles.Float, culture, out buffer[tableIndex, bufferIndex]);
				}
			}

			return new TableReader(header, buffer);
		}

		public int GetColumnIndex(string p_columnHeader)
		{
			if (!m_columnNames.ContainsKey(p_columnHeader))
				throw new ArgumentException("Invalid column name");
			return m_columnNames[p_columnHeader];
		}

		public float GetValue(int p_line, string p_columnHeader)
		{
			return GetValue(p_line, GetColumnIndex(p_columnHeader));
		}

		public float GetValue(int p_line, int p_column)
		{
			if (p_line < 0 || p_line >= m_values.GetLength(0))
				throw new ArgumentException("Invalid line. Requested: " + p_line + " Range: 0-" + (m_values.GetLength(0) - 1));
			if (p_column < 0 || p_column >= m_values.GetLength(1))
				throw new ArgumentException("Invalid column. Requested: " + p_column + " Range: 0-" + (m_values.GetLength(1) - 1));
			return m_values[p_line, p_column];
		}
	}
}
