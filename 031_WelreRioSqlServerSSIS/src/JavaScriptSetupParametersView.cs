/*
 * Hosts the parameter property grid of the JavaScript task editor as an IDTSTaskUIView page.
 * OnInitialize stores the task host and connection service, then calls RefreshParameters. That
 * method builds a storage from the task's edited code, values and validation, wraps it in a
 * JavaScriptSetupParametersNode and hands the node to the grid. Validation from the node is passed
 * on through OnValidateParameter and refreshes the grid. Copy and paste move parameter values as
 * XML through the clipboard, and a label hides the grid when there are no properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using static WelreRio.SqlServer.SSIS.ScriptUtils;

namespace WelreRio.SqlServer.SSIS
{
    sealed internal class JavaScriptSetupParametersView : UserControl, IDTSTaskUIView
    {
        public JavaScriptSetupParametersView()
        {
            InitializeComponent();
            emptyParametersList.Text = Res.JavaScriptCommon.EmptyParametersMessage;
        }

        public void RefreshParameters()
        {
            // OnInitialize must run first, because taskHost and connectionService are set only
            // there.
            var javaScriptTask = (JavaScriptTask)taskHost.InnerObject;

            parametersStorage = new JavaScriptParametersValuesStorage(true, taskHost.Name,
                javaScriptTask.EditedProperties.JavaScriptCode,
                javaScriptTask.EditedProperties.ParametersValues,
                javaScriptTask.EditedProperties.Validation,
                connectionService.GetConnections(), taskHost, true);

            // Variable setup is skipped when the storage has no ExecutionHelper.
            parametersStorage.ExecutionHelper?.SetupVariables(taskHost.VariableDispenser);

            // create parameters root node
            parametersRootNode = new JavaScriptSetupParametersNode(
                                 taskHost, parametersStorage);

            // validate
            parametersStorage.Validate();

            // attach to node validate event
            parametersRootNode.OnValidate += ParametersRootNode_OnValidate;

            // try remove old values
            if (parametersStorage.ExceptionOnLoad == null)
            {
                // Pruning is skipped when the storage reported a load exception, so stored values
                // are not checked against properties from a failed load.
                parametersRootNode.RemoveOldValues();
            }

            // Runs after pruning, so the label reflects the properties that remain.
            UpdateEmptyParametersListMessage();

            // load parameters into grid
            propertyGrid.LocalizableSelectedObject = parametersRootNode;

            // initial refresh request
            onValidateParameter?.Invoke(this, null);
        }

        public JavaScriptParametersValuesStorage ParametersStorage => parametersStorage;

        /// <summary>
        /// Each of these returns null when there is no storage yet or no ExecutionHelper.
        /// </summary>
        public String ScriptTitle => parametersStorage?.ExecutionHelper?.Title;
        public String ScriptDescription => parametersStorage?.ExecutionHelper?.Description;
        public String ScriptDocumentation => parametersStorage?.ExecutionHelper?.Documentation;

        #region IDTSTaskUIView Members

        public void OnInitialize(IDTSTaskUIHost treeNodeHost, TreeNode treeNode, object source, object connections)
        {
            if (source == null) throw new ArgumentNullException("source", Res.Common.CantInitializeToNull);
            if (connections == null)
                throw new ApplicationException(String.Format(Res.Common.CantAccess, "IDtsConnectionService"));
            taskHost = (TaskHost)source;
            connectionService = connections as IDtsConnectionService;
            RefreshParameters();
        }

        /// <summary>
        /// Always accepts the page and reports no error.
        /// </summary>
        public void OnValidate(ref bool view, ref string error)
        {
            error = null;
            view = true;
        }

        public void OnSelection()
        {
            propertyGrid.ToolbarVisible = true;
            // Expand options appear only when the storage reports non-essential parameters.
            propertyGrid.ShowExpandOptions = parametersRootNode.HasNonEssential;
            propertyGrid.ShowCopyPasteOptions = true;
            propertyGrid.Refresh();
        }

        public void OnLoseSelection(ref bool view, ref string error)
        {
        }

        public void OnCommit(object panelsData)
        {
        }

        #endregion

        public TaskHost TaskHost => taskHost;

        public List<String> Errors => parametersRootNode.Errors;
        public Exception ExceptionOnLoad => parametersRootNode.ExceptionOnLoad;

        /// <summary>
        /// Each read rebuilds the node's descriptors and raises its OnGetProperties event.
        /// </summary>
        public Boolean HasParameters => parametersRootNode.GetProperties().Count > 0;

        private void ParametersRootNode_OnValidate(object sender, EventArgs e)
        {
            onValidateParameter?.Invoke(sender, e);
            propertyGrid.Refresh(); // required by JavaScriptTask - when lookup property is rebuild, grid must refresh otherwise it shows "bad" value
        }

        void UpdateEmptyParametersListMessage()
        {
            // The label and the grid both fill the control. The label was added to Controls first,
            // so it sits in front and hides the grid while visible.
            emptyParametersList.Visible = !HasParameters;
        }

        // save to host clipboard
        void PropertyGrid_OnCopy(object sender, EventArgs e)
        {
            var xml = parametersStorage.GetParametersValuesAsXml();
            // Blank or whitespace-only XML leaves the clipboard unchanged.
            if (!string.IsNullOrWhiteSpace(xml))
            {
                Clipboard.SetText(xml);
            }
        }

        // load from host clipboard to propertygrid
        void PropertyGrid_OnPaste(object sender, EventArgs e)
        {
            // The current values are captured before pasting. If the paste fails, the error is
            // shown and this snapshot is pasted back; an exception from that second paste is not
            // caught.
            var xml = parametersStorage.GetParametersValuesAsXml();
            try
            {
                DoPasteFromClipboard(Clipboard.GetText());
            }
            catch (Exception ex)
            {
                ShowErrorForm(ex, taskHost.Name, Res.JavaScript.ExceptionWindowTitle, true);
                DoPasteFromClipboard(xml);
            }
        }

        private void DoPasteFromClipboard(string pastedConfigurationXML)
        {
            // Problems the storage reports without throwing are shown together in one warning box,
            // one per line. Validation and pruning still run afterwards.
            var errors = parametersStorage.PasteFromClipboard(pastedConfigurationXML);
            if (errors.Count > 0)
            {
                InfoBox.InformationBox.Show(String.Join("\r\n", errors), new object[] { Res.Common.PasteErrorsTitle, InfoBox.InformationBoxIcon.Warning });
            }

            // validate
            parametersStorage.Validate();

            // try remove old values
            if (parametersStorage.ExceptionOnLoad == null)
            {
                parametersRootNode.RemoveOldValues();
            }

            UpdateEmptyParametersListMessage();

            // invoke event
            onValidateParameter?.Invoke(this, null);
        }

        EventHandler onValidateParameter;
        public event EventHandler OnValidateParameter
        {
            add { onValidateParameter += value; }
            remove { onValidateParameter -= value; }
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ExtendOnPaste sets ShouldExtend when any stored value with non-empty text belongs to a
        /// property marked NonEssential. The label text set here is replaced by the constructor's
        /// resource text.
        /// </summary>
        void InitializeComponent()
        {
            propertyGrid = new BasePropertyGrid();
            emptyParametersList = new Label();
            this.SuspendLayout();
            this.propertyGrid.CommandsVisibleIfAvailable = false;
            this.propertyGrid.Dock = DockStyle.Fill;
            this.propertyGrid.LocalizableSelectedObject = null;
            this.propertyGrid.Location = new Point(0, 0);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.PropertySort = PropertySort.Categorized;
            this.propertyGrid.Size = new Size(357, 376);
            this.propertyGrid.TabIndex = 0;
            this.propertyGrid.ToolbarVisible = false;
            propertyGrid.OnCopy += new EventHandler(PropertyGrid_OnCopy);
            propertyGrid.OnPaste += new EventHandler(PropertyGrid_OnPaste);
            propertyGrid.ExtendOnPaste += (s, e) =>
            {
                var paramValuesStorage = parametersRootNode.JavaScriptParametersValuesStorage;
                var propertyDescriptorCollection = parametersRootNode.GetProperties();
                var nonEssAttr = new WelreRio.SqlServer.SSIS.Attributes.NonEssentialAttribute();

                foreach (System.Collections.DictionaryEntry pair in paramValuesStorage.ParametersValues)
                {
                    if (!string.IsNullOrEmpty(pair.Value?.ToString()))
                    {
                        var propDesc = propertyDescriptorCollection.Find(pair.Key.ToString(), true);
                        if (propDesc != null && propDesc.Attributes.Contains(nonEssAttr))
                        {
                            e.ShouldExtend = true;
                            return;
                        }
                    }
                }
                e.ShouldExtend = false;
            };
            //
            // emptyParametersList
            //
            this.emptyParametersList.Dock = DockStyle.Fill;
            this.emptyParametersList.Location = new Point(0, 0);
            this.emptyParametersList.Name = "emptyParametersList";
            this.emptyParametersList.Size = new Size(357, 376);
            this.emptyParametersList.TabIndex = 1;
            this.emptyParametersList.Text = "There are no parameters.";
            this.emptyParametersList.TextAlign = ContentAlignment.MiddleCenter;

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.emptyParametersList);
            this.Controls.Add(this.propertyGrid);
            this.Font = new Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            this.Name = "JavaScriptParametersView";
            this.Size = new Size(357, 376);
            this.ResumeLayout(false);

        }

        TaskHost taskHost;
        BasePropertyGrid propertyGrid;
        JavaScriptParametersValuesStorage parametersStorage;
        JavaScriptSetupParametersNode parametersRootNode;
        IDtsConnectionService connectionService;
        IContainer components;
        Label emptyParametersList;
    }
}
