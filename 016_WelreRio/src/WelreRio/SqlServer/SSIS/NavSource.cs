/*
 * Reads records of one Dynamics NAV page through an IConnection and emits them as rows of the
 * component's single output. ProvideComponentProperties creates the BatchSize, Page and PageFilter
 * properties, the runtime connection and the output, and Initialize reattaches the property
 * editors on later loads. AcquireConnections stores a connected IConnection in m_connection.
 * ReinitializeMetaData uses it to build output columns from the page's fields, and PrimeOutput
 * uses it to fetch rows in batches, following a bookmark returned in the data, until a short batch
 * ends the rowset. ReleaseConnections closes and clears that connection, and GetTables lists pages
 * for the design-time editor, caching the result per connection manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.Dynamics.Nav;
using Connection = WelreRio.Dynamics.Nav.Connection;

namespace WelreRio.SqlServer.SSIS
{
    [DtsPipelineComponent(ComponentType = ComponentType.SourceAdapter
        , IconResource = "Dynamics.NavSource.Icon.ico"
        , LocalizationType = typeof(NavSource))]
    [ComVisible(false)]
    [WelreRio.SqlServer.SSIS.Attributes.DataFlowDynamic]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class NavSource : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Property and runtime connection names. Each string is used both when its property is
        /// created and when it is looked up, so the two uses must stay identical.
        /// </summary>
        static class Consts
        {
            public const string NavConnection = "DYNAMICS-NAV";
            public const string BatchSize = "BatchSize";

            public const string Page = "Page";
            public const string PageFilter = "PageFilter";
        }

        #region Fields

        /// <summary>
        /// Supplies property access, the output column index map and shared error handling; it is
        /// created in the constructor so every override can use it.
        /// </summary>
        private ComponentHelper componentHelper;
        /// <summary>
        /// Holds the live connection between AcquireConnections and ReleaseConnections and is null
        /// otherwise. A non-null value makes a second AcquireConnections fail.
        /// </summary>
        private IConnection m_connection;

        /// <summary>
        /// Sorted page names from the last successful GetTables call; null until then.
        /// </summary>
        List<string> m_tableList;
        /// <summary>
        /// Connection manager ID the cached list belongs to. GetTables reuses the list only while
        /// the component's first runtime connection still has this ID.
        /// </summary>
        string m_tableListRuntimeConnectionManagerID = string.Empty;

        #endregion

        #region Component Overrides

        public NavSource()
        {
            componentHelper = new ComponentHelper(this);
        }

        public override void Initialize()
        {
            base.Initialize();
            // A component that has not yet gone through ProvideComponentProperties has no custom
            // properties, so there is nothing to attach editors to.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;
            try
            {
                componentHelper.SetComponentObjectReference();

                // Assigns the same editors as ProvideComponentProperties, this time to properties
                // that already exist.
                componentHelper.GetProperty(Consts.Page).TypeConverter = Utils.GetTableEditor();
                componentHelper.GetProperty(Consts.PageFilter).UITypeEditor = Utils.GetTextEditor();
            }
            catch (ApplicationException ex)
            {
                // An ApplicationException is reported and turned into a component failure. Any
                // other exception from this setup is ignored, and the component loads without the
                // editors.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch
            {
            }
        }

        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);
            try
            {
                // Only the first output is used; Validate allows exactly one.
                IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
                // Maps output column names to buffer column indexes, so incoming fields are
                // matched to columns by name.
                Hashtable outputColumnIndexTable = (Hashtable)componentHelper.GetOutputColumnsIndex()[output.Name];

                PipelineBufferWS bufferWS = new PipelineBufferWS(buffers[0], CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));
                string page = Page;
                string filter = PageFilter;
                // An empty bookmark asks for the first batch. Later calls pass the bookmark read
                // from the previous batch.
                string bookmark = string.Empty;
                int batchSize = BatchSize;

                string[] resultSet;
                int totalRowsNum;
                // Batches are fetched until one returns fewer rows than BatchSize. With BatchSize
                // 500, batches of 500, 500 and 120 rows take three calls and give 1120 rows. If
                // the data ends exactly on a full batch, one more call returns 0 rows and ends the
                // loop.
                do
                {
                    resultSet = m_connection.ReadMultiple(page, filter, bookmark, batchSize);

                    totalRowsNum = resultSet.Length;
                    IncrementRowsRead(totalRowsNum);

                    for (int i = 0; i < totalRowsNum; i++)
                    {
                        bufferWS.AddRow();

                        // Each result string holds one record as separator-delimited name/value
                        // entries; empty entries are dropped.
                        string[] rowValues = resultSet[i].Split(new string[] {Connection.Consts.ColumnSeparator}, StringSplitOptions.RemoveEmptyEntries);
                        for (int j = 0, l = rowValues.Length; j < l; j++)
                        {
                            string nameValueString = rowValues[j];
                            // The entry splits at the first name/value separator, so a value may
                            // itself contain that separator. An entry with no separator makes
                            // Substring throw, and the outer catch then fails the whole run.
                            int nameValueSeparatorIndex = nameValueString.IndexOf(Connection.Consts.NameValueSeparator);
                            string columnName = nameValueString.Substring(0, nameValueSeparatorIndex);
                            string columnValue = nameValueString.Substring(nameValueSeparatorIndex + 1);
                            // The last row in the batch that carries a bookmark sets where the
                            // next ReadMultiple call resumes. The bookmark entry is still written
                            // to the output if a column of that name exists.
                            if (columnName.Equals(Connection.Consts.BookmarkNameInResponse, StringComparison.OrdinalIgnoreCase))
                                bookmark = columnValue;
                            // Fields with no matching output column are skipped.
                            if (outputColumnIndexTable.Contains(columnName))
                            {
                                int columnBufferIndex = (int)outputColumnIndexTable[columnName];
                                // An empty value becomes a null cell rather than an empty string.
                                if (string.IsNullOrEmpty(columnValue))
                                    bufferWS.SetNull(columnBufferIndex);
                                else
                                {
                                    try
                                    {
                                        // The wrapper is built with the component's locale. A
                                        // value it rejects is reported and that cell is not set,
                                        // but the row is kept and processing goes on.
                                        bufferWS[columnBufferIndex] = columnValue;
                                    }
                                    catch (Exception)
                                    {
                                        bool cancel;
                                        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
                                            new object[] { string.Format(Res.Common.FailedToProcess_2P, columnValue, columnName) });
                                    }
                                }
                            }
                        }
                    }
                }
                while (totalRowsNum >= batchSize);
                // Reached only after the loop ends normally; it tells the data flow no more rows
                // will come.
                bufferWS.SetEndOfRowset();
            }
            catch (Exception e)
            {
                // Any failure outside the per-cell handler, including a failed ReadMultiple, is
                // reported with its message and the component's identification, and then ends
                // execution.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Utils.GetExceptionMessage(e, null) });
                ErrorSupport.FireErrorWithArgs(-1071607563, out cancel, new object[] { ComponentMetaData.IdentificationString });
                throw new PipelineComponentHResultException(-1071607563);
            }
        }

        public override void AcquireConnections(object transaction)
        {
            // Acquiring twice without ReleaseConnections in between is refused.
            if (m_connection != null)
            {
                bool cancel;
                ErrorSupport.FireError(-1071636470, out cancel);
                throw new PipelineComponentHResultException(-1071636470);
            }
            IDTSRuntimeConnection100 runtimeConnection;
            try
            {
                // Looks up the runtime connection by the name registered in
                // ProvideComponentProperties; a missing entry is reported as an error.
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.NavConnection];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, new object[] { Consts.NavConnection });
                throw new PipelineComponentHResultException(-1071611878);
            }
            IDTSConnectionManager100 connMgr = runtimeConnection.ConnectionManager;
            // A runtime connection with no connection manager assigned cannot supply a connection.
            if (connMgr == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, new object[] { runtimeConnection.ConnectionManagerID });
                throw new PipelineComponentHResultException(-1071611877);
            }
            try
            {
                // Acquire a connection from the connection manager.
                IConnection connection = (IConnection)connMgr.AcquireConnection(null);
                connection.Connect();
                // Stored only after Connect succeeds, so a failed connect leaves m_connection null
                // and a later attempt can pass the guard.
                this.m_connection = connection;
            }
            catch (Exception e)
            {
                componentHelper.HandleAcquireConnectionError(e);
            }
        }

        public override void ReleaseConnections()
        {
            // Clearing the field lets a later AcquireConnections pass its guard.
            if (m_connection != null)
            {
                m_connection.Close();
                m_connection = null;
            }
        }

        public override DTSValidationStatus Validate()
        {
            // The license is checked before any other validation.
            componentHelper.VerifyLicensed();

            DTSValidationStatus validationStatus = base.Validate();
            if (validationStatus != DTSValidationStatus.VS_ISCORRUPT)
            {
                // The layout is fixed at no inputs and exactly one output; anything else is
                // reported as corrupt.
                if (ComponentMetaData.InputCollection.Count != 0)
                    return DTSValidationStatus.VS_ISCORRUPT;
                if (ComponentMetaData.OutputCollection.Count != 1)
                    return DTSValidationStatus.VS_ISCORRUPT;

                // When external metadata validation is off, the Page and column checks below are
                // skipped.
                if (!ComponentMetaData.ValidateExternalMetadata)
                    return validationStatus;

                if (string.IsNullOrEmpty(Page))
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.NavSource.PageNotSpecified });

                    return DTSValidationStatus.VS_ISBROKEN;
                }

                // An output with no external columns yet asks the designer to call
                // ReinitializeMetaData, which fills them from the page.
                if (ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count == 0)
                    return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }
            return validationStatus;
        }

        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // Clears whatever the base created, so the component holds only what is added below.
            RemoveAllInputsOutputsAndCustomProperties();

            ComponentMetaData.ValidateExternalMetadata = true;

            componentHelper.SetDescriptionAndContactInfo(Res.NavSource.Description);

            componentHelper.SetRuntimeConnection(Consts.NavConnection, Res.NavSource.ConnectionDescription);

            componentHelper.SetComponentObjectReference();

            // Default of 500 rows per ReadMultiple call; the BatchSize property reads it back as
            // an int.
            ComponentMetaData.CustomPropertyCollection.New(Consts.BatchSize, Res.NavSource.BatchSizeDescription,
                500, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);

            // Page and PageFilter both default to empty. An empty Page fails validation when
            // external metadata is validated.
            ComponentMetaData.CustomPropertyCollection.New(Consts.Page, Res.NavSource.PageDescription, 
                string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT)
                .TypeConverter = Utils.GetTableEditor();

            ComponentMetaData.CustomPropertyCollection.New(Consts.PageFilter, Res.NavSource.FilterDescription,
                string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT)
                .UITypeEditor = Utils.GetTextEditor();

            ComponentMetaData.OutputCollection.New();

            ComponentMetaData.OutputCollection[0].Name = Res.NavSource.OutputName;
            // External metadata columns are used so ReinitializeMetaData can refresh them from the
            // page's field list.
            ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.IsUsed = true;

            return;
        }

        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            // Column metadata comes from the selected page, so nothing can be built without one.
            if (string.IsNullOrEmpty(Page))
            {
                throw new PipelineComponentHResultException(Res.NavSource.PageNotSpecified,
                    -1071628250);
            }

            // Uses the connection from AcquireConnections, so a connection must be acquired before
            // metadata is refreshed.
            var fields = m_connection.GetPageFields(Page);

            ArrayList refreshColumns = new ArrayList();
            foreach(var f in fields)
            {
                string fieldName = f.Name;
                RefreshColumn col = new RefreshColumn();
                col.Name = fieldName;
                // The field type is cast to the pipeline data type by numeric value, so the two
                // enumerations must share values.
                col.DataType = (Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType)f.FieldType;
                col.Length = f.Length;
                col.Precision = f.Precision;
                col.Scale = f.Scale;
                // Code page 0 is set for every column, whatever its type.
                col.CodePage = 0;
                refreshColumns.Add(col);
            }
            componentHelper.RefreshOutputColumns(refreshColumns);
        }

        #endregion

        #region ITableNamesProvider

        string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager)
        {
            // The cache key is the component's own first runtime connection, not the
            // connectionManager argument.
            string runtimeConnectionManagerID = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            if (runtimeConnectionManagerID == m_tableListRuntimeConnectionManagerID)
                return m_tableList.ToArray();

            List<string> list = new List<string>();

            // Opens a separate connection just for listing, apart from m_connection, and closes it
            // in the finally block.
            IConnection connection = (IConnection)connectionManager.AcquireConnection(null);
            connection.Connect();
            try
            {
                list.AddRange(connection.GetPages());
                list.Sort();

                // The cache is updated only when listing and sorting succeed.
                m_tableList = list;
                m_tableListRuntimeConnectionManagerID = runtimeConnectionManagerID;
            }
            finally
            {
                connection.Close();
            }
            return list.ToArray();
        }
        #endregion

        #region Not Supported

        /// <summary>
        /// The input and output layout is fixed, so this and the other insert and delete overrides
        /// below report an error and reject the change.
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

        /// <summary>
        /// Output columns come only from the page fields, through ReinitializeMetaData.
        /// </summary>
        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611879, out cancel);
            throw new PipelineComponentHResultException(-1071611879);
        }

        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType,
            int length, int precision, int scale, int codePage)
        {
            // Data type changes are allowed and are applied to the column found by its output and
            // column IDs.
            IDTSOutputColumn100 output = ComponentMetaData.OutputCollection
                                        .GetObjectByID(outputID)
                                        .OutputColumnCollection
                                        .GetObjectByID(outputColumnID);

            output.SetDataTypeProperties(dataType, length, precision, scale, codePage);
            return;
        }
        #endregion

        #region Properties

        [Browsable(false)]
        public static string ComponentDescription { get { return Res.NavSource.Description; } }

        [Browsable(false)]
        public static string ComponentDisplayName { get { return Res.NavSource.DisplayName; } }

        internal int BatchSize
        {
            // The cast assumes the stored value is an int, as created in
            // ProvideComponentProperties.
            get { return (int)componentHelper.GetProperty(Consts.BatchSize).Value; }
        }

        internal string Page
        {
            // Returns an empty string when Page is unset.
            get { return componentHelper.GetPropertyAsString(Consts.Page, string.Empty); }
        }

        internal string PageFilter
        {
            get { return componentHelper.GetPropertyAsStringInvariant(Consts.PageFilter); }
        }

        #endregion
    }
}
