/*
 * Designer UI for the extended script component. It builds the multi-page edit dialog, answers the
 * column events of the input-columns page, and forwards script open and close requests to a
 * ScriptDesignProvider. It also shapes a newly added component as a source or a destination.
 * EditImpl creates the provider first. AddPagesToForm then wraps the metadata and swaps it into
 * the pipeline properties object, and EditImpl restores the original afterwards. While the dialog
 * is open, the wrapper's handler blocks certain edits on a linked script.
 */
using System;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Reflection;
using System.Data;
using System.ComponentModel;
using Microsoft.Win32;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataTransformationServices;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using DTSRuntimeWrap = Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.NetEnterpriseServers.ExceptionMessageBox;
using Microsoft.SqlServer.Management.UI;
using System.Diagnostics;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataTransformationServices.Design;


namespace WelreRio.SqlServer.SSIS
{
  #region ScriptComponentUI
  /// <summary>
  /// Implementation of IDtsComponentUI that provides UI integration with Designers.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class ScriptComponentUI : BaseComponentUI
  {
    #region Variables
    /// <summary>
    /// Created in EditImpl from the managed component's inner object. The script-page handlers and
    /// componentMetadata_Handler read its Component, so they depend on EditImpl having run first.
    /// </summary>
    private ScriptDesignProvider m_scriptProvider;
    /// <summary>
    /// Metadata that sat in the pipeline properties wrapper before AddPagesToForm swapped in the
    /// wrapped copy. EditImpl puts it back in its finally block.
    /// </summary>
    IDTSComponentMetaData100 m_origComponentMetadata;
    #endregion

    #region Constructors, destructors

    /// <summary>
    /// Force all static ctors to be called. This helps with servicing of this
    /// project.
    /// </summary>
    static ScriptComponentUI()
    {
      // Runs the type initializer of every type in this assembly the first time ScriptComponentUI
      // is used. RunClassConstructor does nothing for a type whose initializer has already run.
      Type[] types = System.Reflection.Assembly.GetExecutingAssembly().GetTypes();
      foreach (Type type in types)
      {
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
      }
    }

    #endregion

    #region dco components
    protected override void AddPagesToForm(DataFlowComponentForm form)
    {
      // Any failure while building pages goes to ReportError instead of propagating. The pages
      // added before the failure stay on the form.
      this.ClearError();

      try
      {
        form.SinglePage = false;
        form.Text = Res.ScriptComponentPlus.Title;
        form.Description = Res.ScriptComponentPlus.DescriptionUI;

        ComponentMetadataWrapper wrapped = new ComponentMetadataWrapper(this.ComponentMetadata);
        // Changes made through the wrapper raise Handler, which componentMetadata_Handler uses to
        // refuse some edits when the script is linked.
        wrapped.Handler += new ComponentMetadataWrapper.ExternalHandler(componentMetadata_Handler);

        // Puts the wrapped metadata into the pipeline properties object shown by the script page,
        // and keeps the previous value so EditImpl can restore it.
        m_origComponentMetadata = this._PatchComponentMetadata(wrapped);

        // extended
        _AddInputColumnsPage(form);

        // Pages are added in this order: input columns, inputs and outputs, script, connections.
        // The base class pages come last.
        DataFlowColumnPropertiesPageEx columnPropertiesPage = new DataFlowColumnPropertiesPageEx();
        columnPropertiesPage.Init(wrapped, this.DesigntimeComponent, this.ServiceProvider);
        columnPropertiesPage.TreeView.EnableSynchronousInputID = true;
        columnPropertiesPage.DtsDesignMode = this.DesignMode;
        columnPropertiesPage.ServiceProvider = this.ServiceProvider;
        columnPropertiesPage.Description = Res.ScriptComponentPlus.ColumnPropertiesPageDescription;
        form.AddPage(Res.ScriptComponentPlus.InputOutputPageName, columnPropertiesPage);

        DataFlowComponentPropertiesPage scriptPage = new DataFlowComponentPropertiesPage();
        // The script page shows the same pipeline properties object whose metadata was just
        // patched. Its open and close script events go to the two handlers wired below.
        scriptPage.SelectedObject = this.GetPipelinePropertiesWrapper();
        scriptPage.DesignScript += new DesignScriptEventHandler(this.propPage_DesignScript);
        scriptPage.CloseScript += new CloseScriptEventHandler(this.propPage_CloseScript);
        form.AddPage(Res.ScriptComponentPlus.ScriptPageName, scriptPage);

        DataFlowComponentConnectionsPage connectionsPage = new DataFlowComponentConnectionsPage();
        // The connections page receives the wrapped metadata, so adding, removing or renaming a
        // connection passes through componentMetadata_Handler.
        connectionsPage.Initialize(this.ServiceProvider, this.Connections, wrapped);
        form.AddPage(Res.ScriptComponentPlus.ConnectionsPageName, connectionsPage);

        // associate F1 keywords with pages.
        form.AssociateF1Keyword(columnPropertiesPage, "sql10.dts.designer.scriptcomponent.columnproperties.f1");
        form.AssociateF1Keyword(scriptPage, "sql10.dts.designer.scriptcomponent.script.f1");
        form.AssociateF1Keyword(connectionsPage, "sql10.dts.designer.scriptcomponent.connections.f1");

        base.AddPagesToForm(form);
      }
      catch (Exception ex)
      {
        // Errors are reported rather than thrown, so EditImpl still shows the dialog with whatever
        // pages were added.
        this.ReportError(ex);
      }
    }

    protected override bool EditImpl(IWin32Window parentControl)
    {
      // Create a new instance of the script provider.
      IDTSManagedComponent100 managedComponent = this.DesigntimeComponent as IDTSManagedComponent100;
      if (managedComponent != null)
      {
        // extended
        ScriptComponentHostPlus script = managedComponent.InnerObject as ScriptComponentHostPlus;
        // The provider wraps the ScriptComponentHostPlus instance. Its Component is passed to the
        // form and checked by the script-page handlers.
        m_scriptProvider = new ScriptDesignProvider(script);
      }

      // If we can edit the component "again" 
      if (this.CanEditComponent())
      {
        // Create and show the pages of the edit form.
        using (ScriptComponentForm componentForm = new ScriptComponentForm(this, m_scriptProvider.Component))
        {
          componentForm.Icon = PipelineUtils.GetComponentIcon(this.ComponentMetadata, this.ServiceProvider);

          try
          {
            // AddPagesToForm swaps metadata into the pipeline wrapper, so the finally block must
            // run whether the dialog is accepted, cancelled or throws.
            this.AddPagesToForm(componentForm);

            // Get the result from the ShowDialog call. "OK" is the only
            // value that will return true, allowing the calling code to
            // update all of the places it needs to update.
            if (DesignUtils.ShowDialog(componentForm, parentControl, this.ServiceProvider) != DialogResult.OK)
            {
              return false;
            }
          }
          finally
          {
            // Restores the saved metadata. If it is null, _PatchComponentMetadata leaves the field
            // unchanged.
            this._PatchComponentMetadata(m_origComponentMetadata);
          }

          // Return true, as the OK button was clicked.
          return true;
        } // form
      }
      // CanEditComponent refused the edit, so no dialog is shown.
      return false;

    }

    protected override void OnComponentAdded()
    {
      // base
      base.OnComponentAdded();

      // extended
      IDtsClipboardService clipboardService = this.ServiceProvider.GetService(typeof(IDtsClipboardService)) as IDtsClipboardService;
      // A pasted component skips the source-or-destination dialog. It gets a VSTAProjectName from
      // GetUniqueVSTAProjectName, written through a fresh design-time instance of the metadata.
      if (clipboardService != null && clipboardService.IsPasteActive)
      {
        // Only a managed component whose inner object is a ScriptComponentHostPlus gets the new
        // name; otherwise the paste changes nothing here.
        IDTSDesigntimeComponent100 designtimeComponent = this.ComponentMetadata.Instantiate();
        IDTSManagedComponent100 managedComponent = designtimeComponent as IDTSManagedComponent100;
        if (designtimeComponent != null && managedComponent != null)
        {
          ScriptComponentHostPlus script = managedComponent.InnerObject as ScriptComponentHostPlus;
          if (script != null)
          {
            string projectName = script.GetUniqueVSTAProjectName();
            designtimeComponent.SetComponentProperty("VSTAProjectName", projectName);
          }
        }
        // Returning here leaves the pasted inputs and outputs as they are.
        return;
      }

      // SelectScriptTypeForm is not referenced directly. Its public parameterless constructor is
      // looked up by reflection in the DataFlowUI assembly, and the form is shown modally.
      ConstructorInfo cinfo = System.Type.GetType(
        "Microsoft.DataTransformationServices.DataFlowUI.SelectScriptTypeForm, Microsoft.DatatransformationServices.DataFlowUI, Version=10.0.0.0").GetConstructor(
          BindingFlags.Public | BindingFlags.Instance, null, new Type[] { }, null
        );
      DtsForm form = (DtsForm)cinfo.Invoke(new object[] { });
      form.ShowDialog();
      // ComponentType is read by reflection. A value of 0 takes the source branch, 1 takes the
      // destination branch, and any other value leaves inputs and outputs untouched.
      int scriptType = (int)UtilsUI.GetProperty(form, "ComponentType");

      // sources
      if (scriptType == 0)
      {
        for (int i = 0; i < this.ComponentMetadata.InputCollection.Count; i++)
        {
          this.ComponentMetadata.InputCollection.RemoveObjectByIndex(0);
        }

        // SynchronousInputID 0 makes the first output asynchronous, since a source has no input
        // for it to follow.
        this.ComponentMetadata.OutputCollection[0].SynchronousInputID = 0;

        return;
      }

      // destinations
      if (scriptType == 1)
      {
        for (int i = 0; i < this.ComponentMetadata.OutputCollection.Count; i++)
        {
          this.ComponentMetadata.OutputCollection.RemoveObjectByIndex(0);
        }

        return;
      }
    }

    internal static string[] GetInputNames(IDTSComponentMetaData100 componentMetadata)
    {
      // Null metadata and an empty input collection both yield an empty array. Otherwise the names
      // come back in collection order, which is the order the input-columns page lists them.
      if (componentMetadata == null)
        return new string[] { };

      IDTSInputCollection100 inputCollection = componentMetadata.InputCollection;
      int count = inputCollection.Count;
      if (inputCollection.Count == 0)
        return new string[] { };

      string[] inputNames = new string[count];
      for (int a = 0; a < count; ++a)
      {
        inputNames[a] = inputCollection[a].Name;
      }
      return inputNames;
    }

    #endregion

    #region Event handler implementations
    // Columns page
    private void _AddInputColumnsPage(DataFlowComponentForm form)
    {
      DataFlowUsageTypePage inputColumnsPage = new DataFlowUsageTypePage();
      // Input indexes that the page later passes to the handlers below are used with
      // GetInputByIndex, so they refer to positions in this name array.
      inputColumnsPage.InputNames = GetInputNames(this.ComponentMetadata);

      inputColumnsPage.GetAvailableInputColumns += new GetColumnsEventHandler(this.columnsPage_GetAvailableInputColumns);
      inputColumnsPage.GetOutputColumns += new GetColumnsEventHandler(this.columnsPage_GetOutputColumns);
      inputColumnsPage.GetMappedColumns += new GetMappedColumnsEventHandler(this.columnsPage_GetMappedColumns);
      inputColumnsPage.ChangeOutputColumnName += new ChangeOutputColumnNameEventHandler(this.columnsPage_ChangeOutputColumnName);
      inputColumnsPage.UseInputColumn += new UseInputColumnEventHandler(this.columnsPage_UseInputColumn);
      inputColumnsPage.GetUsageType += new GetUsageTypeEventHandler(this.columnsPage_GetUsageType);
      inputColumnsPage.CreateAndMapOutputColumn += new CreateAndMapOutputColumnEventHandler(this.columnsPage_CreateAndMapOutputColumn);

      inputColumnsPage.GridColumnTooltipDataNeeded += new GridColumnTooltipDataNeededEventHandler(this.GridColumnTooltipDataNeeded);

      form.AddPage(Res.ScriptComponentPlus.InputColumnsPageName, inputColumnsPage);
      form.AssociateF1Keyword(inputColumnsPage, "sql10.dts.designer.scriptcomponent.inputcolumn.f1");
    }

    /// <summary>
    /// Applies a name typed in the grid to the input column behind that row.
    /// </summary>
    private void columnsPage_ChangeOutputColumnName(object sender, ChangeOutputColumnNameEventArgs args)
    {
      this.ClearError();

      try
      {
        // Only rows tagged with an input column are renamed; other tags are ignored.
        if (args.DataFlowColumn.Tag is IDTSInputColumn100)
        {
          IDTSInputColumn100 inputColumn = args.DataFlowColumn.Tag as IDTSInputColumn100;
          inputColumn.Name = args.NewName;
        }
      }
      catch (Exception e)
      {
        this.ReportError(e);
      }
    }

    private void columnsPage_CreateAndMapOutputColumn(object sender, CreateAndMapOutputColumnEventArgs args)
    {
      this.ClearError();

      try
      {
        // Only virtual input columns are handled; other tags leave args.OutputColumn unset.
        if (args.DataFlowColumn.Tag is IDTSVirtualInputColumn100)
        {
          // args.OutputIndex is passed to GetInputByIndex, so it picks the input whose columns are
          // being mapped.
          IDTSInput100 input = this.GetInputByIndex(args.OutputIndex);

          IDTSVirtualInputColumn100 virtualInputColumn = args.DataFlowColumn.Tag as IDTSVirtualInputColumn100;
          // Looks up, by lineage ID, the input column already selected for this virtual column.
          // Null means the column is not yet used.
          IDTSInputColumn100 inputColumn = this.GetInputColumnByLineageId(virtualInputColumn.LineageID, input);

          if (inputColumn != null)
          {
            if (inputColumn.Name != args.NewName)
            {
              inputColumn.Name = args.NewName;
            }
            args.OutputColumn = new DataFlowObject(inputColumn.Name, inputColumn);
          }
          else
          {
            // An unselected column still gets a named DataFlowObject, but with no column attached.
            args.OutputColumn = new DataFlowObject(args.NewName);
          }
        }
      }
      catch (Exception e)
      {
        this.ReportError(e);
      }
    }


    private void columnsPage_GetAvailableInputColumns(object sender, GetColumnsEventArgs args)
    {
      this.ClearError();
      try
      {
        // A component with no inputs, such as one shaped as a source, gets no column list.
        if (this.ComponentMetadata.InputCollection.Count > 0)
        {
          IDTSInput100 input = this.GetInputByIndex(args.Index);
          args.Columns = this.GetAvailableInputColumns(input.ID);
        }
      }
      catch (Exception e)
      {
        this.ReportError(e);
      }
    }

    private void columnsPage_GetMappedColumns(object sender, GetMappedColumnsEventArgs args)
    {
      this.ClearError();
      try
      {
        // MappedColumns is parallel to SourceColumns. Entries whose source tag is not an input
        // column stay null.
        args.MappedColumns = new DataFlowObject[args.SourceColumns.Length];
        IDTSInput100 input = this.GetInputByIndex(args.InputIndex);

        for (int i = 0; i < args.SourceColumns.Length; ++i)
        {
          if (args.SourceColumns[i].Tag is IDTSInputColumn100)
          {
            IDTSInputColumn100 inputColumn = args.SourceColumns[i].Tag as IDTSInputColumn100;
            if (inputColumn != null)
            {
              // Maps a selected input column back to its virtual input column by lineage ID within
              // the same input.
              args.MappedColumns[i] = this.GetVirtualInputDataFlowColumn(input.ID, inputColumn.LineageID);
            }
            else
            {
              args.MappedColumns[i] = new DataFlowObject(inputColumn.Name);
            }
          }
        }
      }
      catch (Exception e)
      {
        this.ReportError(e);
      }
    }



    private void columnsPage_GetOutputColumns(object sender, GetColumnsEventArgs args)
    {

      this.ClearError();

      try
      {
        if (this.ComponentMetadata.InputCollection.Count > 0)
        {
          IDTSInput100 input = this.GetInputByIndex(args.Index);
          // Lists the columns already selected on this input. With no inputs, Columns is left
          // unset.
          args.Columns = GetInputColumnInfos(input);
        }
      }
      catch (Exception e)
      {
        this.ReportError(e);
      }
    }

    private void columnsPage_GetUsageType(object sender, UseInputColumnEventArgs args)
    {
      this.ClearError();

      try
      {
        if (args.DataFlowColumn.Tag is IDTSVirtualInputColumn100)
        {
          IDTSVirtualInputColumn100 virtualInputColumn = args.DataFlowColumn.Tag as IDTSVirtualInputColumn100;

          // Usage types outside these three cases leave args.UsageType as it was.
          switch (virtualInputColumn.UsageType)
          {
            // ReadOnly
            case DTSUsageType.UT_READONLY:
              args.UsageType = UsageTypeEnum.ReadOnly;
              break;
            // ReadWrite
            case DTSUsageType.UT_READWRITE:
              args.UsageType = UsageTypeEnum.ReadWrite;
              break;
            // NotUsed
            case DTSUsageType.UT_IGNORED:
              args.UsageType = UsageTypeEnum.Ignore;
              break;
          }
        }
      }
      catch (Exception e)
      {
        this.ReportError(e);
      }
    }

    /// <summary>
    /// Turns the page's usage choice into a DTS usage type and applies it to the column in the
    /// chosen input.
    /// </summary>
    private void columnsPage_UseInputColumn(object sender, UseInputColumnEventArgs args)
    {
      this.ClearError();

      try
      {
        IDTSInput100 input = this.GetInputByIndex(args.InputIndex);
        // Any choice other than read-only or read-write, such as Ignore, is passed to
        // base.UseInputColumn as UT_IGNORED.
        DTSUsageType type = DTSUsageType.UT_IGNORED;

        switch (args.UsageType)
        {
          case UsageTypeEnum.ReadOnly:
            {
              type = DTSUsageType.UT_READONLY;
              break;
            }

          case UsageTypeEnum.ReadWrite:
            {
              type = DTSUsageType.UT_READWRITE;
              break;
            }
        }

        base.UseInputColumn(input, args.DataFlowColumn, type);
      }
      catch (Exception e)
      {
        this.ReportError(e);
      }
    }

    // Script page
    private bool propPage_CloseScript(object sender, EventArgs args)
    {
      this.ClearError();

      try
      {
        // A missing Component raises an exception that the catch below wraps as the
        // could-not-close error. The method then returns false instead of throwing.
        if (m_scriptProvider.Component != null)
        {
          m_scriptProvider.CloseIDE();
        }
        else
        {
          Exception ex = new ApplicationException(Res.ScriptComponentPlus.ComponentUINotPropertyInitialized);
          SqlExceptionMessageBox.SetHelpContext(ex, typeof(ScriptComponentUI).FullName, "ComponentUINotPropertyInitialized");
          throw ex;
        }
        return true;
      }
      catch (Exception ex)
      {
        // Every failure, including IDE errors, reaches ReportError with the original as inner
        // exception and a help context attached.
        Exception szException = new ApplicationException(Res.ScriptComponentPlus.CouldNotCloseVsaIDE, ex);
        SqlExceptionMessageBox.SetHelpContext(szException, typeof(ScriptComponentUI).FullName, "CouldNotCloseVsaIDE");
        this.ReportError(szException);
        return false;
      }
    }

    private void propPage_DesignScript(object sender, EventArgs args)
    {
      this.ClearError();

      try
      {
        // A missing Component is reported the same way as an IDE failure, wrapped in the
        // could-not-show error.
        if (m_scriptProvider.Component == null)
        {
          Exception ex = new ApplicationException(Res.ScriptComponentPlus.ComponentUINotPropertyInitialized);
          SqlExceptionMessageBox.SetHelpContext(ex, typeof(ScriptComponentUI).FullName, "ComponentUINotPropertyInitialized");
          throw ex;
        }
        m_scriptProvider.ShowIDE();
      }
      catch (Exception ex)
      {
        Exception szException = new ApplicationException(Res.ScriptComponentPlus.CouldNotShowVsaIDE, ex);
        SqlExceptionMessageBox.SetHelpContext(szException, typeof(ScriptComponentUI).FullName, "CouldNotShowVsaIDE");
        this.ReportError(szException);
      }
    }

    #endregion

    #region Metadata patching

    IDTSComponentMetaData100 _PatchComponentMetadata(IDTSComponentMetaData100 componentMetadata)
    {
      // A null argument returns null and leaves the field unchanged.
      IDTSComponentMetaData100 retMetadata = null;

      if (componentMetadata != null)
      {
        // Reads and then replaces the private dtsMetadata field of the pipeline properties wrapper
        // by reflection. The old value is returned so the caller can swap it back later.
        PipelineDesignTimeObject pipelinePropertiesWrapper = (PipelineDesignTimeObject)this.GetPipelinePropertiesWrapper();
        retMetadata = (IDTSComponentMetaData100)UtilsUI.GetField(pipelinePropertiesWrapper, "dtsMetadata");
        UtilsUI.SetField(pipelinePropertiesWrapper, "dtsMetadata", componentMetadata);
      }

      return retMetadata;
    }

    /// <summary>
    /// Attached to the metadata wrapper in AddPagesToForm. It reads m_scriptProvider.Component, so
    /// it relies on EditImpl having created the provider.
    /// </summary>
    private bool componentMetadata_Handler(object wrapped, ComponentMetadataWrapper.WrapperEventArgs e)
    {
      // Frame 1 is the direct caller of this handler. Its declaring type name and method name
      // identify which wrapper member triggered the change.
      StackFrame callerFrame = new StackTrace().GetFrame(1);
      MethodBase callerMethod = callerFrame.GetMethod();

      // non-readonly for linked component
      if (!string.IsNullOrEmpty(m_scriptProvider.Component.ScriptLink))
      {
        // For a script with a non-empty ScriptLink, these calls throw FailedModifyLinkedComponent,
        // which propagates out of the wrapper call: adding, removing or renaming a connection, and
        // renaming an input or output.
        string type = callerMethod.DeclaringType.Name;
        string method = callerMethod.Name;
        if (type == "ConnectionCollectionWrapper" && (method == "NewAt" || method == "RemoveObjectByIndex" || method == "set_Name") ||
          type == "InputWrapper" && method == "set_Name" ||
          type == "OutputWrapper" && method == "set_Name")
          throw new ApplicationException(Res.ScriptComponentPlus.FailedModifyLinkedComponent);
      }

      // All other calls, and every call for an unlinked script, return false.
      return false;
    }
    #endregion
  }
  #endregion
}
