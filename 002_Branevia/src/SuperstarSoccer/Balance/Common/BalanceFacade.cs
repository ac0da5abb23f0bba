/*
 * Base for balance facades that share one static registry of DataCache objects keyed by asset id.
 * Subclasses register a table with SetDataAsset before they ask for providers.
 */
using System;
using System.Collections.Generic;

namespace Branevia.SuperstarSoccer.Balance.Common
{
	/// <summary>
	/// Superclass for the several balance facades.
	/// </summary>
	public abstract class BalanceFacade
	{
		protected static Dictionary<string, DataCache> m_dataCaches;

		protected BalanceFacade()
		{
		}

		protected static void SetDataAsset(string p_dataAssetId, UnityEngine.TextAsset p_asset, Type p_keyEnum)
		{
			if (m_dataCaches == null)
			{
				m_dataCaches = new Dictionary<string, DataCache>();
			}

			// Registering an id that already exists swaps the asset in its cache, which also drops
			// providers built from the old asset.
			if (!m_dataCaches.ContainsKey(p_dataAssetId))
			{
				DataCache cache = new DataCache(p_asset, p_keyEnum);
				m_dataCaches.Add(p_dataAssetId, cache);
			}
			else
			{
				m_dataCaches[p_dataAssetId].SetDataAsset(p_asset, p_keyEnum);
			}
		}

		protected static DataProvider GetDataProvider(string p_dataAssetId, int p_dataModelEnumValue)
		{
			if (m_dataCaches == null)
			{
				// Before any asset is registered this returns null, and after that an unregistered
				// id throws KeyNotFoundException from the indexer.
				return null;
			}

			return m_dataCaches[p_dataAssetId].GetDataProvider(p_dataModelEnumValue);
		}
	}
}
