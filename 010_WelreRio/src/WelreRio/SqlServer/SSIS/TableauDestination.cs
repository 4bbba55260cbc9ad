/*
 * Writes the rows of an SSIS data flow to a file through a COM TdeDestination90 object. At design
 * time, ProvideComponentProperties creates one input, a "FILE" connection and three custom
 * properties, ReinitializeMetaData selects every upstream column read-only, and Validate requires
 * exactly one input and no outputs. At run time the engine calls AcquireConnections, then
 * PreExecute, then ProcessInput per buffer, then ReleaseConnections. AcquireConnections creates
 * and configures the destination object. PreExecute registers its columns and fills three parallel
 * per-column arrays, and ProcessInput reads those arrays through _GetBufferValue to convert and
 * send each row. The overrides that insert or delete inputs, outputs or output columns, or change
 * output column types, all refuse with an error.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using CZSSISPlus;
namespace WelreRio.SqlServer.SSIS
{
    [System.Runtime.InteropServices.ComVisible(false)]
    [WelreRio.SqlServer.SSIS.Attributes.DataFlowDynamic]
    [Microsoft.SqlServer.Dts.Pipeline.DtsPipelineComponent(
        ComponentType = ComponentType.DestinationAdapter,
        IconResource = "TdeDestination.Icon.ico",
        LocalizationType = typeof(TableauDestination))]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class TableauDestination : PipelineComponent
    {
        /// <summary>
        /// Created in the constructor and used for the license check and for reading custom
        /// properties by name.
        /// </summary>
        private ComponentHelper m_helper;

        /// <summary>
        /// Exists only between AcquireConnections and ReleaseConnections; PreExecute and
        /// ProcessInput dereference it, so AcquireConnections must have run first.
        /// </summary>
        private TdeDestination90 m_pDestination;
        /// <summary>
        /// Maps an input-column position to its index in the pipeline buffer. For example, input
        /// column 0 may sit at buffer index 3 when the buffer also carries columns of other
        /// components.
        /// </summary>
        private int[] m_idxInput;
        /// <summary>
        /// SSIS type of each input column by position, cached in PreExecute so _GetBufferValue can
        /// choose a conversion without reading metadata per row.
        /// </summary>
        private DataType[] m_types;
        /// <summary>
        /// Code page of each input column by position, used only to decode DT_TEXT blobs.
        /// </summary>
        private int[] m_codePages;

        public TableauDestination()
        {
            // The helper is given this instance so that it reads and writes this component's
            // metadata.
            m_helper = new ComponentHelper(this);
        }

        public override void Initialize()
        {
            base.Initialize();
            try
            {
                // An ApplicationException from here or the property lookups goes to the first
                // catch, which aborts initialization.
                m_helper.CheckLicense();
                IDTSCustomProperty90 prop;

                prop = m_helper.GetProperty(Consts.ComponentObject);
                // Stores the live instance in the hidden ComponentObject property on every load.
                prop.Value = this;

                prop = m_helper.GetProperty(Consts.Collation);
                // Re-attaches the converter so the Collation property is shown and edited as
                // TdeCollation values.
                prop.TypeConverter = typeof(TdeCollation).AssemblyQualifiedName;
            }
            catch (System.ApplicationException ex)
            {
                bool pbCancel = false;
                // Reports the exception text as an error event, then throws a failing HRESULT so
                // the engine stops using the component.
                ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, new object[] { ex.Message });
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Ignores inputID and always reads input 0, which Validate guarantees is the only input.
        /// Each row becomes an array of converted values in input-column order, matching the order
        /// in which PreExecute added the destination columns.
        /// </summary>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            try
            {
                //retrieve the input for processing and the number of all data columns within the current input
                IDTSInput90 Input = ComponentMetaData.InputCollection[0];
                int nInputColumnCount = Input.InputColumnCollection.Count;

                uint nRows = 0;
                while (buffer.NextRow())
                {
                    // Allocated per row, sized to the column count, and passed by reference to
                    // SendRow.
                    object[] dataValues = new object[nInputColumnCount];
                    for (int columnindex = 0; columnindex < nInputColumnCount; columnindex++)
                    {
                        object value = _GetBufferValue(buffer, columnindex);
                        dataValues[columnindex] = value;
                    }

                    m_pDestination.SendRow(ref dataValues);
                    nRows++;
                }
                // The row count is added to the performance counter once per buffer, after the
                // loop; a failing buffer adds nothing.
                ComponentMetaData.IncrementPipelinePerfCounter(103u, nRows);
            }
            catch (Exception ex)
            {
                bool pbCancel = false;
                // Any conversion or SendRow failure fires the exception text, then an error naming
                // this component, then throws, which fails the data flow. Rows already sent from
                // this buffer are not withdrawn here.
                ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, new object[] { ex.Message });
                ErrorSupport.FireErrorWithArgs(-1071607559, out pbCancel, new object[] { ComponentMetaData.IdentificationString });
                throw new PipelineComponentHResultException(-1071607559);
            }
        }

        /// <summary>
        /// Needs m_pDestination from AcquireConnections. Columns are added in input-column order
        /// and Init is called only after every column has been added.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            IDTSInput90 Input = ComponentMetaData.InputCollection[0];

            int nInputColumnCount = Input.InputColumnCollection.Count;
            m_idxInput = new int[nInputColumnCount];
            m_types = new DataType[nInputColumnCount];
            m_codePages = new int[nInputColumnCount];

            for (int y = 0; y < nInputColumnCount; y++)
            {
                IDTSInputColumn90 col = Input.InputColumnCollection[y];
                // The buffer layout differs from input-column order, so each column's buffer index
                // is resolved once through its lineage ID.
                m_idxInput[y] = BufferManager.FindColumnByLineageID(Input.Buffer, col.LineageID);
                m_types[y] = col.DataType;
                m_codePages[y] = col.CodePage;
                // The declared column type comes from _GetTdeType and must agree with what
                // _GetBufferValue produces for the same SSIS type.
                m_pDestination.AddColumn(col.Name, _GetTdeType(col.DataType));
            }
            m_pDestination.Init();
        }

        public override void PostExecute()
        {
            base.PostExecute();
        }

        /// <summary>
        /// A corrupt result from the base check is returned unchanged. Otherwise each structural
        /// rule below fires its own error and returns VS_ISCORRUPT.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            DTSValidationStatus status = base.Validate();
            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

            bool pbCancel;

            if (ComponentMetaData.InputCollection.Count != 1)
            {
                ErrorSupport.FireErrorWithArgs(-1071636454, out pbCancel, new object[] { 1 });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (ComponentMetaData.OutputCollection.Count != 0)
            {
                ErrorSupport.FireErrorWithArgs(-1071636456, out pbCancel, new object[] { 0 });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            IDTSInput90 input = ComponentMetaData.InputCollection[0];
            // There is no error output, so any error-row disposition other than RD_NotUsed is
            // rejected.
            if (input.ErrorRowDisposition != DTSRowDisposition.RD_NotUsed)
            {
                ErrorSupport.FireErrorWithArgs(-1071607777, out pbCancel, new object[] { input.IdentificationString });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (input.InputColumnCollection.Count == 0)
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            return status;
        }

        /// <summary>
        /// Resolves the runtime connection named "FILE"; a missing entry makes the indexer throw,
        /// which is reported and rethrown as a failing HRESULT.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            IDTSRuntimeConnection90 rtc;
            try
            {
                rtc = ComponentMetaData.RuntimeConnectionCollection[Consts.FileConnection];
            }
            catch (Exception)
            {
                bool pbCancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out pbCancel, new object[] { Consts.FileConnection });
                throw new PipelineComponentHResultException(-1071611878);
            }

            IDTSConnectionManager90 cm = rtc.ConnectionManager;
            if (cm == null)
            {
                bool pbCancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out pbCancel, new object[] { rtc.ConnectionManagerID });
                throw new PipelineComponentHResultException(-1071611877);
            }

            try
            {
                // The connection manager's AcquireConnection result is cast to a string and used
                // as the destination file path; a failed cast lands in the catch below.
                string destinationFilename = (string) cm.AcquireConnection(null);

                m_pDestination = new TdeDestination90();
                m_pDestination.Filename = destinationFilename;
                // Table and Collation are read from the custom properties at this moment, so a
                // change takes effect at the next acquire.
                m_pDestination.Table = Table;
                m_pDestination.Collation = Collation;
            }
            catch (Exception ex)
            {
                bool pbCancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, new object[] { ex.Message });
                throw new PipelineComponentHResultException(-1071611876);
            }
        }

        public override void ReleaseConnections()
        {
            if (m_pDestination != null)
            {
                // Frees the COM object right away instead of waiting for garbage collection.
                // Setting the field to null makes a repeated call do nothing.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_pDestination);
                m_pDestination = null;
            }
        }

        /// <summary>
        /// Clears all existing metadata, then adds one runtime connection, three custom properties
        /// and one input.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            RemoveAllInputsOutputsAndCustomProperties();

            ComponentMetaData.ValidateExternalMetadata = true;
            // Turns on row dispositions, which Validate requires to stay at RD_NotUsed on the
            // input.
            ComponentMetaData.UsesDispositions = true;

            ComponentMetaData.Description = Res.TdeDestination.Description;
            ComponentMetaData.ContactInfo =
                ComponentMetaData.Description +
                "; WelreRio LLC; SSIS+; © 2006-2018 WelreRio LLC; All Rights Reserved; http://www.welrerio.example/;" +
                0;
            IDTSRuntimeConnection90 rtc = ComponentMetaData.RuntimeConnectionCollection.New();
            rtc.Name = Consts.FileConnection;
            rtc.Description = Res.Connections.FileConnectionDescription;

            IDTSCustomProperty90 prop = null;
            prop = ComponentMetaData.CustomPropertyCollection.New();
            // Hidden from the property grid by the "NOTBROWSABLE" converter; it holds the
            // component instance, which Initialize stores again on each load.
            prop.Name = Consts.ComponentObject;
            prop.Value = this;
            prop.TypeConverter = "NOTBROWSABLE";
            prop.Description = Res.TdeDestination.Description;

            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.Collation;
            // Defaults to the US collation.
            prop.Value = TdeCollation.US;
            prop.TypeConverter = typeof(TdeCollation).AssemblyQualifiedName;
            prop.Description = Res.TdeDestination.CollationDescription;

            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.Table;
            // Default table name is "Extract". CPET_NOTIFY lets a property expression set it at
            // run time.
            prop.Value = @"Extract";
            prop.TypeConverter = "NOTBROWSABLE";
            prop.Description = Res.TdeDestination.TableDescription;
            prop.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

            IDTSInput90 input = ComponentMetaData.InputCollection.New();
            input.Name = Res.TdeDestination.InputName;
            // The component has no outputs, so marking the input as having side effects keeps the
            // engine from removing it as unused.
            input.HasSideEffects = true;
        }

        /// <summary>
        /// Requires the input to be attached to an upstream path, otherwise raises an error. It
        /// then drops every input column and selects each virtual column read-only, so an upstream
        /// of 5 columns yields 5 destination columns.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            IDTSInput90 Input = ComponentMetaData.InputCollection[0];
            if (!Input.IsAttached)
            {
                bool pbCancel;
                ErrorSupport.FireErrorWithArgs(-1071607611, out pbCancel, new object[] { Input.IdentificationString });
                throw new PipelineComponentHResultException(-1071607611);
            }

            Input.InputColumnCollection.RemoveAll();

            IDTSVirtualInput90 vInput = Input.GetVirtualInput();
            foreach (IDTSVirtualInputColumn90 vColumn in vInput.VirtualInputColumnCollection)
            {
                SetUsageType(Input.ID, vInput, vColumn.LineageID, DTSUsageType.UT_READONLY);
            }
        }

        /// <summary>
        /// This component always has exactly one input, so inserting one is refused with an error
        /// event and a failing HRESULT.
        /// </summary>
        public override IDTSInput90 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool pbCancel;
            ErrorSupport.FireError(-1071611890, out pbCancel);
            throw new PipelineComponentHResultException(-1071611890);
        }

        /// <summary>
        /// Deleting the single input is refused in the same way.
        /// </summary>
        public override void DeleteInput(int inputID)
        {
            bool pbCancel;
            ErrorSupport.FireError(-1071611888, out pbCancel);
            throw new PipelineComponentHResultException(-1071611888);
        }

        /// <summary>
        /// The component has no outputs; adding one is refused.
        /// </summary>
        public override IDTSOutput90 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool pbCancel;
            ErrorSupport.FireError(-1071611889, out pbCancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

        public override void DeleteOutput(int outputID)
        {
            bool pbCancel;
            ErrorSupport.FireError(-1071611887, out pbCancel);
            throw new PipelineComponentHResultException(-1071611887);
        }

        public override IDTSOutputColumn90 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            bool pbCancel;
            ErrorSupport.FireError(-1071611879, out pbCancel);
            throw new PipelineComponentHResultException(-1071611879);
        }

        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            bool pbCancel;
            ErrorSupport.FireError(-1071611880, out pbCancel);
            throw new PipelineComponentHResultException(-1071611880);
        }

        /// <summary>
        /// Refused with a COMException carrying the same HRESULT as the error event.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(int iOutputID, int iOutputColumnID, DataType eDataType, int iLength, int iPrecision, int iScale, int iCodePage)
        {
            bool pbCancel;
            ErrorSupport.FireErrorWithArgs(-1071611011, out pbCancel, new object[] { ComponentMetaData.IdentificationString });
            COMException ex = new COMException(string.Empty, -1071611011);
            throw ex;
        }

        [System.ComponentModel.Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.TdeDestination.Description; }
        }

        [System.ComponentModel.Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.TdeDestination.DisplayName; }
        }

        /// <summary>
        /// Reads the property on every access and unboxes its value directly to TdeCollation.
        /// </summary>
        internal TdeCollation Collation
        {
            get
            {
                IDTSCustomProperty90 prop = m_helper.GetProperty(Consts.Collation);
                return (TdeCollation)prop.Value;
            }
        }

        /// <summary>
        /// Reads the property as a string on every access; AcquireConnections copies it into the
        /// destination object.
        /// </summary>
        internal string Table
        {
            get
            {
                string CK_ID = m_helper.GetPropertyAsString(Consts.Table);
                return CK_ID;
            }
        }

        /// <summary>
        /// Starts from the string type, so DT_BYTES and any unlisted type declare a string column.
        /// The first non-null value of such a column still makes _GetBufferValue throw. DT_I8,
        /// DT_UI8, DT_CY, DT_DECIMAL and DT_NUMERIC are stored as double, and DT_DBTIME as double
        /// seconds.
        /// </summary>
        private TdeColumnTypes _GetTdeType(DataType dt)
        {
            TdeColumnTypes dbtype = TdeColumnTypes.TdeColumnTypeString;
            switch (dt)
            {
                case DataType.DT_I2:
                case DataType.DT_I4:
                case DataType.DT_I1:
                case DataType.DT_UI2:
                case DataType.DT_UI4:
                case DataType.DT_UI1:
                    dbtype = TdeColumnTypes.TdeColumnTypeInteger;
                    break;

                case DataType.DT_R4:
                case DataType.DT_R8:
                case DataType.DT_CY:
                case DataType.DT_I8:
                case DataType.DT_UI8:
                case DataType.DT_DECIMAL:
                case DataType.DT_NUMERIC:
                case DataType.DT_DBTIME:
                    dbtype = TdeColumnTypes.TdeColumnTypeDouble;
                    break;

                case DataType.DT_DATE:
                case DataType.DT_DBDATE:
                    dbtype = TdeColumnTypes.TdeColumnTypeDate;
                    break;

                case DataType.DT_DBTIMESTAMP:
                    dbtype = TdeColumnTypes.TdeColumnTypeDateTime;
                    break;

                case DataType.DT_BOOL:
                    dbtype = TdeColumnTypes.TdeColumnTypeBoolean;
                    break;

                case DataType.DT_GUID:
                case DataType.DT_STR:
                case DataType.DT_WSTR:
                case DataType.DT_NTEXT:
                case DataType.DT_TEXT:
                    dbtype = TdeColumnTypes.TdeColumnTypeString;
                    break;

                case DataType.DT_BYTES:
                default:
                    break;
            }
            return dbtype;
        }

        /// <summary>
        /// Reads the value at the column's cached buffer index. DBNull becomes null and is returned
        /// before the type switch, so a null passes through for any type, even one the switch would
        /// reject.
        /// </summary>
        private object _GetBufferValue(PipelineBuffer buffer, int colIndex)
        {
            int idxInput = m_idxInput[colIndex];
            object value = buffer[idxInput];
            if (value != null && value.Equals(System.DBNull.Value))
                value = null;

            if (value == null)
                return value;

            switch (m_types[colIndex])
            {
                case DataType.DT_I1:
                case DataType.DT_I2:
                case DataType.DT_I4:
                case DataType.DT_UI1:
                case DataType.DT_UI2:
                case DataType.DT_UI4:
                    // A DT_UI4 value above 2,147,483,647 makes Convert.ToInt32 throw
                    // OverflowException, which ProcessInput reports as a failure.
                    value = Convert.ToInt32(value);
                    break;

                case DataType.DT_CY:
                case DataType.DT_R4:
                case DataType.DT_R8:
                case DataType.DT_I8:
                case DataType.DT_UI8:
                case DataType.DT_NUMERIC:
                case DataType.DT_DECIMAL:
                    // Matches the double columns declared by _GetTdeType for these types.
                    value = Convert.ToDouble(value);
                    break;

                case DataType.DT_DATE:
                case DataType.DT_DBDATE:
                case DataType.DT_DBTIMESTAMP:
                    // DT_DATE and DT_DBDATE go to date columns, DT_DBTIMESTAMP to a datetime
                    // column; all three arrive here as DateTime.
                    value = Convert.ToDateTime(value);
                    break;

                case DataType.DT_BOOL:
                    value = Convert.ToBoolean(value);
                    break;

                case DataType.DT_DBTIME:
                    // A time of day becomes total seconds, for example 01:30:00 gives 5400.0,
                    // matching the double column declared for DT_DBTIME.
                    value = ((TimeSpan) value).TotalSeconds;
                    break;

                case DataType.DT_GUID:
                    // GUIDs are sent as their string form, matching the string column declared for
                    // DT_GUID.
                    value = buffer.GetGuid(idxInput).ToString();
                    break;

                case DataType.DT_STR:
                case DataType.DT_WSTR:
                    value = buffer.GetString(idxInput);
                    break;

                case DataType.DT_NTEXT:
                    // Reads the whole blob from offset 0 and decodes it as UTF-16.
                    value = System.Text.Encoding.Unicode.GetString(buffer.GetBlobData(idxInput, 0, (int)buffer.GetBlobLength(idxInput)));
                    break;

                case DataType.DT_TEXT:
                    // Decodes the whole blob with the code page that PreExecute captured for this
                    // column.
                    value = System.Text.Encoding.GetEncoding(m_codePages[colIndex]).GetString(buffer.GetBlobData(idxInput, 0, (int)buffer.GetBlobLength(idxInput)));
                    break;

                default:
                    // Reached for DT_BYTES and any other type not listed; the message names the
                    // offending type.
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, m_types[colIndex]));
            }

            return value;
        }

        /// <summary>
        /// ProvideComponentProperties creates the properties and connection under these names, and
        /// the getters, Initialize and AcquireConnections look them up by the same names.
        /// </summary>
        internal static class Consts
        {
            public const string ComponentObject = "ComponentObject";
            public const string FileConnection = "FILE";
            public const string Collation = "Collation";
            public const string Table = "DestinationTable";
        }
    }
}
