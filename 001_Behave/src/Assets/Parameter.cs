/*
 * Models a named parameter owned by one component, which the constructors register through the
 * component's Add. The type is picked from those not yet used on that component. Action components
 * can hold Context, String and Float parameters, one of each, and other components only Context.
 * The defaults are stored on the owning component, not here: DefaultString and DefaultFloat
 * forward to the action's string or float parameter or to the component's Context. A copy keeps
 * the type and gets a unique name when the tree already has that name.
 */
using System.Linq;
using UnityEngine;
using ProtoBuf;

namespace Behave.Assets
{
	
	[ProtoContract(Name = @"Parameter")]
	internal partial class Parameter
	: Asset
	{
		
		[ProtoMember(1, Name = @"Component", AsReference = true)]
		internal Component m_Component;
		
		[ProtoMember(2, Name = @"Type")]
		internal ParameterType m_Type;
		
		[ProtoMember(3, Name = @"Name")]
		internal string m_Name = string.Empty;
		 
		
		internal Parameter()
		{
			
		}

		public Parameter(string name, Component component)
		{
			m_Name = name;
			m_Component = component;
			// The first free type is chosen. An action with no parameters gets Context, one with
			// only a Context parameter gets String, and one with Context and String gets Float.
			// Add runs after this, so the new parameter is not counted among the existing ones.
			Type = component is Action 
				? (Component.Parameters.Any(p => p.Type == ParameterType.Context) 
					? (Component.Parameters.Any(p => p.Type == ParameterType.String)
						? ParameterType.Float : ParameterType.String)
				 : ParameterType.Context)
				: ParameterType.Context;
			m_Component.Add(this);
		}

		public Parameter(Parameter original, Component component)
		{
			// If the tree already has a parameter with this name, the tree supplies a unique
			// variant.
			m_Name = component.Tree.Parameters.Any(p => p.Name == original.Name)
				? component.Tree.GetUniqueParameterName(original.Name)
				: original.Name;
			m_Component = component;
			Type = original.Type;
			m_Component.Add(this);
		}

        public Component Component
        {
            get { return m_Component; }
        }
		
        public ParameterType Type
        {
            get { return m_Type; }
			set 
			{
				// The change is ignored if it is the same type, if a non-Action component would
				// get a type other than Context, or if another parameter on the component already
				// has that type.
				if(value == m_Type || (value != ParameterType.Context && !(m_Component is Action)) || Component.Parameters.Any(p => p.Type == value)) return;
				m_Type = value;
				IsDirty = true;
			}
        }
		
        public string Name
        {
            get { return m_Name; }
			set 
			{
				if(value == m_Name) return;
				// The equality test uses the raw value, but the stored name is the cleaned one.
				m_Name = Behave.Assets.Library.CleanName(value);
				IsDirty = true;
			}
        }

        public string DefaultString
        {
            // Any type other than String, Float included, reads the component's Context here.
            get { return m_Type == ParameterType.String ? (m_Component as Action).StringParameter : m_Component.Context; }
			set 
			{
				if(m_Type == ParameterType.String) (m_Component as Action).StringParameter = value;
				else if(m_Type == ParameterType.Context) m_Component.Context = value;
			}
        }

        public float DefaultFloat
        {
            // Non-Float parameters report 0, and writes to them are dropped.
            get { return m_Type == ParameterType.Float ? (m_Component as Action).FloatParameter : 0.0f; }
			set { if(m_Type != ParameterType.Float) return; (m_Component as Action).FloatParameter = value; }
        }

		public int ID
		{
            get { return m_Component.ParameterID(this); }
		}
				
		public override string ToString()
		{
			return Name;
		}
	}
}
