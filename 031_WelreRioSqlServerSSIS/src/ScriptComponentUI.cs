/*
 * Supplies the SSIS designer editor for a Script component. EditImpl wraps the component's managed
 * host in a ScriptDesignProvider, checks that the component can be edited, and fills a
 * ScriptComponentForm with mapping, input-column, input/output, script and connections pages
 * before showing it modally. The page events are handled by delegates that turn grid actions into
 * changes on the component metadata, and failures are passed to ReportError instead of being
 * thrown. The script page's design, close and save events go to the ScriptDesignProvider. That
 * provider picks a C# or VB code generator from the ScriptLanguage property, builds a new VSTA
 * project or reloads the existing one, and opens the IDE. The metadata is patched through a
 * wrapper before the pages are built, and the saved copy is patched back in a finally block once
 * the dialog closes.
 */
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Management.UI;
using Microsoft.SqlServer.VSTAHosting;
using System;
using System.ComponentModel;
using Microsoft.CSharp;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.VsIntegration;
using Microsoft.VisualBasic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;


namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Provides support for designing the Script component in the SSIS designer.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ScriptComponentUI : BaseScriptComponentUI
    {

        /// <summary>
        /// Runs once, before the first use of ScriptComponentUI. If any type initializer it forces
        /// throws, the exception surfaces as a TypeInitializationException on ScriptComponentUI
        /// itself.
        /// </summary>
        static ScriptComponentUI()
        {
            // Prevent VSA JIT compiler exception.
            // Enforce loading of all inner used UI classes before AddPagesToForm because otherwise the nested classe's type initializers could lead to an exception in the JIT compiler.
            Type[] types = Utils.GetLoadedTypes(Assembly.GetExecutingAssembly());
            // RunClassConstructor does no further work for a type whose initializer has already
            // run. Types with no static initializer pass through without effect.
            foreach (Type type in types)
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        }

        /// <summary>
        /// Assigned in EditImpl from the managed host. The ScriptLink check in the metadata handler
        /// and the design, close and save handlers all read its Component, so they depend on
        /// EditImpl having run first.
        /// </summary>
        private ScriptDesignProvider m_scriptDesignProvider;
        /// <summary>
        /// The result of patching the metadata with the wrapper. EditImpl hands it back to
        /// _PatchComponentMetadata in its finally block after the dialog closes.
        /// </summary>
        private IDTSComponentMetaData100 m_metadataCopy;

        /// <summary>Initializes a new instance of the ScriptComponentUI class.</summary>
        public ScriptComponentUI()
        {
        }

        /// <summary>Adds the customized pages to the form used to configure a Script component.</summary>
        /// <param name="form">The form used to configure the Script component.</param>
        protected override void AddPagesToForm(Microsoft.DataTransformationServices.DataFlowUI.DataFlowComponentForm form)
        {
            // Resets the error state so that any error reported below comes from this call.
            this.ClearError();
            try
            {
                // Turns off single-page mode so that the five pages added below can be shown
                // together.
                form.SinglePage = false;

                form.Text = Res.ScriptComponentPlus.Title;
                form.Description = Res.ScriptComponentPlus.DescriptionUI;

                // Every page that receives metadataWrapper works on the metadata through it, so
                // its Handler sees those operations before they are applied.
                ComponentMetadataWrapper metadataWrapper = new ComponentMetadataWrapper(this.ComponentMetadata);
                metadataWrapper.Handler += 
                    delegate(object sender, ComponentMetadataWrapper.WrapperEventArgs e)
                    {
                        // Frame 1 is the method that invoked this handler. Its declaring type's
                        // simple name and its method name decide whether the operation is
                        // rejected.
                        StackFrame sf = new StackFrame(1/*caller*/);
                        MethodBase myMethod = sf.GetMethod();
                        // Only components whose ScriptLink is non-empty are guarded. For unlinked
                        // components every wrapped operation passes through.
                        if (!String.IsNullOrEmpty(m_scriptDesignProvider.Component.ScriptLink))
                        {
                            String methodOwner = myMethod.DeclaringType.Name;
                            String method = myMethod.Name;
                            // Matching uses simple type names. For example, a call to
                            // SetComponentTypeSubType from DataFlowComponentPropertiesPage on a
                            // linked component throws, while a call to SetComponentVersion from
                            // that same type passes, because SetComponentVersion is only listed
                            // for DataFlowColumnPropertiesPage.
                            if ((methodOwner == "DataFlowColumnPropertiesPage" && (method == "SetProductCatalogInformation" || method == "SetComponentVersion" || method == "SetComponentTypeSubType"))
                                || (methodOwner == "DataFlowComponentPropertiesPage" && method == "SetComponentTypeSubType")
                                || (methodOwner == "DesignTimeProperties" && method == "SetComponentTypeSubType"))
                            {
                                throw new ApplicationException(Res.ScriptComponentPlus.FailedModifyLinkedComponent);
                            }
                        }

                        // Every call that is not rejected above returns false.
                        return false;
                    };

                // Must run before the pages that use metadataWrapper are created. The returned
                // copy is kept in m_metadataCopy for restoring in EditImpl.
                this.m_metadataCopy = this._PatchComponentMetadata(metadataWrapper);

                // Pages are added in this sequence: mapping, input columns, inputs and outputs,
                // script, connections.
                this._AddMappingPage(form);
                this._AddInputColumnsPage(form);

                DataFlowColumnPropertiesPageEx columnsPage = new DataFlowColumnPropertiesPageEx();
                // Initialized with the wrapper rather than the raw metadata, so column edits from
                // this page go through the linked-component check.
                columnsPage.Init(metadataWrapper, this.DesigntimeComponent, this.ServiceProvider);
                columnsPage.TreeView.EnableSynchronousInputID = true; // Script has one mandatory input that can be synchronous
                columnsPage.DtsDesignMode = this.DesignMode;
                columnsPage.ServiceProvider = this.ServiceProvider;
                
                columnsPage.Description = Res.ScriptComponentPlus.ColumnPropertiesPageDescription;
                columnsPage.AutoScaleMode = AutoScaleMode.Inherit;
                HighDpiHelper.ReverseScale((BaseComponentForm)form, columnsPage);
                form.AddPage(Res.ScriptComponentPlus.InputOutputPageName, columnsPage);

                DataFlowComponentPropertiesPage scriptPage = new DataFlowComponentPropertiesPage();
                // The property grid on the script page edits the wrapper returned by
                // GetPipelinePropertiesWrapper, not ComponentMetadata directly.
                scriptPage.SelectedObject = this.GetPipelinePropertiesWrapper();
                // Register a handler for the DesignScript event to show and display the script code
                // in the VSTA IDE.
                scriptPage.DesignScript += new DesignScriptEventHandler(OnDesignScript);
                // Register a handler for the CloseScript event to close the script code window when it 
                // is open and the user presses OK on the parent dialog box of the Script component.
                scriptPage.CloseScript += new CloseScriptEventHandler(this.OnCloseScript);
                scriptPage.AutoScaleMode = AutoScaleMode.Inherit;
                HighDpiHelper.ReverseScale((BaseComponentForm)form, scriptPage);
                form.AddPage(Res.ScriptComponentPlus.ScriptPageName, scriptPage);

                DataFlowComponentConnectionsPage cPage = new DataFlowComponentConnectionsPage();
                // Receives the same metadata wrapper as the columns page, so the handler above
                // also sees changes made from the connections page.
                cPage.Initialize(this.ServiceProvider, this.Connections, metadataWrapper);

                scriptPage.AutoScaleMode = AutoScaleMode.Inherit;
                HighDpiHelper.ReverseScale((BaseComponentForm)form, cPage);
                form.AddPage(Res.ScriptComponentPlus.ConnectionsPageName, cPage);

                // Saves the VSTA project when the script page raises SaveScript. A null Component
                // and any exception from the save are both wrapped in CouldNotSaveVSTAProject with
                // a help context and reported, so nothing propagates into the page.
                scriptPage.SaveScript += delegate(object sender, EventArgs e)
                {
                    try
                    {
                        if (this.m_scriptDesignProvider.Component == null)
                        {
                            ApplicationException ex = new ApplicationException(Res.ScriptComponentPlus.ScriptComponentUINotPropertyInitialized);
                            SqlExceptionMessageBox.SetHelpContext(ex, typeof(ScriptComponentUI).FullName, "SSIS_PROPID_SCRIPT_DESIGN_SCRIPT_CLICK");
                            throw ex;
                        }
                        this.m_scriptDesignProvider.SaveScriptProject();
                    }
                    catch (Exception ex)
                    {
                        Exception wrapped = new ApplicationException(Res.ScriptComponentPlus.CouldNotSaveVSTAProject, ex);
                        SqlExceptionMessageBox.SetHelpContext(wrapped, typeof(ScriptComponentUI).FullName, "SSIS_PROPID_SCRIPT_SAVE_SCRIPT_CODE_CLICK");
                        this.ReportError(wrapped);
                    }
                };

                // Each page gets its own F1 help keyword, so pressing F1 opens help for whichever
                // page is active.
                form.AssociateF1Keyword((Microsoft.DataTransformationServices.DataFlowUI.IDataFlowComponentPage)columnsPage, "SSIS_HELP_SCRIPT_FLOWPROP_COLUMNS");
                form.AssociateF1Keyword((Microsoft.DataTransformationServices.DataFlowUI.IDataFlowComponentPage)scriptPage, "SSIS_HELP_SCRIPT_FLOWPROP_SCRIPT");
                form.AssociateF1Keyword((Microsoft.DataTransformationServices.DataFlowUI.IDataFlowComponentPage)cPage, "SSIS.Pipeline.Scripting.AdvancedEditor.Connections");

                ((BaseComponentForm)form).SetupDialog();
            }
            catch (Exception ex)
            {
                // An exception at any step stops the remaining pages from being added and skips
                // SetupDialog. It is reported rather than rethrown.
                this.ReportError(ex);
            }
        }

        /// <summary>Used to open the user interface for editing the Script component within the Data Flow task.</summary>
        /// <param name="parentControl">The dialog box used to configure the component.</param>
        /// <returns>true if the properties of the component were successfully edited; otherwise, false.</returns>
        protected override bool EditImpl(IWin32Window parentControl)
        {
            // The as-cast yields null when the designtime component is not managed. In that case
            // no new provider is created here.
            IDTSManagedComponent100 compInfo = base.DesigntimeComponent as IDTSManagedComponent100;
            if (compInfo != null)
            {
                this.m_scriptDesignProvider = new ScriptDesignProvider(compInfo.InnerObject as ScriptComponentHostPlus);
            }

            // When CanEditComponent returns false the dialog is never built, and the method
            // returns false without patching metadata.
            if (this.CanEditComponent())
            {
                // The form receives the provider's host component. The using block disposes the
                // form on every exit path, including the early return for a non-OK result.
                using (ScriptComponentForm form = new ScriptComponentForm(this, this.m_scriptDesignProvider.Component))
                {
                    form.Icon = PipelineUtils.GetComponentIcon(this.ComponentMetadata, this.ServiceProvider);
                    try
                    {
                        this.AddPagesToForm(form);
                        // Only DialogResult.OK makes EditImpl return true. Cancel or closing the
                        // dialog returns false.
                        DialogResult res = DesignUtils.ShowDialog(form, parentControl, this.ServiceProvider);
                        if (res != DialogResult.OK)
                        {
                            return false;
                        }
                    }
                    finally
                    {
                        // Runs after both OK and cancel, and when ShowDialog throws. It patches
                        // the copy saved during AddPagesToForm back into the component.
                        base._PatchComponentMetadata(this.m_metadataCopy);
                    }
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        protected override void OnComponentAdded()
        {
            // The base behaviour runs first. What follows depends on whether the add came from a
            // paste.
            base.OnComponentAdded();
            if (UtilsUI.IsPasteActive(this.ServiceProvider))
            {
                // replacement for inline code in the base function.  Use a uauique VSA project name so that OnComponentAdded() does not find a component with that name.
                IDTSDesigntimeComponent100 component = this.ComponentMetadata.Instantiate();
                // A new project name is only set when instantiation yields a managed component
                // whose inner object is a ScriptComponentHostPlus. Otherwise the pasted component
                // keeps its copied ScriptProjectName.
                IDTSManagedComponent100 managedComponent = component as IDTSManagedComponent100;
                if (component != null && managedComponent != null)
                {
                    ScriptComponentHostPlus host = managedComponent.InnerObject as ScriptComponentHostPlus;
                    if (host != null)
                    {
                        // The cast to ScriptComponentHost calls the base host class's
                        // GetUniqueVSTAProjectName. The result is written to the ScriptProjectName
                        // property of the new instance.
                        string newProjName = ((ScriptComponentHost)host).GetUniqueVSTAProjectName();
                        component.SetComponentProperty("ScriptProjectName", newProjName);
                    }
                }
            }
            else
            {
                // Only a normal add reaches this call. Pasted components skip it.
                this._AskSourceDestTrans();
            }
        }

        /// <summary>
        /// Builds the usage-type grid page for input columns. Each page event is handled by a
        /// delegate that reads or changes the component's inputs, and reports any exception instead
        /// of throwing.
        /// </summary>
        protected void _AddInputColumnsPage(Microsoft.DataTransformationServices.DataFlowUI.DataFlowComponentForm form)
        {
            DataFlowUsageTypePage page = new DataFlowUsageTypePage();
            // Gives the page one entry per input. The event arguments below carry an index into
            // this list.
            page.InputNames = ComponentHelper.GetInputNames(this.ComponentMetadata);
            page.GetAvailableInputColumns += new GetColumnsEventHandler(this.page_GetAvailableInputColumns);
            // Fills the page's output columns from the input selected by e.Index. When the
            // component has no inputs, e.Columns is left as the page set it.
            page.GetOutputColumns += delegate(object sender, GetColumnsEventArgs e)
            {
                ClearError();
                try
                {
                    if (this.ComponentMetadata.InputCollection.Count > 0)
                    {
                        IDTSInput100 input = this.GetInputByIndex(e.Index);

                        e.Columns = this.GetInputColumnInfos(input);
                    }
                }
                catch (Exception ex)
                {
                    ReportError(ex);
                }
            };
            page.GetMappedColumns += new GetMappedColumnsEventHandler(this.page_GetMappedColumns);
            // Renames only columns whose Tag is an IDTSInputColumn100. A virtual input column, or
            // any other tag, leaves the name unchanged.
            page.ChangeOutputColumnName += delegate(object sender, ChangeOutputColumnNameEventArgs e)
            {
                this.ClearError();
                try
                {
                    if (e.DataFlowColumn.Tag is IDTSInputColumn100)
                    {
                        (e.DataFlowColumn.Tag as IDTSInputColumn100).Name = e.NewName;
                    }
                }
                catch (Exception ex)
                {
                    this.ReportError(ex);
                }
            };
            
            // Converts the page's usage choice into a DTSUsageType. ReadOnly maps to UT_READONLY,
            // ReadWrite maps to UT_READWRITE, and every other value, including Ignore, maps to
            // UT_IGNORED.
            page.UseInputColumn += delegate(object sender, UseInputColumnEventArgs e)
            {
                ClearError();
                try
                {
                    // With no inputs the event is dropped, because GetInputByIndex would have
                    // nothing to return.
                    if (this.ComponentMetadata.InputCollection.Count == 0)
                    {
                        return;
                    }
                    IDTSInput100 input = this.GetInputByIndex(e.InputIndex);
                    DTSUsageType usageType = DTSUsageType.UT_IGNORED;
                    if (e.UsageType == UsageTypeEnum.ReadOnly)
                    {
                        usageType = DTSUsageType.UT_READONLY;
                    }
                    else if (e.UsageType == UsageTypeEnum.ReadWrite)
                    {
                        usageType = DTSUsageType.UT_READWRITE;
                    }
                    this.UseInputColumn(input, e.DataFlowColumn, usageType);
                }
                catch (Exception ex)
                {
                    this.ReportError(ex);
                }
            };
            // Does the reverse mapping for display, from the virtual column's UsageType to the
            // page's enum.
            page.GetUsageType += delegate(object sender, UseInputColumnEventArgs e)
            {
                ClearError();
                try
                {
                    if (e.DataFlowColumn.Tag is IDTSVirtualInputColumn100)
                    {
                        DTSUsageType usageType = (e.DataFlowColumn.Tag as IDTSVirtualInputColumn100).UsageType;
                        switch (usageType)
                        {
                            case DTSUsageType.UT_READONLY:
                                {
                                    e.UsageType = UsageTypeEnum.ReadOnly;
                                    return;
                                }
                            case DTSUsageType.UT_READWRITE:
                                {
                                    e.UsageType = UsageTypeEnum.ReadWrite;
                                    return;
                                }
                            // UT_IGNORED breaks out of the switch to the Ignore assignment below.
                            // A value outside the three known ones returns and leaves e.UsageType
                            // unchanged.
                            case DTSUsageType.UT_IGNORED:
                                {
                                    break;
                                }
                            default:
                                {
                                    return;
                                }
                        }
                        e.UsageType = UsageTypeEnum.Ignore;
                    }
                }
                catch (Exception ex)
                {
                    this.ReportError(ex);
                }
            };
            // Creates the grid's output entry for a virtual input column. If the column is already
            // an input column it is renamed to the requested name and wrapped; otherwise a
            // name-only DataFlowObject is returned.
            page.CreateAndMapOutputColumn += delegate(object sender, CreateAndMapOutputColumnEventArgs e)
            {
                this.ClearError();
                try
                {
                    if (this.ComponentMetadata.InputCollection.Count == 0)
                    {
                        return;
                    }
                    if (e.DataFlowColumn.Tag is IDTSVirtualInputColumn100)
                    {
                        // e.OutputIndex is passed to GetInputByIndex, so the page's output index
                        // is used to select an input.
                        IDTSInput100 input = this.GetInputByIndex(e.OutputIndex);
                        IDTSVirtualInputColumn100 column = e.DataFlowColumn.Tag as IDTSVirtualInputColumn100;
                        IDTSInputColumn100 inputCol = this.GetInputColumnByLineageId(column.LineageID, input);
                        if (inputCol != null)
                        {
                            // Example: virtual column lineage 42 is found as input column "Amount"
                            // and e.NewName is "Total". The column is renamed to "Total" and
                            // wrapped. If no input column has lineage 42, the result is a
                            // DataFlowObject named "Total" with no column attached.
                            if (inputCol.Name != e.NewName)
                            {
                                inputCol.Name = e.NewName;
                            }
                            e.OutputColumn = new DataFlowObject(inputCol.Name, inputCol);
                        }
                        else
                        {
                            e.OutputColumn = new DataFlowObject(e.NewName);
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.ReportError(ex);
                }
            };
            page.GridColumnTooltipDataNeeded += new GridColumnTooltipDataNeededEventHandler(this.GridColumnTooltipDataNeeded);
            page.AutoScaleMode = AutoScaleMode.Inherit;
            HighDpiHelper.ReverseScale((BaseComponentForm)form, page);
            // The top padding is scaled by the form's DPI factor and truncated by the int cast.
            // For example, a padding of 5 at a scale of 1.25 gives 6.25, which becomes 6.
            page.DockPadding.Top = (int)(page.DockPadding.Top * HighDpiHelper.GetDpiScale(form));

            // Depends on child controls named "dataFlowGridView1" and "comboEditor" inside the
            // page.
            var cmbSource =  page.Controls["dataFlowGridView1"].Controls["comboEditor"];
             (cmbSource as ComboBox).Location  = new System.Drawing.Point((int)((cmbSource as ComboBox).Location.X * 0.99), 0);

            form.AddPage(Res.ScriptComponentPlus.InputColumnsPageName, page);
            // Ties this page to its own help keyword, just as the other pages are tied to theirs
            // in AddPagesToForm.
            form.AssociateF1Keyword((Microsoft.DataTransformationServices.DataFlowUI.IDataFlowComponentPage)page, "SSIS_HELP_SCRIPT_FLOWPROP_INPUTCOLS");
        }

        /// <summary>
        /// Returns true only when CloseIDE completes. A null Component, or any failure while
        /// closing, is wrapped in CouldNotCloseVsaIDE and reported, and the method returns false.
        /// </summary>
        private bool OnCloseScript(object sender, EventArgs e)
        {
            this.ClearError();
            try
            {
                if (this.m_scriptDesignProvider.Component != null)
                {
                    this.m_scriptDesignProvider.CloseIDE();
                }
                else
                {
                    ApplicationException ex = new ApplicationException(Res.ScriptComponentPlus.ScriptComponentUINotPropertyInitialized);
                    SqlExceptionMessageBox.SetHelpContext(ex, typeof(ScriptComponentUI).FullName, "SSIS_PROPID_SCRIPT_CLOSE_SCRIPT_CODE_CLICK");
                    throw ex;
                }
                return true;
            }
            catch (Exception ex)
            {
                Exception wrapped = new ApplicationException(Res.ScriptComponentPlus.CouldNotCloseVsaIDE, ex);
                SqlExceptionMessageBox.SetHelpContext(wrapped, typeof(ScriptComponentUI).FullName, "SSIS_PROPID_SCRIPT_CLOSE_SCRIPT_CODE_CLICK");
                this.ReportError(wrapped);
            }
            return false;
        }

        /// <summary>
        /// Opens the VSTA IDE for the script. A null Component, or any exception from ShowIDE, such
        /// as an unsupported ScriptLanguage, is wrapped in CouldNotShowVsaIDE and reported.
        /// </summary>
        private void OnDesignScript(object sender, EventArgs e)
        {
            this.ClearError();
            try
            {
                if (this.m_scriptDesignProvider.Component == null)
                {
                    ApplicationException ex = new ApplicationException(Res.ScriptComponentPlus.ScriptComponentUINotPropertyInitialized);
                    SqlExceptionMessageBox.SetHelpContext(ex, typeof(ScriptComponentUI).FullName, "SSIS_PROPID_SCRIPT_DESIGN_SCRIPT_CLICK");
                    throw ex;
                }
                m_scriptDesignProvider.ShowIDE();
            }
            catch (Exception ex)
            {
                Exception wrapped = new ApplicationException(Res.ScriptComponentPlus.CouldNotShowVsaIDE, ex);
                SqlExceptionMessageBox.SetHelpContext(wrapped, typeof(ScriptComponentUI).FullName, "SSIS_PROPID_SCRIPT_DESIGN_SCRIPT_CLICK");
                this.ReportError(wrapped);
            }
        }


    }


    #region Class: ScriptDesignProvider
    
    /// <summary>
    /// Links the component editor to a single ScriptComponentHostPlus. ShowIDE sets up a code
    /// generator and a VSTA project and opens the IDE; CloseIDE tears the IDE down; saving and
    /// project naming are delegated to the host.
    /// </summary>
    internal sealed class ScriptDesignProvider : IVSTAScriptComponentUI
    {

        private ScriptComponentHostPlus m_component;
        /// <summary>
        /// Replaced on each ShowIDE call. Project creation and module updates use whichever
        /// generator the latest call created.
        /// </summary>
        private IVSTACodeGenerator m_CodeGenerator; // Interface multi implementation used to generate code for C# and VB

        public ScriptDesignProvider(ScriptComponentHostPlus scriptComponent)
        {
            this.m_component = scriptComponent;
        }

        // close the design IDE
        public void CloseIDE()
        {
            // Disposes the VSTA helper before touching metadata. The ActiveProject property is
            // then removed. If the property is missing or the removal throws, the exception is
            // swallowed and CloseIDE still returns normally.
            this.m_component.CurrentScriptingEngine.DisposeVstaHelper();
            IDTSComponentMetaData100 metaData = this.m_component.ComponentMetaData;
            try
            {
                IDTSCustomProperty100 customProp = metaData.CustomPropertyCollection["ActiveProject"];
                metaData.CustomPropertyCollection.RemoveObjectByID(customProp.ID);
            }
            catch { }
        }

        public string GetUniqueVSTAProjectName()
        {
            return m_component.GetUniqueVSTAProjectName();
        }

        /// <summary>Shows the IDE for the VSTA script.</summary>
        public void ShowIDE()
        {
            IDTSComponentMetaData100 metaData = this.m_component.ComponentMetaData;

            // create the active project property when it doesn't exist yet
            try
            {
                // The lookup only tests whether the property exists. The indexer throws when it is
                // missing, and the catch block then creates a hidden ActiveProject property with a
                // null value.
                IDTSCustomProperty100 existingProp = metaData.CustomPropertyCollection["ActiveProject"];
            }
            catch (Exception)
            {
                IDTSCustomProperty100 customProp = metaData.CustomPropertyCollection.NewHidden("ActiveProject", null);
                customProp.Description = Res.ScriptComponentPlus.ActiveProjectPropertyDescription;
            }

            IDTSCustomPropertyCollection100 properties = metaData.CustomPropertyCollection;

            // Both ScriptProjectName and ScriptLanguage must exist on the component. Their values
            // are cast to string.
            string projectName = (String)properties["ScriptProjectName"].Value;
            string scriptLang = (String)properties["ScriptLanguage"].Value;

            // Throws for an unrecognized language before the project or IDE is touched.
            this.m_CodeGenerator = CreateCodeGenerator(scriptLang);

            //set VSTA project name
            this.m_CodeGenerator.InitializeCodeGenerator(metaData, this.m_component.VariableDispenser);

            // The host loads its script before InitializeAndDisplayProject checks IsProjectEmpty
            // and reads the host's project storage.
            this.m_component.LoadScriptFromComponent();
            InitializeAndDisplayProject(projectName);
        }

        public bool SaveScriptProject()
        {
            return m_component.SaveScriptProject();
        }

        public ScriptComponentHostPlus Component { get { return m_component; }}

        // Configure the code generator component
        private IVSTACodeGenerator CreateCodeGenerator(string lang)
        {
            // The local variable has the same name as the field and hides it. The field is
            // assigned only by ShowIDE, from the value returned here.
            IVSTACodeGenerator m_CodeGenerator = null;

            // initializes the code generator class
            switch (lang)
            {
                case Constants.VB_NET: //VB
                    m_CodeGenerator = new VBCodeGenerator();
                    break;
                case Constants.C_SHARP: //C#
                    m_CodeGenerator = new CSCodeGenerator();
                    break;
                default:
                    // Any language other than the VB and C# constants, including null, ends
                    // ShowIDE with ScriptingLanguageNotFoundException.
                    throw new ScriptingLanguageNotFoundException();
            }
            return m_CodeGenerator;
        }

        // performs the fun steps to set up a VSTA project
        private void InitializeAndDisplayProject(string projectName)
        {
            // The result is kept for the reference step after the IDE is shown. An empty project
            // gets a new template-based project with a main module and default modules; a
            // non-empty one has its modules regenerated into a copy of its storage.
            bool projectEmpty = this.m_component.IsProjectEmpty();
            if (projectEmpty)
            {
                CreateAndInitializeProject(((Microsoft.SqlServer.Dts.Pipeline.ScriptComponentHost)m_component).ProjectTemplatePath, projectName, this.m_CodeGenerator, true/*UserCode*/, true/*Update*/);
            }
            else
            {
                // If the VSTA project already exists, then just re-add all the files.  File content will be reinitialized from the script object
                InitializeExistingProject(this.m_CodeGenerator);
            }

            // Stores the current scripting engine in ActiveProject. CloseIDE removes that property
            // again.
            this.m_component.SetComponentProperty("ActiveProject", m_component.CurrentScriptingEngine);

            VSTAScriptLanguageInfoBasic lang = VSTAScriptLanguages.GetLanguageInfoByInternalName(this.m_CodeGenerator.GetInternalLanguageID());
            // Opens the file named "ScriptMain" plus the extension from the language info.
            // CreateAndInitializeProject names its main module "ScriptMain", a dot, and the
            // generator's extension string.
            this.m_component.CurrentScriptingEngine.VstaHelper.ShowIde("ScriptMain" + lang.SourceFileExtension);

            // Runs only for newly created projects, and after ShowIde. The reference is added
            // through the DTE active window's project, so it needs a window to be open.
            if (projectEmpty)
            {
                // need to add VSTA reference to the SSE managed dll
                VSLangProj.VSProject proj = (VSLangProj.VSProject)UtilsUI.GetDteObject(m_component.CurrentScriptingEngine.VstaHelper).ActiveWindow.Project.Object;
                proj.References.Add(typeof(ScriptComponentHostPlus).Assembly.FullName);
            }
        }

        // create new files for this project, and add source code to those files
        // adds stub methods used by VSTA
        // userCode designates whether we need to create a user code module
        // update designates whether to add the default code modules
        private bool CreateAndInitializeProject(string projTemplatePath, string projectName, IVSTACodeGenerator codegen, bool userCode, bool update)
        {
            // A missing helper returns false at once. A failed template load only marks the result
            // as false, and the steps that follow still run.
            bool bSuccess = true;

            IVstaHelper helper = this.m_component.CurrentScriptingEngine.VstaHelper;
            if (helper == null)
            {
                return false;
            }
            if (!helper.LoadNewProject(projTemplatePath, null, projectName))
            {
                bSuccess = false;
            }
            if (userCode)
            {
                // initializes the single code module
                string userCodeString;
                codegen.GenerateMainModule(out userCodeString);

                // The main module file is named "ScriptMain" plus a dot plus the generator's
                // extension, and the generated main-module text is its content.
                if (!helper.AddFileToProject(string.Format(CultureInfo.InvariantCulture,
                    @"{0}.{1}", "ScriptMain", codegen.GetSourceFileExtensionString()), userCodeString))
                {
                    bSuccess = false;
                }
            }
            // The && short-circuits, so AddDefaultCode runs only when update is true.
            if (update && !AddDefaultCode(codegen))
            {
                bSuccess = false;
            }
            return bSuccess;
        }

        private bool AddDefaultCode(IVSTACodeGenerator codegen)
        {
            bool bSuccess = true;

            // initializes the secondary source code modules since a previous
            // project doesn't exist.  This includes any classes or API code
            string[] strCodeModules, strFilenames;
            // The two arrays are paired by index. Each entry of strCodeModules is used as a file's
            // base name, and the matching entry of strFilenames is passed as that file's content.
            codegen.GenerateCodeModules(out strCodeModules, out strFilenames);


            // Example: module "X" at index 0 becomes file "X." plus the extension, with
            // strFilenames[0] as its content. A failed add marks the result false but does not
            // stop the loop.
            for (int i = 0; i < strCodeModules.Length; i++)
            {
                if (!this.m_component.CurrentScriptingEngine.VstaHelper.AddFileToProject(string.Format(CultureInfo.InvariantCulture,
                    @"{0}.{1}", strCodeModules[i], codegen.GetSourceFileExtensionString()),
                    strFilenames[i]))
                {
                    bSuccess = false;
                }
            }
            return bSuccess;
        }

        // returns true if a project exists and the project file was loaded successfully,
        // otherwise false for failures
        // This function is meant to be called when a project already exists on disk and
        // the in memory code has to be updated.  This is the case when new languages, or
        // datatypes are added.

        private bool InitializeExistingProject(IVSTACodeGenerator codegen)
        {
            // Without a helper, the method returns false before any storage is read.
            IVstaHelper helper = this.m_component.CurrentScriptingEngine.VstaHelper;
            if (helper == null)
            {
                return false;
            }


            // Reads the non-public field m_projectStorage by reflection from the immediate base
            // type of the host's runtime type. InvokeMember throws if that base type has no such
            // field.
            VSTAScriptProjectStorage projectStorage = (VSTAScriptProjectStorage)this.m_component.GetType().BaseType.InvokeMember(
                "m_projectStorage",
                BindingFlags.GetField | BindingFlags.Instance | BindingFlags.NonPublic,
                null, this.m_component, new object[] { });

            projectStorage = projectStorage.Clone(); // so we don't clobber the currently loaded project with the new content

            if (projectStorage == null)
            {
                return false;
            }

            // The regenerated modules are written into the cloned storage, which is then loaded
            // through the helper. The result is true only if that load succeeds.
            UpdateCodeModules(codegen, projectStorage);

            if (!helper.LoadProjectFromStorage(projectStorage))
            {
                return false;
            }

            return true;
        }

        // update the custom modules in the extended object if they specific file name is found
        // if the file isn't found, it is added to the extended object
        // the code is obtained from the codegen object directly
        private void UpdateCodeModules(IVSTACodeGenerator codegen, VSTAScriptProjectStorage extension)
        {
            // Uses the same name/content pairing as AddDefaultCode. File names are built the same
            // way, so regenerated modules replace the files added when the project was created.
            string[] strCodeModules, strFilenames;
            codegen.GenerateCodeModules(out strCodeModules, out strFilenames);


            for (int i = 0; i < strCodeModules.Length; i++)
            {
                string filename = string.Format(CultureInfo.InvariantCulture,
                    @"{0}.{1}", strCodeModules[i], codegen.GetSourceFileExtensionString());
                // If the custom module already exists then replace its Text/Data
                // with updated content.
                if (extension.ScriptFiles.Contains(filename))
                {
                    VSTAScriptProjectStorage.VSTAScriptFile scriptFile =
                        extension.ScriptFiles[filename]
                        as VSTAScriptProjectStorage.VSTAScriptFile;
                    // An entry under that name that is not a VSTAScriptFile is left unchanged.
                    if (scriptFile != null)
                    {
                        scriptFile.Data = strFilenames[i];
                    }
                }
                // Otherwise, if the custom module doesn't already exist, then add it.
                else
                {
                    // Missing modules are added as new UTF-8 script files that contain the
                    // generated text.
                    VSTAScriptProjectStorage.VSTAScriptFile scriptFile =
                        new VSTAScriptProjectStorage.VSTAScriptFile(
                        VSTAScriptProjectStorage.Encoding.UTF8,
                        strFilenames[i]);
                    extension.ScriptFiles.Add(filename, scriptFile);
                }


            }
        }
    }
    #endregion
}
