namespace InControl
{
	/// <summary>
	/// Information about a rejection type for a BindingSource
	/// </summary>
	public enum BindingSourceRejectionType
	{
		/// <summary>
		/// No rejection
		/// </summary>
		None,

		/// <summary>
		/// It was rejected because it duplicates an existing binding on the same action.
		/// </summary>
		DuplicateBindingOnAction,

		/// <summary>
		/// It was rejected because it duplicates an existing binding on the same action set.
		/// </summary>
		DuplicateBindingOnActionSet
	}
}
