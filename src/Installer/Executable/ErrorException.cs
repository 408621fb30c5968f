/*
 * Exception that pairs a message with the underlying exception that caused it.
 */
using System;

namespace Installer.Executable
{
    public class ErrorException : Exception
    {
        /// <summary>
        /// Passes both to the base Exception, so InnerException holds the original cause.
        /// </summary>
        public ErrorException(string message, Exception exception)
            : base(message, exception)
        {
        }
    }
}
