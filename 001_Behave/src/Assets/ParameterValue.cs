/*
 * Holds the value a Reference supplies for one parameter of its target tree. A new value starts
 * from the parameter's default: the float default for Float parameters and the string default for
 * all others. It then adds itself to the Reference. The setters ignore equal values and mark the
 * asset dirty on a change. Context strings are also name-cleaned.
 */
using System;
using UnityEngine;
using ProtoBuf; 

namespace Behave.Assets
{
	[ProtoContract(Name = @"ParameterValue")]
	internal partial class ParameterValue
	: Asset
	{ 
		[ProtoMember(1, Name = @"Parameter", AsReference = true)]
		internal Parameter m_Parameter = null;
		
		[ProtoMember(2, Name = @"StringValue")]
		internal string m_StringValue = "";
		
		[ProtoMember(3, Name = @"FloatValue")]
		internal float m_FloatValue = 0;

		// protobuf only constructor
		internal ParameterValue() : base() { }
        
		public ParameterValue(Parameter parameter, Reference reference) : base()
		{
			m_Parameter = parameter;
			switch(parameter.Type)
			{
				// Context and String parameters both land here, taking DefaultString.
				default:
                    m_StringValue = parameter.DefaultString;
					break;
				case ParameterType.Float:
                    m_FloatValue = parameter.DefaultFloat;
					break;
			}
            reference.Add(this);
		}
		
        public Parameter Parameter
        {
            get { return m_Parameter; }
        }
		
        public string StringValue 
        {
            get { return m_StringValue; }
            set
            {
				if(value == m_StringValue) return;
				// A null or empty Context value becomes the empty string, and any other Context
				// value is cleaned as a name. Other types store the value as given.
				if(m_Parameter.Type == ParameterType.Context) m_StringValue = string.IsNullOrEmpty(value) ? string.Empty : Library.CleanName(value);
				else m_StringValue = value;
                IsDirty = true;
            }
        }
		
        public float FloatValue 
        {
            get { return m_FloatValue; }
            set
            {
				if(value == m_FloatValue) return;
				m_FloatValue = value;
                IsDirty = true;
            }
        }
		
		public override string ToString()
		{
			// The format keeps at least one decimal, so 2 shows as "2.0" and 0.125 as "0.125".
			return Parameter.Type == ParameterType.Float ? m_FloatValue.ToString("0.0######") : m_StringValue;
		}
	}
}
