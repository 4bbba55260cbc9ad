/*
 * Replaces the stock add and delete buttons of the base data flow column page with two buttons,
 * Input and Output, that each open a shared context menu listing only the actions the selected
 * tree node allows. Output and column actions go straight to the tree view's own methods. Adding
 * and removing inputs is done here through the design-time component, and failures go to the error
 * collection and reporting services. Init must run before any menu action, because it stores the
 * metadata, the component and those services. A new input's tree nodes are built by reflection on
 * the designer's nested tree node type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;

using Microsoft.DataWarehouse.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Management.UI;
using Microsoft.DataTransformationServices.Design.Controls;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;

namespace WelreRio.SqlServer.SSIS
{
    #region DataFlowColumnPropertiesPageEx

    /// <summary>
    /// Column properties page with menus for managing inputs, outputs and output columns.
    /// </summary>
    internal class DataFlowColumnPropertiesPageEx : DataFlowColumnPropertiesPage
    {
        Button m_inputButton;
        Button m_outputButton;
        /// <summary>
        /// A single menu serves both buttons; it is emptied and refilled on every click, so the
        /// handlers attached before go away with the old items.
        /// </summary>
        ContextMenu m_contextMenu;

        /// <summary>
        /// Set by Init and null until then; the input actions read it and the component below.
        /// </summary>
        private IDTSComponentMetaData100 m_componentMetadata;
        private IDTSDesigntimeComponent100 m_component;
        private IServiceProvider m_serviceProvider;
        private IErrorCollectionService m_errorCollectionService;
        private IErrorReportingService m_errorReportingService;

        public DataFlowColumnPropertiesPageEx()
        {
            InitializeComponent();
        }

        public void Init(IDTSComponentMetaData100 componentMetadata, IDTSDesigntimeComponent100 component, IServiceProvider serviceProvider)
        {
            m_componentMetadata = componentMetadata;
            m_component = component;
            m_serviceProvider = serviceProvider;

            m_errorCollectionService = m_serviceProvider.GetService(typeof(IErrorCollectionService)) as IErrorCollectionService;
            m_errorReportingService = m_serviceProvider.GetService(typeof(IErrorReportingService)) as IErrorReportingService;
            TreeView.Init(componentMetadata, component, serviceProvider);

        }

        /// <summary>
        /// Looks up the base page's buttons by name, so it relies on the base constructor having
        /// created them. The tree is stretched down to the bottom of the add-output button. Each
        /// new button takes the anchor, location, size and tab order of a delete button it
        /// replaces. Only after those values are copied are all four stock buttons removed.
        /// </summary>
        void InitializeComponent()
        {
            Control addOutputButton = Controls["addOutputButton"];
            Control delOutputButton = Controls["deleteOutputButton"];
            Control delOutColButton = Controls["delOutColButton"];

            TreeView.Height = addOutputButton.Bottom - TreeView.Top;

            m_inputButton = new Button();
            m_inputButton.Anchor = delOutputButton.Anchor;
            m_inputButton.Location = delOutputButton.Location;
            m_inputButton.Size = delOutputButton.Size;
            m_inputButton.TabIndex = delOutputButton.TabIndex;
            m_inputButton.Name = "inputButton";
            m_inputButton.Text = "Input  ̬";
            m_inputButton.Click += new EventHandler(inputButton_Click);
            Controls.Add(m_inputButton);

            m_outputButton = new Button();
            m_outputButton.Anchor = delOutColButton.Anchor;
            m_outputButton.Location = delOutColButton.Location;
            m_outputButton.Size = delOutColButton.Size;
            m_outputButton.TabIndex = delOutColButton.TabIndex;
            m_outputButton.Name = "outputButton";
            m_outputButton.Text = "Output  ̬";
            m_outputButton.Click += new EventHandler(outputButton_Click);
            Controls.Add(m_outputButton);

            m_contextMenu = new ContextMenu();

            // Remove buttons
            Controls.RemoveByKey("addOutputButton");
            Controls.RemoveByKey("addOutColButton");
            Controls.RemoveByKey("deleteOutputButton");
            Controls.RemoveByKey("delOutColButton");
        }

        /// <summary>
        /// Add is always offered; Remove appears only when the selected node holds an input. The
        /// menu opens just below the button's lower-left corner.
        /// </summary>
        void inputButton_Click(object sender, EventArgs e)
        {
            m_contextMenu.MenuItems.Clear();
            m_contextMenu.MenuItems.Add("Add").Click += new EventHandler(addInput_Click);
            if (_CanDeleteInput())
                m_contextMenu.MenuItems.Add("Remove").Click += new EventHandler(delInput_Click); 
            m_contextMenu.Show(m_inputButton, new Point(0, m_inputButton.Height));
        }

        /// <summary>
        /// Each optional entry is decided by the tree view's own check at the moment of the click.
        /// </summary>
        void outputButton_Click(object sender, EventArgs e)
        {
            m_contextMenu.MenuItems.Clear();
            m_contextMenu.MenuItems.Add("Add").Click += new EventHandler(addOutput_Click);
            if (TreeView.CanDeleteOutput())
                m_contextMenu.MenuItems.Add("Remove").Click += new EventHandler(delOutput_Click);
            if (TreeView.CanAddColumn())
                m_contextMenu.MenuItems.Add("Add Column").Click += new EventHandler(addOutputCol_Click);
            if (TreeView.CanDeleteColumn())
                m_contextMenu.MenuItems.Add("Remove Column").Click += new EventHandler(delOutputCol_Click);            
            m_contextMenu.Show(m_outputButton, new Point(0, m_outputButton.Height));
        }


        void addInput_Click(object sender, EventArgs e)
        {
            _AddInput();
        }

        void delInput_Click(object sender, EventArgs e)
        {
            _DeleteSelectedInput();
        }

        void addOutput_Click(object sender, EventArgs e)
        {
            TreeView.AddOutput();
        }

        void delOutput_Click(object sender, EventArgs e)
        {
            TreeView.DeleteSelectedOutput();
        }

        void addOutputCol_Click(object sender, EventArgs e)
        {
            TreeView.AddColumn();
        }

        void delOutputCol_Click(object sender, EventArgs e)
        {
            TreeView.DeleteSelectedColumn();
        }

        /// <summary>
        /// Reads the node's DTSObject property through UtilsUI and returns true only for a selected
        /// node whose object is an input.
        /// </summary>
        bool _CanDeleteInput()
        {
            TreeNode selectedNode = TreeView.SelectedNode;
            IDTSObject100 dtsObject = null;
            if (selectedNode != null)
            {
                dtsObject = (IDTSObject100)UtilsUI.GetProperty(selectedNode, "DTSObject");
            }

            return selectedNode != null && dtsObject is IDTSInput100;
        }

        IDTSInput100 _AddInput()
        {
            try
            {
                m_errorCollectionService.ClearErrors();

                IDTSInput100 input = null;
                if (TreeView.SelectedNode != null)
                {
                    input = UtilsUI.GetProperty(TreeView.SelectedNode, "DTSObject") as IDTSInput100;
                }

                // With no input selected, the first input is the reference; with no inputs at all,
                // ID stays 0.
                if (input == null && m_componentMetadata.InputCollection.Count > 0)
                    input = m_componentMetadata.InputCollection[0];

                int ID = 0;
                if (input != null)
                    ID = input.ID;

                IDTSInput100 newInput = m_component.InsertInput(DTSInsertPlacement.IP_AFTER, ID);

                // Builds the tree node through reflection on the designer's tree node type, looked up
                // by name in the assembly of the loaded tree view. If that type is not found, type is
                // null and the call below throws into the catch.
                System.Type type = typeof(ComponentMetaDataTreeView).Assembly.GetType("Microsoft.DataTransformationServices.Design.Controls.ComponentMetaDataTreeView+DtsObjectTreeNode");
                ConstructorInfo constructorInfo = type.GetConstructor(
                    bindingAttr: BindingFlags.Public | BindingFlags.Instance,
                    binder: null,
                    types: new System.Type[] { typeof(IDTSObject100) },
                    modifiers: null);

                // The first constructor wraps the new input; the node is appended to the tree's
                // root nodes and selected.
                TreeNode inputNode = (TreeNode)constructorInfo.Invoke(new object[] { newInput });
                TreeView.Nodes.Add(inputNode);
                TreeView.SelectedNode = inputNode;

                string nodeText = newInput.Name;

                // A null, empty or whitespace-only name is shown as the default input caption
                // instead.
                if (nodeText == null || nodeText.Trim() == string.Empty)
                    nodeText = Res.ScriptComponentPlus.DefaultInputName;

                constructorInfo = type.GetConstructor(
                    bindingAttr: BindingFlags.Public | BindingFlags.Instance,
                    binder: null,
                    types: new System.Type[] { typeof(System.Collections.IEnumerable), typeof(string), typeof(string)},
                    modifiers: null);

                // The second constructor builds the input columns folder, keyed by "C" plus the
                // input ID (ID 42 gives "C42"), and places it at index 1 among the input node's
                // children.
                TreeNode n = (TreeNode)constructorInfo.Invoke(new object[] { newInput.InputColumnCollection, Res.ScriptComponentPlus.InputColumnsFolderCaption, _GetIDFolderKey(newInput.ID)});
                inputNode.Nodes.Insert(1, n);

                inputNode.Text = nodeText;
                // Starts label editing at once so the user can rename the new input.
                inputNode.BeginEdit();

                return newInput;
            }
            catch (Exception ex)
            {
                _ReportError(ex);
            }

            return null;
        }

        public void _DeleteSelectedInput()
        {
            TreeNode selectedNode = TreeView.SelectedNode;
            IDTSInput100 input = UtilsUI.GetProperty(selectedNode, "DTSObject") as IDTSInput100;

            try
            {
                m_errorCollectionService.ClearErrors();

                // Having no input selected is treated as an error with a help context, so it is
                // reported through the same catch.
                if (input == null)
                {
                    Exception ex = new ApplicationException(Res.ScriptComponentPlus.MustSelectAnInputToDelete);
                    SqlExceptionMessageBox.SetHelpContext(ex, typeof(Res.ScriptComponentPlus).FullName, "MustSelectAnInputToDelete");
                    throw ex;
                }

                m_component.DeleteInput(input.ID);
            }
            catch (Exception ex)
            {
                _ReportError(ex);
                return;
            }

            // Reached only when the component deleted the input, since the catch returns first;
            // the tree keeps the node otherwise.
            TreeView.Nodes.Remove(selectedNode);

        }

        /// <summary>
        /// When the error collection gathered messages during the failed call, its combined message
        /// is reported with the exception; otherwise the exception alone.
        /// </summary>
        void _ReportError(Exception ex)
        {
            if (m_errorCollectionService.GetErrors().Count > 0)
                m_errorReportingService.ReportError(m_errorCollectionService.GetErrorMessage(), ex);
            else
                m_errorReportingService.ReportError(ex);
        }

        string _GetIDFolderKey(int ID)
        {
            return "C" + ID.ToString();
        }
    }
    #endregion
}
