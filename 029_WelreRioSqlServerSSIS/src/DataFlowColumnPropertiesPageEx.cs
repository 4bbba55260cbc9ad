/*
 * Extends the base column-properties page so a maintainer can add and delete inputs, outputs and
 * columns of a data-flow component. The base page's layout is reused: its up, down and sort
 * buttons are replaced by Input and Output buttons. Each button rebuilds one shared context menu
 * to match the current tree selection. Input changes go through the design-time instance and
 * update the tree here, while output and column changes are passed to the tree view. Init must run
 * before any menu action, because the add and delete paths use the component, the instance and the
 * error services it stores.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Enhances DataFlowColumnPropertiesPage by providing creation of multiple inputs.
    /// </summary>
    internal sealed class DataFlowColumnPropertiesPageEx : DataFlowColumnPropertiesPage
    {
        /// <summary>
        /// These take the place, anchor, size and tab order of btnDown and btnSortByLineageID,
        /// which are then removed.
        /// </summary>
        private Button _btnLeft;
        private Button _btnRight;
        /// <summary>
        /// Shared by both buttons and cleared on every click, so its items always reflect the
        /// selection at the moment it opens.
        /// </summary>
        private ContextMenu _menu;
        private IDTSComponentMetaData100 _component;
        private IDTSDesigntimeComponent100 _instance;
        private IServiceProvider _serviceProvider;
        private Microsoft.SqlServer.Dts.Design.IErrorCollectionService _errorService;
        /// <summary>
        /// Held as a plain object; its Show method is called only through reflection.
        /// </summary>
        private object _errorReportingService;

        public DataFlowColumnPropertiesPageEx()
        {
            InitializeComponent();
        }

        public void Init(IDTSComponentMetaData100 component, IDTSDesigntimeComponent100 instance, IServiceProvider serviceProvider)
        {
            _component = component;
            _instance = instance;
            _serviceProvider = serviceProvider;
            _errorService = _serviceProvider.GetService(typeof(Microsoft.SqlServer.Dts.Design.IErrorCollectionService)) as
                Microsoft.SqlServer.Dts.Design.IErrorCollectionService;
            _errorReportingService = UtilsUI.GetErrorReportingServiceType();
            // The tree view gets the same component, instance and provider so its own output and
            // column operations act on the same metadata.
            TreeView.Init(component, instance, serviceProvider);
        }

        /// <summary>
        /// Runs after the base constructor has built the controls. If the page has exactly one
        /// top-level control, the named controls are looked up among that control's children. In
        /// that layout the right label is narrowed by half the gap between the labels (label1.Right
        /// 100, label2 X 120 gives 10 pixels less). The tree is stretched down to btnUp's bottom,
        /// since btnUp is removed.
        /// </summary>
        private void InitializeComponent()
        {
            bool isDlg8 = Controls.Count == 1;
            Control.ControlCollection controls = isDlg8 ? Controls[0].Controls : Controls;

            Control btnUp = controls["btnUp"];
            Control btnDown = controls["btnDown"];
            Control btnSortByLineageID = controls["btnSortByLineageID"];

            if (isDlg8)
            {
                Control label1 = controls["lblAdditionalProperties"];
                Control label2 = controls["lblColumnInformation"];
                label2.Width -= (label2.Location.X - label1.Right) / 2;
            }

            TreeView.Height = btnUp.Bottom - TreeView.Top;

            // Add button for add/delete

            _btnLeft = new Button();
            _btnLeft.Anchor = btnDown.Anchor;
            _btnLeft.Location = btnDown.Location;
            _btnLeft.Size = btnDown.Size;
            _btnLeft.TabIndex = btnDown.TabIndex;
            _btnLeft.Name = "button1";
            _btnLeft.Text = "Input...";
            _btnLeft.Click += OnClickBtnLeft;
            controls.Add(_btnLeft);

            _btnRight = new Button();
            _btnRight.Anchor = btnSortByLineageID.Anchor;
            _btnRight.Location = btnSortByLineageID.Location;
            _btnRight.Size = btnSortByLineageID.Size;
            _btnRight.TabIndex = btnSortByLineageID.TabIndex;
            _btnRight.Name = "button2";
            _btnRight.Text = "Output...";
            _btnRight.Click += OnClickBtnRight;
            controls.Add(_btnRight);

            // Create the context menu

            _menu = new ContextMenu();

            // Remove unwanted stuff

            controls.RemoveByKey("btnUp");
            controls.RemoveByKey("lblName");
            controls.RemoveByKey("btnDown");
            controls.RemoveByKey("btnSortByLineageID");
        }

        private void OnClickBtnLeft(Object sender, EventArgs e)
        {
            _menu.MenuItems.Clear();

            _menu.MenuItems.Add("Add",
                new EventHandler(OnClickAddInput)
                );

            // Delete is offered only when the selected node's object is an input.
            if (CanDeleteInput())
            {
                _menu.MenuItems.Add("Delete",
                    new EventHandler(delegate(Object o, EventArgs ea)
                    {
                        _DeleteSelectedInput();
                    })
                    );
            }

            // Opens the menu at the button's lower-left corner.
            _menu.Show(_btnLeft, new System.Drawing.Point(0, _btnLeft.Height));
        }

        private void OnClickBtnRight(Object sender, EventArgs e)
        {
            _menu.MenuItems.Clear();

            // Output Menu

            _menu.MenuItems.Add("Add",
                new EventHandler(OnClickAddOutput)
                );

            // Whether output and column items appear depends entirely on the tree view's own
            // checks.
            if (TreeView.CanDeleteOutput())
            {
                _menu.MenuItems.Add("Delete",
                    new EventHandler(OnClickDeleteOutput)
                    );
            }

            // Column Menu

            if (TreeView.CanAddColumn())
            {
                _menu.MenuItems.Add("Add Column",
                    new EventHandler(OnClickAddColumn)
                    );
            }

            if (TreeView.CanDeleteColumn())
            {
                _menu.MenuItems.Add("Delete Column",
                    new EventHandler(OnClickDeleteColumn)
                    );

                _menu.MenuItems.Add("Delete All Columns",
                    new EventHandler(OnDeleteAllColumns)
                    );
            }

            _menu.Show(_btnRight, new System.Drawing.Point(0, _btnRight.Height));
        }

        private void OnClickAddInput(Object sender, EventArgs e)
        {
            _AddInput();
        }

        private void OnClickAddOutput(Object sender, EventArgs e)
        {
            TreeView.AddOutput();
        }

        private void OnClickDeleteOutput(Object sender, EventArgs e)
        {
            TreeView.DeleteSelectedOutput();
        }

        private void OnClickAddColumn(Object sender, EventArgs e)
        {
            TreeView.AddColumn();
        }

        private void OnClickDeleteColumn(Object sender, EventArgs e)
        {
            TreeView.DeleteSelectedColumn();
        }

        private void OnDeleteAllColumns(Object sender, EventArgs e)
        {
            // Deletes at least once, then repeats while the newly selected node still has a
            // non-null Object, so it stops once the selection lands on a node without one.
            do
            {
                TreeView.DeleteSelectedColumn();
            }
            while (Utils.GetProperty(TreeView.SelectedNode, "Object") != null);
        }

        private bool CanDeleteInput()
        {
            TreeNode selectedNode = TreeView.SelectedNode;
            IDTSObject100 selectedObject = null;
            if (selectedNode != null)
            {
                // The node's Object is read by name through a helper and then tested for being an
                // input.
                selectedObject = (IDTSObject100)UtilsUI.GetProperty(selectedNode, "Object");
            }
            return selectedNode != null && selectedObject is IDTSInput100;
        }

        private IDTSInput100 _AddInput()
        {
            try
            {
                // Errors are cleared first, so a failure message shows only errors raised by this
                // insertion.
                _errorService.ClearErrors();

                // Get the selected input id

                IDTSInput100 selectedInput = null;
                if (TreeView.SelectedNode != null)
                {
                    selectedInput = (UtilsUI.GetProperty(TreeView.SelectedNode, "Object") as IDTSInput100);
                }
                // Falls back to the first input: with inputs 3 and 7 and nothing selected, the new
                // input goes after 3. With no inputs the ID stays 0.
                if (selectedInput == null && _component.InputCollection.Count > 0)
                {
                    selectedInput = _component.InputCollection[0];
                }

                int selectedInputId = 0;
                if (selectedInput != null)
                {
                    selectedInputId = selectedInput.ID;
                }

                // Insert input after the selected input in the component

                IDTSInput100 input = _instance.InsertInput(DTSInsertPlacement.IP_AFTER, selectedInputId);

                // Add the input to the tree

                Type dynType = Type.GetType("WelreRio.SqlServer.SSIS.TreeNodeEx");
                // The node type is found by name, and its public constructor taking one
                // IDTSObject100 builds the node for the new input.
                System.Reflection.ConstructorInfo constructorInfo = dynType.GetConstructor(
                    System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance,
                    null,
                    new Type[] { typeof(IDTSObject100) },
                    null);
                TreeNode inputNode = (TreeNode)constructorInfo.Invoke(new object[] { input });

                TreeView.Nodes.Add(inputNode);
                TreeView.SelectedNode = inputNode;

                // Set the input name

                String name = input.Name;
                // A null, empty or whitespace-only name is shown as the default input name.
                if (name == null || name.Trim() == String.Empty)
                {
                    name = Res.ScriptCommon.DefaultInputName;
                }

                constructorInfo = dynType.GetConstructor(
                    System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance,
                    null,
                    new Type[] { typeof(System.Collections.IEnumerable), typeof(String), typeof(String) }, 
                    null);
                // A second constructor builds the columns folder over the input's column
                // collection, tagged by CreateTag (ID 12 gives "Input12"). It is placed at child
                // index 1.
                TreeNode generalNode = (TreeNode)constructorInfo.Invoke(new object[] { input.InputColumnCollection, 
                    Res.ScriptCommon.InputColumnsFolderCaption, CreateTag(input.ID) });
                inputNode.Nodes.Insert(1, generalNode);

                inputNode.Text = name;
                // Starts label editing at once, so the user can rename the new input.
                inputNode.BeginEdit();

                return input;
            }
            catch (Exception ex)
            {
                _ShowFailureMessage(ex);
            }
            // Reached only when insertion or the tree update threw; the error has already been
            // shown.
            return null;
        }

        public void _DeleteSelectedInput()
        {
            TreeNode inputNode = TreeView.SelectedNode;
            IDTSInput100 input = UtilsUI.GetProperty(inputNode, "Object") as IDTSInput100;
            try
            {
                _errorService.ClearErrors();
                // Without a selected input, an exception with a help context is thrown into the
                // local catch, so it is reported like any other delete failure.
                if (input == null)
                {
                    ApplicationException ex = new ApplicationException(Res.ScriptCommon.MustSelectAnInputToDelete);
                    Microsoft.SqlServer.Management.UI.SqlExceptionMessageBox.SetHelpContext(ex,
                        typeof(Res.ScriptCommon).FullName,
                        "SSIS.Pipeline.Component.ForceExecutionEditor.DeleteSelectedInputEditor");
                    throw ex;
                }

                _instance.DeleteInput(input.ID);
            }
            catch (Exception ex)
            {
                _ShowFailureMessage(ex);
                // Returning here keeps the tree node when the component refused the delete, so
                // tree and component stay in step.
                return;
            }
            TreeView.Nodes.Remove(inputNode);
        }

        private void _ShowFailureMessage(Exception ex)
        {
            // If the error service collected messages, they are passed to Show together with the
            // exception; otherwise only the exception is passed.
            if (_errorService.GetErrors().Count > 0)
            {
                _errorReportingService.GetType().InvokeMember("Show", System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod,
                    null, _errorReportingService, new object[] { _errorService.GetErrorMessage(), ex });
            }
            else
            {
                _errorReportingService.GetType().InvokeMember("Show", System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod,
                    null, _errorReportingService, new object[] { ex });
            }
        }

        private String CreateTag(int inputId)
        {
            return String.Format("Input{0}", inputId);
        }
    }
}
