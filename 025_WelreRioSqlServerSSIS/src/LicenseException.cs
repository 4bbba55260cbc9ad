/*
 * Exception type for licensing failures, with an optional message and inner exception; internal
 * constructors limit creation to this assembly.
 */
using System;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Specific License Exception
    /// </summary>
    public class LicenseException : ApplicationException
    {
        internal LicenseException()
        {
        }

        internal LicenseException(string message) : base(message)
        {
        }

        internal LicenseException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
