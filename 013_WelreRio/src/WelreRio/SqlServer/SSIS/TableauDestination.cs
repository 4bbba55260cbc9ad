/*
 * Writes rows arriving at an SSIS data flow input into a Tableau extract file, using one of two
 * back ends. A COM TdeDestination100 object is used for most files, and the Hyper API (a spawned
 * Hyper process plus a Connection) is used for ".hyper" files when a required DLL exists in the
 * SDK base folder. AcquireConnections picks the back end through the hyperapi flag and opens it.
 * PreExecute caches each input column's buffer index, type and name, and defines the table for
 * Create. ProcessInput converts every buffer row through GetValue and then inserts it, updates it
 * or deletes it. ReleaseConnections frees whichever back end was opened, so all later stages
 * depend on AcquireConnections having run first.
 */
#region Using Directives

using AlroRa;
using Microsoft.SqlServer.Dts.Pipeline;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Tableau.HyperAPI;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using System.ComponentModel;


#endregion

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class as an SSIS destination adapter. LocalizationType points at the class
    /// itself, so its static ComponentDescription and ComponentDisplayName properties supply the
    /// text shown in the toolbox.
    /// </summary>
    [DtsPipelineComponent(
        ComponentType = ComponentType.DestinationAdapter,
        IconResource = "TdeDestination.Icon.ico",
        LocalizationType = typeof(TableauDestination))]
    [WelreRio.SqlServer.SSIS.Attributes.DataFlowDynamic]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class TableauDestination : PipelineComponentEx
    {
        #region Error Codes

        /// <summary>
        /// HResult codes passed to FireError, FireErrorWithArgs and
        /// PipelineComponentHResultException. ErrorWithMessage takes a free-text argument, so it is
        /// used wherever an exception message or resource string must reach the log.
        /// </summary>
        private const int ErrorWithMessage = -1073548540;
        private const int InitializeFailedHResult = -1073741774;
        private const int ProcessInputFailed = -1071607559;
        private const int InputCountMustBe = -1071636454;
        private const int OutputCountMustBe = -1071636456;
        private const int ErrorRowDispositionWrong = -1071607777;
        private const int ConnectionNotSet = -1071611878;
        private const int ReferencedConnectionNotFound = -1071611877;
        private const int CannotAddInput = -1071611890;
        private const int CannotDeleteInput = -1071611888;
        private const int CannotAddOutput = -1071611889;
        private const int CannotDeleteOutput = -1071611887;
        private const int CannotAddOutputColumn = -1071611879;
        private const int CannotDeleteOutputColumn = -1071611880;
        private const int CannotSetDatatypeOnInput = -1071611011;

        #endregion

        #region Fields

        private ComponentHelper helper;
        private TdeDestination100 tdeDestination;
        /// <summary>
        /// For each position in the input column collection, holds the index of that column in the
        /// pipeline buffer; filled in PreExecute and read by GetValue.
        /// </summary>
        private int[] inputColumnBufferIndex;
        /// <summary>
        /// Data type of each input column, in the same order as inputColumnBufferIndex, so that
        /// GetValue can choose the conversion without going back to the metadata for every row.
        /// </summary>
        private DataType[] inputColumnType;
        /// <summary>
        /// Input column names in collection order. Update and Delete search this array to find the
        /// column that holds each primary key value.
        /// </summary>
        private string[] outputColumnNames;
        /// <summary>
        /// Set only by Define, that is, for Create on the Hyper path. WriteToTde uses only its
        /// TableName to fetch the definition as stored in the file.
        /// </summary>
        private TableDefinition tableDefinition;
        /// <summary>
        /// Hyper process and its Connection are created together in SpawnHyperProcess and closed by
        /// ShutDown, with the connection closed before the process.
        /// </summary>
        private HyperProcess hprocess;
        private Connection connection;
        /// <summary>
        /// True when the Hyper API back end is in use. It is decided in AcquireConnections and
        /// steers every branch in PreExecute, ProcessInput and ReleaseConnections.
        /// </summary>
        private bool hyperapi;

        #endregion

        /// <summary>
        /// Runs once, before the first instance is created. It installs the install-folder loader
        /// and the AssemblyResolve handler so the Hyper API assembly can be found when a method
        /// that references its types is compiled.
        /// </summary>
        static TableauDestination()
        {
            AssemblyResolver.InitLoadingFromInstallFolder();
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(HyperApiHelper.ResolveHyperApiDll);
        }

        #region Constructors

        public TableauDestination()
        {
            // Each instance gets its own helper bound to this component. Property reads, licensing
            // checks and connection setup all go through it.
            helper = new ComponentHelper(this);
        }

        #endregion


        #region Methods

        /// <summary>
        /// Runs whenever the component is loaded, including in the designer. It brings packages
        /// saved before some custom properties existed up to date by creating any missing
        /// properties and resetting the type converter and editor names, which are not kept in the
        /// saved values.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // A component whose ProvideComponentProperties has not run yet has no custom
            // properties to patch, so nothing is done.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                helper.SetComponentObjectReference();

                // set custom custom property editor
                var p = helper.GetProperty(Consts.Collation);
                p.TypeConverter = typeof(TdeCollation).AssemblyQualifiedName;

                p = helper.GetProperty(Consts.DtsComponentDesigner);
                if (p == null)
                    p = ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.DtsComponentDesigner, DtsComponentDesignerValue);
                // Runs even when the property already exists, so a package saved with an older
                // designer value is moved to the current one.
                p.Value = DtsComponentDesignerValue;

                p = helper.GetProperty(Consts.Action);
                if (p == null)
                    p = ComponentMetaData.CustomPropertyCollection.New(Consts.Action, Res.TdeDestination.ActionDescription, ActionTypes.Create, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
                p.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

                p = helper.GetProperty(Consts.PrimaryKeys);
                if (p == null)
                    p = ComponentMetaData.CustomPropertyCollection.New(Consts.PrimaryKeys, Res.TdeDestination.PrimaryKeysDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
                // The primary key editor is attached by type name only. The designer resolves it
                // from the string in PrimaryKeysEditor.
                p.UITypeEditor = PrimaryKeysEditor;
            }
            catch (ApplicationException ex)
            {
                bool fail;

                ErrorSupport.FireErrorWithArgs(
                    ErrorWithMessage,
                    out fail,
                    ex.Message);

                // An ApplicationException is reported with its message and then turned into an
                // HResult failure. Every other exception falls to the next catch and is ignored.
                throw new PipelineComponentHResultException(InitializeFailedHResult);
            }
            catch (Exception)
            {
                // we are swallowing exceptions here because Initialize method is called
                // when we *open* the component in designer
                // opening components with new version of assembly with additional properties
                // always fails with components that did not previously have those properties
            }
        }

        /// <summary>
        /// Called once per buffer. With Create, rows go to the COM object one by one, or are
        /// collected and inserted in a single batch per buffer on the Hyper path. Update and Delete
        /// run one SQL command per row over the Hyper connection.
        /// </summary>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            // The method signature does not permit signaling an error by returning an HResult. In this case, the component 
            // must raise an error that describes the problem and then throw an exception.

            base.ProcessInput(inputID, buffer);

            try
            {
                // Validate allows exactly one input, so index 0 is the only input there is.
                IDTSInput100 input = ComponentMetaData.InputCollection[0];
                int colCount = input.InputColumnCollection.Count;
                // Filled only on the Hyper Create path. Its lifetime is one buffer, so memory
                // grows with the buffer size, not with the total row count.
                var rows = new List<object[]>();

                // Action is read again from the custom property for each buffer, not cached.
                switch (Action)
                {
                    case ActionTypes.Create:
                        {
                            while (buffer.NextRow())
                            {
                                object[] row = new object[colCount];
                                for (int colIndex = 0; colIndex < colCount; colIndex++)
                                {
                                    object val = GetValue(buffer, colIndex);
                                    row[colIndex] = val;
                                }

                                // The COM back end takes each row as soon as it is built. The
                                // Hyper back end defers rows to WriteToTde at the end of the
                                // buffer.
                                if (!hyperapi)
                                    tdeDestination.SendRow(ref row);
                                else
                                    rows.Add(row);

                                IncrementRowsWritten(1);
                            }

                            // This runs even for a buffer with no rows. In that case WriteToTde
                            // opens and disposes an inserter without adding anything.
                            if (hyperapi)
                                WriteToTde(rows);
                            break;
                        }
                    // Update needs the Hyper connection, because the statements go through
                    // connection.ExecuteCommand.
                    case ActionTypes.Update:
                        if (!hyperapi)
                            throw new Exception(Res.TdeDestination.SupportedOnlyInNETApiDriver);

                        while (buffer.NextRow())
                        {
                            // One statement per row. Every non-key column goes into the set list
                            // and every key column into the where clause. With PrimaryKeys {id},
                            // columns id and name, and row (7, "x"), this gives update <table> set
                            // <name> = <'x'> where <id> = <'7'>. Values pass through
                            // Convert.ToString, so they are written as string literals.
                            var c = $"update {Sql.EscapeName(Table)} set ";
                            for (int colIndex = 0; colIndex < colCount; colIndex++)
                            {
                                // Key matching uses exact, case-sensitive string equality between
                                // the PrimaryKeys entries and the input column names.
                                if (!Array.Exists(PrimaryKeys, a => a.Equals(outputColumnNames[colIndex])))
                                {
                                    c += $"{Sql.EscapeName(outputColumnNames[colIndex])} = {Sql.EscapeStringLiteral(Convert.ToString(GetValue(buffer, colIndex)))}, ";
                                }
                            }
                            // Drops the ", " that ends the set list: with one non-key column "a" the
                            // list "a = 'x', " becomes "a = 'x'".
                            c = c.Substring(0, c.Length - 2);
                            c += $" where ";
                            // Key conditions are joined with " and " in the order the keys appear
                            // in the PrimaryKeys property. The separator is added only between
                            // terms, so none trails at the end.
                            for (int i = 0; i < PrimaryKeys.Length; i++)
                            {
                                int colIndex = Array.FindIndex(outputColumnNames, a => a.Equals(PrimaryKeys[i]));
                                c += $"{Sql.EscapeName(PrimaryKeys[i])} = {Sql.EscapeStringLiteral(Convert.ToString(GetValue(buffer, colIndex)))}";
                                if (i < PrimaryKeys.Length - 1)
                                    c += " and ";
                            }
                            // Each statement is executed as soon as it is built. Rows before a
                            // failing one stay applied, since no transaction surrounds the loop.
                            connection.ExecuteCommand(c);
                            IncrementRowsWritten(1);
                        }
                        break;

                    case ActionTypes.Delete:
                        if (!hyperapi)
                            throw new Exception(Res.TdeDestination.SupportedOnlyInNETApiDriver);

                        while (buffer.NextRow())
                        {
                            // Builds the where clause the same way as Update does, so a row is
                            // deleted only when every key column matches its value as a string.
                            var c = $"delete from {Sql.EscapeName(Table)} where ";
                            for (int i = 0; i < PrimaryKeys.Length; i++)
                            {
                                int colIndex = Array.FindIndex(outputColumnNames, a => a.Equals(PrimaryKeys[i]));
                                c += $"{Sql.EscapeName(PrimaryKeys[i])} = {Sql.EscapeStringLiteral(Convert.ToString(GetValue(buffer, colIndex)))}";
                                if (i < PrimaryKeys.Length - 1)
                                    c += " and ";
                            }
                            connection.ExecuteCommand(c);
                            IncrementRowsWritten(1);
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                bool fail = false;

                // The first error carries the exception text and the second names the component.
                // The HResult exception then stops the data flow, as the method's opening comment
                // requires.
                ErrorSupport.FireErrorWithArgs(ErrorWithMessage, out fail, Utils.GetExceptionMessage(ex));
                ErrorSupport.FireErrorWithArgs(ProcessInputFailed, out fail, ComponentMetaData.IdentificationString);

                throw new PipelineComponentHResultException(ProcessInputFailed);
            }
        }

        /// <summary>
        /// Kept as a separate, non-inlined method so that the Inserter type is only needed when
        /// this method is first compiled and called.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteToTde(List<object[]> rows)
        {
            // The definition is read back from the file's catalog rather than taken from
            // tableDefinition. The inserter therefore matches the table as it exists, which may be
            // a table that CreateTableIfNotExists left in place. Disposing the inserter at the end
            // of the using block releases it even if Execute throws.
            using (var inserter = new Inserter(connection, connection.Catalog.GetTableDefinition(tableDefinition.TableName)))
            {
                if (rows.Count > 0)
                {
                    inserter.AddRows(rows);
                    inserter.Execute();
                }
            }
        }

        /// <summary>
        /// Runs after AcquireConnections and before the first ProcessInput. It builds the column
        /// lookup arrays used by GetValue and the SQL builders, and for Create it prepares the
        /// target table.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            // AcquireConnections does not start Hyper in a 32-bit process, so the problem is
            // reported here, before any row is read.
            if (hyperapi && !Environment.Is64BitProcess)
                throw new Exception(Res.TdeDestination.HyperApiNotSupportedIn32Bit);

            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            int colCount = input.InputColumnCollection.Count;
            // All three arrays share the index of the input column collection. GetValue and the
            // Update/Delete builders rely on this alignment.
            inputColumnBufferIndex = new int[colCount];
            inputColumnType = new DataType[colCount];
            outputColumnNames = new string[colCount];

            List<IDTSInputColumn100> cols = new List<IDTSInputColumn100>();

            for (int colIndex = 0; colIndex < colCount; colIndex++)
            {
                IDTSInputColumn100 column = input.InputColumnCollection[colIndex];
                // Buffer layout differs from the order of the column collection, so the lineage ID
                // is translated into the actual buffer column index.
                this.inputColumnBufferIndex[colIndex] = BufferManager.FindColumnByLineageID(input.Buffer, column.LineageID);
                this.inputColumnType[colIndex] = column.DataType;
                outputColumnNames[colIndex] = column.Name;
                // The COM back end receives columns one by one with their mapped types. The Hyper
                // back end collects them so Define can build the whole table definition at once.
                if (!hyperapi)
                    tdeDestination.AddColumn(column.Name, MapType(column.DataType));
                else
                    cols.Add(column);
            }

            // Only Create sets up the table. Update and Delete work against a table already in the
            // file, using the name in the Table property.
            if (Action == ActionTypes.Create)
            {
                if (!hyperapi)
                    tdeDestination.Init();
                else
                    Define(cols);
            }
        }

        /// <summary>
        /// Non-inlined so that TableDefinition and the catalog call are compiled only when the
        /// Hyper path reaches this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Define(List<IDTSInputColumn100> cols)
        {
            tableDefinition = new TableDefinition(Table);
            foreach (var col in cols)
            {
                // Every column is nullable because GetValue returns null for any DBNull buffer
                // value.
                tableDefinition.AddColumn(col.Name, MapSqlType(col.DataType), Nullability.Nullable);
            }
            // If a table with this name already exists, it is kept as is, and its stored
            // definition is what WriteToTde later uses.
            this.connection.Catalog.CreateTableIfNotExists(tableDefinition);
        }

        /// <summary>
        /// Checks run in order, and the first failure decides the result. Structural problems
        /// return VS_ISCORRUPT. Missing keys for Update/Delete return VS_ISBROKEN, which the user
        /// can repair by editing properties. An input with no selected columns asks for new
        /// metadata.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            // Licensing is checked before anything else, so an unlicensed component stops here
            // whatever its metadata looks like.
            helper.VerifyLicensed();

            DTSValidationStatus retVal = base.Validate();
            if (retVal == DTSValidationStatus.VS_ISCORRUPT)
                return retVal;
            if (ComponentMetaData.InputCollection.Count != 1)
            {
                bool fail;
                ErrorSupport.FireErrorWithArgs(InputCountMustBe, out fail, 1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (ComponentMetaData.OutputCollection.Count != 0)
            {
                bool fail;
                ErrorSupport.FireErrorWithArgs(OutputCountMustBe, out fail, 0);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            if (input.ErrorRowDisposition != DTSRowDisposition.RD_NotUsed)
            {
                bool fail;
                ErrorSupport.FireErrorWithArgs(ErrorRowDispositionWrong, out fail, input.IdentificationString);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // An input with no selected columns has nothing to write, so the designer is asked to
            // refresh metadata rather than being told the component is broken.
            if (input.InputColumnCollection.Count == 0)
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            // PrimaryKeys drops empty entries, so a property holding only commas also counts as
            // having no keys.
            if ((Action == ActionTypes.Update || Action == ActionTypes.Delete) && (PrimaryKeys == null || PrimaryKeys.Length == 0))
            {
                bool fail;
                ErrorSupport.FireErrorWithArgs(ErrorWithMessage, out fail, Res.TdeDestination.NoPrimaryKeys);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return retVal;
        }

        /// <summary>
        /// Decides the back end from the file name returned by the file connection manager, then
        /// creates the COM object or starts Hyper and opens the file.
        /// </summary>
        public override void AcquireConnections(Object transaction)
        {
            IDTSRuntimeConnection100 connection;

            // get connection manager
            try
            {
                // The runtime connection is looked up by name. A missing entry throws, and that is
                // reported as the connection not being set.
                connection = ComponentMetaData.RuntimeConnectionCollection[Consts.FileConnection];
            }
            catch (Exception)
            {
                bool fail;
                ErrorSupport.FireErrorWithArgs(ConnectionNotSet, out fail, Consts.FileConnection);
                throw new PipelineComponentHResultException(ConnectionNotSet);
            }

            IDTSConnectionManager100 connectionManager;

            connectionManager = connection.ConnectionManager;
            if (connectionManager == null)
            {
                bool fail;
                ErrorSupport.FireErrorWithArgs(ReferencedConnectionNotFound, out fail, connection.ConnectionManagerID);
                throw new PipelineComponentHResultException(ReferencedConnectionNotFound);
            }

            try
            {
                // acquire connection
                string filename = (string)connectionManager.AcquireConnection(null);

                // The extension is lowercased first, so "data.HYPER" also selects the Hyper back
                // end.
                hyperapi = Path.GetExtension(filename).ToLower() == ".hyper";
                // If the required DLL is absent from the Hyper SDK base folder, the file is
                // written through the COM back end even though its extension is .hyper.
                if (hyperapi && !File.Exists(Path.Combine(HyperApiHelper.GetSdkBaseFolder(), "DuckDb.dll")))
                    hyperapi = false;
                if (!hyperapi)
                {
                    // The COM object gets the file, table and collation now. Its columns are added
                    // later in PreExecute, before Init is called.
                    tdeDestination = new TdeDestination100Class();

                    // apply component properties
                    this.tdeDestination.Filename = filename;
                    this.tdeDestination.Table = this.Table;
                    this.tdeDestination.Collation = this.Collation;
                }
                else
                {
                    // In a 32-bit process no Hyper process is started. PreExecute then raises the
                    // 32-bit error, and ShutDown is skipped for the same condition.
                    if (System.Environment.Is64BitProcess)
                    {
                        SpawnHyperProcess(filename);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while acquiring the file or starting a back end is handed to the
                // helper for reporting.
                helper.HandleAcquireConnectionError(ex);
            }
        }

        /// <summary>
        /// Non-inlined so that HyperProcess and Connection are needed only when this method runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SpawnHyperProcess(string filename)
        {
            try
            {
                hprocess = HyperApiHelper.SpawnProcess();
                // CreateIfNotExists opens an existing file or creates an empty one, so Create can
                // append to a file that already holds data.
                this.connection = new Connection(
                    hprocess.Endpoint,
                    filename,
                    CreateMode.CreateIfNotExists);
            }
            catch (Exception ex)
            {
                // An exception with an inner exception is replaced by that inner one, so the cause
                // rather than the wrapper reaches HandleAcquireConnectionError.
                if (ex.InnerException == null)
                    throw;
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// Frees whichever back end AcquireConnections opened. Each step checks its own condition,
        /// so calling this when nothing was opened is harmless.
        /// </summary>
        public override void ReleaseConnections()
        {
            if(tdeDestination != null)
            {
                // Releases the runtime-callable wrapper's reference right away instead of waiting
                // for garbage collection. Setting the field to null prevents a second release.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(tdeDestination);
                tdeDestination = null;
            }

            // Matches the condition under which SpawnHyperProcess was called in
            // AcquireConnections.
            if (hyperapi && System.Environment.Is64BitProcess)
            {
                ShutDown();
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShutDown()
        {
            // The connection is closed before the process that hosts it, and each is closed only
            // if it is still open.
            if (this.connection != null && this.connection.IsOpen)
                this.connection.Close();
            if (this.hprocess != null && this.hprocess.IsOpen)
                this.hprocess.Close();
        }


        /// <summary>
        /// Runs when the component is first added to a data flow. It starts from an empty component
        /// and creates the file connection, all custom properties with their defaults, and the
        /// single input.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // remove everything
            base.RemoveAllInputsOutputsAndCustomProperties();

            // Asks the engine to check external metadata during validation.
            ComponentMetaData.ValidateExternalMetadata = true;

            this.helper.SetDescriptionAndContactInfo(Res.TdeDestination.Description);
            this.helper.SetRuntimeConnection(Consts.FileConnection, Res.Connections.FileConnectionDescription);

            this.helper.SetComponentObjectReference();

            // Default collation for the COM back end. Initialize reattaches the converter on each
            // load, because it is not persisted.
            var property = ComponentMetaData.CustomPropertyCollection.New(
                Consts.Collation,
                Res.TdeDestination.CollationDescription,
                TdeCollation.English_United_States_343,
                DTSCustomPropertyExpressionType.CPET_NONE,
                DTSPersistState.PS_DEFAULT);
            property.TypeConverter = typeof(TdeCollation).AssemblyQualifiedName;

            // The table name defaults to "output". CPET_NOTIFY lets it, like the primary key list,
            // be set by a property expression.
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.Table,
                Res.TdeDestination.TableDescription,
                "output",
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT);

            ComponentMetaData.CustomPropertyCollection.NewHidden(
                Consts.DtsComponentDesigner,
                DtsComponentDesignerValue);

            var p = ComponentMetaData.CustomPropertyCollection.New(
                Consts.Action,
                Res.TdeDestination.ActionDescription,
                ActionTypes.Create,
                DTSCustomPropertyExpressionType.CPET_NONE,
                DTSPersistState.PS_DEFAULT);
            p.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

            p = ComponentMetaData.CustomPropertyCollection.New(
                Consts.PrimaryKeys,
                Res.TdeDestination.PrimaryKeysDescription,
                string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
            p.UITypeEditor = PrimaryKeysEditor;

            IDTSInput100 input = ComponentMetaData.InputCollection.New();
            input.Name = Res.TdeDestination.InputName;
            // Marked as having side effects so the engine keeps this component even though it has
            // no outputs.
            input.HasSideEffects = true;
        }

        /// <summary>
        /// Selects every upstream column as read-only as soon as a path is attached, so every
        /// column is written to the file without the user having to pick columns.
        /// </summary>
        public override void OnInputPathAttached(int inputID)
        {
            base.OnInputPathAttached(inputID);

            IDTSVirtualInput100 virtualInput = ComponentMetaData.InputCollection.GetObjectByID(inputID).GetVirtualInput();

            // mark all input columns as read only
            foreach (IDTSVirtualInputColumn100 vColumn in virtualInput.VirtualInputColumnCollection)
                virtualInput.SetUsageType(vColumn.LineageID, DTSUsageType.UT_READONLY);
        }

        /// <summary>
        /// Clears the column selection before the base class detaches the path, while the virtual
        /// input still lists the upstream columns.
        /// </summary>
        public override void OnInputPathDetached(int inputID)
        {
            IDTSVirtualInput100 virtualInput = ComponentMetaData.InputCollection.GetObjectByID(inputID).GetVirtualInput();

            // mark all input columns as ignored
            foreach (IDTSVirtualInputColumn100 vColumn in virtualInput.VirtualInputColumnCollection)
                virtualInput.SetUsageType(vColumn.LineageID, DTSUsageType.UT_IGNORED);

            base.OnInputPathDetached(inputID);
        }

        /// <summary>
        /// The input and output structure set by ProvideComponentProperties is fixed. This and the
        /// following overrides report an error and throw, so the designer cannot add or remove
        /// inputs, outputs or output columns.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool fail;
            ErrorSupport.FireError(CannotAddInput, out fail);
            throw new PipelineComponentHResultException(CannotAddInput);
        }

        public override void DeleteInput(int inputID)
        {
            bool fail;
            ErrorSupport.FireError(CannotDeleteInput, out fail);
            throw new PipelineComponentHResultException(CannotDeleteInput);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool fail;
            ErrorSupport.FireError(CannotAddOutput, out fail);
            throw new PipelineComponentHResultException(CannotAddOutput);
        }

        public override void DeleteOutput(int outputID)
        {
            bool fail;
            ErrorSupport.FireError(CannotDeleteOutput, out fail);
            throw new PipelineComponentHResultException(CannotDeleteOutput);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            bool fail;
            ErrorSupport.FireError(CannotAddOutputColumn, out fail);
            throw new PipelineComponentHResultException(CannotAddOutputColumn);
        }

        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            bool fail;
            ErrorSupport.FireError(CannotDeleteOutputColumn, out fail);
            throw new PipelineComponentHResultException(CannotDeleteOutputColumn);
        }

        /// <summary>
        /// Column types come from the upstream component and are mapped by MapType or MapSqlType,
        /// so any attempt to change them is rejected.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(int iOutputID, int iOutputColumnID, DataType eDataType, int iLength, int iPrecision, int iScale, int iCodePage)
        {
            bool fail;
            ErrorSupport.FireErrorWithArgs(
                CannotSetDatatypeOnInput,
                out fail,
                ComponentMetaData.IdentificationString);

            // we must throw COMException for Visual Studio to display the error message
            throw new System.Runtime.InteropServices.COMException(string.Empty, CannotSetDatatypeOnInput);
        }

        /// <summary>
        /// Returns the selected input column names in collection order. The array is a string[],
        /// returned through the object[] signature by array covariance.
        /// </summary>
        public object[] GetInputColumns()
        {
            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            int colCount = input.InputColumnCollection.Count;
            string[] columns = new string[colCount];
            for (int colIndex = 0; colIndex < colCount; colIndex++)
                columns[colIndex] = input.InputColumnCollection[colIndex].Name;

            return columns;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read through the LocalizationType attribute on the class, not through an instance.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public static String ComponentDescription
        {
            get { return Res.TdeDestination.Description; }
        }

        [System.ComponentModel.Browsable(false)]
        public static String ComponentDisplayName
        {
            get { return Res.TdeDestination.DisplayName; }
        }

        /// <summary>
        /// Casts the stored property value straight to TdeCollation, so the value must hold a
        /// member of that enum.
        /// </summary>
        internal TdeCollation Collation
        {
            get { return (TdeCollation)helper.GetProperty(Consts.Collation).Value; }
        }

        internal String Table
        {
            get { return helper.GetPropertyAsString(Consts.Table, string.Empty); }
        }

        internal ActionTypes Action
        {
            get { return (ActionTypes)helper.GetProperty(Consts.Action).Value; }
        }

        /// <summary>
        /// Splits the comma-separated property on each access, dropping empty entries without
        /// trimming. "id,,name" gives "id" and "name", while "id, name" gives "id" and " name", and
        /// the second entry must then match a column name that starts with a space.
        /// </summary>
        internal string[] PrimaryKeys
        {
            get { return (helper.GetPropertyAsString(Consts.PrimaryKeys, string.Empty)).Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries); }
        }

        #endregion

        #region Helpers
        /// <summary>
        /// Chooses the COM column type from the SSIS type. Integer types up to 32 bits become
        /// Integer. 64-bit integers, decimals, currency and times become Double. Anything not
        /// listed stays a Unicode string. GetValue produces values of the matching CLR types.
        /// </summary>
        private TdeColumnTypes MapType(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType type)
        {
            var result = TdeColumnTypes.TdeColType_Unicode_String;

            switch (type)
            {
                //integer
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I2:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I1:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI1:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI2:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI4:
                    result = TdeColumnTypes.TdeColType_Integer;
                    break;

                //double
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R4:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R8:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_CY:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DECIMAL:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I8:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI8:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC:
                // Time types are stored as doubles because GetValue converts them to total
                // seconds. 01:30:00 becomes 5400.0.
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME2:
                    result = TdeColumnTypes.TdeColType_Double;
                    break;

                //date time to date
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DATE:
                // DT_DATE and DT_DBDATE become a Date column, while DT_DBTIMESTAMP keeps its time
                // as a DateTime column.
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE:
                    result = TdeColumnTypes.TdeColType_Date;
                    break;

                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP:
                    result = TdeColumnTypes.TdeColType_DateTime;
                    break;

                //boolean
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL:
                    result = TdeColumnTypes.TdeColType_Boolean;
                    break;

                //leave it as string (most safe option)
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMPOFFSET:
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Hyper API counterpart of MapType, with the same groupings and a Text fallback, so a
        /// package gives the same column kinds on either back end.
        /// </summary>
        private Tableau.HyperAPI.SqlType MapSqlType(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType type)
        {
            var sqlType = SqlType.Text();

            switch (type)
            {
                //integer
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I2:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I1:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI1:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI2:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI4:
                    sqlType = SqlType.Int();
                    break;

                //double
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R4:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R8:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_CY:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DECIMAL:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I8:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI8:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME2:
                    sqlType = SqlType.Double();
                    break;

                //date time to date
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DATE:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE:
                    sqlType = SqlType.Date();
                    break;

                //to time
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP:
                    // On the Hyper path a timestamp column becomes a timestamp column, matching
                    // the full DateTime that GetValue passes.
                    sqlType = SqlType.Timestamp();
                    break;

                //boolean
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL:
                    sqlType = SqlType.Bool();
                    break;

                //leave it as string (most safe option)
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMPOFFSET:
                default:
                    break;
            }
            return sqlType;
        }

        /// <summary>
        /// Converts one cell of the current row into the CLR value both back ends expect. The
        /// column position is turned into a buffer index through the arrays built in PreExecute.
        /// DBNull becomes null before any type is examined.
        /// </summary>
        private object GetValue(PipelineBuffer buffer, int colIndex)
        {
            int bufferColumnIndex = this.inputColumnBufferIndex[colIndex];
            if (buffer.IsDbNull(bufferColumnIndex))
                return null;

            DataType colType = this.inputColumnType[colIndex];
            object val = buffer[bufferColumnIndex];
            switch (colType)
            {
                // integers
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I2:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I1:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI1:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI2:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI4:
                    // Unsigned 32-bit values above Int32.MaxValue, such as 3000000000, make
                    // Convert.ToInt32 throw an OverflowException, which ProcessInput reports as a
                    // row failure.
                    val = Convert.ToInt32(val);
                    break;

                // double
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R4:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R8:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_CY:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DECIMAL:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I8:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI8:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC:
                    // 64-bit integers also become doubles, in line with the Double column that
                    // MapType and MapSqlType choose for them.
                    val = Convert.ToDouble(val);
                    break;

                // dates
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DATE:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP:
                    val = Convert.ToDateTime(val);
                    break;

                // time
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME2:
                    // The buffer holds a TimeSpan for these types. TotalSeconds turns 00:00:30.5
                    // into 30.5, matching the Double column type.
                    val = ((TimeSpan)val).TotalSeconds;
                    break;

                // boolean
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL:
                    val = Convert.ToBoolean(val);
                    break;

                // this should be read via DT_GUID native data type
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_GUID:
                    // GUIDs are written as strings, matching the default string or Text column
                    // type they receive.
                    val = buffer.GetGuid(bufferColumnIndex).ToString();
                    break;

                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT:
                    // Blob text is read in full into a string for each row.
                    val = buffer.GetBlobText(bufferColumnIndex);
                    break;

                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR:
                    val = buffer.GetString(bufferColumnIndex);
                    break;

                default:
                    // Any type not listed here, binary types among them, throws. ProcessInput then
                    // reports the row as a failure.
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, inputColumnType[colIndex]));
            }

            return val;
        }

        // designer version that is stored in property
        private string DtsComponentDesignerValue
        {
            get { return "101"; }
        }

        /// <summary>
        /// Assembly-qualified type name of the primary key editor. Initialize and
        /// ProvideComponentProperties assign it to the PrimaryKeys property as its UITypeEditor.
        /// </summary>
        private string PrimaryKeysEditor
        {
            get { return "WelreRio.SqlServer.SSIS.PrimaryKeysEditor, TdeDestination"; }
        }
        #endregion

        /// <summary>
        /// Stored in the Action custom property, with Create as the default. Update and Delete are
        /// accepted only on the Hyper path and require PrimaryKeys.
        /// </summary>
        public enum ActionTypes
        {
            Create = 0,
            Update = 1,
            Delete = 2
        }

        /// <summary>
        /// Names used to look up the runtime connection and custom properties. Initialize,
        /// ProvideComponentProperties and the property getters all match on these exact strings.
        /// </summary>
        internal static class Consts
        {
            public const string FileConnection = "FILE";
            public const string Collation = "Collation";
            public const string Table = "DestinationTable";
            public const string DtsComponentDesigner = "DtsComponentDesigner";
            public const string Action = "Action";
            public const string PrimaryKeys = "PrimaryKeys";
        }
    }
}
