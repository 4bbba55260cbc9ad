/*
 * Checks whether a WSDL source parses with ServiceDescription.Read and returns any failure as
 * message text instead of throwing; the file overload opens the file and defers to the stream
 * overload.
 */
#region Using Directives

using System;
using System.IO;
using System.Web.Services.Description;
using WelreRio.Rest.Importer.Base.Validator;

#endregion

namespace WelreRio.Rest.Importer.Wsdl
{
    ///<inheritdoc cref="IValidator"/>
    internal sealed class WsdlValidator : IValidator
    {
        public string Validate(string fileName)
        {
            // Shared read-write access lets validation open a file that other handles still hold
            // open.
            using (var fs = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return Validate(fs);
            }
        }

        public string Validate(Stream content)
        {
            string error = null;
            try
            {
                ServiceDescription.Read(content);
            }
            catch (Exception ex)
            {
                // Inner exception text is appended when present, and the message ends by asking
                // whether to repair and continue.
                error = "A problem was found in the WSDL source due to: " + ex.Message +
                        (ex.InnerException != null ? " " + ex.InnerException.Message : string.Empty) +
                        ". Would you like to repair it (we will run it through ServiceDescription object) and continue?";
            }
            // Null means the source parsed without error.
            return error;
        }
    }
}
