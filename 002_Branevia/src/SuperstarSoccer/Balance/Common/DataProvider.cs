/*
 * Reads balance values from one table column, using the stat's integer value as the row.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Balance.Common
{
	public class DataProvider : TableReaderBasedDataProvider
	{
		protected int m_dataModelEnumValue;

		public DataProvider(Serialization.TableReader p_reader, int p_dataModelEnumValue)
			: base(p_reader, p_dataModelEnumValue)
		{
			m_dataModelEnumValue = p_dataModelEnumValue;
		}

		public float GetStat(int p_stat)
		{
			return GetValue(p_stat);
		}

		public int GetIntStat(int p_stat)
		{
			// Mathf.RoundToInt rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
			return Mathf.RoundToInt(GetStat(p_stat));
		}
	}
}
