/*
 * Acts as an SSIS data flow destination that hands the rows of each incoming pipeline buffer to
 * DataFlowSource readers running on other threads. Readers call RegisterConsumer. ProcessInput
 * waits until the configured number of readers have registered, publishes the locked buffer and
 * sets EventRead. It then blocks until the readers report every row through
 * IncrementProcessedRows. In balanced mode all readers share one row counter, so each row index
 * goes to one reader; in multicast mode each registered source gets its own MulticastData and
 * reads every row.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using WelreRio.SqlServer.SSIS.Patch;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The component keeps its setup in three custom properties, and its layout is fixed to one
    /// input and no outputs by Validate and by the overrides that reject layout edits.
    /// </summary>
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsPipelineComponent(
        ComponentType=ComponentType.DestinationAdapter, 
        LocalizationType = typeof(DataFlowDestination), 
        IconResource = "DataFlowLink.Dest.ico")]
    public class DataFlowDestination : PipelineComponentEx
    {
        /// <summary>
        /// Names of the custom properties, used both when they are created and when they are looked
        /// up.
        /// </summary>
        private static class Consts
        {
            public const string DestinationRef = "DataFlowDestination";
            public const string ConsumersCount = "ConsumersCount";
            public const string InputHandling = "InputHandling";
        }

        [Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.DataFlowLink.DestinationDescription; }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.DataFlowLink.DestinationDisplayName; }
        }

        /// <summary>
        /// Chosen through the InputHandling custom property and read once per run in Initialize.
        /// </summary>
        public enum InputHandling
        {
            BalancedDistribution,           //single-buffer round-robin distribution
            Multicast,                      //single-buffer sent to all consumers
        }

        private ComponentHelper m_Helper;
        /// <summary>
        /// Set when a buffer or the end of the rowset is ready for readers; reset by whichever
        /// reader finishes the last row of a buffer.
        /// </summary>
        private ManualResetEvent m_rsEventRead;
        /// <summary>
        /// Reaches zero once ConsumersCount readers have called RegisterConsumer; ProcessInput
        /// waits on it before touching any buffer.
        /// </summary>
        private CountdownEvent m_rsCountdown;
        /// <summary>
        /// Reset at the start of each ProcessInput call and set when the last row of the current
        /// buffer is processed, which releases ProcessInput.
        /// </summary>
        private ManualResetEvent m_rsEventWriten;
        /// <summary>
        /// Underlying buffer of the current input, kept locked while readers copy rows out of it.
        /// </summary>
        private IDTSBufferR m_refBuffer;

        /// <summary>
        /// Balanced mode only: index of the last row handed out, starting at -1 so that the first
        /// Interlocked.Increment yields row 0.
        /// </summary>
        private int m_iSentRowsCount;
        /// <summary>
        /// Balanced mode only: rows reported done for the current buffer, returned to 0 when it
        /// reaches m_totalBufferRows.
        /// </summary>
        private int m_iProcessedRowsCount;
        private int m_totalBufferRows;

        /// <summary>
        /// Volatile so reader threads see the flag flip without locking; GetData returns false
        /// while it is false.
        /// </summary>
        private volatile bool m_dataAvailable;
        private bool m_EndOfRowSet;
        private bool m_IsBalancedDistribution;

        /// <summary>
        /// Multicast mode only; stays null in balanced mode, so RegisterConsumer only adds to it in
        /// multicast mode.
        /// </summary>
        private ConcurrentBag<DataFlowSource> m_sources;

        public DataFlowDestination()
        {
            m_Helper = new ComponentHelper(this);
            m_rsEventRead = new ManualResetEvent(false);
            m_rsEventWriten = new ManualResetEvent(false);
        }

        public override void Initialize()
        {
            base.Initialize();

            //reset countdown event each time we're initialized
            m_rsCountdown = new CountdownEvent(ConsumersCount);

            //set blocking or shared reader mode
            m_IsBalancedDistribution = InputHandlingP == InputHandling.BalancedDistribution;

            //keep track of multicast data readers
            if (!m_IsBalancedDistribution)
                m_sources = new ConcurrentBag<DataFlowSource>();
            
            // An empty collection means ProvideComponentProperties has not run yet, so there is
            // nothing to set up.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                //set ref for this instance
                m_Helper.GetProperty(Consts.DestinationRef).Value = this;

                //create dynamic properties
                if (m_Helper.GetProperty(Consts.ConsumersCount) == null)
                    ComponentMetaData.CustomPropertyCollection.New(
                        Consts.ConsumersCount,
                        Res.DataFlowLink.ConsumersCount,
                        (int)0,
                        DTSCustomPropertyExpressionType.CPET_NOTIFY,
                        DTSPersistState.PS_DEFAULT);

                // If the property already exists, only its type converter is reattached so the
                // value is read as the InputHandling enum.
                IDTSCustomProperty100 inputHandling = m_Helper.GetProperty(Consts.InputHandling);
                if (inputHandling == null)
                    ComponentMetaData.CustomPropertyCollection.New(
                        Consts.InputHandling,
                        Res.DataFlowLink.InputHandlingDesc,
                        InputHandling.BalancedDistribution,
                        DTSCustomPropertyExpressionType.CPET_NONE,
                        DTSPersistState.PS_DEFAULT).TypeConverter = typeof(InputHandling).AssemblyQualifiedName;
                else
                    inputHandling.TypeConverter = typeof(InputHandling).AssemblyQualifiedName;
            }
            catch (ApplicationException ex)
            {
                bool cancel = false;
                ErrorSupport.FireErrorWithArgs(
                    -1073548540,
                    out cancel,
                    ex.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs once per pipeline buffer and does not return until readers have consumed every row,
        /// so the pipeline thread is held for as long as the readers take.
        /// </summary>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            base.ProcessInput(inputID, buffer);

            //block if there are no source components registered
            if (!m_rsCountdown.Wait(300000))
                throw new Exception(Res.DataFlowLink.ClientsNotRegistered);

            try
            {
                // Must happen before the readers are woken, otherwise a set left over from the
                // previous buffer would let WaitOne below return at once.
                m_rsEventWriten.Reset(); //this is just the opposite state of reader
                if (buffer.EndOfRowset)
                {
                    // The end-of-rowset path sets no row counters and does not wait, since no rows
                    // are handed out.
                    m_EndOfRowSet = true;

                    m_rsEventRead.Set();    //inform metadata readers
                }
                else
                {
                    m_refBuffer = (IDTSBufferR)Utils.GetField(buffer, "m_pBufferM"); //pass original buffer, not the cloned one
                    m_refBuffer.LockData();
                    // Stored with Interlocked so reader threads that read it through
                    // CompareExchange in GetData see the new count.
                    Interlocked.Exchange(ref m_totalBufferRows, (int)m_refBuffer.GetRowCount());

                    // An empty buffer is unlocked and skipped without waking readers, because no
                    // IncrementProcessedRows call would ever come to set m_rsEventWriten.
                    if (m_totalBufferRows == 0)
                    {
                        m_refBuffer.UnlockData();
                        m_refBuffer = null;
                        return;
                    }

                    if (m_IsBalancedDistribution)
                    {
                        // Restarts the shared row index so that the first GetData call on this
                        // buffer gets row 0.
                        Interlocked.Exchange(ref m_iSentRowsCount, -1);

                        //notify metadata readers
                        m_dataAvailable = true;
                    }
                    else
                    {
                        // Counts the sources that still have rows left from this buffer; all of
                        // this buffer's MulticastData objects share it, and the source that brings
                        // it to zero unlocks the buffer.
                        FinishedCounter sharedCounter = new FinishedCounter {Counter = m_sources.Count};
                        foreach (var dataFlowDataSource in m_sources)
                        {
                            // Each source gets its own copy of the buffer state, so every source
                            // walks all rows independently, e.g. 2 sources and 50 rows means 100
                            // GetData hits in total.
                            MulticastData mcd = new MulticastData
                            {
                                RawBuffer = m_refBuffer,
                                BufferSentRowsCount = -1,
                                BufferProcessedRowsCount = 0,
                                BufferRowsCount = m_totalBufferRows,
                            };
                            mcd.BufferValid = true;
                            mcd.SharedCounter = sharedCounter;
                            
                            // Swapped in atomically so a reader thread sees either the old object
                            // or the fully built new one.
                            Interlocked.Exchange(ref dataFlowDataSource.MulticastData, mcd);
                        }
                    }

                    //signal data rows for readers
                    m_rsEventRead.Set();

                    // Wait until all the rows passed were actually copied into destination.
                    m_rsEventWriten.WaitOne();
                }
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                    -1071607559,
                    out cancel,
                    ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(-1071607559);
            }
        }

        /// <summary>
        /// Structural check only: anything other than exactly one input and zero outputs is
        /// reported corrupt, even when the base validation passes.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            m_Helper.VerifyLicensed();
            DTSValidationStatus status = base.Validate();
            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;
            if (ComponentMetaData.InputCollection.Count != 1)
                return DTSValidationStatus.VS_ISCORRUPT;
            if (ComponentMetaData.OutputCollection.Count != 0)
                return DTSValidationStatus.VS_ISCORRUPT;
            return status;
        }

        /// <summary>
        /// Adding an output is always refused with an error and an exception; the overrides below
        /// do the same for other layout edits.
        /// </summary>
        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(
                -1071611889,
                out cancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            bool cancel;
            ErrorSupport.FireError(
                -1071611879,
                out cancel);
            throw new PipelineComponentHResultException(-1071611879);
        }

        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(
                -1071611888,
                out cancel);
            throw new PipelineComponentHResultException(-1071611888);
        }

        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(
                -1071611887,
                out cancel);
            throw new PipelineComponentHResultException(-1071611887);
        }

        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            bool cancel;
            ErrorSupport.FireError(
                -1071611880,
                out cancel);
            throw new PipelineComponentHResultException(-1071611880);
        }


        /// <summary>
        /// Builds the component from scratch: the hidden DestinationRef property, ConsumersCount
        /// defaulting to 0, InputHandling defaulting to BalancedDistribution, and a single input.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            //reset the component
            RemoveAllInputsOutputsAndCustomProperties();

            //description
            m_Helper.SetDescriptionAndContactInfo(Res.DataFlowLink.DestinationDescription);

            //reference for source instance
            ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.DestinationRef, this).Description = Res.DataFlowLink.DestinationDescription;

            //create dynamic properties
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.ConsumersCount,
                Res.DataFlowLink.ConsumersCount,
                (int)0,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT);

            IDTSCustomProperty100 inputHandling = ComponentMetaData.CustomPropertyCollection.New(
                Consts.InputHandling,
                Res.DataFlowLink.InputHandlingDesc,
                InputHandling.BalancedDistribution,
                DTSCustomPropertyExpressionType.CPET_NONE,
                DTSPersistState.PS_DEFAULT);

            inputHandling.TypeConverter = typeof(InputHandling).AssemblyQualifiedName;

            //create a single default input
            ComponentMetaData.InputCollection.New();
            ComponentMetaData.InputCollection[0].Name = Res.DataFlowLink.DestinationInputName;
            //just to make issue in BIDS Helper 'Fix Data Flow Buffer Types' go away
            ComponentMetaData.InputCollection[0].HasSideEffects = true;
        }

        /// <summary>
        /// Number of readers that must register before ProcessInput proceeds; 0 is passed as the
        /// fallback value.
        /// </summary>
        internal int ConsumersCount
        {
            get
            {
                return m_Helper.GetPropertyValue<int>(Consts.ConsumersCount, 0);
            }
        }

        internal InputHandling InputHandlingP
        {
            get
            {
                return m_Helper.GetPropertyValue<InputHandling>(Consts.InputHandling, InputHandling.BalancedDistribution);
            }
        }

        [Browsable(false)]
        public ManualResetEvent EventRead
        {
            get { return m_rsEventRead; }
        }

        /// <summary>
        /// Called by a reader to copy its next row into data and dataBlob, using colsIndex to map
        /// each requested column to its buffer column and blobColumns to choose how to read it. It
        /// returns false when no buffer is available or all rows of the current buffer have been
        /// handed out.
        /// </summary>
        public unsafe bool GetData(DataFlowSource source, DTP_VARIANT[] data, IDTSBLOBObject100[] dataBlob, int[] colsIndex, bool[] blobColumns)
        {
            int totalRows, sendingRowIndex;
            IDTSBufferR currentBuffer;

            if (m_IsBalancedDistribution)
            {
                if (!m_dataAvailable)
                    return false;

                // CompareExchange with equal values is used here only as an atomic read.
                totalRows = Interlocked.CompareExchange(ref m_totalBufferRows, 0, 0);
                // The increment gives each concurrent reader a distinct row index, e.g. with 100
                // rows the indices 0 to 99 are spread among the readers and any further call gets
                // 100 or more.
                sendingRowIndex = Interlocked.Increment(ref m_iSentRowsCount);
                currentBuffer = m_refBuffer;
            }
            else
            {
                MulticastData multicastData = Interlocked.CompareExchange(ref source.MulticastData, null, null);
                if (!multicastData.BufferValid)
                    return false;
                totalRows = multicastData.BufferRowsCount;
                // Per-source counter that starts at -1, so the first call on a buffer reads row 0.
                sendingRowIndex = ++multicastData.BufferSentRowsCount;
                currentBuffer = multicastData.RawBuffer;
            }
            
            // Once all rows are handed out, later calls keep returning false until the next buffer
            // resets the counters.
            if (sendingRowIndex >= totalRows)
                return false;

            //get current row data
            for (int c = 0; c < colsIndex.Length; c++)
            {
                if (blobColumns[c])
                    dataBlob[c] = currentBuffer.GetBLOBObject(sendingRowIndex, colsIndex[c]);
                else
                    fixed (void* pvolatileData = &data[c])
                    {
                        currentBuffer.GetData(sendingRowIndex, colsIndex[c], pvolatileData);
                    }
            }

            return true;
        }

        /// <summary>
        /// Must be called once for each row a reader finished with. Completing the last row of a
        /// buffer unlocks it and sets m_rsEventWriten, which lets ProcessInput return.
        /// </summary>
        public void IncrementProcessedRows(DataFlowSource source)
        {
            IncrementRowsWritten(1);

            if (m_IsBalancedDistribution)
            {
                Interlocked.Increment(ref m_iProcessedRowsCount);

                //last row is being processed
                if (Interlocked.CompareExchange(ref m_iProcessedRowsCount, 0, m_totalBufferRows) == m_totalBufferRows)
                {
                    //signal to all readers they are done
                    m_dataAvailable = false;

                    //remove ref to buffer
                    m_refBuffer.UnlockData();
                    m_refBuffer = null;

                    //reset signals
                    m_rsEventRead.Reset();
                    m_rsEventWriten.Set();
                }
            }
            else
            {
                MulticastData multicastData = Interlocked.CompareExchange(ref source.MulticastData, null, null);
                multicastData.BufferProcessedRowsCount++;
                //last row is being processed
                if (multicastData.BufferProcessedRowsCount == multicastData.BufferRowsCount)
                {
                    //signal to all readers they are done
                    multicastData.BufferValid = false;

                    // Each source that finishes decrements the shared counter, e.g. 2 sources go 2
                    // to 1 to 0, and only the last one unlocks the buffer and releases
                    // ProcessInput.
                    if (Interlocked.Decrement(ref multicastData.SharedCounter.Counter) == 0)
                    {
                        //remove ref to buffer
                        multicastData.RawBuffer.UnlockData();

                        //reset signals
                        m_rsEventRead.Reset();
                        m_rsEventWriten.Set();
                    }
                }
            }
        }

        [Browsable(false)]
        public bool EndOfRowset
        {
            get { return m_EndOfRowSet; }
        }

        /// <summary>
        /// Each call signals the countdown once; calls after it reaches zero are ignored rather
        /// than throwing.
        /// </summary>
        public void RegisterConsumer(DataFlowSource source)
        {
            //keep track of data readers
            if (!m_IsBalancedDistribution)
                m_sources.Add(source);

            //flag that we have readers
            if (m_rsCountdown.CurrentCount > 0)
                m_rsCountdown.Signal();
        }

        /// <summary>
        /// Returns one row per input column in the column layout of a data reader schema table,
        /// with ColumnOrdinal numbered from 1.
        /// </summary>
        public DataTable GetSchemaTable()
        {
            //create table schema
            DataTable schemaTable = new DataTable("ColumnsSchema");
            schemaTable.Columns.Add("ColumnName", typeof(System.String));
            schemaTable.Columns.Add("ColumnOrdinal", typeof(System.Int32));
            schemaTable.Columns.Add("ColumnSize", typeof(System.Int32));
            schemaTable.Columns.Add("NumericPrecision", typeof(System.Int16));
            schemaTable.Columns.Add("NumericScale", typeof(System.Int16));
            schemaTable.Columns.Add("ProviderType", typeof(Type));
            schemaTable.Columns.Add("DataType", typeof(System.Int32));
            schemaTable.Columns.Add("IsUnique", typeof(System.Boolean));
            schemaTable.Columns.Add("IsKey", typeof(System.Boolean));
            schemaTable.Columns.Add("IsRowVersion", typeof(System.Boolean));
            schemaTable.Columns.Add("IsHidden", typeof(System.Boolean));
            schemaTable.Columns.Add("IsReadOnly", typeof(System.Boolean));
            schemaTable.Columns.Add("IsLong", typeof(System.Boolean));
            schemaTable.Columns.Add("AllowDBNull", typeof(System.Boolean));
            schemaTable.Columns.Add("BaseSchemaName", typeof(System.String));
            schemaTable.Columns.Add("BaseCatalogName", typeof(System.String));
            schemaTable.Columns.Add("BaseTableName", typeof(System.String));
            schemaTable.Columns.Add("BaseColumnName", typeof(System.String));
            schemaTable.Columns.Add("CodePage", typeof(System.Int32));

            //add columns
            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            for (int i = 0, cnt = input.InputColumnCollection.Count; i < cnt; i++)
            {
                IDTSInputColumn100 ic = input.InputColumnCollection[i];
                DataRow schemaRow = schemaTable.NewRow();
                schemaRow["ColumnName"] = ic.Name;
                schemaRow["ColumnOrdinal"] = i + 1;
                schemaRow["ColumnSize"] = ic.Length;
                schemaRow["NumericPrecision"] = ic.Precision;
                schemaRow["NumericScale"] = ic.Scale;
                schemaRow["DataType"] = ic.DataType;
                // IsKey, AllowDBNull and the other flags are fixed values, not read from the
                // column metadata.
                schemaRow["IsKey"] = true;
                schemaRow["IsRowVersion"] = false;
                schemaRow["IsHidden"] = false;
                schemaRow["IsReadOnly"] = false;
                schemaRow["IsLong"] = false;
                schemaRow["AllowDBNull"] = false;
                schemaRow["BaseSchemaName"] = null;
                schemaRow["BaseCatalogName"] = null;
                schemaRow["BaseTableName"] = null;
                schemaRow["BaseColumnName"] = null;
                schemaRow["CodePage"] = ic.CodePage;
                bool valueConversion = false;
                // The converted buffer type chooses ProviderType, and the conversion flag returned
                // alongside it is stored in IsUnique.
                DataType bufferDataType = ConvertBufferDataTypeToFitManaged(ic.DataType, ref valueConversion);
                schemaRow["IsUnique"] = valueConversion;
                schemaRow["ProviderType"] = BufferTypeToDataRecordType(bufferDataType);
                schemaTable.Rows.Add(schemaRow);
            }

            return schemaTable;
        }
    }

    /// <summary>
    /// Redirects AppendChild to the existing first child, so appended nodes go under the root
    /// element; the document must already have a first child.
    /// </summary>
    internal sealed class DataFlowScriptDocument : System.Xml.XmlDocument
    {
        public override System.Xml.XmlNode AppendChild(System.Xml.XmlNode node)
        {
            return ((System.Xml.XmlNode)this.FirstChild).AppendChild(node);
        }
    }
}
