/*
 * Classifies a data connection by access technology and by database product. The DatabaseDetermine
 * constructor tests the connection's runtime type. For ODBC it matches the lowercased driver name
 * against known driver prefixes, for OLE DB the uppercased provider name, and for any other
 * DbConnection the exact class name. It records hits as flags on one of three DatabaseKind
 * objects, which IsDatabaseRecognized and IsResultComponent then combine; the constructor leaves
 * every BatchRedirect flag false.
 */
using System;
using System.Collections.Concurrent;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    public class DatabaseDetermine
    {
        private DatabaseKind _oleDb;
        private DatabaseKind _odbc;
        private DatabaseKind _adoNet;

        private bool _isOleDb;
        private bool _isOdbc;
        private bool _isAdoNet;

        /// <summary>
        /// For a non-null connection exactly one of IsOdbc, IsOleDb and IsAdoNet becomes true; for
        /// null all flags stay false, so IsDatabaseRecognized is false.
        /// </summary>
        public DatabaseDetermine(DbConnection connection)
        {
            // All three kinds are created up front, so the combining properties can read the flags
            // of families that don't apply without null checks.
            _oleDb = new DatabaseKind();
            _odbc = new DatabaseKind();
            _adoNet = new DatabaseKind();

			// OdbcConnection and OleDbConnection are tested before the general case; both derive
			// from DbConnection and would otherwise land in the ADO.NET branch.
			if (connection is OdbcConnection)
			{
                _isOdbc = true;

                // determine db provider
                OdbcConnection odbcConnection = (OdbcConnection)connection;
				// Lowercasing makes the prefix tests below case-insensitive; e.g. a driver named
				// "PSQLODBC30A.DLL" becomes "psqlodbc30a.dll" and sets IsPostgre.
				string provider = odbcConnection.Driver.ToLower();

                Odbc.IsSqlServer = provider.StartsWith("sqlsrv32.dll");
                Odbc.IsOracle = provider.StartsWith("msdaora.dll");
                Odbc.IsTeradata = provider.StartsWith("odtwodbc");
                Odbc.IsPostgre = provider.StartsWith("psqlodbc");
                Odbc.IsDB2 = provider.StartsWith("db2cli.dll");
                Odbc.IsIBMiDB2 = provider.StartsWith("ibmdadb2.dll");
                Odbc.IsInformix = provider.StartsWith("iclit09b.dll");
                Odbc.IsMySql = provider.StartsWith("myodbc.dll");
                Odbc.IsSybase = provider.StartsWith("syodbc12.dll");
            }
            else if (connection is OleDbConnection)
			{
                _isOleDb = true;

                // determine db provider
                OleDbConnection oleDbConnection = (OleDbConnection) connection;
                // Uppercased for the same reason; SQL Server detection is delegated to
                // OleDbCommands.IsSQLServerOleDbProvider.
                string provider = oleDbConnection.Provider.ToUpper();

                OleDb.IsSqlServer = OleDbCommands.IsSQLServerOleDbProvider(provider);
                OleDb.IsOracle = provider.StartsWith("MSDAORA");

                // This provider is split further by asking DB2DatabaseCommands about the
                // connection, the Windows check first; if neither check passes, neither flag is
                // set. It does not set IsDB2 either, since "IBMDADB2" does not start with "DB2".
                if (provider.StartsWith("IBMDADB2"))
                {
                    if (DB2DatabaseCommands.IsWinDatabase(oleDbConnection))
                        OleDb.IsMSDB2 = true;
                    else if (DB2DatabaseCommands.IsIBMiDatabase(oleDbConnection))
                        OleDb.IsIBMiDB2 = true;
                }

                OleDb.IsDB2 = provider.StartsWith("DB2");
                OleDb.IsSybase = provider.StartsWith("SYBASE");
            }
            else if (connection != null)
			{
                _isAdoNet = true;

                // determine db provider
                string connectionType = connection.GetType().Name;

                AdoNet.IsSqlServer = SqlServerCommands.IsSqlServerConnection(connection);
                AdoNet.IsOracle = connectionType == "OracleConnection";
                AdoNet.IsTeradata = connectionType == "TdConnection";
                AdoNet.IsPostgre = connectionType == "NpgsqlConnection";
                AdoNet.IsDB2 = connectionType == "DB2Connection";
                AdoNet.IsInformix = connectionType == "IfxConnection";
                AdoNet.IsMySql = connectionType == "MySqlConnection";
                AdoNet.IsSybase = connectionType == "AseConnection";
            }
        }

        public DatabaseKind OleDb
        {
            get { return _oleDb; }
            private set { _oleDb = value; }
        }

        public DatabaseKind Odbc
        {
            get { return _odbc; }
            private set { _odbc = value; }
        }

        public DatabaseKind AdoNet
        {
            get { return _adoNet; }
            private set { _adoNet = value; }
        }

        public bool IsOleDb
        {
            get { return _isOleDb; }
        }

        public bool IsOdbc
        {
            get { return _isOdbc; }
        }

        public bool IsAdoNet
        {
            get { return _isAdoNet; }
        }

        /// <summary>
        /// True when any product flag in any family is set; a recognised family such as ODBC with
        /// an unlisted driver still gives false.
        /// </summary>
        public bool IsDatabaseRecognized
        {
            get
            {
                return
                    Odbc.IsSqlServer ||
                    Odbc.IsOracle ||
                    Odbc.IsTeradata ||
                    Odbc.IsPostgre ||
                    Odbc.IsDB2 ||
                    Odbc.IsIBMiDB2 ||
                    Odbc.IsInformix ||
                    Odbc.IsMySql ||
                    Odbc.IsSybase ||
                    OleDb.IsSqlServer ||
                    OleDb.IsOracle ||
                    OleDb.IsMSDB2 ||
                    OleDb.IsIBMiDB2 ||
                    OleDb.IsDB2 ||
                    OleDb.IsSybase ||
                    AdoNet.IsSqlServer ||
                    AdoNet.IsOracle ||
                    AdoNet.IsTeradata ||
                    AdoNet.IsPostgre ||
                    AdoNet.IsDB2 ||
                    AdoNet.IsInformix ||
                    AdoNet.IsMySql ||
                    AdoNet.IsSybase;
            }
        }

        public bool IsResultComponent
        {
            get
            {
                // A narrower set than IsDatabaseRecognized: OLE DB SQL Server is in it but ODBC
                // SQL Server and OLE DB Oracle are not, and OLE DB DB2 counts only through
                // IsMSDB2.
                return
                    AdoNet.IsSqlServer ||
                    OleDb.IsSqlServer ||
                    AdoNet.IsOracle ||
                    AdoNet.IsPostgre ||
                    Odbc.IsPostgre ||
                    AdoNet.IsDB2 ||
                    OleDb.IsMSDB2 ||
                    Odbc.IsDB2;
            }
        }
    }

    /// <summary>
    /// Plain set of flags for one access family. All start false; DatabaseDetermine writes the
    /// product flags and DatabaseRecognize writes BatchRedirect.
    /// </summary>
    public class DatabaseKind
    {
        private bool _isSqlServer;
        private bool _isOracle;
        private bool _isTeradata;
        private bool _isPostgre;
        private bool _isDB2;
        private bool _isMSDB2;
        private bool _isDB2i;
        private bool _isInformix;
        private bool _isMySql;
        private bool _isSybase;

        private bool _supportsBatchRedirect;

        public DatabaseKind()
        {
            
        }

        public bool IsSqlServer
        {
            get { return _isSqlServer; }
            set { _isSqlServer = value; }
        }

        public bool IsOracle
        {
            get { return _isOracle; }
            set { _isOracle = value; }
        }

        public bool IsTeradata
        {
            get { return _isTeradata; }
            set { _isTeradata = value; }
        }

        public bool IsPostgre
        {
            get { return _isPostgre; }
            set { _isPostgre = value; }
        }

        public bool IsDB2
        {
            get { return _isDB2; }
            set { _isDB2 = value; }
        }

        public bool IsMSDB2
        {
            get { return _isMSDB2; }
            set { _isMSDB2 = value; }
        }

        /// <summary>
        /// Backed by the field _isDB2i.
        /// </summary>
        public bool IsIBMiDB2
        {
            get { return _isDB2i; }
            set { _isDB2i = value; }
        }

        public bool IsInformix
        {
            get { return _isInformix; }
            set { _isInformix = value; }
        }

        public bool IsMySql
        {
            get { return _isMySql; }
            set { _isMySql = value; }
        }

        public bool IsSybase
        {
            get { return _isSybase; }
            set { _isSybase = value; }
        }

        /// <summary>
        /// Backed by _supportsBatchRedirect; stays false unless DatabaseRecognize sets it.
        /// </summary>
        public bool BatchRedirect
        {
            get { return _supportsBatchRedirect; }
            set { _supportsBatchRedirect = value; }
        }
    }
}
