/*
 * Checks a WSDL by parsing it with ServiceDescription.Read, returning null on success or an error
 * message.
 */
using System;
using System.IO;
using System.Web.Services.Description;
using WelreRio.Rest.Importer.Base.Validator;

namespace WelreRio.Rest.Importer.Wsdl
{
    /// <summary>
    /// Implementation of IValidator for WSDL
    /// </summary>
    sealed class WsdlValidator : IValidator
    {
        /// <summary>
        /// Despite its name, the argument is a file path, which is opened and checked.
        /// </summary>
        public string Validate(string jsonSample)
        {
            using (FileStream stream = File.Open(jsonSample, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return Validate(stream);
            }
        }

        public string Validate(Stream stream)
        {
            string result = null;
            try
            {
                ServiceDescription.Read(stream);
            }
            catch (Exception exception)
            {
                // Message "X" with inner message "Y" gives "Invalid WSDL:X. Y.".
                result = "Invalid WSDL:" + exception.Message + (exception.InnerException != null ? ". " + exception.InnerException.Message : string.Empty) + ".";
            }

            return result;
        }
    }
}
