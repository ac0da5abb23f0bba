using System;

namespace Behave.Assets {
	/// <summary>
	/// Marker attribute indicating that records are required.
	/// </summary>
	class RequiresRecords: Attribute {
		/// <summary>
		/// Initializes a new instance of the <see cref="Behave.Assets.RequiresRecords"/> class.
		/// </summary>
		public RequiresRecords() {
		}
	}
}
