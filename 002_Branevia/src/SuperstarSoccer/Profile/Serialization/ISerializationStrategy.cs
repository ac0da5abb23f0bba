namespace Branevia.SuperstarSoccer.Profile.Serialization {
    /// <summary>
    /// TSerializedType and every TData must be classes, so value types cannot be passed to
    /// Serialize or returned from Deserialize directly.
    /// </summary>
    public interface ISerializationStrategy<TSerializedType> where TSerializedType : class {
        #region Methods
        /// <summary>
        /// Performs a serialization process of an object.
        /// </summary>
        /// <typeparam name="TData">The type to serialize into a memory structure.</typeparam>
        /// <param name="p_object">The target object to serialize.</param>
        /// <returns>A memory structure of a serialized object.</returns>
        TSerializedType Serialize<TData>(TData p_object) where TData : class;

        /// <summary>
        /// <see cref="Serialize{TData}(TData)"/>
        /// </summary>
        TData Deserialize<TData>(TSerializedType p_serializedData) where TData : class;
        #endregion // Methods
    }
}
