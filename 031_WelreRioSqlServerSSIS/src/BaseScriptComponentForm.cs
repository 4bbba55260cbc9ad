/*
 * Lays out SSIS component editor forms with Main, Mappings and Access Mode tabs. A derived class
 * supplies the Main tab's view, the mappings setup and the tab-selection handling, while this base
 * wires up the mapping control and its refresh event. The constructor captures the pipeline
 * component, task host and service provider before it builds the controls.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    internal abstract class BaseScriptComponentForm : BaseComponentForm
    {
        protected System.Windows.Forms.TabControl tabControl;
        protected System.Windows.Forms.TabPage tabSetup;
        protected System.Windows.Forms.TabPage tabMappings;
        protected System.Windows.Forms.TabPage tabAdvanced;
        protected System.Windows.Forms.Control connectionsCtrl;

        protected System.Windows.Forms.Button buttonDesignScript;
        protected System.Windows.Forms.ToolTip m_tooltip;

        protected string m_designScriptText;
        private PipelineComponent m_dataflowTask;

        protected TaskHost m_taskHost;

        protected IServiceProvider m_serviceProvider;

        protected DataFlowMappingControl m_mappingPage;
        protected bool m_allowMappingsRefresh;

        /// <summary>
        /// Stores allowMappingsRefresh before InitializeComponent because that method reads it. The
        /// abstract _CreateParamsView also runs from here, before any derived constructor body, so
        /// overrides cannot rely on fields set there.
        /// </summary>
        public BaseScriptComponentForm(BaseScriptComponentUI baseScriptUI, PipelineComponent pipelineComponent, bool allowMappingsRefresh = true)
            : base()
        {
            m_dataflowTask = pipelineComponent;
            m_taskHost = baseScriptUI.GetTaskHost();
            m_serviceProvider = (IServiceProvider)UtilsUI.GetProperty(baseScriptUI, "ServiceProvider");
            m_allowMappingsRefresh = allowMappingsRefresh;

            InitializeComponent();
        }

        public DataFlowMappingControl MappingsPage
        {
            get { return m_mappingPage; }
        }

        protected void InitializeComponent()
        {
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabSetup = new System.Windows.Forms.TabPage();
            this.tabMappings = new System.Windows.Forms.TabPage();
            this.tabAdvanced = new System.Windows.Forms.TabPage();

            UserControl paramsView = _CreateParamsView();

            this.m_mappingPage = new DataFlowMappingControl(m_allowMappingsRefresh, false);
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            //
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tabSetup);
            this.tabControl.Controls.Add(this.tabMappings);
            this.tabControl.Controls.Add(this.tabAdvanced);
            this.tabControl.Location = new System.Drawing.Point(16, 60);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(540, 340);
            this.tabControl.TabIndex = 3;
            this.tabControl.Selected += new System.Windows.Forms.TabControlEventHandler(tabControl_Selected);
            // 
            // tabSetup
            // 
            this.tabSetup.Location = new System.Drawing.Point(4, 22);
            this.tabSetup.Name = "tabSetup";
            this.tabSetup.Padding = new System.Windows.Forms.Padding(3);
            this.tabSetup.Size = new System.Drawing.Size(532, 340);
            this.tabSetup.TabIndex = 4;
            this.tabSetup.Text = "Main";
            this.tabSetup.UseVisualStyleBackColor = true;
            this.tabSetup.Controls.Add(paramsView);
            // 
            // tabMappings
            // 
            this.tabMappings.Location = new System.Drawing.Point(4, 22);
            this.tabMappings.Name = "tabMappings";
            this.tabMappings.Padding = new System.Windows.Forms.Padding(3);
            this.tabMappings.TabIndex = 5;
            this.tabMappings.Text = "Mappings";
            this.tabMappings.UseVisualStyleBackColor = true;

            this.m_mappingPage.InitializePage(tabMappings);
            // 
            // tabAdvanced
            // 
            this.tabAdvanced.Location = new System.Drawing.Point(4, 22);
            this.tabAdvanced.Name = "tabAdvanced";
            this.tabAdvanced.Padding = new System.Windows.Forms.Padding(3);
            this.tabAdvanced.Size = new System.Drawing.Size(532, 340);
            this.tabAdvanced.TabIndex = 6;
            this.tabAdvanced.Text = "Access Mode";
            this.tabAdvanced.UseVisualStyleBackColor = true;

            ((System.Windows.Forms.Control)this.m_mappingPage).Dock = System.Windows.Forms.DockStyle.Fill;
            ((System.Windows.Forms.Control)this.m_mappingPage).Name = "mappingsCtrl";

            if (m_allowMappingsRefresh)
                m_mappingPage.RefreshMappings += new EventHandler(BC_RefreshMappings);

            //
            // BaseScriptComponentForm
            // 
            this.Controls.Add(this.tabControl);
            this.Name = "BaseScriptComponentForm";
            this.Controls.SetChildIndex(this.tabControl, 0);
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        protected abstract UserControl _CreateParamsView();

        /// <summary>
        /// Sets the non-public field ModalResult to false by reflection on the class three levels
        /// up the hierarchy, so the lookup depends on that exact inheritance depth.
        /// </summary>
        protected void _DoNotClose()
        {
            this.GetType().BaseType.BaseType.BaseType.InvokeMember("ModalResult",
                BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Instance,
                null, this, new object[] { false });
        }

        protected void _InitMappingsPage()
        {
            m_mappingPage.DoInitialize();
            m_mappingPage.ShowPage();
        }

        protected abstract void _SetupMappingsTab();

        protected abstract void tabControl_Selected(object sender, TabControlEventArgs e);

        /// <summary>
        /// Whenever a node tagged with a usage-type page is selected, clears that page's input
        /// column list and reloads input names from the component metadata. The page is found
        /// through the nested control names rightPanel, advancedPanel and advancedUsageType.
        /// </summary>
        protected virtual void advancedTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node != null && e.Node.Tag is Microsoft.DataTransformationServices.DataFlowUI.DataFlowUsageTypePage)
            {
                Microsoft.DataTransformationServices.DataFlowUI.DataFlowUsageTypePage dataFlowUsageTypePage =
                    (Microsoft.DataTransformationServices.DataFlowUI.DataFlowUsageTypePage)((Panel)tabAdvanced.Controls["rightPanel"]).Controls["advancedPanel"].Controls["advancedUsageType"];

                ((ComboBox)((Control)dataFlowUsageTypePage).Controls["inputColumnCombo"]).Items.Clear();

                //load inputs
                dataFlowUsageTypePage.InputNames = ComponentHelper.GetInputNames(
                    m_dataflowTask.ComponentMetaData);
            }
        }

        /// <summary>
        /// Clears the external metadata columns of the first input, which must exist, and then lets
        /// the derived class rebuild the mappings tab.
        /// </summary>
        private void BC_RefreshMappings(object sender, System.EventArgs e)
        {
            this.m_dataflowTask.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.RemoveAll();
            _SetupMappingsTab();
        }
    }
}
