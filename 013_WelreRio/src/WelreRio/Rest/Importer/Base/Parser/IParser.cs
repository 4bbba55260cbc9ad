/*
 * Parses import input read from a stream; Parse returns no value, so the implementation keeps or
 * passes on what it reads.
 */
using System.IO;

namespace WelreRio.Rest.Importer.Base.Parser
{
    interface IParser
    {
        void Parse(Stream stream);
    }
}
