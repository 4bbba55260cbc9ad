// Stand-in for SSIS: the Integration Services catalog API. No catalog server exists here, so opening a catalog fails.
using System;
using System.Data.SqlClient;

namespace Microsoft.SqlServer.Management.IntegrationServices
{
    public class IntegrationServices
    {
        readonly SqlConnection connection;

        public IntegrationServices(SqlConnection sqlConnection) { connection = sqlConnection; }

        public CatalogCollection Catalogs { get { return new CatalogCollection(connection); } }
    }

    public class CatalogCollection
    {
        readonly SqlConnection connection;
        internal CatalogCollection(SqlConnection connection) { this.connection = connection; }

        public Catalog this[string name]
        {
            get { throw new InvalidOperationException("No Integration Services catalog \"" + name + "\" is available on " + connection?.DataSource + "."); }
        }
    }

    public class Catalog
    {
        public FolderCollection Folders { get; internal set; }
    }

    public class FolderCollection
    {
        public CatalogFolder this[string name] { get { throw new InvalidOperationException("The folder \"" + name + "\" was not found."); } }
    }

    public class CatalogFolder
    {
        public ProjectCollection Projects { get; internal set; }
    }

    public class ProjectCollection
    {
        public ProjectInfo this[string name] { get { throw new InvalidOperationException("The project \"" + name + "\" was not found."); } }
    }

    public class ProjectInfo
    {
        public byte[] GetProjectBytes() { return new byte[0]; }
    }
}
