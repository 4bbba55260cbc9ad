/*
 * Checks an OpenAPI definition by reading it with Microsoft.OpenApi and turning the reader's
 * diagnostic errors into one message, or null when there are none.
 */
using System.IO;
using System.Linq;
using WelreRio.Rest.Importer.Base.Validator;
using Microsoft.OpenApi.Readers;
using Microsoft.OpenApi.Readers.Exceptions;
using Microsoft.OpenApi.Validations;

namespace WelreRio.Rest.Importer.OpenApi
{
    internal sealed class OpenApiValidator : IValidator
    {
        /// <summary>
        /// Built once per instance with an empty rule set and reused by every Validate call.
        /// </summary>
        private readonly OpenApiReaderSettings readerSettings;

        public OpenApiValidator()
        {
            readerSettings = new OpenApiReaderSettings
            {
                RuleSet = new ValidationRuleSet()
            };
        }

        public string Validate(string fileName)
        {
            using (var stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                return Validate(stream);
        }

        /// <summary>
        /// The stream is not disposed here; the file overload's using block closes its own stream.
        /// An unsupported spec version is rethrown as a plain Exception with a resource message,
        /// without the original as inner exception.
        /// </summary>
        public string Validate(Stream stream)
        {
            try
            {
                new OpenApiStreamReader(readerSettings).Read(stream, out var diagnostic);

                return GetErrorMessages(diagnostic);
            }
            catch (OpenApiUnsupportedSpecVersionException)
            {
                throw new System.Exception(Res.Connections.OpenApiUnsupportedSpecVersion);
            }
        }

        private static string GetErrorMessages(OpenApiDiagnostic diagnostic)
        {
            // Each error becomes pointer:message, or just the message when no pointer is set.
            // Duplicates are dropped and the rest are joined with semicolons after the fixed
            // prefix.
            return !diagnostic.Errors.Any() ? null : Res.Persister.YourServiceDefinitionIsNotValid + string.Join(";", diagnostic.Errors.Select(e => string.IsNullOrEmpty(e.Pointer) ? e.Message : (e.Pointer + ":" + e.Message)).Distinct());
        }
    }
}
