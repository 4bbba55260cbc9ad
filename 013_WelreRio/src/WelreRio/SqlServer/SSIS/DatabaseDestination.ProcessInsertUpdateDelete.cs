/*
 * Writes one SSIS pipeline buffer to a database for insert with results, update, delete and
 * upsert, with separate routines for OLE DB, ODBC, generic batch readers, the IBM batch writer, a
 * Teradata bulk loader and commands that return a cursor in a parameter. Every routine runs the
 * same cycle. It stages up to a batch of rows from bufferWS.Wrapped, runs one set-based command
 * over them and counts the whole batch. If that step throws, it moves the buffer cursor back to
 * the batch's first row and replays those rows one at a time through a single-row command, passing
 * errorColumnIndex to the DatabaseCommands helpers. A clear command runs between batches, and the
 * loops stop once a batch yields no rows. The buffer cursor is shared state: the staging step, the
 * replay and the next batch each continue from where the previous step left it, so each replay
 * must end on the batch's last row.
 */
using System;
using System.Data.Common;
using System.Data.Odbc;
using System.Globalization;
using System.Threading;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DatabaseDestination : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Handles insert-with-results through an IBM batch writer. Each batch's returned rows go
        /// through Pipeline_GetUpdatedKeys to outTableInsertResultsBuffer. On failure, rows are re-sent singly through insertCommand and their results go
        /// through Pipeline_BulkInsertResult.
        /// </summary>
        private void ProcessInsertOutputIbm(PipelineBufferWS bufferWS, IIBMBatchWriter batchWriter)
        {
            // The loop has two exits: an empty batch, which breaks before any command or clear
            // runs, and batchWriter.NextRow reporting false after the batch has been cleared.
            while (true)
            {
                // WriteIbmBatch lets the writer take up to BatchSize rows from the buffer. The
                // rewind in the catch treats the cursor as resting on the last row taken.
                WriteIbmBatch(bufferWS, batchWriter);
                var rows = batchWriter.BatchRowsWritten;
                if (rows == 0)
                    break;
                try
                {
                    // The batch is counted only after Pipeline_GetUpdatedKeys has mapped the
                    // reader's rows through _insertedColumnMap. A failure inside that mapping
                    // therefore also sends the whole batch to replay.
                    Pipeline_GetUpdatedKeys(_tempInsertCommand.ExecuteReader(), _insertedColumnMap, outTableInsertResultsBuffer);
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    try
                    {
                        // Moves the cursor from the batch's last row back to its first. With rows
                        // = 5 and the cursor at 14, CurrentRow becomes 10, so the replay revisits
                        // exactly the five staged rows.
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        // If the buffer rejects the computed position, the batch is taken to be
                        // the buffer's final rows. With RowCount = 20 and rows = 5, the replay
                        // starts at row 15.
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    // n is declared outside the for statement so its value survives a break.
                    int n = 0;
                    for (; n < rows; n++)
                    {
                        // Each row gets its own reader from insertCommand. The helper takes the
                        // command by ref, so it can replace it for later rows, and the using block
                        // disposes the reader once its result has been routed.
                        using (var dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref insertCommand, errorColumnIndex))
                            Pipeline_BulkInsertResult(dbDataReader, _insertedColumnMap, outTableInsertResultsBuffer);
                        IncrementRowsWritten(1);
                        // NextRow is skipped after the last row, so the cursor ends where the
                        // batch left it. With rows = 3, rows 0, 1 and 2 are replayed and the
                        // cursor advances only twice. If the buffer runs out first, the replay
                        // stops early.
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    // After a full replay n equals rows. After an early stop, n is the index of
                    // the last row replayed, one less than the number actually replayed.
                    rows = n;
                }
                // Runs after every non-empty batch, whether the batch command succeeded or the
                // rows were replayed, and before the writer stages the next batch.
                clearTempCommand.ExecuteNonQuery();
                if (!batchWriter.NextRow)
                    break;
            }
            // The results output is closed only when this input buffer has reached end of rowset;
            // otherwise it is left open.
            if (bufferWS.Wrapped.EndOfRowset)
                outTableInsertResultsBuffer.SetEndOfRowset();
        }

        /// <summary>
        /// Inserts rows in batches where the results come back as a cursor object held in a command
        /// parameter. The batch path reads parameter 0 of _tempInsertCommand. The replay path runs
        /// oracleInsertCommand for each row and reads that command's last parameter. Both routes
        /// write to outTableInsertResultsBuffer through _insertedColumnMap.
        /// </summary>
        private void ProcessInsertOutputCursor(PipelineBufferWS bufferWS, IBatchReader batchReader)
        {
            int rows;
            do
            {
                // Reset clears the reader's state from the previous batch before Process pulls the
                // next rows from the buffer. RowsWritten then holds only this batch's count.
                batchReader.Reset();
                batchReader.Process(bufferWS.Wrapped);
                rows = batchReader.RowsWritten;

                // An empty batch ends the do-while at once, so clearTempCommand does not run for
                // it.
                if (rows == 0)
                    break;
                try
                {
                    // The command is executed to fill parameter 0. The cursor object found there
                    // is then opened by invoking its own ExecuteReader method through reflection,
                    // and the as cast yields a DbDataReader or null.
                    _tempInsertCommand.ExecuteNonQuery();
                    object value = _tempInsertCommand.Parameters[0].Value;
                    DbDataReader dbDataReader = value.GetType().GetMethod("ExecuteReader").Invoke(value, null) as DbDataReader;
                    Pipeline_GetUpdatedKeys(dbDataReader, _insertedColumnMap, outTableInsertResultsBuffer);
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    rows = batchReader.RowsWritten;
                    try
                    {
                        // Rewinding by rows - 1 leaves a one-row batch where it is and moves a
                        // three-row batch back two rows, to the first staged row.
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    int n = 0;
                    for (; n < rows; n++)
                    {
                        // ExecuteActonDbCommand runs the lambda against oracleInsertCommand,
                        // passed by ref so the helper may swap it, together with errorColumnIndex,
                        // and returns whatever reader the lambda hands back.
                        DbDataReader dbDataReader = DatabaseCommands.ExecuteActonDbCommand(
                            this,
                            bufferWS,
                            ref oracleInsertCommand,
                            errorColumnIndex,
                            c =>
                            {
                                // The single-row command places its cursor in its last parameter,
                                // whereas the batch command uses parameter 0.
                                c.ExecuteNonQuery();
                                object value = c.Parameters[c.Parameters.Count - 1].Value;
                                DbDataReader dr = value.GetType().GetMethod("ExecuteReader").Invoke(value, null) as DbDataReader;
                                // A reader is handed on only when it has a row. Otherwise it is
                                // disposed and null is passed, so Pipeline_BulkInsertResult receives either a positioned
                                // reader or null.
                                if (dr.Read())
                                    return dr;
                                dr.Dispose();
                                return null;
                            });
                        // The reader may be null here when the cursor produced no row.
                        Pipeline_BulkInsertResult(dbDataReader, _insertedColumnMap, outTableInsertResultsBuffer);
                        IncrementRowsWritten(1);
                        // The cursor advances between replayed rows but not after the last one, so
                        // the next batch starts right after this batch.
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    // A replay that stops with n = 0 sets rows to 0, which ends the do-while after
                    // the clear.
                    rows = n;
                }
                // Runs once per batch, after either the batch command or the replay.
                clearTempCommand.ExecuteNonQuery();
            } while (rows > 0);
            if (bufferWS.Wrapped.EndOfRowset)
                outTableInsertResultsBuffer.SetEndOfRowset();
        }

        /// <summary>
        /// Inserts with results through ODBC batches. Here the odbcWriter call sits inside the try,
        /// so a failure while staging the batch also triggers the per-row replay through
        /// insertCommand.
        /// </summary>
        private void ProcessInsertOutputOdbc(PipelineBufferWS bufferWS)
        {
            int rows;
            do
            {
                try
                {
                    // ProcessBatch returns the number of rows staged. A result of 0 skips the
                    // command, still reaches clearTempCommand once, and then ends the loop through
                    // the while test.
                    rows = odbcWriter.ProcessBatch(bufferWS.Wrapped);
                    if (rows > 0)
                    {
                        Pipeline_GetUpdatedKeys(_tempInsertCommand.ExecuteReader(), _insertedColumnMap, outTableInsertResultsBuffer);
                        IncrementRowsWritten(rows);
                    }
                }
                catch (Exception e)
                {
                    // BatchRowsRead gives the count the writer had read. It sizes both the rewind
                    // and the replay, whether the exception came from ProcessBatch or from the
                    // batch command.
                    rows = odbcWriter.BatchRowsRead;
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    // When databaseRecognize flags the ODBC target with IsPostgre, the thread
                    // culture is switched to InvariantCulture for the replay, so culture-sensitive
                    // conversions in the single-row commands use invariant formatting. The saved
                    // culture is restored afterwards.
                    CultureInfo cultureInfo = null;
                    if (databaseRecognize.Odbc.IsPostgre)
                    {
                        cultureInfo = Thread.CurrentThread.CurrentCulture;
                        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    }
                    for (int n = 0; n < rows; n++)
                    {
                        using (var dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref insertCommand, errorColumnIndex))
                            Pipeline_BulkInsertResult(dbDataReader, _insertedColumnMap, outTableInsertResultsBuffer);

                        IncrementRowsWritten(1);
                        // NextRow's result is ignored, so every one of the rows is attempted and
                        // rows keeps its value for the loop test.
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();

                    }
                    // cultureInfo stays null for non-Postgre targets, so nothing is restored for
                    // them.
                    if (cultureInfo != null)
                        Thread.CurrentThread.CurrentCulture = cultureInfo;
                }
                // Runs after every batch, including the final empty one.
                clearTempCommand.ExecuteNonQuery();
            } while (rows > 0);
            if (bufferWS.Wrapped.EndOfRowset)
                outTableInsertResultsBuffer.SetEndOfRowset();
        }

        /// <summary>
        /// Updates the OLE DB target in batches: oleDbBulkCopy stages rows, oleDbMergeUpdateCommand applies the whole batch, and
        /// on failure the same rows are replayed one at a time through oleDbUpdateCommand so each row succeeds or
        /// fails on its own.
        /// </summary>
        private void ProcessUpdateOleDb(PipelineBufferWS bufferWS)
        {
            // The do-while exits either through the break on an empty batch or when the replay
            // leaves rows at 0.
            int rows;
            do
            {
                try
                {
                    // InsertBatch sits inside the try, so an exception while bulk-copying the
                    // batch also leads to a replay of ProcessedRows rows.
                    oleDbBulkCopy.InsertBatch(bufferWS);
                    rows = oleDbBulkCopy.ProcessedRows;
                    // Breaking here leaves the do-while directly, so an empty batch skips
                    // oleDbClearTempCommand.
                    if (rows == 0)
                        break;
                    // One set-based update covers the whole batch. On success the batch adds rows
                    // to the count, not an affected-row total.
                    oleDbMergeUpdateCommand.ExecuteNonQuery();
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    // ProcessedRows is read again because the earlier assignment in the try may
                    // not have been reached when InsertBatch itself threw.
                    rows = oleDbBulkCopy.ProcessedRows;
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    for (int n = 0; n < rows; n++)
                    {
                        // Each replayed row adds the number returned by the helper, so the total
                        // need not equal one per row.
                        int affected = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, bufferWS, ref oleDbUpdateCommand, errorColumnIndex);
                        IncrementRowsWritten(affected);
                        // The cursor moves only between replayed rows, leaving it on the batch's
                        // last row for the next InsertBatch.
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();
                    }
                }
                // oleDbClearTempCommand runs after every batch, on both the success and the replay path.
                oleDbClearTempCommand.ExecuteNonQuery();
            } while (rows > 0);
        }

        /// <summary>
        /// Handles OLE DB update-with-results: the batch reader is routed through Pipeline_GetUpdatedKeys to _updatedColumnMap/outTableUpdateResultsBuffer,
        /// and single-row readers through Pipeline_BulkInsertResult.
        /// </summary>
        private void ProcessUpdateOutputOleDb(PipelineBufferWS bufferWS)
        {
            int rows;
            do
            {
                try
                {
                    oleDbBulkCopy.InsertBatch(bufferWS);
                    rows = oleDbBulkCopy.ProcessedRows;
                    if (rows == 0)
                        break;

                    // The merge reader's rows are mapped through _updatedColumnMap into
                    // outTableUpdateResultsBuffer before the batch is counted. An exception from
                    // that mapping also sends the batch to replay.
                    Pipeline_GetUpdatedKeys(oleDbMergeUpdateCommand.ExecuteReader(), _updatedColumnMap, outTableUpdateResultsBuffer);
                    IncrementRowsWritten(rows);

                }
                catch (Exception e)
                {
                    rows = oleDbBulkCopy.ProcessedRows;
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    for (int n = 0; n < rows; n++)
                    {
                        // oleDbUpdateCommand is passed by ref, so a command replaced by the helper
                        // is kept for the next rows.
                        DbDataReader dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref oleDbUpdateCommand, errorColumnIndex);
                        // When databaseRecognize.OleDb.IsMSDB2 holds and no reader came back,
                        // oleDbUpdateCommand is disposed and rebuilt by
                        // DB2DatabaseCommands.SetupUpdateResultCommand, so the following rows run
                        // on a fresh command. The null reader is still passed on for this row.
                        if (dbDataReader == null && databaseRecognize.OleDb.IsMSDB2)
                        {
                            oleDbUpdateCommand.Dispose();
                            oleDbUpdateCommand = DB2DatabaseCommands.SetupUpdateResultCommand(this);
                        }
                        Pipeline_BulkInsertResult(dbDataReader, _updatedColumnMap, outTableUpdateResultsBuffer);
                        // The reader may be null here, so it is disposed conditionally, after Pipeline_BulkInsertResult
                        // has consumed it.
                        dbDataReader?.Dispose();
                        // Each replayed row counts as one, whether or not a reader came back.
                        IncrementRowsWritten(1);
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();
                    }
                }
                oleDbClearTempCommand.ExecuteNonQuery();
            } while (rows > 0);
            // The update results output is closed only on the final input buffer.
            if (bufferWS.Wrapped.EndOfRowset)
                outTableUpdateResultsBuffer.SetEndOfRowset();
        }

        /// <summary>
        /// Updates through ODBC batches. Staging happens in the while condition, outside the try,
        /// so an exception from ProcessBatch leaves the method instead of starting a replay. Only
        /// failures of odbcMergeUpdateCommand are replayed, through odbcUpdateCommand.
        /// </summary>
        private void ProcessUpdateOdbc(PipelineBufferWS bufferWS)
        {
            int rows;
            // The loop stops as soon as ProcessBatch stages no rows, and in that case
            // odbcClearTempCommand does not run.
            while ((rows = odbcWriter.ProcessBatch(bufferWS.Wrapped)) > 0)
            {
                try
                {
                    odbcMergeUpdateCommand.ExecuteNonQuery();
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    try
                    {
                        // rows is the staged count returned by ProcessBatch, so the rewind lands
                        // on the batch's first row.
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    // For IsPostgre targets the replay runs under InvariantCulture, and the
                    // original culture is put back after the last row.
                    CultureInfo cultureInfo = null;
                    if (databaseRecognize.Odbc.IsPostgre)
                    {
                        cultureInfo = Thread.CurrentThread.CurrentCulture;
                        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    }
                    for (int n = 0; n < rows; n++)
                    {
                        // The field is copied into a DbCommand local because a ref argument must
                        // match the parameter type exactly.
                        DbCommand c = odbcUpdateCommand;
                        int affected = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, bufferWS, ref c, errorColumnIndex);
                        // Writing the local back keeps any replacement the helper made for later
                        // rows and batches. The as cast stores null if the replacement is not an
                        // OdbcCommand.
                        odbcUpdateCommand = c as OdbcCommand;
                        IncrementRowsWritten(affected);
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();
                    }
                    if (cultureInfo != null)
                        Thread.CurrentThread.CurrentCulture = cultureInfo;
                }
                // odbcClearTempCommand runs once per batch, after success or replay.
                odbcClearTempCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Handles update through a Teradata bulk loader. Rows are streamed into teradataBulkCopy, the loader is
        /// closed, and then odbcMergeUpdateCommand applies them.
        /// </summary>
        private void ProcessUpdateTeradata(PipelineBufferWS bufferWS)
        {
            // rows is initialised because the catch reads it, and the compiler does not treat the
            // assignment inside the try as definite there.
            int rows = 0;
            do
            {
                try
                {
                    // rows < BatchSize is tested first, so NextRow is not called once the batch is
                    // full and no row is consumed unsent. With BatchSize = 1000 and 250 rows left,
                    // 250 rows are sent and the loop stops when NextRow returns false. NextRow
                    // runs before each send, so the first row sent is the one after the current
                    // cursor position.
                    for (rows = 0; rows < BatchSize && bufferWS.Wrapped.NextRow(); rows++)
                    {
                        // SendRow needs an open loader, so teradataBulkCopy must already exist on
                        // entry whenever rows remain to be read.
                        teradataBulkCopy.SendRow(bufferWS.Wrapped);
                    }
                    // The loader is closed before odbcMergeUpdateCommand runs, so the sent rows are committed to the
                    // staging side first.
                    teradataBulkCopy?.Dispose();
                    // Clearing the field lets the ?. on the next pass skip a loader that has
                    // already been disposed.
                    teradataBulkCopy = null;

                    // An empty batch breaks out after the loader is closed, which skips
                    // odbcClearTempCommand and the reopen at the end of the loop. The field is
                    // left null.
                    if (rows == 0)
                        break;
                    // The merge command runs only after the loader is closed, and the batch adds
                    // its full row count on success.
                    odbcMergeUpdateCommand.ExecuteNonQuery();
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    try
                    {
                        // rows counts the rows whose SendRow completed, so after a failure partway
                        // through sending only those rows are rewound and replayed.
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    CultureInfo cultureInfo = null;
                    if (databaseRecognize.Odbc.IsPostgre)
                    {
                        cultureInfo = Thread.CurrentThread.CurrentCulture;
                        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    }
                    // The replay reads rows back from the pipeline buffer, not from the loader,
                    // and runs them through odbcUpdateCommand.
                    for (int n = 0; n < rows; n++)
                    {
                        DbCommand c = odbcUpdateCommand;
                        int affected = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, bufferWS, ref c, errorColumnIndex);
                        odbcUpdateCommand = c as OdbcCommand;
                        IncrementRowsWritten(affected);
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();
                    }
                    if (cultureInfo != null)
                        Thread.CurrentThread.CurrentCulture = cultureInfo;
                }
                // Runs after every non-empty batch, before a new loader is opened for the next
                // one.
                odbcClearTempCommand.ExecuteNonQuery();
                // A fresh loader is opened only if more input may follow. At end of rowset teradataBulkCopy
                // stays null.
                if (!bufferWS.Wrapped.EndOfRowset)
                    teradataBulkCopy = new TeradataBulkCopy(this, tempTable, true);
            } while (rows > 0);
        }

        /// <summary>
        /// Updates through a generic batch reader. Process stages the rows, mergeUpdateCommand
        /// applies them, and a failure is replayed row by row through updateCommand, adding each
        /// affected-row count.
        /// </summary>
        private void ProcessUpdateBatch(PipelineBufferWS bufferWS, IBatchReader batchReader)
        {
            int rows;
            do
            {
                batchReader.Reset();
                batchReader.Process(bufferWS.Wrapped);
                rows = batchReader.RowsWritten;

                if (rows == 0)
                    break;
                try
                {
                    mergeUpdateCommand.ExecuteNonQuery();
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    // For a Sybase target, mergeUpdateCommand is rebuilt by
                    // AseCommands.SetupMergeUpdateCommand as soon as the batch fails, so the next
                    // batch runs on a new command object.
                    if (databaseRecognize.AdoNet.IsSybase)
                        mergeUpdateCommand = AseCommands.SetupMergeUpdateCommand(this);
                    // The count is taken from the reader again so the replay covers exactly the
                    // rows Process staged.
                    rows = batchReader.RowsWritten;
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    int n = 0;
                    for (; n < rows; n++)
                    {
                        // updateCommand is passed by ref, so a replacement made by the helper
                        // stays in the field for later rows and batches.
                        int affected = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, bufferWS, ref updateCommand, errorColumnIndex);
                        IncrementRowsWritten(affected);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    // A stop at n = 0 makes rows 0, and the do-while then ends after
                    // clearTempCommand.
                    rows = n;
                }
                clearTempCommand.ExecuteNonQuery();
            } while (rows > 0);
        }

        /// <summary>
        /// Handles update-with-results through a batch reader. Failed batches are replayed per row
        /// via updateCommand.
        /// </summary>
        private void ProcessUpdateOutputBatch(PipelineBufferWS bufferWS, IBatchReader batchReader)
        {
            int rows;
            do
            {
                batchReader.Reset();
                batchReader.Process(bufferWS.Wrapped);
                rows = batchReader.RowsWritten;

                if (rows == 0)
                    break;
                try
                {
                    // ExecuteReader on mergeUpdateCommand supplies the batch's result rows. They
                    // are mapped through _updatedColumnMap before the batch is counted.
                    Pipeline_GetUpdatedKeys(mergeUpdateCommand.ExecuteReader(), _updatedColumnMap, outTableUpdateResultsBuffer);
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    rows = batchReader.RowsWritten;
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }

                    int n = 0;
                    for (; n < rows; n++)
                    {
                        // Each replayed row's reader goes through Pipeline_BulkInsertResult and is
                        // disposed by the using block. updateCommand is passed by ref.
                        using (var dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref updateCommand, errorColumnIndex))
                            Pipeline_BulkInsertResult(dbDataReader, _updatedColumnMap, outTableUpdateResultsBuffer);
                        IncrementRowsWritten(1);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    // rows stays as it was after a full replay. An early stop lowers it, and an
                    // early stop at n = 0 ends the loop.
                    rows = n;
                }
                clearTempCommand.ExecuteNonQuery();
            } while (rows > 0);
            // outTableUpdateResultsBuffer is closed only once the input has reached end of rowset.
            if (bufferWS.Wrapped.EndOfRowset)
                outTableUpdateResultsBuffer.SetEndOfRowset();
        }

        /// <summary>
        /// Handles update-with-results through the IBM writer; this follows the insert form with
        /// mergeUpdateCommand/updateCommand and the _updatedColumnMap/outTableUpdateResultsBuffer outputs.
        /// </summary>
        private void ProcessUpdateOutputIbm(PipelineBufferWS bufferWS, IIBMBatchWriter batchWriter)
        {
            while (true)
            {
                WriteIbmBatch(bufferWS, batchWriter);
                var rows = batchWriter.BatchRowsWritten;
                if (rows == 0)
                    break;
                try
                {
                    // Same result routing as the batch-reader form, applied to the rows
                    // WriteIbmBatch staged.
                    Pipeline_GetUpdatedKeys(mergeUpdateCommand.ExecuteReader(), _updatedColumnMap, outTableUpdateResultsBuffer);
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    int n = 0;
                    for (; n < rows; n++)
                    {
                        // Replayed rows each count as one, because the result comes from a reader
                        // rather than an affected-row count.
                        using (var dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref updateCommand, errorColumnIndex))
                            Pipeline_BulkInsertResult(dbDataReader, _updatedColumnMap, outTableUpdateResultsBuffer);
                        IncrementRowsWritten(1);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    rows = n;
                }
                clearTempCommand.ExecuteNonQuery();
                // The writer decides whether more rows follow. When it reports none, the loop ends
                // right after the clear.
                if (!batchWriter.NextRow)
                    break;
            }
            if (bufferWS.Wrapped.EndOfRowset)
                outTableUpdateResultsBuffer.SetEndOfRowset();
        }

        /// <summary>
        /// Handles update-with-results from a returned cursor. In the replay, clearTempCommand also runs after
        /// each single row, and clearBulkResultsCommand closes the batch.
        /// </summary>
        private void ProcessUpdateOutputCursor(PipelineBufferWS bufferWS, IBatchReader batchReader)
        {
            int rows;
            do
            {
                batchReader.Reset();
                batchReader.Process(bufferWS.Wrapped);
                rows = batchReader.RowsWritten;

                if (rows == 0)
                    break;
                try
                {
                    mergeUpdateCommand.ExecuteNonQuery();
                    // The batch's results arrive as a cursor in parameter 0 of mergeUpdateCommand,
                    // opened through reflection in the same way as the insert cursor path.
                    object value = mergeUpdateCommand.Parameters[0].Value;
                    DbDataReader dbDataReader = value.GetType().GetMethod("ExecuteReader").Invoke(value, null) as DbDataReader;
                    Pipeline_GetUpdatedKeys(dbDataReader, _updatedColumnMap, outTableUpdateResultsBuffer);
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    rows = batchReader.RowsWritten;
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    int n = 0;
                    for (; n < rows; n++)
                    {
                        // oracleUpdateCommand is passed by ref, so the helper can replace it for
                        // the rows that follow.
                        DbDataReader dbDataReader = DatabaseCommands.ExecuteActonDbCommand(
                            this,
                            bufferWS,
                            ref oracleUpdateCommand,
                            errorColumnIndex,
                            c =>
                            {
                                c.ExecuteNonQuery();
                                var value = c.Parameters[c.Parameters.Count - 1].Value;
                                var dr = value.GetType().GetMethod("ExecuteReader").Invoke(value, null) as DbDataReader;
                                // Read moves the reader onto its first row before it is returned.
                                // A reader with no row is disposed and null is returned.
                                if (dr.Read())
                                    return dr;
                                dr.Dispose();
                                return null;
                            });
                        Pipeline_BulkInsertResult(dbDataReader, _updatedColumnMap, outTableUpdateResultsBuffer);
                        // Here clearTempCommand runs per replayed row, after its result has been routed.
                        clearTempCommand.ExecuteNonQuery();
                        IncrementRowsWritten(1);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    rows = n;
                }
                // clearBulkResultsCommand, not clearTempCommand, ends each batch here. On the
                // success path it is the only clear command that runs.
                clearBulkResultsCommand.ExecuteNonQuery();
            } while (rows > 0);
            if (bufferWS.Wrapped.EndOfRowset)
                outTableUpdateResultsBuffer.SetEndOfRowset();
        }

        /// <summary>
        /// Updates with results over ODBC. odbcWriter stages the rows, but the batch and single-row
        /// commands are mergeUpdateCommand and updateCommand, followed by clearTempCommand, not the
        /// odbc-prefixed commands used by ProcessUpdateOdbc.
        /// </summary>
        private void ProcessUpdateOutputOdbc(PipelineBufferWS bufferWS)
        {
            int rows;
            // An exception from ProcessBatch is outside the try and leaves the method. A zero
            // result ends the loop without a clear.
            while ((rows = odbcWriter.ProcessBatch(bufferWS.Wrapped)) > 0)
            {
                try
                {
                    Pipeline_GetUpdatedKeys(mergeUpdateCommand.ExecuteReader(), _updatedColumnMap, outTableUpdateResultsBuffer);
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    // For IsPostgre targets the replay runs under InvariantCulture, and the saved
                    // culture is restored once all rows are done.
                    CultureInfo cultureInfo = null;
                    if (databaseRecognize.Odbc.IsPostgre)
                    {
                        cultureInfo = Thread.CurrentThread.CurrentCulture;
                        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    }
                    for (int n = 0; n < rows; n++)
                    {
                        using (var dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref updateCommand, errorColumnIndex))
                            Pipeline_BulkInsertResult(dbDataReader, _updatedColumnMap, outTableUpdateResultsBuffer);

                        IncrementRowsWritten(1);
                        // The cursor advances only between rows. Every staged row is attempted
                        // regardless of NextRow's result.
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();

                    }
                    if (cultureInfo != null)
                        Thread.CurrentThread.CurrentCulture = cultureInfo;
                }
                clearTempCommand.ExecuteNonQuery();
            }
            if (bufferWS.Wrapped.EndOfRowset)
                outTableUpdateResultsBuffer.SetEndOfRowset();
        }

        /// <summary>
        /// Updates without results through the IBM writer. mergeUpdateCommand applies each staged
        /// batch, and on failure updateCommand replays the rows, adding the affected totals
        /// returned by the helper.
        /// </summary>
        private void ProcessUpdateIbm(PipelineBufferWS bufferWS, IIBMBatchWriter batchWriter)
        {
            while (true)
            {
                WriteIbmBatch(bufferWS, batchWriter);
                var rows = batchWriter.BatchRowsWritten;
                if (rows == 0)
                    break;
                try
                {
                    mergeUpdateCommand.ExecuteNonQuery();
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    int n = 0;
                    for (; n < rows; n++)
                    {
                        int affected = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, bufferWS, ref updateCommand, errorColumnIndex);
                        IncrementRowsWritten(affected);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    rows = n;
                }
                clearTempCommand.ExecuteNonQuery();
                // After the clear, the writer's NextRow flag decides whether another batch is
                // staged.
                if (!batchWriter.NextRow)
                    break;
            }
        }

        /// <summary>
        /// Prepares the next IBM batch. Reset must come before Init so counters from the previous
        /// batch do not carry over. Init takes tempTable and BatchSize for the batch limit.
        /// </summary>
        private void WriteIbmBatch(PipelineBufferWS bufferWS, IIBMBatchWriter batchWriter)
        {
            batchWriter.Reset();
            batchWriter.Init(this, bufferWS.Wrapped, tempTable, BatchSize);
            // Process stages the rows. Callers then read BatchRowsWritten, and a value of 0 ends
            // their loops.
            batchWriter.Process();
        }

        /// <summary>
        /// Handles OLE DB delete: oleDbMergeDeleteCommand applies the batch, and oleDbDeleteCommand deletes single rows on replay.
        /// </summary>
        private void ProcessDeleteOleDb(PipelineBufferWS bufferWS)
        {
            int rows;
            do
            {
                try
                {
                    // As in the update routine, InsertBatch sits inside the try, so a bulk-copy
                    // failure is replayed through oleDbDeleteCommand for the ProcessedRows rows.
                    oleDbBulkCopy.InsertBatch(bufferWS);
                    rows = oleDbBulkCopy.ProcessedRows;
                    if (rows == 0)
                        break;
                    // A successful set-based delete counts the whole batch, not the number of rows
                    // it removed.
                    oleDbMergeDeleteCommand.ExecuteNonQuery();
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    rows = oleDbBulkCopy.ProcessedRows;
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    for (int n = 0; n < rows; n++)
                    {
                        // Replayed deletes add whatever the helper returns, so a row that matches
                        // nothing may add 0.
                        int affected = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, bufferWS, ref oleDbDeleteCommand, errorColumnIndex);
                        IncrementRowsWritten(affected);
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();
                    }
                }
                // Skipped only when an empty batch breaks out of the loop. Otherwise it runs after
                // success and after replay alike.
                oleDbClearTempCommand.ExecuteNonQuery();
            } while (rows > 0);
        }

        /// <summary>
        /// Handles OLE DB delete-with-results, routed to _deletedColumnMap/outTableDeleteResultsBuffer.
        /// </summary>
        private void ProcessDeleteOutputOleDb(PipelineBufferWS bufferWS)
        {
            int rows;
            do
            {
                try
                {
                    oleDbBulkCopy.InsertBatch(bufferWS);
                    rows = oleDbBulkCopy.ProcessedRows;
                    if (rows == 0)
                        break;

                    // Delete results are mapped through _deletedColumnMap into
                    // outTableDeleteResultsBuffer. A failure during the mapping also sends the
                    // batch to replay.
                    Pipeline_GetUpdatedKeys(oleDbMergeDeleteCommand.ExecuteReader(), _deletedColumnMap, outTableDeleteResultsBuffer);
                    IncrementRowsWritten(rows);

                }
                catch (Exception e)
                {
                    rows = oleDbBulkCopy.ProcessedRows;
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    for (int n = 0; n < rows; n++)
                    {
                        // Each replayed delete yields its own reader, which is routed and then
                        // disposed by the using block. oleDbDeleteCommand is passed by ref.
                        using (DbDataReader dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref oleDbDeleteCommand, errorColumnIndex))
                            Pipeline_BulkInsertResult(dbDataReader, _deletedColumnMap, outTableDeleteResultsBuffer);
                        IncrementRowsWritten(1);
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();
                    }
                }
                oleDbClearTempCommand.ExecuteNonQuery();
            } while (rows > 0);
            if (bufferWS.Wrapped.EndOfRowset)
                outTableDeleteResultsBuffer.SetEndOfRowset();
        }

        /// <summary>
        /// Handles ODBC delete. The single-row command odbcDeleteCommand is kept in sync with any replacement
        /// made by the helper.
        /// </summary>
        private void ProcessDeleteOdbc(PipelineBufferWS bufferWS)
        {
            int rows;
            while ((rows = odbcWriter.ProcessBatch(bufferWS.Wrapped)) > 0)
            {
                try
                {
                    // Only a failure of the set-based delete is replayed. Exceptions from
                    // ProcessBatch in the while condition leave the method.
                    odbcMergeDeleteCommand.ExecuteNonQuery();
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    for (int n = 0; n < rows; n++)
                    {
                        // The ODBC field goes through a DbCommand local so it can be passed by
                        // ref, and any replacement is written back after the call.
                        DbCommand c = odbcDeleteCommand;
                        int affected = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, bufferWS, ref c, errorColumnIndex);
                        odbcDeleteCommand = c as OdbcCommand;
                        IncrementRowsWritten(affected);
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();
                    }
                }
                // Runs after every non-empty batch. The loop ends without it once ProcessBatch
                // stages nothing.
                odbcClearTempCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes through the Teradata bulk loader in the same cycle as ProcessUpdateTeradata. It
        /// streams up to BatchSize rows, closes the loader, runs odbcMergeDeleteCommand, and on
        /// failure replays the rows through odbcDeleteCommand.
        /// </summary>
        private void ProcessDeleteTeradata(PipelineBufferWS bufferWS)
        {
            int rows = 0;
            do
            {
                try
                {
                    // The bound is checked before NextRow, so a full batch does not advance the
                    // cursor past an unsent row.
                    for (rows = 0; rows < BatchSize && bufferWS.Wrapped.NextRow(); rows++)
                    {
                        teradataBulkCopy.SendRow(bufferWS.Wrapped);
                    }
                    // The loader is closed before odbcMergeDeleteCommand runs, so the merge acts
                    // on the rows it received.
                    teradataBulkCopy?.Dispose();
                    teradataBulkCopy = null;

                    // An empty batch exits here with the loader already null, skipping the clear
                    // and the reopen.
                    if (rows == 0)
                        break;
                    odbcMergeDeleteCommand.ExecuteNonQuery();
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    CultureInfo cultureInfo = null;
                    if (databaseRecognize.Odbc.IsPostgre)
                    {
                        cultureInfo = Thread.CurrentThread.CurrentCulture;
                        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    }
                    for (int n = 0; n < rows; n++)
                    {
                        DbCommand c = odbcDeleteCommand;
                        int affected = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, bufferWS, ref c, errorColumnIndex);
                        odbcDeleteCommand = c as OdbcCommand;
                        IncrementRowsWritten(affected);
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();
                    }
                    if (cultureInfo != null)
                        Thread.CurrentThread.CurrentCulture = cultureInfo;
                }
                odbcClearTempCommand.ExecuteNonQuery();
                // A fresh loader is opened only if more input may follow, so the next pass's
                // SendRow has a target.
                if (!bufferWS.Wrapped.EndOfRowset)
                    teradataBulkCopy = new TeradataBulkCopy(this, tempTable, true);
            } while (rows > 0);
        }

        /// <summary>
        /// Deletes through a generic batch reader. mergeDeleteCommand applies each batch, and on
        /// failure the rows are replayed individually, counting one per row.
        /// </summary>
        private void ProcessDeleteBatch(PipelineBufferWS bufferWS, IBatchReader batchReader)
        {
            int rows;
            do
            {
                batchReader.Reset();
                batchReader.Process(bufferWS.Wrapped);
                rows = batchReader.RowsWritten;

                if (rows == 0)
                    break;
                try
                {
                    mergeDeleteCommand.ExecuteNonQuery();
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    // On Sybase, mergeDeleteCommand is rebuilt by
                    // AseCommands.SetupTempDeleteCommand before the replay starts, so the next
                    // batch uses the new command.
                    if (databaseRecognize.AdoNet.IsSybase)
                        mergeDeleteCommand = AseCommands.SetupTempDeleteCommand(this);
                    rows = batchReader.RowsWritten;
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    int n = 0;
                    for (; n < rows; n++)
                    {
                        // On Sybase, Pipeline_MergeCommand may replace deleteCommand (passed by ref); other providers reuse
                        // deleteCommand as is.
                        if (databaseRecognize.AdoNet.IsSybase)
                            Pipeline_MergeCommand(bufferWS, ref deleteCommand);
                        else
                            Pipeline_ExecuteCommand(bufferWS, deleteCommand);
                        // Counts one per replayed row, because neither replay call returns an
                        // affected count here.
                        IncrementRowsWritten(1);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    // A short replay lowers rows, and a stop after the first row ends the loop
                    // once the clear has run.
                    rows = n;
                }
                clearTempCommand.ExecuteNonQuery();
            } while (rows > 0);
        }

        /// <summary>
        /// Handles delete-with-results through a batch reader; replayed readers are disposed after
        /// Pipeline_BulkInsertResult.
        /// </summary>
        private void ProcessDeleteOutputBatch(PipelineBufferWS bufferWS, IBatchReader batchReader)
        {
            int rows;
            do
            {
                batchReader.Reset();
                batchReader.Process(bufferWS.Wrapped);
                rows = batchReader.RowsWritten;

                if (rows == 0)
                    break;
                try
                {
                    // mergeDeleteCommand's reader carries the batch's delete results. They are
                    // mapped through _deletedColumnMap before the batch is counted.
                    Pipeline_GetUpdatedKeys(mergeDeleteCommand.ExecuteReader(), _deletedColumnMap, outTableDeleteResultsBuffer);
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    rows = batchReader.RowsWritten;
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    int n = 0;
                    for (; n < rows; n++)
                    {
                        // deleteCommand is passed by ref and its reader is disposed by the using
                        // block after Pipeline_BulkInsertResult has routed the row.
                        using (var dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref deleteCommand, errorColumnIndex))
                            Pipeline_BulkInsertResult(dbDataReader, _deletedColumnMap, outTableDeleteResultsBuffer);
                        IncrementRowsWritten(1);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    rows = n;
                }
                clearTempCommand.ExecuteNonQuery();
            } while (rows > 0);
            if (bufferWS.Wrapped.EndOfRowset)
                outTableDeleteResultsBuffer.SetEndOfRowset();
        }

        /// <summary>
        /// Deletes with results through the IBM writer. mergeDeleteCommand's reader feeds
        /// outTableDeleteResultsBuffer, and failed batches are replayed through deleteCommand, one
        /// reader per row.
        /// </summary>
        private void ProcessDeleteOutputIbm(PipelineBufferWS bufferWS, IIBMBatchWriter batchWriter)
        {
            while (true)
            {
                WriteIbmBatch(bufferWS, batchWriter);
                var rows = batchWriter.BatchRowsWritten;
                if (rows == 0)
                    break;
                try
                {
                    Pipeline_GetUpdatedKeys(mergeDeleteCommand.ExecuteReader(), _deletedColumnMap, outTableDeleteResultsBuffer);
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    int n = 0;
                    // n is declared before the loop so the number of completed rows is still
                    // available after a break.
                    for (n = 0; n < rows; n++)
                    {
                        using (var dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref deleteCommand, errorColumnIndex))
                            Pipeline_BulkInsertResult(dbDataReader, _deletedColumnMap, outTableDeleteResultsBuffer);
                        IncrementRowsWritten(1);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    rows = n;
                }
                clearTempCommand.ExecuteNonQuery();
                // The writer's NextRow flag ends the loop once no further rows are pending.
                if (!batchWriter.NextRow)
                    break;
            }
            // The delete results output is closed only on the final input buffer.
            if (bufferWS.Wrapped.EndOfRowset)
                outTableDeleteResultsBuffer.SetEndOfRowset();
        }

        /// <summary>
        /// Handles delete-with-results from a returned cursor. clearTempCommand runs per replayed row and clearBulkResultsCommand
        /// once per batch.
        /// </summary>
        private void ProcessDeleteOutputCursor(PipelineBufferWS bufferWS, IBatchReader batchReader)
        {
            int rows;
            do
            {
                batchReader.Reset();
                batchReader.Process(bufferWS.Wrapped);
                rows = batchReader.RowsWritten;

                if (rows == 0)
                    break;
                try
                {
                    mergeDeleteCommand.ExecuteNonQuery();
                    // The batch's delete results come from a cursor in parameter 0, opened by
                    // reflection.
                    object value = mergeDeleteCommand.Parameters[0].Value;
                    DbDataReader dbDataReader = value.GetType().GetMethod("ExecuteReader").Invoke(value, null) as DbDataReader;
                    Pipeline_GetUpdatedKeys(dbDataReader, _deletedColumnMap, outTableDeleteResultsBuffer);
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    rows = batchReader.RowsWritten;
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    int n = 0;
                    for (; n < rows; n++)
                    {
                        DbDataReader dbDataReader = DatabaseCommands.ExecuteActonDbCommand(
                            this,
                            bufferWS,
                            ref oracleDeleteCommand,
                            errorColumnIndex,
                            c =>
                            {
                                c.ExecuteNonQuery();
                                // The single-row form reads its cursor from the last parameter of
                                // oracleDeleteCommand.
                                var value = c.Parameters[c.Parameters.Count - 1].Value;
                                var dr = value.GetType().GetMethod("ExecuteReader").Invoke(value, null) as DbDataReader;
                                if (dr.Read())
                                    return dr;
                                dr.Dispose();
                                return null;
                            });

                        Pipeline_BulkInsertResult(dbDataReader, _deletedColumnMap, outTableDeleteResultsBuffer);
                        // As in the update cursor path, clearTempCommand runs after each replayed
                        // row's result has been routed.
                        clearTempCommand.ExecuteNonQuery();
                        IncrementRowsWritten(1);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    rows = n;
                }
                // Ends each batch on both paths before the reader stages the next rows.
                clearBulkResultsCommand.ExecuteNonQuery();
            } while (rows > 0);
            if (bufferWS.Wrapped.EndOfRowset)
                outTableDeleteResultsBuffer.SetEndOfRowset();
        }

        /// <summary>
        /// Deletes with results over ODBC. odbcWriter stages the rows, mergeDeleteCommand returns
        /// the batch results, and deleteCommand replays failed rows, with clearTempCommand after
        /// each batch.
        /// </summary>
        private void ProcessDeleteOutputOdbc(PipelineBufferWS bufferWS)
        {
            int rows;
            while ((rows = odbcWriter.ProcessBatch(bufferWS.Wrapped)) > 0)
            {
                try
                {
                    Pipeline_GetUpdatedKeys(mergeDeleteCommand.ExecuteReader(), _deletedColumnMap, outTableDeleteResultsBuffer);
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    // All rows are replayed, and the cursor advances between them but not after
                    // the last one.
                    for (int n = 0; n < rows; n++)
                    {
                        using (var dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref deleteCommand, errorColumnIndex))
                            Pipeline_BulkInsertResult(dbDataReader, _deletedColumnMap, outTableDeleteResultsBuffer);

                        IncrementRowsWritten(1);
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();
                    }
                }
                // Runs once per non-empty batch. The loop ends when ProcessBatch returns 0.
                clearTempCommand.ExecuteNonQuery();
            }
            if (bufferWS.Wrapped.EndOfRowset)
                outTableDeleteResultsBuffer.SetEndOfRowset();
        }

        /// <summary>
        /// Handles delete through the IBM writer; replay goes through Pipeline_ExecuteCommand with deleteCommand.
        /// </summary>
        private void ProcessDeleteIbm(PipelineBufferWS bufferWS, IIBMBatchWriter batchWriter)
        {
            while (true)
            {
                WriteIbmBatch(bufferWS, batchWriter);
                var rows = batchWriter.BatchRowsWritten;
                if (rows == 0)
                    break;
                try
                {
                    mergeDeleteCommand.ExecuteNonQuery();
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    int n = 0;
                    for (n = 0; n < rows; n++)
                    {
                        // Pipeline_ExecuteCommand takes deleteCommand by value, so the field is
                        // never replaced during this replay. Each row counts as one.
                        Pipeline_ExecuteCommand(bufferWS, deleteCommand);
                        IncrementRowsWritten(1);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    rows = n;
                }
                clearTempCommand.ExecuteNonQuery();
                if (!batchWriter.NextRow)
                    break;
            }
        }

        /// <summary>
        /// Handles OLE DB upsert. The batch goes through oleDbAuxCommand2. On replay, each row is first tested
        /// with oleDbSelectCommand, then updated or inserted.
        /// </summary>
        private void ProcessUpsertOleDb(PipelineBufferWS bufferWS, bool delete)
        {
            int rows;
            do
            {
                try
                {
                    oleDbBulkCopy.InsertBatch(bufferWS);
                    rows = oleDbBulkCopy.ProcessedRows;
                    if (rows == 0)
                        break;

                    // oleDbAuxCommand2 applies the whole staged batch. On success, rows is added
                    // as the count.
                    oleDbAuxCommand2.ExecuteNonQuery();
                    IncrementRowsWritten(rows);

                }
                catch (Exception e)
                {
                    rows = oleDbBulkCopy.ProcessedRows;
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    for (int n = 0; n < rows; n++)
                    {
                        // The scalar from oleDbSelectCommand decides between update and insert for
                        // this row.
                        int result = DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref oleDbSelectCommand, errorColumnIndex);
                        // A positive result from oleDbSelectCommand means the row exists, so it is updated via
                        // oleDbUpdateCommand. Otherwise oleDbInsertCommand inserts it, and its scalar result is what gets
                        // counted.
                        if (result > 0)
                        {
                            result = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, bufferWS, ref oleDbUpdateCommand, errorColumnIndex);
                        }
                        else
                        {
                            // For a new row, the insert command's scalar result is the amount
                            // added to the rows-written count.
                            result = DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref oleDbInsertCommand, errorColumnIndex);
                        }
                        IncrementRowsWritten(result);
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();
                    }
                }
                // With delete set, oleDbAuxCommand3 runs after each batch and before oleDbClearTempCommand.
                if (delete)
                    oleDbAuxCommand3.ExecuteNonQuery();
                // oleDbClearTempCommand runs last in every non-empty batch. An empty batch breaks
                // out before the optional oleDbAuxCommand3 and before this clear.
                oleDbClearTempCommand.ExecuteNonQuery();
            } while (rows > 0);
        }
    }
}
