/*
 * Writes the rows of a data flow into a binary file at the path given by the "FILE" connection
 * manager: an XML header first, then one record per row. PreExecute builds a QvxTableHeader with
 * one field per input column and maps each column to its buffer index. The first row that
 * ProcessInput passes to _WriteRecord creates the file and serializes that header, and each row is
 * then appended as a record; PostExecute writes a closing byte and closes the file. The field
 * layout chosen in _GetQvxField and the bytes written in _WriteRecord must stay in step for each
 * data type. The shape is fixed at one input and no outputs: Validate enforces it and every insert
 * or delete override refuses.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Text;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using Microsoft.SqlServer.Dts.Pipeline;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using Microsoft.SqlServer.Dts.Runtime.Wrapper;

    /// <summary>
    /// SSIS destination adapter with one input, no outputs and one file connection; the fields
    /// below carry the per-run state from PreExecute to PostExecute.
    /// </summary>
    [DtsPipelineComponent(
        ComponentType = ComponentType.DestinationAdapter,
        IconResource = "QlikView.Destination.Icon.ico",
        LocalizationType = typeof(QlikViewDestination))]
    [WelreRio.SqlServer.SSIS.Attributes.DataFlowDynamic]
    [System.Runtime.InteropServices.ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class QlikViewDestination : PipelineComponent
    {
        #region Fields

        /// <summary>
        /// Bound to this instance; used here to look up custom properties by name and for
        /// CheckLicense.
        /// </summary>
        private ComponentHelper m_helper;
        /// <summary>
        /// Target file path, set by AcquireConnections and reset to empty by ReleaseConnections;
        /// _WriteRecord creates the file at this path on the first row.
        /// </summary>
        private string m_inputFile = string.Empty;
        /// <summary>
        /// Built by PreExecute, serialized once as the file's XML prefix, and cleared in
        /// PostExecute.
        /// </summary>
        private WelreRio.QlikView.QvxTableHeader m_header;
        /// <summary>
        /// For input column position j, the buffer column index found by lineage ID in PreExecute;
        /// _WriteRecord reads the buffer through it in the same column order.
        /// </summary>
        private int[] m_idxInput;
        /// <summary>
        /// Null until the first row arrives, so a run with no rows never creates the file;
        /// PostExecute closes it and sets it back to null.
        /// </summary>
        private System.IO.BinaryWriter m_writer;

        #endregion

        #region QlikViewDestination

        public QlikViewDestination()
        {
            // Created in the constructor so it exists before Initialize or
            // ProvideComponentProperties use it.
            m_helper = new ComponentHelper(this);
        }

        #endregion

        #region Overrides

        #region Initialize

        public override void Initialize()
        {
            base.Initialize();

            try
            {
                // An ApplicationException from this check or from the property lookup below is
                // reported and rethrown as a pipeline HRESULT exception; any other exception is
                // caught and ignored, so Initialize still returns.
                m_helper.CheckLicense();

                // Save component object so we can access it later
                IDTSCustomProperty90 pComponentObject = null;
                // Relies on the ComponentObject property added by ProvideComponentProperties;
                // setting it here makes it point at the current instance.
                pComponentObject = m_helper.GetProperty(Consts.ComponentObject);
                pComponentObject.Value = this;
            }
            catch (ApplicationException ax)
            {
                // Handle exception
                bool fCancel = false;
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC002F304), out fCancel, new object[] { ax.Message });
                throw new PipelineComponentHResultException(unchecked((int)0xC0000032));
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region ProcessInput

        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            try
            {
                // Counts the rows of this buffer only; after the loop that count is added to
                // pipeline performance counter 103.
                uint rowsRead = 0;

                while (buffer.NextRow())
                {
                    // One record per row; the first call of the run also creates the file and
                    // writes the header.
                    _WriteRecord(buffer);
                    rowsRead++;
                }

                ComponentMetaData.IncrementPipelinePerfCounter(103u, rowsRead);
            }
            catch (Exception ex)
            {
                bool cancel = false;

                // Any failure, including a bad cast inside _WriteRecord, is reported twice, first
                // with the exception message and then with the component's identification string,
                // before the HRESULT exception is thrown to the engine.
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC002F304), out cancel,
                    new object[] { ex.Message });
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC02090F9), out cancel,
                    new object[] { ComponentMetaData.IdentificationString });
                throw new PipelineComponentHResultException(unchecked((int)0xC02090F9));
            }
        }

        #endregion

        #region PreExecute

        public override void PreExecute()
        {
            base.PreExecute();

            // Validate allows exactly one input, so index 0 is that input.
            IDTSInput90 i = ComponentMetaData.InputCollection[0];

            // Create header
            m_header = new WelreRio.QlikView.QvxTableHeader();
            // Per-run header values: version 1.0, the creation time in UTC as "yyyy-MM-dd
            // HH:mm:ss" on a 24-hour clock, and the Source custom property as the table name.
            m_header.MajorVersion = "1";
            m_header.MinorVersion = "0";
            m_header.CreateUtcTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
            m_header.TableName = Source;
            // Both the flag and its Specified companion are set, because XmlSerializer omits an
            // optional value whose Specified property is false.
            m_header.UsesSeparatorByteSpecified = true;
            m_header.UsesSeparatorByte = true;

            // Map fields
            int len = i.InputColumnCollection.Count;
            // Both arrays get one slot per input column, so header field j and buffer index j
            // describe the same column.
            m_idxInput = new int[len];
            m_header.Fields = new WelreRio.QlikView.QvxTableHeaderQvxFieldHeader[len];

            for (int j = 0; j < len; j++)
            {
                IDTSInputColumn90 c = i.InputColumnCollection[j];

                // Buffer column order is not input column order, so the lineage ID is resolved to
                // a buffer index once here rather than on every row.
                m_idxInput[j] = BufferManager.FindColumnByLineageID(i.Buffer, c.LineageID);
                // _GetQvxField throws for an unsupported data type, so such a column fails the run
                // here, before any file exists.
                m_header.Fields[j] = _GetQvxField(c);
            }
        }

        #endregion

        #region PostExecute

        public override void PostExecute()
        {
            // When no row was written the file was never created, so nothing is written or closed.
            if (m_writer != null)
            {
                // Byte 28 follows the last record; Close also closes the underlying FileStream.
                m_writer.Write((byte)28);
                m_writer.Close();
                m_writer = null;
            }

            // Clearing the per-run state lets the next PreExecute start fresh.
            m_idxInput = null;
            m_header = null;

            base.PostExecute();
        }

        #endregion

        #region Validate

        public override DTSValidationStatus Validate()
        {
            // A corrupt result from the base check is returned at once; the checks below then run
            // in order, and the first failure decides the result.
            DTSValidationStatus status = base.Validate();
            if (status == DTSValidationStatus.VS_ISCORRUPT)
            {
                return status;
            }

            bool cancel;

            // The argument sent with each of these errors is the expected count: one input, zero
            // outputs.
            if (1 != ComponentMetaData.InputCollection.Count)
            {
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC020201A), out cancel, 
                    new object[] { 1 });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (0 != ComponentMetaData.OutputCollection.Count)
            {
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC0202018), out cancel, 
                    new object[] { 0 });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            IDTSInput90 i = ComponentMetaData.InputCollection[0];

            // check configuration
            if (DTSRowDisposition.RD_NotUsed != i.ErrorRowDisposition)
            {
                // With no error output, the input may not ask for rows to be redirected, so any
                // disposition other than RD_NotUsed is rejected.
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC020901F), out cancel, 
                    new object[] { i.IdentificationString });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // VS_NEEDSNEWMETADATA makes the designer call ReinitializeMetaData, which selects
            // every upstream column.
            if (0 == i.InputColumnCollection.Count)
            {
                // no input columns, so request new metadata as it might be correct by now
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            // Passes on the base result unchanged when all the checks above hold.
            return status;
        }

        #endregion

        #region AcquireConnections

        public override void AcquireConnections(Object transaction)
        {
            // Resolves the file path once per run, before PreExecute and ProcessInput;
            // _WriteRecord creates the file at that path.
            IDTSRuntimeConnection90 rfile;
            bool cancel;

            try {
                // Looking up a runtime connection named "FILE" that does not exist throws, and
                // that is turned into an error event and an HRESULT exception.
                rfile = ComponentMetaData.RuntimeConnectionCollection[Consts.FileConnection];
            }
            catch (Exception) {
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC020801A), out cancel,
                    new object[] { Consts.FileConnection });
                throw new PipelineComponentHResultException(unchecked((int)0xC020801A));
            }

            IDTSConnectionManager90 cmfile = rfile.ConnectionManager;

            // A runtime connection with no connection manager assigned cannot supply a path.
            if (cmfile == null)
            {
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC020801B), out cancel,
                    new object[] { rfile.ConnectionManagerID });
                throw new PipelineComponentHResultException(unchecked((int)0xC020801B));
            }

            try {
                // The connection manager must return the path as a string; a failed acquire or a
                // failed cast is reported with its message.
                m_inputFile = (string)cmfile.AcquireConnection(null);
            }
            catch (Exception ex) {
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC002F304), out cancel,
                    new object[] { ex.Message });
                throw new PipelineComponentHResultException(unchecked((int)0xC020801C));
            }
        }

        #endregion

        #region ReleaseConnections

        /// <summary>
        /// Runs after PostExecute has closed the writer, so only the path is left to clear.
        /// </summary>
        public override void ReleaseConnections()
        {
            // release data processing file
            m_inputFile = string.Empty;
        }

        #endregion

        #region ProvideComponentProperties

        /// <summary>
        /// Called when the component is added at design time; it creates the input, connection and
        /// custom properties that Validate, AcquireConnections and Initialize later look up.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            // Existing inputs, outputs and custom properties are removed first, so the additions
            // below start from empty input and property lists.
            base.ProvideComponentProperties();

            // reset component
            base.RemoveAllInputsOutputsAndCustomProperties();
            ComponentMetaData.ValidateExternalMetadata = true;
            ComponentMetaData.UsesDispositions = true;

            // set information
            ComponentMetaData.Description = Res.QvDestination.Description;
            ComponentMetaData.ContactInfo = 
                ComponentMetaData.Description +
                "; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;" +
                0.ToString();

            // add runtime connection (input file)
            IDTSRuntimeConnection90 rfile = ComponentMetaData.RuntimeConnectionCollection.New();

            // This name must equal Consts.FileConnection, which AcquireConnections uses to find
            // the connection.
            rfile.Name = Consts.FileConnection;
            rfile.Description = Res.Connections.FileConnectionDescription;

            // add and configure custom properties
            IDTSCustomProperty90 component = null;

            component = ComponentMetaData.CustomPropertyCollection.New();
            // Holds this instance; the "NOTBROWSABLE" converter keeps it out of the property grid,
            // and Initialize sets it again when the component loads.
            component.Name = Consts.ComponentObject;
            component.Value = this;
            component.TypeConverter = "NOTBROWSABLE";
            component.Description = Res.QvDestination.Description;

            component = ComponentMetaData.CustomPropertyCollection.New();
            // Stored under the name "SourceDescription"; through the Source property its string
            // becomes the table name in the file header, and the empty default gives an empty
            // table name.
            component.Name = Consts.Source;
            component.Value = string.Empty;
            component.Description = Res.QvDestination.SourceDescription;

            // add input
            IDTSInput90 i = ComponentMetaData.InputCollection.New();
            i.Name = Res.QvDestination.InputName;
            // With no outputs, the input is marked as having side effects so the data flow
            // engine's optimized mode does not drop the component as unused.
            i.HasSideEffects = true;
        }

        #endregion

        #region ReinitializeMetaData

        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            // ProvideComponentProperties creates the single input read here.
            IDTSInput90 input = ComponentMetaData.InputCollection[0];
            bool cancel;

            // Without an upstream path there is no virtual input to take columns from.
            if (!input.IsAttached)
            {
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC02090C5), out cancel,
                    new object[] { input.IdentificationString });

                // making sure that error handler did not returned so execution in this case cannot continue
                throw new PipelineComponentHResultException(unchecked((int)0xC02090C5));
            }

            // Ready to update columns on input
            input.InputColumnCollection.RemoveAll();

            // Get virtual input - we neeed for lineage
            IDTSVirtualInput90 vInput = input.GetVirtualInput();

            // Every upstream column is selected read-only, so the file gets one field per upstream
            // column; the selection removed above is not kept.
            foreach (IDTSVirtualInputColumn90 col in vInput.VirtualInputColumnCollection)
            {
                SetUsageType(input.ID, vInput, col.LineageID, DTSUsageType.UT_READONLY);
            }
        }

        #endregion

        #region InsertInput

        public override IDTSInput90 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            // Each insert or delete override below fires an error and throws, which keeps the
            // one-input, no-output shape that Validate checks.
            ErrorSupport.FireError(unchecked((int)0xC020800E), out cancel);
            throw new PipelineComponentHResultException(unchecked((int)0xC020800E));
        }

        #endregion

        #region DeleteInput

        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(unchecked((int)0xC0208010), out cancel);
            throw new PipelineComponentHResultException(unchecked((int)0xC0208010));
        }

        #endregion

        #region InsertOutput

        public override IDTSOutput90 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(unchecked((int)0xC020800F), out cancel);
            throw new PipelineComponentHResultException(unchecked((int)0xC020800F));
        }

        #endregion

        #region DeleteOutput

        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(unchecked((int)0xC0208011), out cancel);
            throw new PipelineComponentHResultException(unchecked((int)0xC0208011));
        }

        #endregion

        #region InsertOutputColumnAt

        /// <summary>
        /// No outputs exist, so output column changes are refused, each with its own HRESULT.
        /// </summary>
        public override IDTSOutputColumn90 InsertOutputColumnAt(
            int outputID,
            int outputColumnIndex,
            string name,
            string description)
        {
            bool cancel;
            ErrorSupport.FireError(unchecked((int)0xC0208019), out cancel);
            throw new PipelineComponentHResultException(unchecked((int)0xC0208019));
        }

        #endregion

        #region DeleteOutputColumn

        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            bool cancel;
            ErrorSupport.FireError(unchecked((int)0xC0208018), out cancel);
            throw new PipelineComponentHResultException(unchecked((int)0xC0208018));
        }

        #endregion

        #region SetOutputColumnDataTypeProperties

        public override void SetOutputColumnDataTypeProperties(
            int iOutputID,
            int iOutputColumnID,
            DataType eDataType,
            int iLength,
            int iPrecision,
            int iScale,
            int iCodePage)
        {
            bool cancel;
            ErrorSupport.FireErrorWithArgs(unchecked((int)0xC020837D), out cancel,
                new object[] { ComponentMetaData.IdentificationString });
            // Unlike the other refusals, this one throws a COMException that carries the HRESULT
            // directly, with an empty message.
            COMException ex = new COMException("", unchecked((int)0xC020837D));
            throw ex;
        }

        #endregion

        #endregion

        #region ComponentDescription

        /// <summary>
        /// Static, so it can be read without an instance; Browsable(false) hides it from the
        /// property grid, as with ComponentDisplayName below.
        /// </summary>
        [Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.QvDestination.Description; }
        }

        #endregion

        #region ComponentDisplayName

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.QvDestination.DisplayName; }
        }

        #endregion

        #region Internal properties

        #region Source

        internal string Source
        {
            // Read from the "SourceDescription" custom property on each access; PreExecute reads
            // it once to name the table.
            get { return m_helper.GetPropertyAsString(Consts.Source); }
        }

        #endregion

        #endregion

        #region Private methods

        #region _GetQvxField

        private WelreRio.QlikView.QvxTableHeaderQvxFieldHeader _GetQvxField(IDTSInputColumn90 column)
        {
            WelreRio.QlikView.QvxTableHeaderQvxFieldHeader header = new WelreRio.QlikView.QvxTableHeaderQvxFieldHeader();

            header.FieldName = column.Name;
            // Every field suppresses data for nulls; _WriteRecord matches this by writing flag
            // byte 1 and no value for a null, or 0 followed by the value.
            header.NullRepresentation = WelreRio.QlikView.QvxNullRepresentation.QVX_NULL_FLAG_SUPPRESS_DATA;

            // Type, extent and byte width here must match what _WriteRecord writes for the same
            // data type; for example DT_I4 is a fixed 4-byte signed integer, and the writer emits
            // a 4-byte int.
            switch (column.DataType)
            {
                case DataType.DT_I2:
                    header.Type = WelreRio.QlikView.QvxFieldType.QVX_SIGNED_INTEGER;
                    header.Extent = WelreRio.QlikView.QvxFieldExtent.QVX_FIX;
                    header.ByteWidth = "2";
                    header.FixPointDecimals = "0";
                    break;

                case DataType.DT_I4:
                    header.Type = WelreRio.QlikView.QvxFieldType.QVX_SIGNED_INTEGER;
                    header.Extent = WelreRio.QlikView.QvxFieldExtent.QVX_FIX;
                    header.ByteWidth = "4";
                    header.FixPointDecimals = "0";
                    break;

                case DataType.DT_R4:
                    header.Type = WelreRio.QlikView.QvxFieldType.QVX_IEEE_REAL;
                    header.Extent = WelreRio.QlikView.QvxFieldExtent.QVX_FIX;
                    header.ByteWidth = "4";
                    break;

                case DataType.DT_R8:
                case DataType.DT_CY:
                case DataType.DT_DECIMAL:
                case DataType.DT_NUMERIC:
                    header.Type = WelreRio.QlikView.QvxFieldType.QVX_IEEE_REAL;
                    header.Extent = WelreRio.QlikView.QvxFieldExtent.QVX_FIX;
                    header.ByteWidth = "8";
                    break;

                // Date and time types are 8-byte reals holding OLE Automation dates, and
                // FieldFormat marks them as DATE, TIMESTAMP or TIME.
                case DataType.DT_DATE:
                case DataType.DT_DBDATE:
                    header.Type = WelreRio.QlikView.QvxFieldType.QVX_IEEE_REAL;
                    header.Extent = WelreRio.QlikView.QvxFieldExtent.QVX_FIX;
                    header.ByteWidth = "8";
                    header.FieldFormat = new WelreRio.QlikView.FieldAttributes() { Type = WelreRio.QlikView.FieldAttrType.DATE };
                    break;

                case DataType.DT_BOOL:
                    header.Type = WelreRio.QlikView.QvxFieldType.QVX_UNSIGNED_INTEGER;
                    header.Extent = WelreRio.QlikView.QvxFieldExtent.QVX_FIX;
                    header.ByteWidth = "1";
                    break;

                case DataType.DT_I1:
                    header.Type = WelreRio.QlikView.QvxFieldType.QVX_SIGNED_INTEGER;
                    header.Extent = WelreRio.QlikView.QvxFieldExtent.QVX_FIX;
                    header.ByteWidth = "1";
                    header.FixPointDecimals = "0";
                    break;

                case DataType.DT_UI1:
                    header.Type = WelreRio.QlikView.QvxFieldType.QVX_UNSIGNED_INTEGER;
                    header.Extent = WelreRio.QlikView.QvxFieldExtent.QVX_FIX;
                    header.ByteWidth = "1";
                    header.FixPointDecimals = "0";
                    break;

                case DataType.DT_UI2:
                    header.Type = WelreRio.QlikView.QvxFieldType.QVX_UNSIGNED_INTEGER;
                    header.Extent = WelreRio.QlikView.QvxFieldExtent.QVX_FIX;
                    header.ByteWidth = "2";
                    header.FixPointDecimals = "0";
                    break;

                case DataType.DT_UI4:
                    header.Type = WelreRio.QlikView.QvxFieldType.QVX_UNSIGNED_INTEGER;
                    header.Extent = WelreRio.QlikView.QvxFieldExtent.QVX_FIX;
                    header.ByteWidth = "4";
                    header.FixPointDecimals = "0";
                    break;

                case DataType.DT_I8:
                    header.Type = WelreRio.QlikView.QvxFieldType.QVX_SIGNED_INTEGER;
                    header.Extent = WelreRio.QlikView.QvxFieldExtent.QVX_FIX;
                    header.ByteWidth = "8";
                    header.FixPointDecimals = "0";
                    break;

                case DataType.DT_UI8:
                    header.Type = WelreRio.QlikView.QvxFieldType.QVX_UNSIGNED_INTEGER;
                    header.Extent = WelreRio.QlikView.QvxFieldExtent.QVX_FIX;
                    header.ByteWidth = "8";
                    header.FixPointDecimals = "0";
                    break;

                case DataType.DT_FILETIME:
                case DataType.DT_DBTIMESTAMP:
                    header.Type = WelreRio.QlikView.QvxFieldType.QVX_IEEE_REAL;
                    header.Extent = WelreRio.QlikView.QvxFieldExtent.QVX_FIX;
                    header.ByteWidth = "8";
                    header.FieldFormat = new WelreRio.QlikView.FieldAttributes() { Type = WelreRio.QlikView.FieldAttrType.TIMESTAMP };
                    break;

                case DataType.DT_DBTIME:
                    header.Type = WelreRio.QlikView.QvxFieldType.QVX_IEEE_REAL;
                    header.Extent = WelreRio.QlikView.QvxFieldExtent.QVX_FIX;
                    header.ByteWidth = "8";
                    header.FieldFormat = new WelreRio.QlikView.FieldAttributes() { Type = WelreRio.QlikView.FieldAttrType.TIME };
                    break;

                // Guid.ToString() in its default format gives 36 characters, so the writer emits
                // exactly 36 UTF-8 bytes with no length prefix, matching this fixed width.
                case DataType.DT_GUID:
                    header.Type = WelreRio.QlikView.QvxFieldType.QVX_TEXT;
                    header.Extent = WelreRio.QlikView.QvxFieldExtent.QVX_FIX;
                    header.ByteWidth = "36";
                    break;

                // Counted fields carry a length prefix of ByteWidth bytes: 2 for DT_BYTES, written
                // as a ushort, and 4 for DT_IMAGE and the text types, written as an int.
                case DataType.DT_BYTES:
                    header.Type = WelreRio.QlikView.QvxFieldType.QVX_BLOB;
                    header.Extent = WelreRio.QlikView.QvxFieldExtent.QVX_COUNTED;
                    header.ByteWidth = "2"; // ushort
                    break;

                case DataType.DT_IMAGE:
                    header.Type = WelreRio.QlikView.QvxFieldType.QVX_BLOB;
                    header.Extent = WelreRio.QlikView.QvxFieldExtent.QVX_COUNTED;
                    header.ByteWidth = "4"; // uint
                    break;

                case DataType.DT_STR:
                case DataType.DT_WSTR:
                case DataType.DT_NTEXT:
                case DataType.DT_TEXT:
                    header.Type = WelreRio.QlikView.QvxFieldType.QVX_TEXT;
                    header.Extent = WelreRio.QlikView.QvxFieldExtent.QVX_COUNTED;
                    header.ByteWidth = "4"; // uint
                    break;

                default:
                    // A data type not listed above stops PreExecute with this formatted message.
                    throw new Exception(String.Format(Res.Common.UnhandledType_1P, column.DataType));
            }

            return header;
        }

        #endregion

        #region _WriteRecord

        private void _WriteRecord(PipelineBuffer buffer)
        {
            if (m_writer == null)
            {
                // File.Create replaces any existing file at the path; the XML header and then a
                // single 0 byte precede the first record.
                m_writer = new System.IO.BinaryWriter(System.IO.File.Create(m_inputFile));
                _WriteHeader();
                m_writer.Write((byte)0);
            }

            // Each record starts with byte 30, followed by its fields in input column order.
            m_writer.Write((byte)30);

            // Data types come from the column metadata on each row, while the buffer position
            // comes from m_idxInput built in PreExecute.
            IDTSInput90 input = ComponentMetaData.InputCollection[0];

            int count = input.InputColumnCollection.Count;

            for (int i = 0; i < count; i++)
            {
                IDTSInputColumn90 icol = input.InputColumnCollection[i];

                int idx = m_idxInput[i];

                object value = buffer[idx];

                // DBNull from the buffer is treated the same as null.
                if(value != null && value.Equals(DBNull.Value))
                    value = null;

                if(value == null)
                {
                    // Null field: flag byte 1 and nothing else, matching the suppress-data null
                    // setting in the header.
                    m_writer.Write((byte)1);
                    continue;
                }

                // Non-null field: flag byte 0, then the value in the layout declared by
                // _GetQvxField; BinaryWriter writes numbers little-endian.
                m_writer.Write((byte)0);

                switch (icol.DataType)
                {
                    case DataType.DT_I2:
                        // These unboxing casts need the boxed value to have exactly that CLR type;
                        // a mismatch throws InvalidCastException, which ProcessInput reports.
                        m_writer.Write((short)value);
                        break;

                    case DataType.DT_I4:
                        m_writer.Write((int)value);
                        break;

                    case DataType.DT_R4:
                        m_writer.Write((float)value);
                        break;

                    case DataType.DT_R8:
                    case DataType.DT_CY:
                    case DataType.DT_DECIMAL:
                    case DataType.DT_NUMERIC:
                        m_writer.Write(Convert.ToDouble(value));
                        break;

                    case DataType.DT_I1:
                        m_writer.Write((sbyte)value);
                        break;

                    case DataType.DT_UI1:
                        m_writer.Write((byte)value);
                        break;

                    case DataType.DT_UI2:
                        m_writer.Write((ushort)value);
                        break;

                    case DataType.DT_UI4:
                        m_writer.Write((uint)value);
                        break;

                    case DataType.DT_I8:
                        m_writer.Write((long)value);
                        break;

                    case DataType.DT_UI8:
                        m_writer.Write((ulong)value);
                        break;

                    case DataType.DT_BOOL:
                        // A boolean becomes one unsigned byte, 1 for true and 0 for false.
                        int b = (bool)value ? 1 : 0;
                        m_writer.Write((byte)b);
                        break;

                    case DataType.DT_GUID:
                        m_writer.Write(Encoding.UTF8.GetBytes(value.ToString()));
                        break;

                    case DataType.DT_STR:
                    case DataType.DT_WSTR:
                    case DataType.DT_NTEXT:
                    case DataType.DT_TEXT:
                        string text;
                        // Blob text types are read whole from the BlobColumn and decoded, DT_NTEXT
                        // as UTF-16 and DT_TEXT by the column's code page; DT_STR and DT_WSTR come
                        // from GetString.
                        if (icol.DataType == DataType.DT_NTEXT || icol.DataType == DataType.DT_TEXT)
                        {
                            Microsoft.SqlServer.Dts.Pipeline.BlobColumn bt = (Microsoft.SqlServer.Dts.Pipeline.BlobColumn)value;
                            byte[] raw = bt.GetBlobData(0, (int)bt.Length);
                            text = icol.DataType == DataType.DT_NTEXT
                                ? Encoding.Unicode.GetString(raw)
                                : Encoding.GetEncoding(icol.CodePage).GetString(raw);
                        }
                        else
                        {
                            text = buffer.GetString(idx);
                        }
                        // Every text is re-encoded as UTF-8 with a 4-byte int length prefix; "é",
                        // for example, is written as 02 00 00 00 followed by its two UTF-8 bytes
                        // C3 A9.
                        byte[] bytes = Encoding.UTF8.GetBytes(text);
                        m_writer.Write(bytes.Length);
                        m_writer.Write(bytes);
                        break;

                    case DataType.DT_FILETIME:
                    case DataType.DT_DATE:
                    case DataType.DT_DBDATE:
                    case DataType.DT_DBTIMESTAMP:
                        // ToOADate counts days from the OLE Automation epoch and adds the time of
                        // day as the fraction, so noon two days after the epoch becomes 2.5.
                        m_writer.Write(((DateTime)value).ToOADate());
                        break;

                    case DataType.DT_DBTIME:
                        // The time span is added to DateTime.MinValue so it can go through
                        // ToOADate; the result holds that date's day part with the time as a
                        // fraction.
                        m_writer.Write((DateTime.MinValue + (TimeSpan)value).ToOADate());
                        break;

                    case DataType.DT_BYTES:
                        // A ushort length prefix, matching ByteWidth 2 in the header.
                        byte[] b0 = (byte[])value;
                        m_writer.Write((ushort)b0.Length);
                        m_writer.Write(b0);
                        break;

                    case DataType.DT_IMAGE:
                        // Image data is read in full from the BlobColumn and written after a
                        // 4-byte int length prefix, matching ByteWidth 4.
                        Microsoft.SqlServer.Dts.Pipeline.BlobColumn bc = (Microsoft.SqlServer.Dts.Pipeline.BlobColumn)value;
                        byte[] b1 = bc.GetBlobData(0, (int)bc.Length);
                        m_writer.Write(b1.Length);
                        m_writer.Write(b1);
                        break;

                    default:
                        // Both switches list the same data types and _GetQvxField throws for any
                        // other, so columns mapped in PreExecute do not reach this branch.
                        break;
                }

            }
        }

        #endregion

        #region _WriteHeader

        void _WriteHeader()
        {
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
            // UTF-8 without a byte order mark, so the file begins directly with the XML.
            settings.Encoding = new System.Text.UTF8Encoding(false);

            // The XmlWriter writes straight into the file stream beneath the BinaryWriter;
            // disposing it flushes the header but leaves the stream open, because CloseOutput
            // defaults to false, so _WriteRecord can keep writing.
            using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(m_writer.BaseStream, settings))
            {
                System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(m_header.GetType());

                System.Xml.Serialization.XmlSerializerNamespaces ns = new System.Xml.Serialization.XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding
                // its default xsi and xsd namespace declarations to the root element.
                ns.Add("", "");

                ser.Serialize(writer, m_header, ns);
            }
        }

        #endregion

        #endregion

        #region Consts

        /// <summary>
        /// Names shared by ProvideComponentProperties, which creates these items, and by the code
        /// that later looks them up.
        /// </summary>
        internal static class Consts
        {
            public const string ComponentObject = "ComponentObject";

            // runtime connection
            public const string FileConnection = "FILE";

            // custom properties
            public const string Source = "SourceDescription";
        }

        #endregion
    }
}
