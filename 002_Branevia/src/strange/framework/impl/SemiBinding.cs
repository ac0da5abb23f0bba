using System;
using System.Collections.Generic;
using strange.extensions.pool.api;
using strange.framework.api;

namespace strange.framework.impl
{
	/// <summary>
	/// Holds a binding's value as an array; under ONE only the most recent Add survives, under
	/// other constraints values accumulate in insertion order.
	/// </summary>
	public class SemiBinding : IManagedList, ISemiBinding
	{
		//The single value for when contraint is not MANY
		protected Object[] objectValue;
		public SemiBinding()
		{
			constraint = BindingConstraintType.ONE;
			uniqueValues = true;
		}

		public Enum constraint
		{
			get;
			set;
		}

		//Unique values are enforced by default
		//This can be turned off if the user really, really wants to.

		public bool uniqueValues
		{
			get;
			set;
		}

		public IManagedList Add(object o)
		{
			// With constraint ONE every Add replaces the array, so the previous value is dropped
			// rather than kept.
			if (objectValue == null || (BindingConstraintType) constraint == BindingConstraintType.ONE )
			{
				//Optimization for point when there is only one value

				objectValue = new Object[1];
			}
			else
			{
				if (uniqueValues) //Check for identical entry
				{
					int aa = objectValue.Length;
					for (int a = 0; a < aa; a++)
					{
						Object obj = objectValue[a];
						// Duplicates are matched with Equals, so two distinct objects that compare
						// equal count as one; a null stored entry would throw here.
						if (obj.Equals(o))
						{
							return this; //If this is a duplicate entry, leave. We could alternatively throw an exception.
						}
					}
				}
				// Grows by exactly one slot per Add, copying the whole array each time, so adding
				// n values costs O(n²) copies.
				Object[] newObjs = objectValue;
				int bb = newObjs.Length;
				objectValue = new Object[bb + 1];
				newObjs.CopyTo(objectValue, 0);
			}
			objectValue[objectValue.Length - 1] = o; //Put at the very end
			return this;
		}

		//Add a list of triggers
		public IManagedList Add(Object[] list)
		{
			foreach (Object o in list)
			{
				Add (o);
			}
			return this;
		}

		public IManagedList Remove(object o)
		{
			// A null argument throws here before the null check on the stored array is reached.
			if (o.Equals(objectValue) || objectValue == null)
			{
				objectValue = null;
				return this;
			}
			else
			{
				int aa = objectValue.Length;
				for (int a = 0; a < aa; a++)
				{
					Object obj = objectValue[a];
					if (o.Equals(obj))
					{
						// Only the first matching entry is removed; later equal entries stay.
						spliceValueAt(a);
						return this;
					}
				}
			}
			return this;
		}

		//Remove a list of triggers
		public IManagedList Remove(Object[] list)
		{
			foreach (Object o in list)
			{
				Remove (o);
			}
			return this;
		}

		/// <summary>
		/// Retrieve the value in this binding. Return a single value unless the constraint has been
		/// explicitly set to many. In that case, values are always treated as arrays. 
		/// NOTE: Null is legal.
		/// </summary>
		public virtual object value
		{
			get
			{
				if (constraint.Equals(BindingConstraintType.ONE))
				{
					// Under ONE the single value is unwrapped; any other constraint returns the
					// raw array, which is null when nothing has been added.
					return (objectValue == null) ? null : objectValue[0];
				}
				else
				{
					return objectValue;
				}
			}
		}

		/// <summary>
		/// Removes a value from the objectValue collection
		/// </summary>
		/// <param name="splicePos">Numerical index of the value to remove</param>
		protected void spliceValueAt(int splicePos)
		{
			Object[] ret = new Object[objectValue.Length - 1];
			int offset = 0;
			int aa = objectValue.Length;
			for (int a = 0; a < aa; a++)
			{
				if (a == splicePos)
				{
					// Once the removed index is passed, later items shift down one slot, e.g.
					// removing index 1 of [a,b,c] yields [a,c].
					offset = -1;
				}
				else
				{
					ret[a + offset] = objectValue[a];
				}
			}
			// Removing the last remaining value leaves null instead of an empty array, matching
			// the never-added state.
			objectValue = (ret.Length == 0) ? null : ret; //Use a shortcut if there's only one object; otherwise, proceed as normal
		}
	}
}
