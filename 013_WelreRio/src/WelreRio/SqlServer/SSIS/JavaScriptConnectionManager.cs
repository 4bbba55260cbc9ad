/*
 * Wraps one SSIS connection manager for script. The acquire function obtains the runtime
 * connection and returns a script wrapper chosen first by the manager's CreationName and then by
 * the acquired object's runtime type. The release function hands the stored connection back to the
 * manager. The last acquired object is kept in _acquiredConnection, which release needs, so
 * acquire must come before release, and each release clears the field. For ADO.NET managers the
 * acquired connection is released at once, and a separate SsisConnection is built from the
 * connections collection by manager id. Objects that match no case reach script unwrapped.
 */
using System;
using System.Diagnostics;
using System.Data.Odbc;
using System.Data.OleDb;

using Jurassic;
using Jurassic.Library;

using Microsoft.SqlServer.Dts.Runtime;
using System.Net.Mail;
using WelreRio.Rest;

namespace WelreRio.SqlServer.SSIS
{
    [DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptConnectionManager : ObjectInstance
    {
        private ConnectionManager connectionManager = null;
        private Connections Connections = null;
        private object _acquiredConnection = null;

        public JavaScriptConnectionManager(ScriptEngine engine, ConnectionManager connectionManager, Connections connections)
            : base(engine)
        {
            this.connectionManager = connectionManager;
            this.Connections = connections;

            // Registers acquire, release and the properties so that script can see them.
            this.PopulateFunctions();
        }

        [JSFunction(Name = "acquire")]
        public object Acquire()
        {
            // The connection is acquired first for every manager type, so even the name-based
            // cases below start from this stored object.
            _acquiredConnection = connectionManager.AcquireConnection(null);

            // ADO.NET
            if (connectionManager.CreationName == "ADO.NET" || connectionManager.CreationName.StartsWith("CZADONET"))
            {
                // Release the connection and then recreate it.
                this.Release();

                // create db connection
                SsisConnection connection = new SsisConnection();
                // The Release call above has already left _acquiredConnection null. A later
                // release call from script after this acquire therefore throws the acquire-first
                // error.
                connection.Create(Connections, this.connectionManager.ID);
                return new JavaScriptSsisConnection(this.Engine, connection, this.connectionManager);
            }
            // Checked only after the ADO.NET case has returned, so this plain if works like the
            // else-if chain below. FTP and HTTP wrap the acquired object in the runtime client
            // classes.
            if (connectionManager.CreationName == "FTP")
            {
                Microsoft.SqlServer.Dts.Runtime.FtpClientConnection runtimeConnection =
                    new Microsoft.SqlServer.Dts.Runtime.FtpClientConnection(_acquiredConnection);
                JavaScriptFTPConnection connection = new JavaScriptFTPConnection(this.Engine, runtimeConnection);
                // A constructor object is created for the new wrapper, but only the wrapper itself
                // is returned to script.
                new JavaScriptFTPConnectionConstructor(this.Engine, connection);
                return connection;
            }
            else if (connectionManager.CreationName == "HTTP")
            {
                Microsoft.SqlServer.Dts.Runtime.HttpClientConnection runtimeConnection =
                    new Microsoft.SqlServer.Dts.Runtime.HttpClientConnection(_acquiredConnection);
                JavaScriptHTTPConnection connection = new JavaScriptHTTPConnection(this.Engine, runtimeConnection);
                new JavaScriptHTTPConnectionConstructor(this.Engine, connection);
                return connection;
            }
            else if (connectionManager.CreationName == "SMTP")
            {
                // SMTP is not built from the acquired object: a new SmtpClient is configured from
                // two values parsed out of the connection string.
                string connectionString = connectionManager.ConnectionString;

                System.Net.Mail.SmtpClient smtpClient = new System.Net.Mail.SmtpClient(getSmtpConnectionProperty(connectionString, "SMTPServer"));
                // A missing UseWindowsSecureSocketsLayer entry yields null, which
                // Convert.ToBoolean turns into false. A value other than True or False throws
                // FormatException.
                smtpClient.EnableSsl = Convert.ToBoolean(getSmtpConnectionProperty(connectionString, "UseWindowsSecureSocketsLayer"));


                JavaScriptSMTPConnection connection = new JavaScriptSMTPConnection(this.Engine, smtpClient);
                new JavaScriptSMTPConnectionConstructor(this.Engine, connection);
                return connection;
            }
            else if (_acquiredConnection is WelreRio.Rest.Connection)
            {
                // From here on the wrapper is chosen by the acquired object's runtime type, tested
                // in this order, and the first match wins.
                return new WelreRio.Rest.Connection.JsConnection(this.Engine, (WelreRio.Rest.Connection)_acquiredConnection);
            }
            else if (_acquiredConnection is FtpsClientConnection2)
            {
                JavaScriptFTPSConnection connection = new JavaScriptFTPSConnection(this.Engine, (FtpsClientConnection2)_acquiredConnection);
                new JavaScriptFTPSConnectionConstructor(this.Engine, connection);
                return connection;
            }
            else if (_acquiredConnection is SshClientConnection2)
            {
                JavaScriptSSHConnection connection = new JavaScriptSSHConnection(this.Engine, (SshClientConnection2)_acquiredConnection);
                new JavaScriptSSHConnectionConstructor(this.Engine, connection);
                return connection;
            }
            else if (_acquiredConnection is ExchangeConnection)
            {
                JavaScriptExchangeConnection connection = new JavaScriptExchangeConnection(this.Engine, (ExchangeConnection)_acquiredConnection);
                new JavaScriptExchangeConnectionConstructor(this.Engine, connection);
                return connection;
            }
            else if (_acquiredConnection is ImapConnection)
            {
                JavaScriptIMAPConnection connection = new JavaScriptIMAPConnection(this.Engine, (ImapConnection)_acquiredConnection);
                new JavaScriptIMAPConnectionConstructor(this.Engine, connection);
                return connection;
            }
            else if (_acquiredConnection is SforceConnection)
            {
                JavaScriptSforceConnection connection = new JavaScriptSforceConnection(this.Engine, (SforceConnection)_acquiredConnection);
                new JavaScriptSforceConnectionConstructor(this.Engine, connection);
                return connection;
            }
            else if (_acquiredConnection is WelreRio.Dynamics.Crm.ConnectionLegacy)
            {
                JavaScriptDynamicsCRMConnection connection = new JavaScriptDynamicsCRMConnection(this.Engine, (WelreRio.Dynamics.Crm.ConnectionLegacy)_acquiredConnection);
                new JavaScriptDynamicsCRMConnectionConstructor(this.Engine, connection);
                return connection;
            }
            else if (_acquiredConnection is PackageConnection)
            {
                JavaScriptPackageConnection connection = new JavaScriptPackageConnection(this.Engine, (PackageConnection)_acquiredConnection);
                new JavaScriptPackageConnectionConstructor(this.Engine, connection);
                return connection;
            }
            else if (_acquiredConnection is OftpConnection)
            {
                JavaScriptOFTPConnection connection = new JavaScriptOFTPConnection(this.Engine, (OftpConnection)_acquiredConnection);
                new JavaScriptOFTPConnectionConstructor(this.Engine, connection);
                return connection;
            }
            // Any other connection object is handed to script as it is.
            return _acquiredConnection;
        }

        [JSFunction(Name = "release")]
        public void Release()
        {
            // Throws both when acquire was never called and on a second release, since a
            // successful release nulls the field.
            if (_acquiredConnection == null)
            {
                throw new JavaScriptException(ErrorType.Error, Res.JavaScript.AcquireShouldBeCalledFirst);
            }

            connectionManager.ReleaseConnection(_acquiredConnection);
            _acquiredConnection = null;
        }

        [JSProperty(Name = "connectionString", IsConfigurable = false)]
        public string ConnectionString
        {
            get
            {
                // Read live from the manager on each access.
                return connectionManager.ConnectionString;
            }
        }

        [JSProperty(Name = "properties", IsConfigurable = false)]
        public JavaScriptDtsProperties DtsProperties
        {
            get
            {
                // A new properties wrapper is built on every read.
                return new JavaScriptDtsProperties(this.Engine, connectionManager);
            }
        }

        [JSProperty(Name = "wrapped", IsConfigurable = false)]
        public object Wrapped
        {
            get
            {
                // Gives script the underlying ConnectionManager itself as a wrapped CLR object,
                // for members not exposed above.
                return TypeUtilities.WrapClrValues(this.Engine, connectionManager, false);
            }
        }

        private string getSmtpConnectionProperty(string connectionString, string propertyName)
        {
            string result = null;

            var key = propertyName + "=";

            var startIndex = connectionString.IndexOf(key);

            if (startIndex != -1)
            {
                startIndex += key.Length;
                var endIndex = connectionString.IndexOf(";", startIndex);
                if (endIndex == -1)
                    endIndex = connectionString.Length;
                result = connectionString.Substring(startIndex, endIndex - startIndex);
            }

            return result;
        }
    }
}
