using Branevia.Serialization;

namespace Branevia.SuperstarSoccer.Balance.Common
{
	/// <summary>
	/// Stat data provider.
	/// </summary>
	public class TableReaderBasedDataProvider
	{
		/// <summary>
		/// The data reader.
		/// </summary>
		protected TableReader m_dataReader;
		/// <summary>
		/// The dataview index.
		/// </summary>
		protected int m_column;

		/// <summary>
		/// Initializes a new instance of the <see cref="Branevia.SuperstarSoccer.Balance.Common.TableReaderBasedDataProvider"/> class.
		/// </summary>
		/// <param name="p_reader">The TableReader object to get the data from.</param>
		/// <param name="p_column">The column in the data view.</param>
		public TableReaderBasedDataProvider(TableReader p_reader, int p_column)
		{
			m_dataReader = p_reader;
			m_column = p_column;
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <returns>The value.</returns>
		/// <param name="p_line">The line in the data view.</param>
		public float GetValue(int p_line)
		{
			return m_dataReader.GetValue(p_line, m_column);
		}
	}
}
