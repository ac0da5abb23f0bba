using System;

namespace Behave.Runtime
{
	public static class ICollectionExtensions
	{
		/// <summary>
		/// Any value from Get that is above zero counts as true, and zero or negative values are
		/// false.
		/// </summary>
		public static Boolean GetAsBool(this ICollection collection, Int32 id)
		{
			return collection.Get(id) > 0;
		}
		public static Int32 GetAsInt(this ICollection collection, Int32 id)
		{
			// The cast drops any fractional part.
			return (Int32)collection.Get(id);
		}
	}
}
