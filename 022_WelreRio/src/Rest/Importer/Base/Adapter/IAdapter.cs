/*
 * Reads a specification stream, then builds a ConnectionManager from the parsed state.
 */
namespace WelreRio.Rest.Importer.Base.Adapter
{
    using WelreRio.Rest.Configuration;
    using System.IO;

    internal interface IAdapter
    {
        void ParseSpecification(Stream specStream);
        ConnectionManager BuildRcm();
    }
}
