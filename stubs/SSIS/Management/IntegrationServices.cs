// Stand-in for SSIS: the Integration Services catalog API over a plain catalog on this machine. The server (the
// connection's Data Source) is a folder; a catalog is a folder in it, a catalog folder a folder in that, and a project its
// project file <project>.ispac (a zip of the project's packages, as the catalog hands project bytes out):
//   <server>/SSISDB/Finance/Loads.ispac holding Child.dtsx
using System;
using System.Data.SqlClient;
using System.IO;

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
            get
            {
                var server = connection?.DataSource;
                var path = string.IsNullOrEmpty(server) ? null : Path.Combine(server, name);
                if (path == null || !Directory.Exists(path))
                    throw new InvalidOperationException("No Integration Services catalog \"" + name + "\" is available on " + server + ".");
                return new Catalog { Folders = new FolderCollection(path) };
            }
        }
    }

    public class Catalog
    {
        public FolderCollection Folders { get; internal set; }
    }

    public class FolderCollection
    {
        readonly string catalog;
        internal FolderCollection(string catalog) { this.catalog = catalog; }

        public CatalogFolder this[string name]
        {
            get
            {
                var path = Path.Combine(catalog, name);
                if (!Directory.Exists(path))
                    throw new InvalidOperationException("The folder \"" + name + "\" was not found.");
                return new CatalogFolder { Projects = new ProjectCollection(path) };
            }
        }
    }

    public class CatalogFolder
    {
        public ProjectCollection Projects { get; internal set; }
    }

    public class ProjectCollection
    {
        readonly string folder;
        internal ProjectCollection(string folder) { this.folder = folder; }

        public ProjectInfo this[string name]
        {
            get
            {
                var file = Path.Combine(folder, name + ".ispac");
                if (!File.Exists(file))
                    throw new InvalidOperationException("The project \"" + name + "\" was not found.");
                return new ProjectInfo(file);
            }
        }
    }

    public class ProjectInfo
    {
        readonly string file;
        internal ProjectInfo(string file) { this.file = file; }

        /// <summary>The project file as deployed: a zip holding the project's packages.</summary>
        public byte[] GetProjectBytes() { return File.ReadAllBytes(file); }
    }
}
