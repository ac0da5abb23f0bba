using System;
using System.Collections.Generic;
using UnityEngine;

using Branevia.Serialization;

namespace Branevia.SuperstarSoccer.Balance.Common
{
	/// <summary>
	/// Caches a balancing data table named by a string and a data provider identified by an enum into a dictionary.
	/// </summary>
	public class DataCache
	{
		/// <summary>
		/// The data asset.
		/// </summary>
		private TextAsset m_dataAsset;
		/// <summary>
		/// The key enum.
		/// </summary>
		private Type m_keyEnum;
		/// <summary>
		/// The data cache.
		/// </summary>
		private Dictionary<int, DataProvider> m_dataCache;

		/// <summary>
		/// Initializes a new instance of the <see cref="Branevia.SuperstarSoccer.Balance.Common.DataCache"/> class.
		/// </summary>
		/// <param name="p_dataAsset">Data asset.</param>
		/// <param name="p_keyEnum">Key enum.</param>
		public DataCache(TextAsset p_dataAsset, Type p_keyEnum)
		{
			SetDataAsset(p_dataAsset, p_keyEnum);
		}

		/// <summary>
		/// Sets the data asset.
		/// </summary>
		/// <param name="p_dataAsset">New data asset.</param>
		/// <param name="p_keyEnum">Key enum.</param>
		public void SetDataAsset(TextAsset p_dataAsset, Type p_keyEnum)
		{
			m_dataAsset = p_dataAsset;
			m_keyEnum = p_keyEnum;

			// A fresh dictionary drops providers built from the previous asset.
			m_dataCache = new Dictionary<int, DataProvider>();
		}

		/// <summary>
		/// Gets the data provider.
		/// </summary>
		/// <returns>The data provider.</returns>
		/// <param name="p_dataModelEnumValue">The enum value to index the data cache.</param>
		public DataProvider GetDataProvider(int p_dataModelEnumValue)
		{
			// Each new enum value parses the whole tab-separated table again; providers are then
			// reused.
			if (!m_dataCache.ContainsKey(p_dataModelEnumValue))
			{
				TableReader reader = TableReader.ReadFromCSV(m_dataAsset, m_keyEnum, '\t');
				DataProvider provider = new DataProvider(reader, p_dataModelEnumValue);
				m_dataCache.Add(p_dataModelEnumValue, provider);
			}

			return m_dataCache[p_dataModelEnumValue];
		}
	}
}
