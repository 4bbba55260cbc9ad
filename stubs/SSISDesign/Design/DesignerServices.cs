// Stand-in for the SSIS designer: undo transactions, the property expressions editor, the connections dialog, help, project hierarchy.
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;

namespace Microsoft.DataWarehouse.Design
{
    /// <summary>Changes made to designer objects as one step: the change service hears of them when committed.</summary>
    public static class Cud
    {
        public static Transaction BeginTransaction(object component) => new Transaction(component);

        public sealed class Transaction : IDisposable
        {
            readonly object root;
            readonly ArrayList components = new ArrayList();
            readonly ArrayList properties = new ArrayList();

            internal Transaction(object root) { this.root = root; }

            public void ChangeComponent(object component) => components.Add(component);

            public void ChangeProperty(object component, string propertyName) => properties.Add(new object[] { component, propertyName });

            /// <summary>Tells the change service of the root's site, if there is one, that the components changed.</summary>
            public void Commit()
            {
                IComponentChangeService changes = ((root as IComponent)?.Site)?.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                if (changes == null)
                    return;
                foreach (object c in components)
                    changes.OnComponentChanged(c, null, null, null);
                foreach (object[] p in properties)
                    changes.OnComponentChanged(p[0], TypeDescriptor.GetProperties(p[0])[(string)p[1]], null, null);
            }

            public void Dispose()
            {
            }
        }
    }
}

namespace Microsoft.DataWarehouse.VsIntegration.Hierarchy
{
    /// <summary>A project node of the solution in Visual Studio.</summary>
    public class Hierarchy : IServiceProvider
    {
        readonly IServiceProvider services;
        public Hierarchy(IServiceProvider services) { this.services = services; }
        public object GetService(Type serviceType) => services?.GetService(serviceType);
    }
}

namespace Microsoft.DataWarehouse.VsIntegration.Shell.Project
{
    public delegate void ContainerEventHandler(object sender, ContainerEventArgs e);

    /// <summary>A file-based project (such as an SSIS project) and its project type.</summary>
    public class FileProjectHierarchy : Microsoft.DataWarehouse.VsIntegration.Hierarchy.Hierarchy
    {
        public FileProjectHierarchy(IServiceProvider services, Guid projectGuid) : base(services) { ProjectGuid = projectGuid; }
        public Guid ProjectGuid { get; }
    }

    /// <summary>Tells when the project creates or loads a package container.</summary>
    public interface IContainerManagerService
    {
        event ContainerEventHandler ContainerCreated;
        event ContainerEventHandler ContainerLoaded;
    }
}

namespace Microsoft.DataTransformationServices.Controls
{
    /// <summary>An object whose property expressions the expressions editor edits.</summary>
    public interface IDTSPropertyExpressionsHolder
    {
        /// <summary>Property name to expression.</summary>
        Hashtable PropertyExpressions { get; }

        /// <summary>The object whose properties the expressions set.</summary>
        object Target { get; }
    }

    /// <summary>The property expressions of an object (a task host or a component's property provider).</summary>
    public class PropertyExpressions : IDTSPropertyExpressionsHolder
    {
        readonly Hashtable expressions = new Hashtable();

        public PropertyExpressions(object target)
        {
            Target = target;
        }

        Hashtable IDTSPropertyExpressionsHolder.PropertyExpressions => expressions;

        public object Target { get; }
    }
}

namespace Microsoft.DataTransformationServices.Design
{
    /// <summary>Opens the property expressions editor: a grid of the object's properties and their expressions.</summary>
    public static class PropertyExpressionsDesignerService
    {
        public static void SetPropertyExpressions(ComponentDesigner designer, IDTSPropertyExpressionsHolder holder, string propertyName)
        {
            using (Form form = new DtsForm { Text = "Property Expressions Editor", ClientSize = new Size(480, 320) })
            {
                DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = true, RowHeadersVisible = false };
                grid.Columns.Add("Property", "Property");
                grid.Columns.Add("Expression", "Expression");
                grid.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                foreach (DictionaryEntry e in holder.PropertyExpressions)
                    grid.Rows.Add(e.Key, e.Value);
                Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                form.Controls.Add(grid);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                if (form.ShowDialog() != DialogResult.OK)
                    return;
                holder.PropertyExpressions.Clear();
                foreach (DataGridViewRow row in grid.Rows)
                    if (!row.IsNewRow && row.Cells[0].Value != null)
                        holder.PropertyExpressions[Convert.ToString(row.Cells[0].Value)] = Convert.ToString(row.Cells[1].Value);
            }
        }
    }

    public static class DataSourceUtilities
    {
        public enum SupportProviderType { SupportProvider_OLEDB, SupportProvider_ADONET, SupportProvider_OLEDB_ADONET }
    }

    /// <summary>The dialog that adds a variable to a container.</summary>
    public class AddVariableForm : DtsForm
    {
    }

    /// <summary>The dialog that lists the package's connection managers to pick one.</summary>
    public class ConnectionsForm : DtsForm
    {
        enum SupportProviderType { Default }

        readonly ListBox list = new ListBox { Dock = DockStyle.Fill };

        ConnectionsForm(IServiceProvider serviceProvider, DataSourceUtilities.SupportProviderType providers, SupportProviderType kind)
        {
            Text = "Connection Managers";
            ClientSize = new Size(360, 240);
            Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(list);
            Controls.Add(ok);
            AcceptButton = ok;
            Connections connections = (serviceProvider?.GetService(typeof(Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService)) as Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService)?.GetConnections();
            if (connections != null)
                foreach (ConnectionManager cm in connections)
                    list.Items.Add(cm.Name);
        }

        /// <summary>The name of the connection manager picked.</summary>
        public string SelectedConnection => list.SelectedItem as string;
    }
}

namespace Microsoft.DataWarehouse
{
    /// <summary>Shows the local help for an F1 keyword; the stand-in has no local help, so it says so.</summary>
    public static class HelpViewer
    {
        public static void DisplayTopicFromF1Keyword(string keyword)
        {
            MessageBox.Show("No local help is installed for '" + keyword + "'.", "Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}

namespace Microsoft.DataWarehouse.Design
{
    /// <summary>The designer's error list, to which editors report the errors of the objects they edit.</summary>
    public interface IErrorReportingService
    {
        void ReportError(Exception e);
    }
}
