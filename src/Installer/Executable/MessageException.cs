/*
 * Exception carrying only a message, used for user-facing install failures.
 */
using System;

namespace Installer.Executable
{
    public class MessageException : Exception
    {
        public MessageException(string message)
            : base(message)
        {
        }
    }
}
