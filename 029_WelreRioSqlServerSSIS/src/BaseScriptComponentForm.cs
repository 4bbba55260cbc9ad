/*
 * Abstract editor form for a pipeline component, with Setup, Mappings and Advanced tabs; derived
 * classes supply the Setup view and fill the Mappings tab. The constructor stores the component,
 * task host, service provider and refresh flag before calling InitializeComponent.
 * InitializeComponent reads those fields and calls the abstract _CreateParamsView, so that
 * override runs before the derived constructor body.
 */
using System;
using System.Windows.Forms;

using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Runtime;

using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
    internal abstract class BaseScriptComponentForm : BaseComponentForm
    {
        private Microsoft.SqlServer.Dts.Pipeline.PipelineComponent m_pipelineComponent;

        protected TabControl tabControl;
        protected TabPage tabSetup;
        protected TabPage tabMappings;
        protected TabPage tabAdvanced;

        protected System.Windows.Forms.Control connectionsCtrl;
        protected System.Windows.Forms.Button buttonDesignScript;

        protected System.Windows.Forms.ToolTip m_tooltip;
        protected string m_designScriptText;
        protected TaskHost m_taskHost;
        protected System.IServiceProvider m_serviceProvider;
        protected DataFlowMappingControl m_mappingPage;
        protected bool m_allowMappingsRefresh;

        protected abstract UserControl _CreateParamsView();
        protected abstract void _SetupMappingsTab();

        public BaseScriptComponentForm(BaseScriptComponentUI mainUI, PipelineComponent comp, bool allowMappingsRefresh = true)
        {
            m_pipelineComponent = comp;
            m_taskHost = mainUI.GetTaskHost();
            // Reads the ServiceProvider property of mainUI through a reflection helper.
            m_serviceProvider = (System.IServiceProvider)UtilsUI.GetProperty(mainUI, "ServiceProvider");
            m_allowMappingsRefresh = allowMappingsRefresh;

            InitializeComponent();
        }

        public DataFlowMappingControl MappingsPage
        {
            get
            {
                return m_mappingPage;
            }
        }

        /// <summary>
        /// When refresh is allowed, the Mappings refresh handler clears the external metadata
        /// columns of input 0 and then calls _SetupMappingsTab.
        /// </summary>
        protected void InitializeComponent()
        {
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabSetup = new System.Windows.Forms.TabPage();
            this.tabMappings = new System.Windows.Forms.TabPage();
            this.tabAdvanced = new System.Windows.Forms.TabPage();

            UserControl oParamsView = _CreateParamsView();
            m_mappingPage = new DataFlowMappingControl(m_allowMappingsRefresh, false);

            tabControl.SuspendLayout();
            this.SuspendLayout();

            this.tabControl.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            this.tabControl.Controls.Add(this.tabSetup);
            this.tabControl.Controls.Add(this.tabMappings);
            this.tabControl.Controls.Add(tabAdvanced);
            this.tabControl.Location = new System.Drawing.Point(16, 60);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(540, 340);
            this.tabControl.TabIndex = 3;
            this.tabControl.Selected += tabControl_Selected;
            //
            // tabSetup
            //
            this.tabSetup.Location = new System.Drawing.Point(4, 22);
            this.tabSetup.Name = "tabSetup";
            this.tabSetup.Padding = new System.Windows.Forms.Padding(3);
            this.tabSetup.Size = new System.Drawing.Size(532, 340);
            this.tabSetup.TabIndex = 4;
            this.tabSetup.Text = "Setup";
            this.tabSetup.UseVisualStyleBackColor = true;
            this.tabSetup.Controls.Add(oParamsView);
            //
            // tabMappings
            //
            this.tabMappings.Location = new System.Drawing.Point(4, 22);
            this.tabMappings.Name = "tabMappings";
            this.tabMappings.Padding = new System.Windows.Forms.Padding(3);
            this.tabMappings.TabIndex = 5;
            this.tabMappings.Text = "Mappings";
            this.tabMappings.UseVisualStyleBackColor = true;
            m_mappingPage.InitializePage(tabMappings);
            //
            // tabAdvanced
            //
            tabAdvanced.Location = new System.Drawing.Point(4, 22);
            tabAdvanced.Name = "tabAdvanced";
            tabAdvanced.Padding = new System.Windows.Forms.Padding(3);
            tabAdvanced.Size = new System.Drawing.Size(532, 340);
            tabAdvanced.TabIndex = 6;
            tabAdvanced.Text = "Advanced";
            tabAdvanced.UseVisualStyleBackColor = true;
            //
            // m_mappingPage
            //
            m_mappingPage.Dock = System.Windows.Forms.DockStyle.Fill;
            m_mappingPage.Name = "m_mappingPage";
            if (m_allowMappingsRefresh)
            {
                m_mappingPage.RefreshMappings += delegate(object sender, EventArgs eArgs)
                {
                    m_pipelineComponent.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.RemoveAll();
                    _SetupMappingsTab();
                };
            }

            this.Controls.Add(this.tabControl);
            this.Name = "BaseScriptComponentForm";
            this.Controls.SetChildIndex(this.tabControl, 0);
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Uses reflection to set the non-public instance field OkResult to false on the type three
        /// levels above the runtime type. The call depends on that depth of inheritance.
        /// </summary>
        protected void _DoNotClose()
        {
            this.GetType().BaseType.BaseType.BaseType.InvokeMember(
                "OkResult",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.SetField,
                null, this, new object[] { false });
        }

        protected void _InitMappingsPage()
        {
            m_mappingPage.DoInitialize();
            m_mappingPage.ShowPage();
        }

        /// <summary>
        /// When a usage-type node is selected, clears and reloads the input names. The fixed child
        /// indexes must match the Advanced tab's control layout.
        /// </summary>
        protected virtual void advancedTree_AfterSelect(Object sender, TreeViewEventArgs e)
        {
            if (e.Node != null && e.Node.Tag is DataFlowUsageTypePage) {
                DataFlowUsageTypePage _usage = (DataFlowUsageTypePage)((Panel)tabAdvanced.Controls[0]).Controls[1].Controls[1];
                ((ComboBox)_usage.Controls[2]).Items.Clear();
                
                _usage.InputNames = ComponentHelper.GetInputNames(m_pipelineComponent.ComponentMetaData);
            }
        }

        abstract protected void tabControl_Selected(object sender, TabControlEventArgs e);
    }
}
