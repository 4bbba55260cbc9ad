/*
 * Loads data-flow rows into a CRM entity through a CRM connection manager, as creates, updates,
 * deletes or upserts sent in batches. At design time, ProvideComponentProperties builds one input,
 * one error output and the custom properties. Initialize re-adds properties missing from saved
 * metadata, and ReinitializeMetaData derives the external columns from the entity's attributes,
 * filtered by action. At run time, AcquireConnections must succeed before PreExecute, which caches
 * the entity, the column map and the update options. ProcessInput turns rows into entity objects
 * and hands each full batch to ProcessInputInBatches, whose PostProcessBuffer walks back over
 * those rows to record IDs or errors. PostExecute reports a timing summary and resets the per-run
 * fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Data.SqlTypes;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Globalization;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

using WelreRio.SqlServer.SSIS.Attributes;

using af = WelreRio.SqlServer.SSIS.Res.Adapters;

namespace WelreRio.SqlServer.SSIS
{
  /// <summary>
  /// Registered as a destination adapter with a separate UI type; through ITableNamesProvider,
  /// GetTables supplies entity names for the chosen connection and action.
  /// </summary>
  [ComVisible(false)]
  [DataFlowDynamic]
  [EditorBrowsable(EditorBrowsableState.Never)]
  [SpecialColumn("Id", true)]
  [DtsPipelineComponent(
	ComponentType = ComponentType.DestinationAdapter,
    IconResource = "Dynamics.CrmDestination.Icon.ico",
    LocalizationType = typeof(CrmDestination),
    UITypeName = "WelreRio.SqlServer.SSIS.CrmDestinationUI, WelreRio.SSISPlus.UI.2016, " +
        "Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")
  ]
  public class CrmDestination : PipelineComponentEx, ITableNamesProvider
  {
    internal static class Consts
    {
      /// <summary>
      /// The same key registers the runtime connection in ProvideComponentProperties and looks it
      /// up in AcquireConnections, so the two must match.
      /// </summary>
      public const string CrmConnection = "DYNAMICS-CRM";

      public const string DtsComponentDesigner = "DtsComponentDesigner";

      public const string Entity = "DestinationEntity";
      public const string Action = "Action";
      public const string IgnoreMissingId = "IgnoreMissingIdentifier";
      public const string ErrorId = "Id";
      public const string DetectDuplicate = "DetectDuplicate";
      public const string BatchSize = "BatchSize";
      public const string MultiMatch = "MultipleMatch";
      public const string IgnoreUnchanged = "IgnoreUnchanged";
      public const string EnableDiagnostics = "EnableDiagnostics";
      public const string UpsertMatch = "UpsertMatch";
      public const string UpsertKeys = "UpsertAlternateKeys";
      public const string IgnoreNullValue = "IgnoreNullValue";
    }

    /// <summary>
    /// Actions
    /// </summary>
    public enum ActionTypes
    {
      /// <summary>
      /// The action decides which entity method ProcessInputInBatches calls, which attributes
      /// ReinitializeMetaData exposes and which filter GetTables passes; Upsert uses the same
      /// attribute rules as Create.
      /// </summary>
      Create,
      Update,
      Delete,
      Upsert
    }

    /// <summary>
    /// Set by AcquireConnections only after Connect succeeds and cleared by ReleaseConnections; a
    /// non-null value makes a second AcquireConnections fail, and PreExecute, ReinitializeMetaData
    /// and GetKeys read entities through it.
    /// </summary>
    protected Dynamics.Crm.IConnection m_connection;

    private ComponentHelper m_componentHelper;

    /// <summary>
    /// Sorted entity names from the last successful GetTables call, reused while m_cachedProperties
    /// still matches.
    /// </summary>
    private List<string> m_cachedTableList = new List<string>();

    /// <summary>
    /// Cache key in the form "connectionManagerId;Action", so changing either the connection or the
    /// action forces a fresh entity list.
    /// </summary>
    private string m_cachedProperties = string.Empty;

    /// <summary>
    /// Resolved once in PreExecute from the Entity property; BuildEntity creates rows from it and
    /// ProcessInputInBatches sends batches through it.
    /// </summary>
    private Dynamics.Crm.IEntity m_entity;

    /// <summary>
    /// Maps an attribute name (key) to its input buffer index (value), as read by BuildEntity.
    /// </summary>
    private Hashtable m_inputColumnsIndex;

    /// <summary>
    /// Buffer index of the error-column slot, or -1 when it was not found or outside a run.
    /// </summary>
    private int m_outputIdIndex = -1;

    /// <summary>
    /// Buffer index of the output GUID column, or -1; PostProcessBuffer writes no ID while it is
    /// -1.
    /// </summary>
    private int m_outputIdGuidIndex = -1;

    /// <summary>
    /// Copied from IgnoreNullValue in PreExecute, so BuildEntity does not read the custom property
    /// for every row.
    /// </summary>
    private bool m_ignoreNullValues;

    /// <summary>
    /// Built once per run in PreExecute and passed to every Create, Update and Upsert call.
    /// </summary>
    private Dynamics.Crm.UpdateOptions m_updateOptions;

    /// <summary>
    /// Runs for the whole execution only when diagnostics are enabled; null otherwise, which
    /// PostExecute uses to decide whether to report a summary.
    /// </summary>
    private System.Diagnostics.Stopwatch m_stopwatch;

    /// <summary>
    /// Batch and row totals accumulate across ProcessInput calls for the summary; they are zeroed
    /// in PreExecute and PostExecute.
    /// </summary>
    private int m_inputBatchCount;

    private int m_inputRowCount;

    public CrmDestination()
    {
      m_componentHelper = new ComponentHelper(this);
    }

    #region Component methods

    public override void Initialize()
    {
      // The base call runs first; the count check then skips the property setup when no custom
      // properties exist yet.
      base.Initialize();

      // We do not want to do this during Copy/Paste.

      if (ComponentMetaData.CustomPropertyCollection.Count == 0) return;

      // Each property missing from the loaded metadata is created with the same default
      // ProvideComponentProperties uses, and type converters and editors are reassigned even when
      // the property already exists.
      try
      {
        m_componentHelper.SetComponentObjectReference();

        // Connection

        m_componentHelper.GetProperty(af.S.CRM_CONNECTION).Value =
          GetConnectionDescription();

        // Entity

        m_componentHelper.GetProperty(af.S.DESTINATION_ENTITY).TypeConverter =
          Utils.GetTableEditor(); ;

        // Action

        IDTSCustomProperty100 cpAction = m_componentHelper.GetProperty(af.S.ACTION);
        // Existing Action values are kept; only a missing property gets Create as its default.
        if (cpAction == null)
          cpAction = ComponentMetaData.CustomPropertyCollection.New(af.S.ACTION,
              Res.CrmDestination.ActionDescription,
              ActionTypes.Create);
        // Set on every load, so the stored value is presented and converted as an ActionTypes
        // member.
        cpAction.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

        // Batch size

        if (m_componentHelper.GetProperty(af.S.BATCH_SIZE) == null)
            ComponentMetaData.CustomPropertyCollection.New(af.S.BATCH_SIZE,
                Res.CrmDestination.BatchSizeDescription, 1);

        // Multi match

        IDTSCustomProperty100 cpMultiMatch =
          m_componentHelper.GetProperty(af.S.MULTI_MATCH);
        if (cpMultiMatch == null)
          cpMultiMatch = ComponentMetaData.CustomPropertyCollection.New(
              af.S.MULTI_MATCH, Res.CrmDestination.MultiMatchDescription,
              Dynamics.Crm.UpsertMulti.UpdateFirst);
        // As with Action, the converter ties the stored value to the UpsertMulti enum whether the
        // property was found or created.
        cpMultiMatch.TypeConverter =
          typeof(Dynamics.Crm.UpsertMulti).AssemblyQualifiedName;

        // Ignore unchanged

        if (m_componentHelper.GetProperty(af.S.IGNORE_UNCHANGED) == null)
          ComponentMetaData.CustomPropertyCollection.New(
              af.S.IGNORE_UNCHANGED, Res.CrmDestination.IgnoreUnchangedDescription,
              false);

        // Enable diagnostics

        if (m_componentHelper.GetProperty(af.S.ENABLE_DIAGNOSTICS) == null)
          ComponentMetaData.CustomPropertyCollection.New(
              af.S.ENABLE_DIAGNOSTICS, string.Empty,
              false);

        // Upsert match

        IDTSCustomProperty100 cpUpsertMatchType =
          m_componentHelper.GetProperty(af.S.UPSERT_MATCH);
        if (cpUpsertMatchType == null)
          cpUpsertMatchType = ComponentMetaData.CustomPropertyCollection.New(
              af.S.UPSERT_MATCH, Res.CrmDestination.UpsertMatchDescription,
              Dynamics.Crm.UpsertMatch.DuplicateDetectionRules);
        cpUpsertMatchType.TypeConverter =
          typeof(Dynamics.Crm.UpsertMatch).AssemblyQualifiedName;

        // Upsert alternate keys

        IDTSCustomProperty100 cpUpsertKeys = m_componentHelper.GetProperty(af.S.UPSERT_KEYS);

        if (m_componentHelper.GetProperty(af.S.UPSERT_KEYS) == null)
          cpUpsertKeys = ComponentMetaData.CustomPropertyCollection.New(
              af.S.UPSERT_KEYS, Res.CrmDestination.UpsertKeysDescription,
              string.Empty);

        // The editor name is assigned whether the property was found or just created.
        cpUpsertKeys.UITypeEditor = GetAlternateKeysEditor();

        // Ignore null values

        if (m_componentHelper.GetProperty(af.S.IGNORE_NULL_VALUE) == null)
            ComponentMetaData.CustomPropertyCollection.New(af.S.IGNORE_NULL_VALUE,
                Res.CrmDestination.IgnoreNullValueDescription, false);
      }
      catch (System.ApplicationException e)
      {
        bool cancel;
        // Only ApplicationException is surfaced, as a fired error plus an HRESULT exception; the
        // catch below swallows every other exception.
        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { e.Message });
        throw new PipelineComponentHResultException(-1073741774);
      }
      catch (System.Exception)
      {
        // Suppress errors. The designer will invoke this method without valid values set on
        // the custom properties. We should only ever fail when we actually process the
        // component on the data flow process.
      }
    }

    /// <summary>
    /// A batch never spans buffers: leftover rows are flushed at the end of each call. With
    /// BatchSize 100 and a 250-row buffer, the batches are 100, 100 and then 50. A BatchSize of 0
    /// makes the count test true after every row, so each row is sent alone.
    /// </summary>
    public override void ProcessInput(int inputID, PipelineBuffer buffer)
    {
      // The base call runs before any row is read.
      base.ProcessInput(inputID, buffer);

      try
      {
        // NOTE: We need to use the CultureInfo of the component in order to format numbers
        // correctly as decimals instead of integers.

        PipelineBufferWS ws = new PipelineBufferWS(buffer, 
          CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));

        // The same list is reused for every batch in this buffer; ProcessInputInBatches clears it
        // after a successful send.
        ArrayList entities = new ArrayList();

        // Read once per buffer rather than once per row.
        int batchSize = BatchSize;

        while (buffer.NextRow())
        {
          // Build entity instances.

          entities.Add(BuildEntity(ws));

          // Process batch.

          if (entities.Count >= batchSize)
          {
            m_inputRowCount += entities.Count;
            // At this point the buffer is positioned on the batch's last row, which
            // PostProcessBuffer relies on when it steps back to the first row of the batch.
            ProcessInputInBatches(buffer, entities, ++m_inputBatchCount, batchSize);
          }
        }

        // Process last lined-up entities.

        if (entities.Count > 0)
        {
          m_inputRowCount += entities.Count;
          ProcessInputInBatches(buffer, entities, ++m_inputBatchCount, batchSize);
        }
      }
      catch (System.Exception e)
      {
        // Any failure, including the combined row messages that PostProcessBuffer throws under the
        // fail-component disposition, is reported as two errors and rethrown as an HRESULT
        // exception, which fails the component.
        bool cancel;
        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
          new object[] { Utils.GetExceptionMessage(e, null) });
        ErrorSupport.FireErrorWithArgs(-1071607559, out cancel,
          new object[] { ComponentMetaData.IdentificationString });
        throw new PipelineComponentHResultException(-1071607559);
      }
    }

    /// <summary>
    /// Checks run in order: licence, base validation, then exactly one input, one output and a
    /// valid error output (all VS_ISCORRUPT), then configuration problems that return
    /// VS_NEEDSNEWMETADATA.
    /// </summary>
    public override DTSValidationStatus Validate()
    {
      m_componentHelper.VerifyLicensed();

      DTSValidationStatus status = base.Validate();
      // A corrupt result from the base is returned at once; other base results are carried to the
      // end and returned only if every later check passes.
      if (status == DTSValidationStatus.VS_ISCORRUPT) return status;

      if (ComponentMetaData.InputCollection.Count != 1)
      {
        bool cancel;
        ErrorSupport.FireErrorWithArgs(
            -1071636454, out cancel, new object[] { 1 });
        return DTSValidationStatus.VS_ISCORRUPT;
      }

      if (ComponentMetaData.OutputCollection.Count != 1)
      {
        bool cancel;
        ErrorSupport.FireErrorWithArgs(
          -1071636456, out cancel, new object[] { 1 });
        return DTSValidationStatus.VS_ISCORRUPT;
      }

      int outputID = -1, errorOutputID = -1;
      if (!GetErrorOutputInfo(ref outputID, ref errorOutputID))
      {
        bool cancel;
        ErrorSupport.FireErrorWithArgs(-939524088, out cancel,
          new object[] { ComponentMetaData.InputCollection[0].ID });
        return DTSValidationStatus.VS_ISCORRUPT;
      }

      // Entity

      if (String.IsNullOrEmpty(Entity))
      {
        bool cancel;
        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
          new object[] { Res.CrmDestination.EntityNotSpecified });
        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
      }

      if (Action == ActionTypes.Upsert)
      {
        // Alternate keys are required only when Upsert matches on them; the other upsert match
        // types need no keys.
        if (UpsertMatch == Dynamics.Crm.UpsertMatch.AlternateKeys &&
            String.IsNullOrEmpty(UpsertKeys))
        {
          bool cancel;
          ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
            new object[] { Res.CrmDestination.NoAlternateKeys });
          return DTSValidationStatus.VS_NEEDSNEWMETADATA;
        }
      }

      // With a live connection and external validation on, an empty external column list means
      // ReinitializeMetaData has not yet built columns from the entity.
      if (m_connection != null && ComponentMetaData.ValidateExternalMetadata &&
        ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
      {
        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
      }

      IDTSInput100 input = ComponentMetaData.InputCollection[0];

      // At least one input column must be mapped, or no attribute would be written.
      if (input.InputColumnCollection.Count == 0)
      {
        bool cancel;
        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
          new object[] { string.Format(Res.Common.ColumnsNotMapped_1P, input.Name) });
        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
      }

      return status;
    }

    /// <summary>
    /// Requires m_connection, so AcquireConnections must have succeeded; reading the properties
    /// here means a run uses one fixed set of options.
    /// </summary>
    public override void PreExecute()
    {
      base.PreExecute();

      IDTSInput100 input = ComponentMetaData.InputCollection[0];

      IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

      // OutputCollection[0] is the output that AddErrorOutput created in
      // ProvideComponentProperties, and it is the only output, so both special columns are looked
      // up there.
      m_outputIdIndex = m_componentHelper.GetColumnBufferIndex(input.Buffer, output, af.S.OUTPUT_ID);
      m_outputIdGuidIndex = m_componentHelper.GetColumnBufferIndex(input.Buffer, output, af.S.OUTPUT_ID_GUID);
      m_entity = m_connection.GetEntity(Entity);
      m_inputColumnsIndex = m_componentHelper.GetInputColumnsIndex(input);
      m_ignoreNullValues = IgnoreNullValue;
      m_updateOptions = new Dynamics.Crm.UpdateOptions();
      m_updateOptions.IgnoreUnchanged = IgnoreUnchanged;
      m_updateOptions.IgnoreMissingId = IgnoreMissingId;
      m_updateOptions.DetectDuplicate = DetectDuplicate;
      m_updateOptions.MultipleMatch = MultipleMatch;
      m_updateOptions.UpsertMatch = UpsertMatch;
      // The keys are stored as one string joined by "<||>": "k1<||>k2" yields ["k1","k2"], and an
      // empty string yields an empty array because empty entries are removed.
      m_updateOptions.UpsertAlternateKeys = UpsertKeys.Split(
          new string[] { "<||>" }, StringSplitOptions.RemoveEmptyEntries);
      m_inputBatchCount = 0;
      m_inputRowCount = 0;
      m_stopwatch = EnableDiagnostics ? System.Diagnostics.Stopwatch.StartNew() : null;
    }

    public override void PostExecute()
    {
      if (m_stopwatch != null)
      {
        m_stopwatch.Stop();
        // The summary covers every batch of the run, with time measured from PreExecute.
        FireInputProcessingSummary(m_inputBatchCount, m_inputRowCount, m_stopwatch.Elapsed);
      }

      base.PostExecute();

      m_stopwatch = null;
      m_inputBatchCount = 0;
      m_inputRowCount = 0;

      // Resetting the indexes to -1 stops any stale buffer positions from being used by a later
      // run.
      m_inputColumnsIndex = null;
      m_outputIdIndex = -1;
      m_outputIdGuidIndex = -1;
    }

    public override void AcquireConnections(object transaction)
    {
      if (m_connection != null)
      {
        bool cancel;
        ErrorSupport.FireError(-1071636470, out cancel);
        throw new PipelineComponentHResultException(-1071636470);
      }

      IDTSRuntimeConnection100 runtimeConnection;

      try
      {
        // Looking up a missing collection entry throws, and that is turned into a specific error.
        runtimeConnection =
          ComponentMetaData.RuntimeConnectionCollection[Consts.CrmConnection];
      }
      catch (System.Exception)
      {
        bool cancel;
        ErrorSupport.FireErrorWithArgs(-1071611878,
            out cancel, new object[] { Consts.CrmConnection });
        throw new PipelineComponentHResultException(-1071611878);
      }

      IDTSConnectionManager100 cm = runtimeConnection.ConnectionManager;
      if (cm == null)
      {
        bool cancel;
        ErrorSupport.FireErrorWithArgs(-1071611877, out cancel,
          new object[] { runtimeConnection.ConnectionManagerID });
        throw new PipelineComponentHResultException(-1071611877);
      }

      try
      {
        // Connect is called before the field is assigned, so m_connection is only ever set to an
        // opened connection.
        Dynamics.Crm.IConnection connection =
          (Dynamics.Crm.IConnection)cm.AcquireConnection(null);

        connection.Connect();
        m_connection = connection;
      }
      catch (System.Exception e)
      {
        // The helper decides how acquisition failures are reported; m_connection stays null.
        m_componentHelper.HandleAcquireConnectionError(e);
      }
    }

    public override void ReleaseConnections()
    {
      if (m_connection != null)
      {
        m_connection.Close();
        m_connection = null;
      }
    }

    public override void ProvideComponentProperties()
    {
      base.ProvideComponentProperties();
      // Everything is removed first, so calling this again rebuilds the metadata from scratch with
      // default values.
      base.RemoveAllInputsOutputsAndCustomProperties();
      ComponentMetaData.ValidateExternalMetadata = true;

      // Component info

      m_componentHelper.SetDescriptionAndContactInfo(Res.CrmDestination.Description);

      // CRM connection

      m_componentHelper.SetRuntimeConnection(Consts.CrmConnection,
        Res.CrmDestination.ConnectionDescription);

      // Component properties

      m_componentHelper.SetComponentObjectReference();

      // Hidden property whose value is set from the same resource string that Initialize writes on
      // each load.
      ComponentMetaData.CustomPropertyCollection.NewHidden(af.S.CRM_CONNECTION,
        GetConnectionDescription());

      // CPET_NOTIFY lets the entity name be set by a property expression.
      ComponentMetaData.CustomPropertyCollection.New(af.S.DESTINATION_ENTITY,
        Res.CrmDestination.EntityDescription, string.Empty,
        DTSCustomPropertyExpressionType.CPET_NOTIFY).TypeConverter =
        Utils.GetTableEditor();

      ComponentMetaData.CustomPropertyCollection.New(af.S.ACTION,
        Res.CrmDestination.ActionDescription,
        ActionTypes.Create).TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

      ComponentMetaData.CustomPropertyCollection.New(af.S.IGNORE_MISSING_ID,
        Res.CrmDestination.IgnoreMissingIdDescription, false);

      ComponentMetaData.CustomPropertyCollection.New(af.S.DETECT_DUPLICATE,
        Res.CrmDestination.DetectDuplicateDescription, false);

      // Default batch size 1 sends one row per call unless changed.
      ComponentMetaData.CustomPropertyCollection.New(af.S.BATCH_SIZE,
        Res.CrmDestination.BatchSizeDescription, 1);

      ComponentMetaData.CustomPropertyCollection.New(af.S.MULTI_MATCH,
        Res.CrmDestination.MultiMatchDescription, Dynamics.Crm.UpsertMulti.UpdateFirst).TypeConverter =
        typeof(Dynamics.Crm.UpsertMulti).AssemblyQualifiedName;

      ComponentMetaData.CustomPropertyCollection.New(af.S.IGNORE_UNCHANGED,
        Res.CrmDestination.IgnoreUnchangedDescription, false);

      ComponentMetaData.CustomPropertyCollection.New(af.S.ENABLE_DIAGNOSTICS,
        string.Empty, false);

      ComponentMetaData.CustomPropertyCollection.New(af.S.UPSERT_MATCH,
        Res.CrmDestination.UpsertMatchDescription,
        Dynamics.Crm.UpsertMatch.DuplicateDetectionRules).TypeConverter =
        typeof(Dynamics.Crm.UpsertMatch).AssemblyQualifiedName;

      ComponentMetaData.CustomPropertyCollection.New(af.S.UPSERT_KEYS,
        Res.CrmDestination.UpsertKeysDescription, string.Empty).UITypeEditor =
        GetAlternateKeysEditor();

      ComponentMetaData.CustomPropertyCollection.New(af.S.IGNORE_NULL_VALUE,
        Res.CrmDestination.IgnoreNullValueDescription, false);

      // Add data flow input

      IDTSInput100 input = ComponentMetaData.InputCollection.New();
      input.Name = Res.CrmDestination.InputName;
      // Keeps the data flow engine from dropping the component even though no downstream component
      // may consume its rows.
      input.HasSideEffects = true;
      input.ExternalMetadataColumnCollection.IsUsed = true;
      input.ErrorOrTruncationOperation = af.S.OUTPUT_TRUNCATED;
      // Failed rows fail the component by default; PostProcessBuffer also supports redirecting
      // them and ignoring them.
      input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
      ComponentMetaData.UsesDispositions = true;

      // Add error output

      AddErrorOutput(Res.CrmDestination.ErrorOutput, input.ID, 1);

      // Add column(s) to the normal data flow output

      IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
      IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.New();
      outputColumn.Name = af.S.OUTPUT_ID_GUID;
      // DT_GUID matches the Guid that PostProcessBuffer parses from each successful status ID.
      outputColumn.SetDataTypeProperties(DataType.DT_GUID, 0, 0, 0, 0);

      // Last step is to add the error description to the output

      m_componentHelper.AddErrorDescriptionToErrorOutput(output);
    }

    public override void ReinitializeMetaData()
    {
      base.ReinitializeMetaData();

      // Needs both an entity name and an open connection, because the columns come from the live
      // entity's attributes.
      if (String.IsNullOrEmpty(Entity))
      {
        throw new PipelineComponentHResultException(
            Res.CrmDestination.EntityNotSpecified, -1071628250);
      }

      if (m_connection == null)
      {
        throw new PipelineComponentHResultException(
            Res.Common.NoConnectionForMetadata, -1071628250);
      }

      // Get CRM entity information.

      Dynamics.Crm.IAttribute[] attributes = m_connection.GetEntity(Entity).GetAttributes();

      // Build columns depending upon action type.

      ActionTypes action = Action;
      List<RefreshColumn> columns = new List<RefreshColumn>();
      for (int i = 0, n = attributes.Length; i < n; i++)
      {
        Dynamics.Crm.IAttribute attr = attributes[i];

        // Create and Upsert keep creatable attributes, Update keeps updatable ones, and Delete
        // keeps only the primary key, so a delete maps a single identifying column.
        switch (action)
        {
          case ActionTypes.Create:
          case ActionTypes.Upsert:
            if (!attr.CanCreate) continue;
            break;
          case ActionTypes.Update:
            if (!attr.CanUpdate) continue;
            break;
          case ActionTypes.Delete:
            if (!attr.IsPrimaryKey) continue;
            break;
          default:
            throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
        }

        // The attribute's type value is cast directly to the SSIS DataType; code page 0 is given
        // for every column.
        columns.Add(new RefreshColumn()
        {
          Name = attr.Name,
          DataType = (DataType)attr.AttributeType,
          Length = attr.Length,
          Precision = attr.Precision,
          Scale = attr.Scale,
          CodePage = 0
        });
      }

      // Refresh input columns.

      m_componentHelper.RefreshExternalColumns(columns, true);
    }

    string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager)
    {
      // Return the cached list when connection and action are unchanged.

      string properties = string.Format("{0};{1}",
        ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID, Action);
      // A cache hit skips connecting entirely; for example, switching from Create to Update
      // changes the key and refetches.
      if (properties == m_cachedProperties)
        return m_cachedTableList.ToArray();

      List<string> tables = new List<string>();

      Dynamics.Crm.IConnection connection =
        (Dynamics.Crm.IConnection)connectionManager.AcquireConnection(null);
      connection.Connect();
      try
      {
        // Each action maps to the numeric filter passed to GetEntityList; Create and Upsert share
        // a filter.
        int entityFilter = 0;
        switch (Action)
        {
          case ActionTypes.Create:
          case ActionTypes.Upsert:
            entityFilter = 1;
            break;
          case ActionTypes.Update:
            entityFilter = 3;
            break;
          case ActionTypes.Delete:
            entityFilter = 4;
            break;
          default:
            throw new System.Exception(string.Format(Res.Common.UnhandledType_1P, Action));
        }

        tables.AddRange(connection.GetEntityList(entityFilter));
        tables.Sort();

        // The cache is stored only after the list was fetched and sorted, so a failed fetch leaves
        // the previous cache in place.
        m_cachedTableList = tables;
        m_cachedProperties = properties;
      }
      finally
      {
        // The temporary connection is closed whether or not the fetch succeeded; it is separate
        // from m_connection.
        connection.Close();
      }

      return tables.ToArray();
    }

    /// <summary>
    /// Uses m_connection, so a connection must already be acquired; returns every attribute name of
    /// the current entity, sorted.
    /// </summary>
    public object[] GetKeys()
    {
      ArrayList keys = new ArrayList();
      foreach (Dynamics.Crm.IAttribute attr in m_connection.GetEntity(Entity).GetAttributes())
      {
        keys.Add(attr.Name);
      }

      keys.Sort();
      return keys.ToArray();
    }

    /// <summary>
    /// The input and output layout is fixed: each of these overrides fires an error and throws
    /// instead of changing it.
    /// </summary>
    public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
    {
      bool cancel;
      ErrorSupport.FireError(-1071611890, out cancel);
      throw new PipelineComponentHResultException(-1071611890);
    }

    public override void DeleteInput(int inputID)
    {
      bool cancel;
      ErrorSupport.FireError(-1071611888, out cancel);
      throw new PipelineComponentHResultException(-1071611888);
    }

    public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
    {
      bool cancel;
      ErrorSupport.FireError(-1071611889, out cancel);
      throw new PipelineComponentHResultException(-1071611889);
    }

    public override void DeleteOutput(int outputID)
    {
      bool cancel;
      ErrorSupport.FireError(-1071611887, out cancel);
      throw new PipelineComponentHResultException(-1071611887);
    }

    public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex,
      string name, string description)
    {
      bool cancel;
      ErrorSupport.FireError(-1071611879, out cancel);
      throw new PipelineComponentHResultException(-1071611879);
    }

    public override void DeleteOutputColumn(int outputID, int outputColumnID)
    {
      bool cancel;
      ErrorSupport.FireError(-1071611880, out cancel);
      throw new PipelineComponentHResultException(-1071611880);
    }

    /// <summary>
    /// Column data types on the output are the one layout change allowed, applied as given to the
    /// named column.
    /// </summary>
    public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID,
      DataType dataType, int length, int precision, int scale, int codePage)
    {
      ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.
        GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
    }

    #endregion

    #region Component information

    [Browsable(false)]
    public static string ComponentDescription
    {
      get
      {
        return Res.CrmDestination.Description;
      }
    }

    [Browsable(false)]
    public static string ComponentDisplayName
    {
      get
      {
        return Res.CrmDestination.DisplayName;
      }
    }

    #endregion

    #region Custom properties accessors

    /// <summary>
    /// Entity
    /// </summary>
    internal string Entity
    {
      get
      {
        return m_componentHelper.GetPropertyAsString(af.S.DESTINATION_ENTITY, string.Empty);
      }
    }

    /// <summary>
    /// Action
    /// </summary>
    internal ActionTypes Action
    {
      get
      {
        // Each accessor reads its custom property through the helper and falls back to the shown
        // default when no value is available.
        return m_componentHelper.GetPropertyValue<ActionTypes>(
          af.S.ACTION, ActionTypes.Create);
      }
    }

    /// <summary>
    /// Ignore missing id property
    /// </summary>
    internal bool IgnoreMissingId
    {
      get
      {
        return m_componentHelper.GetPropertyValue<bool>(af.S.IGNORE_MISSING_ID, false);
      }
    }

    internal bool DetectDuplicate
    {
      get
      {
        return m_componentHelper.GetPropertyValue<bool>(af.S.DETECT_DUPLICATE, false);
      }
    }

    /// <summary>
    /// Batch size
    /// </summary>
    internal int BatchSize
    {
      get
      {
        // The default of 1 matches the default given when the property is created.
        return m_componentHelper.GetPropertyValue<int>(af.S.BATCH_SIZE, 1);
      }
    }

    /// <summary>
    /// Update first match
    /// </summary>
    internal Dynamics.Crm.UpsertMulti MultipleMatch
    {
      get
      {
        return m_componentHelper.GetPropertyValue<Dynamics.Crm.UpsertMulti>(af.S.MULTI_MATCH,
          Dynamics.Crm.UpsertMulti.UpdateFirst);
      }
    }

    /// <summary>
    /// Ignore unchanged
    /// </summary>
    internal bool IgnoreUnchanged
    {
      get
      {
        return m_componentHelper.GetPropertyValue<bool>(af.S.IGNORE_UNCHANGED, false);
      }
    }

    /// <summary>
    /// Enable diagnostics messages.
    /// </summary>
    internal bool EnableDiagnostics
    {
      get
      {
        return m_componentHelper.GetPropertyValue<bool>(af.S.ENABLE_DIAGNOSTICS, false);
      }
    }

    internal Dynamics.Crm.UpsertMatch UpsertMatch
    {
      get
      {
        return m_componentHelper.GetPropertyValue<Dynamics.Crm.UpsertMatch>(af.S.UPSERT_MATCH,
          Dynamics.Crm.UpsertMatch.DuplicateDetectionRules);
      }
    }

    internal string UpsertKeys
    {
      get
      {
        return m_componentHelper.GetPropertyAsString(af.S.UPSERT_KEYS, string.Empty);
      }
    }

    internal bool IgnoreNullValue
    {
      get
      {
        return m_componentHelper.GetPropertyValue<bool>(af.S.IGNORE_NULL_VALUE, false);
      }
    }

    #endregion

    #region Private routines

    private string GetConnectionDescription()
    {
      return Res.Common.CrmConnectionDescription;
    }

    private string GetAlternateKeysEditor()
    {
      return Res.CrmDestination.UpsertKeysEditor;
    }

    /// <summary>
    /// Attributes whose column is null are left unset when null values are ignored, instead of
    /// being set to null; every other mapped column is set.
    /// </summary>
    private object BuildEntity(PipelineBufferWS ws)
    {
      object crmEntity = m_entity.NewEntity();

      // For each input column, read the value off the buffer based on the type of the column.

      foreach (DictionaryEntry en in m_inputColumnsIndex)
      {
        object value = GetBufferColumnValue(ws, (int)en.Value);
        if (value == null && m_ignoreNullValues) continue;
        m_entity.SetAttributeValue(crmEntity, (string)en.Key, value);
      }

      return crmEntity;
    }

    /// <summary>
    /// Runs one batch: an optional start message, a single entity call matching the action, per-row
    /// handling of the returned statuses, and an optional end message.
    /// </summary>
    private void ProcessInputInBatches(PipelineBuffer buffer, ArrayList entities, int batch, int maxBatchSize)
    {
      if (entities.Count == 0) return;

      // Fetch entities from the lined-up entity list.

      int count = entities.Count;
      object[] crmEntities = entities.ToArray();
      ActionTypes action = Action;

      // Write diagnostics.

      Stopwatch sw = null;
      // Per-batch diagnostics are separate from the run-wide stopwatch started in PreExecute.
      if (EnableDiagnostics)
      {
        FireInputProcessingStart(action, batch, count, maxBatchSize);
        sw = System.Diagnostics.Stopwatch.StartNew();
      }

      // Call the right method.

      Dynamics.Crm.IStatus[] status = null;
      bool success = false;
      try
      {
        switch (action)
        {
          case ActionTypes.Create:
            status = m_entity.Create(crmEntities, m_updateOptions);
            break;
          case ActionTypes.Update:
            status = m_entity.Update(crmEntities, m_updateOptions);
            break;
          case ActionTypes.Delete:
            // Delete takes only the entities; the update options apply to the other three actions.
            status = m_entity.Delete(crmEntities);
            break;
          case ActionTypes.Upsert:
            status = m_entity.Upsert(crmEntities, m_updateOptions);
            break;
          default:
            throw new System.Exception(string.Format(Res.Common.UnhandledType_1P, action));
        }

        // Runs inside the try, so row failures thrown from it still produce the end diagnostics,
        // with success false.
        PostProcessBuffer(buffer, status);
        success = true;
      }
      finally
      {
        if (sw != null)
        {
          sw.Stop();
          // Status may be null here when the entity call itself threw; FireInputProcessingEnd
          // counts that as zero results.
          FireInputProcessingEnd(action, batch, count, status, success, sw.Elapsed);
        }
      }

      // Remove all processed entities.

      entities.Clear();
    }

    private void FireInputProcessingStart(ActionTypes action, int batch, int count, int maxBatchSize)
    {
      // The keys are joined with commas so the diagnostic shows them on one line.
      string alternateKeys = m_updateOptions.UpsertAlternateKeys == null ? string.Empty :
        string.Join(",", m_updateOptions.UpsertAlternateKeys);

      m_componentHelper.FireInformation(string.Format(CultureInfo.InvariantCulture,
        Res.CrmDestination.DiagInputProcessingStart,
        Entity, action, batch, count, maxBatchSize, m_updateOptions.IgnoreUnchanged,
        m_updateOptions.IgnoreMissingId, m_updateOptions.DetectDuplicate,
        m_updateOptions.MultipleMatch, m_updateOptions.UpsertMatch,
        alternateKeys));
    }

    private void FireInputProcessingEnd(ActionTypes action, int batch, int count,
      Dynamics.Crm.IStatus[] status, bool success, TimeSpan duration)
    {
      int length = status == null ? 0 : status.Length;

      int success_count = 0, error_count = 0;
      if (status != null)
      {
        foreach (Dynamics.Crm.IStatus s in status)
        {
          // Only a non-null status with code 0 counts as a success; a null entry counts as an
          // error.
          if (s != null && s.Code == 0)
            success_count++;
          else
            error_count++;
        }
      }

      m_componentHelper.FireInformation(string.Format(CultureInfo.InvariantCulture,
        Res.CrmDestination.DiagInputProcessingEnd,
        batch, action, count, length, success_count, error_count, 
        duration.TotalMilliseconds, success));
    }

    private void FireInputProcessingSummary(int batch, int count, TimeSpan duration)
    {
      // Guards against division by zero: 5 batches of 250 rows give 50 rows per batch, and 250
      // rows in 2 seconds give 125 rows per second.
      double averageRowsPerBatch = batch == 0 ? 0 : (double)count / (double)batch;
      double rowsPerSecond = duration.TotalSeconds > 0 ? (double)count / duration.TotalSeconds : 0;

      m_componentHelper.FireInformation(string.Format(CultureInfo.InvariantCulture,
        Res.CrmDestination.DiagInputProcessingSummary,
        batch, count, duration.TotalMilliseconds, averageRowsPerBatch, rowsPerSecond));
    }

    /// <summary>
    /// status[i] belongs to the i-th row of the batch, counted from the first row. The buffer
    /// arrives on the batch's last row, steps back count-1 rows, walks forward over the batch and
    /// ends on that last row again, so ProcessInput's next NextRow continues correctly.
    /// </summary>
    private void PostProcessBuffer(PipelineBuffer buffer, Dynamics.Crm.IStatus[] status)
    {
      IDTSInput100 input = ComponentMetaData.InputCollection[0];

      IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

      int count = status.Length;

      StringBuilder sb = new StringBuilder();
      try
      {
        // With count 3 and CurrentRow 9, this moves to row 7; if the move throws, the batch is
        // taken to be the last count rows (RowCount 10 gives row 7).
        buffer.CurrentRow -= (count - 1);
      }
      catch
      {
        buffer.CurrentRow = buffer.RowCount - count;
      }
      for (int i = 0; i < count; i++)
      {
        Dynamics.Crm.IStatus rowStatus = status[i];

        if (EnableDiagnostics)
          FireIgnoreUnchangedMismatches(rowStatus);

        // Mark buffer with error code.

        int errorCode = -1;

        // Code 0 means success; the row counts as written and, when the column exists and an ID
        // came back, the ID string is parsed into the GUID column.
        if (rowStatus.Code == 0)
        {
          // Success. Increment the written rows counter.

          IncrementRowsWritten(1);

          // Get the ID of the row written.

          if (m_outputIdGuidIndex != -1 && !string.IsNullOrEmpty(rowStatus.ID))
            buffer[m_outputIdGuidIndex] = new Guid(rowStatus.ID);
        }
        else
        {
          string message = rowStatus.Message;

          switch (input.ErrorRowDisposition)
          {
            case DTSRowDisposition.RD_RedirectRow:
              // Redirected rows get the message in the error column and the status code as their
              // error code.
              m_componentHelper.SetErrorColumn(buffer, m_outputIdIndex, message);
              errorCode = rowStatus.Code;

              break;
            case DTSRowDisposition.RD_FailComponent:
              // Messages are numbered by 1-based buffer row, so CurrentRow 7 produces "Row 8:",
              // and they are collected for one exception after the batch.
              sb.Append(Environment.NewLine).
                Append(string.Format("Row {0}:", buffer.CurrentRow + 1)).
                Append(message);

              break;
            default:
              break;
          }
        }

        // Make sure we mark the row for redirect.

        if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
        {
          // Under redirect, every batch row is sent to the output: failed rows with their status
          // code, written rows with -1 along with their new ID.
          buffer.DirectErrorRow(output.ID, errorCode, -1);
        }

        buffer.NextRow();
      }

      try
      {
        // Undoes the final NextRow so the buffer sits on the batch's last row again; an exception
        // from the move is ignored.
        buffer.CurrentRow--;
      }
      catch
      {
        // Suppress exceptions.
      }

      // Thrown only after the whole batch has been walked, so written rows are still counted and
      // the message lists every failed row.
      if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent && sb.Length > 0)
        throw new System.Exception(sb.ToString());
    }

    private void FireIgnoreUnchangedMismatches(Dynamics.Crm.IStatus status)
    {
      // Cast to non-interface class.

      Dynamics.Crm.Status rowStatus = status as Dynamics.Crm.Status;
      // Only the concrete Status type carries mismatch details; any other status produces no
      // messages.
      if (rowStatus == null)
        return;

      foreach (Dynamics.Crm.IgnoreUnchangedMismatch ignoreUnchangedMisMatch in rowStatus.IgnoreUnchangedMismatches)
      {
        m_componentHelper.FireInformation(GetIgnoreUnchangedMismatchMessage(ignoreUnchangedMisMatch));
      }
    }

    internal static string GetIgnoreUnchangedMismatchMessage(
      Dynamics.Crm.IgnoreUnchangedMismatch ignoreUnchangedMisMatch)
    {
      return string.Format(CultureInfo.InvariantCulture,
        Res.CrmDestination.DiagIgnoreUnchangedMismatch,
        ignoreUnchangedMisMatch.ColumnName, ignoreUnchangedMisMatch.CrmRawValue,
        ignoreUnchangedMisMatch.CrmValueType, ignoreUnchangedMisMatch.CrmValue,
        ignoreUnchangedMisMatch.BufferRawValue, ignoreUnchangedMisMatch.BufferValueType,
        ignoreUnchangedMisMatch.BufferValue);
    }

    /// <summary>
    /// Null columns return null at once, which BuildEntity may skip. DT_BYTES and DT_IMAGE are read
    /// as whole blobs from offset 0, and every other type comes from the wrapper's indexer, which
    /// applies the component culture.
    /// </summary>
    private object GetBufferColumnValue(PipelineBufferWS ws, int index)
    {
      // Default value.

      object value = null;

      // Optimization - we do not need to bother anything about the value if it's null.

      if (ws.IsNull(index))
        return value;

      // Get the value of the column based on the type.

      DataType type = ws.GetColumnType(index);
      if (type == DataType.DT_BYTES || type == DataType.DT_IMAGE)
      {
        // Get blob value.

        BlobColumn bc = (BlobColumn)ws.Wrapped[index];
        value = bc.GetBlobData(0, (int)bc.Length);
      }
      else
      {
        // Get all other values.

        value = ws[index];
      }

      return value;
    }

    #endregion
  }
}
