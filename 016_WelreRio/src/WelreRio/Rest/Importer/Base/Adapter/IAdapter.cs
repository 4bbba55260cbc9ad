/*
 * Pairs parsing a specification stream with building a ConnectionManager through BuildRcm.
 */
namespace WelreRio.Rest.Importer.Base.Adapter
{
    using WelreRio.Rest.Configuration;
    using System.IO;

    interface IAdapter
    {
        void ParseSpecification(Stream stream);

        ConnectionManager BuildRcm();
    }
}
