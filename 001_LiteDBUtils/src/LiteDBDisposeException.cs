/*
 * An exception type carrying a message and, optionally, the exception that caused it.
 */
using System;

namespace LiteDB.Utils
{
    public class LiteDBDisposeException : Exception
    {
        public LiteDBDisposeException(string message) : base(message) {}

        /// <summary>
        /// The cause stays readable through InnerException.
        /// </summary>
        public LiteDBDisposeException(string message, Exception innerException) : base(message, innerException) { }
    }
}
