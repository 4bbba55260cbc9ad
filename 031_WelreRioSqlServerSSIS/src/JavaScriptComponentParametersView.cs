/*
 * Hosts a property grid for the parameters that a component's JavaScript declares, as one view of
 * a task editor. OnInitialize stores the TaskHost and the connection service, then calls
 * RefreshParameters. That builds a JavaScriptParametersComponentStorage from ComponentStorage's
 * code and saved values, wraps it in a JavaScriptSetupParametersNode and shows the node in the
 * grid. Component and ComponentStorage are read during that call, so both must be assigned before
 * OnInitialize. Grid copy and paste move the values as XML, and OnCommit writes ParametersValues
 * back to the component's metadata.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Design;
using System.ComponentModel;
using System.Drawing.Design;
using System.Data.Common;
using System.Drawing;
using Microsoft.DataTransformationServices.Design;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class JavaScriptComponentParametersView : UserControl, Microsoft.DataTransformationServices.Controls.IDTSTaskUIView
    {
        /// <summary>
        /// Backing field of ComponentStorage; this class never sets it, so it holds whatever the
        /// host assigned.
        /// </summary>
        JavaScriptComponentStorage taskStorageObject = null;
        JavaScriptComponent taskObject = null;
        Microsoft.SqlServer.Dts.Runtime.TaskHost taskHost = null;
        BasePropertyGrid propGrid = null;
        /// <summary>
        /// Raised with this view as sender and null args after each refresh or paste, and re-raised
        /// with the node's own sender and args when the setup node validates.
        /// </summary>
        public event EventHandler OnValidateParameter;
        JavaScriptParametersComponentStorage parametersStorage = null;
        JavaScriptSetupParametersNode setupTaskNode = null;
        IDtsConnectionService connectionService = null;
        private IContainer components = null;
        private Label contentLabel;

        public JavaScriptComponentParametersView()
        {
            // 
            // Initialize the UI components and connect with taskObject 
            // 
            InitializeComponent();
            contentLabel.Text = Res.JavaScriptCommon.EmptyParametersMessage;
        }

        public void RefreshParameters()
        {
            // A new storage object is built on every call, and the previous storage and
            // setupTaskNode are dropped; connectionService comes from OnInitialize and must be
            // non-null here.
            parametersStorage = new JavaScriptParametersComponentStorage(
                ComponentStorage.JavaScriptCode,
                ComponentStorage.ParametersValues,
                null, 
                connectionService.GetConnections(),
                Component,
                true);

            var executionHelper = parametersStorage.ExecutionHelper;
            // With no execution helper, variable setup and the design-mode flag are skipped, but a
            // node is still built and shown.
            if (executionHelper != null)
            {
                var variablesCollection = Utils.CreateVariableDispenser(Component.VariableDispenser);
                executionHelper.SetupVariables(variablesCollection);

                (executionHelper.RootObject as JavaScriptComponentGlobals).IsDesignMode = true;
            }

            setupTaskNode = new JavaScriptSetupParametersNode(taskHost, parametersStorage);
            // Metadata is rebuilt, then validated, then values are copied;
            // ResetParameterValuesFromXml repeats these three steps after a paste.
            parametersStorage.ReinitializeMetadata();
            parametersStorage.Validate();
            parametersStorage.CopyValues();

            // Handlers are attached to the new node only; the old node is simply no longer
            // referenced by this view.
            setupTaskNode.OnValidate += SetupTaskNode_OnValidate;
            setupTaskNode.OnGetProperties += SetupTaskNode_OnGetProperties;

            // Old values are removed only when the script loaded without an exception, so a script
            // that fails to load keeps its saved values.
            if (parametersStorage.ExceptionOnLoad == null)
            {
                setupTaskNode.RemoveOldValues();
            }

            BuildContainer();
            // Listeners are notified only after the grid shows the new node.
            propGrid.LocalizableSelectedObject = setupTaskNode;
            if(this.OnValidateParameter != null)
                this.OnValidateParameter(this, null);
        }

        public JavaScriptParametersComponentStorage ParametersStorage { get { return parametersStorage; } }
        /// <summary>
        /// The null-conditional chain gives null before the first refresh or when the storage has
        /// no execution helper.
        /// </summary>
        public string ScriptTitle { get { return parametersStorage?.ExecutionHelper?.Title; } }
        public string ScriptDescription { get { return parametersStorage?.ExecutionHelper?.Description; } }
        public string ScriptDocumentation { get { return parametersStorage?.ExecutionHelper?.Documentation; } }

        /// <summary>
        /// A null taskObject throws ArgumentNullException and null connections throws
        /// ApplicationException, both before any field is set.
        /// </summary>
        public void OnInitialize(IDTSTaskUIHost host, TreeNode taskTreeNode, object taskObject, object connections)
        {
            // 
            // Validate and save references to the objects 
            // 
            if (taskObject == null)
            {
                throw new ArgumentNullException("taskObject", Res.Common.CantInitializeToNull);
            }
            else if (connections == null)
            {
                throw new ApplicationException(String.Format(Res.Common.CantAccess, "connections"));
            }

            // A direct cast, so a non-TaskHost object throws InvalidCastException; connections
            // uses as, so a wrong type gives null.
            this.taskHost = (Microsoft.SqlServer.Dts.Runtime.TaskHost)taskObject;
            connectionService = connections as IDtsConnectionService;

            RefreshParameters();
        }

        public void OnValidate(ref bool isValid, ref string message)
        {
            // Always reports valid with no message, so this method never stops the user from
            // leaving the view.
            message = null; //Error will be shown on click of Ok button.
            isValid = true;
        }

        /// <summary>
        /// Implementation of the OnSelection Notification
        /// for the view.
        /// In OnSelection Method of the View (UI Parameter Editor) user has to enable the properties 
        /// of the containing control so that the properties are only visible when the user navigate to the tab
        /// when this control is being used to set the properties for different control.
        /// </summary>
        public void OnSelection()
        {
            propGrid.ToolbarVisible = true;
            propGrid.ShowExpandOptions = setupTaskNode.HasNonEssential;
            propGrid.ShowCopyPasteOptions = true;
            propGrid.Refresh();
        }

        public void OnLoseSelection(ref bool isValid, ref string message)
        {

        }

        public void OnCommit(object taskObject)
        {
            // Copies ParametersValues into a SerializableDictionary and stores its serialized form
            // in the custom property "ParametersValuesProperty".
            PipelineUtils.GetComponentProperty(Component.ComponentMetaData, "ParametersValuesProperty").Value = Utils.SerializeObject(new SerializableDictionary<string, object>(ComponentStorage.ParametersValues),null);
        }

        #region Fields
        public TaskHost TaskHost { get { return taskHost; } }
        /// <summary>
        /// Errors, ExceptionOnLoad and HasParameters read setupTaskNode, so they work only after
        /// RefreshParameters has run.
        /// </summary>
        public List<string> Errors { get { return setupTaskNode.Errors; } }
        public Exception ExceptionOnLoad { get { return setupTaskNode.ExceptionOnLoad; } }
        public bool HasParameters { get { return setupTaskNode.GetProperties().Count > 0; } }
        public bool ShowMappings { get { return parametersStorage.ShowMappings; } }

    #endregion

        private void SetupTaskNode_OnValidate(object sender, EventArgs e)
        {
            if(this.OnValidateParameter!=null)
                this.OnValidateParameter(sender, e);
        }

        /// <summary>
        /// Applies the same toolbar settings as OnSelection, but without the Refresh call.
        /// </summary>
        private void SetupTaskNode_OnGetProperties(object sender, EventArgs e)
        {
            propGrid.ToolbarVisible = true;
            propGrid.ShowExpandOptions = setupTaskNode.HasNonEssential;
            propGrid.ShowCopyPasteOptions = true;
        }

        public JavaScriptComponentStorage ComponentStorage
        {
            get
            {
                return taskStorageObject;
            }
            set
            {
                taskStorageObject = value;
            }
        }

        public JavaScriptComponent Component
        {
            get
            {
                return taskObject;
            }
            set
            {
                taskObject = value;
            }
        }

        private void BuildContainer()
        {
            // contentLabel is added to Controls before propGrid, which puts it in front, and both
            // fill the view, so the message covers the grid exactly when there are no parameters.
            contentLabel.Visible = !HasParameters;
        }

        void copyStripMenuItem_Click(object sender, EventArgs e)
        {
            string parametersValuesAsXml = parametersStorage.GetParametersValuesAsXml();
            if (!String.IsNullOrWhiteSpace(parametersValuesAsXml))
            {
                Clipboard.SetText(parametersValuesAsXml);
            }
        }

        void pasteStripMenuItem_Click(object sender, EventArgs e)
        {
            // Snapshot taken before the paste, so the catch can put the old values back.
            string parametersValuesAsXml = parametersStorage.GetParametersValuesAsXml();

            try
            {
                ResetParameterValuesFromXml(Clipboard.GetText());
            }
            catch (Exception ex)
            {
                //Error - reset parameters values
                ScriptUtils.ShowErrorForm(ex, Component.ComponentMetaData.Name, Res.JavaScriptComponent.ExceptionWindowTitle, false);
                // If this restore throws as well, the exception leaves the handler.
                ResetParameterValuesFromXml(parametersValuesAsXml);
            }
        }

        /// <summary>
        /// Works on the existing storage and node, so propGrid keeps its selected object and only
        /// the label and listeners are updated.
        /// </summary>
        private void ResetParameterValuesFromXml(string xml)
        {
            parametersStorage.PasteFromClipboard(xml);
            parametersStorage.ReinitializeMetadata();
            parametersStorage.Validate();
            parametersStorage.CopyValues();

            if (parametersStorage.ExceptionOnLoad == null)
            {
                setupTaskNode.RemoveOldValues();
            }

            BuildContainer();
            if (this.OnValidateParameter != null)
                this.OnValidateParameter(this, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid toolbar starts hidden and is switched on in OnSelection or when the node's
        /// properties are requested.
        /// </summary>
        private void InitializeComponent()
        {
            this.propGrid = new BasePropertyGrid();
            this.contentLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // propGrid
            // 
            this.propGrid.CommandsVisibleIfAvailable = false;
            this.propGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propGrid.LocalizableSelectedObject = null;
            this.propGrid.Location = new System.Drawing.Point(0, 0);
            this.propGrid.Name = "propGrid";
            this.propGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propGrid.Size = new System.Drawing.Size(357, 376);
            this.propGrid.TabIndex = 0;
            this.propGrid.ToolbarVisible = false;
            this.propGrid.OnCopy += copyStripMenuItem_Click;
            this.propGrid.OnPaste += pasteStripMenuItem_Click;
            // 
            // contentLabel
            // 
            this.contentLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contentLabel.Location = new System.Drawing.Point(0, 0);
            this.contentLabel.Name = "contentLabel";
            this.contentLabel.Size = new System.Drawing.Size(357, 376);
            this.contentLabel.TabIndex = 1;
            this.contentLabel.Text = "label1";
            this.contentLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // JavaScriptComponentParametersView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.contentLabel);
            this.Controls.Add(this.propGrid);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "JavaScriptComponentParametersView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);

        }
    }
}
