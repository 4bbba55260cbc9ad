/*
 * Checks input, given as a file name or a stream, and reports the outcome as a string.
 */
using System.IO;

namespace WelreRio.Rest.Importer.Base.Validator
{
    interface IValidator
    {
        string Validate(string filename);
        string Validate(Stream stream);
    }
}
