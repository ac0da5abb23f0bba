/*
 * Defines the response shape shared by every wrapper. BaseResult carries the status and error
 * strings, a Key and an inner error. Result<T> adds the typed payload. The constant classes hold
 * the status and error strings that responses are compared against.
 */
using System;

namespace Branevia.SuperstarSoccer.Platform.v10
{
    public class Key
    {
        public string _id;
        public DateTime expirationDate;
    };

    public class ResponseStatus
    {
        public const string OK = "ok";
        public const string Error = "error";
    };

    public class ResponseError
    {
        public const string InvalidKey = "invalid_key";
        public const string InvalidUser = "invalid_user";
        public const string NoNamesAvailable = "no_names_available";
    };

	public class BaseResult
	{
        public string status;
        public string error;
        public Key key;
        public object innerError;

        /// <summary>
        /// Success is false only for the exact string "error". A null, "ok" or unrecognised status
        /// all count as success.
        /// </summary>
        public bool Success { get { return status != ResponseStatus.Error; } }
    };

    public class Result<T> : BaseResult
    {
        public T result;
    };
}
