/*
 * Connects to an SSIS package that is either the running package, a package in an SSIS catalog, or
 * a package loaded through the DTS managed parser from SQL Server, a file or DTS storage.
 * GetPackage loads the package lazily and caches it in externalPackage. Execute copies the
 * Variables map into that package and runs it on a new thread. WaitToFinish blocks on the
 * AutoResetEvent that the worker sets through ThreadFinished, disposes an external package and
 * rethrows any error the worker captured. The property setters cascade: a new Location clears
 * ServerName, which clears user, password and path, and a new path clears the decrypt password and
 * drops the loaded package.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Management.IntegrationServices;
using Package = Microsoft.SqlServer.Dts.Runtime.Package;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class PackageConnection : IPackageConnection
    {
        /// <summary>
        /// Full settings string; it includes both passwords once the ConnectionString getter has
        /// rebuilt it, and AcquireConnection copies it into fresh connections.
        /// </summary>
        internal string m_connectionString = string.Empty;

        private PackageConnectionManager.LocationTypes location;

        private string decryptPassword = string.Empty;

        private string serverName = string.Empty;

        private string serverUser = string.Empty;

        private string serverPassword = string.Empty;

        private string packagePath = string.Empty;

        /// <summary>
        /// Variable name to value text, matched case-insensitively under the current culture;
        /// SetPackageVariables applies it to the package just before each run.
        /// </summary>
        private Dictionary<string, string> variables = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

        /// <summary>
        /// The package this connection manager is running in, set by AcquireConnection; it is the
        /// target when Location is Current, and Execute does nothing when the loaded package is
        /// this object.
        /// </summary>
        internal Package m_currentPackage;

        /// <summary>
        /// Cached result of GetPackage; for Current it is the same object as m_currentPackage and
        /// is then never disposed here.
        /// </summary>
        private Package externalPackage;

        /// <summary>
        /// Created by Execute before the worker starts and signaled by the worker when it ends;
        /// null means no run is pending.
        /// </summary>
        private AutoResetEvent mev;

        /// <summary>
        /// Non-null from Execute until WaitToFinish, which stops a second Execute from starting
        /// another run in between.
        /// </summary>
        private PackageExecutionContext ctx;

        public PackageConnection()
        {
        }

        /// <summary>
        /// Called on the worker thread at the end of PackageExecutionContext.Execute; it wakes the
        /// thread waiting in WaitForCompletion.
        /// </summary>
        public void ThreadFinished()
        {
            if (mev != null)
            {
                mev.Set();
            }
        }

        public object GetPackage()
        {
            // Once loaded, later calls return the same object until ConfinePackageToSameThread
            // clears it.
            if (externalPackage == null)
            {
                switch (Location)
                {
                    case PackageConnectionManager.LocationTypes.Current:
                        if (m_currentPackage == null)
                        {
                            throw new ApplicationException(Res.Connections.CouldNotAccessCurrentPackage);
                        }
                        externalPackage = m_currentPackage;
                        break;
                    case PackageConnectionManager.LocationTypes.ISServer:
                        if (string.IsNullOrEmpty(PackagePath))
                        {
                            throw new Exception(Res.Connections.MissingPackagePath);
                        }
                        externalPackage = LoadPackageFromISServer(PackagePath);
                        if (externalPackage == null)
                        {
                            throw new Exception(string.Format(Res.Connections.CouldNotLoadExternalPackage_1P, ExternalPackageLocationFull()));
                        }
                        break;
                    // Sql, File and Dts all load through the managed parser; any other value
                    // reaches CreatePackageConfiguration, which throws.
                    default:
                        LoadPackageFromDts();
                        break;
                }
            }
            return externalPackage;
        }

        private Package LoadPackageFromISServer(string path)
        {
            // Both "\SSISDB\Sales\ETL\Load.dtsx" and "SSISDB\Sales\ETL\Load.dtsx" split into
            // SSISDB, Sales, ETL and Load.dtsx, because empty entries are dropped; any other count
            // of parts throws.
            string[] array = path.Split(new char[1]
            {
                '\\'
            }, StringSplitOptions.RemoveEmptyEntries);
            if (array.Length != 4)
            {
                throw new Exception(Res.Connections.InvalidPackagePathISServer);
            }
            // The first part is used as the catalog name, while the server comes from ServerName
            // through the connection string.
            string serverInstance = array[0];
            string folderName = array[1];
            string projectName = array[2];
            string name = array[3];
            // The connection stays open until the project bytes have been read.
            using (SqlConnection connection = new SqlConnection(CreateServerConnectionString()))
            {
                ProjectInfo externalProject = GetExternalProject(connection, serverInstance, folderName, projectName);
                return ReadPackage(externalProject, name);
            }
        }

        private ProjectInfo GetExternalProject(SqlConnection connection, string serverInstance, string folderName, string projectName)
        {
            IntegrationServices integrationServices = new IntegrationServices(connection);
            return integrationServices.Catalogs[serverInstance].Folders[folderName].Projects[projectName];
        }

        private string CreateServerConnectionString()
        {
            SqlConnectionStringBuilder sqlConnectionStringBuilder = new SqlConnectionStringBuilder();
            // Without ServerName the builder sets no Data Source; a ServerUser switches to SQL
            // authentication with ServerPassword, otherwise integrated security is used.
            if (!string.IsNullOrEmpty(ServerName))
            {
                sqlConnectionStringBuilder.DataSource = ServerName;
            }
            if (!string.IsNullOrEmpty(ServerUser))
            {
                sqlConnectionStringBuilder.IntegratedSecurity = false;
                sqlConnectionStringBuilder.UserID = ServerUser;
                sqlConnectionStringBuilder.Password = ServerPassword;
            }
            else
            {
                sqlConnectionStringBuilder.IntegratedSecurity = true;
            }
            return sqlConnectionStringBuilder.ToString();
        }

        private static Package ReadPackage(ProjectInfo projInfo, string packageName)
        {
            // The project bytes are opened as a zip archive, and the package is the entry whose
            // name equals the last path part; a missing entry returns null, which GetPackage turns
            // into CouldNotLoadExternalPackage.
            using (MemoryStream stream = new MemoryStream(projInfo.GetProjectBytes()))
            {
                using (ZipFile zipFile = new ZipFile(stream))
                {
                    ZipEntry entry = zipFile.GetEntry(packageName);
                    if (entry == null)
                    {
                        return null;
                    }
                    using (Stream stream2 = zipFile.GetInputStream(entry))
                    {
                        string packageXml = new StreamReader(stream2).ReadToEnd();
                        Package package = new Package();
                        package.LoadFromXML(packageXml, null);
                        return package;
                    }
                }
            }
        }

        private void LoadPackageFromDts()
        {
            if (string.IsNullOrEmpty(PackagePath))
            {
                throw new Exception(Res.Connections.MissingPackagePath);
            }
            // Parse and ValidateDependencies both report failure as non-zero, each with its own
            // message; the parser is disposed only after the wrapper has been obtained.
            using (MgdParser mgdParser = new MgdParser())
            {
                if (mgdParser.Parse(CreatePackageConfiguration()) != 0)
                {
                    throw new Exception(Res.Connections.BadSyntax);
                }
                if (mgdParser.ValidateDependencies() != 0)
                {
                    throw new Exception(Res.Connections.BadArguments);
                }
                try
                {
                    // The created object is cast to the native package interface and wrapped as a
                    // managed Package; any failure is rethrown with the readable location as
                    // message and the original as inner exception.
                    externalPackage = DtsConvert.GetWrapper((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSPackage100)mgdParser.CreatePackage(false, false));
                }
                catch (Exception exp)
                {
                    throw new Exception(string.Format(Res.Connections.CouldNotLoadExternalPackage_1P, ExternalPackageLocationFull()), exp);
                }
            }
        }

        public object GetObjectFromPackage(string sPath)
        {
            object result = null;
            // Segments are matched one level at a time, case-insensitively under the current
            // culture. For "Seq\Data Flow\Source", "Seq" matches a container whose Executables
            // become the next level, and "Data Flow" matches a TaskHost holding a pipeline, among
            // whose components "Source" is then sought; result keeps the last match, and a segment
            // without a match leaves the level unchanged.
            string[] array = sPath.Split('\\');
            Executables executables = ((Package)GetPackage()).Executables;
            for (int i = 0; i < array.Length; i++)
            {
                string text = array[i];
                ExecutableEnumerator enumerator = executables.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    Executable current = enumerator.Current;
                    TaskHost taskHost = current as TaskHost;
                    IDTSSequence dTSSequence = current as IDTSSequence;
                    if (taskHost != null)
                    {
                        if (taskHost.Name.Equals(text, StringComparison.CurrentCultureIgnoreCase))
                        {
                            // A matched task with more segments after it must hold a data flow
                            // pipeline; otherwise the search at this level stops without setting
                            // result.
                            if (i + 1 < array.Length)
                            {
                                Microsoft.SqlServer.Dts.Pipeline.Wrapper.MainPipe mainPipe = taskHost.InnerObject as Microsoft.SqlServer.Dts.Pipeline.Wrapper.MainPipe;
                                if (mainPipe == null)
                                {
                                    break;
                                }
                                // Consumes the component segment here, so the outer loop's
                                // increment moves past it.
                                i++;
                                text = array[i];
                                foreach (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 item in ((Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSPipeline100)mainPipe).ComponentMetaDataCollection)
                                {
                                    if (item.Name.Equals(text, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        result = item;
                                        break;
                                    }
                                }
                                break;
                            }
                            result = taskHost;
                            break;
                        }
                        continue;
                    }
                    if (dTSSequence != null && ((IDTSName)dTSSequence).Name.Equals(text, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // A matched container with more segments after it becomes the level
                        // searched for the next segment.
                        if (i + 1 < array.Length)
                        {
                            executables = dTSSequence.Executables;
                            break;
                        }
                        result = dTSSequence;
                        break;
                    }
                }
            }
            return result;
        }

        public void Execute()
        {
            lock (this)
            {
                // GetPackage runs first, so externalPackage exists before SetPackageVariables
                // writes to it.
                if (!((Package)GetPackage()).Equals(m_currentPackage) && ctx == null)
                {
                    SetPackageVariables();
                    ctx = new PackageExecutionContext(this);
                    Thread thread = new Thread(ctx.Execute);
                    if (mev != null)
                    {
                        throw new Exception("mev is not null!");
                    }
                    // Created before Start so the worker's ThreadFinished always finds an event to
                    // set.
                    mev = new AutoResetEvent(false);
                    thread.Start();
                }
            }
        }

        public void WaitToFinish()
        {
            lock (this)
            {
                if (ctx != null)
                {
                    WaitForCompletion();
                    // WaitForCompletion has already cleared mev, so this only disposes a
                    // non-Current package, and the next GetPackage loads a fresh copy.
                    ConfinePackageToSameThread();
                    Exception executionException = ctx.ExecutionException;
                    // Cleared before rethrowing, so a failed run still lets the next Execute
                    // start.
                    ctx = null;
                    if (executionException != null)
                    {
                        throw executionException;
                    }
                }
            }
        }

        int IPackageConnection.Location
        {
            get
            {
                // Exposes the enum as its underlying int: Current 0, Sql 1, File 2, Dts 3,
                // ISServer 4.
                return (int)Location;
            }
            set
            {
                Location = (PackageConnectionManager.LocationTypes)value;
            }
        }

        public string ConnectionString
        {
            get
            {
                // For File with path C:\p\a.dtsx and no server this gives
                // "CreateFrom=File;ServerName=;ServerUserName=;PackagePath=C:\p\a.dtsx"; the
                // returned text leaves out both passwords, which only m_connectionString receives.
                string text = $"CreateFrom={Location};ServerName={ServerName};ServerUserName={ServerUser};PackagePath={PackagePath}";
                m_connectionString = $"{text};DecryptPassword={DecryptPassword};ServerPassword={ServerPassword}";
                return text;
            }
            set
            {
                m_connectionString = value;
                if (m_connectionString == null)
                {
                    m_connectionString = string.Empty;
                }
                // Null becomes empty; every argument here means "keep the current value", so only
                // a non-empty string changes anything, by being parsed.
                PassConnectionString(PackageConnectionManager.LocationTypes.Current, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            }
        }

        public PackageConnectionManager.LocationTypes Location
        {
            get
            {
                return location;
            }
            set
            {
                // Assigning the same location keeps all settings; a different one clears
                // ServerName and, through its setter, the values after it.
                if (location != value)
                {
                    location = value;
                    ServerName = null;
                }
            }
        }

        public string DecryptPassword
        {
            get
            {
                return decryptPassword;
            }
            set
            {
                decryptPassword = value;
            }
        }

        public string ServerName
        {
            get
            {
                return serverName;
            }
            set
            {
                // Only a real change clears user, password and path; null and empty count as
                // different values.
                if (serverName != value)
                {
                    serverName = value;
                    ServerUser = null;
                    ServerPassword = null;
                    PackagePath = null;
                }
            }
        }

        public string ServerUser
        {
            get
            {
                return serverUser;
            }
            set
            {
                serverUser = value;
            }
        }

        public string ServerPassword
        {
            get
            {
                return serverPassword;
            }
            set
            {
                serverPassword = value;
            }
        }

        public string PackagePath
        {
            get
            {
                return packagePath;
            }
            set
            {
                // A new path clears the decrypt password and, for a non-Current location, waits
                // for any pending run and disposes the loaded package so GetPackage reloads from
                // the new path.
                if (packagePath != value)
                {
                    packagePath = value;
                    DecryptPassword = null;
                    ConfinePackageToSameThread();
                }
            }
        }

        private string ExternalPackageLocationName
        {
            get
            {
                // "Folder\Sub\Pkg" becomes "Folder/Sub/Pkg", and null becomes empty.
                return (packagePath ?? string.Empty).Replace("\\", "/");
            }
        }

        public Dictionary<string, string> Variables
        {
            get
            {
                return variables;
            }
            set
            {
                // The old dictionary is cleared in place before being replaced, so anyone still
                // holding it sees it empty; a null value leaves that cleared dictionary in use.
                variables.Clear();
                if (value != null)
                {
                    variables = value;
                }
            }
        }

        private void PassConnectionString(PackageConnectionManager.LocationTypes aLocation, string aDecryptPassword, string aServerName, string aPackagePath, string aServerUser, string aServerPassword)
        {
            // A stored string wins over the arguments, with each current value passed as the
            // fallback. The order Location, server, user, password, path, decrypt password
            // matters, because each earlier setter can clear the later values.
            if (!string.IsNullOrEmpty(m_connectionString))
            {
                // Enum.Parse throws when CreateFrom does not name a LocationTypes member.
                Location = (PackageConnectionManager.LocationTypes)Enum.Parse(typeof(PackageConnectionManager.LocationTypes), Utils.GetParameter(m_connectionString, "CreateFrom", Location));
                ServerName = Utils.GetParameter(m_connectionString, "ServerName", ServerName);
                ServerUser = Utils.GetParameter(m_connectionString, "ServerUserName", ServerUser);
                ServerPassword = Utils.GetParameter(m_connectionString, "ServerPassword", ServerPassword);
                PackagePath = Utils.GetParameter(m_connectionString, "PackagePath", PackagePath);
                DecryptPassword = Utils.GetParameter(m_connectionString, "DecryptPassword", DecryptPassword);
                return;
            }
            Location = ((aLocation == PackageConnectionManager.LocationTypes.Current) ? Location : aLocation);
            ServerName = (string.IsNullOrEmpty(aServerName) ? ServerName : aServerName);
            ServerUser = (string.IsNullOrEmpty(aServerUser) ? ServerUser : aServerUser);
            ServerPassword = (string.IsNullOrEmpty(aServerPassword) ? ServerPassword : aServerPassword);
            PackagePath = (string.IsNullOrEmpty(aPackagePath) ? PackagePath : aPackagePath);
            DecryptPassword = (string.IsNullOrEmpty(aDecryptPassword) ? DecryptPassword : aDecryptPassword);
        }

        private void ConfinePackageToSameThread()
        {
            // Location 0 is Current, whose package is the running one and is not disposed here.
            if (Location != 0 && externalPackage != null)
            {
                WaitForCompletion();
                externalPackage.Dispose();
                externalPackage = null;
            }
        }

        private Variable GetVariable(string name)
        {
            Variable variable = null;
            try
            {
                // Needs externalPackage loaded; any failure, whether a null result or an exception
                // from the indexer, is reported as VariableNotFound.
                variable = ((DtsContainer)externalPackage).Variables[name];
                if (variable == null)
                {
                    throw new Exception();
                }
            }
            catch
            {
                throw new Exception(Res.Connections.VariableNotFound);
            }
            return variable;
        }

        private void SetPackageVariables()
        {
            foreach (KeyValuePair<string, string> kvpVariable in Variables)
            {
                Variable variable = GetVariable(kvpVariable.Key);
                try
                {
                    // Any exception from this assignment becomes BadInputVarValue; variables
                    // handled before it keep their new values.
                    variable.Value = kvpVariable.Value;
                }
                catch
                {
                    throw new Exception(Res.Connections.BadInputVarValue);
                }
            }
        }

        private string CreatePackageConfiguration()
        {
            string text = string.Empty;
            switch (Location)
            {
                case PackageConnectionManager.LocationTypes.Sql:
                    // Sql with path a\b, server S, user U, password P and decrypt password D gives
                    // SS;"a/b";0;S;U;P;D; while an empty user or password drops its field.
                    text += string.Format("SS;\"{0}\";0;{1};", ExternalPackageLocationName, ServerName);
                    if (!string.IsNullOrEmpty(ServerUser))
                    {
                        text += string.Format("{0};", ServerUser);
                    }
                    if (!string.IsNullOrEmpty(ServerPassword))
                    {
                        text += string.Format("{0};", ServerPassword);
                    }
                    break;
                case PackageConnectionManager.LocationTypes.File:
                    // For C:\p\a.dtsx this gives DF;"C:/p/a.dtsx";0;; before any decrypt password.
                    text += string.Format("DF;\"{0}\";0;;", ExternalPackageLocationName);
                    break;
                case PackageConnectionManager.LocationTypes.Dts:
                    text += string.Format("DS;\"{0}\";0;{1};;", ExternalPackageLocationName, ServerName);
                    break;
                default:
                    throw new ApplicationException("Unsupported external package location!");
            }
            if (!string.IsNullOrEmpty(DecryptPassword))
            {
                text += $"{DecryptPassword};";
            }
            return text;
        }

        private string ExternalPackageLocationFull()
        {
            // Used only in error messages, with the raw PackagePath.
            switch (Location)
            {
                case PackageConnectionManager.LocationTypes.Sql:
                    return $"msdb on server[{ServerName}] at path[{PackagePath}]";
                case PackageConnectionManager.LocationTypes.File:
                    return $"file at path[{PackagePath}]";
                case PackageConnectionManager.LocationTypes.Dts:
                    return $"DTS on server[{ServerName}] at path[{PackagePath}]";
                case PackageConnectionManager.LocationTypes.ISServer:
                    return $"ISServer on server[{ServerName}] at path[{PackagePath}]";
                default:
                    throw new ApplicationException("Unsupported external package location!");
            }
        }

        private void WaitForCompletion()
        {
            if (mev != null)
            {
                // Blocks until the worker signals, then closes the event and clears mev so Execute
                // can create a new one.
                mev.WaitOne();
                mev.Close();
                mev = null;
            }
        }
    }

    /// <summary>
    /// Runs one package on a worker thread and keeps any exception instead of letting it escape the
    /// thread, so WaitToFinish can rethrow it on the caller's thread.
    /// </summary>
    internal sealed class PackageExecutionContext
    {
        private PackageConnection m_pac;

        /// <summary>
        /// Written by the worker before ThreadFinished, and read by WaitToFinish only after the
        /// event has been signaled.
        /// </summary>
        public Exception ExecutionException;

        public PackageExecutionContext(PackageConnection pac)
        {
            m_pac = pac;
        }

        [MTAThread]
        public void Execute()
        {
            try
            {
                // A non-zero result from Package.Execute is turned into a NoExecute exception and
                // captured below.
                if (((Package)m_pac.GetPackage()).Execute() != 0)
                {
                    throw new Exception(Res.Connections.NoExecute);
                }
            }
            catch (Exception ex)
            {
                ExecutionException = ex;
            }
            // Runs after a success or a caught failure, so the waiting thread is released in both
            // cases.
            m_pac.ThreadFinished();
        }
    }
}
