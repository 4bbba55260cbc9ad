/*
 * Implements an SSIS data flow destination that writes each incoming row to a QVX file: an XML
 * table header serialized from QvxTableHeader, followed by binary records. AcquireConnections
 * resolves the file path from the FILE connection manager, PreExecute builds the header and a map
 * from input columns to buffer columns, ProcessInput hands each row to _WriteRecord, and
 * PostExecute writes a closing byte and closes the file. The file is opened lazily on the first
 * row, so m_writer, m_header and m_idxInput are per-execution state shared by those calls.
 * Design-time overrides keep the component at one input and no outputs.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Data;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS.Attributes;
using WelreRio.QlikView;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// LocalizationType names this class, so the designer reads the static ComponentDescription and
    /// ComponentDisplayName below for its display text.
    /// </summary>
    [Microsoft.SqlServer.Dts.Pipeline.DtsPipelineComponent(
        IconResource = "QlikView.Destination.Icon.ico",
        ComponentType = ComponentType.DestinationAdapter,
        LocalizationType = typeof(QlikViewDestination))]
    [DataFlowDynamic]
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class QlikViewDestination : PipelineComponent
    {
        /// <summary>
        /// Created in the constructor so that license checks and custom property lookups work in
        /// every override, including Initialize.
        /// </summary>
        ComponentHelper m_helper;

        /// <summary>
        /// Built in PreExecute, serialized once by _WriteHeader when the first row arrives, and
        /// cleared in PostExecute.
        /// </summary>
        QvxTableHeader m_header = null;
        /// <summary>
        /// Entry i holds the pipeline buffer index of input column i. Buffer layout differs from
        /// input column order, so _WriteRecord must read buffer values through this map.
        /// </summary>
        int[] m_idxInput = null;

        /// <summary>
        /// Stays null until _WriteRecord sees the first row, so a run that receives no rows creates
        /// no file.
        /// </summary>
        BinaryWriter m_writer = null;

        /// <summary>
        /// Set in AcquireConnections and reset in ReleaseConnections; File.Create is called on this
        /// path when the first row arrives.
        /// </summary>
        private string m_inputFile = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="QlikViewDestination"/> class.
        /// </summary>
        public QlikViewDestination()
        {
            m_helper = new ComponentHelper(this);
        }

        [Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.QvDestination.Description; }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.QvDestination.DisplayName; }
        }

        /// <summary>
        /// Reads the custom property registered under Consts.Source in ProvideComponentProperties;
        /// PreExecute puts this value into the header as the table name.
        /// </summary>
        internal string Source
        {
            get { return m_helper.GetPropertyAsString(Consts.Source); }
        }

        public override void Initialize()
        {
            base.Initialize();
            try
            {
                // Check license. No need to proceed if not present.
                m_helper.CheckLicense();

                // Store reference to this to be used in design time
                IDTSCustomProperty100 prop = null;
                prop = m_helper.GetProperty(Consts.ComponentObject);
                // Reassigned on every Initialize, so the property refers to the instance that is
                // currently loaded.
                prop.Value = this;
            }
            catch (System.ApplicationException ex)
            {
                bool dummy = false;
                // A license failure is reported with its message and then rethrown as an HRESULT
                // exception, which stops the component from loading.
                ErrorSupport.FireErrorWithArgs(-1073548540, out dummy, new object[] { ex.Message });

                throw new PipelineComponentHResultException(-1073741774);
            }
            catch
            {
            }
        }

        public override void ProcessInput(Int32 inputID, PipelineBuffer buffer)
        {
            try
            {
                uint rowCount = 0;
                // Rows are written in buffer order, and the number written is counted for the
                // performance counter.
                while (buffer.NextRow())
                {
                    // Opens the file and writes the header on the first row of the run, then
                    // writes this row.
                    _WriteRecord(buffer);
                    ++rowCount;
                }

                // Reports how many rows this buffer contributed.
                ComponentMetaData.IncrementPipelinePerfCounter(103u, rowCount);
            }
            catch (Exception ex)
            {
                bool dummy = false;
                ErrorSupport.FireErrorWithArgs(-1073548540, out dummy, new object[] { ex.Message });
                // Any failure, such as a buffer value that cannot be cast to the type expected for
                // its column, is reported twice: first with the exception message, then with the
                // component's identification string.
                ErrorSupport.FireErrorWithArgs(-1071607559, out dummy, new object[] { ComponentMetaData.IdentificationString });

                throw new PipelineComponentHResultException(-1071607559);
            }
        }

        public override void PreExecute()
        {
            // PreExecute must finish before ProcessInput, because _WriteRecord uses both m_header
            // and m_idxInput.
            base.PreExecute();

            // Get input. 
            IDTSInput100 input = this.ComponentMetaData.InputCollection[0];

            // Create header
            m_header = new QvxTableHeader();
            m_header.MajorVersion = "1";
            m_header.MinorVersion = "0";
            // UTC time on a 24-hour clock, as year-month-day then hours:minutes:seconds.
            m_header.CreateUtcTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
            m_header.TableName = this.Source;
            // XmlSerializer emits a bool element that has a companion ...Specified property only
            // when that property is true. Without this line, UsesSeparatorByte would be missing
            // from the header.
            m_header.UsesSeparatorByteSpecified = true;
            // Matches _WriteRecord, which writes a marker byte before every record.
            m_header.UsesSeparatorByte = true;

            // Build column index
            int n = input.InputColumnCollection.Count;
            m_idxInput = new int[n];
            m_header.Fields = new QvxTableHeaderQvxFieldHeader[n];
            for (int i = 0; i < n; ++i)
            {
                IDTSInputColumn100 col = input.InputColumnCollection[i];
                // Resolves the column by lineage ID, because lineage ID is what ties an input
                // column to its slot in the buffer.
                m_idxInput[i] = this.BufferManager.FindColumnByLineageID(input.Buffer, col.LineageID);
                // Header fields follow input column order, which is also the order in which
                // _WriteRecord writes each row's values.
                m_header.Fields[i] = _GetQvxField(col);
            }
        }

        public override void PostExecute()
        {
            // The writer is null when no rows arrived; in that case no file exists and no closing
            // byte is written.
            if (m_writer != null)
            {
                // A single byte of value 28 follows the last record, and then the file is closed.
                m_writer.Write((byte)28);
                m_writer.Close();
                m_writer = null;
            }
            // Cleared so that the next execution rebuilds the header and the column map from the
            // current metadata.
            m_idxInput = null;
            m_header = null;
            base.PostExecute();
        }

        public override DTSValidationStatus Validate()
        {
            // Base class does its own checks
            DTSValidationStatus status = base.Validate();
            // If the base class already reports corruption, its status is returned before any of
            // the checks below run.
            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

            // Check inputs/outputs
            bool dummy;
            // The component requires exactly one input.
            if (1 != ComponentMetaData.InputCollection.Count)
            {
                ErrorSupport.FireErrorWithArgs(-1071636454, out dummy, new object[] { 1 });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // The component requires zero outputs; the insert and delete overrides below also
            // refuse to change this.
            if (0 != ComponentMetaData.OutputCollection.Count)
            {
                ErrorSupport.FireErrorWithArgs(-1071636456, out dummy, new object[] { 0 });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            IDTSInput100 input = this.ComponentMetaData.InputCollection[0];

            // Error outputs are not supported, so redirecting failed rows has to stay switched
            // off.
            if (DTSRowDisposition.RD_NotUsed != input.ErrorRowDisposition)
            {
                ErrorSupport.FireErrorWithArgs(-1071607777, out dummy, new object[] { input.IdentificationString });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // no columns available
            if (input.InputColumnCollection.Count == 0)
            {
                // With no selected columns, the designer is asked for new metadata, and
                // ReinitializeMetaData then selects every upstream column.
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            return status;
        }

        public override void AcquireConnections(object transaction)
        {
            // Grab file connection
            IDTSRuntimeConnection100 connection;
            bool dummy;
            try
            {
                // The indexer throws when no connection named FILE exists; that case is reported
                // under its own error code.
                connection = this.ComponentMetaData.RuntimeConnectionCollection[Consts.FileConnection];
            }
            catch (Exception)
            {
                ErrorSupport.FireErrorWithArgs(-1071611878, out dummy, new object[] { Consts.FileConnection });
                throw new PipelineComponentHResultException(-1071611878);
            }

            IDTSConnectionManager100 connMngr = connection.ConnectionManager;
            // The connection entry exists but has no connection manager assigned.
            if (null == connMngr)
            {
                ErrorSupport.FireErrorWithArgs(-1071611877, out dummy, new object[] { connection.ConnectionManagerID });
                throw new PipelineComponentHResultException(-1071611877);
            }

            // Obtain a connection
            try
            {
                // The connection manager's connection object is cast to a string and used as the
                // file path. The file itself is not opened until the first row.
                m_inputFile = (string)connMngr.AcquireConnection(null);
            }
            catch (Exception ex)
            {
                ErrorSupport.FireErrorWithArgs(-1073548540, out dummy, new object[] { ex.Message });
                // The exception message is reported first, and a separate HRESULT is then thrown.
                throw new PipelineComponentHResultException(-1071611876);
            }
        }

        public override void ReleaseConnections()
        {
            m_inputFile = string.Empty;
        }

        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();
            // Clears any previous definition, so repeated calls always rebuild the same shape.
            RemoveAllInputsOutputsAndCustomProperties();
            ComponentMetaData.ValidateExternalMetadata = true;
            ComponentMetaData.UsesDispositions = true;

            ComponentMetaData.Description = Res.QvDestination.Description;
            ComponentMetaData.ContactInfo =
                ComponentMetaData.Description +
                "; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;" +
                0.ToString();

            // Create connection
            IDTSRuntimeConnection100 conn = this.ComponentMetaData.RuntimeConnectionCollection.New();
            // This name must match the Consts.FileConnection lookup in AcquireConnections.
            conn.Name = Consts.FileConnection;
            conn.Description = Res.Connections.FileConnectionDescription;

            // Add a custom property
            // This will be used for easy access to the component from design time
            IDTSCustomProperty100 prop = null;
            prop = this.ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.ComponentObject;
            prop.Value = this;
            // The "NOTBROWSABLE" converter keeps this object reference out of the property grid.
            prop.TypeConverter = "NOTBROWSABLE";
            prop.Description = Res.QvDestination.Description;

            // Add a custom property
            prop = this.ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.Source;
            // Empty by default; whatever the user enters becomes the header's TableName.
            prop.Value = string.Empty;
            prop.Description = Res.QvDestination.SourceDescription;

            // 
            // Setup input/output
            //
            IDTSInput100 input = this.ComponentMetaData.InputCollection.New();
            input.Name = Res.QvDestination.InputName;
            // HasSideEffects keeps the data flow engine from removing this component, even though
            // it has no outputs.
            input.HasSideEffects = true;
        }

        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            IDTSInput100 input = this.ComponentMetaData.InputCollection[0];

            bool dummy;
            // A virtual input exists only for an attached input, so an unattached input stops
            // here.
            if (!input.IsAttached)
            {
                ErrorSupport.FireErrorWithArgs(-1071607611, out dummy, new object[] { input.IdentificationString });
                throw new PipelineComponentHResultException(-1071607611);
            }

            // Columns are removed first, so repeated calls do not add duplicates.
            input.InputColumnCollection.RemoveAll();

            IDTSVirtualInput100 vInput = input.GetVirtualInput();
            foreach (IDTSVirtualInputColumn100 vCol in vInput.VirtualInputColumnCollection)
            {
                // Every upstream column becomes a read-only input column, so after
                // reinitialization all available columns are written to the file.
                SetUsageType(input.ID, vInput, vCol.LineageID, DTSUsageType.UT_READONLY);
            }
        }

        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool dummy;
            // The input set is fixed, so adding an input is refused with an error event and an
            // HRESULT exception.
            ErrorSupport.FireError(-1071611890, out dummy);
            throw new PipelineComponentHResultException(-1071611890);
        }

        public override void DeleteInput(Int32 inputID)
        {
            bool dummy;
            // Deleting the single input is refused for the same reason.
            ErrorSupport.FireError(-1071611888, out dummy);
            throw new PipelineComponentHResultException(-1071611888);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool dummy;
            // Outputs are refused because the component must have none, as Validate checks.
            ErrorSupport.FireError(-1071611889, out dummy);
            throw new PipelineComponentHResultException(-1071611889);
        }

        public override void DeleteOutput(Int32 outputID)
        {
            bool dummy;
            // Refused like the other shape changes.
            ErrorSupport.FireError(-1071611887, out dummy);
            throw new PipelineComponentHResultException(-1071611887);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(
          int outputID, int outputColumnIndex, string name, string description)
        {
            bool dummy;
            // No outputs exist, so no output columns can be added.
            ErrorSupport.FireError(-1071611879, out dummy);
            throw new PipelineComponentHResultException(-1071611879);
        }

        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            bool dummy;
            // Refused in the same way as InsertOutputColumnAt.
            ErrorSupport.FireError(-1071611880, out dummy);
            throw new PipelineComponentHResultException(-1071611880);
        }

        public override void SetOutputColumnDataTypeProperties(
          int iOutputID, int iOutputColumnID, DataType eDataType, int iLength, int iPrecision, int iScale, int iCodePage)
        {
            bool dummy;
            // Output column types cannot be set; the error is reported and then thrown as a
            // COMException carrying the same code.
            ErrorSupport.FireErrorWithArgs(-1071611011, out dummy, new object[] { ComponentMetaData.IdentificationString });

            COMException ex = new COMException(String.Empty, -1071611011);
            throw ex;
        }

        /// <summary>
        /// Describes one column for the header. Each type's Type, Extent and ByteWidth must agree
        /// with the bytes _WriteRecord writes for that type; otherwise a reader would misalign
        /// every later field.
        /// </summary>
        private QvxTableHeaderQvxFieldHeader _GetQvxField(IDTSInputColumn100 column)
        {
            QvxTableHeaderQvxFieldHeader qvx = new QvxTableHeaderQvxFieldHeader();
            qvx.FieldName = column.Name;
            // Matches _WriteRecord, which writes a flag byte before each field and omits the value
            // when the flag is 1.
            qvx.NullRepresentation = QvxNullRepresentation.QVX_NULL_FLAG_SUPPRESS_DATA;

            switch (column.DataType)
            {
                // Fixed integer widths equal the CLR sizes that _WriteRecord writes, for example
                // DT_I2 cast to Int16 gives 2 bytes.
                case DataType.DT_I2:
                    qvx.Type = QvxFieldType.QVX_SIGNED_INTEGER;
                    qvx.Extent = QvxFieldExtent.QVX_FIX;
                    qvx.ByteWidth = "2";
                    qvx.FixPointDecimals = "0";
                    break;

                case DataType.DT_I4:
                    qvx.Type = QvxFieldType.QVX_SIGNED_INTEGER;
                    qvx.Extent = QvxFieldExtent.QVX_FIX;
                    qvx.ByteWidth = "4";
                    qvx.FixPointDecimals = "0";
                    break;

                case DataType.DT_R4:
                    qvx.Type = QvxFieldType.QVX_IEEE_REAL;
                    qvx.Extent = QvxFieldExtent.QVX_FIX;
                    qvx.ByteWidth = "4";
                    break;

                case DataType.DT_R8:
                case DataType.DT_CY:
                // Currency, numeric and decimal are declared as 8-byte reals because _WriteRecord
                // converts them to double.
                case DataType.DT_NUMERIC:
                case DataType.DT_DECIMAL:
                    qvx.Type = QvxFieldType.QVX_IEEE_REAL;
                    qvx.Extent = QvxFieldExtent.QVX_FIX;
                    qvx.ByteWidth = "8";
                    break;

                case DataType.DT_DBDATE:
                // Dates are 8-byte reals holding the ToOADate value, tagged with a DATE format.
                case DataType.DT_DATE:
                    qvx.Type = QvxFieldType.QVX_IEEE_REAL;
                    qvx.Extent = QvxFieldExtent.QVX_FIX;
                    qvx.ByteWidth = "8";
                    qvx.FieldFormat = new FieldAttributes();
                    qvx.FieldFormat.Type = FieldAttrType.DATE;
                    break;

                case DataType.DT_BOOL:
                    qvx.Type = QvxFieldType.QVX_UNSIGNED_INTEGER;
                    qvx.Extent = QvxFieldExtent.QVX_FIX;
                    // One byte: 1 for true and 0 for false.
                    qvx.ByteWidth = "1";
                    break;

                case DataType.DT_I1:
                    qvx.Type = QvxFieldType.QVX_SIGNED_INTEGER;
                    qvx.Extent = QvxFieldExtent.QVX_FIX;
                    qvx.ByteWidth = "1";
                    qvx.FixPointDecimals = "0";
                    break;

                case DataType.DT_UI1:
                    qvx.Type = QvxFieldType.QVX_UNSIGNED_INTEGER;
                    qvx.Extent = QvxFieldExtent.QVX_FIX;
                    qvx.ByteWidth = "1";
                    qvx.FixPointDecimals = "0";
                    break;

                case DataType.DT_UI2:
                    qvx.Type = QvxFieldType.QVX_UNSIGNED_INTEGER;
                    qvx.Extent = QvxFieldExtent.QVX_FIX;
                    qvx.ByteWidth = "2";
                    qvx.FixPointDecimals = "0";
                    break;

                case DataType.DT_UI4:
                    qvx.Type = QvxFieldType.QVX_UNSIGNED_INTEGER;
                    qvx.Extent = QvxFieldExtent.QVX_FIX;
                    qvx.ByteWidth = "4";
                    qvx.FixPointDecimals = "0";
                    break;

                case DataType.DT_I8:
                    qvx.Type = QvxFieldType.QVX_SIGNED_INTEGER;
                    qvx.Extent = QvxFieldExtent.QVX_FIX;
                    qvx.ByteWidth = "8";
                    qvx.FixPointDecimals = "0";
                    break;

                case DataType.DT_UI8:
                    qvx.Type = QvxFieldType.QVX_UNSIGNED_INTEGER;
                    qvx.Extent = QvxFieldExtent.QVX_FIX;
                    qvx.ByteWidth = "8";
                    qvx.FixPointDecimals = "0";
                    break;

                case DataType.DT_FILETIME:
                case DataType.DT_DBTIMESTAMP:
                // Timestamps use the same ToOADate double as dates, tagged with TIMESTAMP.
                case DataType.DT_DBTIMESTAMP2:
                    qvx.Type = QvxFieldType.QVX_IEEE_REAL;
                    qvx.Extent = QvxFieldExtent.QVX_FIX;
                    qvx.ByteWidth = "8";
                    qvx.FieldFormat = new FieldAttributes();
                    qvx.FieldFormat.Type = FieldAttrType.TIMESTAMP;
                    break;

                case DataType.DT_GUID:
                    qvx.Type = QvxFieldType.QVX_TEXT;
                    qvx.Extent = QvxFieldExtent.QVX_FIX;
                    // Fixed at 36 bytes, the length of a Guid's default string form. All of its
                    // characters are ASCII, so its UTF-8 encoding is also 36 bytes.
                    qvx.ByteWidth = "36";
                    break;

                case DataType.DT_BYTES:
                    qvx.Type = QvxFieldType.QVX_BLOB;
                    qvx.Extent = QvxFieldExtent.QVX_COUNTED;
                    // Counted, with a 2-byte length prefix matching the Int16 length that
                    // _WriteRecord writes: a 5-byte array is stored as the length 5 in two bytes,
                    // then the 5 bytes.
                    qvx.ByteWidth = "2";
                    break;

                case DataType.DT_IMAGE:
                    qvx.Type = QvxFieldType.QVX_BLOB;
                    qvx.Extent = QvxFieldExtent.QVX_COUNTED;
                    // Image blobs use a 4-byte Int32 length prefix.
                    qvx.ByteWidth = "4";
                    break;

                case DataType.DT_STR:
                case DataType.DT_WSTR:
                case DataType.DT_TEXT:
                case DataType.DT_NTEXT:
                    qvx.Type = QvxFieldType.QVX_TEXT;
                    qvx.Extent = QvxFieldExtent.QVX_COUNTED;
                    // All string types become UTF-8 with a 4-byte prefix that counts bytes rather
                    // than characters.
                    qvx.ByteWidth = "4";
                    break;

                case DataType.DT_DBTIME:
                case DataType.DT_DBTIME2:
                    qvx.Type = QvxFieldType.QVX_IEEE_REAL;
                    qvx.Extent = QvxFieldExtent.QVX_FIX;
                    // Times are stored as a fraction of a day in an 8-byte real; see the DT_DBTIME
                    // branch of _WriteRecord.
                    qvx.ByteWidth = "8";
                    qvx.FieldFormat = new FieldAttributes();
                    qvx.FieldFormat.Type = FieldAttrType.TIME;
                    break;

                default:
                    // Any other type throws here. This happens during PreExecute, so the run stops
                    // before the file is created.
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, column.DataType));
            }

            return qvx;
        }

        /// <summary>
        /// Writes one row as a marker byte followed by, for each column, a null flag byte and then
        /// the value. For example, a DT_I4 column holding 7 and a null DT_WSTR column produce 30,
        /// 0, 07 00 00 00 (BinaryWriter is little-endian), then 1.
        /// </summary>
        private void _WriteRecord(PipelineBuffer buffer)
        {
            if (m_writer == null)
            {
                // File.Create overwrites any existing file at the path; the header goes out before
                // any record.
                m_writer = new BinaryWriter(File.Create(m_inputFile));
                _WriteHeader();
                // A zero byte separates the XML header from the first record.
                m_writer.Write((byte)0);
            }

            // Marker byte written before each record's fields.
            m_writer.Write((byte)30);

            IDTSInput100 input = this.ComponentMetaData.InputCollection[0];
            int count = input.InputColumnCollection.Count;
            for (int i = 0; i < count; ++i)
            {
                IDTSInputColumn100 column = input.InputColumnCollection[i];
                // The map built in PreExecute turns the input column position into the buffer
                // index.
                var idx = m_idxInput[i];
                object val = buffer[idx];
                // DBNull is handled the same way as null.
                if (val != null && val.Equals(System.DBNull.Value))
                    val = null;

                if (val == null)
                {
                    // A null field takes exactly this one byte, whatever its type.
                    m_writer.Write((byte)1);
                    continue;
                }
                else
                    m_writer.Write((byte)0);

                switch (column.DataType)
                {
                    case DataType.DT_I2:
                        // These direct casts expect the buffer to return the exact CLR type for
                        // each SSIS type; a mismatch throws and ends up in ProcessInput's catch.
                        m_writer.Write((Int16)val);
                        break;

                    case DataType.DT_I4:
                        m_writer.Write((Int32)val);
                        break;

                    case DataType.DT_R4:
                        m_writer.Write((Single)val);
                        break;

                    case DataType.DT_I1:
                        m_writer.Write((sbyte)val);
                        break;

                    case DataType.DT_UI1:
                        m_writer.Write((byte)val);
                        break;

                    case DataType.DT_UI2:
                        m_writer.Write((ushort)val);
                        break;

                    case DataType.DT_UI4:
                        m_writer.Write((uint)val);
                        break;

                    case DataType.DT_I8:
                        m_writer.Write((long)val);
                        break;

                    case DataType.DT_UI8:
                        m_writer.Write((ulong)val);
                        break;

                    case DataType.DT_GUID:
                        // Written without a length prefix, because the header declares GUIDs as
                        // fixed at 36 bytes.
                        m_writer.Write(Encoding.UTF8.GetBytes(val.ToString()));
                        break;

                    case DataType.DT_R8:
                    case DataType.DT_CY:
                    case DataType.DT_NUMERIC:
                    case DataType.DT_DECIMAL:
                        m_writer.Write(Convert.ToDouble(val));
                        break;

                    case DataType.DT_DATE:
                    case DataType.DT_FILETIME:
                    case DataType.DT_DBDATE:
                    case DataType.DT_DBTIMESTAMP:
                    case DataType.DT_DBTIMESTAMP2:
                        // ToOADate gives days since the OLE Automation base date, with the time of
                        // day as the fraction; noon adds 0.5.
                        m_writer.Write(((DateTime)val).ToOADate());
                        break;

                    case DataType.DT_BOOL:
                        // Booleans become a single byte.
                        m_writer.Write((bool)val ? (byte)1 : (byte)0);
                        break;

                    case DataType.DT_BYTES:
                        {
                            byte[] buf = (byte[])val;
                            // The Int16 length prefix matches the ByteWidth of 2 declared in
                            // _GetQvxField.
                            m_writer.Write((Int16)buf.Length);
                            m_writer.Write(buf);
                            break;
                        }

                    case DataType.DT_IMAGE:
                        {
                            BlobColumn blob = (BlobColumn)val;
                            // Reads the whole blob, starting at offset 0.
                            byte[] buf = blob.GetBlobData(0, (int)blob.Length);
                            m_writer.Write(buf.Length);
                            m_writer.Write(buf);
                            break;
                        }

                    case DataType.DT_STR:
                    case DataType.DT_WSTR:
                    case DataType.DT_TEXT:
                    case DataType.DT_NTEXT:
                        { 
                            string text;
                            if (column.DataType == DataType.DT_TEXT || column.DataType == DataType.DT_NTEXT)
                            {
                                BlobColumn blob = (BlobColumn)val;
                                byte[] raw = blob.GetBlobData(0, (int)blob.Length);
                                // DT_NTEXT blobs are decoded as UTF-16 and DT_TEXT blobs with the
                                // column's code page, so both end up as .NET strings before being
                                // re-encoded.
                                text = column.DataType == DataType.DT_NTEXT
                                    ? Encoding.Unicode.GetString(raw)
                                    : Encoding.GetEncoding(column.CodePage).GetString(raw);
                            }
                            else
                                text = buffer.GetString(idx);
                            // The prefix counts UTF-8 bytes: "héllo" has 5 characters but encodes
                            // to 6 bytes, so 6 is written.
                            byte[] buf = Encoding.UTF8.GetBytes(text);
                            m_writer.Write(buf.Length);
                            m_writer.Write(buf);
                            break;
                        }

                    case DataType.DT_DBTIME:
                    case DataType.DT_DBTIME2:
                        // The TimeSpan is added to DateTime.MinValue. ToOADate treats values under
                        // one day as a bare time, so 12:00 becomes 0.5.
                        m_writer.Write((DateTime.MinValue + (TimeSpan)val).ToOADate());
                        break;
                }
            }
        }

        /// <summary>
        /// Serializes m_header as XML straight into the file stream. It runs only once, before any
        /// binary record, while m_writer has written nothing yet.
        /// </summary>
        private void _WriteHeader()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            // UTF-8 without a byte order mark, so the file begins directly with the XML.
            settings.Encoding = new UTF8Encoding(false);

            // Disposing the XmlWriter flushes the XML. XmlWriterSettings leaves CloseOutput false
            // by default, so the file stream stays open for the binary records.
            using (XmlWriter writer = XmlWriter.Create(m_writer.BaseStream, settings))
            {
                XmlSerializer serializer = new XmlSerializer(m_header.GetType());
                XmlSerializerNamespaces nmspace = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding
                // xsi and xsd declarations to the root element.
                nmspace.Add("", "");

                serializer.Serialize(writer, m_header, nmspace);
            }
        }

        /// <summary>
        /// Names shared between ProvideComponentProperties, which creates these items, and the
        /// lookups that read them later.
        /// </summary>
        internal static class Consts
        {
            public const string ComponentObject = "ComponentObject";
            public const string FileConnection = "FILE";
            public const string Source = "SourceDescription";
        }
    }
}
