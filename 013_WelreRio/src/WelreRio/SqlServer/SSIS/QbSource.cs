/*
 * Reads records from a QuickBooks connection into an SSIS data flow, with one output per object in
 * a composite hierarchy. At design time ProvideComponentProperties creates the BatchSize, Object
 * and ObjectFilter properties and the QUICKBOOKS runtime connection. ReinitializeMetaData then
 * builds output columns by walking each composite name split on " # ". At run time
 * AcquireConnections opens the connection and stores it in kconnection, PrimeOutput pages through
 * the root object's data in batches, and ReleaseConnections closes it. OutputProcessor instances
 * share one data cache and write each root record together with its child records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Globalization;
using System.ComponentModel;
using WelreRio.Intuit.QuickBooks;

namespace WelreRio.SqlServer.SSIS
{
  /// <summary>
  /// Inputs, new outputs and new output columns are all refused, so the component's shape comes
  /// only from ReinitializeMetaData.
  /// </summary>
  [ComVisible(false)]
  [EditorBrowsable(EditorBrowsableState.Never)]
  [DtsPipelineComponent(ComponentType=ComponentType.SourceAdapter, IconResource="Intuit.QbSource.Icon.ico", LocalizationType = typeof(QbSource))]
  public class QbSource : PipelineComponentEx, ITableNamesProvider
  {
    ComponentHelper komponent;
    /// <summary>
    /// Assigned only after Connect succeeds in AcquireConnections and cleared by
    /// ReleaseConnections. PrimeOutput, ReinitializeMetaData and getOutputProcessor read it
    /// directly, so they need AcquireConnections to have run first.
    /// </summary>
    IConnection kconnection;
    /// <summary>
    /// Sorted object names from the last GetTables call, reused while the connection manager ID
    /// matches kconnectionTablesId.
    /// </summary>
    List<string>kconnectionTableNames;
    string kconnectionTablesId = string.Empty;

    static class Consts
    {
      public const string QbConnection = "QUICKBOOKS";
      public const string BatchSize    = "BatchSize";
      public const string Object       = "Object";
      public const string Filter       = "ObjectFilter";
      /// <summary>
      /// Inclusive bounds checked in Validate; ProvideComponentProperties uses MaxBatchSize as the
      /// BatchSize default.
      /// </summary>
      public const int    MinBatchSize = 10;
      public const int    MaxBatchSize = 1000;
    }

    public QbSource()
    {
      komponent = new ComponentHelper(this);
    }

    public override void Initialize()
    {
      base.Initialize();

      // An empty collection means ProvideComponentProperties has not run, so there are no
      // properties to attach editors to.
      if (ComponentMetaData.CustomPropertyCollection.Count == 0)
        return;

      try
      {
        // Attaches the same table converter and where-clause editor that
        // ProvideComponentProperties set when the component was created.
        komponent.SetComponentObjectReference();
        komponent.GetProperty(Consts.Object    ).TypeConverter = Utils.GetTableEditor();
        komponent.GetProperty(Consts.Filter    ).UITypeEditor  = whereClauseEditorTypeName;
      }
      catch (ApplicationException e)
      {
        bool cancel;
        // A property setup failure raised as ApplicationException is reported with its message,
        // and initialization ends with an HResult exception.
        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, e.Message);
          throw new PipelineComponentHResultException(-1073741774);
      }
      catch (Exception) { }
    }

    public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
    {
      base.PrimeOutput(outputs, outputIDs, buffers);

      try
      {
        string where = getWhereClause();
        string outCookie = String.Empty;
        int batchSize = BatchSize;
        IObject @object = kconnection.GetObject(Object);

        // The first batch is fetched before any output processor is built, so an empty result only
        // ends each buffer and returns. outCookie is passed by ref to this call and to each later
        // GetData call.
        object[] data = @object.GetData(where, null, ref outCookie, batchSize);

        if(data == null || data.Length == 0)
        {
            foreach(PipelineBuffer buffer in buffers)
                buffer.SetEndOfRowset();

            return;
        }

        IncrementRowsRead(data.Length);

        // Returns the root object's processor with its child processors attached, or null when
        // none was kept under that name.
        OutputProcessor outputProcessor = getOutputProcessor(outputIDs, buffers);

        if (outputProcessor == null)
          throw new Exception(String.Format(Res.Common.OutputNotFound_1P, @object.Name));

        while(data != null && data.Length > 0)
        {
          foreach(object o in data)
          {
            // Writes the root record and, through OutputChildRecords, its child records. Clearing
            // the shared DataCache after each root record keeps its values out of the next one.
            outputProcessor.OutputRecordWithChildren(o);
            outputProcessor.DataCache.Clear();
          }
            // Repeats with the same where clause, cookie and batch size until GetData returns null
            // or an empty array.
            data = @object.GetData(where, null, ref outCookie, batchSize);
        }

        foreach(PipelineBuffer buffer in buffers)
            buffer.SetEndOfRowset();
      }
      catch (Exception exc)
      {
        // A failure is reported twice, with the exception text and then with the component
        // identification, and rethrown so the data flow fails.
        bool cancel;
          ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Utils.GetExceptionMessage(exc));
          ErrorSupport.FireErrorWithArgs(-1071607563, out cancel, ComponentMetaData.IdentificationString);
          throw new PipelineComponentHResultException(-1071607563);
      }
    }

    public override void AcquireConnections(object transaction)
    {
      // A second acquire without ReleaseConnections is rejected instead of replacing the open
      // connection.
      if (kconnection != null)
      {
        bool cancel;
        ErrorSupport.FireError(-1071636470, out cancel);
        throw new PipelineComponentHResultException(-1071636470);
      }

      IDTSRuntimeConnection100 runtimeConnection;

      try
      {
        // Looks up the runtime connection by the name ProvideComponentProperties registered; an
        // indexer failure means it is missing.
        runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.QbConnection];
      }
      catch (Exception)
      {
        bool cancel;
        ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, Consts.QbConnection);
        throw new PipelineComponentHResultException(-1071611878);
      }

      IDTSConnectionManager100 connectionManager = runtimeConnection.ConnectionManager;

      if (connectionManager == null)
      {
        bool cancel;
        ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, runtimeConnection.ConnectionManagerID);
        throw new PipelineComponentHResultException(-1071611877);
      }

      try
      {
        // Get the SSIS Connection
        IConnection connection = (IConnection)connectionManager.AcquireConnection(null);
        // Because kconnection is set only after Connect returns, a failed connect leaves it unset
        // and HandleAcquireConnectionError handles the exception.
        connection.Connect();

        kconnection = connection;
      }
      catch (Exception exc)
      {
        komponent.HandleAcquireConnectionError(exc);
      }
    }

    public override void ReleaseConnections()
    {
      // Closes and clears the connection so AcquireConnections can run again; does nothing when no
      // connection is held.
      if (kconnection != null)
      {
        kconnection.Close();
        kconnection = null;
      }
    }

    public override DTSValidationStatus Validate()
    {
      komponent.VerifyLicensed();

      // Having no outputs means metadata was never built, so this status asks for
      // ReinitializeMetaData.
      if(ComponentMetaData.OutputCollection.Count == 0)
        return DTSValidationStatus.VS_NEEDSNEWMETADATA;

      DTSValidationStatus status = base.Validate();

        if (status == DTSValidationStatus.VS_ISCORRUPT)
            return status;

      // A source takes no inputs, so any input marks the metadata as corrupt.
      if (ComponentMetaData.InputCollection.Count != 0)
        return DTSValidationStatus.VS_ISCORRUPT;

      // With external metadata validation off, the Object and BatchSize checks below are skipped.
      if (!ComponentMetaData.ValidateExternalMetadata)
        return status;

      if (String.IsNullOrEmpty(Object))
      {
        bool cancel;
        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.QbSource.ObjectNotSpecified);
        return DTSValidationStatus.VS_ISBROKEN;
      }

      // For example 5 or 1001 fails and 10 or 1000 passes. A failure fires an error and the method
      // still reaches the final return, which then gives VS_ISBROKEN.
      if (BatchSize < Consts.MinBatchSize || BatchSize > Consts.MaxBatchSize)
      {
        bool cancel;
        ErrorSupport.FireErrorWithArgs(-1071636447, out cancel, Consts.BatchSize);
        status = DTSValidationStatus.VS_ISBROKEN;
      }

      return status;
    }

    public override void ProvideComponentProperties()
    {
        // Make sure old inputs and properties are removed

        base.ProvideComponentProperties();

        // Clears earlier inputs, outputs and custom properties so a repeated call starts from a
        // blank component.
        base.RemoveAllInputsOutputsAndCustomProperties();

        ComponentMetaData.ValidateExternalMetadata = true;

        komponent.SetDescriptionAndContactInfo(Res.QbSource.Description);
        komponent.SetRuntimeConnection(Consts.QbConnection, Res.QbSource.ConnectionDescription);

        komponent.SetComponentObjectReference();

        IDTSCustomProperty100 batchSize = ComponentMetaData.CustomPropertyCollection.New(Consts.BatchSize,
          Res.QbSource.BatchSizeDescription, Consts.MaxBatchSize, DTSCustomPropertyExpressionType.CPET_NONE, 0);

        // CPET_NOTIFY lets Object and ObjectFilter be set by property expressions, while BatchSize
        // uses CPET_NONE.
        IDTSCustomProperty100 obj = ComponentMetaData.CustomPropertyCollection.New(Consts.Object,
            Res.QbSource.ObjectDescription, String.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, 0);
        obj.TypeConverter = Utils.GetTableEditor();

        IDTSCustomProperty100 filter = ComponentMetaData.CustomPropertyCollection.New(Consts.Filter,
            Res.QbSource.StatementDescription, String.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, 0);
        filter.UITypeEditor  = whereClauseEditorTypeName;
    }

    public override void ReinitializeMetaData()
    {
      base.ReinitializeMetaData();

      string objectName = Object;

      if (String.IsNullOrEmpty(objectName))
        throw new PipelineComponentHResultException(Res.QbSource.ObjectNotSpecified, -1071628250);

      string[] compositeNames = kconnection.GetCompositeObjectList(objectName, 0);

      // Caches IField arrays by object path, so a path shared by several composite names is
      // fetched only once.
      Hashtable  objectFields = new Hashtable(); // Cache Fields
      
      OrderedDictionary outputColumnsPerOutput = new OrderedDictionary();

      foreach (string compositeName in compositeNames)
      {
        ArrayList outputColumns = new ArrayList();

        // Example: for "A # B" the children are "A" and "B", so currentObject becomes "A" and then
        // "A # B", and the fields of both paths go into this output's column list.
        string[] children = compositeName.Split(new string[] { " # " }, System.StringSplitOptions.None);

        string currentObject = String.Empty;

        foreach(string child in children)
        {
          if(!String.IsNullOrEmpty(currentObject))
            currentObject += " # ";

          currentObject += child;

          // A ":detail" segment stays in currentObject for deeper paths but adds no columns of its
          // own.
          if (child.Equals(":detail"))
            continue;

          string columnPrefix = getColumnPrefix(currentObject);
                
          // Fields
          if(!objectFields.Contains(currentObject))
          {
            IObject iobject = kconnection.GetObject(currentObject);
            
            objectFields[currentObject] = iobject.GetFields(0);
          }

          IField[] fields = (IField[])objectFields[currentObject];

          foreach(IField field in fields)
          {
            // The path prefix keeps same-named fields of parent and child objects in separate
            // columns. OutputProcessor builds its cache keys the same way.
            string columnName = columnPrefix + field.Name;

            RefreshColumn column = new RefreshColumn();

            column.Name = columnName;
            column.DataType = (DataType)field.FieldType;
            column.Length = field.Length;
            column.Precision = field.Precision;
            column.Scale = field.Scale;
            column.CodePage = 0;

            outputColumns.Add(column);
          }
        }
        // Keyed by Utils.GetObjectName, the same key getOutputProcessor uses to find each output;
        // insertion order follows the composite list.
        outputColumnsPerOutput[Utils.GetObjectName(compositeName)] = outputColumns;
      }

      // refresh the output columns
      komponent.RefreshOutputColumns(outputColumnsPerOutput, true, false);
    }

    string[] ITableNamesProvider.GetTables(ConnectionManager connMgr)
    {
      // Cache connection tables if the same connection manager
      string connMgrId = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;

      // ToArray returns a new array, so callers cannot change the cached list.
      if(connMgrId == kconnectionTablesId)
        return kconnectionTableNames.ToArray();

      List<string> tablesNames = new List<string>();

      // Get the SSIS Connection
      WelreRio.Intuit.QuickBooks.IConnection connection = (WelreRio.Intuit.QuickBooks.IConnection)connMgr.AcquireConnection(null);
      // This connection is separate from kconnection and is closed in the finally block.
      connection.Connect();
            
      try
      {
        tablesNames.AddRange(connection.GetObjectList(0));

        tablesNames.Sort();

        kconnectionTableNames = tablesNames;
        kconnectionTablesId = connMgrId;
      }
      finally
      {
        connection.Close();
      }

      return tablesNames.ToArray();
    }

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

    /// <summary>
    /// Unlike insertion, deleting an output is allowed and removes it by ID.
    /// </summary>
    public override void DeleteOutput(int outputID)
    {
      ComponentMetaData.OutputCollection.RemoveObjectByID(outputID);
    }

    public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
    {
      bool cancel;
      ErrorSupport.FireError(-1071611879, out cancel);
      throw new PipelineComponentHResultException(-1071611879);
    }

    public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
    {
      ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).
        SetDataTypeProperties(dataType, length, precision, scale, codePage);
    }

    #region Properties

    [Browsable(false)]
    public static string ComponentDescription
    {
        get { return Res.QbSource.Description; }
    }

    [Browsable(false)]
    public static string ComponentDisplayName
    {
        get { return Res.QbSource.DisplayName; }
    }

    internal int BatchSize
    {
        // Unboxes the stored value as an int, the type ProvideComponentProperties gave the
        // default.
        get { return (int)komponent.GetProperty(Consts.BatchSize).Value; }
    }

    internal string Object
    {
        get { return komponent.GetPropertyAsString(Consts.Object, String.Empty); }
    }

    internal string Filter
    {
        get 
        { 
            // When the property exists, its value is read in invariant form; otherwise the default
            // is empty.
            return  (komponent.GetProperty(Consts.Filter) != null)
              ? komponent.GetPropertyAsStringInvariant(Consts.Filter)
              : komponent.GetPropertyAsString(Consts.Filter, String.Empty);
        }
    }

    #endregion

    #region Helpers

    private string whereClauseEditorTypeName 
    {
        get
        {
          return "Microsoft.DataTransformationServices.Controls.WhereClauseWindowUA, Microsoft.SqlServer.ManagedDTS";
        }
    }

    /// <summary>
    /// Names with no " # " after their first character get no prefix. Nested names get a prefix
    /// ending in " # ", taken from the text at the first separator's position.
    /// </summary>
    static string getColumnPrefix(string objectName)
    {
      string columnPrefix = string.Empty;
                
      int indexFirstDot = objectName.IndexOf(" # ");

      if (indexFirstDot > 0)
        columnPrefix = objectName.Substring(indexFirstDot + 1) + " # ";

      return columnPrefix;
    }

    private OutputProcessor getOutputProcessor(int[] outputIDs, PipelineBuffer[] buffers)
    {
      Hashtable objectsOutputs = new Hashtable();
      Dictionary<string, object> dataCache = new Dictionary<string, object>();

      // Maps each output name to its column index table, which is handed to each processor bound
      // to an attached output.
      Hashtable outputColumnsIndex = komponent.GetOutputColumnsIndex();

      string[] compositeNames = kconnection.GetCompositeObjectList(Object, 0);

      // Walks the composite list from last to first, so processors for later names are already in
      // objectsOutputs when SetChildren receives the table for earlier ones. IsParentOf then
      // matches them by name prefix.
      for (int i = compositeNames.Length - 1; i >= 0; i--)
      {
        string compositeName = compositeNames[i];

        OutputProcessor outputProcessor = new OutputProcessor(kconnection.GetObject(compositeName));
        outputProcessor.DataCache = dataCache;
        outputProcessor.SetChildren(objectsOutputs);

        string objectName = Utils.GetObjectName(compositeName);

        IDTSOutput100 output = null;

        try
        {
          // A missing output makes the indexer throw, which leaves output null.
          output = ComponentMetaData.OutputCollection[objectName];
        }
        catch { }

        if (output != null && output.IsAttached)
        {
          outputProcessor.SetColumns((Hashtable)outputColumnsIndex[objectName]);
          // buffers is parallel to outputIDs, so this output's buffer sits at the index of its ID.
          int outputIdIndex = Array.FindIndex(outputIDs, delegate(int item)
          {
              return item == output.ID;
          });
          PipelineBufferWS buffer = new PipelineBufferWS(buffers[outputIdIndex], CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));
          outputProcessor.SetBuffer(buffer);
          outputProcessor.SetOutput(output);
        }
        else
        {
          // An unattached output is still kept when it has children, so attached descendants
          // remain reachable through it. A childless one is dropped.
          if(!outputProcessor.HasChildren())
          {
            continue;
          }
        }

        objectsOutputs[objectName] = outputProcessor;
      }

      // Looks up the root processor by the Object property; PrimeOutput treats a null result as an
      // error.
      return (OutputProcessor)objectsOutputs[Object];
    }

    private string getWhereClause()
    {
      string where = Filter;

      // With DeploymentType 0 (Online) the query selects from the object, and the filter is
      // appended as its WHERE part. Otherwise the filter text is passed on unchanged.
      if(kconnection.DeploymentType == 0)
      {
        where = String.Format("SELECT * FROM {0}", Object);

        if(!String.IsNullOrEmpty(Filter))
          where += String.Format(" WHERE {0}", Filter);
      }

      return where;
    }

    #endregion Helpers

    private sealed class OutputProcessor : CompositeOutputProcessorWS
    {
      IObject kobject;
      IField[] kfields;

      public OutputProcessor(IObject @object)
      {
        kobject = @object;
        // The field list is fetched once per processor and reused for every record.
        kfields = kobject.GetFields(0);
      }

      protected override bool IsParentOf(CompositeProcessor processor)
      {
        // Example: "A" is parent of "A # B" and, by the same prefix test, of "A # B # C".
        return ((OutputProcessor)processor).kobject.Name.StartsWith(kobject.Name + " # ");
      }

      protected override void OutputChildRecords(object record)
      {
        string outCookie = String.Empty;
        // Requests child rows using the parent record as source, in one call with batch size 0,
        // and writes each child row with its own children.
        object[] data = kobject.GetData(record, null, ref outCookie, 0);

        if (data != null)
        {
          foreach (object o in data)
            OutputRecordWithChildren(o);
        }
      }

      protected override void LoadRecordDataInCache(object record)
      {
        foreach (IField field in kfields)
        {
          // Keys take the same form as the column names built in ReinitializeMetaData: prefix plus
          // field name. The cache is shared by all processors from one getOutputProcessor call.
          object value = kobject.GetFieldValue(record, field.Name);
          string columnPrefix = getColumnPrefix(kobject.Name);
          DataCache[columnPrefix + field.Name] = value;
        }
      }
    }
  }
}
