// Stand-in for StrangeIoC (strange.framework.api, strange.extensions.pool.api): what the game's SemiBinding needs.
using System;

namespace strange.framework.api
{
	public enum BindingConstraintType
	{
		ONE,
		MANY
	}

	public interface IManagedList
	{
		IManagedList Add(object value);
		IManagedList Add(object[] list);
		IManagedList Remove(object value);
		IManagedList Remove(object[] list);
		object value { get; }
	}

	public interface ISemiBinding : IManagedList
	{
		Enum constraint { get; set; }
		bool uniqueValues { get; set; }
	}
}

namespace strange.extensions.pool.api
{
	// SemiBinding imports this namespace without using anything from it.
	public interface IPoolable
	{
	}
}
