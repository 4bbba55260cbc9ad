/*
 * Reads input from a stream; Parse returns void, so any result stays with the implementer.
 */
namespace WelreRio.Rest.Importer.Base.Parser
{
    using System.IO;

    interface IParser
    {
        void Parse(Stream stream);
    }
}
