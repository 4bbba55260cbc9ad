/*
 * Consumes a specification stream; Parse returns nothing, so any result stays with the
 * implementing object.
 */
namespace WelreRio.Rest.Importer.Base.Parser
{
    using System.IO;

    internal interface IParser
    {
        void Parse(Stream source);
    }
}
