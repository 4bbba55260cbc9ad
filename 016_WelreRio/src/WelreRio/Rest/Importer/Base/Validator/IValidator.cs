/*
 * Validates input given as either a string or a stream, returning a string.
 */
namespace WelreRio.Rest.Importer.Base.Validator
{
    using System.IO;

    interface IValidator
    {
        string Validate(string data);

        string Validate(Stream stream);
    }
}
