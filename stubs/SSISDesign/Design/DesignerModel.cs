// Stand-in for the SSIS designer: the package designer's model objects the editors reach (pipeline components and paths, the data flow view, the designers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

namespace Microsoft.DataTransformationServices
{
    /// <summary>The designer's object for a data flow component: its metadata and the data flow task that holds it.</summary>
    public class PipelineComponentMetadata : Component
    {
        public PipelineComponentMetadata(IDTSComponentMetaData100 metadata, TaskHost pipelineTask)
        {
            DtsComponentMetadata = metadata;
            PipelineTask = pipelineTask;
        }

        public IDTSComponentMetaData100 DtsComponentMetadata { get; }

        /// <summary>The same metadata under the name the property-window editors read.</summary>
        public IDTSComponentMetaData100 ComponentMetaData => DtsComponentMetadata;

        public TaskHost PipelineTask { get; }
    }

    /// <summary>The designer's object for a path between two data flow components.</summary>
    public class PipelinePath : Component
    {
        public PipelinePath(IDTSPath100 path)
        {
            Path = path;
        }

        public IDTSPath100 Path { get; }
    }
}

namespace Microsoft.DataTransformationServices.Design.Serialization
{
    /// <summary>Reads and writes the package designer's layout along with the package.</summary>
    public class DtrDesignerSerializer
    {
    }
}

namespace Microsoft.DataTransformationServices.Design
{
    /// <summary>The drawing of a package's or data flow's components and their connections.</summary>
    public class ComponentDiagram : UserControl
    {
    }

    /// <summary>The designer of a package; it keeps the undo transactions of the editing done in it.</summary>
    public class DtsBasePackageDesigner : Microsoft.DataWarehouse.Design.BaseDesigner
    {
        protected Microsoft.SqlServer.IntegrationServices.Designer.Undo.IUndoTransactionManager UndoManager { get; set; }
    }

    public class DtrPackageDesigner : DtsBasePackageDesigner
    {
    }
}

namespace Microsoft.DataWarehouse.Design
{
    /// <summary>Base of the designers; it announces component changes through the change service of its site.</summary>
    public class BaseDesigner : ComponentDesigner
    {
        protected IComponentChangeService ComponentChangeService
        {
            get { return (IComponentChangeService)GetService(typeof(IComponentChangeService)); }
        }
    }
}

namespace Microsoft.DataTransformationServices.Design.Controls
{
    /// <summary>The list of the package's data flow tasks above the data flow surface.</summary>
    public class PipelineComboBox : ComboBox
    {
        /// <summary>Shows the data flow of the given task: selects the item that holds the task.</summary>
        public void SelectPipelineTask(TaskHost taskHost)
        {
            if (!Items.Contains(taskHost))
                Items.Add(taskHost);
            SelectedItem = taskHost;
        }
    }
}

namespace Microsoft.SqlServer.Graph.Extended
{
    /// <summary>An element of the designer's graph and the object it stands for.</summary>
    public interface IModelElementEx
    {
        object LogicalObject { get; }
    }
}

namespace Microsoft.SqlServer.IntegrationServices.Designer.Model
{
    /// <summary>The data flow shown in the designer and the elements selected in it.</summary>
    public class DataFlowGraphModelElement
    {
        public IList<Microsoft.SqlServer.Graph.Extended.IModelElementEx> SelectedItems { get; } = new List<Microsoft.SqlServer.Graph.Extended.IModelElementEx>();
    }
}

namespace Microsoft.DataTransformationServices.Controls
{
    /// <summary>The error line of a task editor.</summary>
    public class DtsDialogErrorControl : Microsoft.DataWarehouse.Controls.DialogErrorControl
    {
    }
}
