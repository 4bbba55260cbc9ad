// Stand-in for the SSIS designer inside Visual Studio: the chain of windows from a package's document pane to its
// data flow surface and the components selected on it, with the members the editors' helper reaches by reflection.
using System.Collections;
using System.Windows.Forms;
using Microsoft.DataTransformationServices;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.Design.Controls;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Graph.Extended;
using Microsoft.SqlServer.IntegrationServices.Designer.Model;

namespace Microsoft.DataWarehouse.VsIntegration.Designer.Host
{
    public partial class DataWarehouseDocumentWindow
    {
        public DataWarehouseDocumentWindow() { }

        /// <summary>A document window showing one view of the package (its designer).</summary>
        public DataWarehouseDocumentWindow(Control view)
        {
            ActiveView = view;
            view.Dock = DockStyle.Fill;
            Controls.Add(view);
        }

        Control ActiveView { get; }

        public partial class DocumentWindowPane
        {
            readonly DataWarehouseDocumentWindow window;

            public DocumentWindowPane() { }

            public DocumentWindowPane(DataWarehouseDocumentWindow window) { this.window = window; }

            DataWarehouseDocumentWindow GetDesignWindow() => window;
        }
    }
}

namespace Microsoft.DataTransformationServices.Design
{
    /// <summary>The package designer's view: its data flow tab shows the components of one data flow task.</summary>
    public class PackageDesignView : UserControl
    {
        readonly DtrPackageDesigner m_packageDesigner;
        readonly DataFlowTab dataFlowTab;

        public PackageDesignView(DtrPackageDesigner packageDesigner, TaskHost dataFlowTask)
        {
            m_packageDesigner = packageDesigner;
            dataFlowTab = new DataFlowTab(dataFlowTask) { Dock = DockStyle.Fill };
            Controls.Add(dataFlowTab);
        }

        /// <summary>The tab last shown (here always the data flow tab).</summary>
        public Control GetLastLayout() => dataFlowTab;

        /// <summary>Ends any in-place editing before the view is driven from outside; none goes on here.</summary>
        public void Interrupt() { }

        /// <summary>Selects the named components on the data flow surface, as clicks on them do.</summary>
        public void SelectComponents(params string[] names) => dataFlowTab.Surface.Select(names);
    }

    /// <summary>The data flow tab: the task list above the surface of the selected data flow.</summary>
    class DataFlowTab : UserControl
    {
        new readonly Panel Layout = new Panel { Dock = DockStyle.Fill };

        public DataFlowTab(TaskHost dataFlowTask)
        {
            Pipeline = new PipelineComboBox { Dock = DockStyle.Top };
            Pipeline.SelectPipelineTask(dataFlowTask);
            Surface = new DataFlowLayout(dataFlowTask) { Dock = DockStyle.Fill };
            Layout.Controls.Add(Surface);
            Controls.Add(Layout);
            Controls.Add(Pipeline);
        }

        PipelineComboBox Pipeline { get; }

        internal DataFlowLayout Surface { get; }
    }

    /// <summary>The surface of one data flow: its components by ID and the elements selected on it.</summary>
    class DataFlowLayout : UserControl
    {
        readonly DataFlowGraphModelElement CurrentView = new DataFlowGraphModelElement();

        public DataFlowLayout(TaskHost dataFlowTask)
        {
            foreach (IDTSComponentMetaData100 component in ((IDTSPipeline100)dataFlowTask.InnerObject).ComponentMetaDataCollection)
                DesignSurface.AllComponents[component.ID] = new PipelineComponentMetadata(component, dataFlowTask);
        }

        public DataFlowSurface DesignSurface { get; } = new DataFlowSurface();

        internal void Select(string[] names)
        {
            CurrentView.SelectedItems.Clear();
            foreach (PipelineComponentMetadata item in DesignSurface.AllComponents.Values)
                if (System.Array.IndexOf(names, item.DtsComponentMetadata.Name) >= 0)
                    CurrentView.SelectedItems.Add(new Element(item));
        }

        sealed class Element : IModelElementEx
        {
            public Element(object logicalObject) { LogicalObject = logicalObject; }
            public object LogicalObject { get; }
        }
    }

    /// <summary>The drawing surface's model: every component's designer object, by component ID.</summary>
    public class DataFlowSurface
    {
        public IDictionary AllComponents { get; } = new Hashtable();
    }
}
