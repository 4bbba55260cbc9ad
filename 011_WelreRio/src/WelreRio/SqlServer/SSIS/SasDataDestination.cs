/*
 * Data-flow destination component that takes rows from its one input and writes them as
 * observations to a data set file whose path comes from a FILE connection manager. At design time
 * ProvideComponentProperties builds the fixed shape (one input, no outputs, the FILE connection),
 * ReinitializeMetaData maps every upstream column, and SetUsageType gives each column Format and
 * Informat properties. At run time AcquireConnections must come first, because it creates
 * m_dataSet from the connection path. PreExecute then defines one variable per input column, opens
 * the file and builds the index maps. ProcessInput converts and writes each buffer row,
 * PostExecute ends writing and ReleaseConnections disposes the data set.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using WelreRio.Sas;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Res;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class as a destination adapter; LocalizationType points back at this class, so
    /// the static ComponentDescription and ComponentDisplayName properties at the end supply its
    /// display text.
    /// </summary>
    [DtsPipelineComponent(
        ComponentType = ComponentType.DestinationAdapter,
        IconResource = "Sas.DataDestination.Icon.ico",
        LocalizationType = typeof(SasDataDestination))]
    [WelreRio.SqlServer.SSIS.Attributes.DataFlowDynamic]
    [ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
    public class SasDataDestination : PipelineComponent
    {
        /// <summary>
        /// Names shared between design time and run time: SetUsageType creates the Format and
        /// Informat properties and PreExecute reads them back by the same strings, so a rename must
        /// keep both sides in step.
        /// </summary>
        internal static class Consts
        {
            /// <summary>
            /// Component-level custom property holding a reference to this instance;
            /// ProvideComponentProperties creates it and Initialize points it again at the running
            /// instance.
            /// </summary>
            public const string ComponentObject = "ComponentObject";

            /// <summary>
            /// Name under which the runtime connection is created in ProvideComponentProperties and
            /// looked up in AcquireConnections.
            /// </summary>
            public const string FileConnection = "FILE";

            public const string FormatProperty = "Format";
            public const string InformatProperty = "Informat";
            /// <summary>
            /// Character length given to a text variable when the column reports a Length of 0.
            /// </summary>
            public const int MaxTextLength = 32767;
        }

        private ComponentHelper m_helper;

        /// <summary>
        /// Created in AcquireConnections, filled with variables and opened in PreExecute, finished
        /// in PostExecute and disposed in ReleaseConnections.
        /// </summary>
        private SasDataSet m_dataSet;
        /// <summary>
        /// Entry i is the buffer column index of input column i, found by lineage ID, because
        /// buffer column order need not match input column order.
        /// </summary>
        private int[] m_idxInput;
        /// <summary>
        /// Entry i is the position of input column i's variable in m_dataSet.Variables;
        /// ProcessInput stores the converted value at that slot.
        /// </summary>
        private int[] m_idxVariable;
        /// <summary>
        /// Entry i caches input column i's DataType, so _GetBufferValue picks its conversion
        /// without querying metadata for every row.
        /// </summary>
        private DataType[] m_types;

        #region Design-Time

        public SasDataDestination()
        {
            m_helper = new ComponentHelper(this);
        }

        #endregion

        #region RunTime

        /// <summary>
        /// Points the ComponentObject property at this running instance. An ApplicationException
        /// from the property lookup is reported with its message and fails the call with an
        /// HRESULT; any other exception is ignored and Initialize returns normally.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            try
            {
                IDTSCustomProperty100 propObject = null;

                propObject = m_helper.GetProperty(Consts.ComponentObject);
                propObject.Value = this;
            }
            catch (ApplicationException ex)
            {
                bool pbCancel = false;

                ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, new object[] { ex.Message });

                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Needs the maps built in PreExecute. For each row it fills a fresh array with one slot
        /// per column, placing each converted value at its variable's index rather than its input
        /// position. For example, if input column 0 maps to variable 2, its value lands in
        /// values[2]. Any exception fires two errors and is rethrown as an HRESULT, which fails the
        /// data flow.
        /// </summary>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            try
            {
                // The first input is taken directly, since Validate allows exactly one.
                IDTSInput100 input = ComponentMetaData.InputCollection[0];
                int colCount = input.InputColumnCollection.Count;

                uint rows = 0;

                while (buffer.NextRow())
                {
                    object[] values = new object[colCount];

                    for (int i = 0; i < colCount; i++)
                    {
                        object value = _GetBufferValue(buffer, i);

                        values[m_idxVariable[i]] = value;
                    }

                    m_dataSet.Write(new Observation(m_dataSet, values));

                    rows++;
                }

                // The performance counter is raised once per buffer, by the number of rows that
                // buffer held.
                ComponentMetaData.IncrementPipelinePerfCounter(103u, rows);
            }
            catch (Exception ex)
            {
                bool bCancel;

                // The first error carries the full exception text, stack trace included; the
                // second names this component.
                ErrorSupport.FireErrorWithArgs(-1073548540, out bCancel, new object[] { ex.ToString() });

                ErrorSupport.FireErrorWithArgs(-1071607559, out bCancel,
                    new object[] { ComponentMetaData.IdentificationString });

                throw new PipelineComponentHResultException(-1071607559);
            }
        }

        /// <summary>
        /// Enforces the fixed shape: exactly one input, no outputs and no error-row disposition,
        /// each failure reporting corrupt. A corrupt result from the base check is returned at
        /// once. An input with no columns reports new metadata needed, which lets the designer call
        /// ReinitializeMetaData to map the upstream columns.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            DTSValidationStatus status = base.Validate();

            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

            bool cancel;

            if (ComponentMetaData.InputCollection.Count != 1)
            {
                ErrorSupport.FireErrorWithArgs(-1071636454, out cancel, new object[] { 1 });

                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (ComponentMetaData.OutputCollection.Count != 0)
            {
                ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, new object[] { 0 });

                return DTSValidationStatus.VS_ISCORRUPT;
            }

            IDTSInput100 input = ComponentMetaData.InputCollection[0];

            if (input.ErrorRowDisposition != DTSRowDisposition.RD_NotUsed)
            {
                ErrorSupport.FireErrorWithArgs(-1071607777, out cancel,
                    new object[] { ComponentMetaData.InputCollection[0].IdentificationString });

                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (input.InputColumnCollection.Count == 0) return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            return status;
        }

        /// <summary>
        /// Adds one variable per input column in collection order, taking its type and length from
        /// _GetVariableTypeLength and its format and informat from the column properties. It then
        /// opens the target file; File.Create replaces any existing file at that path. The index
        /// maps are built after the variables exist, because each lookup searches
        /// m_dataSet.Variables.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            IDTSInput100 input = ComponentMetaData.InputCollection[0];

            foreach (IDTSInputColumn100 column in input.InputColumnCollection)
            {
                // These initial values only satisfy definite assignment; _GetVariableTypeLength
                // sets both or throws.
                SasVariableType varType = SasVariableType.Numeric;
                int varLen = 0;

                _GetVariableTypeLength(column, out varType, out varLen);

                // SetUsageType gives both properties an empty string, so an unedited column passes
                // empty format and informat.
                string varFormat = column.CustomPropertyCollection[Consts.FormatProperty].Value.ToString();
                string varInformat = column.CustomPropertyCollection[Consts.InformatProperty].Value.ToString();

                m_dataSet.AddVariable(column.Name, column.Description, varLen, varType, varFormat, varInformat);
            }

            // Called only after every variable has been added, so the writer starts with the full
            // variable list.
            m_dataSet.BeginWrite(File.Create(m_dataSet.InputFileName));

            int colCount = input.InputColumnCollection.Count;

            m_idxInput = new int[colCount];
            m_idxVariable = new int[colCount];
            m_types = new DataType[colCount];

            for (int i = 0; i < colCount; i++)
            {
                IDTSInputColumn100 column = input.InputColumnCollection[i];
                m_idxInput[i] = BufferManager.FindColumnByLineageID(input.Buffer, column.LineageID);

                // Matching ignores case; if two columns differ only in case, FindIndex returns the
                // first matching variable for both.
                int varIndex =
                    m_dataSet.Variables.FindIndex(item => item.Name.Equals(column.Name, StringComparison.OrdinalIgnoreCase));

                if (varIndex == -1)
                    throw new Exception(String.Format(Common.ColumnNotFound_1P, column.Name));

                m_idxVariable[i] = varIndex;
                m_types[i] = column.DataType;
            }
        }

        /// <summary>
        /// EndWrite completes the file while the data set stays alive until ReleaseConnections; the
        /// null check covers a run where AcquireConnections never set it.
        /// </summary>
        public override void PostExecute()
        {
            base.PostExecute();

            if (m_dataSet != null)
                m_dataSet.EndWrite();

            m_idxInput = null;
            m_idxVariable = null;
        }

        /// <summary>
        /// Resolves the FILE runtime connection and its manager, firing an error and throwing for a
        /// missing connection or a null manager. The acquired object is cast to a string file path;
        /// a failed cast or acquire is reported with the exception message. Each call builds a new
        /// SasDataSet holding only the path and the license callback; variables come later in
        /// PreExecute.
        /// </summary>
        public override void AcquireConnections(Object transaction)
        {
            IDTSRuntimeConnection100 conn;
            try
            {
                conn = ComponentMetaData.RuntimeConnectionCollection[Consts.FileConnection];
            }
            catch (Exception)
            {
                bool cancel;

                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, new object[] { Consts.FileConnection });
                throw new PipelineComponentHResultException(-1071611878);
            }

            IDTSConnectionManager100 connMgr = conn.ConnectionManager;
            if (connMgr == null)
            {
                bool cancel;

                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, new object[] { conn.ConnectionManagerID });
                throw new PipelineComponentHResultException(-1071611877);
            }

            try
            {
                String acquired = (String)connMgr.AcquireConnection(null);

                SasDataSet dataSet = new SasDataSet();
                // Licensing messages from the data set are routed to _LicenseHandler, which
                // reports them as warnings.
                dataSet.LicenseHandler = _LicenseHandler;
                dataSet.InputFileName = acquired;

                m_dataSet = dataSet;
            }
            catch (Exception ex)
            {
                bool cancel;

                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
                throw new PipelineComponentHResultException(-1071611876);
            }
        }

        /// <summary>
        /// Nulling the field after Dispose lets PostExecute and later calls test for a missing data
        /// set.
        /// </summary>
        public override void ReleaseConnections()
        {
            if (m_dataSet != null)
            {
                m_dataSet.Dispose();
                m_dataSet = null;
            }
        }

        #endregion

        #region PipelineComponent overrides

        /// <summary>
        /// Clears any existing inputs, outputs and custom properties, then creates the FILE
        /// connection, the ComponentObject property and the single input. The NOTBROWSABLE type
        /// converter keeps ComponentObject out of the property grid. HasSideEffects marks the input
        /// as doing work even though nothing is attached downstream, so the engine keeps the
        /// component.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            base.RemoveAllInputsOutputsAndCustomProperties();

            ComponentMetaData.ValidateExternalMetadata = true;
            // Error-row dispositions are enabled, but Validate rejects any input whose disposition
            // is other than not used.
            ComponentMetaData.UsesDispositions = true;

            ComponentMetaData.Description = Res.SasDataDestination.Description;
            ComponentMetaData.ContactInfo = ComponentMetaData.Description +
                "; Example Vendor LLC; SSIS+; © 2006-2018 Example Vendor LLC; All Rights Reserved; http://www.vendor.example/;" +
                0.ToString();

            IDTSRuntimeConnection100 conn = ComponentMetaData.RuntimeConnectionCollection.New();
            conn.Name = Consts.FileConnection;
            conn.Description = Connections.FileConnectionDescription;

            IDTSCustomProperty100 compProp = null;

            compProp = ComponentMetaData.CustomPropertyCollection.New();
            compProp.Name = Consts.ComponentObject;
            compProp.Value = this;
            compProp.TypeConverter = "NOTBROWSABLE";
            compProp.Description = Res.SasDataDestination.Description;

            IDTSInput100 input = ComponentMetaData.InputCollection.New();
            input.Name = Res.SasDataDestination.InputName;
            input.HasSideEffects = true;
        }

        /// <summary>
        /// Requires an attached input, otherwise it fails with an HRESULT. It removes every input
        /// column and re-adds all upstream virtual columns read-only through the SetUsageType
        /// override, so each column gets fresh Format and Informat properties and any values set
        /// earlier are reset to empty.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            bool cancel;

            if (!input.IsAttached)
            {
                ErrorSupport.FireErrorWithArgs(-1071607611, out cancel, new object[] { input.IdentificationString });
                throw new PipelineComponentHResultException(-1071607611);
            }

            input.InputColumnCollection.RemoveAll();

            // Add all mapped columns as input columns
            IDTSVirtualInput100 vInput = input.GetVirtualInput();

            foreach (IDTSVirtualInputColumn100 vColumn in vInput.VirtualInputColumnCollection)
                SetUsageType(input.ID, vInput, vColumn.LineageID, DTSUsageType.UT_READONLY);
        }

        /// <summary>
        /// Writes the value straight into the named column property without checking it; PreExecute
        /// later reads Format and Informat as strings.
        /// </summary>
        public override IDTSCustomProperty100 SetInputColumnProperty(int inputID, int inputColumnID,
            string propertyName, object propertyValue)
        {
            IDTSInput100 input = ComponentMetaData.InputCollection.GetObjectByID(inputID);
            IDTSInputColumn100 column = input.InputColumnCollection.GetObjectByID(inputColumnID);
            IDTSCustomProperty100 property = column.CustomPropertyCollection[propertyName];

            property.Value = propertyValue;

            return property;
        }

        /// <summary>
        /// The input and output shape is fixed, so this and the following insert and delete
        /// overrides fire an error and throw instead of changing metadata.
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

        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name,
            string description)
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

        public override void SetOutputColumnDataTypeProperties(int iOutputID, int iOutputColumnID,
            DataType eDataType,
            int iLength, int iPrecision, int iScale, int iCodePage)
        {
            // NOTE: Destination does not allow to change mapping
            // So this should never happen

            bool cancel;

            ErrorSupport.FireErrorWithArgs(-1071611011, out cancel,
                new object[] { ComponentMetaData.IdentificationString });

            // Unlike the other overrides, this throws a COMException carrying the HRESULT
            // directly.
            COMException ex = new COMException(string.Empty, -1071611011);
            throw ex;
        }

        /// <summary>
        /// Lets the base class create or update the input column, then for any usage other than
        /// ignored adds Format and Informat properties, each starting as an empty string.
        /// </summary>
        public override IDTSInputColumn100 SetUsageType(int inputID, IDTSVirtualInput100 virtualInput, int lineageID,
            DTSUsageType usageType)
        {
            IDTSInputColumn100 column = base.SetUsageType(inputID, virtualInput, lineageID, usageType);

            if (usageType != DTSUsageType.UT_IGNORED)
            {
                IDTSCustomProperty100 propFormat = null;

                // Format property
                propFormat = column.CustomPropertyCollection.New();
                propFormat.Name = Consts.FormatProperty;
                propFormat.Description = Res.SasDataDestination.FormatDescription;
                propFormat.Value = String.Empty;

                // Informat property
                propFormat = column.CustomPropertyCollection.New();
                propFormat.Name = Consts.InformatProperty;
                propFormat.Description = Res.SasDataDestination.InformatDescription;
                propFormat.Value = String.Empty;
            }

            return column;
        }

        #endregion

        #region Class methods

        /// <summary>
        /// Maps a column's DataType to a variable type and length. Every numeric, boolean, date and
        /// time type becomes Numeric with length 8, matching the doubles _GetBufferValue produces.
        /// A GUID becomes 36 characters, the length of the hyphenated Guid string. String and text
        /// types take the column Length, so a DT_WSTR of length 50 gives 50 and a length of 0 gives
        /// 32767. Any other type throws, which stops PreExecute.
        /// </summary>
        private void _GetVariableTypeLength(IDTSInputColumn100 column, out SasVariableType varType, out int varLength)
        {
            varType = SasVariableType.Numeric;
            varLength = 0;

            switch (column.DataType)
            {
                case DataType.DT_BOOL:
                case DataType.DT_CY:
                case DataType.DT_DECIMAL:
                case DataType.DT_I1:
                case DataType.DT_I2:
                case DataType.DT_I4:
                case DataType.DT_I8:
                case DataType.DT_NUMERIC:
                case DataType.DT_R4:
                case DataType.DT_R8:
                case DataType.DT_UI1:
                case DataType.DT_UI2:
                case DataType.DT_UI4:
                case DataType.DT_UI8:
                case DataType.DT_DBDATE:
                case DataType.DT_DBTIMESTAMP:
                case DataType.DT_DATE:
                case DataType.DT_FILETIME:
                case DataType.DT_DBTIME:
                case DataType.DT_DBTIMESTAMP2:
                case DataType.DT_DBTIME2:
                    varLength = 8;
                    break;
                case DataType.DT_GUID:
                    varType = SasVariableType.Character;
                    varLength = 36;
                    break;
                case DataType.DT_STR:
                case DataType.DT_WSTR:
                case DataType.DT_TEXT:
                case DataType.DT_NTEXT:
                    varType = SasVariableType.Character;

                    varLength = column.Length;
                    if (varLength == 0) varLength = Consts.MaxTextLength;
                    break;
                default:
                    throw new Exception(String.Format(Common.UnhandledType_1P, column.DataType));
            }
        }

        /// <summary>
        /// Reads column colIndex from the buffer through m_idxInput and turns DBNull into null
        /// before converting by the cached type. Null numeric, date and time values become
        /// double.NaN, while null string, text and GUID values become an empty string.
        /// </summary>
        private object _GetBufferValue(PipelineBuffer buffer, int colIndex)
        {
            int idxInput = m_idxInput[colIndex];
            object value = buffer[idxInput];

            // Check for DBNull representation -> convert to null
            if (value != null && value.Equals(DBNull.Value))
                value = null;

            switch (m_types[colIndex])
            {
                case DataType.DT_BOOL:
                case DataType.DT_CY:
                case DataType.DT_DECIMAL:
                case DataType.DT_I1:
                case DataType.DT_I2:
                case DataType.DT_I4:
                case DataType.DT_I8:
                case DataType.DT_NUMERIC:
                case DataType.DT_R4:
                case DataType.DT_R8:
                case DataType.DT_UI1:
                case DataType.DT_UI2:
                case DataType.DT_UI4:
                case DataType.DT_UI8:
                    value = value == null ? double.NaN : Convert.ToDouble(value);
                    break;
                case DataType.DT_DBDATE:
                    // DT_DBDATE alone passes true to the conversion; the other date types pass
                    // false.
                    value = value == null ? double.NaN : Utilities.ConvertNetToSasDateTime((DateTime)value, true);
                    break;
                case DataType.DT_DBTIMESTAMP:
                case DataType.DT_DBTIMESTAMP2:
                case DataType.DT_FILETIME:
                case DataType.DT_DATE:
                    value = value == null ? double.NaN : Utilities.ConvertNetToSasDateTime((DateTime)value, false);
                    break;
                case DataType.DT_DBTIME:
                case DataType.DT_DBTIME2:
                    // A time is stored as total seconds, so 01:30:00 becomes 5400.
                    value = value == null ? double.NaN : ((TimeSpan)value).TotalSeconds;
                    break;
                case DataType.DT_TEXT:
                case DataType.DT_NTEXT:
                    // Long text is held as blob data, read whole and decoded by its code page.
                    value = value == null ? String.Empty : (m_types[colIndex] == DataType.DT_NTEXT ? Encoding.Unicode
                        : Encoding.GetEncoding(ComponentMetaData.InputCollection[0].InputColumnCollection[colIndex].CodePage))
                        .GetString(buffer.GetBlobData(idxInput, 0, (int)buffer.GetBlobLength(idxInput)));
                    break;
                case DataType.DT_STR:
                case DataType.DT_WSTR:
                    value = value == null ? String.Empty : buffer.GetString(idxInput);
                    break;
                case DataType.DT_GUID:
                    // The value is read again as a Guid and formatted as the 36-character string
                    // that _GetVariableTypeLength sized the variable for.
                    value = value == null ? String.Empty : buffer.GetGuid(idxInput).ToString();
                    break;
                default:
                    throw new Exception(String.Format(Common.UnhandledType_1P, m_types[colIndex]));
            }

            return value;
        }

        /// <summary>
        /// The exception message and the text are reported as separate warnings, each only when
        /// present.
        /// </summary>
        private void _LicenseHandler(Exception e, String message)
        {
            if (e != null)
                m_helper.FireWarning(e.Message);

            if (!String.IsNullOrEmpty(message))
                m_helper.FireWarning(message);
        }

        #endregion

        #region Component Description

        /// <summary>
        /// Hidden from property grids; read as display text through the LocalizationType named on
        /// the class.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.SasDataDestination.Description; }
        }

        [System.ComponentModel.Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.SasDataDestination.DisplayName; }
        }

        #endregion
    }
}
