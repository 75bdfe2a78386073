/*
 * An exception type that only forwards a message, and optionally the exception that caused it, to
 * the base Exception.
 */
using System;
using System.Security.Permissions;

namespace VelreLia.Installer
{
    public class MLInstallException : Exception
    {
        public MLInstallException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The causing exception becomes InnerException, so its own message and stack trace stay
        /// available to handlers.
        /// </summary>
        public MLInstallException(string sErrorMessage, Exception exInnerException)
            : base(sErrorMessage, exInnerException)
        { }
    }
}
