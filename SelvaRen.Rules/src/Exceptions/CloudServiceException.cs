/*
 * Represents a failed cloud service operation, optionally carrying an HTTP status code. Two
 * constructors are provided, one of which wraps an inner exception. In both, the status code is
 * optional and defaults to null.
 */
using System;

namespace SelvaRen.Rules.Exceptions
{
    /// <summary>
    /// Exception thrown when cloud service operations fail
    /// </summary>
    public class CloudServiceException : Exception
    {
        /// <summary>
        /// HTTP status code associated with the error (if applicable)
        /// </summary>
        public int? StatusCode { get; }

        /// <summary>
        /// Creates a new CloudServiceException with a message
        /// </summary>
        public CloudServiceException(string message, int? statusCode = null)
            : base(message)
        {
            // StatusCode stays null when the failure has no HTTP status attached.
            StatusCode = statusCode;
        }

        /// <summary>
        /// Creates a new CloudServiceException with a message and inner exception
        /// </summary>
        public CloudServiceException(string message, Exception innerException, int? statusCode = null)
            : base(message, innerException)
        {
            StatusCode = statusCode;
        }
    }
}
