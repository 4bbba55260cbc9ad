/*
 * Exception type for license failures. Its constructors are internal, so only this assembly
 * creates it. Handlers that catch ApplicationException also catch it.
 */
using System;

namespace WelreRio.SqlServer.SSIS
{
    public class LicenseException : ApplicationException
    {
        internal LicenseException()
                             :
                             base()
        {
        }
        
        internal LicenseException(string message)
            : base(message)
        {
        }

        internal LicenseException(string message, Exception lowLevelException)
            : base(message, lowLevelException)
        {
        }
    }
}
