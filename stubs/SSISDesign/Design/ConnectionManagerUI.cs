// Stand-in for the SSIS designer: the base of connection manager editors and the designer's dialog helpers.
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace Microsoft.DataTransformationServices.Design
{
    /// <summary>Base of a connection manager's editor: holds the manager and the designer's services.</summary>
    public abstract partial class ConnectionManagerUI : IDtsConnectionManagerUI
    {
        ErrorCollectionService errors;

        protected ConnectionManager ConnectionManager { get; private set; }
        protected IServiceProvider ServiceProvider { get; private set; }

        /// <summary>Errors the connection manager raised while the editor set it up.</summary>
        protected IErrorCollectionService ErrorCollectionService => errors ?? (errors = new ErrorCollectionService());

        // The editors read the same service under these names too.
        IErrorCollectionService ConnectionManagerErrors => ErrorCollectionService;
        IErrorCollectionService ConnectionManagerUIErrorService => ErrorCollectionService;
        IErrorCollectionService DesignTimePackageErrorService => ErrorCollectionService;
        IErrorCollectionService ErrorListService => ErrorCollectionService;
        IErrorCollectionService ErrorService => ErrorCollectionService;

        public virtual void Initialize(ConnectionManager connectionManager, IServiceProvider serviceProvider)
        {
            ConnectionManager = connectionManager;
            ServiceProvider = serviceProvider;
        }

        public abstract bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg);
        public abstract bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg);

        public virtual void Delete(IWin32Window parentWindow)
        {
        }
    }

    /// <summary>The designer's helpers that set a connection manager from its editor.</summary>
    public static partial class ConnectionManagerUtils
    {
        /// <summary>Gives a new connection manager the first free name built from the default one.</summary>
        public static void SetConnectionName(Connections connections, ConnectionManager connection, string name)
        {
            if (connection == null || string.IsNullOrEmpty(name))
                return;
            string candidate = name;
            for (int i = 1; connections != null && NameTaken(connections, connection, candidate); i++)
                candidate = name + " " + i;
            connection.Name = candidate;
        }

        public static string GetConnectionName(Connections connections, string name)
        {
            string candidate = name;
            for (int i = 1; connections != null && NameTaken(connections, null, candidate); i++)
                candidate = name + " " + i;
            return candidate;
        }

        static bool NameTaken(Connections connections, ConnectionManager self, string name)
        {
            foreach (ConnectionManager cm in connections)
                if (cm != self && string.Equals(cm.Name, name, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        /// <summary>Sets a new connection manager's connection string, collecting the errors it raises.</summary>
        internal static void PopulateConnectionManager(ConnectionManager connectionManager, string connectionString, IErrorCollectionService errors)
            => SaveConnectionManagerProperties(connectionManager, connectionString, errors);

        /// <summary>Writes the connection string the editor built into the connection manager.</summary>
        internal static void SaveConnectionManagerProperties(ConnectionManager connectionManager, string connectionString, IErrorCollectionService errors)
        {
            errors?.ClearErrors();
            try
            {
                connectionManager.ConnectionString = connectionString;
            }
            catch (Exception e)
            {
                (errors as ErrorCollectionService)?.AddError(e.Message);
            }
        }

        /// <summary>Sets the connection manager from the connection string its editor built.</summary>
        internal static void ParseConnectionString(ConnectionManager connectionManager, string connectionString, IErrorCollectionService errors)
            => SaveConnectionManagerProperties(connectionManager, connectionString, errors);

        // The editors reach this one helper under these names too.
        internal static void AcquireConnection(ConnectionManager cm, string connectionString, IErrorCollectionService errors) => SaveConnectionManagerProperties(cm, connectionString, errors);
        internal static void ClearAndSetExpression(ConnectionManager cm, string connectionString, IErrorCollectionService errors) => SaveConnectionManagerProperties(cm, connectionString, errors);
        internal static void FillXmlProperty(ConnectionManager cm, string connectionString, IErrorCollectionService errors) => SaveConnectionManagerProperties(cm, connectionString, errors);
        internal static void RefreshServerInfo(ConnectionManager cm, string connectionString, IErrorCollectionService errors) => SaveConnectionManagerProperties(cm, connectionString, errors);
        internal static void Save(ConnectionManager cm, string connectionString, IErrorCollectionService errors) => SaveConnectionManagerProperties(cm, connectionString, errors);
        internal static void SaveConnectionToConnectionManager(ConnectionManager cm, string connectionString, IErrorCollectionService errors) => SaveConnectionManagerProperties(cm, connectionString, errors);
        internal static void SetConnectionProperties(ConnectionManager cm, string connectionString, IErrorCollectionService errors) => SaveConnectionManagerProperties(cm, connectionString, errors);
        internal static void SetConnectionString(ConnectionManager cm, string connectionString, IErrorCollectionService errors) => SaveConnectionManagerProperties(cm, connectionString, errors);
        internal static void SetConnectionStringHelper(ConnectionManager cm, string connectionString, IErrorCollectionService errors) => SaveConnectionManagerProperties(cm, connectionString, errors);
        internal static void SetProperty(ConnectionManager cm, string connectionString, IErrorCollectionService errors) => SaveConnectionManagerProperties(cm, connectionString, errors);
        internal static void SetStringPropertyWithExpressionIfNeeded(ConnectionManager cm, string connectionString, IErrorCollectionService errors) => SaveConnectionManagerProperties(cm, connectionString, errors);
        internal static void StoreConnectionStringInConnectionManager(ConnectionManager cm, string connectionString, IErrorCollectionService errors) => SaveConnectionManagerProperties(cm, connectionString, errors);
        internal static void UpdateConnectionString(ConnectionManager cm, string connectionString, IErrorCollectionService errors) => SaveConnectionManagerProperties(cm, connectionString, errors);
        internal static void ValidateAndStoreConnectionString(ConnectionManager cm, string connectionString, IErrorCollectionService errors) => SaveConnectionManagerProperties(cm, connectionString, errors);

        public static void SetConnectionManagerProperties(ConnectionManager connectionManager, string connectionString, IErrorCollectionService errors)
            => SaveConnectionManagerProperties(connectionManager, connectionString, errors);
    }

    /// <summary>The designer's way of showing its dialogs.</summary>
    public static class DesignUtils
    {
        public static DialogResult ShowDialog(Form form, IWin32Window parent, IServiceProvider serviceProvider)
        {
            return parent == null ? form.ShowDialog() : form.ShowDialog(parent);
        }
    }
}
