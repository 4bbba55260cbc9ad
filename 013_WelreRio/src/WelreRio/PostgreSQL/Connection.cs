/*
 * Holds PostgreSQL connection settings and turns them to and from one key/value connection string.
 * Queries and commands normally run through a worker object in a separate AppDomain; in design
 * mode they run on short-lived local connections. Settings feed an Npgsql data source that is
 * built lazily. Its password slot is filled by the stored password, by a token from a REST
 * exchange (two modes) or by a token signed locally (one mode). Binary bulk import is driven
 * through the worker by reflection in the order begin, rows of values, complete. A lock guards the
 * retained connection and the local data source, and Dispose tears down the local objects, the
 * worker's connection and the isolated domain.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using WelreRio.SqlServer.SSIS;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace WelreRio.PostgreSQL
{
    /// <summary>
    /// Marked Serializable and passed as an argument to the worker's methods. The worker reads its
    /// settings and calls its credential helpers from the isolated domain.
    /// </summary>
    [Serializable]
    internal sealed class Connection : IDisposable
    {
        /// <summary>
        /// Local data source, built on first need by EnsureDataSourceInitialized and reused until
        /// ResetInternalConnection or Dispose clears it. Connect also hands it to the worker, which
        /// then creates connections from it instead of building its own.
        /// </summary>
        private Npgsql.NpgsqlDataSource m_dataSource;

        /// <summary>
        /// Guards m_openedConnection and m_dataSource in Connect, Close, ResetInternalConnection
        /// and Dispose. EnsureReplicationDomain and the design-mode paths do not take it.
        /// </summary>
        private readonly object _sync = new object();

        /// <summary>
        /// Set only when RetainSameConnection is true. Connect returns it again while it is open,
        /// and Close, ResetInternalConnection and Dispose dispose it.
        /// </summary>
        private DbConnection m_openedConnection;
        /// <summary>
        /// The isolated domain and the worker proxy inside it are created together by
        /// EnsureReplicationDomain. Dispose asks the worker to close its connection before
        /// unloading the domain.
        /// </summary>
        private AppDomain m_pgDomain;
        private PgReplicationWorker m_pgWorker;
        /// <summary>
        /// Last connection string passed to the setter or produced by the getter.
        /// </summary>
        internal string m_connectionString = string.Empty;

        public PostgresConnectionManager.PostgresAuthMode AuthMode { get; set; }
        public string Host { get; set; } = af.S.A.bme(-516183146);
        public int Port { get; set; } = Consts.DefaultPort;
        public string Database { get; set; } = string.Empty;
        public string Username { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public string ClientID { get; set; } = string.Empty;
        public string KeyFile { get; set; } = string.Empty;
        public string TenantID { get; set; } = string.Empty;
        public string AccessKey { get; set; } = string.Empty;
        public int TimeoutSeconds { get; set; } = Consts.DefaultTimeoutSeconds;
        public int CommandTimeoutSeconds { get; set; } = Consts.DefaultCommandTimeoutSeconds;
        /// <summary>
        /// Computed from Host on each read, never stored. The host is split on dots and the segment
        /// just before the first segment equal to a fixed marker is returned; a marker at index 0
        /// does not count. For a host split into [a, b, marker, c] the result is b; with no marker,
        /// or an empty Host, it is empty. AmazonWebServicesIam mode relies on it for validation,
        /// the connection string and token signing.
        /// </summary>
        public string Region
        {
            get
            {
                if (string.IsNullOrEmpty(Host))
                {
                    return string.Empty;
                }
                var parts = Host.Split('.');
                for (var i = 0; i < parts.Length; ++i)
                {
                    if (parts[i] == af.S.A.bme(-516183134) && i > 0)
                    {
                        return parts[i - 1];
                    }
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// When true, Connect keeps the opened connection and returns it to later callers instead
        /// of handing each caller a new one.
        /// </summary>
        public bool RetainSameConnection { get; set; } = false;
        public bool Pooling { get; set; } = true;
        public int MinPoolSize { get; set; } = Consts.DefaultMinPoolSize;
        public int MaxPoolSize { get; set; } = Consts.DefaultMaxPoolSize;
        public string SslMode { get; set; } = af.S.A.bme(-516183162);
        /// <summary>
        /// Zero or below leaves KeepAlive unset in the Npgsql settings; only positive values are
        /// applied.
        /// </summary>
        public int KeepAliveSeconds { get; set; } = 0;
        public string ConnectionString
        {
            get
            {
                // Emits key/value pairs in a fixed order, each value followed by the same
                // separator. The client, tenant, key file, access key and region segments appear
                // only for the modes that use them, and Password is never written out. AuthMode is
                // written as its integer and the booleans through ToString, so the setter can read
                // them back with Convert.ToInt32 and Convert.ToBoolean.
                var connectionString = string.Concat(
                    af.S.A.bme(-516182868), (int)AuthMode,
                    af.S.A.bme(-516182692), Host,
                    af.S.A.bme(-516182709), Port,
                    af.S.A.bme(-516182714), Database,
                    af.S.A.bme(-516182679), Username, af.S.A.bme(-516175005),
                    AuthMode == PostgresConnectionManager.PostgresAuthMode.AzureEntra || AuthMode == PostgresConnectionManager.PostgresAuthMode.GoogleCloudIam ? af.S.A.bme(-516182760) + ClientID + af.S.A.bme(-516175005) : string.Empty,
                    AuthMode == PostgresConnectionManager.PostgresAuthMode.AzureEntra ? af.S.A.bme(-516182776) + TenantID + af.S.A.bme(-516175005) : string.Empty,
                    AuthMode == PostgresConnectionManager.PostgresAuthMode.GoogleCloudIam ? af.S.A.bme(-516182728) + KeyFile + af.S.A.bme(-516175005) : string.Empty,
                    AuthMode == PostgresConnectionManager.PostgresAuthMode.AmazonWebServicesIam ? af.S.A.bme(-516182743) + AccessKey + af.S.A.bme(-516175005) : string.Empty,
                    AuthMode == PostgresConnectionManager.PostgresAuthMode.AmazonWebServicesIam ? af.S.A.bme(-516182568) + Region + af.S.A.bme(-516175005) : string.Empty,
                    af.S.A.bme(-516182570), TimeoutSeconds,
                    af.S.A.bme(-516182585), CommandTimeoutSeconds,
                    af.S.A.bme(-516182548), RetainSameConnection.ToString(),
                    af.S.A.bme(-516182645), Pooling.ToString(),
                    af.S.A.bme(-516182597), MinPoolSize,
                    af.S.A.bme(-516182609), MaxPoolSize,
                    af.S.A.bme(-516182445), SslMode,
                    af.S.A.bme(-516182461), KeepAliveSeconds, af.S.A.bme(-516175005));
                // Reading the property also overwrites the cached string, so m_connectionString
                // matches the current properties after every read.
                m_connectionString = connectionString;
                return connectionString;
            }
            set
            {
                // Common properties are reset to their defaults before parsing, so keys missing
                // from the new string do not keep earlier values. Password, ClientID, TenantID,
                // KeyFile and AccessKey are not reset and change only when the new string supplies
                // them.
                m_connectionString = value ?? string.Empty;
                AuthMode = PostgresConnectionManager.PostgresAuthMode.Password;
                Host = af.S.A.bme(-516183146);
                Port = Consts.DefaultPort;
                Database = string.Empty;
                Username = string.Empty;
                TimeoutSeconds = Consts.DefaultTimeoutSeconds;
                CommandTimeoutSeconds = Consts.DefaultCommandTimeoutSeconds;
                RetainSameConnection = false;
                Pooling = true;
                MinPoolSize = Consts.DefaultMinPoolSize;
                MaxPoolSize = Consts.DefaultMaxPoolSize;
                SslMode = af.S.A.bme(-516183162);
                KeepAliveSeconds = 0;

                // A null or empty string leaves the defaults in place. Each lookup is given the
                // current default as its third argument, and numeric and boolean results go
                // through Convert.
                if (!string.IsNullOrEmpty(m_connectionString))
                {
                    // AuthMode is read first because the mode-specific branches below depend on
                    // it.
                    AuthMode = (PostgresConnectionManager.PostgresAuthMode)Convert.ToInt32(Utils.GetParameter(m_connectionString, af.S.A.bme(-516182948), (object)(int)AuthMode));
                    Host = Utils.GetParameter(m_connectionString, af.S.A.bme(-516190919), Host);
                    Port = Convert.ToInt32(Utils.GetParameter(m_connectionString, af.S.A.bme(-516172299), (object)Port));
                    Database = Utils.GetParameter(m_connectionString, af.S.A.bme(-516190926), Database);
                    Username = Utils.GetParameter(m_connectionString, af.S.A.bme(-516190941), Username);
                    // Read with a null third argument, and the stored password is replaced only
                    // when the result is non-empty. A string produced by the getter, which omits
                    // Password, therefore keeps the password already set.
                    var password = Utils.GetParameter(m_connectionString, af.S.A.bme(-516172409), null);
                    if (!string.IsNullOrEmpty(password))
                    {
                        Password = password;
                    }
                    // Mode-specific keys are read only for the matching mode. ClientID is read in
                    // both the AzureEntra and GoogleCloudIam branches, and values for other modes
                    // keep what they held.
                    if (AuthMode == PostgresConnectionManager.PostgresAuthMode.AzureEntra)
                    {
                        ClientID = Utils.GetParameter(m_connectionString, af.S.A.bme(-516182963), ClientID);
                        TenantID = Utils.GetParameter(m_connectionString, af.S.A.bme(-516182918), TenantID);
                    }
                    else if (AuthMode == PostgresConnectionManager.PostgresAuthMode.GoogleCloudIam)
                    {
                        ClientID = Utils.GetParameter(m_connectionString, af.S.A.bme(-516182963), ClientID);
                        KeyFile = Utils.GetParameter(m_connectionString, af.S.A.bme(-516182933), KeyFile);
                    }
                    else if (AuthMode == PostgresConnectionManager.PostgresAuthMode.AmazonWebServicesIam)
                    {
                        AccessKey = Utils.GetParameter(m_connectionString, af.S.A.bme(-516183015), AccessKey);
                    }
                    TimeoutSeconds = Convert.ToInt32(Utils.GetParameter(m_connectionString, af.S.A.bme(-516183031), (object)TimeoutSeconds));
                    CommandTimeoutSeconds = Convert.ToInt32(Utils.GetParameter(m_connectionString, af.S.A.bme(-516183033), (object)CommandTimeoutSeconds));
                    RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, af.S.A.bme(-516174788), (object)RetainSameConnection));
                    Pooling = Convert.ToBoolean(Utils.GetParameter(m_connectionString, af.S.A.bme(-516182998), (object)Pooling));
                    MinPoolSize = Convert.ToInt32(Utils.GetParameter(m_connectionString, af.S.A.bme(-516182824), (object)MinPoolSize));
                    MaxPoolSize = Convert.ToInt32(Utils.GetParameter(m_connectionString, af.S.A.bme(-516182838), (object)MaxPoolSize));
                    SslMode = Utils.GetParameter(m_connectionString, af.S.A.bme(-516182788), SslMode);
                    KeepAliveSeconds = Convert.ToInt32(Utils.GetParameter(m_connectionString, af.S.A.bme(-516182806), (object)KeepAliveSeconds));
                }

                // Drops the retained connection and the local data source built from the old
                // settings, so the next use rebuilds them from the new values. The worker domain
                // and its connection are left as they are.
                ResetInternalConnection();
            }
        }

        /// <summary>
        /// Disposes the retained connection before the data source it came from, under the same
        /// lock Connect uses, and nulls both fields.
        /// </summary>
        private void ResetInternalConnection()
        {
            lock (_sync)
            {
                if (m_openedConnection != null)
                {
                    m_openedConnection.Dispose();
                    m_openedConnection = null;
                }

                if (m_dataSource != null)
                {
                    m_dataSource.Dispose();
                    m_dataSource = null;
                }
            }
        }

        /// <summary>
        /// Creates the isolated domain and worker on first use and returns early afterwards. The
        /// domain shares the current application base and reads its configuration file from a
        /// subfolder of the install folder. It ignores publisher policy but still allows binding
        /// redirects. CreateInstanceAndUnwrap loads the worker's assembly in the new domain and
        /// returns a proxy, because the worker derives from MarshalByRefObject, so every m_pgWorker
        /// call executes inside that domain.
        /// </summary>
        private void EnsureReplicationDomain()
        {
            if (m_pgDomain != null && m_pgWorker != null)
            {
                return;
            }

            var dtsFolder = Path.Combine(Utils.GetInstallFolder(), af.S.A.bme(-516183378));
            var setup = new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase,
                PrivateBinPath = string.Empty,
                ConfigurationFile = Path.Combine(dtsFolder, af.S.A.bme(-516182886)),
                DisallowBindingRedirects = false,
                DisallowPublisherPolicy = true
            };

            m_pgDomain = AppDomain.CreateDomain(af.S.A.bme(-516182906),
                null,
                setup);
            m_pgWorker = (PgReplicationWorker)m_pgDomain.CreateInstanceAndUnwrap(
                typeof(PgReplicationWorker).Assembly.FullName,
                typeof(PgReplicationWorker).FullName);
        }

        /// <summary>
        /// Starts a binary import in the worker, which opens its connection if needed and discards
        /// any import already in progress. Follow it with StartRowRemote and one WriteValueRemote
        /// or WriteNullRemote per field of each row, then CompleteImportRemote.
        /// </summary>
        public void BeginBinaryImport(string copyCommand)
        {
            EnsureReplicationDomain();
            m_pgWorker.BeginBinaryImport(this, copyCommand);
        }

        /// <summary>
        /// Like the other row calls, this creates the domain if it is missing. The worker throws
        /// InvalidOperationException unless BeginBinaryImport ran first in the same worker.
        /// </summary>
        public void StartRowRemote()
        {
            EnsureReplicationDomain();
            m_pgWorker.StartRow();
        }

        /// <summary>
        /// The worker routes null and DBNull to its null writer. nameValue is passed through as the
        /// string second argument of the generic write method.
        /// </summary>
        public void WriteValueRemote(object value, string nameValue)
        {
            EnsureReplicationDomain();
            m_pgWorker.WriteValue(value, nameValue);
        }

        public void WriteNullRemote()
        {
            EnsureReplicationDomain();
            m_pgWorker.WriteNull();
        }

        /// <summary>
        /// Finishes the import and disposes the worker's importer; another import needs a fresh
        /// BeginBinaryImport.
        /// </summary>
        public void CompleteImportRemote()
        {
            EnsureReplicationDomain();
            m_pgWorker.CompleteImport();
        }

        /// <summary>
        /// Abandons an import without completing it. Unlike the other remote calls it never creates
        /// the domain and returns quietly when no worker exists.
        /// </summary>
        public void CloseImporterRemote()
        {
            if (m_pgWorker == null)
            {
                return;
            }

            m_pgWorker.CloseImporter();
        }

        /// <summary>
        /// In design mode the command runs on a short-lived local connection that honours
        /// timeoutSeconds. Otherwise the worker runs it without a timeout argument, so the command
        /// timeout comes from the worker's connection settings.
        /// </summary>
        public int ExecuteNonQueryRemote(string commandText, Dictionary<string, object> parameters, int timeoutSeconds)
        {
            if (Utils.IsRunningInDesignMode())
            {
                return ExecuteNonQueryInDesignMode(commandText, parameters, timeoutSeconds);
            }

            EnsureReplicationDomain();
            return m_pgWorker.ExecuteNonQuery(this, commandText, parameters);
        }

        /// <summary>
        /// In design mode the query runs locally. Otherwise the worker runs it on its own
        /// connection, passing timeoutSeconds along.
        /// </summary>
        public DataTable ExecuteQueryRemote(string commandText, Dictionary<string, object> parameters, int timeoutSeconds)
        {
            if (Utils.IsRunningInDesignMode())
            {
                return ExecuteQueryInDesignMode(commandText, parameters, timeoutSeconds);
            }

            EnsureReplicationDomain();
            return m_pgWorker.ExecuteQuery(this, commandText, parameters, timeoutSeconds);
        }

        /// <summary>
        /// Opens a fresh connection from the local data source on each call and disposes it at the
        /// end, sharing nothing with the retained connection or the worker. A positive
        /// timeoutSeconds wins; zero or negative falls back to CommandTimeoutSeconds, so 0 with the
        /// defaults gives 30. Null parameter values are sent as DBNull. The whole result set is
        /// loaded into the DataTable before the reader closes.
        /// </summary>
        private DataTable ExecuteQueryInDesignMode(string commandText, Dictionary<string, object> parameters, int timeoutSeconds)
        {
            EnsureDataSourceInitialized();
            using (var connection = m_dataSource.CreateConnection())
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = commandText;
                    command.CommandTimeout = timeoutSeconds > 0 ? timeoutSeconds : CommandTimeoutSeconds;
                    if (parameters != null)
                    {
                        foreach (var kv in parameters)
                        {
                            var p = command.CreateParameter();
                            p.ParameterName = kv.Key;
                            p.Value = kv.Value ?? DBNull.Value;
                            command.Parameters.Add(p);
                        }
                    }
                    using (var reader = command.ExecuteReader())
                    {
                        var table = new DataTable();
                        table.Load(reader);
                        return table;
                    }
                }
            }
        }

        /// <summary>
        /// Same connection, timeout and parameter rules as ExecuteQueryInDesignMode, but returns
        /// the row count reported by ExecuteNonQuery.
        /// </summary>
        private int ExecuteNonQueryInDesignMode(string commandText, Dictionary<string, object> parameters, int timeoutSeconds)
        {
            EnsureDataSourceInitialized();
            using (var connection = m_dataSource.CreateConnection())
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = commandText;
                    command.CommandTimeout = timeoutSeconds > 0 ? timeoutSeconds : CommandTimeoutSeconds;
                    if (parameters != null)
                    {
                        foreach (var kv in parameters)
                        {
                            var p = command.CreateParameter();
                            p.ParameterName = kv.Key;
                            p.Value = kv.Value ?? DBNull.Value;
                            command.Parameters.Add(p);
                        }
                    }
                    return command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Checks settings by opening a connection through the local data source, not the worker,
        /// and running one scalar probe; any failure propagates as an exception. The timeout is
        /// clamped to at least one second, so a CommandTimeoutSeconds of 0 becomes 1.
        /// </summary>
        public void VerifyConnectivity()
        {
            DbConnection conn = null;
            try
            {
                conn = (DbConnection)Connect(false);
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = af.S.A.bme(-516183115);
                    cmd.CommandTimeout = Math.Max(1, CommandTimeoutSeconds);
                    cmd.ExecuteScalar();
                }
            }
            finally
            {
                // With RetainSameConnection, Connect has stored this connection as
                // m_openedConnection, so it stays open for reuse instead of being disposed.
                if (!RetainSameConnection && conn != null)
                {
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Under the lock, a retained connection that is still open is returned as is. Otherwise a
        /// new connection comes from the worker (the default) or from the local data source, and is
        /// opened here. With RetainSameConnection it is kept and later calls get it back. Without
        /// it the caller owns the connection and must dispose it. The return type is object, so
        /// callers cast it as VerifyConnectivity does.
        /// </summary>
        public object Connect(bool useSharedWorkerConnection = true)
        {
            lock (_sync)
            {
                if (IsConnected() && m_openedConnection.State == ConnectionState.Open)
                {
                    return m_openedConnection;
                }

                DbConnection connection;
                if (useSharedWorkerConnection)
                {
                    EnsureReplicationDomain();
                    // m_dataSource is null unless a local path already built it; in that case the
                    // worker builds and keeps its own data source.
                    connection = m_pgWorker.Run(this, m_dataSource);
                }
                else
                {
                    EnsureDataSourceInitialized();
                    connection = m_dataSource.CreateConnection();
                }

                try
                {
                    // If Open throws, the unopened connection is disposed before the exception is
                    // rethrown, so nothing is retained or leaked on failure.
                    connection.Open();
                }
                catch
                {
                    connection.Dispose();
                    throw;
                }

                if (RetainSameConnection)
                {
                    m_openedConnection = connection;
                    return m_openedConnection;
                }

                return connection;
            }
        }

        /// <summary>
        /// Disposes only the retained connection. The local data source and the worker stay, so the
        /// next Connect is cheap.
        /// </summary>
        public void Close()
        {
            lock (_sync)
            {
                if (m_openedConnection != null)
                {
                    m_openedConnection.Dispose();
                    m_openedConnection = null;
                }
            }
        }

        /// <summary>
        /// Reports only whether a connection is retained, not whether it is open; Connect checks
        /// State separately.
        /// </summary>
        public bool IsConnected()
        {
            return m_openedConnection != null;
        }

        /// <summary>
        /// Releases the local connection and data source, then the worker's connection and the
        /// isolated domain.
        /// </summary>
        public void Dispose()
        {
            lock (_sync)
            {
                if (m_openedConnection != null)
                {
                    m_openedConnection.Dispose();
                    m_openedConnection = null;
                }
                if (m_pgWorker != null)
                {
                    // The worker's CloseConnection also disposes any open importer and its data
                    // source. It must run before the domain is unloaded, because calls on the
                    // proxy fail once the domain is gone.
                    m_pgWorker.CloseConnection();
                    m_pgWorker = null;
                }
                if (m_pgDomain != null)
                {
                    AppDomain.Unload(m_pgDomain);
                    m_pgDomain = null;
                }
                if (m_dataSource != null)
                {
                    m_dataSource.Dispose();
                    m_dataSource = null;
                }
            }
        }

        /// <summary>
        /// Checks settings in a fixed order and reports only the first problem through
        /// errorMessage, returning false; errorMessage is untouched on success. Host, a Port above
        /// zero, Database and Username are required in every mode. Password holds the secret for
        /// three modes, whose messages name it password, client secret and secret key;
        /// GoogleCloudIam does not need it. AWS mode also needs Region, which comes from Host.
        /// </summary>
        private bool TestConnection(ref string errorMessage)
        {
            if (string.IsNullOrEmpty(Host))
            {
                errorMessage = Res.Connections.InvalidServerHost;
            }
            else if (Port <= 0)
            {
                errorMessage = Res.Connections.InvalidServerPort;
            }
            else if (string.IsNullOrEmpty(Database))
            {
                errorMessage = Res.Connections.InvalidDatabase;
            }
            else if (string.IsNullOrEmpty(Username))
            {
                errorMessage = Res.Connections.InvalidServerUser;
            }
            else if (AuthMode == PostgresConnectionManager.PostgresAuthMode.Password && string.IsNullOrEmpty(Password))
            {
                errorMessage = Res.Connections.InvalidServerPwd;
            }
            else if (AuthMode == PostgresConnectionManager.PostgresAuthMode.AzureEntra && string.IsNullOrEmpty(Password))
            {
                errorMessage = Res.Connections.InvalidClientSecret;
            }
            else if (AuthMode == PostgresConnectionManager.PostgresAuthMode.AmazonWebServicesIam && string.IsNullOrEmpty(Password))
            {
                errorMessage = Res.Connections.InvalidSecretKey;
            }
            else if (AuthMode == PostgresConnectionManager.PostgresAuthMode.AzureEntra && string.IsNullOrEmpty(ClientID))
            {
                errorMessage = Res.Connections.InvalidClientId;
            }
            else if (AuthMode == PostgresConnectionManager.PostgresAuthMode.AzureEntra && string.IsNullOrEmpty(TenantID))
            {
                errorMessage = Res.Connections.InvalidTenantID;
            }
            else if (AuthMode == PostgresConnectionManager.PostgresAuthMode.GoogleCloudIam && string.IsNullOrEmpty(KeyFile))
            {
                errorMessage = Res.Connections.InvalidKeyFile;
            }
            else if (AuthMode == PostgresConnectionManager.PostgresAuthMode.GoogleCloudIam && string.IsNullOrEmpty(ClientID))
            {
                errorMessage = Res.Connections.InvalidClientEmail;
            }
            else if (AuthMode == PostgresConnectionManager.PostgresAuthMode.AmazonWebServicesIam && string.IsNullOrEmpty(AccessKey))
            {
                errorMessage = Res.Connections.InvalidAccessKey;
            }
            else if (AuthMode == PostgresConnectionManager.PostgresAuthMode.AmazonWebServicesIam && string.IsNullOrEmpty(Region))
            {
                errorMessage = Res.Connections.InvalidRegion;
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the local data source once; later calls return at once until
        /// ResetInternalConnection or Dispose clears it. Invalid settings throw a plain Exception
        /// carrying the TestConnection message. SslMode is parsed case-insensitively against
        /// Npgsql's SslMode names, so an unknown name makes Enum.Parse throw.
        /// </summary>
        private void EnsureDataSourceInitialized()
        {
            if (m_dataSource != null)
            {
                return;
            }

            string msg = string.Empty;
            if (!TestConnection(ref msg))
            {
                throw new Exception(msg);
            }

            var csb = new Npgsql.NpgsqlConnectionStringBuilder
            {
                Host = Host,
                Port = Port,
                Database = Database,
                Username = Username,
                Timeout = TimeoutSeconds,
                Pooling = Pooling,
                MinPoolSize = MinPoolSize,
                MaxPoolSize = MaxPoolSize,
                CommandTimeout = CommandTimeoutSeconds,
                PersistSecurityInfo = true
            };

            if (!string.IsNullOrEmpty(SslMode))
            {
                csb.SslMode = (Npgsql.SslMode)Enum.Parse(typeof(Npgsql.SslMode), SslMode, true);
            }

            if (KeepAliveSeconds > 0)
            {
                csb.KeepAlive = KeepAliveSeconds;
            }

            var builder = new Npgsql.NpgsqlDataSourceBuilder(csb.ConnectionString);

            // Fills the password slot per mode with the stored password, a Google or Azure token,
            // or the locally signed token. Tokens are fetched once here and stay in the cached
            // data source until it is rebuilt. Any other AuthMode value, such as an integer from
            // the connection string that matches no case, throws.
            switch (AuthMode)
            {
                case PostgresConnectionManager.PostgresAuthMode.Password:
                    csb.Password = Password;
                    builder = new Npgsql.NpgsqlDataSourceBuilder(csb.ConnectionString);
                    break;
                case PostgresConnectionManager.PostgresAuthMode.GoogleCloudIam:
                    ApplyGoogleCredentials(csb);
                    builder = new Npgsql.NpgsqlDataSourceBuilder(csb.ConnectionString);
                    break;
                case PostgresConnectionManager.PostgresAuthMode.AmazonWebServicesIam:
                    ApplyAmazonCredentials(csb);
                    builder = new Npgsql.NpgsqlDataSourceBuilder(csb.ConnectionString);
                    break;
                case PostgresConnectionManager.PostgresAuthMode.AzureEntra:
                    ApplyAzureCredentials(csb);
                    builder = new Npgsql.NpgsqlDataSourceBuilder(csb.ConnectionString);
                    break;
                default:
                    throw new Exception(af.S.A.bme(-516183203));
            }

            m_dataSource = builder.Build();
        }

        /// <summary>
        /// Configures a REST connection with ClientID and KeyFile, connects it and sends one GET
        /// request, swallowing any exception it raises. Success is decided only by a non-empty
        /// string token found in the REST connection's Token collection afterwards; otherwise an
        /// Exception is thrown. The token becomes the password in csb.
        /// </summary>
        private void ApplyGoogleCredentials(Npgsql.NpgsqlConnectionStringBuilder csb)
        {
            var rest = CreateGcpAuthConnection();
            rest.UserConfiguration =
                af.S.A.bme(-516182411) + ClientID +
                af.S.A.bme(-516182426) + KeyFile +
                af.S.A.bme(-516182506);
            rest.Connect();

            try
            {
                var request = new RestSharp.RestRequest(af.S.A.bme(-516167156), RestSharp.Method.GET);
                rest.ExecuteRequest<object>(request);
            }
            catch
            {
            }

            var token = rest.Token[af.S.A.bme(-516182316)] as string;
            if (string.IsNullOrEmpty(token))
            {
                throw new Exception(af.S.A.bme(-516182333));
            }

            csb.Password = token;
        }

        /// <summary>
        /// Uses the token computed by GeneratePassword as the password, and throws when that token
        /// is empty.
        /// </summary>
        private void ApplyAmazonCredentials(Npgsql.NpgsqlConnectionStringBuilder csb)
        {
            var password = GeneratePassword();
            if (string.IsNullOrEmpty(password))
            {
                throw new Exception(af.S.A.bme(-516182388));
            }

            csb.Password = password;
        }

        /// <summary>
        /// Follows the same flow as ApplyGoogleCredentials, but puts TenantID, ClientID and
        /// Password into the REST configuration. Exceptions from the request are ignored, and a
        /// missing or empty token throws.
        /// </summary>
        private void ApplyAzureCredentials(Npgsql.NpgsqlConnectionStringBuilder csb)
        {
            var rest = CreateAzureAuthConnection();
            rest.UserConfiguration =
                af.S.A.bme(-516182187) + TenantID +
                af.S.A.bme(-516182204) + ClientID +
                af.S.A.bme(-516182154) + Password +
                af.S.A.bme(-516182244);
            rest.Connect();

            try
            {
                var request = new RestSharp.RestRequest(af.S.A.bme(-516167156), RestSharp.Method.GET);
                rest.ExecuteRequest<object>(request);
            }
            catch
            {
            }

            var token = rest.Token[af.S.A.bme(-516182316)] as string;
            if (string.IsNullOrEmpty(token))
            {
                throw new Exception(af.S.A.bme(-516182052));
            }

            csb.Password = token;
        }

        /// <summary>
        /// Builds a signed token locally, with no network call, from the current UTC time, so the
        /// result changes with time. The scope joins the short date, Region and a fixed service
        /// name. The credential escapes Username and the access key joined with the scope. The
        /// canonical request embeds the credential, Host, Port and the text digest of an empty
        /// body. The result joins Host, Port, credential and signature.
        /// </summary>
        private string GeneratePassword()
        {
            var dateTime = DateTime.UtcNow;
            var longDate = dateTime.ToString(af.S.A.bme(-516182034));
            var shortDate = dateTime.ToString(af.S.A.bme(-516182121));
            var service = af.S.A.bme(-516182140);
            var request = af.S.A.bme(-516182093);
            var scope = string.Concat(shortDate,
                af.S.A.bme(-516167156), Region,
                af.S.A.bme(-516167156), service,
                af.S.A.bme(-516186024));
            var credential = string.Concat(
                af.S.A.bme(-516186036), EscapeRfc3986(Username),
                af.S.A.bme(-516186005), request,
                af.S.A.bme(-516186093), EscapeRfc3986(AccessKey + af.S.A.bme(-516167156) + scope),
                af.S.A.bme(-516186054), longDate,
                af.S.A.bme(-516186065));
            var canonicalRequest = string.Concat(
                af.S.A.bme(-516185871), credential,
                af.S.A.bme(-516185876), Host,
                af.S.A.bme(-516175608), Port,
                af.S.A.bme(-516185957), GetHash(GetHash(string.Empty)));
            // The string to sign joins the fixed request string, long date, scope and the text
            // digest of the canonical request. GetHash(GetHash(x)) means hash the string, then
            // format the digest bytes as text.
            var stringToSign = request + af.S.A.bme(-516164233) + longDate + af.S.A.bme(-516164233) + scope + af.S.A.bme(-516164233) + GetHash(GetHash(canonicalRequest));
            // The outer GetHash takes the HMAC bytes, so it only formats them as text; it does not
            // hash them again.
            var signature = GetHash(GetHmac(GetSignature(Password, shortDate, Region, service), stringToSign));
            return string.Concat(Host, af.S.A.bme(-516175608), Port, af.S.A.bme(-516185975), credential, af.S.A.bme(-516185984), signature);
        }

        /// <summary>
        /// Derives the signing key by chaining HMAC-SHA256. The secret, prefixed with a fixed
        /// string, keys an HMAC of the date; that 32-byte output keys an HMAC of the region, then
        /// the service, then a fixed closing string.
        /// </summary>
        private static byte[] GetSignature(string password, string date, string region, string service)
        {
            return GetHmac(GetHmac(GetHmac(GetHmac(af.S.A.bme(-516185944) + password, date), region), service), af.S.A.bme(-516185947));
        }

        /// <summary>
        /// SHA-256 over the UTF-8 bytes, always 32 bytes. The byte[] overload below turns bytes
        /// into text, and C# picks between them by argument type.
        /// </summary>
        private static byte[] GetHash(string value)
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(value));
            }
        }

        private static byte[] GetHmac(string key, string value)
        {
            return GetHmac(Encoding.UTF8.GetBytes(key), value);
        }

        /// <summary>
        /// HMAC-SHA256 of the UTF-8 value under a raw byte key, so each step's output can key the
        /// next step in GetSignature.
        /// </summary>
        private static byte[] GetHmac(byte[] key, string value)
        {
            using (var sha = new HMACSHA256(key))
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(value));
            }
        }

        /// <summary>
        /// Formats each byte with a fixed format string and concatenates the results. The builder
        /// capacity reserves two characters per byte, such as 64 for a 32-byte digest.
        /// </summary>
        private static string GetHash(byte[] buffer)
        {
            var sb = new StringBuilder(buffer.Length * 2);
            foreach (var b in buffer)
            {
                sb.Append(b.ToString(af.S.A.bme(-516169588)));
            }
            return sb.ToString();
        }

        private static string EscapeRfc3986(string value)
        {
            // Escapes with Uri.EscapeDataString, then applies three fixed replacements in order to
            // the escaped text. The signer uses it for Username and for the access key with scope.
            return Uri.EscapeDataString(value)
                .Replace(af.S.A.bme(-516185770), af.S.A.bme(-516185778))
                .Replace(af.S.A.bme(-516172482), af.S.A.bme(-516185736))
                .Replace(af.S.A.bme(-516185742), af.S.A.bme(-516185748));
        }

        /// <summary>
        /// The REST connection's XML configuration is a resource template with three placeholders
        /// replaced by TenantID, ClientID and Password. ApplyAzureCredentials sets
        /// UserConfiguration on it before connecting.
        /// </summary>
        private WelreRio.Rest.Connection CreateAzureAuthConnection()
        {
            var connection = new WelreRio.Rest.Connection(true)
            {
                ServerHost = af.S.A.bme(-516185756)
            };
            connection.InitConfigurationFromXml(Res.Connections.PostgreSQLAzure
                .Replace(af.S.A.bme(-516185804), TenantID)
                .Replace(af.S.A.bme(-516185818), ClientID)
                .Replace(af.S.A.bme(-516185656), Password));
            return connection;
        }

        /// <summary>
        /// Unlike the Azure version, the template is used unchanged; ClientID and KeyFile reach it
        /// through UserConfiguration in ApplyGoogleCredentials.
        /// </summary>
        private WelreRio.Rest.Connection CreateGcpAuthConnection()
        {
            var connection = new WelreRio.Rest.Connection(true)
            {
                ServerHost = af.S.A.bme(-516185602)
            };
            connection.InitConfigurationFromXml(Res.Connections.PostgreSQLGoogle);
            return connection;
        }

        /// <summary>
        /// Runs in the isolated domain and owns that domain's Npgsql data source, one connection
        /// and at most one binary importer. The importer's methods are reached only by reflection:
        /// they are found when an import begins and cleared when it ends.
        /// </summary>
        public sealed class PgReplicationWorker : MarshalByRefObject
        {
            private Npgsql.NpgsqlDataSource m_dataSource;
            private Npgsql.NpgsqlConnection m_connection;
            private IDisposable m_importer;
            /// <summary>
            /// Handles for the importer's row, value, null and completion calls. They are valid
            /// only while m_importer is set and are cleared together with it.
            /// </summary>
            private MethodInfo m_startRowMethod;
            private MethodInfo m_writeValueMethod;
            private MethodInfo m_writeNullMethod;
            private MethodInfo m_completeMethod;

            /// <summary>
            /// Runs once in each domain where the type is first used, including the isolated one,
            /// and adds an AssemblyResolve handler. The handler looks for the requested assembly's
            /// simple name plus a fixed extension in a subfolder of the install folder. It loads
            /// the file with LoadFrom when it exists and returns null otherwise, so normal
            /// resolution failure follows.
            /// </summary>
            static PgReplicationWorker()
            {
                var installFolder = Utils.GetInstallFolder();
                var baseFolder = Path.Combine(installFolder, af.S.A.bme(-516183378));
                AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
                {
                    var assemblyFileName = new AssemblyName(args.Name).Name + af.S.A.bme(-516183371);
                    var filePath = Path.Combine(baseFolder, assemblyFileName);
                    return File.Exists(filePath) ? Assembly.LoadFrom(filePath) : null;
                };
            }

            /// <summary>
            /// When a data source is supplied, returns a new unopened connection from it and
            /// changes no worker state. Otherwise it builds a data source from the caller's
            /// settings, as EnsureDataSourceInitialized does, and keeps it along with an unopened
            /// connection as m_connection; Connect opens the returned connection.
            /// </summary>
            public Npgsql.NpgsqlConnection Run(Connection connection, Npgsql.NpgsqlDataSource dataSource)
            {
                if (dataSource != null)
                {
                    return dataSource.CreateConnection();
                }

                var csb = new Npgsql.NpgsqlConnectionStringBuilder
                {
                    Host = connection.Host,
                    Port = connection.Port,
                    Database = connection.Database,
                    Username = connection.Username,
                    Timeout = connection.TimeoutSeconds,
                    Pooling = connection.Pooling,
                    MinPoolSize = connection.MinPoolSize,
                    MaxPoolSize = connection.MaxPoolSize,
                    CommandTimeout = connection.CommandTimeoutSeconds,
                    PersistSecurityInfo = true
                };

                if (!string.IsNullOrEmpty(connection.SslMode))
                {
                    csb.SslMode = (Npgsql.SslMode)Enum.Parse(typeof(Npgsql.SslMode), connection.SslMode, true);
                }

                if (connection.KeepAliveSeconds > 0)
                {
                    csb.KeepAlive = connection.KeepAliveSeconds;
                }

                var builder = new Npgsql.NpgsqlDataSourceBuilder(csb.ConnectionString);

                switch (connection.AuthMode)
                {
                    case PostgresConnectionManager.PostgresAuthMode.Password:
                        csb.Password = connection.Password;
                        builder = new Npgsql.NpgsqlDataSourceBuilder(csb.ConnectionString);
                        break;
                    case PostgresConnectionManager.PostgresAuthMode.GoogleCloudIam:
                        connection.ApplyGoogleCredentials(csb);
                        builder = new Npgsql.NpgsqlDataSourceBuilder(csb.ConnectionString);
                        break;
                    case PostgresConnectionManager.PostgresAuthMode.AmazonWebServicesIam:
                        connection.ApplyAmazonCredentials(csb);
                        builder = new Npgsql.NpgsqlDataSourceBuilder(csb.ConnectionString);
                        break;
                    case PostgresConnectionManager.PostgresAuthMode.AzureEntra:
                        connection.ApplyAzureCredentials(csb);
                        builder = new Npgsql.NpgsqlDataSourceBuilder(csb.ConnectionString);
                        break;
                    default:
                        throw new Exception(af.S.A.bme(-516183203));
                }

                // The previous worker data source is disposed before it is replaced, so repeated
                // Run calls do not keep old pools alive.
                if (m_dataSource != null)
                {
                    m_dataSource.Dispose();
                }
                m_dataSource = builder.Build();
                m_connection = m_dataSource.CreateConnection();

                return m_connection;
            }

            /// <summary>
            /// Reuses m_connection while it is open. Otherwise it closes any importer and the old
            /// connection and data source, rebuilds both from the caller's current settings
            /// (fetching a fresh token in token modes) and opens the new connection. A closed or
            /// broken connection is thus replaced on the next call.
            /// </summary>
            public void OpenConnection(Connection connection)
            {
                if (m_connection != null && m_connection.State == ConnectionState.Open)
                {
                    return;
                }

                CloseImporter();
                CloseConnection();

                var csb = new Npgsql.NpgsqlConnectionStringBuilder
                {
                    Host = connection.Host,
                    Port = connection.Port,
                    Database = connection.Database,
                    Username = connection.Username,
                    Timeout = connection.TimeoutSeconds,
                    Pooling = connection.Pooling,
                    MinPoolSize = connection.MinPoolSize,
                    MaxPoolSize = connection.MaxPoolSize,
                    CommandTimeout = connection.CommandTimeoutSeconds,
                    PersistSecurityInfo = true
                };

                if (!string.IsNullOrEmpty(connection.SslMode))
                {
                    csb.SslMode = (Npgsql.SslMode)Enum.Parse(typeof(Npgsql.SslMode), connection.SslMode, true);
                }

                if (connection.KeepAliveSeconds > 0)
                {
                    csb.KeepAlive = connection.KeepAliveSeconds;
                }

                var builder = new Npgsql.NpgsqlDataSourceBuilder(csb.ConnectionString);

                switch (connection.AuthMode)
                {
                    case PostgresConnectionManager.PostgresAuthMode.Password:
                        csb.Password = connection.Password;
                        builder = new Npgsql.NpgsqlDataSourceBuilder(csb.ConnectionString);
                        break;
                    case PostgresConnectionManager.PostgresAuthMode.GoogleCloudIam:
                        connection.ApplyGoogleCredentials(csb);
                        builder = new Npgsql.NpgsqlDataSourceBuilder(csb.ConnectionString);
                        break;
                    case PostgresConnectionManager.PostgresAuthMode.AmazonWebServicesIam:
                        connection.ApplyAmazonCredentials(csb);
                        builder = new Npgsql.NpgsqlDataSourceBuilder(csb.ConnectionString);
                        break;
                    case PostgresConnectionManager.PostgresAuthMode.AzureEntra:
                        connection.ApplyAzureCredentials(csb);
                        builder = new Npgsql.NpgsqlDataSourceBuilder(csb.ConnectionString);
                        break;
                    default:
                        throw new Exception(af.S.A.bme(-516183203));
                }

                m_dataSource = builder.Build();
                m_connection = m_dataSource.CreateConnection();
                m_connection.Open();
            }

            /// <summary>
            /// Gets an open connection, discards any earlier importer, then calls a public instance
            /// method on the connection by name with copyCommand; the result must implement
            /// IDisposable or the cast throws. The row, null and completion methods are looked up
            /// as parameterless public methods. The value writer is the first public method of the
            /// expected name with two parameters, the second a string. Any missing method throws an
            /// Exception.
            /// </summary>
            public void BeginBinaryImport(Connection connection, string copyCommand)
            {
                OpenConnection(connection);
                CloseImporter();
                var copierObject = m_connection.GetType().InvokeMember(
                    af.S.A.bme(-516183175),
                    BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance,
                    null,
                    m_connection,
                    new object[] { copyCommand });

                m_importer = (IDisposable)copierObject;
                var copierType = copierObject.GetType();
                m_startRowMethod = copierType.GetMethod(af.S.A.bme(-516183199), Type.EmptyTypes);
                m_writeNullMethod = copierType.GetMethod(af.S.A.bme(-516183266), Type.EmptyTypes);
                m_completeMethod = copierType.GetMethod(af.S.A.bme(-516183282), Type.EmptyTypes);
                m_writeValueMethod = copierType.GetMethods()
                    .FirstOrDefault(x =>
                    {
                        if (x.Name != af.S.A.bme(-516183367))
                        {
                            return false;
                        }
                        var parameters = x.GetParameters();
                        return parameters.Length == 2 && parameters[1].ParameterType == typeof(string);
                    });

                if (m_startRowMethod == null || m_writeValueMethod == null || m_writeNullMethod == null || m_completeMethod == null)
                {
                    throw new Exception(af.S.A.bme(-516183233));
                }
            }

            /// <summary>
            /// Must be called once before the field values of each row.
            /// </summary>
            public void StartRow()
            {
                EnsureImporter();
                m_startRowMethod.Invoke(m_importer, null);
            }

            /// <summary>
            /// Null and DBNull go to the null writer. Any other value closes the generic writer
            /// over its runtime type, so a boxed int instantiates it with Int32 rather than object.
            /// nameValue is passed as the string second argument.
            /// </summary>
            public void WriteValue(object value, string nameValue)
            {
                EnsureImporter();
                if (value == null || value == System.DBNull.Value)
                {
                    m_writeNullMethod.Invoke(m_importer, null);
                    return;
                }

                var valueType = value.GetType();
                m_writeValueMethod
                    .MakeGenericMethod(valueType)
                    .Invoke(m_importer, new object[] { value, nameValue });
            }

            public void WriteNull()
            {
                EnsureImporter();
                m_writeNullMethod.Invoke(m_importer, null);
            }

            /// <summary>
            /// Invokes completion, then disposes the importer. If completion throws, CloseImporter
            /// is not reached, and the importer stays until CloseImporter or CloseConnection runs.
            /// </summary>
            public void CompleteImport()
            {
                EnsureImporter();
                m_completeMethod.Invoke(m_importer, null);
                CloseImporter();
            }

            /// <summary>
            /// Does nothing when there is no importer. The finally block clears the importer and
            /// the cached methods even when Dispose throws, so a later BeginBinaryImport starts
            /// with empty fields.
            /// </summary>
            public void CloseImporter()
            {
                if (m_importer == null)
                {
                    return;
                }

                try
                {
                    m_importer.Dispose();
                }
                finally
                {
                    m_importer = null;
                    m_startRowMethod = null;
                    m_writeValueMethod = null;
                    m_writeNullMethod = null;
                    m_completeMethod = null;
                }
            }

            /// <summary>
            /// Opens or reuses the worker connection and sends null parameter values as DBNull. No
            /// timeout is set on the command, so it uses the connection's configured command
            /// timeout.
            /// </summary>
            public int ExecuteNonQuery(Connection connection, string commandText, Dictionary<string, object> parameters)
            {
                OpenConnection(connection);
                using (var command = m_connection.CreateCommand())
                {
                    command.CommandText = commandText;
                    if (parameters != null)
                    {
                        foreach (var param in parameters)
                        {
                            var p = command.CreateParameter();
                            p.ParameterName = param.Key;
                            p.Value = param.Value ?? System.DBNull.Value;
                            command.Parameters.Add(p);
                        }
                    }
                    return command.ExecuteNonQuery();
                }
            }

            /// <summary>
            /// A positive timeoutSeconds wins; otherwise the caller's CommandTimeoutSeconds is
            /// used. DataTable is serializable, so the caller in the other domain receives a copy
            /// of the loaded rows.
            /// </summary>
            public DataTable ExecuteQuery(Connection connection, string commandText, Dictionary<string, object> parameters, int timeoutSeconds)
            {
                OpenConnection(connection);
                using (var command = m_connection.CreateCommand())
                {
                    command.CommandText = commandText;
                    command.CommandTimeout = timeoutSeconds > 0 ? timeoutSeconds : connection.CommandTimeoutSeconds;
                    if (parameters != null)
                    {
                        foreach (var param in parameters)
                        {
                            var p = command.CreateParameter();
                            p.ParameterName = param.Key;
                            p.Value = param.Value ?? System.DBNull.Value;
                            command.Parameters.Add(p);
                        }
                    }
                    using (var reader = command.ExecuteReader())
                    {
                        var table = new DataTable();
                        table.Load(reader);
                        return table;
                    }
                }
            }

            /// <summary>
            /// Closes the importer, then the connection, then the data source, nulling each field
            /// in a finally block. OpenConnection calls it before rebuilding, and
            /// Connection.Dispose calls it before unloading the domain.
            /// </summary>
            public void CloseConnection()
            {
                CloseImporter();

                if (m_connection != null)
                {
                    try
                    {
                        m_connection.Dispose();
                    }
                    finally
                    {
                        m_connection = null;
                    }
                }

                if (m_dataSource != null)
                {
                    try
                    {
                        m_dataSource.Dispose();
                    }
                    finally
                    {
                        m_dataSource = null;
                    }
                }
            }

            /// <summary>
            /// Guards the row calls so they fail with InvalidOperationException when no
            /// BeginBinaryImport is active.
            /// </summary>
            private void EnsureImporter()
            {
                if (m_importer == null)
                {
                    throw new InvalidOperationException(af.S.A.bme(-516183044));
                }
            }

            /// <summary>
            /// Returning null gives the remoting lease no expiry, so the proxy held by Connection
            /// stays usable until the domain is unloaded.
            /// </summary>
            public override object InitializeLifetimeService()
            {
                return null;
            }
        }

        /// <summary>
        /// Default values for properties. The port, timeout and pool-size constants feed the
        /// property initialisers and the reset in the ConnectionString setter.
        /// </summary>
        public static class Consts
        {
            public const int DefaultPort = 5432;
            public const int DefaultTimeoutSeconds = 15;
            public const int DefaultCommandTimeoutSeconds = 30;
            public const bool DefaultRetainSameConnection = false;
            public const bool DefaultPooling = true;
            public const int DefaultMinPoolSize = 0;
            public const int DefaultMaxPoolSize = 100;
            public const string DefaultSSLMode = "Prefer";
            public const string GcpSqlLoginScope = "https://www.googleapis.com/auth/sqlservice.login";
            public const string AzurePostgreSqlScope = "https://ossrdbms-aad.database.windows.net/.default";
            public const string ConnectivityProbeSql = "SELECT 1";
        }
    }
}
