/*
 * Editor UI for destination components. It wires two kinds of page to the first input, or to the
 * selected input: a mapping grid that pairs external metadata columns with virtual input columns,
 * and a columns page that picks input columns and renames them. Every page event is handled by a
 * method or lambda that clears the error state, resolves the input by index, works on it, and
 * reports exceptions through ReportError instead of letting them escape. The mapping handlers read
 * InputIndex from the shared mappingControl field. That field must therefore be set by
 * AddDestinationMappingsPageToForm or InitializeFromAdvancedUI before the grid raises any event.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline; 
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
  /// <summary>
  /// UI class for Welrerio destination components.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class BaseDestinationComponentUI : BaseComponentUI
  {
    #region Private fields

    /// <summary>
    /// Holds the most recently initialized mapping control. Every mapping handler reads InputIndex
    /// from this field, so if two mapping pages were created, handlers on the earlier page would
    /// also follow the later page's selection.
    /// </summary>
    private DataFlowMappingControl mappingControl;
    #endregion

    #region Constructors

    public BaseDestinationComponentUI()
      : base()
    {
    }
    #endregion

    #region Initialization

    /// <summary>
    /// Reuses a mapping control built elsewhere instead of creating one. Initialize runs first so
    /// input lookups have metadata. DesigntimeComponent is set before the handlers are wired,
    /// because the map and unmap handlers call MapInputColumn on it.
    /// </summary>
    internal void InitializeFromAdvancedUI(
        IDTSComponentMetaData100 metadata, IDTSDesigntimeComponent100 designtimeComponent, IServiceProvider serviceProvider,
            DataFlowMappingControl dataFlowMapping)
    {
      Initialize(metadata, serviceProvider);
      DesigntimeComponent = designtimeComponent;
      InitializeDestinationMappingControl(dataFlowMapping);
    }
    #endregion

    #region Protected methods

    /// <summary>
    /// Checks is any column is mapped to an external table column.
    /// </summary>
    /// <returns>True if a mapping was found.</returns>
    protected virtual bool CheckIfAnyColumnMapped()
    {
      ClearError();
      try
      {
        // Only the first input is checked; a missing input counts as nothing mapped.
        IDTSInput100 inp = GetInputByIndex(0);
        if (inp == null)
        {
          return false;
        }
        foreach (IDTSInputColumn100 col in inp.InputColumnCollection)
        {
          // A positive ExternalMetadataColumnID marks a linked column. The unmap handler resets it
          // to 0, which this test treats as unmapped.
          if (col.ExternalMetadataColumnID > 0)
          {
            return true;
          }
        }
        return false;
      }
      catch (Exception ex)
      {
        ReportError(ex);
        return false;
      }
    }

    protected virtual IDTSExternalMetadataColumnCollection100 GetExternalColumns()
    {
      // Returns null when there is no first input or the lookup throws, so callers must check for
      // null.
      ClearError();
      try
      {
        IDTSInput100 inp = GetInputByIndex(0);
        if (inp == null)
        {
          return null;
        }
        return inp.ExternalMetadataColumnCollection;
      }
      catch (Exception ex)
      {
        ReportError(ex);
        return null;
      }
    }

    /// <summary>
    /// Allows derived classes to handle the SavePageState event of the ComponentDataFlowPage class
    /// </summary>
    /// <returns>true, if edits to the page are to be accepted; false, otherwise</returns>
    protected virtual bool SavePageState()
    {
      // The default accepts every edit. Derived classes override it to validate, and the
      // SavePageState lambda turns any exception from an override into a rejection.
      return true;
    }

    protected DataFlowMappingControl AddDestinationMappingsPageToForm(DataFlowComponentForm form, string helpKeyword)
    {
      // Uses the common mapping tab name as the page title.
      return AddDestinationMappingsPageToForm(form, Res.Common.MappingTab, helpKeyword);
    }

    protected DataFlowMappingControl AddDestinationMappingsPageToForm(DataFlowComponentForm form, string pageName, string helpKeyword)
    {
      // The control is initialized before it is added to the form, so all its event handlers are
      // attached before the form can show the page.
      DataFlowMappingControl page = new DataFlowMappingControl(true, true);
      InitializeDestinationMappingControl(page);
      form.AddPage(pageName, page);
      form.AssociateF1Keyword(page, helpKeyword);
      return page;
    }

    protected CopyMapMainPage AddDestinationColumnsPageToForm(DataFlowComponentForm form, string helpKeyword)
    {
      CopyMapMainPage page = new CopyMapMainPage();
      page.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit; // set to Inherit since it will be by driven by the page parent
      HighDpiHelper.ReverseScale((BaseComponentForm)form, page); //Note: Inherrit has no real effect unless reverisng scale
      InitializeDestinationColumnsPage(page);
      form.AddPage(Res.Common.ColumnsTab, page);
      form.AssociateF1Keyword(page, helpKeyword);
      return page;
    }

    /// <summary>
    /// Adds all necessary pages to the UI form.
    /// </summary>
    /// <param name="form">The form.</param>
    protected override void AddPagesToForm(DataFlowComponentForm form)
    {
      base.AddPagesToForm(form);
      // Loads the available input columns after the base pages have been added to the form.
      LoadAvailableInputColumns();
    }
    #endregion
    #region Private methods

    private void InitializeDestinationMappingControl(DataFlowMappingControl page)
    {
      // Stored first because the lambdas below, and the named handlers, resolve the input through
      // this field.
      mappingControl = page;
      page.GetInputs += new GetInputsOutputsEventHandler(DestinationMappingsPage_GetInputs);
      page.GetExternalColumns += new GetColumnsEventHandler(MapPage_GetExternalColumns);
      page.GetInternalColumns += new GetColumnsEventHandler(MapPage_GetInternalColumns);
      page.GetMappedColumns += new GetMappedColumnsEventHandler((object sender, GetMappedColumnsEventArgs e) =>
      {
        ClearError();
        try
        {
          IDTSInput100 input = GetInputByIndex(mappingControl.InputIndex);
          if (input == null)
          {
            return;
          }
          // Keyed by external column ID. When several input columns share an ID, the check below
          // keeps the first one met.
          Hashtable extToInt = new Hashtable();
          // For performance optimization build a hashtable of the external ID to an input column.
          // This way the code will not have to call GetInputColumnByLineageId, which is a n^2 operation in DTS.
          foreach (IDTSInputColumn100 ci in input.InputColumnCollection)
          {
            if (!extToInt.ContainsKey(ci.ExternalMetadataColumnID))
            {
              extToInt.Add(ci.ExternalMetadataColumnID, ci);
            }
          }
          // MappedColumns is index-aligned with SourceColumns. A slot whose source is not an
          // external column stays null, and an external column with no match gets an empty
          // DataFlowObject. Example: sources A (external ID 5) and B (ID 7), with input column X
          // linked to 5, give [virtual X, empty].
          int size = e.SourceColumns.Length;
          e.MappedColumns = new DataFlowObject[size];
          for (int i = 0; i < size; i++)
          {
            IDTSExternalMetadataColumn100 extMetaCol = e.SourceColumns[i].Tag as IDTSExternalMetadataColumn100;
            if (extMetaCol != null)
            {
              e.MappedColumns[i] = new DataFlowObject();
              if (extToInt.ContainsKey(extMetaCol.ID))
              {
                IDTSInputColumn100 inputCol = extToInt[extMetaCol.ID] as IDTSInputColumn100;
                if (inputCol != null)
                {
                  e.MappedColumns[i] = GetVirtualInputDataFlowColumn(input.ID, inputCol.LineageID);
                }
              }
            }
          }
        }
        catch (Exception ex)
        {
          ReportError(ex);
        }
      });
      page.MapColumns += new MapColumnsEventHandler((object sender, MapColumnsEventArgs e) =>
      {
        ClearError();
        try
        {
          IDTSInput100 input = GetInputByIndex(mappingControl.InputIndex);
          if (input == null)
          {
            return false;
          }
          // A null destination Tag is the empty target that
          // DestinationMappingsPage_OnCanMapColumns allows; it is accepted without changing
          // anything.
          if (e.DestinationColumn.Tag == null)
          {
            return true;
          }
          IDTSExternalMetadataColumn100 extMetaCol =
            e.SourceColumn.Tag as IDTSExternalMetadataColumn100;
          IDTSVirtualInputColumn100 vCol =
            e.DestinationColumn.Tag as IDTSVirtualInputColumn100;
          if (extMetaCol == null || vCol == null)
          {
            return false;
          }
          IDTSInputColumn100 inputColumn = null;
          // An ignored virtual column has no input column yet, so it is first added as read-only
          // to get an input column ID to map; otherwise the existing input column is looked up by
          // lineage.
          if (vCol.UsageType == DTSUsageType.UT_IGNORED)
          {
            inputColumn = UseInputColumn(input, e.DestinationColumn, DTSUsageType.UT_READONLY);
          }
          else
          {
            inputColumn = GetInputColumnByLineageId(vCol.LineageID, input);
          }
          if (inputColumn != null)
          {
            DesigntimeComponent.MapInputColumn(input.ID, inputColumn.ID, extMetaCol.ID);
          }
          // Returns true even when no input column was found, so the grid keeps the pairing
          // although nothing was mapped.
          return true;
        }
        catch (Exception ex)
        {
          ReportError(ex);
          return false;
        }
      });
      page.UnmapColumns += new UnmapColumnsEventHandler(MapPage_OnUnmapColumn);
      page.CanMapColumns += new CanMapColumnsEventHandler(DestinationMappingsPage_OnCanMapColumns);
      page.GridColumnTooltipDataNeeded += new GridColumnTooltipDataNeededEventHandler(DataFlowComponentPage_GridColumnTooltipDataNeeded);
      page.SavePageState += new SavePageStateEventHandler((object sender, EventArgs e) =>
      {
        ClearError();
        try
        {
          return SavePageState();
        }
        catch (Exception ex)
        {
          ReportError(ex);
          return false;
        }
      });
      page.RefreshMappings += new EventHandler((object sender, EventArgs e) => {
        ClearError();
        // The wait cursor covers the whole metadata refresh. The using block disposes it even when
        // ReinitializeMetadata throws.
        using (WaitCursor wc = new WaitCursor())
        {
          try
          {
            ReinitializeMetadata();
          }
          catch (Exception ex)
          {
            ReportError(ex);
          }
        }
      });
    }

    private void InitializeDestinationColumnsPage(CopyMapMainPage page)
    {
      page.GetAvailableInputColumns += new GetColumnsEventHandler((object sender, GetColumnsEventArgs e) =>
      {
        // The list is reloaded on every request, so the page sees columns selected since the last
        // call.
        LoadAvailableInputColumns();
        e.Columns = GetAvailableInputColumns();
      });
      page.GetMappedColumns += new GetMappedColumnsEventHandler((object sender, GetMappedColumnsEventArgs e) =>
      {
        ClearError();
        try
        {
          IDTSInput100 input = GetInputByIndex(0);
          if (input == null)
          {
            return;
          }
          int size = e.SourceColumns.Length;
          e.MappedColumns = new DataFlowObject[size];
          for (int i = 0; i < size; i++)
          {
            // Direct cast: a Tag of another type throws, and the catch below reports it. A null
            // Tag leaves its slot null.
            IDTSInputColumn100 inputCol = (IDTSInputColumn100) e.SourceColumns[i].Tag;
            if (inputCol != null)
            {
              e.MappedColumns[i] = GetVirtualInputDataFlowColumn(input.ID, inputCol.LineageID);
            }
          }
        }
        catch (Exception ex)
        {
          ReportError(ex);
        }
      });
      page.GetOutputColumns += new GetColumnsEventHandler(CopyMapPage_GetOutputColumns);
      page.UseInputColumn += new UseInputColumnEventHandler(CopyMapPage_UseInputColumn);
      page.CreateAndMapOutputColumn += new CreateAndMapOutputColumnEventHandler((object sender, CreateAndMapOutputColumnEventArgs e) =>
      {
        ClearError();
        try
        {
          IDTSInput100 input = GetInputByIndex(0);
          if (input == null)
          {
            return;
          }
          // The direct casts assume the Tag is a virtual input column that is already part of the
          // input. If the lookup returns null, the Name access throws and the catch reports it.
          IDTSVirtualInputColumn100 virtInputCol =
            (IDTSVirtualInputColumn100) e.DataFlowColumn.Tag;
          IDTSInputColumn100 inputCol =
            input.InputColumnCollection.GetInputColumnByLineageID(
              virtInputCol.LineageID);
          // The new output entry carries the input column as its Tag, which the rename handler
          // casts back to set the name.
          e.OutputColumn = new DataFlowObject(inputCol.Name, inputCol);
        }
        catch (Exception ex)
        {
          ReportError(ex);
        }
      });
      page.ChangeOutputColumnName += new ChangeOutputColumnNameEventHandler((object sender, ChangeOutputColumnNameEventArgs e) =>
      {
        // Renaming writes straight to the input column held in the Tag.
        ClearError();
        try
        {
          ((IDTSInputColumn100)e.DataFlowColumn.Tag).Name = e.NewName;
        }
        catch (Exception ex)
        {
          ReportError(ex);
        }
      });
      page.GridColumnTooltipDataNeeded += new GridColumnTooltipDataNeededEventHandler(DataFlowComponentPage_GridColumnTooltipDataNeeded);
    }

    private void DestinationMappingsPage_GetInputs(object sender, GetInputsOutputsEventArgs e)
    {
      ClearError();
      try
      {
        // One entry per component input, in collection order, each tagged with its input object.
        int count = ComponentMetadata.InputCollection.Count;
        e.Items = new DataFlowObject[count];
        for (int i = 0; i < count; i++)
        {
          IDTSInput100 inp = ComponentMetadata.InputCollection[i];
          e.Items[i] = new DataFlowObject(inp.Name, inp);
        }
      }
      catch (Exception ex)
      {
        ReportError(ex);
      }
    }

    private bool DestinationMappingsPage_OnCanMapColumns(object sender, MapColumnsEventArgs e)
    {
      // Only an external source column may be mapped, either onto an empty target or onto a
      // virtual input column; every other pairing is refused.
      return
        (e.SourceColumn.Tag is IDTSExternalMetadataColumn100 && e.DestinationColumn.Tag == null) ||
        (e.SourceColumn.Tag is IDTSExternalMetadataColumn100 && e.DestinationColumn.Tag is IDTSVirtualInputColumn100);
    }

    private void MapPage_GetExternalColumns(object sender, GetColumnsEventArgs e)
    {
      ClearError();
      try
      {
        IDTSInput100 input = GetInputByIndex(mappingControl.InputIndex);
        if (input == null)
        {
          return;
        }
        // One entry per external metadata column of the selected input, in collection order.
        int size = input.ExternalMetadataColumnCollection.Count;
        e.Columns = new DataFlowObject[size];
        for (int i = 0; i < size; i++)
        {
          IDTSExternalMetadataColumn100 cell = input.ExternalMetadataColumnCollection[i];
          e.Columns[i] = new DataFlowObject(cell.Name, cell);
        }
      }
      catch (Exception ex)
      {
        ReportError(ex);
      }
    }

    private void MapPage_GetInternalColumns(object sender, GetColumnsEventArgs e)
    {
      ClearError();
      try
      {
        IDTSInput100 input = GetInputByIndex(mappingControl.InputIndex);
        if (input == null)
        {
          return;
        }
        LoadAvailableInputColumns();
        // Reloads first, then returns only the columns available to the selected input.
        e.Columns = GetAvailableInputColumns(input.ID);
      }
      catch (Exception ex)
      {
        ReportError(ex);
      }
    }

    void MapPage_OnUnmapColumn(object sender, MapColumnsEventArgs e)
    {
      ClearError();
      try
      {
        IDTSInput100 input = GetInputByIndex(mappingControl.InputIndex);
        if (input == null)
        {
          return;
        }
        // Nothing to unmap when the target is not a virtual input column.
        IDTSVirtualInputColumn100 vCol = e.DestinationColumn.Tag as IDTSVirtualInputColumn100;
        if (vCol == null)
        {
          return;
        }
        IDTSInputColumn100 inputColumn = GetInputColumnByLineageId(vCol.LineageID, input);
        if (inputColumn != null)
        {
          // unmapping the input column
          DesigntimeComponent.MapInputColumn(input.ID, inputColumn.ID, 0);
        }
        UseInputColumn(input, e.DestinationColumn, DTSUsageType.UT_IGNORED);
      }
      catch (Exception ex)
      {
        ReportError(ex);
      }
    }

    private void CopyMapPage_GetOutputColumns(object sender, GetColumnsEventArgs e)
    {
      // Lists the current input columns as the output side of the columns page.
      e.Columns = GetInputColumnInfos();
    }

    private void CopyMapPage_UseInputColumn(object sender, UseInputColumnEventArgs e)
    {
      // Ignored is the default for any usage value other than ReadOnly or ReadWrite.
      DTSUsageType usageType = DTSUsageType.UT_IGNORED;
      if (e.UsageType == UsageTypeEnum.ReadOnly)
      {
        usageType = DTSUsageType.UT_READONLY;
      }
      else if (e.UsageType == UsageTypeEnum.ReadWrite)
      {
        usageType = DTSUsageType.UT_READWRITE;
      }
      UseInputColumn(e.DataFlowColumn, usageType);
    }
    #endregion
  }
}
