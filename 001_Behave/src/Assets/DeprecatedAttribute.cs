using System;

namespace Behave.Assets {
	/// <summary>
	/// Attribute to indicate that a default constructor is only used for serialization and shouldn't
	/// be used by any clients.
	/// </summary>
	class DeprecatedAttribute: Attribute {
		/// <summary>
		/// Initializes a new instance of the <see cref="Behave.Assets.DeprecatedAttribute"/> class.
		/// </summary>
		public DeprecatedAttribute() {
		}

	}
}
