using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ProtoBuf; 
using Behave; 

namespace Behave.Assets
{
	[ProtoContract(Name = @"Reference")]
	internal partial class Reference 
	: Component
	{   
        /// <summary>
        /// The tree this component points to. Null makes the reference invalid.
        /// </summary>
        [ProtoMember(1, Name = @"Target", AsReference = true)]
        internal Tree m_Target = null;
		
		[ProtoMember(2, Name = @"ParameterValues", AsReference = true)]
		internal List<ParameterValue> m_ParameterValues = new List<ParameterValue>();

		// protobuf only constructor
		internal Reference() : base() { }
		
		public Reference(Tree target, Tree tree) : base(tree)
		{
            m_Target = target;
			
			EvaluateParameters();
		}
		
		/// <summary>
		/// The copy rebuilds values for the target's parameters and then takes values from the
		/// original only where the same Parameter object matches.
		/// </summary>
		public Reference(Reference original, Tree tree) : base(original, tree)
		{
            m_Target = original.Target;
			
			EvaluateParameters();
			
			foreach(ParameterValue v in m_ParameterValues)
			{
				var match = original.ParameterValues.FirstOrDefault(p => p.Parameter == v.Parameter);
				if(match == null) continue;
				v.StringValue = match.StringValue;
				v.FloatValue = match.FloatValue;
			}
		}
		
        public override bool IsDirty
        {
            // The node is dirty if it or any parameter value is dirty. Clearing the flag clears
            // all values, while setting it marks only the node.
            get { if(base.IsDirty) return true; foreach(var p in m_ParameterValues) { if(p.IsDirty) return true; } return false; }
            set
			{
				if(!value) foreach(var p in m_ParameterValues) { p.IsDirty = false; }
				base.IsDirty = value;
			}
		}
		
        public Tree Target
		{
            get { return m_Target; }
            set 
			{ 
				if(m_Target == value) return;
                m_Target = value; 
				
				// if the target changed the parameter values and parameters are wrong
                m_Parameters.Clear();
                // Rebuilding the values right after a new target is set drops those for parameters
                // the new target lacks and adds defaults for the rest.
                EvaluateParameters();
				
				IsDirty = true;  
			}
        }

		public override bool Valid
		{
            get { return m_Target != null; }
        }
		
		public ReadOnlyCollection<ParameterValue> ParameterValues
		{
			get 
			{ 
				return m_ParameterValues.AsReadOnly();
			}
		}
		
        /// <summary>
        /// A deferred LINQ query, set by EvaluateParameters and null when there is no target. It is
        /// re-evaluated each time it is enumerated.
        /// </summary>
        IEnumerable<IGrouping<Parameter, ParameterValue>> m_GroupedParameterValues;
		
		public IEnumerable<IGrouping<Parameter, ParameterValue>> GroupedParameterValues
		{
            get { return m_GroupedParameterValues; }
		}

		public ParameterValue Add(ParameterValue parameter)
		{
			// A value already in the list is not added twice and leaves the dirty flag alone.
			if(m_ParameterValues.Contains(parameter)) return parameter;
			m_ParameterValues.Add(parameter);
			IsDirty = true;
			return parameter;
		}
		
		/// <summary>
		/// Brings the values in line with the target's parameters. It drops stale values, creates
		/// default values for missing parameters, removes duplicates, and then rebuilds the
		/// grouping.
		/// </summary>
		public void EvaluateParameters()
		{
            if (m_Target == null) 
            {
                // With no target nothing can be matched, so all values and the grouping are
                // dropped.
                m_ParameterValues.Clear();
                m_GroupedParameterValues = null;
                return;
            } 
            
			var parameters = m_Target.Parameters;
			
			int i = 0; 
			
			while(i < m_ParameterValues.Count)
			{ 
				var p = m_ParameterValues[i].Parameter;
				// A value is dropped if the target no longer lists its parameter, if the owning
				// component has a negative ID, if that component no longer holds the parameter, or
				// if the component belongs to another tree.
				if(!parameters.Contains(p) || p.Component.ID < 0 || !p.Component.Parameters.Contains(p) || p.Component.Tree != m_Target)
				{
                    m_ParameterValues.RemoveAt(i);
				}
                else i++;
			} 
			
			foreach(var parameter in parameters)
			{
                // The ParameterValue constructor adds itself to this reference through Add.
                if (!m_ParameterValues.Any(v => v.Parameter == parameter)) new ParameterValue(parameter, this); // Should Add parameter using parameter this.
			}

            // Keeps the first value for each Parameter instance, in list order.
            m_ParameterValues = m_ParameterValues.GroupBy(v => v.Parameter).Select(g => g.First()).ToList();

            // Groups by name and type, so same-named parameters of one type from different
            // components share a group. Groups are sorted by name.
            m_GroupedParameterValues = m_ParameterValues.GroupBy(p => p.Parameter, new ParameterComparer()).OrderBy(g => g.Key.Name);
		}

        class ParameterComparer : IEqualityComparer<Parameter>
        {
            public bool Equals(Parameter one, Parameter other)
            {
                // Null never equals anything, even another null.
                if (one == null || other == null) return false;
                return one.Type == other.Type && one.Name.Equals(other.Name);
            }

            /// <summary>
            /// Built from the same name and type as Equals, so equal parameters hash alike.
            /// </summary>
            public int GetHashCode(Parameter parameter)
            {
                int hash = 47;
                hash = hash * 23 + parameter.m_Name.GetHashCode();
                hash = hash * 23 + parameter.m_Type.GetHashCode();
                return hash;
            }
        }

		public override bool ReplaceReferences(Asset original, Asset replacement)
		{ 
			// Acts only when the current target is the original and the replacement is null or a
			// Tree. Setting Target re-evaluates the parameters.
			if(original == null || Target != original || (replacement != null && !(replacement is Tree))) return false;
            Target = replacement as Tree;
			return true;
		} 

		public override string Description
		{
			get
			{
				return
@"When References are ticked, the tree set in the parameter of the Reference will be ticked and the result of this will be returned by the Reference.";
			}
		}
	}



}
