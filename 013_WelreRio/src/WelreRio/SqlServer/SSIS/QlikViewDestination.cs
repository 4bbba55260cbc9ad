/*
 * Writes every row of the component's single SSIS input to a binary file: a serialized
 * QvxTableHeader, then one record per row. AcquireConnections stores the file path. PreExecute
 * builds the header, with one field per input column, and a map from column position to buffer
 * index. ProcessInput then hands each row to ProcessRow. The file is created lazily on the first
 * row, so an input with no rows produces no file; PostExecute writes a closing byte and closes it.
 * CreateHeaderField and ProcessRow must agree on every type's width and layout, because the header
 * describes the bytes each record contains.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.VisualBasic;
using WelreRio.SqlServer.SSIS.Attributes;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using WelreRio.QlikView;

namespace WelreRio.SqlServer.SSIS
{
    [DataFlowDynamic]
    [ComVisible(false)]
    [DtsPipelineComponent(ComponentType = ComponentType.DestinationAdapter, IconResource = "QlikView.Destination.Icon.ico", LocalizationType = typeof(QlikViewDestination))]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class QlikViewDestination : PipelineComponentEx
    {
        /// <summary>
        /// Names shared between design time and run time: FileConnection must match between
        /// SetRuntimeConnection and the lookup in AcquireConnections, and Source names the custom
        /// property read by the Source property.
        /// </summary>
        private static class Consts
        {
            public static readonly string FileConnection = "FILE";
            public static readonly string Source = "SourceDescription";
        }

        private ComponentHelper m_helper = null;
        /// <summary>
        /// Path returned by the file connection manager; it is empty until AcquireConnections runs
        /// and again after ReleaseConnections.
        /// </summary>
        private string m_file = string.Empty;
        /// <summary>
        /// Built in PreExecute, serialized once when the first row opens the file, and cleared in
        /// PostExecute.
        /// </summary>
        private QvxTableHeader m_qvtable = null;
        /// <summary>
        /// Entry i is the buffer column index of input column i, found through its lineage ID,
        /// because buffer positions need not follow input column order.
        /// </summary>
        private int[] m_indexMap = null;
        /// <summary>
        /// Stays null until the first row arrives; being non-null means the file exists and its
        /// header has been written.
        /// </summary>
        private BinaryWriter m_fileWriter = null;

        public QlikViewDestination()
        {
            this.m_helper = new ComponentHelper(this);
        }

        public override void Initialize()
        {
            base.Initialize();
            // A component with no custom properties has not yet been through
            // ProvideComponentProperties, so there is nothing to attach yet.
            if (base.ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                this.m_helper.SetComponentObjectReference();
            }
            catch (ApplicationException ex)
            {
                bool cancel = false;
                this.ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, (object)ex.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A row is counted only after ProcessRow returns. Any failure is reported twice, once with
        /// the exception text and once with the component's identification string, and is then
        /// rethrown as an HResult exception.
        /// </summary>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            base.ProcessInput(inputID, buffer);

            try
            {
                while (buffer.NextRow())
                {
                    ProcessRow(buffer);
                    base.IncrementRowsWritten(1);
                }
            }
            catch (Exception ex)
            {
                bool cancel = false;
                this.ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, (object)Utils.GetExceptionMessage(ex));
                this.ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, (object)base.ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(-1071607559);
            }
        }

        /// <summary>
        /// Runs once before any buffer arrives. The header's version fields are fixed strings, and
        /// the table name comes from the SourceDescription custom property, which is empty when
        /// unset.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            var dtsInput = base.ComponentMetaData.InputCollection[0];
            m_qvtable = new QvxTableHeader();
            m_qvtable.MajorVersion = "1";
            m_qvtable.MinorVersion = "1";
            m_qvtable.CreateUtcTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss zzz");
            m_qvtable.TableName = Source;

            // Both members are set because XmlSerializer emits a value-type member only when its
            // matching Specified property is true.
            m_qvtable.UsesSeparatorByteSpecified = true;
            m_qvtable.UsesSeparatorByte = true;

            // Select input columns and cache column member
            var columnCount = dtsInput.InputColumnCollection.Count;
            m_indexMap = new int[columnCount];
            m_qvtable.Fields = new QvxTableHeaderQvxFieldHeader[columnCount];
            for (var i = 0; i < columnCount; i++)
            {
                var column = dtsInput.InputColumnCollection[i];
                // Lineage IDs stay stable across the data flow, while buffer column positions
                // depend on the buffer layout, so the index is resolved here once rather than on
                // every row.
                m_indexMap[i] = base.BufferManager.FindColumnByLineageID(dtsInput.Buffer, column.LineageID);
                // CreateHeaderField throws on an unsupported type, so such a column fails
                // PreExecute before any file is created.
                m_qvtable.Fields[i] = CreateHeaderField(column);
            }
        }

        public override void PostExecute()
        {
            // The closing 0x1c byte follows the last record and is written only if a row opened
            // the file; resetting the fields lets a later execution start fresh.
            if (m_fileWriter != null)
            {
                m_fileWriter.Write((byte)0x1c);
                m_fileWriter.Close();
                m_fileWriter = null;
            }

            m_indexMap = null;
            m_qvtable = null;

            base.PostExecute();
        }

        /// <summary>
        /// Checks run in order: licence, base validation, exactly one input, no outputs, no
        /// error-row disposition on the input. The first failure fires its error and returns
        /// VS_ISCORRUPT.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            m_helper.VerifyLicensed();

            DTSValidationStatus ret = base.Validate();
            if (ret == DTSValidationStatus.VS_ISCORRUPT)
                return ret;

            if (base.ComponentMetaData.InputCollection.Count != 1)
            {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(-1071636454, out cancel, (object)1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }
            if (base.ComponentMetaData.OutputCollection.Count != 0)
            {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, (object)0);
                return DTSValidationStatus.VS_ISCORRUPT;
            }
            IDTSInput100 input = base.ComponentMetaData.InputCollection[0];
            if (input.ErrorRowDisposition != DTSRowDisposition.RD_NotUsed)
            {
                bool cancel = false;
                this.ErrorSupport.FireErrorWithArgs(-1071607777, out cancel, (object)input.IdentificationString);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // An attached input with no selected columns asks the designer for new metadata
            // instead of reporting corruption.
            return input.InputColumnCollection.Count == 0 ? DTSValidationStatus.VS_NEEDSNEWMETADATA : ret;
        }

        public override void AcquireConnections(object transaction)
        {
            IDTSRuntimeConnection100 connection;
            try
            {
                // The collection indexer throws when no connection has this name, so a missing
                // connection is reported through the catch below.
                connection = base.ComponentMetaData.RuntimeConnectionCollection[Consts.FileConnection];
            }
            catch (Exception)
            {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, (object)Consts.FileConnection);
                throw new PipelineComponentHResultException(-1071611878);
            }
            IDTSConnectionManager100 connectionManager = connection.ConnectionManager;
            if (connectionManager == null)
            {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, (object)connection.ConnectionManagerID);
                throw new PipelineComponentHResultException(-1071611877);
            }

            try
            {
                // The file connection manager hands back the file path as its connection object;
                // any failure is passed to the helper's shared handler.
                m_file = (string)connectionManager.AcquireConnection(null);
            }
            catch (Exception ex)
            {
                this.m_helper.HandleAcquireConnectionError(ex);
            }
        }

        public override void ReleaseConnections()
        {
            this.m_file = string.Empty;
        }

        /// <summary>
        /// Clears any existing layout and rebuilds it: one runtime file connection, one custom
        /// property with an empty default, and one input. HasSideEffects keeps the engine from
        /// pruning this component even though it has no outputs.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();
            base.RemoveAllInputsOutputsAndCustomProperties();

            base.ComponentMetaData.ValidateExternalMetadata = true;
            this.m_helper.SetDescriptionAndContactInfo(Res.QvDestination.Description);

            this.m_helper.SetRuntimeConnection(Consts.FileConnection, Res.Connections.FileConnectionDescription);
            
            this.m_helper.SetComponentObjectReference();

            base.ComponentMetaData.CustomPropertyCollection.New(Consts.Source, Res.QvDestination.SourceDescription, string.Empty,
                DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);

            IDTSInput100 input = base.ComponentMetaData.InputCollection.New();
            input.Name = Res.QvDestination.InputName;
            input.HasSideEffects = true;
        }

        /// <summary>
        /// Marks every upstream column read-only, so all of them become input columns and are
        /// written to the file in collection order.
        /// </summary>
        public override void OnInputPathAttached(int inputID)
        {
            base.OnInputPathAttached(inputID);

            var dtsInput = base.ComponentMetaData.InputCollection.GetObjectByID(inputID);
            var dtsVirtualInput = dtsInput.GetVirtualInput();
            foreach (IDTSVirtualInputColumn100 inputColumn in dtsVirtualInput.VirtualInputColumnCollection)
            {
                dtsVirtualInput.SetUsageType(inputColumn.LineageID, DTSUsageType.UT_READONLY);
            }
        }

        public override void OnInputPathDetached(int inputID)
        {
            // Columns are set back to ignored before the base handler runs, which clears the
            // input's selected columns.
            var dtsInput = base.ComponentMetaData.InputCollection.GetObjectByID(inputID);
            var dtsVirtualInput = dtsInput.GetVirtualInput();
            foreach (IDTSVirtualInputColumn100 inputColumn in dtsVirtualInput.VirtualInputColumnCollection)
            {
                dtsVirtualInput.SetUsageType(inputColumn.LineageID, DTSUsageType.UT_IGNORED);
            }
            base.OnInputPathDetached(inputID);
        }

        /// <summary>
        /// This override and the five after it always fire an error and throw, which keeps the
        /// layout fixed at the one input and zero outputs that Validate demands.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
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

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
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

        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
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

        public override void SetOutputColumnDataTypeProperties(int iOutputID, int iOutputColumnID, DataType eDataType, int iLength, int iPrecision, int iScale, int iCodePage)
        {
            bool cancel;
            this.ErrorSupport.FireErrorWithArgs(-1071611011, out cancel, (object)base.ComponentMetaData.IdentificationString);
            // Unlike the other rejected edits, this one throws a COMException carrying the same
            // code as the fired error.
            throw new COMException(string.Empty, -1071611011);
        }

        [Browsable(false)]
        public static string ComponentDescription
        {
            get
            {
                return Res.QvDestination.Description;
            }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get
            {
                return Res.QvDestination.DisplayName;
            }
        }

        internal string Source
        {
            get
            {
                // Read from the custom property on each access, with an empty string when the
                // property is unset.
                return m_helper.GetPropertyAsString(Consts.Source, string.Empty);
            }
        }

        /// <summary>
        /// Maps an SSIS column type to a Qvx field type, extent and byte width. For a fixed extent,
        /// ByteWidth equals the number of bytes ProcessRow writes, as with DT_I4, which gets 4
        /// bytes from an Int32. For a counted extent, ByteWidth is the size of the length prefix
        /// that comes before the data.
        /// </summary>
        private QvxTableHeaderQvxFieldHeader CreateHeaderField(IDTSInputColumn100 column)
        {
            var field = new QvxTableHeaderQvxFieldHeader();
            field.FieldName = column.Name;
            // This matches ProcessRow, which writes only the 0x01 flag byte for a null value and
            // no data after it.
            field.NullRepresentation = QvxNullRepresentation.QVX_NULL_FLAG_SUPPRESS_DATA;
            switch (column.DataType)
            {
                case DataType.DT_I2:
                    field.Type = QvxFieldType.QVX_SIGNED_INTEGER;
                    field.Extent = QvxFieldExtent.QVX_FIX;
                    field.ByteWidth = "2";
                    field.FixPointDecimals = "1";
                    break;

                case DataType.DT_I4:
                    field.Type = QvxFieldType.QVX_SIGNED_INTEGER;
                    field.Extent = QvxFieldExtent.QVX_FIX;
                    field.ByteWidth = "4";
                    field.FixPointDecimals = "1";
                    break;

                case DataType.DT_R4:
                    field.Type = QvxFieldType.QVX_IEEE_REAL;
                    field.Extent = QvxFieldExtent.QVX_FIX;
                    field.ByteWidth = "4";
                    break;

                case DataType.DT_R8:
                case DataType.DT_CY:
                case DataType.DT_DECIMAL:
                case DataType.DT_NUMERIC:
                    field.Type = QvxFieldType.QVX_IEEE_REAL;
                    field.Extent = QvxFieldExtent.QVX_FIX;
                    field.ByteWidth = "8";
                    break;

                case DataType.DT_DATE:
                // Date types are stored as 8-byte reals holding OLE Automation dates, and the DATE
                // attribute tells the reader how to format them.
                case DataType.DT_DBDATE:
                    field.Type = QvxFieldType.QVX_IEEE_REAL;
                    field.Extent = QvxFieldExtent.QVX_FIX;
                    field.ByteWidth = "8";
                    field.FieldFormat = new FieldAttributes() { Type = FieldAttrType.DATE };
                    break;

                case DataType.DT_BOOL:
                    field.Type = QvxFieldType.QVX_UNSIGNED_INTEGER;
                    field.Extent = QvxFieldExtent.QVX_FIX;
                    field.ByteWidth = "1";
                    break;

                case DataType.DT_I1:
                    field.Type = QvxFieldType.QVX_SIGNED_INTEGER;
                    field.Extent = QvxFieldExtent.QVX_FIX;
                    field.ByteWidth = "1";
                    field.FixPointDecimals = "1";
                    break;

                case DataType.DT_UI1:
                    field.Type = QvxFieldType.QVX_UNSIGNED_INTEGER;
                    field.Extent = QvxFieldExtent.QVX_FIX;
                    field.ByteWidth = "1";
                    field.FixPointDecimals = "1";
                    break;

                case DataType.DT_UI2:
                    field.Type = QvxFieldType.QVX_UNSIGNED_INTEGER;
                    field.Extent = QvxFieldExtent.QVX_FIX;
                    field.ByteWidth = "2";
                    field.FixPointDecimals = "1";
                    break;

                case DataType.DT_UI4:
                    field.Type = QvxFieldType.QVX_UNSIGNED_INTEGER;
                    field.Extent = QvxFieldExtent.QVX_FIX;
                    field.ByteWidth = "4";
                    field.FixPointDecimals = "1";
                    break;

                case DataType.DT_I8:
                    field.Type = QvxFieldType.QVX_SIGNED_INTEGER;
                    field.Extent = QvxFieldExtent.QVX_FIX;
                    field.ByteWidth = "8";
                    field.FixPointDecimals = "1";
                    break;

                case DataType.DT_UI8:
                    field.Type = QvxFieldType.QVX_UNSIGNED_INTEGER;
                    field.Extent = QvxFieldExtent.QVX_FIX;
                    field.ByteWidth = "8";
                    field.FixPointDecimals = "1";
                    break;

                case DataType.DT_FILETIME:
                case DataType.DT_DBTIMESTAMP:
                case DataType.DT_DBTIMESTAMP2:
                    field.Type = QvxFieldType.QVX_IEEE_REAL;
                    field.Extent = QvxFieldExtent.QVX_FIX;
                    field.ByteWidth = "8";
                    field.FieldFormat = new FieldAttributes() { Type = FieldAttrType.TIMESTAMP };
                    break;

                case DataType.DT_GUID:
                    // The default Guid text form is 36 ASCII characters, so ProcessRow writes
                    // exactly 36 UTF-8 bytes with no length prefix.
                    field.Type = QvxFieldType.QVX_TEXT;
                    field.Extent = QvxFieldExtent.QVX_FIX;
                    field.ByteWidth = "36";
                    break;

                case DataType.DT_BYTES:
                    field.Type = QvxFieldType.QVX_BLOB;
                    field.Extent = QvxFieldExtent.QVX_COUNTED;
                    // The 2-byte prefix matches the Int16 length ProcessRow writes before the
                    // bytes.
                    field.ByteWidth = "2";
                    break;

                case DataType.DT_IMAGE:
                    field.Type = QvxFieldType.QVX_BLOB;
                    field.Extent = QvxFieldExtent.QVX_COUNTED;
                    // The 4-byte prefix matches the Int32 length ProcessRow writes before the blob
                    // bytes.
                    field.ByteWidth = "4";
                    break;

                case DataType.DT_STR:
                case DataType.DT_WSTR:
                case DataType.DT_TEXT:
                case DataType.DT_NTEXT:
                    field.Type = QvxFieldType.QVX_TEXT;
                    field.Extent = QvxFieldExtent.QVX_COUNTED;
                    // Every string type uses a 4-byte prefix followed by UTF-8 bytes, whatever the
                    // source code page.
                    field.ByteWidth = "4";
                    break;

                case DataType.DT_DBTIME:
                case DataType.DT_DBTIME2:
                    field.Type = QvxFieldType.QVX_IEEE_REAL;
                    field.Extent = QvxFieldExtent.QVX_FIX;
                    field.ByteWidth = "8";
                    field.FieldFormat = new FieldAttributes() { Type = FieldAttrType.TIME };
                    break;

                default:
                    // This rejects any type ProcessRow has no case for, with the unsupported type
                    // named in the message.
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, column.DataType));
            }

            return field;
        }

        /// <summary>
        /// Writes one record: a 0x1e byte, then, for each column, a flag byte (0x01 for null, 0x00
        /// otherwise) followed by the value for non-null columns. BinaryWriter writes numbers
        /// little-endian.
        /// </summary>
        private void ProcessRow(Microsoft.SqlServer.Dts.Pipeline.PipelineBuffer buffer)
        {
            if (m_fileWriter == null)
            {
                // Open file
                m_fileWriter = new BinaryWriter(File.Create(m_file));

                // Write XML header
                WriteHeaderXml();

                // Start updating records
                m_fileWriter.Write((byte)0x00);
            }

            // New record
            m_fileWriter.Write((byte)0x1e);

            var dtsInput = base.ComponentMetaData.InputCollection[0];

            // Columns are walked in the same order PreExecute used, so i indexes both m_indexMap
            // and the header's Fields.
            var columnCount = dtsInput.InputColumnCollection.Count;
            for (var i = 0; i < columnCount; i++)
            {
                var column = dtsInput.InputColumnCollection[i];
                var columnIndex = m_indexMap[i];

                // The value is read only when it is not DBNull, so a null column never reaches the
                // type switch below.
                var val = buffer.IsDbNull(columnIndex) ? null : buffer[columnIndex];
                if (val == null)
                {
                    m_fileWriter.Write((byte)0x01);
                    continue;
                }
                else
                    m_fileWriter.Write((byte)0x00);

                // The cases here cover exactly the types CreateHeaderField accepts; supporting a
                // new type means adding it in both places.
                switch (column.DataType)
                {
                    case DataType.DT_I2:
                        // Unboxing needs the exact CLR type, so a boxed value of another type
                        // throws InvalidCastException, which ProcessInput reports.
                        m_fileWriter.Write((Int16)val);
                        break;
                    case DataType.DT_I4:
                        m_fileWriter.Write((Int32)val);
                        break;
                    case DataType.DT_R4:
                        m_fileWriter.Write((Single)val);
                        break;
                    case DataType.DT_I1:
                        m_fileWriter.Write((SByte)val);
                        break;
                    case DataType.DT_UI1:
                        m_fileWriter.Write((Byte)val);
                        break;
                    case DataType.DT_UI2:
                        m_fileWriter.Write((UInt16)val);
                        break;
                    case DataType.DT_UI4:
                        m_fileWriter.Write((UInt32)val);
                        break;
                    case DataType.DT_I8:
                        m_fileWriter.Write((Int64)val);
                        break;
                    case DataType.DT_UI8:
                        m_fileWriter.Write((UInt64)val);
                        break;
                    case DataType.DT_GUID:
                        m_fileWriter.Write(System.Text.Encoding.UTF8.GetBytes(val.ToString()));
                        break;
                    case DataType.DT_CY:
                    case DataType.DT_R8:
                    case DataType.DT_NUMERIC:
                    case DataType.DT_DECIMAL:
                        m_fileWriter.Write(Convert.ToDouble(val));
                        break;
                    case DataType.DT_DATE:
                    case DataType.DT_FILETIME:
                    case DataType.DT_DBDATE:
                    case DataType.DT_DBTIMESTAMP:
                    case DataType.DT_DBTIMESTAMP2:
                        // For example, noon on 1 January 2000 is written as 36526.5: whole days
                        // since 30 December 1899, plus the fraction of the day.
                        m_fileWriter.Write(((DateTime)val).ToOADate());
                        break;
                    case DataType.DT_BOOL:
                        // A Boolean becomes a single 1 or 0 byte, which fits the one-byte width in
                        // the header.
                        var iVal = ((Boolean)val) ? 1 : 0;
                        m_fileWriter.Write((byte)iVal);
                        break;
                    case DataType.DT_BYTES:
                        var bytes = (byte[])val;
                        // The length is written as an Int16, matching the 2-byte prefix declared
                        // for DT_BYTES.
                        m_fileWriter.Write((Int16)bytes.Length);
                        m_fileWriter.Write(bytes);
                        break;
                    case DataType.DT_IMAGE:
                        var blob = (BlobColumn)val;
                        // The whole blob is read from offset 0 and written after its Int32 length.
                        var blobBytes = blob.GetBlobData(0, (int)blob.Length);
                        m_fileWriter.Write(blobBytes.Length);
                        m_fileWriter.Write(blobBytes);
                        break;
                    case DataType.DT_STR:
                    case DataType.DT_WSTR:
                    case DataType.DT_TEXT:
                    case DataType.DT_NTEXT:
                        // Text is re-read through GetString, or from the blob for long text, so all
                        // four string types are encoded the same way. The four-byte prefix counts UTF-8
                        // bytes, not characters: "é" gives a length of 2.
                        var textBlob = val as BlobColumn;
                        var text = textBlob == null ? buffer.GetString(columnIndex) : buffer.GetBlobText(columnIndex);
                        var textBytes = System.Text.Encoding.UTF8.GetBytes(text);
                        m_fileWriter.Write(textBytes.Length);
                        m_fileWriter.Write(textBytes);
                        break;
                    case DataType.DT_DBTIME:
                    case DataType.DT_DBTIME2:
                        // A time value is added to DateTime.MinValue, and ToOADate treats a value
                        // under one day as a time on the OLE Automation base date, so 06:00
                        // becomes 0.25.
                        m_fileWriter.Write(((DateTime.MinValue + (TimeSpan)val)).ToOADate());
                        break;
                }
            }
        }

        private void WriteHeaderXml()
        {
            // UTF8Encoding(false) keeps a byte-order mark out of the file.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            // The XmlWriter writes straight into the file stream. Its default CloseOutput is
            // false, so disposing it flushes the XML but leaves the file open for the records.
            using (XmlWriter w = XmlWriter.Create(m_fileWriter.BaseStream, settings))
            {
                var xmlSerializer = new XmlSerializer(m_qvtable.GetType());
                var ns = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding
                // its xsi and xsd declarations to the root element.
                ns.Add(string.Empty, string.Empty);
                xmlSerializer.Serialize(w, m_qvtable, ns);
            }
        }
    }
}
