namespace Branevia.SuperstarSoccer.Platform.v10 {
    /// <summary>
    /// Method of calling the Server API.
    /// </summary>
    /// <seealso cref="NetworkHandler.MakeCall"/>
    public enum CallMethod {
        /// <summary>
        /// Perform a simple GET call.
        /// </summary>
        Get,

        /// <summary>
        /// Perform a POST call, including parts of the form.
        /// </summary>
        Post
    }
}
