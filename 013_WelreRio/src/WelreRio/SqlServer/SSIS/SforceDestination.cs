/*
 * Writes incoming SSIS data flow rows to an Sforce object over the web service connection. At
 * design time, ProvideComponentProperties, Initialize, Validate and ReinitializeMetaData build and
 * check the custom properties, one input, an error output at index 0 and a result output at index
 * 1. At run time the calls come in this order: AcquireConnections, PreExecute (caches buffer
 * indexes and external-id mappings), PrimeOutput (takes the result buffer), ProcessInput for each
 * buffer, then PostExecute and ReleaseConnections. ProcessInput either batches sObjects for
 * create, update, delete or upsert calls, or feeds rows into a bulk Job. Every batch's results go
 * through _writeToOutput, which rewinds the input buffer, stamps each row with its id, redirects
 * failed rows and copies successful rows to the result output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Web.Services.Protocols;
using System.Xml;
using WelreRio.SqlServer.SSIS.Attributes;
using WelreRio.Sforce;
using WelreRio.Sforce.Service;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Field = WelreRio.Sforce.Service.Field;
using Service = WelreRio.Sforce.Service;

namespace WelreRio.SqlServer.SSIS
{
  /// <summary>
  /// Pipeline component to write to Force.com
  /// </summary>
  [DtsPipelineComponent(
      ComponentType = ComponentType.DestinationAdapter,
      IconResource = "Sforce.Destination.Icon.ico",
      LocalizationType = typeof(SforceDestination),
      UITypeName = "WelreRio.SqlServer.SSIS.SforceDestinationUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
  [ComVisible(false)]
  [SpecialColumn("Id", false)]
  [DataFlowDynamic]
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class SforceDestination : PipelineComponentEx, ITableNamesProvider
  {
    // Component helper
    private ComponentHelper m_componentHelper;
    // Sforce connection
    private ISforceConnection m_sforceConnection;
    // Sforce web service
    private GzipSforceService m_sforceService;

    // Cached list of tables for each connection
    private Hashtable m_tablesInfosDic = new Hashtable();

    // indexes for the output columns
    private int m_ouputErrorColumnObjectIdIndex = -1;
    /// <summary>
    /// Both error-output indexes stay -1 outside an execution. They are also -1 when
    /// GetColumnBufferIndex finds no such column, and _writeToOutput then skips writing the id or
    /// the status text.
    /// </summary>
    private int m_ouputErrorColumnErrorIdIndex = -1;

    // Maps object input column names to input column buffer indexes
    private System.Collections.Hashtable m_destInputColumnsIndex;
    // Maps object input column names to external id description
    private System.Collections.Hashtable m_destInputIdColumnsIndex;

    // Set to true if object has blob columns
    private bool m_hasBinaryUpload;
    // Document used to build the field elements
    private XmlDocument m_xmldoc;
    // Bulk Job
    private Job m_job;
    // True if nulls should be omitted. False if they should be sent as empty string
    private bool m_ignoreNullValue;

    // Input processor
    InputProcessor _in;

    // Result output buffer
    PipelineBuffer _out;

    // Resultset output columns lineage id by name
    System.Collections.Hashtable _outIndexes;

    /// <summary>
    /// Describes how one input column refers to a parent record through an external id. PreExecute
    /// fills it from the external column's custom properties, and only for columns whose ExternalId
    /// property is non-empty. _buildSObject turns it into a nested XML element, and _getJob turns
    /// it into a bulk header of the form Type[Relationship:ExternalId].
    /// </summary>
    struct FieldExternalId
    {
      public string RelationshipName;
      public string ReferenceType;
      public string ExternalId;
    }

    // Maps input column lineage ids to buffer indexes
    System.Collections.Hashtable m_errInputColumnsByName;

    /// <summary>
    /// Holds the custom property names, the batch limits and the bulk job XML templates. Validate
    /// applies MaxRegularBatchSize only in Regular mode, and MaxBulkBatchSize in every mode.
    /// </summary>
    internal static class Consts
    {
      public const string SforceConnection = "SFORCE";

      // Used to invoice the component designer on split mode
      public const string DtsComponentDesigner = "DtsComponentDesigner";

      public const string Object = "DestinationObject";
      public const string BatchSize = "BatchSize";
      public const int MaxRegularBatchSize = 200;
      public const int MaxBulkBatchSize = 10000;
      public const string Action = "Action";
      public const string Mode = "Mode";
      public const string JobIdVariable = "JobIdVariable";
      public const string Concurrency = "Concurrency";
      public const string IgnoreNullValue = "IgnoreNullValue";
      public const string BulkJobInfo = "BulkJobInfo";
      public const string RelationshipName = "RelationshipName";
      public const string ReferenceType = "ReferenceType";
      public const string ExternalId = "ExternalId";
      public const string InputColumnId = "InputColumnId";
      /// <summary>
      /// This name is used for the object id column of both the error output and the result output,
      /// and _writeToOutput looks it up in _outIndexes.
      /// </summary>
      public const string ErrorId = "Id";
      public const int IdLength = 18;

      /// <summary>
      /// The placeholders are, in order: the operation, the object name, the concurrency mode and
      /// the content type. _getJob fills this template only when the BulkJobInfo property is empty.
      /// </summary>
      public const string JobInfo_4P =
          @"<?xml version=""1.0"" encoding=""UTF-8""?>
				<jobInfo xmlns=""http://www.force.com/2009/06/asyncapi/dataload"">
					<operation>{0}</operation>
					<object>{1}</object>
					<concurrencyMode>{2}</concurrencyMode>
					<contentType>{3}</contentType>
				</jobInfo>";
      /// <summary>
      /// Same as JobInfo_4P, with the upsert key field name inserted as the third argument, before
      /// the concurrency mode and the content type.
      /// </summary>
      public const string JobInfoUpsert_5P =
          @"<?xml version=""1.0"" encoding=""UTF-8""?>
				<jobInfo xmlns=""http://www.force.com/2009/06/asyncapi/dataload"">
					<operation>{0}</operation>
					<object>{1}</object>
					<externalIdFieldName>{2}</externalIdFieldName>
					<concurrencyMode>{3}</concurrencyMode>
					<contentType>{4}</contentType>
				</jobInfo>";
    }

    /// <summary>
    /// Stored as the Action property. ReinitializeMetaData, GetTables, _uploadSObjects and _getJob
    /// each branch on these four values and throw on any other value.
    /// </summary>
    public enum ActionTypes
    {
      Create = 0,
      Update = 1,
      Delete = 2,
      Upsert = 3,
    }
    /// <summary>
    /// Regular sends batched web service calls. BulkData and BulkBinary both go through a bulk Job,
    /// and BulkBinary also asks for ZIP_CSV content and passes the upload flag to OpenWrite.
    /// </summary>
    public enum ModeTypes
    {
      Regular = 0,
      BulkData = 1,
      BulkBinary = 2,
    }
    /// <summary>
    /// _getJob formats this enum into the concurrencyMode element by name, so the member names
    /// Parallel and Serial are the values written there.
    /// </summary>
    public enum ConcurrencyTypes
    {
      Parallel = 0,
      Serial = 1
    }
    #region Construcion/Destruction
    /// <summary>
    /// The helper is bound to this instance, and every property read, column index lookup and
    /// information event goes through it.
    /// </summary>
    public SforceDestination()
    {
      m_componentHelper = new ComponentHelper(this);
    }
    #endregion

    #region IDTSComponentEvents Members
    /// <summary>
    /// Initialize component and everything related
    /// </summary>
    public override void Initialize()
    {
      // The base class runs first, so ComponentMetaData is available before the property count
      // check below.
      base.Initialize();
      // Components can be initialized in two cases: during load and during construct-run-destruct.
      // An actual host instance of the component will be set only when we are being initialized during Load, and not in case of CRD
      if (ComponentMetaData.CustomPropertyCollection.Count == 0)
        return;
      // A property missing from older metadata is created here with its default value. Whether the
      // property is new or found, its type converter or UI editor is attached again on every load.
      try
      {
        m_componentHelper.SetComponentObjectReference();

        // Set if the details are available
        m_componentHelper.GetProperty(Consts.SforceConnection).Value = GetSforceConnectionName();

        // Set the editors
        m_componentHelper.GetProperty(Consts.Object).TypeConverter = Utils.GetTableEditor();

        // Set the new editors for existing component properties
        IDTSCustomProperty100 prop = m_componentHelper.GetProperty(Consts.Action);
        if (prop == null)
        {
          prop = ComponentMetaData.CustomPropertyCollection.New(
              Consts.Action, Res.SforceDestination.ActionDescription, ActionTypes.Create,
              DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
        }
        prop.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

        prop = m_componentHelper.GetProperty(Consts.ExternalId);
        if (prop == null)
        {
          prop = ComponentMetaData.CustomPropertyCollection.New(
              Consts.ExternalId,
              Res.SforceDestination.ExternalIdDescription,
              string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY,
              DTSPersistState.PS_DEFAULT);
        }
        // The ExternalId property gets the editor type named by _getExternalIdsEditor, which lives
        // in the UI assembly.
        prop.TypeConverter = _getExternalIdsEditor();

        prop = m_componentHelper.GetProperty(Consts.Mode);
        if (prop == null)
        {
          prop = ComponentMetaData.CustomPropertyCollection.New(
              Consts.Mode, Res.SforceDestination.ModeDescription,
              ModeTypes.Regular, DTSCustomPropertyExpressionType.CPET_NONE,
              DTSPersistState.PS_DEFAULT);
        }
        prop.TypeConverter = typeof(ModeTypes).AssemblyQualifiedName;

        prop = m_componentHelper.GetProperty(Consts.JobIdVariable);
        if (prop == null)
        {
          prop = ComponentMetaData.CustomPropertyCollection.New(
              Consts.JobIdVariable, Res.SforceDestination.JobIdVarDescription,
              string.Empty, DTSCustomPropertyExpressionType.CPET_NONE,
              DTSPersistState.PS_DEFAULT);
        }
        prop.TypeConverter = Utils.GetVariableEditor();

        prop = m_componentHelper.GetProperty(Consts.Concurrency);
        if (prop == null)
        {
          prop = ComponentMetaData.CustomPropertyCollection.New(
              Consts.Concurrency, Res.SforceDestination.ConcurrencyDescription,
              ConcurrencyTypes.Parallel, DTSCustomPropertyExpressionType.CPET_NONE,
              DTSPersistState.PS_DEFAULT);
        }
        prop.TypeConverter = typeof(ConcurrencyTypes).AssemblyQualifiedName;

        // IgnoreNullValue is only created when missing. It needs no converter because it is a
        // plain boolean.
        if (m_componentHelper.GetProperty(Consts.IgnoreNullValue) == null)
        {
          ComponentMetaData.CustomPropertyCollection.New(
              Consts.IgnoreNullValue, Res.SforceDestination.IgnoreNullValueDescription,
              false, DTSCustomPropertyExpressionType.CPET_NONE,
              DTSPersistState.PS_DEFAULT);
        }

        prop = m_componentHelper.GetProperty(Consts.BulkJobInfo);
        if (prop == null)
        {
          prop = ComponentMetaData.CustomPropertyCollection.New(
              Consts.BulkJobInfo, Res.SforceDestination.BulkJobInfoDescription,
              string.Empty, DTSCustomPropertyExpressionType.CPET_NONE,
              DTSPersistState.PS_DEFAULT);
        }
        // BulkJobInfo holds free XML text, so it gets a text editor instead of a type converter.
        prop.UITypeEditor = Utils.GetTextEditor();

        // Add the result output if missing
        if (ComponentMetaData.OutputCollection.FindByName(Res.SforceDestination.ResultOutput) == null)
        {
          // make sure the output columns are in place
          _insertResultset();
          // The result output is created when missing and its columns are synced with the input.
          // Without it, Validate would fail its two-output check.
          CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 1);
        }
      }
      catch (ApplicationException ex)
      {
        // An ApplicationException is reported with its message and then turned into an HResult
        // exception. Any other exception ends Initialize without an event.
        bool cancel = false;
        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
        throw new PipelineComponentHResultException(-1073741774);
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Called at run time to process one buffer of input
    /// </summary>
    /// <param name="inputID">ID of the input on which this data arrived</param>
    /// <param name="buffer">DataBuffer object containing the row to be processed</param>
    public override void ProcessInput(int inputID, PipelineBuffer buffer)
    {
      // The base call runs before the buffer is handed to the input processor.
      base.ProcessInput(inputID, buffer);

      // Registering the buffer lets _in.NextInput and GetInputData read each row's values in step
      // with the pbuf.Wrapped.NextRow loops in the upload methods.
      _in.EnqueueBuffer(ComponentMetaData, buffer);

      try
      {
        // Fires at most one diagnostic message per execution about binary uploads, before any rows
        // are sent.
        _checkBinaryUploadSupport();

        // direct producer writer
        PipelineBufferWS pbuf = new PipelineBufferWS(buffer, CultureInfo.InvariantCulture);
        // Regular mode makes synchronous calls per batch. Both bulk modes append rows to one Job
        // that is shared across buffers until PostExecute.
        switch (Mode)
        {
          case ModeTypes.Regular:
            _uploadRecordsNormal(pbuf);
            break;
          case ModeTypes.BulkData:
          case ModeTypes.BulkBinary:
            _uploadRecordsBulk(pbuf);
            break;
          default:
            throw new Exception(string.Format(Res.Common.UnhandledType_1P, Mode));
        }

        // End of rowset is passed on to the result buffer only when the input ends, so downstream
        // components finish. _out stays null when the result output is not attached.
        if (buffer.EndOfRowset)
          if (_out != null)
            _out.SetEndOfRowset();
      }
      catch (Exception exc)
      {
        // Any failure fires two errors, one with the exception text and one with the component
        // identification, and then stops the data flow with an HResult exception.
        bool fCancel = false;
        ErrorSupport.FireErrorWithArgs(-1073548540, out fCancel, Utils.GetExceptionMessage(exc));

        ErrorSupport.FireErrorWithArgs(-1071607559, out fCancel, ComponentMetaData.IdentificationString);
        throw new PipelineComponentHResultException(-1071607559);
      }
    }

    public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
    {
      // Output 1 is the result output. The buffers are matched to outputs by ID through the
      // outputIDs array, because their positions need not follow the output indexes.
      base.PrimeOutput(outputs, outputIDs, buffers);
      // load output
      IDTSOutput100 output = ComponentMetaData.OutputCollection[1];
      if (output.IsAttached)
        _out = buffers[Array.IndexOf(outputIDs, output.ID)];
    }

    /// <summary>
    /// Called by the designer to validate the component.
    /// </summary>
    /// <returns>A value indicating the success or failure of the validation. Possible values are the same as for Validate.</returns>
    public override DTSValidationStatus Validate()
    {
      // The licence check runs before any metadata is examined.
      m_componentHelper.VerifyLicensed();

      // Let the base class validate metadata
      DTSValidationStatus validationStatus = base.Validate();
      // Corrupt base metadata is returned as it is, because the checks below assume the
      // collections are intact.
      if (validationStatus == DTSValidationStatus.VS_ISCORRUPT)
        return validationStatus;

      // We need one input
      if (ComponentMetaData.InputCollection.Count != 1)
      {
        bool fCancel;
        ErrorSupport.FireErrorWithArgs(-1071636454, out fCancel, 1);
        return DTSValidationStatus.VS_ISCORRUPT;
      }

      // We need 2 outputs
      if (ComponentMetaData.OutputCollection.Count != 2)
      {
        bool fCancel;
        ErrorSupport.FireErrorWithArgs(-1071636456, out fCancel, 2);
        return DTSValidationStatus.VS_ISCORRUPT;
      }

      // Validate error output
      int errorOutputId = -1;
      int errorOutputIndex = -1;
      // GetErrorOutputInfo must find the error output that was added in
      // ProvideComponentProperties, or the metadata is treated as corrupt.
      if (!GetErrorOutputInfo(ref errorOutputId, ref errorOutputIndex))
      {
        bool fCancel;
        ErrorSupport.FireErrorWithArgs(-939524088, out fCancel, ComponentMetaData.InputCollection[0].ID);
        return DTSValidationStatus.VS_ISCORRUPT;
      }

      // Validate writer type
      if (string.IsNullOrEmpty(Object))
      {
        bool fCancel;
        ErrorSupport.FireErrorWithArgs(-1073548540, out fCancel, Res.SforceDestination.ObjectNotSpecified);
        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
      }

      // Validate batch size
      if (
          BatchSize <= 0
          ||
          (Mode == ModeTypes.Regular && BatchSize > Consts.MaxRegularBatchSize)
          || BatchSize > Consts.MaxBulkBatchSize)
      {
        bool fCancel;
        ErrorSupport.FireErrorWithArgs(-1071636447, out fCancel, Consts.BatchSize);
        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
      }

      // Upsert needs the name of the key field, which _uploadSObjects passes to upsert and _getJob
      // writes into the job info.
      if (Action == ActionTypes.Upsert && string.IsNullOrEmpty(ExternalId))
      {
        bool fCancel;
        ErrorSupport.FireErrorWithArgs(-1073548540, out fCancel, Res.SforceDestination.ExternalIdNotSpecified);
        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
      }


      // If we are in a validate external metadata mode and the metadata has not been synched
      // let the component know so that it can fix it in ReinitializeMetaData
      if (m_sforceConnection != null && ComponentMetaData.ValidateExternalMetadata)
      {
        // This check runs only when a connection is held, because ReinitializeMetaData needs that
        // connection to describe the object.
        IDTSInput100 input = ComponentMetaData.InputCollection[0];
        if (input.ExternalMetadataColumnCollection.Count == 0)
        {
          return DTSValidationStatus.VS_ISBROKEN;
        }
      }

      IDTSInput100 input_0 = ComponentMetaData.InputCollection[0];
      // Returns VS_NEEDSNEWMETADATA when no input column is mapped, because a batch would then
      // carry no fields.
      if (input_0.InputColumnCollection.Count == 0)
      {
        bool fCancel;
        ErrorSupport.FireErrorWithArgs(-1073548540, out fCancel,
            string.Format(Res.Common.ColumnsNotMapped_1P, input_0.Name));
        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
      }

      return validationStatus;
    }

    /// <summary>
    /// Called before execution - to prepare for execute
    /// </summary>
    public override void PreExecute()
    {
      // The base call runs first, then the per-run flags are reset so that each information
      // message can fire once in the new execution.
      base.PreExecute();
      m_hasBinaryUpload = false;
      m_warnedAboutNoBlobs = false;

      IDTSInput100 input = ComponentMetaData.InputCollection[0];

      // Cache external column - buffer lineage IDs
      m_errInputColumnsByName = new Hashtable();
      foreach (IDTSInputColumn100 column in input.InputColumnCollection)
      {
        // Maps each input column's lineage id to its buffer index.
        // CompositeUtils.InsertInputToOutput uses this map to copy input values into the result
        // output.
        m_errInputColumnsByName[column.LineageID] = BufferManager.FindColumnByLineageID(input.Buffer, column.LineageID);
      }

      _in = new InputProcessor();
      var _inidx = m_componentHelper.GetInputColumnsIndex();
      // The input processor gets the helper's input column index, and the upload methods read
      // whole input rows through it.
      _in.SetColumns(_inidx);

      // The property is read once here, so changing it during execution has no effect on the
      // current run.
      m_ignoreNullValue = IgnoreNullValue;

      IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
      // Looks up the buffer indexes of the error output's Id column and status column. Either
      // index is -1 when that column is missing.
      m_ouputErrorColumnObjectIdIndex = m_componentHelper.GetColumnBufferIndex(input.Buffer, output, Consts.ErrorId);
      m_ouputErrorColumnErrorIdIndex = m_componentHelper.GetColumnBufferIndex(input.Buffer, output, Res.SforceDestination.ErrorIdColumnName);

      int numCols = input.InputColumnCollection.Count;
      // Save column indexes
      m_destInputColumnsIndex = new Hashtable();
      m_destInputIdColumnsIndex = new Hashtable();
      // Keys are external column names, that is the Sforce field names, not input column names.
      // This is why renaming an input column in the designer does not change the field that is
      // sent.
      for (int col = 0; col < numCols; col++)
      {
        IDTSInputColumn100 column = input.InputColumnCollection[col];
        IDTSExternalMetadataColumn100 extColumn = input.ExternalMetadataColumnCollection.GetObjectByID(column.ExternalMetadataColumnID);

        m_destInputColumnsIndex[extColumn.Name] = BufferManager.FindColumnByLineageID(input.Buffer, column.LineageID);

        // Only columns whose ExternalId property is non-empty are treated as references. All other
        // columns are sent as plain values.
        string referenceId = extColumn.CustomPropertyCollection.GetValueAsString(Consts.ExternalId, string.Empty);
        if (!string.IsNullOrEmpty(referenceId))
        {
          FieldExternalId fieldExternalId = new FieldExternalId
          {
            RelationshipName = extColumn.CustomPropertyCollection.GetValueAsString(Consts.RelationshipName, string.Empty),
            ReferenceType = extColumn.CustomPropertyCollection.GetValueAsString(Consts.ReferenceType, string.Empty),
            ExternalId = referenceId
          };
          m_destInputIdColumnsIndex[extColumn.Name] = fieldExternalId;
        }
      }

      // One document serves as the element factory for every sObject in this run, and PostExecute
      // releases it.
      m_xmldoc = new XmlDocument();

      // Cache resultset output columns
      _outIndexes = m_componentHelper.GetOutputColumnsIndexes(1);
    }

    public override void PostExecute()
    {
      // The base call runs, then the buffer indexes and lookup tables built in PreExecute are
      // cleared so that nothing carries over into the next run.
      base.PostExecute();
      m_ouputErrorColumnObjectIdIndex = -1;
      m_ouputErrorColumnErrorIdIndex = -1;

      m_destInputColumnsIndex = null;
      _outIndexes = null;
      m_destInputIdColumnsIndex = null;

      m_xmldoc = null;
      _out = null;
      m_errInputColumnsByName = null;
      // The bulk job is disposed at the end of each execution, so the next run opens a new job
      // through _getJob.
      if (m_job != null)
      {
        m_job.Dispose();
        m_job = null;
      }
    }

    /// <summary>
    /// Called when dataflow is acquiring external connection(s) needed
    /// </summary>
    /// <param name="transaction">An external managed transaction object if component participates in global transaction.
    /// Null if no transaction of if component manages its own transcation.</param>
    public override void AcquireConnections(object transaction)
    {
      // Acquiring again while a connection is still held is reported as an error and stops
      // execution.
      if (m_sforceConnection != null)
      {
        bool fCancel;
        ErrorSupport.FireError(-1071636470, out fCancel);
        throw new PipelineComponentHResultException(-1071636470);
      }

      IDTSRuntimeConnection100 runtimeConnection;
      try
      {
        // Looking up a runtime connection by name throws when no such connection exists. The catch
        // turns that into an error event that names the expected connection.
        runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.SforceConnection];
      }
      catch (Exception)
      {
        bool fCancel;
        ErrorSupport.FireErrorWithArgs(-1071611878, out fCancel, Consts.SforceConnection);
        throw new PipelineComponentHResultException(-1071611878);
      }

      IDTSConnectionManager100 connectionManager = runtimeConnection.ConnectionManager;
      if (connectionManager == null)
      {
        bool fCancel;
        ErrorSupport.FireErrorWithArgs(-1071611877, out fCancel, runtimeConnection.ConnectionManagerID);
        throw new PipelineComponentHResultException(-1071611877);
      }
      try
      {
        // The service and connection fields are set only after Connect succeeds. On failure they
        // stay null and the helper reports the error.
        ISforceConnection sforceConnection = (ISforceConnection)connectionManager.AcquireConnection(null);
        m_sforceService = (GzipSforceService)sforceConnection.Connect();
        m_sforceConnection = sforceConnection;
      }
      catch (Exception exc)
      {
        m_componentHelper.HandleAcquireConnectionError(exc);
      }
    }

    /// <summary>
    /// Called when the dataflow is releasing all connections.
    /// </summary>
    public override void ReleaseConnections()
    {
      // The service reference is dropped before the connection is closed, and the null check makes
      // a second call do nothing.
      if (m_sforceConnection != null)
      {
        m_sforceService = null;
        m_sforceConnection.Close();
        m_sforceConnection = null;
      }
    }

    /// <summary>
    /// Sets up the component properties, input and outputs.
    /// </summary>
    public override void ProvideComponentProperties()
    {
      // Reset component
      base.ProvideComponentProperties();

      // Remove all inputs and outputs
      base.RemoveAllInputsOutputsAndCustomProperties();
      // External metadata validation is on, so Validate can return VS_ISBROKEN and trigger
      // ReinitializeMetaData.
      ComponentMetaData.ValidateExternalMetadata = true;

      // Set component description and connection
      m_componentHelper.SetDescriptionAndContactInfo(Res.SforceDestination.Description);
      // Registers the runtime connection under the SFORCE name. AcquireConnections later looks the
      // connection up by that name.
      m_componentHelper.SetRuntimeConnection(Consts.SforceConnection, Res.SforceDestination.ConnectionDescription);

      // Set object reference
      m_componentHelper.SetComponentObjectReference();

      // Add hidden properties for sanity checks
      // Based on which we can identify if the connection manager and
      // the metadata are intended for the Sforce Destination
      ComponentMetaData.CustomPropertyCollection.NewHidden(
          Consts.SforceConnection, GetSforceConnectionName());

      // Properties for settings
      ComponentMetaData.CustomPropertyCollection.New(
          Consts.Object, Res.SforceDestination.ObjectDescription,
          string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY,
          DTSPersistState.PS_DEFAULT).TypeConverter =
              Utils.GetTableEditor();

      // BatchSize starts at the Regular mode maximum of 200.
      ComponentMetaData.CustomPropertyCollection.New(
          Consts.BatchSize, Res.SforceDestination.BatchSizeDescription,
          Consts.MaxRegularBatchSize, DTSCustomPropertyExpressionType.CPET_NOTIFY,
          DTSPersistState.PS_DEFAULT);

      ComponentMetaData.CustomPropertyCollection.New(
          Consts.Action, Res.SforceDestination.ActionDescription,
          ActionTypes.Create, DTSCustomPropertyExpressionType.CPET_NONE,
          DTSPersistState.PS_DEFAULT).TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

      ComponentMetaData.CustomPropertyCollection.New(
          Consts.ExternalId, Res.SforceDestination.ExternalIdDescription,
          string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY,
          DTSPersistState.PS_DEFAULT).TypeConverter = _getExternalIdsEditor();

      ComponentMetaData.CustomPropertyCollection.New(
          Consts.Mode, Res.SforceDestination.ModeDescription,
          ModeTypes.Regular, DTSCustomPropertyExpressionType.CPET_NONE,
          DTSPersistState.PS_DEFAULT).TypeConverter = typeof(ModeTypes).AssemblyQualifiedName;

      ComponentMetaData.CustomPropertyCollection.New(
          Consts.JobIdVariable, Res.SforceDestination.JobIdVarDescription,
          string.Empty, DTSCustomPropertyExpressionType.CPET_NONE,
          DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetVariableEditor();

      ComponentMetaData.CustomPropertyCollection.New(
          Consts.Concurrency, Res.SforceDestination.ConcurrencyDescription,
          ConcurrencyTypes.Parallel, DTSCustomPropertyExpressionType.CPET_NONE,
          DTSPersistState.PS_DEFAULT).TypeConverter = typeof(ConcurrencyTypes).AssemblyQualifiedName;

      ComponentMetaData.CustomPropertyCollection.New(
          Consts.IgnoreNullValue, Res.SforceDestination.IgnoreNullValueDescription,
          false, DTSCustomPropertyExpressionType.CPET_NONE,
          DTSPersistState.PS_DEFAULT);

      ComponentMetaData.CustomPropertyCollection.New(
          Consts.BulkJobInfo, Res.SforceDestination.BulkJobInfoDescription,
          string.Empty, DTSCustomPropertyExpressionType.CPET_NONE,
          DTSPersistState.PS_DEFAULT).UITypeEditor = Utils.GetTextEditor();

      // Define a input and corresponding error handling
      IDTSInput100 input = ComponentMetaData.InputCollection.New();
      // Row errors fail the component by default. Users can switch the disposition to redirect,
      // which _writeToOutput follows.
      input.Name = Res.SforceDestination.InputName;

      // Indicate that we 'cause external side effets.
      input.HasSideEffects = true;
      input.ExternalMetadataColumnCollection.IsUsed = true;
      input.ErrorOrTruncationOperation = Res.SforceDestination.InputName;
      input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;

      ComponentMetaData.UsesDispositions = true;
      // The error output is added first, so it is output 0, and _insertResultset then adds the
      // result output as output 1. PrimeOutput, PreExecute and _writeToOutput all depend on this
      // order.
      base.AddErrorOutput(Res.SforceDestination.ErrorOutput, input.ID, 1);

      IDTSOutput100 errorOutput = ComponentMetaData.OutputCollection[0];
      // Adds the error description column to the error output, next to the error columns it
      // already has.
      m_componentHelper.AddErrorDescriptionToErrorOutput(errorOutput);
      _insertResultset();
    }

    public override void ReinitializeMetaData()
    {
      base.ReinitializeMetaData();

      // Describes the object over the held connection and sorts its fields by name, so the
      // external columns appear in alphabetical order.
      var fields = GetObjectFields().OrderBy(a => a.name).ToArray();
      var action = Action;
      // An out-of-range Action value stops the refresh before any column is changed.
      if (action != ActionTypes.Create && action != ActionTypes.Update && action != ActionTypes.Delete && action != ActionTypes.Upsert)
        throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));

      // Keeps only the fields the chosen action can use. Delete keeps just idLookup fields. Update
      // adds updateable fields. Upsert also accepts externalId and createable fields. Create keeps
      // only createable fields.
      var refreshColumns = fields
          .Where(a =>
              (action == ActionTypes.Create && a.createable) ||
              (action == ActionTypes.Update && (a.idLookup || a.updateable)) ||
              (action == ActionTypes.Delete && a.idLookup) ||
              (action == ActionTypes.Upsert && (a.idLookup || a.externalId || a.createable || a.updateable))
          )
          .Select(a =>
          {
            DataType type;
            int length, precision, scale, codepage;
            // Converts the Sforce field type into an SSIS data type with its length, precision,
            // scale and code page.
            SforceConnection.GetDtsTypeFromField(a, out type, out length, out precision, out scale, out codepage);

            var refreshColumn = new RefreshColumn
            {
              Name = a.name, DataType = type, Length = length, Precision = precision, Scale = scale, CodePage = codepage
            };

            // Reference fields get three extra properties. ExternalId starts empty and must be set
            // by the user. PreExecute reads all three to decide whether the column is sent as a
            // reference. Only the first entry of referenceTo is stored.
            if (a.type == fieldType.reference)
            {
              refreshColumn.Properties = new[] {
                            new PropertyDefinition { Name = Consts.RelationshipName, Description = Res.SforceDestination.RelationshipNameDesc,  Value = a.relationshipName },
                            new PropertyDefinition { Name = Consts.ReferenceType, Description = Res.SforceDestination.ReferenceTypeDesc, Value = a.referenceTo[0] },
                            new PropertyDefinition { Name = Consts.ExternalId, Description = Res.SforceDestination.ExternalIdDesc, Value = string.Empty},
                        };
            }

            // Each field becomes one RefreshColumn, which the helper turns into an external
            // metadata column.
            return refreshColumn;
          }).ToArray();

      // Sync output columns - here we need to do it before refresh external columns fills the order of input columns is different from output columns
      CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 1);
      CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 1);

      // The external columns are refreshed last, after the output columns have been synced in the
      // order described above.
      m_componentHelper.RefreshExternalColumns(refreshColumns, true);
    }

    private void _insertResultset()
    {
      // Resultset output
      var output = ComponentMetaData.OutputCollection.New();
      // The result output starts with only the Id column. Copies of the input columns are added by
      // CompositeUtils.SyncOutputColumnsWithMainInput.
      output.Name = Res.SforceDestination.ResultOutput;

      var output_obj_idCol = output.OutputColumnCollection.New();
      output_obj_idCol.Name = Consts.ErrorId;
      // The Id column is a Unicode string 18 characters wide, the same as Consts.IdLength.
      output_obj_idCol.SetDataTypeProperties(DataType.DT_WSTR, 18, 0, 0, 0);
    }


    /// <summary>
    /// Notifies the data flow that an input is connected to a component, and the component can validate
    /// that the metadata of the incoming data is compatible.
    /// </summary>
    /// <param name="inputID">integer specifying the ID of the input that is connected</param>
    public override void OnInputPathAttached(int inputID)
    {
      base.OnInputPathAttached(inputID);

      // Attaching the main input copies its columns into the result output.
      if (inputID == ComponentMetaData.InputCollection[0].ID)
      {
        // sync output columns
        CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 1);
      }
    }

    public override void OnInputPathDetached(int inputID)
    {
      base.OnInputPathDetached(inputID);

      // Detaching the main input removes result output columns that no longer have a matching
      // input column.
      if (inputID == ComponentMetaData.InputCollection[0].ID)
      {
        // remove extra output columns
        CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 1);
      }
    }
    #endregion

    #region ITableNamesProvider Members
    /// <summary>
    /// Gets the names of the tables that exist in the specified connection.
    /// </summary>
    /// <param name="cmgr">The connection manager used to connect to the data source.</param>
    /// <returns>A string array containing the names of the tables.</returns>
    string[] ITableNamesProvider.GetTables(ConnectionManager cmgr)
    {
      // The cache key is the connection manager of the component's first runtime connection, not
      // the cmgr argument. The describeGlobal result is therefore fetched once per connection for
      // the life of this instance.
      string connectionId = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
      DescribeGlobalSObjectResult[] tablesInfos = (DescribeGlobalSObjectResult[])m_tablesInfosDic[connectionId];

      if (tablesInfos == null)
      {
        // A separate connection is opened only for describeGlobal and is closed in finally, even
        // when the call fails.
        ISforceConnection connection = (ISforceConnection)cmgr.AcquireConnection(null);
        Service.SforceService sforce = (Service.SforceService)connection.Connect();
        try
        {
          DescribeGlobalResult results = sforce.describeGlobal();
          m_tablesInfosDic[connectionId] = tablesInfos = results.sobjects;
        }
        finally
        {
          connection.Close();
        }
      }

      var names = new List<string>();
      var action = Action;
      // Filters the cached objects by the current Action. Upsert needs an object that is both
      // createable and updateable, and any unknown action throws.
      foreach (var tablesInfo in tablesInfos)
      {
        bool valid = false;
        switch (action)
        {
          case ActionTypes.Create:
            valid = tablesInfo.createable;
            break;
          case ActionTypes.Update:
            valid = tablesInfo.updateable;
            break;
          case ActionTypes.Delete:
            valid = tablesInfo.deletable;
            break;
          case ActionTypes.Upsert:
            valid = tablesInfo.createable && tablesInfo.updateable;
            break;
          default:
            throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
        }
        if (valid)
          names.Add(tablesInfo.name);
      }
      // The names are returned in sorted order.
      names.Sort();
      return names.ToArray();
    }
    #endregion

    // Returns list of fields that can have custom properties set as referece to external key
    public object[] GetExternalFields()
    {
      // Lists the names of fields marked externalId or idLookup, for the ExternalId property
      // editor. Like GetObjectFields, it throws when no object is set or no connection is held.
      ArrayList fields = new ArrayList();
      var objectFields = GetObjectFields();
      for (int i = objectFields.Length, j = 0; j < i; j++)
      {
        Service.Field field = objectFields[j];
        if (field.externalId || field.idLookup)
        {
          fields.Add(field.name);
        }
      }
      return fields.ToArray();
    }

    /// <summary>
    /// Each of these overrides reports an error and throws, so users cannot add or remove inputs,
    /// outputs or output columns. The one input and two outputs that Validate expects stay fixed.
    /// </summary>
    public override Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInput100 InsertInput(Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSInsertPlacement insertPlacement, int inputID)
    {
      bool fCancel;
      ErrorSupport.FireError(-1071611890, out fCancel);
      throw new PipelineComponentHResultException(-1071611890);
    }

    public override void DeleteInput(int inputID)
    {
      bool fCancel;
      ErrorSupport.FireError(-1071611888, out fCancel);
      throw new PipelineComponentHResultException(-1071611888);
    }

    public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
    {
      bool fCancel;
      ErrorSupport.FireError(-1071611889, out fCancel);
      throw new PipelineComponentHResultException(-1071611889);
    }

    public override void DeleteOutput(int outputID)
    {
      bool fCancel;
      ErrorSupport.FireError(-1071611887, out fCancel);
      throw new PipelineComponentHResultException(-1071611887);
    }

    public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
    {
      bool fCancel;
      ErrorSupport.FireError(-1071611879, out fCancel);
      throw new PipelineComponentHResultException(-1071611879);
    }

    public override void DeleteOutputColumn(int outputID, int outputColumnID)
    {
      bool fCancel;
      ErrorSupport.FireError(-1071611880, out fCancel);
      throw new PipelineComponentHResultException(-1071611880);
    }

    /// <summary>
    /// Changing an output column's data type is allowed for any output, and is applied directly to
    /// that column.
    /// </summary>
    public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
    {
      IDTSOutput100 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
      IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.GetObjectByID(outputColumnID);
      outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
    }

    #region Destination properties
    [Browsable(false)]
    public static string ComponentDescription { get { return Res.SforceDestination.Description; } }

    [Browsable(false)]
    public static string ComponentDisplayName { get { return Res.SforceDestination.DisplayName; } }

    internal string Object
    {
      get { return m_componentHelper.GetPropertyAsString(Consts.Object, string.Empty); }
    }

    internal int BatchSize
    {
      // Unlike the other accessors, this one has no default value. It casts the stored property
      // value straight to an int.
      get { return (int)m_componentHelper.GetProperty(Consts.BatchSize).Value; }
    }

    internal ActionTypes Action
    {
      get { return m_componentHelper.GetPropertyValue<ActionTypes>(Consts.Action, ActionTypes.Create); }
    }

    internal string ExternalId
    {
      get { return m_componentHelper.GetPropertyAsString(Consts.ExternalId, string.Empty); }
    }

    internal ModeTypes Mode
    {
      get { return m_componentHelper.GetPropertyValue<ModeTypes>(Consts.Mode, ModeTypes.Regular); }
    }

    internal string JobIdVariable
    {
      get { return m_componentHelper.GetPropertyAsString(Consts.JobIdVariable, string.Empty); }
    }
    internal ConcurrencyTypes Concurrency
    {
      get { return m_componentHelper.GetPropertyValue<ConcurrencyTypes>(Consts.Concurrency, ConcurrencyTypes.Parallel); }
    }
    internal bool IgnoreNullValue
    {
      get { return m_componentHelper.GetPropertyValue<bool>(Consts.IgnoreNullValue, false); }
    }
    internal string BulkJobInfo
    {
      get { return m_componentHelper.GetPropertyAsString(Consts.BulkJobInfo, string.Empty); }
    }
    #endregion

    #region Upload Methods
    /// <summary>
    /// Buid a SObject out of the current buffer
    /// </summary>
    /// <param name="pbuf"></param>
    /// <param name="isUpload">If true, the VersionData column will be skipped</param>
    /// <returns></returns>
    private sObject _buildSObject(PipelineBufferWS pbuf, bool isUpload)
    {
      // Builds one XML element per mapped column, in the order the Hashtable enumerates
      // m_destInputColumnsIndex, from the current row of pbuf.
      sObject sobject = new sObject();
      ArrayList fields = new ArrayList();
      ArrayList fieldsToNull = new ArrayList();
      // A null value with IgnoreNullValue false adds the field to fieldsToNull, so the service
      // clears it. With IgnoreNullValue true the field is left out, and the stored value stays as
      // it is.
      foreach (DictionaryEntry entry in m_destInputColumnsIndex)
      {
        string columnName = (string)entry.Key;

        // Skip field if binary upload
        if (isUpload && columnName == "VersionData")
          continue;

        int columnBufferIndex = (int)entry.Value;

        string value = _getFieldValueAsString(pbuf, columnBufferIndex);

        // handle nill
        if (value == null)
        {
          // user wants to keep empty data
          if (!m_ignoreNullValue)
            fieldsToNull.Add(columnName);
          continue;
        }

        XmlElement field = null;
        // Check if external id
        if (m_destInputIdColumnsIndex.Contains(columnName))
        {
          // A reference column becomes an element named after the relationship, holding a type
          // child with the reference type and a child named after the external id field, which
          // carries the row's value.
          FieldExternalId referenceDescription = (FieldExternalId)m_destInputIdColumnsIndex[columnName];
          field = m_xmldoc.CreateElement(referenceDescription.RelationshipName);

          XmlElement reference_type = m_xmldoc.CreateElement("type");
          reference_type.InnerText = referenceDescription.ReferenceType;
          field.AppendChild(reference_type);

          XmlElement reference_value = m_xmldoc.CreateElement(referenceDescription.ExternalId);
          reference_value.InnerText = value;
          field.AppendChild(reference_value);
        }
        else
        {
          // A plain column becomes an element named after the Sforce field, with the text value as
          // its content.
          field = m_xmldoc.CreateElement(columnName);
          field.InnerText = value;
        }
        fields.Add(field);
      }

      sobject.Any = (XmlElement[])fields.ToArray(typeof(XmlElement));
      // Both arrays are set even when empty, so the sObject always carries a field list and a null
      // list.
      sobject.fieldsToNull = (string[])fieldsToNull.ToArray(typeof(string));

      return sobject;
    }

    private void _uploadSObjects(
        Microsoft.SqlServer.Dts.Pipeline.PipelineBuffer buffer,
        ArrayList sobjects,
        IList<object[]> inputData)
    {
      // get array
      if (sobjects.Count <= 0)
        return;
      Service.sObject[] sObjs = (Service.sObject[])sobjects.ToArray(typeof(Service.sObject));
      // do upload and populate output
      switch (Action)
      {
        case ActionTypes.Create:
          {
            Service.SaveResult[] saveResults = m_sforceService.create(sObjs);
            _writeToOutput(buffer, saveResults, inputData);
          }
          break;
        case ActionTypes.Update:
          {
            Service.SaveResult[] saveResults = m_sforceService.update(sObjs);
            _writeToOutput(buffer, saveResults, inputData);
          }
          break;
        case ActionTypes.Delete:
          {
            // Delete sends ids only. It takes the text of each sObject's first element, so the
            // first mapped field must hold the record id.
            int length = sObjs.Length;
            string[] ids = new string[length];
            for (int i = 0; i < length; i++)
              ids[i] = sObjs[i].Any[0].InnerText;
            Service.DeleteResult[] deleteResults = m_sforceService.delete(ids);
            _writeToOutput(buffer, deleteResults, inputData);
            break;
          }
        case ActionTypes.Upsert:
          {
            Service.UpsertResult[] upsertResults = m_sforceService.upsert(ExternalId, sObjs);
            _writeToOutput(buffer, upsertResults, inputData);
          }
          break;
        default:
          throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
      }
      // The lists are cleared after their results are written, so callers can keep filling the
      // same lists for the next batch.
      inputData.Clear();
      sobjects.Clear();
    }

    private void _writeToOutput(PipelineBuffer buffer,
        object[] results,
        IList<object[]> inputData)
    {
      // Output 0 is the error output and output 1 is the result output.
      IDTSInput100 input = ComponentMetaData.InputCollection[0];
      var output1 = ComponentMetaData.OutputCollection[0];
      var output2 = ComponentMetaData.OutputCollection[1];

      int length = results.Length;
      StringBuilder errors = new StringBuilder();
      try
      {
        // The buffer is expected to sit on the last row of the batch, so moving back length minus
        // 1 reaches the first row. For example, a batch of 3 ending at row 7 starts at row 5.
        buffer.CurrentRow -= length - 1;
      }
      catch
      {
        // If the relative move fails, the batch is taken to be the last length rows of the buffer.
        // For example, with RowCount 10 and length 3, the batch is rows 7 to 9.
        buffer.CurrentRow = buffer.RowCount - length;
      }

      // Every caller passes at least one result, all of the same type, so the first result decides
      // the type for the whole batch.
      int type = 0;
      if (results[0] is Service.SaveResult)
        type = 1;
      if (results[0] is Service.DeleteResult)
        type = 2;
      if (results[0] is Service.UpsertResult)
        type = 3;
      for (int i = 0; i < length; i++)
      {
        object result = results[i];

        int errCode = -1;
        int errColumn = -1;
        string id = string.Empty;
        // SaveResult/UpsertResult/DeleteResult

        Service.Error[] errors1 = null;
        switch (type)
        {
          case 1:
            Service.SaveResult saveResult = (Service.SaveResult)result;
            id = saveResult.id;
            errors1 = saveResult.errors;
            break;
          case 2:
            Service.DeleteResult deleteResult = (Service.DeleteResult)result;
            id = deleteResult.id;
            errors1 = deleteResult.errors;
            break;
          case 3:
            Service.UpsertResult upsertResult2 = (Service.UpsertResult)result;
            id = upsertResult2.id;
            errors1 = upsertResult2.errors;
            // A successful upsert under RD_RedirectRow writes created or updated into the status
            // column, so a row redirected later still shows what happened to it.
            if (errors1 == null && input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow && m_ouputErrorColumnErrorIdIndex != -1)
            {
              buffer[m_ouputErrorColumnErrorIdIndex] = upsertResult2.created ? "created" : "updated";
            }
            break;
        }
        // update Id column
        if (m_ouputErrorColumnObjectIdIndex != -1)
          buffer[m_ouputErrorColumnObjectIdIndex] = id;

        // A row with no errors counts as written. When the result output is attached, the row's
        // input values and the returned id are appended there.
        if (errors1 == null)
        {
          IncrementRowsWritten(1);
          if (_out != null)
          {
            _out.AddRow();
            CompositeUtils.InsertInputToOutput(inputData[i], m_errInputColumnsByName, output2, _outIndexes, _out);
            // The id is written only when the result output has an Id column and the service
            // returned a non-empty id.
            int i_id = (int)_outIndexes[Consts.ErrorId];
            if (i_id != -1 && id != string.Empty)
              _out[i_id] = id;
          }
          else
          {
            // Without an attached result output, a successful row with an id is still sent to the
            // error output under RD_RedirectRow. errCode and errColumn stay -1 in that case.
            if (m_ouputErrorColumnObjectIdIndex != -1 && !string.IsNullOrEmpty(id))
            {
              if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
                buffer.DirectErrorRow(output1.ID, errCode, errColumn);
            }
          }
        }
        else
        {
          // All of the row's errors are joined into one text for the error column. The code and
          // column passed to DirectErrorRow come from the first error only.
          string errorvalue = _toString(errors1);
          switch (input.ErrorRowDisposition)
          {
            case DTSRowDisposition.RD_RedirectRow:
              m_componentHelper.SetErrorColumn(buffer, m_ouputErrorColumnErrorIdIndex, errorvalue);

              Service.Error error = errors1[0];
              errCode = (int)error.statusCode;
              if (error.fields != null && error.fields.Length > 0)
                errColumn = _getInputColumnLineage(error.fields[0]);
              buffer.DirectErrorRow(output1.ID, errCode, errColumn);
              break;
            case DTSRowDisposition.RD_FailComponent:
              // Under RD_FailComponent the messages are collected with a 1-based row number and
              // raised once, after the whole batch has been stamped. Any other disposition drops
              // the error.
              errors.Append(Environment.NewLine).Append(string.Format(Res.Common.RowError_1P, buffer.CurrentRow + 1)).Append(errorvalue);
              break;
          }
        }
        // The buffer advances for every result, so result i always stays with row i of the batch.
        buffer.NextRow();
      }
      try
      {
        // After the loop the buffer sits one row past the batch, so stepping back leaves it on the
        // batch's last row. For example, it moves from 8 to 7, and the caller's next NextRow
        // continues from there.
        buffer.CurrentRow--;
      }
      catch { }
      // The throw happens only after every row of the batch has been handled, so one exception
      // carries all the row errors.
      if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent && errors.Length > 0)
        throw new Exception(errors.ToString());
    }
    private string _toString(Service.Error[] errors)
    {
      // Produces one line per error: the message and status code, followed by the list of named
      // fields joined with commas when the error names any fields.
      StringBuilder sb = new StringBuilder();
      for (int i = errors.Length, j = 0; j < i; j++)
      {
        Service.Error error = errors[j];
        string errorLine = string.Format(Res.Common.ErrorDescription, error.message, error.statusCode);
        if (error.fields != null && error.fields.Length > 0)
          errorLine += string.Format(Res.Common.FieldDescription, string.Join(",", error.fields));
        if (sb.Length > 0)
          sb.AppendLine();
        sb.Append(errorLine);
      }
      return sb.ToString();
    }

    #endregion

    private string GetSforceConnectionName()
    {
      // The hidden SFORCE property is set to this value, both when the component is created and on
      // every Initialize.
      return Res.SforceDestination.DisplayName;
    }

    private string _getExternalIdsEditor()
    {
      // The assembly-qualified name of the editor type used for the ExternalId property. The type
      // is loaded from the UI assembly.
      return "WelreRio.SqlServer.SSIS.ExternalIdEditor, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea";
    }

    /// <summary>
    /// Needs both a destination object and a held connection, and throws an HResult exception
    /// otherwise. Each call runs a fresh describeSObject, with no caching.
    /// </summary>
    internal Service.Field[] GetObjectFields()
    {
      string objectName = Object;
      if (string.IsNullOrEmpty(objectName))
      {
        throw new PipelineComponentHResultException(Res.SforceDestination.ObjectNotSpecified, -1071628250);
      }
      // no connection
      if (m_sforceConnection == null)
        throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250);
      return m_sforceService.describeSObject(objectName).fields;
    }

    private string[] GetSubArray(DescribeGlobalSObjectResult[] source, int position)
    {
      // Returns at most 100 object names starting at position. For example, with 250 sources and
      // position 200, it returns 50 names.
      int length = Math.Min(100, source.Length - position);
      var ary = new string[length];

      for (int i = 0; i < length; i++)
      {
        ary[i] = source[position + i].name;
      }

      return ary;
    }

    private void _uploadRecordsNormal(PipelineBufferWS pbuf)
    {
      // Collects sObjects and their input rows side by side, so index i of each list refers to the
      // same buffer row.
      ArrayList sobjects = new ArrayList();
      IList<object[]> inputData = new List<object[]>();

      var objectName = Object;

      int maxRowCount = BatchSize;
      // The buffer and the input processor advance together, so inputRow always matches the row
      // being built.
      while (pbuf.Wrapped.NextRow())
      {
        _in.NextInput();
        object[] inputRow = _in.GetInputData();

        var blobCol = _getBlobColumnInfo(pbuf, objectName);
        // A direct upload is used only when the row has a usable VersionData blob and the
        // connection does not require all-or-none commits.
        bool upload = blobCol != null && !m_sforceConnection.CommitAllOrNone;
        // Pending rows are flushed before a direct upload so results keep row order. The current
        // row is stepped back by one because _writeToOutput expects to sit on the batch's last
        // row. For example, rows 1 to 3 are pending, the current row 4 becomes 3 for the flush and
        // is then restored to 4.
        if (upload && sobjects.Count > 0)
        {
          var ix = pbuf.Wrapped.CurrentRow;
          try
          {
            pbuf.Wrapped.CurrentRow = ix - 1;
            _uploadSObjects(pbuf.Wrapped, sobjects, inputData);
          }
          finally
          {
            pbuf.Wrapped.CurrentRow = ix;
          }
        }

        sObject sobject;

        if (blobCol != null)
        {
          // The content stream is disposed once the sObject has been built or uploaded.
          using (var inputstream = _getInStream(pbuf, blobCol))
          {
            // Create SObject based on input record
            var obj = _buildSObject(pbuf, true);
            obj.type = objectName;

            var sz = inputstream.Length;
            if (upload)
            {
              // Fire information stating the expected size of the field
              m_componentHelper.FireInformation(string.Format(Res.Common.ExpectedBytes_1P, sz));

              // The upload sends the file content separately from the sObject fields, which is why
              // _buildSObject skipped VersionData above. Its single result is written for this row
              // alone.
              var result = m_sforceService.CreateContentVersion(obj, inputstream, sz);

              _writeToOutput(pbuf.Wrapped, new object[] { result }, new List<object[]> { inputRow });

              // A directly uploaded row never joins the batch, so the batched lists never hold it.
              continue;
            }

            // When commits must be all-or-none, the content is packed into the sObject and sent
            // with the rest of the batch.
            sobject = m_sforceService.PrepareContentVersion(obj, inputstream, sz);
          }
        }
        else
        {
          // Create SObject based on input record
          sobject = _buildSObject(pbuf, false);
          sobject.type = objectName;
        }
        // Add it for batched processing
        inputData.Add(inputRow);
        sobjects.Add(sobject);
        // do upload in specified stride
        if (sobjects.Count >= maxRowCount)
        {
          _uploadSObjects(pbuf.Wrapped, sobjects, inputData);
        }
      }
      // do the last stride
      _uploadSObjects(pbuf.Wrapped, sobjects, inputData);
    }

    /// <summary>
    /// Binary types are streamed from the blob column. Text types must hold base64, because
    /// Convert.FromBase64String throws FormatException on any other text.
    /// </summary>
    private System.IO.Stream _getInStream(PipelineBufferWS pbuf, Microsoft.SqlServer.Dts.Pipeline.BlobColumn blobCol)
    {
      // binary blob content is streamed directly
      if (blobCol.ColumnInfo.DataType != DataType.DT_NTEXT && blobCol.ColumnInfo.DataType != DataType.DT_TEXT)
        return new BlobStream(blobCol);

      // base 64 encoding to deal with the fact that the blob buffer size may be only 8000 if the buffer is not 
      // allocated - in this case the column's length is going to be 0
      return
        new MemoryStream
        (
          Convert.FromBase64String(pbuf.GetString((int)m_destInputColumnsIndex["VersionData"]))
          , false
        );
    }

    /// <summary>
    /// Returns a blob column only when creating ContentVersion records and VersionData is mapped,
    /// not null and of a binary or text type. In every other case the row takes the plain sObject
    /// path.
    /// </summary>
    private Microsoft.SqlServer.Dts.Pipeline.BlobColumn _getBlobColumnInfo(PipelineBufferWS pbuf, string objectName)
    {
      // we will upload direct if this is an insert object is a content version and input contains versiondata column
      // in this case we send the base64 string
      if (objectName != "ContentVersion" || Action != ActionTypes.Create)
        return null;

      if (!m_destInputColumnsIndex.ContainsKey("VersionData"))
      {
        _warnAboutNoBlobs("no column named VersionData");
        return null;
      }

      // The index comes from the external column name, so the Sforce field must be named
      // VersionData, whatever the input column is called.
      var idx = (int)m_destInputColumnsIndex["VersionData"];
      if (pbuf.IsNull(idx))
      {
        _warnAboutNoBlobs("VersionData column is NULL");
        return null;
      }

      var type = pbuf.GetColumnType(idx);
      if (type != DataType.DT_IMAGE && type != DataType.DT_BYTES && type != DataType.DT_NTEXT && type != DataType.DT_TEXT)
      {
        _warnAboutNoBlobs("VersionData column is of type: " + type + ". We expect a string or a binary type");
        return null;
      }

      // Indexing the wrapped buffer at a blob column yields a BlobColumn, and the cast here relies
      // on the type check above.
      return (BlobColumn)pbuf.Wrapped[idx];
    }

    private bool m_warnedAboutNoBlobs;
    /// <summary>
    /// Only the first reason is reported. PreExecute resets the flag, so each execution can report
    /// one reason.
    /// </summary>
    private void _warnAboutNoBlobs(string msg)
    {
      if (m_warnedAboutNoBlobs)
        return;
      m_warnedAboutNoBlobs = true;

      m_componentHelper.FireInformation("No blobs will be used since " + msg);
    }

    private void _checkBinaryUploadSupport()
    {
      if (m_hasBinaryUpload || !Object.Equals("ContentVersion") && !m_destInputColumnsIndex.ContainsKey("VersionData"))
        return;

      // The flag is set before the message fires, so the message appears at most once per
      // execution.
      m_hasBinaryUpload = true;

      // The service field is checked for null before SupportsRestContentVersionUpload is read.
      var supportsDirectUpload = m_sforceService != null && m_sforceService.SupportsRestContentVersionUpload;
      // A diagnostic line listing mode, object, action, blob column, direct support and commit
      // setting. A multipart size of 0 is shown as unlimited, and any other value is multiplied by
      // 1000 times 1000, so 5 is shown as 5000000.
      m_componentHelper.FireInformation(
        "Mode: " + Mode + ". " +
        "Dest: " + Object + ". " +
        "Action: " + Action + ". " +
        "HasBlobCol: " + m_destInputColumnsIndex.ContainsKey("VersionData") + ". " +
        "Direct: " + supportsDirectUpload + ". " +
        "CommitAll: " + m_sforceConnection.CommitAllOrNone + ". " +
        "MultipartSz: " + (m_sforceConnection.MultipartUploadSize == 0 ? "unlimited" : (m_sforceConnection.MultipartUploadSize * 1000 * 1000) + "") + ". " +
        "Checking for blobs.");
    }

    private Job _getJob()
    {
      // Opens the job lazily, once per execution. Later buffers reuse it until PostExecute
      // disposes it.
      if (m_job != null)
        return m_job;

      m_job = new Job(m_sforceService);
      ArrayList fields = new ArrayList();
      // Header names follow the same Hashtable enumeration as the values in _uploadRecordsBulk, so
      // columns and values line up. For example, relationship Owner, external id Email and
      // reference type User give User[Owner:Email].
      foreach (DictionaryEntry entry in m_destInputColumnsIndex)
      {
        string columnName = (string)entry.Key;
        if (m_destInputIdColumnsIndex.Contains(columnName))
        {
          var fed = (FieldExternalId)m_destInputIdColumnsIndex[columnName];
          columnName = string.Format("{0}:{1}", fed.RelationshipName, fed.ExternalId);
          if (!string.IsNullOrEmpty(fed.ReferenceType))
            columnName = string.Format("{0}[{1}]", fed.ReferenceType, columnName);
        }
        fields.Add(columnName);
      }

      // A BulkJobInfo supplied by the user is used word for word. Otherwise the template is filled
      // from Action, Object, Concurrency and the content type.
      var info = BulkJobInfo;
      var upload = Mode == ModeTypes.BulkBinary;
      if (string.IsNullOrEmpty(info))
      {
        // Generate the JobInfo automaticaly
        var ct = upload ? "ZIP_CSV" : "CSV";
        switch (Action)
        {
          case ActionTypes.Create:
            info = string.Format(Consts.JobInfo_4P, "insert", Object, Concurrency, ct);
            break;
          case ActionTypes.Update:
            info = string.Format(Consts.JobInfo_4P, "update", Object, Concurrency, ct);
            break;
          case ActionTypes.Delete:
            info = string.Format(Consts.JobInfo_4P, "delete", Object, Concurrency, ct);
            break;
          case ActionTypes.Upsert:
            info = string.Format(Consts.JobInfoUpsert_5P, "upsert", Object, ExternalId, Concurrency, ct);
            break;
          default:
            throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
        }
      }

      // OpenWrite returns the job id. When a JobIdVariable is named, the id is written into it
      // under a write lock, and the lock is released in finally.
      var id = m_job.OpenWrite(info, (string[])fields.ToArray(typeof(string)), upload);

      if (!string.IsNullOrEmpty(JobIdVariable))
      {
        IDTSVariables100 vars = null;
        VariableDispenser.LockOneForWrite(JobIdVariable, ref vars);
        try
        {
          vars[JobIdVariable].Value = id;
        }
        finally
        {
          vars.Unlock();
        }
      }
      return m_job;
    }

    private uint _uploadRecordsBulk(PipelineBufferWS pbuf)
    {
      UInt32 totalrows = 0;

      // Each buffer keeps its own inputData list. It is cleared after every batch so it stays in
      // step with the rows counted in that batch.
      int maxRowCount = BatchSize;
      IList<object[]> inputData = new List<object[]>();
      while (pbuf.Wrapped.NextRow())
      {
        _in.NextInput();
        inputData.Add(_in.GetInputData());

        // open job if first batch
        // upload data
        // add row
        if (m_job == null)
          _getJob();

        var values = new ArrayList();
        // Values are added in the same enumeration order that _getJob used for the headers.
        foreach (DictionaryEntry entry in m_destInputColumnsIndex)
        {
          int columnBufferIndex = (int)entry.Value;

          object t;

          var type = pbuf.GetColumnType(columnBufferIndex);

          // Binary columns are read whole as byte arrays. Every other type goes through
          // _getFieldValueAsString, which gives dates as UTC XML strings.
          if (type == DataType.DT_IMAGE || type == DataType.DT_BYTES)
          {
            var col = (BlobColumn)pbuf.Wrapped[columnBufferIndex];
            t = col.GetBlobData(0, (int)col.Length);
          }
          else
          {
            t = _getFieldValueAsString(pbuf, columnBufferIndex);
          }

          // With IgnoreNullValue set, a null becomes an empty string. Otherwise the null itself is
          // passed to AddRecord.
          if (null == t && m_ignoreNullValue)
            t = string.Empty;

          values.Add(t);
        }
        m_job.AddRecord(values.ToArray());

        // A batch is sent once the job holds BatchSize records. The call after the loop sends
        // whatever remains.
        if (m_job.RecordsCount >= maxRowCount)
          totalrows += _batchBulkJob(pbuf.Wrapped, inputData);
      }

      totalrows += _batchBulkJob(pbuf.Wrapped, inputData);

      return totalrows;

    }

    private UInt32 _batchBulkJob(PipelineBuffer buffer, IList<object[]> inputData)
    {
      UInt32 recordsCount = 0;

      // The bulk job returns no result per row. Every row in the batch gets a SaveResult with no
      // errors and the job id, so each row counts as written and shows the job id in the Id
      // column.
      if (m_job != null && m_job.RecordsCount > 0)
      {
        // save count
        recordsCount = m_job.RecordsCount;

        // send a batch and close job
        string jobId = m_job.SendBatch();
        Service.SaveResult[] saveResults = new Service.SaveResult[recordsCount];

        for (int i = 0; i < recordsCount; i++)
        {
          saveResults[i] = new Service.SaveResult();
          saveResults[i].id = jobId;
        }

        _writeToOutput(buffer, saveResults, inputData);
      }

      // inputData is cleared even when nothing was sent, so it never holds rows that belong to an
      // earlier batch.
      inputData.Clear();

      return recordsCount;
    }

    private int _getInputColumnLineage(string fieldName)
    {
      // Returns -1 when the field has no external column, or when no input column maps to it.
      // DirectErrorRow then receives no column.
      int lineage = -1;

      IDTSInput100 input = ComponentMetaData.InputCollection[0];
      IDTSExternalMetadataColumn100 column = input.ExternalMetadataColumnCollection.FindByName(fieldName);
      if (column == null)
      {
        return lineage;
      }
      // NOTE: 
      // Using ExternalMetadataColumnID instead of name
      // allows the error output to see right error column
      // even after designer renames input columns
      IDTSInputColumn100 inputcolumn = input.InputColumnCollection.GetInputColumnByExternalID(column.ID);
      if (null != inputcolumn)
        lineage = inputcolumn.LineageID;

      return lineage;
    }

    private string _getFieldValueAsString(PipelineBufferWS pbuf, int bufferIndex)
    {
      string field = null;

      // A null column gives null, which _buildSObject and the bulk path treat as a missing value.
      if (pbuf.IsNull(bufferIndex))
        return field;

      var type = pbuf.GetColumnType(bufferIndex);
      // Timestamps are serialised as UTC XML date-time strings. Every other type goes through the
      // wrapper's invariant-culture GetString.
      if (type == DataType.DT_DBTIMESTAMP)
        field = XmlConvert.ToString(pbuf.Wrapped.GetDateTime(bufferIndex), XmlDateTimeSerializationMode.Utc);
      else
        field = pbuf.GetString(bufferIndex);

      return field;
    }

    /// <summary>
    /// Turns each input row into an object array for the result output. The upload methods read
    /// these arrays through NextInput and GetInputData.
    /// </summary>
    internal sealed class InputProcessor : CompositeInputProcessor
    {
      public InputProcessor()
        : base()
      {
      }

      // One flat input: no child inputs, and a record is the row's column values
      protected override bool IsParentOf(CompositeProcessor child)
      {
        return false;
      }

      /// <summary>
      /// Reads one value per buffer column in buffer order, through ReadColumnValue.
      /// InsertInputToOutput later uses m_errInputColumnsByName to match these values to result
      /// columns.
      /// </summary>
      protected override object BuildRecord(PipelineBuffer buffer)
      {
        object[] values = new object[buffer.ColumnCount];
        for (int i = 0; i < values.Length; i++)
          values[i] = ReadColumnValue(buffer, i);
        return values;
      }
    }
  }
}
