/*
 * Hands each incoming pipeline buffer to DataFlowSource consumers, which pull rows through GetData
 * and report each written row through IncrementProcessedRows. ProcessInput waits until
 * ConsumersCount consumers have registered, locks the native buffer, publishes it, sets EventRead
 * and blocks on eventWait. The IncrementProcessedRows call that finishes the last row unlocks the
 * buffer and sets eventWait, so the engine thread moves on only once the buffer is drained.
 * BalancedDistribution shares one row cursor, so each row goes to one consumer; Multicast gives
 * each consumer its own MulticastData cursor, so every consumer receives every row.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Data;
using System.Threading;
using WelreRio.SqlServer.SSIS.Patch;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    [DtsPipelineComponent(
        ComponentType = ComponentType.DestinationAdapter,
        LocalizationType = typeof(DataFlowDestination),
        IconResource = "DataFlowLink.Dest.ico")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DataFlowDestination : PipelineComponentEx
    {
        private static class Consts
        {
            public const string DestinationRef = "DataFlowDestination";
            public const string ConsumersCount = "ConsumersCount";
            public const string InputHandling = "InputHandling";
        }

        private static class ErrorCodes
        {
            public const int ErrorWithMessage = -1073548540;
            public const int InitializeFailed = -1073741774;
            public const int ProcessInputFailed = -1071607559;
            public const int CantInsertOutput = -1071611889;
            public const int CantInsertOutputColumn = -1071611879;
            public const int CantDeleteInput = -1071611888;
            public const int CantDeleteOutput = -1071611887;
            public const int CantDeleteOutputColumn = -1071611880;
        }

        /// <summary>
        /// Chosen through the InputHandling property: BalancedDistribution splits a buffer's rows
        /// among consumers, and Multicast sends every row to every consumer.
        /// </summary>
        public enum InputHandling
        {
            BalancedDistribution,
            Multicast
        }

        private ComponentHelper helper;

        /// <summary>
        /// Set when a buffer or the end of the rowset is ready for consumers, and reset by the
        /// IncrementProcessedRows call that drains the buffer.
        /// </summary>
        private ManualResetEvent eventRead = new ManualResetEvent(false);
        /// <summary>
        /// Counts down from ConsumersCount, once per RegisterConsumer call, and ProcessInput waits
        /// for it to reach zero; a count of zero lets ProcessInput proceed at once.
        /// </summary>
        private CountdownEvent consumers;
        /// <summary>
        /// ProcessInput blocks on this after publishing a buffer; it is reset before each buffer
        /// and set once every row has been processed.
        /// </summary>
        private ManualResetEvent eventWait = new ManualResetEvent(false);
        /// <summary>
        /// Native buffer shared in balanced mode; it stays locked from ProcessInput until the last
        /// IncrementProcessedRows call.
        /// </summary>
        private IDTSBufferR rawBuffer;
        /// <summary>
        /// Shared row cursor for balanced mode: set to -1 for each buffer, so the first
        /// Interlocked.Increment in GetData claims row 0.
        /// </summary>
        private int track;
        /// <summary>
        /// Rows reported processed for the current buffer in balanced mode; reset to 0 when it
        /// reaches bufferRowsCount.
        /// </summary>
        private int done;
        private int bufferRowsCount;
        /// <summary>
        /// Tells GetData that a balanced-mode buffer is ready. Because it is volatile and written
        /// after rawBuffer, track and bufferRowsCount, a reader that sees true also sees those
        /// values.
        /// </summary>
        private volatile bool buffSet;
        private bool endOfRowset = false;
        private bool inputHandlingP;
        /// <summary>
        /// Created only in Multicast mode; it holds every registered consumer so that ProcessInput
        /// can give each one its own MulticastData.
        /// </summary>
        private ConcurrentBag<DataFlowSource> consumerBag;

        [Browsable(false)]
        public static string ComponentDescription => Res.DataFlowLink.DestinationDescription;

        [Browsable(false)]
        public static string ComponentDisplayName => Res.DataFlowLink.DestinationDisplayName;

        [Browsable(false)]
        public ManualResetEvent EventRead => eventRead;

        [Browsable(false)]
        public bool EndOfRowset => endOfRowset;

        internal int ConsumersCount => helper.GetPropertyValue(Consts.ConsumersCount, 0);

        internal InputHandling InputHandlingP => helper.GetPropertyValue(Consts.InputHandling, InputHandling.BalancedDistribution);

        public DataFlowDestination()
        {
            helper = new ComponentHelper(this);
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // consumers and inputHandlingP come from the property values as they are before the
            // block below adds any missing property.
            consumers = new CountdownEvent(ConsumersCount);

            inputHandlingP = InputHandlingP == InputHandling.BalancedDistribution;

            if (!inputHandlingP)
                consumerBag = new ConcurrentBag<DataFlowSource>();

            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                // Stores this running instance in the hidden property created by
                // ProvideComponentProperties.
                helper.GetProperty(DataFlowSource.Consts.DataFlowDestination).Value = this;

                // Adds ConsumersCount and InputHandling when they are absent from the persisted
                // metadata. An existing InputHandling property only gets its TypeConverter set
                // again.
                if (helper.GetProperty(Consts.ConsumersCount) == null)
                {
                    ComponentMetaData.CustomPropertyCollection.New(
                        Consts.ConsumersCount,
                        Res.DataFlowLink.ConsumersCount,
                        0,
                        DTSCustomPropertyExpressionType.CPET_NOTIFY,
                        DTSPersistState.PS_DEFAULT);
                }

                var ipProperty = helper.GetProperty(Consts.InputHandling);

                if (ipProperty == null)
                {
                    ComponentMetaData.CustomPropertyCollection.New(
                        Consts.InputHandling,
                        Res.DataFlowLink.InputHandlingDesc,
                        InputHandling.BalancedDistribution,
                        DTSCustomPropertyExpressionType.CPET_NONE,
                        DTSPersistState.PS_DEFAULT).TypeConverter = typeof (InputHandling).AssemblyQualifiedName;
                }
                else
                    ipProperty.TypeConverter = typeof (InputHandling).AssemblyQualifiedName;
            }
            catch (ApplicationException ex)
            {
                var cancel = false;
                // Reports the message of an ApplicationException and then fails initialization
                // with InitializeFailed.
                ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorWithMessage, out cancel, ex.Message);
                throw new PipelineComponentHResultException(ErrorCodes.InitializeFailed);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Processes input into consumer's buffer.
        /// </summary>
        /// <param name="inputID">ID of the input.</param>
        /// <param name="buffer">Input data buffer.</param>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            base.ProcessInput(inputID, buffer);

            // Waits up to 300000 ms (five minutes) for registrations. This throw sits outside the
            // try below, so it is not turned into ProcessInputFailed.
            if (!consumers.Wait(300000))
                throw new Exception(Res.DataFlowLink.ClientsNotRegistered);

            try
            {
                // Reset before publishing, so the WaitOne below blocks until this buffer is
                // finished rather than returning for an earlier one.
                eventWait.Reset();

                // At the end of the rowset, consumers are only signalled through EventRead and
                // EndOfRowset; nothing is locked and ProcessInput does not wait.
                if (buffer.EndOfRowset)
                {
                    endOfRowset = true;
                    eventRead.Set();
                    return;
                }

                // Reaches the native buffer behind the managed one. It is locked here and unlocked
                // either just below when empty or by the call that processes its last row.
                rawBuffer = (IDTSBufferR)Utils.GetField(buffer, "get_RawBuffer");
                rawBuffer.LockData();
                Interlocked.Exchange(ref bufferRowsCount, (int)rawBuffer.GetRowCount());

                // An empty buffer is released at once and never published, so no consumer sees it
                // and nothing waits on eventWait.
                if (bufferRowsCount == 0)
                {
                    rawBuffer.UnlockData();
                    rawBuffer = null;
                    return;
                }

                if (inputHandlingP)
                {
                    Interlocked.Exchange(ref track, -1);
                    buffSet = true;
                }
                else
                {
                    // With 3 consumers and 100 rows, each consumer reads rows 0 to 99, and the
                    // third to reach 100 processed rows drops the shared counter to 0, unlocks the
                    // buffer and sets eventWait.
                    var counter = new FinishedCounter { Counter = consumerBag.Count };

                    foreach (var ds in consumerBag)
                    {
                        var md = new MulticastData
                        {
                            RawBuffer = rawBuffer,
                            BufferSentRowsCount = -1,
                            BufferProcessedRowsCount = 0,
                            BufferRowsCount = bufferRowsCount,
                            BufferValid = true,
                            SharedCounter = counter
                        };

                        Interlocked.Exchange(ref ds.MulticastData, md);
                    }
                }

                // Wakes the consumers and then holds the engine thread, with the buffer locked,
                // until the last row is reported processed.
                eventRead.Set();
                eventWait.WaitOne();
            }
            catch (Exception)
            {
                var cancel = false;
                ErrorSupport.FireErrorWithArgs(ErrorCodes.ProcessInputFailed, out cancel, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(ErrorCodes.ProcessInputFailed);
            }
        }

        /// <summary>
        /// Validates the component.
        /// </summary>
        /// <returns>The status of the validation.</returns>
        public override DTSValidationStatus Validate()
        {
            helper.VerifyLicensed();

            var validationStatus = base.Validate();

            if (validationStatus == DTSValidationStatus.VS_ISCORRUPT)
                return validationStatus;

            // Anything other than one input and no outputs, the shape ProvideComponentProperties
            // creates, is corrupt.
            if (ComponentMetaData.InputCollection.Count != 1) 
                return DTSValidationStatus.VS_ISCORRUPT;

            return ComponentMetaData.OutputCollection.Count == 0 ? validationStatus : DTSValidationStatus.VS_ISCORRUPT;
        }

        /// <summary>
        /// This override and the four after it refuse any change to the one-input, no-output
        /// layout: each one fires its error code and then throws the same code.
        /// </summary>
        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(ErrorCodes.CantInsertOutput, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CantInsertOutput);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            bool cancel;
            ErrorSupport.FireError(ErrorCodes.CantInsertOutputColumn, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CantInsertOutputColumn);
        }

        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(ErrorCodes.CantDeleteInput, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CantDeleteInput);
        }

        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(ErrorCodes.CantDeleteOutput, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CantDeleteOutput);
        }

        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            bool cancel;
            ErrorSupport.FireError(ErrorCodes.CantDeleteOutputColumn, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CantDeleteOutputColumn);
        }

        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            RemoveAllInputsOutputsAndCustomProperties();

            helper.SetDescriptionAndContactInfo(Res.DataFlowLink.DestinationDescription);

            ComponentMetaData.CustomPropertyCollection.NewHidden(
                DataFlowSource.Consts.DataFlowDestination,
                this).Description = Res.DataFlowLink.DestinationDescription;

            // A default of 0 means ProcessInput waits for no consumer registration.
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.ConsumersCount,
                Res.DataFlowLink.ConsumersCount,
                0,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT);

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.InputHandling,
                Res.DataFlowLink.InputHandlingDesc,
                InputHandling.BalancedDistribution,
                DTSCustomPropertyExpressionType.CPET_NONE,
                DTSPersistState.PS_DEFAULT).TypeConverter = typeof(InputHandling).AssemblyQualifiedName;

            ComponentMetaData.InputCollection.New();
            ComponentMetaData.InputCollection[0].Name = Res.DataFlowLink.DestinationInputName;
            // The component has no outputs, so marking the input as having side effects keeps the
            // engine from treating it as removable.
            ComponentMetaData.InputCollection[0].HasSideEffects = true;
        }

        /// <summary>
        /// A consumer calls this to copy its next row into data and dataBlob. It returns false when
        /// no buffer is ready or the rows are used up, and colsIndex[i] is the buffer column for
        /// slot i.
        /// </summary>
        public unsafe bool GetData(DataFlowSource source, DTP_VARIANT[] data, IDTSBLOBObject100[] dataBlob, int[] colsIndex, bool[] blobColumns)
        {
            int rowCount, record;
            IDTSBufferR buf;

            if (inputHandlingP)
            {
                // In balanced mode each caller is handed a distinct row. With 3 rows, callers get
                // 0, 1, 2 and then 3, and the caller given 3 fails the check below.
                if (!buffSet)
                    return false;

                // CompareExchange with equal values is an atomic read; it writes only when the
                // field is already 0.
                rowCount = Interlocked.CompareExchange(ref bufferRowsCount, 0, 0);
                record = Interlocked.Increment(ref track);
                buf = this.rawBuffer;
            }
            else
            {
                // In Multicast mode, the consumer reads its own MulticastData atomically and
                // advances its own cursor; BufferValid turns false once all its rows are
                // processed.
                var md = Interlocked.CompareExchange(ref source.MulticastData, null, null);

                if (!md.BufferValid)
                    return false;

                rowCount = md.BufferRowsCount;
                record = ++md.BufferSentRowsCount;
                buf = md.RawBuffer;
            }

            if (record >= rowCount)
                return false;

            for (var i = 0; i < colsIndex.Length; ++i)
            {
                if (blobColumns[i])
                    dataBlob[i] = buf.GetBLOBObject(record, colsIndex[i]);
                else
                {
                    // fixed pins data[i], so that buf.GetData can write the value straight into
                    // the DTP_VARIANT through the pointer.
                    fixed (void* h = &data[i])
                    {
                        buf.GetData(record, colsIndex[i], h);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Called after a consumer writes a row. When the buffer is complete, it releases the
        /// buffer and lets ProcessInput continue.
        /// </summary>
        public void IncrementProcessedRows(DataFlowSource source)
        {
            IncrementRowsWritten(1);

            if (inputHandlingP)
            {
                Interlocked.Increment(ref done);

                // CompareExchange resets done to 0 only when it equals bufferRowsCount, and
                // returns the old value. With 100 rows, the 100th call sees equality, clears
                // buffSet so GetData stops, unlocks the buffer, resets EventRead and sets
                // eventWait.
                if (Interlocked.CompareExchange(ref done, 0, bufferRowsCount) == bufferRowsCount)
                {
                    buffSet = false;
                    this.rawBuffer.UnlockData();
                    this.rawBuffer = null;
                    eventRead.Reset();
                    eventWait.Set();
                }
            }
            else
            {
                var md = Interlocked.CompareExchange(ref source.MulticastData, null, null);

                // Per-consumer count. At the buffer's row count that consumer is finished and
                // decrements the shared counter; the consumer that takes the counter to 0 releases
                // the buffer and ProcessInput.
                ++md.BufferProcessedRowsCount;

                if (md.BufferProcessedRowsCount == md.BufferRowsCount)
                {
                    md.BufferValid = false;

                    if (Interlocked.Decrement(ref md.SharedCounter.Counter) == 0)
                    {
                        md.RawBuffer.UnlockData();
                        eventRead.Reset();
                        eventWait.Set();
                    }
                }
            }
        }

        /// <summary>
        /// In Multicast mode, each consumer is kept so ProcessInput can address it. Signal is
        /// skipped once the count is 0, because CountdownEvent.Signal throws past zero, so extra
        /// registrations are accepted.
        /// </summary>
        public void RegisterConsumer(DataFlowSource source)
        {
            if (!inputHandlingP)
                consumerBag.Add(source);

            if (consumers.CurrentCount > 0)
                consumers.Signal();
        }

        /// <summary>
        /// Builds one schema row per input column. The ordinal is j + 1, size, precision, scale and
        /// code page come from the column, ProviderType holds the buffer type, and the key and
        /// base-table fields get fixed values.
        /// </summary>
        public DataTable GetSchemaTable()
        {
            var results = new DataTable("ColumnInformation");
            results.Columns.Add("ColumnName", typeof (string));
            results.Columns.Add("ColumnOrdinal", typeof (int));
            results.Columns.Add("ColumnSize", typeof (int));
            results.Columns.Add("NumericPrecision", typeof (short));
            results.Columns.Add("NumericScale", typeof (short));
            results.Columns.Add("DataType", typeof (Type));
            results.Columns.Add("ProviderType", typeof (int));
            results.Columns.Add("IsLong", typeof (bool));
            results.Columns.Add("AllowDBNull", typeof (bool));
            results.Columns.Add("IsReadOnly", typeof (bool));
            results.Columns.Add("IsRowVersion", typeof (bool));
            results.Columns.Add("IsUnique", typeof (bool));
            results.Columns.Add("IsKey", typeof (bool));
            results.Columns.Add("IsAutoIncrement", typeof (bool));
            results.Columns.Add("BaseCatalogName", typeof (string));
            results.Columns.Add("BaseSchemaName", typeof (string));
            results.Columns.Add("BaseTableName", typeof (string));
            results.Columns.Add("BaseColumnName", typeof (string));

            results.Columns.Add("CodePage", typeof(int));

            var input = ComponentMetaData.InputCollection[0];

            for (int i = input.InputColumnCollection.Count, j = 0; j < i; ++j)
            {
                var column = input.InputColumnCollection[j];
                var row = results.NewRow();
                row["ColumnName"] = column.Name;
                row["ColumnOrdinal"] = j + 1;
                row["ColumnSize"] = column.Length;
                row["NumericPrecision"] = column.Precision;
                row["NumericScale"] = column.Scale;
                row["ProviderType"] = column.DataType;
                row["AllowDBNull"] = true;
                row["IsReadOnly"] = false;
                row["IsRowVersion"] = false;
                row["IsUnique"] = false;
                row["IsKey"] = false;
                row["IsAutoIncrement"] = false;
                row["BaseCatalogName"] = null;
                row["BaseSchemaName"] = null;
                row["BaseTableName"] = null;
                row["BaseColumnName"] = null;
                row["CodePage"] = column.CodePage;

                var isLong = false;
                // Maps the buffer type to one a managed buffer can hold, setting isLong for long
                // data, and then maps that to the .NET type reported as DataType.
                DataType dataType = PipelineComponent.ConvertBufferDataTypeToFitManaged(column.DataType, ref isLong);

                row["IsLong"] = isLong;
                row["DataType"] = PipelineComponent.BufferTypeToDataRecordType(dataType);
                results.Rows.Add(row);
            }
            return results;
        }
    }
}
