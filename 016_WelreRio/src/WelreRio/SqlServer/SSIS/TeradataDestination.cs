/*
 * Implements an SSIS data flow destination that sends the rows of its one input to a table reached
 * through an ODBC connection manager. ProvideComponentProperties creates the custom properties and
 * the input, and Initialize re-applies designer and editor settings when properties already exist.
 * AcquireConnections fills the shared field cn, which Validate, ReinitializeMetaData and the
 * Connection property read, and ReleaseConnections disposes and clears it. ReinitializeMetaData
 * turns the target table's column schema into external metadata columns. At run time PreExecute
 * builds a TeradataBulkCopy from this component, ProcessInput hands it every buffer row, and
 * PostExecute disposes it.
 */
using WelreRio.ODBC;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using EncodingProvider = Microsoft.SqlServer.Dts.Pipeline.Wrapper.EncodingProvider;
using FND = Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Destination adapter whose layout is fixed at one input and no outputs; it also lists table
    /// names through ITableNamesProvider.GetTables.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(false)]
    [DtsPipelineComponent(ComponentType = ComponentType.DestinationAdapter, LocalizationType = typeof(TeradataDestination), IconResource = "Teradata.Destination.Icon.ico")]
    [DataFlowDynamic]
    public class TeradataDestination : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Wrapper around this component for reading, creating and describing custom properties; it
        /// is created in the constructor so every lifecycle method can use it.
        /// </summary>
        ComponentHelper helper;
        /// <summary>
        /// Set by AcquireConnections and disposed by ReleaseConnections; it is null outside that
        /// window. Validate then skips its metadata check, and ReinitializeMetaData treats the null
        /// as an error.
        /// </summary>
        private OdbcConnection cn;
        /// <summary>
        /// Names of the custom properties and of the runtime connection;
        /// TeradataDestinationSettings uses the same keys when it parses and writes its settings
        /// string.
        /// </summary>
        internal static class Consts
        {
            public const string DbConnection = "IDbConnection";
            public const string DtsComponentDesigner = "DtsComponentDesigner";
            public const string OperatorType = "OperatorType";
            public const string Table = "DestinationTable";
            public const string ErrorLimit = "ErrorLimit";
            public const string DataEncryption = "DataEncryption";
            public const string ErrorTable = "ErrorTable";
            public const string MinSessions = "MinSessions";
            public const string MaxSessions = "MaxSessions";
            public const string TraceFile = "TraceFile";
            public const string TenacityHours = "TenacityHours";
            public const string TenacitySleep = "TenacitySleep";
            public const string ColumnSize = "ColumnSize";
            public const string DefaultErrorTableSuffix = "_ET";
            public const string AppendErrorTable = "AppendErrorTable";
        }

        /// <summary>
        /// Stored as the OperatorType custom property with Load as the default; that property's
        /// TypeConverter is set to this enum's assembly-qualified name in both
        /// ProvideComponentProperties and Initialize.
        /// </summary>
        public enum OperatorTypes
        {
            Load, Update, Stream
        }

        /// <summary>
        /// Returns the base tables visible through the given connection manager as quoted names,
        /// with the owner added when present. The last list is reused while the component's first
        /// runtime connection still has the same connection manager ID.
        /// </summary>
        string[] ITableNamesProvider.GetTables(FND.ConnectionManager connectionManager)
        {
            // The cache key comes from the component's own runtime connection, not from the
            // connectionManager argument.
            string connectionManagerID = this.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            if (connectionManagerID == hashCache)
            {
                // ToArray returns a new array, so callers cannot alter the cached list.
                return namesCache.ToArray();
            }

            List<string> names = new List<string>();
            // A separate connection from cn, obtained only for this lookup and disposed in the
            // finally block.
            OdbcConnection olddbcCn = Utils.GetConnection(connectionManager) as OdbcConnection;
            // A connection manager that does not yield an OdbcConnection is reported as a type
            // mismatch, and the call then throws.
            if (olddbcCn == null)
            {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(
                    ErrorCode.ComponentRuntimeConnectionTypeMismatch, out cancel, 
                    Consts.DbConnection, Res.TdDestination.ConnectionDescription, 
                    connectionManager.CreationName);

                throw new PipelineComponentHResultException(ErrorCode.ComponentRuntimeConnectionTypeMismatch);
            }

            try
            {
                // Quote character reported by this connection; every name part is wrapped in it.
                string quoteChar = OdbcBulkCopy.GetQuoteChar(olddbcCn);
                // Rows of the ODBC Tables schema collection: index 1 holds the schema or owner, 2
                // the table name and 3 the table type.
                foreach (DataRow row in olddbcCn.GetSchema("Tables").Rows)
                {
                    // The upper-cased comparison keeps only plain tables, so views, system tables
                    // and other types are skipped.
                    if (((string)row[3]).ToUpper() != "TABLE") continue;

                    string n = string.Format(
                        @"{0}{1}{0}",
                        quoteChar,
                        (string)row[2]);
                    string owner = row[1].ToString();

                    // A name with no owner stays a single quoted part.
                    if (!string.IsNullOrEmpty(owner))
                    {
                        n = string.Format(
                            @"{0}{1}{0}.{0}{2}{0}",
                            quoteChar,
                            owner,
                            n);
                    }

                    names.Add(n);
                }
                // The cache is updated only after the whole schema has been walked, so an
                // exception midway leaves the previous cache in place.
                namesCache = names;
                hashCache = connectionManagerID;
            }
            finally
            {
                // Runs whether or not enumeration succeeds; cn is not touched.
                olddbcCn.Dispose();
            }

            return names.ToArray();
        }

        /// <summary>
        /// Connection manager ID of the last GetTables call that finished, paired with namesCache.
        /// </summary>
        private string hashCache = string.Empty;
        List<string> namesCache;

        public TeradataDestination() : base()
        {
            helper = new ComponentHelper(this);
        }

        /// <summary>
        /// Re-applies designer settings to custom properties that already exist: the component
        /// object reference, the designer form name, and the converters or editors for
        /// OperatorType, DestinationTable and TraceFile.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // No custom properties created yet. Exit.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                helper.SetComponentObjectReference();
                // Rewrites the hidden designer property with the form name returned by
                // GetDtsComponentDesigner.
                helper.GetProperty(Consts.DtsComponentDesigner).Value = GetDtsComponentDesigner();
                helper.GetProperty(Consts.OperatorType).TypeConverter = typeof(OperatorTypes).AssemblyQualifiedName;
                helper.GetProperty(Consts.Table).TypeConverter = Utils.GetTableEditor();
                helper.GetProperty(Consts.TraceFile).TypeConverter = Utils.GetFileEditor();
            }
            catch (ApplicationException ae)
            {
                // An ApplicationException is reported with its message and then rethrown as an
                // HRESULT exception.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(ErrorCode.UnspecifiedError, out cancel, ae.Message);
                throw new PipelineComponentHResultException(unchecked((int)0xC0000032));
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Passes each row of the buffer to the bulk copy object created in PreExecute and counts
        /// rows one at a time.
        /// </summary>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            base.ProcessInput(inputID, buffer);
            try
            {
                // NextRow advances before each read, so an empty buffer sends nothing.
                while (buffer.NextRow())
                {
                    tdbc.SendRow(buffer);
                    // The count is raised only after SendRow returns, so a row whose send throws
                    // is not counted.
                    IncrementRowsWritten(1);
                }
            }
            catch (Exception ex)
            {
                // Any failure fires the exception text and a component-failed error, then throws
                // so the data flow stops.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(ErrorCode.UnspecifiedError, out cancel, Utils.GetExceptionMessage(ex, null));
                ErrorSupport.FireErrorWithArgs(ErrorCode.ComponentFailed, out cancel, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(ErrorCode.ComponentFailed); //-1071607559
            }
        }

        /// <summary>
        /// Created in PreExecute and disposed in PostExecute; ProcessInput uses it, so PreExecute
        /// must run first.
        /// </summary>
        TeradataBulkCopy tdbc = null;

        public override void PreExecute()
        {
            base.PreExecute();
            tdbc = new TeradataBulkCopy(this);
        }

        public override void PostExecute()
        {
            base.PostExecute();
            // The null-conditional call covers the case where PreExecute never created a bulk
            // copy.
            tdbc?.Dispose();
        }

        /// <summary>
        /// Checks structure first and returns VS_ISCORRUPT for a wrong input or output count or an
        /// error disposition other than RD_NotUsed. It then returns VS_ISBROKEN when no table is
        /// set or no input columns are mapped.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            // Runs before any other check, including base validation.
            helper.VerifyLicensed();

            DTSValidationStatus value = base.Validate();
            if (value == DTSValidationStatus.VS_ISCORRUPT) return value;

            if (ComponentMetaData.InputCollection.Count != 1)
            {
                bool cancel; ErrorSupport.FireErrorWithArgs(ErrorCode.IncorrectNumberOfInputCollections, out cancel, 1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (ComponentMetaData.OutputCollection.Count != 0)
            {
                bool cancel; ErrorSupport.FireErrorWithArgs(ErrorCode.IncorrectNumberOfOutputCollections, out cancel, 0);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if(ComponentMetaData.InputCollection[0].ErrorRowDisposition != DTSRowDisposition.RD_NotUsed)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                    ErrorCodes.DTS_E_PROPERTYINVALIDVALUE, out cancel,
                    ComponentMetaData.InputCollection[0].IdentificationString);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            string table = Table;
            if (string.IsNullOrEmpty(table))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(ErrorCode.UnspecifiedError, out cancel, Res.Common.DestinationTableNotSpecified);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // Only with a connection and metadata validation on: empty external columns return
            // VS_NEEDSNEWMETADATA, which asks the designer to call ReinitializeMetaData.
            if (cn != null && ComponentMetaData.ValidateExternalMetadata && ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
            {
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            if (input.InputColumnCollection.Count == 0)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                    ErrorCode.UnspecifiedError,
                    out cancel, 
                    string.Format(Res.Common.ColumnsNotMapped_1P, input.Name));

                return DTSValidationStatus.VS_ISBROKEN;
            }
            // Otherwise returns whatever base.Validate produced.
            return value;
        }

        /// <summary>
        /// Resolves the runtime connection named IDbConnection to an OdbcConnection stored in cn.
        /// Each failure fires its own error code and throws.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            // A second acquire without ReleaseConnections in between is rejected.
            if (cn != null)
            {
                bool cancel;
                this.ErrorSupport.FireError((int)ErrorCode.ComponentHasRedundantConnectionAcquire, out cancel);
                throw new PipelineComponentHResultException(ErrorCode.ComponentHasRedundantConnectionAcquire);
            }

            IDTSRuntimeConnection100 connection;
            try
            {
                // The indexer throws when no runtime connection has this name; that is reported as
                // a missing connection.
                connection = this.ComponentMetaData.RuntimeConnectionCollection[Consts.DbConnection];
            }
            catch (Exception)
            {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs((int)ErrorCode.ComponentRuntimeConnectionMissing, out cancel, Consts.DbConnection);
                throw new PipelineComponentHResultException(ErrorCode.ComponentRuntimeConnectionMissing);
            }

            IDTSConnectionManager100 connectionManager = connection.ConnectionManager;
            if (connectionManager == null)
            {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(
                    ErrorCode.ComponentRuntimeConnectionManagerReferenceMissing,
                    out cancel,
                    connection.ConnectionManagerID);

                throw new PipelineComponentHResultException(ErrorCode.ComponentRuntimeConnectionManagerReferenceMissing);
            }

            FND.ConnectionManager runtimeConnectionManager = Utils.GetConnectionManager(connectionManager);
            // Any connection manager whose connection is not an OdbcConnection ends in the
            // mismatch error below.
            cn = Utils.GetConnection(runtimeConnectionManager) as OdbcConnection;
            if (cn == null)
            {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(
                    ErrorCode.ComponentRuntimeConnectionTypeMismatch,
                    out cancel,
                    Consts.DbConnection,
                    Res.TdDestination.ConnectionDescription,
                    runtimeConnectionManager.CreationName);
                throw new PipelineComponentHResultException(ErrorCode.ComponentRuntimeConnectionTypeMismatch);
            }
        }
    
        /// <summary>
        /// Disposes and clears cn so a later AcquireConnections call is accepted.
        /// </summary>
        public override void ReleaseConnections()
        {
            if (cn != null)
            {
                cn.Dispose();
                cn = null;
            }

        }

        /// <summary>
        /// Rebuilds the component from scratch: the hidden designer property, the settings
        /// properties with their defaults, and the single input.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // Start clean
            RemoveAllInputsOutputsAndCustomProperties();
            // Turns on external-metadata validation, which the VS_NEEDSNEWMETADATA check in
            // Validate depends on.
            ComponentMetaData.ValidateExternalMetadata = true;

            helper.SetDescriptionAndContactInfo(Res.TdDestination.Description);

            // Registers the runtime connection under the IDbConnection name that
            // AcquireConnections looks up.
            helper.SetRuntimeConnection(Consts.DbConnection, Res.TdDestination.ConnectionDescription);

            //set the reference between the MetaData of the component and its Design object
            helper.SetComponentObjectReference();

            ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.DtsComponentDesigner, GetDtsComponentDesigner());
            // These defaults (Load, ErrorLimit 0, MinSessions 1, MaxSessions 4, TenacityHours 4,
            // TenacitySleep 6, false and empty otherwise) match the fallbacks in
            // TeradataDestinationSettings.
            ComponentMetaData.CustomPropertyCollection.New(Consts.OperatorType, Res.TdDestination.OperatorTypeDescription, OperatorTypes.Load).TypeConverter = typeof(OperatorTypes).AssemblyQualifiedName;
            // CPET_NOTIFY allows the table name to be set by a property expression.
            ComponentMetaData.CustomPropertyCollection.New(Consts.Table, Res.TdDestination.TableDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY).TypeConverter = Utils.GetTableEditor();
            ComponentMetaData.CustomPropertyCollection.New(Consts.ErrorLimit, Res.DatabaseDestination.ErrorLimitDescription, 0);
            ComponentMetaData.CustomPropertyCollection.New(Consts.DataEncryption, Res.DatabaseDestination.DataEncryptionDescription, false);
            ComponentMetaData.CustomPropertyCollection.New(Consts.ErrorTable, Res.DatabaseDestination.ErrorTableDescription, string.Empty);
            ComponentMetaData.CustomPropertyCollection.New(Consts.MinSessions, Res.DatabaseDestination.MinSessionsDescription, 1);
            ComponentMetaData.CustomPropertyCollection.New(Consts.MaxSessions, Res.DatabaseDestination.MaxSessionsDescription, 4);
            ComponentMetaData.CustomPropertyCollection.New(Consts.TraceFile, Res.DatabaseDestination.TraceFileDescription, string.Empty).UITypeEditor = Utils.GetFileEditor();
            ComponentMetaData.CustomPropertyCollection.New(Consts.TenacityHours, Res.DatabaseDestination.TenacityHoursDescription, 4);
            ComponentMetaData.CustomPropertyCollection.New(Consts.TenacitySleep, Res.DatabaseDestination.TenacitySleepDescription, 6);
            ComponentMetaData.CustomPropertyCollection.New(Consts.AppendErrorTable, Res.DatabaseDestination.AppendErrorTableDescription, false);

            //create input
            IDTSInput100 input = ComponentMetaData.InputCollection.New();
            input.Name = Res.TdDestination.InputName;
            // HasSideEffects keeps the pipeline from dropping this input when nothing follows the
            // component.
            input.HasSideEffects = true;
            // External columns are used, so ReinitializeMetaData fills them and Validate can check
            // them.
            input.ExternalMetadataColumnCollection.IsUsed = true;
            // Validate rejects any other error disposition on this input.
            input.ErrorRowDisposition = DTSRowDisposition.RD_NotUsed;
        }

        /// <summary>
        /// Replaces the input's external columns with the columns of the destination table, read
        /// through the acquired connection.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            string tableName = Table;

            if (string.IsNullOrEmpty(tableName))
            {
                // Both preconditions, a table name and an acquired connection, fail with the same
                // HRESULT but different messages.
                throw new PipelineComponentHResultException(Res.Common.DestinationTableNotSpecified, -1071628250);
            }

            if (cn == null)
            {
                throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250);
            }


            OdbcCommand cmd = cn.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM " + tableName;
            // SchemaOnly runs the query for column metadata without fetching rows; GetSchemaTable
            // returns one row per column.
            DataTable schemaTable = cmd.ExecuteReader(CommandBehavior.SchemaOnly).GetSchemaTable();
            cmd.Dispose();

            var externalColumns = new List<RefreshColumn>();
            try
            {
                // With no schema table the method returns before the refresh, leaving the external
                // columns unchanged.
                if (schemaTable == null) return;
                foreach (DataRow schemaRow in schemaTable.Rows)
                {
                    // The provider's ColumnSize is kept apart from the SSIS length.
                    int columnSize = (int)schemaRow["ColumnSize"];
                    Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType eDataType;
                    int iLength, iPrecision, iScale, iCodePage;
                    Utils.GetDtsTypeFromDataRow(
                        schemaRow,
                        out eDataType,
                        out iLength,
                        out iPrecision,
                        out iScale,
                        out iCodePage);

                    // Takes the type and size by ref, so it may change both based on precision;
                    // the adjusted values are stored below.
                    TdUtils.FixColumnSize(iPrecision, ref eDataType, ref columnSize);

                    externalColumns.Add(new RefreshColumn {
                        Name = (string)schemaRow["ColumnName"],
                        DataType = eDataType,
                        Length = iLength,
                        Precision = iPrecision,
                        Scale = iScale,
                        CodePage = iCodePage,
                        Properties = new PropertyDefinition[]
                        {
                            new PropertyDefinition {
                                // Each external column carries the adjusted size as a custom
                                // property named ColumnSize.
                                Name = "ColumnSize",
                                Value = columnSize
                            }
                        }
                    });

                }
            }
            finally
            {
                schemaTable?.Dispose();
            }
            // Runs after the finally block, so only the collected RefreshColumn list is passed on.
            helper.RefreshExternalColumns(externalColumns, false);
        }
        //-------------------------------------------------
        #region Poperties

        [
        Browsable(false)
        ]
        public static string ComponentDescription { get {return Res.TdDestination.Description;} }

        [
        Browsable(false)
        ]
        public static string ComponentDisplayName {get{return Res.TdDestination.DisplayName;}}


        /// <summary>
        /// Each accessor reads the custom property on every call; the int and bool accessors cast
        /// Value directly, so the stored value must already have that type.
        /// </summary>
        internal OperatorTypes OperatorType
        {
            get { return (OperatorTypes)helper.GetProperty(Consts.OperatorType).Value; }
        }

        internal string Table
        {
            // String properties are read through the helper with an empty-string default.
            get { return helper.GetPropertyAsString(Consts.Table, string.Empty, null, null, null); }
        }

        internal int ErrorLimit
        {
            get { return (int)helper.GetProperty(Consts.ErrorLimit).Value; }
        }

        internal bool DataEncryption
        {
            get { return (bool)helper.GetProperty(Consts.DataEncryption).Value; }
        }

        internal string ErrorTable
        {
            get { return helper.GetPropertyAsString(Consts.ErrorTable, string.Empty, null, null, null); }
        }

        internal int MinSessions
        {
            get { return (int)helper.GetProperty(Consts.MinSessions).Value; }
        }

        internal int MaxSessions
        {
            get { return (int)helper.GetProperty(Consts.MaxSessions).Value; }
        }

        internal string TraceFile
        {
            get { return helper.GetPropertyAsString(Consts.TraceFile, string.Empty, null, null, null); }
        }

        internal int TenacityHours
        {
            get { return (int)helper.GetProperty(Consts.TenacityHours).Value; }
        }

        internal int TenacitySleep
        {
            get { return (int)helper.GetProperty(Consts.TenacitySleep).Value; }
        }

        internal bool AppendErrorTable
        {
            get { return (bool)helper.GetProperty(Consts.AppendErrorTable).Value; }
        }
        //-------------
        private string GetDtsComponentDesigner()
        {
            // Assembly-qualified type name of the editor form, stored in the hidden
            // DtsComponentDesigner property.
            return @"WelreRio.SqlServer.SSIS.Forms.SingleTableDestinationForm, WelreRio.SqlServer.SSIS.Forms, Version=2011.1.0.0, Culture=neutral, PublicKeyToken=1b7c008ab861b3a0";
        }

        /// <summary>
        /// Exposes cn as a DbConnection; it is null before AcquireConnections and after
        /// ReleaseConnections.
        /// </summary>
        internal System.Data.Common.DbConnection Connection
        {
            get { return cn; }
        }

        #endregion

        #region Member handling
        /// <summary>
        /// Each member-handling override fires a fixed error and throws. This keeps the designer
        /// from changing the single input and empty output set that Validate requires.
        /// </summary>
        public override IDTSInput100 InsertInput(
            DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            this.ErrorSupport.FireError(-1071611890, out cancel);
            throw new PipelineComponentHResultException(-1071611890);
        }

        public override void DeleteInput(int inputID)
        {
            bool cancel;
            this.ErrorSupport.FireError(-1071611888, out cancel);
            throw new PipelineComponentHResultException(-1071611888);
        }

        public override IDTSOutput100 InsertOutput(
            DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            this.ErrorSupport.FireError(-1071611889, out cancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            this.ErrorSupport.FireError(-1071611887, out cancel);
            throw new PipelineComponentHResultException(-1071611887);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(
            int outputID, int outputColumnIndex, string name, string description)
        {
            bool cancel;
            this.ErrorSupport.FireError(-1071611879, out cancel);
            throw new PipelineComponentHResultException(-1071611879);
        }

        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            bool cancel;
            this.ErrorSupport.FireError(-1071611880, out cancel);
            throw new PipelineComponentHResultException(-1071611880);
        }

        public override void SetOutputColumnDataTypeProperties(
            int iOutputID, int iOutputColumnID, DataType eDataType,
            int iLength, int iPrecision, int iScale, int iCodePage)
        {
            bool cancel;
            this.ErrorSupport.FireErrorWithArgs(ErrorCode.DownstreamTruncatesColumnsWithSameType, out cancel, ComponentMetaData.IdentificationString);
            // Unlike the others, this throws a COMException that carries the error code.
            throw new COMException("", ErrorCode.DownstreamTruncatesColumnsWithSameType);
        }
        #endregion

    }
}
