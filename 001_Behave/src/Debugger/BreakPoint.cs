/*
 * Records a debugger breakpoint as a component ID plus an on/off flag that stays mutable after
 * construction.
 */
using System;

namespace Behave.Debugger
{
	[Serializable]
	class BreakPoint
	{
		private Int32 m_ComponentID;
		private Boolean m_Enabled = true;

		public BreakPoint(Int32 componentID, Boolean enabled = true)
		{
			m_ComponentID = componentID;
			m_Enabled = enabled;
		}
		
		public Int32 ComponentID
		{
			get { return m_ComponentID; }
		}
		
		public virtual Boolean Enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		/// <summary>
		/// Equality and the hash code use only the component ID, so breakpoints on the same
		/// component match whatever their Enabled state.
		/// </summary>
		public override Boolean Equals(Object other)
		{
			return other is BreakPoint && m_ComponentID.Equals(((BreakPoint)other).m_ComponentID);
		}

		public override Int32 GetHashCode()
		{
			return m_ComponentID.GetHashCode();
		}
	}
}
