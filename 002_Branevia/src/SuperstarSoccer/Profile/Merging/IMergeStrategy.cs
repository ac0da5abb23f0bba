namespace Branevia.SuperstarSoccer.Profile.Merging {
    /// <summary>
    /// T is limited to reference types, so Merge can return null, as its summary allows. Callers
    /// have to handle a null result.
    /// </summary>
    public interface IMergeStrategy<T> where T : class {
        #region Properties
        bool SupportsInPlaceMerging {
            get;
        }
        #endregion // Properties

        #region Methods

        /// <summary>
        /// Produces a merge of the two pieces of data provided.
        /// </summary>
        /// <param name="p_lhs">The first piece of data to merge.</param>
        /// <param name="p_rhs">The second piece of data to merge.</param>
        /// <returns>
        /// A piece of data resulting of the merger between the two piecces of data.
        /// Can be <c>null</c> depending on the implementation.
        /// </returns>
        T Merge(T p_lhs, T p_rhs);
        #endregion // Methods
    }
}
