/*
 * Validates content given either as a string or as a stream, and returns a string.
 */
namespace WelreRio.Rest.Importer.Base.Validator
{
    using System.IO;

    internal interface IValidator
    {
        string Validate(string content);

        string Validate(Stream content);
    }
}
