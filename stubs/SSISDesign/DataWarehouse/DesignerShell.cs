// Stand-in for the SSIS designer inside Visual Studio: the package designer's windows, toolbox and connection list, plain shells.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace Microsoft.DataWarehouse
{
}

namespace Microsoft.DataWarehouse.Design
{
    /// <summary>The designer's clipboard: tells whether a paste is going on.</summary>
    public interface IClipboardService
    {
        bool IsPasteActive { get; }
    }
}

namespace Microsoft.DataWarehouse.Serialization
{
}

namespace Microsoft.DataWarehouse.VsIntegration
{
}

namespace Microsoft.DataWarehouse.VsIntegration.Shell
{
    /// <summary>The designer shell's label texts that the editors' pages show.</summary>
    public static class Res
    {
        public const string ADVANCED_EDITOR_TABLE_CONNECTION_MANAGER_LABEL = "Connection:";
        public const string OleDBDest_DestModeLabel = "Action:";
    }
}

namespace Microsoft.DataWarehouse.VsIntegration.Shell.Project
{
    /// <summary>Tells which container (package) the designer created or loaded.</summary>
    public class ContainerEventArgs : EventArgs
    {
        public ContainerEventArgs(IContainer container) { Container = container; }
        public IContainer Container { get; }
    }
}

namespace Microsoft.DataWarehouse.VsIntegration.Designer.Host
{
    /// <summary>The document window that shows a package in Visual Studio.</summary>
    public partial class DataWarehouseDocumentWindow : UserControl
    {
        /// <summary>The Visual Studio pane that hosts the document window.</summary>
        public partial class DocumentWindowPane
        {
        }
    }
}

namespace Microsoft.DataTransformationServices.VsIntegration
{
}

namespace Microsoft.DataTransformationServices.Design
{
    /// <summary>The designer of a task on the package's control flow surface.</summary>
    public class DtsBaseDesigner : ComponentDesigner
    {
    }
}

namespace Microsoft.DataTransformationServices.Design.Wrappers
{
}

namespace Microsoft.SqlServer.IntegrationServices.Designer
{
}

namespace Microsoft.SqlServer.IntegrationServices.Designer.Model
{
    public enum ToolboxCatalog { Common, Other, ControlFlow, DataFlow }

    /// <summary>An item of the SSIS toolbox.</summary>
    public class ToolboxItem
    {
        public string CreationName { get; set; }
        public string DisplayName { get; set; }
        public ToolboxGroup CurrentGroup { get; set; }
    }

    /// <summary>A group of the SSIS toolbox.</summary>
    public class ToolboxGroup
    {
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public ToolboxCatalog Catalog { get; set; }
        public bool IsExpanded { get; set; }
        public ObservableCollection<ToolboxItem> Items { get; } = new ObservableCollection<ToolboxItem>();

        internal void SetCatalog(ToolboxCatalog catalog) => Catalog = catalog;
    }

    /// <summary>The SSIS toolbox: groups of items, filled in the background.</summary>
    public class ToolboxModel
    {
        public ObservableCollection<ToolboxGroup> Groups { get; } = new ObservableCollection<ToolboxGroup>();
        public ToolboxCatalog ActiveCatalog { get; set; }
        public System.Windows.Threading.Dispatcher Dispatcher { get; } = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        public event EventHandler PopulateFinished;

        protected void OnPopulateFinished() => PopulateFinished?.Invoke(this, EventArgs.Empty);
    }
}

namespace Microsoft.SqlServer.IntegrationServices.Designer.ConnectionManagers
{
    using Microsoft.SqlServer.Dts.Runtime;

    /// <summary>A connection manager as the designer's connection list shows it.</summary>
    public class ConnectionManagerModelElement
    {
        public ConnectionManagerModelElement(ConnectionManager connectionManager) { ConnectionManager = connectionManager; }
        public ConnectionManager ConnectionManager { get; }
    }

    /// <summary>The connection list's items.</summary>
    public class ConnectionManagersModelElement : Collection<ConnectionManagerModelElement>
    {
    }

    /// <summary>The connection list under the package designer.</summary>
    public class ConnectionManagerUserControl : UserControl
    {
        public object SelectedItem { get; set; }
    }
}

namespace Microsoft.NetEnterpriseServers
{
    public enum ExceptionMessageBoxButtons { OK, OKCancel, YesNo, YesNoCancel, AbortRetryIgnore, RetryCancel, Custom }
    public enum ExceptionMessageBoxSymbol { None, Information, Warning, Error, Question, Asterisk, Exclamation, Hand, Stop }
    public enum ExceptionMessageBoxDefaultButton { Button1, Button2, Button3, Button4, Button5 }

    /// <summary>Shows an exception's message (and its inner exceptions) in a plain message box.</summary>
    public class ExceptionMessageBox
    {
        readonly Exception exception;
        readonly ExceptionMessageBoxSymbol symbol;

        public ExceptionMessageBox(Exception exception, ExceptionMessageBoxButtons buttons, ExceptionMessageBoxSymbol symbol, ExceptionMessageBoxDefaultButton defaultButton)
        {
            this.exception = exception;
            Buttons = buttons;
            this.symbol = symbol;
        }

        public ExceptionMessageBox(Exception exception) : this(exception, ExceptionMessageBoxButtons.OK, ExceptionMessageBoxSymbol.Error, ExceptionMessageBoxDefaultButton.Button1) { }

        public string Caption { get; set; }
        public ExceptionMessageBoxButtons Buttons { get; set; }

        public DialogResult Show(IWin32Window owner)
        {
            string text = string.Empty;
            for (Exception e = exception; e != null; e = e.InnerException)
                text += (text.Length > 0 ? Environment.NewLine : string.Empty) + e.Message;
            MessageBoxIcon icon = symbol == ExceptionMessageBoxSymbol.Information ? MessageBoxIcon.Information
                : symbol == ExceptionMessageBoxSymbol.Warning ? MessageBoxIcon.Warning
                : symbol == ExceptionMessageBoxSymbol.Question ? MessageBoxIcon.Question : MessageBoxIcon.Error;
            MessageBoxButtons b = Buttons == ExceptionMessageBoxButtons.Custom ? MessageBoxButtons.OK : (MessageBoxButtons)Enum.Parse(typeof(MessageBoxButtons), Buttons.ToString());
            return owner == null ? MessageBox.Show(text, Caption, b, icon) : MessageBox.Show(owner, text, Caption, b, icon);
        }
    }
}
