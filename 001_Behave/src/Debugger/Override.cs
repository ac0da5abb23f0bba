/*
 * Holds a named override with a BehaveResult value and an enabled flag, starting as Success and
 * enabled. Equality and hashing use the name alone, so two overrides with the same name count as
 * equal whatever their values.
 */
using Behave.Runtime;



namespace Behave.Debugger
{
	[System.Serializable]
	class Override
	{
		readonly string m_Name;
		BehaveResult m_Value = BehaveResult.Success;
		bool         m_Enabled = true;



		public string Name { get{return this.m_Name;} }
		public virtual BehaveResult Value { get{return this.m_Value;} set{this.m_Value = value;} }
		public virtual bool Enabled { get{return this.m_Enabled;} set{this.m_Enabled = value;} }



		public Override(string name)
		{
			this.m_Name = name;
		}



		public override bool Equals(object other)
		{
			return (other is Override) && this.m_Name.Equals(((Override)other).m_Name);
		}



		public override int GetHashCode()
		{
			return this.m_Name.GetHashCode();
		}
	}
}
