// Stand-in for the SSIS designer: the base of connection manager editors and the designer's dialog helpers.
using System;
using System.ComponentModel;
using System.Reflection;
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
            DeferButtonResults(form, form);
            return parent == null ? form.ShowDialog() : form.ShowDialog(parent);
        }

        static readonly object ClickEvent = typeof(Control).GetField("ClickEvent", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);
        static readonly FieldInfo FormResult = typeof(Form).GetField("dialog_result", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly PropertyInfo ButtonEvents = typeof(Component).GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>As on Windows, a button's DialogResult closes the dialog only after the button's Click handlers, so a
        /// handler that sets the form's DialogResult back to None keeps it open for the user to correct the entry (Mono's
        /// button closes a modal form before its handlers run).</summary>
        static void DeferButtonResults(Control parent, Form form)
        {
            if (ClickEvent == null || FormResult == null)
                return;
            foreach (Control control in parent.Controls)
            {
                if (control is Button button && button.DialogResult != DialogResult.None)
                {
                    DialogResult value = button.DialogResult;
                    button.DialogResult = DialogResult.None;
                    var events = (EventHandlerList)ButtonEvents.GetValue(button);
                    // the form's result is set (without closing it) before the handlers, and closes it after them unless one set it to None
                    EventHandler before = (s, e) => FormResult.SetValue(form, value),
                        after = (s, e) => { if (form.DialogResult != DialogResult.None) form.DialogResult = form.DialogResult; };
                    events[ClickEvent] = Delegate.Combine(before, events[ClickEvent], after);
                }
                DeferButtonResults(control, form);
            }
        }
    }
}
