/*
 * Classifies a database connection by its client library (ODBC, OLE DB or another ADO.NET
 * provider) and then by the database product behind it, recording the result as boolean flags. The
 * constructor does all the work. It tests the connection type in a fixed order and sets exactly
 * one of IsOdbc, IsOleDb or IsAdoNet. It then fills the matching DatabaseKind with product flags
 * and leaves the other two all false, while a null connection sets nothing. The derived properties
 * OR those flags together, answering whether any known product was found or whether it falls in
 * the narrower result-component set.
 */
using System.Data.Common;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Data.OleDb;
using System;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Determines which database client is used for database connection.
    /// </summary>
    public class DatabaseDetermine
    {
        #region private data members
        /// <summary>
        /// There is one DatabaseKind per client library. The constructor always creates all three,
        /// so callers can read any of them without a null check, but only the one matching the
        /// connection gets flags set.
        /// </summary>
        private DatabaseKind _oleDb;
        private DatabaseKind _odbc;
        private DatabaseKind _adoNet;
        /// <summary>
        /// The else-if chain in the constructor makes these client flags mutually exclusive, and
        /// all three stay false for a null connection.
        /// </summary>
        private bool _isOleDb;
        private bool _isOdbc;
        private bool _isAdoNet;
        #endregion private data members
        #region CTOR
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="connection">Database connection used by destination component.</param>
	    public DatabaseDetermine(DbConnection connection)
	    {
            _oleDb = new DatabaseKind();
            _odbc = new DatabaseKind();
            _adoNet = new DatabaseKind();
            OdbcConnection ocon;
            OleDbConnection ocon2;
            string odbcDriver;
            // Order matters here: ODBC is tested first, then OLE DB, and any other non-null
            // DbConnection falls through to the ADO.NET branch, so a SqlConnection, for example,
            // ends up there.
            if ((ocon = connection as OdbcConnection) != null) {
                // ODBC driver test.
                IsOdbc = true;
                // The driver name is lower-cased before each prefix test, so every ODBC resource
                // prefix is compared against lower-case text.
                odbcDriver = ocon.Driver.ToLower();
                Odbc.IsSqlServer = odbcDriver.StartsWith(Res.DatabaseDetermine.SqlServerOdbcDriver);
                Odbc.IsOracle = odbcDriver.StartsWith(Res.DatabaseDetermine.OracleOdbcDriver);
                Odbc.IsTeradata = odbcDriver.StartsWith(Res.DatabaseDetermine.TeradataOdbcDriver);
                Odbc.IsPostgre = odbcDriver.StartsWith(Res.DatabaseDetermine.PostresqlOdbcDriver);
                Odbc.IsDB2 = odbcDriver.StartsWith(Res.DatabaseDetermine.Db2OdbcDriver);
                Odbc.IsIBMiDB2 = odbcDriver.StartsWith(Res.DatabaseDetermine.IBMiDB2OdbcDriver);
                Odbc.IsInformix = odbcDriver.StartsWith(Res.DatabaseDetermine.InformixOdbcDriver);
                // MySQL and MariaDB drivers both set IsMySql; there is no separate MariaDB flag.
                Odbc.IsMySql = odbcDriver.StartsWith(Res.DatabaseDetermine.MySqlOdbcDriver) || odbcDriver.StartsWith(Res.DatabaseDetermine.MariaDbOdbcDriver);
                Odbc.IsSybase = odbcDriver.StartsWith(Res.DatabaseDetermine.SybaseOdbcDriver);
            } else if ((ocon2 = connection as OleDbConnection) != null) {
                // Ole Db provider test.
                IsOleDb = true;
                // Unlike the lower-cased ODBC driver names, OLE DB provider names are upper-cased
                // before the SQL Server check and the prefix tests.
                string provider = ocon2.Provider.ToUpper();
                OleDb.IsSqlServer = OleDbCommands.IsSQLServerOleDbProvider(provider);
                OleDb.IsOracle = provider.StartsWith(Res.DatabaseDetermine.OracleOleDbProvider);
                // A provider matching the DB2 prefix is split further by passing the connection to
                // the DB2 checks: Windows sets IsMSDB2, IBM i sets IsIBMiDB2, and if neither check
                // succeeds no flag is set in this block.
                if (provider.StartsWith(Res.DatabaseDetermine.Db2OleDbProvider)) {
                    if (DB2DatabaseCommands.IsWinDatabase(ocon2)) {
                        OleDb.IsMSDB2 = true;
                    } else if (DB2DatabaseCommands.IsIBMiDatabase(ocon2)) {
                        OleDb.IsIBMiDB2 = true;
                    }
                }
                // IsDB2 is assigned from its own prefix, independently of the DB2 block above, so
                // it is not tied to IsMSDB2 or IsIBMiDB2.
                OleDb.IsDB2 = provider.StartsWith(Res.DatabaseDetermine.AS400OleDbProvider);
                OleDb.IsSybase = provider.StartsWith(Res.DatabaseDetermine.SybaseOleDbProvider);
            } else if (connection != null) {
                // ADO.NET native provider test.
                IsAdoNet = true;
                // ADO.NET providers are matched by exact, case-sensitive equality with the
                // connection class's short type name rather than by prefix. SQL Server is the
                // exception: its check is delegated to SqlServerCommands.
                string provider = connection.GetType().Name;
                AdoNet.IsSqlServer = SqlServerCommands.IsSqlServerConnection(connection);
                AdoNet.IsOracle = provider == Res.DatabaseDetermine.OracleNetProvider;
                AdoNet.IsTeradata = provider == Res.DatabaseDetermine.TeradataNetProvider;
                AdoNet.IsPostgre = provider == Res.DatabaseDetermine.PostresqlNetProvider;
                AdoNet.IsDB2 = provider == Res.DatabaseDetermine.Db2NetProvider;
                AdoNet.IsInformix = provider == Res.DatabaseDetermine.InformixNetProvider;
                AdoNet.IsMySql = provider == Res.DatabaseDetermine.MySqlNetProvider;
                AdoNet.IsSybase = provider == Res.DatabaseDetermine.SybaseNetProvider;
            }
	    }
        #endregion CTOR
        #region properties
        /// <summary>
        /// OleDb database client determination.
        /// </summary>
        public DatabaseKind OleDb { get { return _oleDb; } private set { _oleDb = value; } }
        /// <summary>
        /// Odbc database client determination.
        /// </summary>
        public DatabaseKind Odbc { get { return _odbc; } private set { _odbc = value; } }
        /// <summary>
        /// AdoNet database client determination.
        /// </summary>
        public DatabaseKind AdoNet { get { return _adoNet; } private set { _adoNet = value; } }
        /// <summary>
        /// Returns OleDB flag.
        /// </summary>
        public bool IsOleDb { get { return _isOleDb; } private set { _isOleDb = value; } }
        /// <summary>
        /// Returns Odbc flag.
        /// </summary>
        public bool IsOdbc { get { return _isOdbc; } private set { _isOdbc = value; } }
        /// <summary>
        /// Returns AdoNet flag.
        /// </summary>
        public bool IsAdoNet { get { return _isAdoNet; } private set { _isAdoNet = value; } }
        /// <summary>
        /// Returns database determination for current database.
        /// </summary>
        public bool IsDatabaseRecognized
        {
            get
            {
                // True when any product flag of any client is set. An unrecognized driver or a
                // null connection yields false.
                return Odbc.IsSqlServer || Odbc.IsOracle || Odbc.IsTeradata || Odbc.IsPostgre || Odbc.IsDB2 || Odbc.IsIBMiDB2 || Odbc.IsInformix || Odbc.IsMySql || Odbc.IsSybase ||
                    OleDb.IsSqlServer || OleDb.IsOracle || OleDb.IsMSDB2 || OleDb.IsIBMiDB2 || OleDb.IsDB2 || OleDb.IsSybase ||
                    AdoNet.IsSqlServer || AdoNet.IsOracle || AdoNet.IsTeradata || AdoNet.IsPostgre || AdoNet.IsDB2 || AdoNet.IsInformix || AdoNet.IsMySql || AdoNet.IsSybase;
            }
        }
        /// <summary>
        /// Returns database determination for current database.
        /// </summary>
        public bool IsResultComponent
        {
            get
            {
                // This is a narrower subset than IsDatabaseRecognized. ODBC PostgreSQL and ODBC
                // DB2 qualify, but ODBC SQL Server, Oracle over ODBC or OLE DB, OLE DB IsDB2 and
                // IBM i DB2 do not.
                return AdoNet.IsSqlServer || OleDb.IsSqlServer || AdoNet.IsOracle || AdoNet.IsPostgre || Odbc.IsPostgre || AdoNet.IsDB2 || OleDb.IsMSDB2 || Odbc.IsDB2;
            }
        }
        #endregion properties
    }
    /// <summary>
    /// Kind of databases.
    /// </summary>
    public class DatabaseKind
    {
        /// <summary>
        /// These are plain flags with public setters, all false by default, so a new DatabaseKind
        /// reports no product and no batch redirect until a caller sets them.
        /// </summary>
        private bool _isSqlServer;
        private bool _isOracle;
        private bool _isTeradata;
        private bool _isPostgre;
        private bool _isDB2;
        private bool _isMSDB2;
        private bool _isIBMiDB2;
        private bool _isInformix;
        private bool _isMySql;
        private bool _isSybase;
        /// <summary>
        /// DatabaseDetermine never assigns this flag; DatabaseRecognize sets it for the client in
        /// use.
        /// </summary>
        private bool _batchRedirect;
        /// <summary>
        /// Default constructor.
        /// </summary>
	    public DatabaseKind()
	    {
	    }
        /// <summary>
        /// SQL Server database client.
        /// </summary>
        public bool IsSqlServer { get { return _isSqlServer; } set { _isSqlServer = value; } }
        /// <summary>
        /// Oracle database client.
        /// </summary>
        public bool IsOracle { get { return _isOracle; } set { _isOracle = value; } }
        /// <summary>
        /// Teradata database client.
        /// </summary>
        public bool IsTeradata { get { return _isTeradata; } set { _isTeradata = value; } }
        /// <summary>
        /// PostgreSQL database client.
        /// </summary>
        public bool IsPostgre { get { return _isPostgre; } set { _isPostgre = value; } }
        /// <summary>
        /// IBM DB2 database client.
        /// </summary>
        public bool IsDB2 { get { return _isDB2; } set { _isDB2 = value; } }
        /// <summary>
        /// Windows IBM DB2 database client.
        /// </summary>
        public bool IsMSDB2 { get { return _isMSDB2; } set { _isMSDB2 = value; } }
        /// <summary>
        /// iSeries IBM DB2 AS400 database client.
        /// </summary>
        public bool IsIBMiDB2 { get { return _isIBMiDB2; } set { _isIBMiDB2 = value; } }
        /// <summary>
        /// Informix IBM DB2 database client.
        /// </summary>
        public bool IsInformix { get { return _isInformix; } set { _isInformix = value; } }
        /// <summary>
        /// MySql database client.
        /// </summary>
        public bool IsMySql { get { return _isMySql; } set { _isMySql = value; } }
        /// <summary>
        /// Sybase database client.
        /// </summary>
        public bool IsSybase { get { return _isSybase; } set { _isSybase = value; } }
        /// <summary>
        /// Indicates if database supports batch redirect.
        /// </summary>
        public bool BatchRedirect { get { return _batchRedirect; } set { _batchRedirect = value; } }
    }
}
