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
        /// through glu to ggr. On failure, rows are re-sent singly through ggj and their results go
        /// through glv.
        /// </summary>
        private void ProcessInsertOutputIbm(PipelineBufferWS bufferWS, IIBMBatchWriter batchWriter)
        {
            while (true)
            {
                WriteIbmBatch(bufferWS, batchWriter);
                var rows = batchWriter.BatchRowsWritten;
                if (rows == 0)
                    break;
                try
                {
                    glu(ggy.ExecuteReader(), ggu, ggr);
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    try
                    {
                        // The cursor sits on the last row of the failed batch, so stepping back
                        // rows - 1 lands on its first row. For example, a 5-row batch ending at
                        // row 104 restarts at row 100.
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        // If the relative move is rejected, the batch is taken to be the final
                        // rows of the buffer. For example, RowCount 250 and rows 50 restart at row
                        // 200.
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    int n = 0;
                    for (; n < rows; n++)
                    {
                        using (var dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref ggj, gdb))
                            glv(dbDataReader, ggu, ggr);
                        IncrementRowsWritten(1);
                        // The cursor is advanced only between rows, so after the replay it rests
                        // on the batch's last row, just as it would after a successful batch.
                        // Stopping early when the buffer runs out leaves n below rows.
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    // The count of rows actually replayed decides whether the outer loop
                    // continues.
                    rows = n;
                }
                // This runs after every batch, whether it succeeded or was replayed, and before
                // the next batch is staged.
                ggd.ExecuteNonQuery();
                // The writer reports whether input is left; when it has none, the loop ends even
                // if this batch was full.
                if (!batchWriter.NextRow)
                    break;
            }
            // The output is closed only once the input buffer is exhausted, so later buffers can
            // still add result rows.
            if (bufferWS.Wrapped.EndOfRowset)
                ggr.SetEndOfRowset();
        }

        /// <summary>
        /// Handles insert-with-results where the command returns a cursor in a parameter. The batch
        /// form reads parameter 0; the per-row form reads the last parameter.
        /// </summary>
        private void ProcessInsertOutputCursor(PipelineBufferWS bufferWS, IBatchReader batchReader)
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
                    ggy.ExecuteNonQuery();
                    object value = ggy.Parameters[0].Value;
                    // The parameter value's type is not known here, so its ExecuteReader is found
                    // and called by reflection to obtain the result reader.
                    DbDataReader dbDataReader = value.GetType().GetMethod("ExecuteReader").Invoke(value, null) as DbDataReader;
                    glu(dbDataReader, ggu, ggr);
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    // This is re-read after the failure so the replay uses the count the reader
                    // actually staged.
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
                            ref gen,
                            gdb,
                            c =>
                            {
                                c.ExecuteNonQuery();
                                object value = c.Parameters[c.Parameters.Count - 1].Value;
                                DbDataReader dr = value.GetType().GetMethod("ExecuteReader").Invoke(value, null) as DbDataReader;
                                // A reader is handed on only when it has a row. Otherwise it is
                                // disposed and null is passed, so glv receives either a positioned
                                // reader or null.
                                if (dr.Read())
                                    return dr;
                                dr.Dispose();
                                return null;
                            });
                        glv(dbDataReader, ggu, ggr);
                        IncrementRowsWritten(1);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    rows = n;
                }
                ggd.ExecuteNonQuery();
            } while (rows > 0);
            if (bufferWS.Wrapped.EndOfRowset)
                ggr.SetEndOfRowset();
        }

        /// <summary>
        /// Handles ODBC insert-with-results. ProcessBatch both stages the rows and returns their
        /// count; zero ends the loop.
        /// </summary>
        private void ProcessInsertOutputOdbc(PipelineBufferWS bufferWS)
        {
            int rows;
            do
            {
                try
                {
                    rows = gdv.ProcessBatch(bufferWS.Wrapped);
                    if (rows > 0)
                    {
                        glu(ggy.ExecuteReader(), ggu, ggr);
                        IncrementRowsWritten(rows);
                    }
                }
                catch (Exception e)
                {
                    // ProcessBatch may throw part way through, so the count read so far, not its
                    // return value, gives the number of rows to replay.
                    rows = gdv.BatchRowsRead;
                    try
                    {
                        bufferWS.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        bufferWS.Wrapped.CurrentRow = bufferWS.Wrapped.RowCount - rows;
                    }
                    CultureInfo cultureInfo = null;
                    // For PostgreSQL over ODBC, the single-row replay runs under the invariant
                    // culture. The caller's culture is saved and restored after the loop.
                    if (gdh.Odbc.IsPostgre)
                    {
                        cultureInfo = Thread.CurrentThread.CurrentCulture;
                        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    }
                    for (int n = 0; n < rows; n++)
                    {
                        using (var dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref ggj, gdb))
                            glv(dbDataReader, ggu, ggr);

                        IncrementRowsWritten(1);
                        // Here the return value of NextRow is not checked, so the loop always runs
                        // rows times.
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();

                    }
                    if (cultureInfo != null)
                        Thread.CurrentThread.CurrentCulture = cultureInfo;
                }
                ggd.ExecuteNonQuery();
            } while (rows > 0);
            if (bufferWS.Wrapped.EndOfRowset)
                ggr.SetEndOfRowset();
        }

        /// <summary>
        /// Updates the OLE DB target in batches: gdl stages rows, gdr applies the whole batch, and
        /// on failure the same rows are replayed one at a time through gdn so each row succeeds or
        /// fails on its own.
        /// </summary>
        private void ProcessUpdateOleDb(PipelineBufferWS bufferWS)
        {
            int rows;
            do
            {
                try
                {
                    // InsertBatch fills the staging batch; ProcessedRows is how many rows it took,
                    // and zero means the input is used up.
                    gdl.InsertBatch(bufferWS);
                    rows = gdl.ProcessedRows;
                    if (rows == 0)
                        break;
                    gdr.ExecuteNonQuery();
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    // This is read again in the handler because InsertBatch itself may be what
                    // threw.
                    rows = gdl.ProcessedRows;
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
                        int affected = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, bufferWS, ref gdn, gdb);
                        // The count the database reports is added, so a row matching nothing adds
                        // zero.
                        IncrementRowsWritten(affected);
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();
                    }
                }
                // gdq runs after every batch, on both the success and the replay path.
                gdq.ExecuteNonQuery();
            } while (rows > 0);
        }

        /// <summary>
        /// Handles OLE DB update-with-results: the batch reader is routed through glu to ggv/ggs,
        /// and single-row readers through glv.
        /// </summary>
        private void ProcessUpdateOutputOleDb(PipelineBufferWS bufferWS)
        {
            int rows;
            do
            {
                try
                {
                    gdl.InsertBatch(bufferWS);
                    rows = gdl.ProcessedRows;
                    if (rows == 0)
                        break;

                    glu(gdr.ExecuteReader(), ggv, ggs);
                    IncrementRowsWritten(rows);

                }
                catch (Exception e)
                {
                    rows = gdl.ProcessedRows;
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
                        DbDataReader dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref gdn, gdb);
                        // For Microsoft's DB2 provider, a null reader means the single-row command
                        // must be rebuilt before the next row. The old one is disposed first.
                        if (dbDataReader == null && gdh.OleDb.IsMSDB2)
                        {
                            gdn.Dispose();
                            gdn = DB2DatabaseCommands.SetupUpdateResultCommand(this);
                        }
                        glv(dbDataReader, ggv, ggs);
                        // The reader may be null here, so it is disposed conditionally, after glv
                        // has consumed it.
                        dbDataReader?.Dispose();
                        IncrementRowsWritten(1);
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();
                    }
                }
                gdq.ExecuteNonQuery();
            } while (rows > 0);
            if (bufferWS.Wrapped.EndOfRowset)
                ggs.SetEndOfRowset();
        }

        /// <summary>
        /// Handles ODBC update. The while form skips the cleanup command entirely when no rows
        /// remain.
        /// </summary>
        private void ProcessUpdateOdbc(PipelineBufferWS bufferWS)
        {
            int rows;
            while ((rows = gdv.ProcessBatch(bufferWS.Wrapped)) > 0)
            {
                try
                {
                    geb.ExecuteNonQuery();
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
                    if (gdh.Odbc.IsPostgre)
                    {
                        cultureInfo = Thread.CurrentThread.CurrentCulture;
                        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    }
                    for (int n = 0; n < rows; n++)
                    {
                        // The helper takes a DbCommand by ref and may replace it, so the
                        // replacement is copied back into the ODBC-typed field.
                        DbCommand c = gdx;
                        int affected = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, bufferWS, ref c, gdb);
                        gdx = c as OdbcCommand;
                        IncrementRowsWritten(affected);
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();
                    }
                    if (cultureInfo != null)
                        Thread.CurrentThread.CurrentCulture = cultureInfo;
                }
                // gea runs once per batch, after success or replay.
                gea.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Handles update through a Teradata bulk loader. Rows are streamed into gfq, the loader is
        /// closed, and then geb applies them.
        /// </summary>
        private void ProcessUpdateTeradata(PipelineBufferWS bufferWS)
        {
            int rows = 0;
            do
            {
                try
                {
                    // Each row read moves the cursor forward. BatchSize caps one load, and a false
                    // NextRow means the input is exhausted.
                    for (rows = 0; rows < BatchSize && bufferWS.Wrapped.NextRow(); rows++)
                    {
                        gfq.SendRow(bufferWS.Wrapped);
                        IncrementRowsWritten(1);
                    }
                    // The loader is closed before geb runs, so the sent rows are committed to the
                    // staging side first.
                    gfq?.Dispose();
                    gfq = null;

                    if (rows == 0)
                        break;
                    geb.ExecuteNonQuery();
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
                    if (gdh.Odbc.IsPostgre)
                    {
                        cultureInfo = Thread.CurrentThread.CurrentCulture;
                        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    }
                    for (int n = 0; n < rows; n++)
                    {
                        DbCommand c = gdx;
                        int affected = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, bufferWS, ref c, gdb);
                        gdx = c as OdbcCommand;
                        IncrementRowsWritten(affected);
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();
                    }
                    if (cultureInfo != null)
                        Thread.CurrentThread.CurrentCulture = cultureInfo;
                }
                gea.ExecuteNonQuery();
                // A fresh loader is opened only if more input may follow. At end of rowset gfq
                // stays null.
                if (!bufferWS.Wrapped.EndOfRowset)
                    gfq = new TeradataBulkCopy(this, gde, true);
            } while (rows > 0);
        }

        /// <summary>
        /// Handles update through a generic batch reader: Reset clears the previous batch, and
        /// Process stages rows from the cursor.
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
                    ggg.ExecuteNonQuery();
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    // On Sybase ASE the merge command is rebuilt after a failure before anything
                    // else runs on it.
                    if (gdh.AdoNet.IsSybase)
                        ggg = AseCommands.SetupMergeUpdateCommand(this);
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
                        int affected = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, bufferWS, ref ggk, gdb);
                        IncrementRowsWritten(affected);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    rows = n;
                }
                ggd.ExecuteNonQuery();
            } while (rows > 0);
        }

        /// <summary>
        /// Handles update-with-results through a batch reader. Failed batches are replayed per row
        /// via ggk.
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
                    glu(ggg.ExecuteReader(), ggv, ggs);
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
                        using (var dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref ggk, gdb))
                            glv(dbDataReader, ggv, ggs);
                        IncrementRowsWritten(1);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    rows = n;
                }
                ggd.ExecuteNonQuery();
            } while (rows > 0);
            if (bufferWS.Wrapped.EndOfRowset)
                ggs.SetEndOfRowset();
        }

        /// <summary>
        /// Handles update-with-results through the IBM writer; this follows the insert form with
        /// ggg/ggk and the ggv/ggs outputs.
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
                    glu(ggg.ExecuteReader(), ggv, ggs);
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
                        using (var dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref ggk, gdb))
                            glv(dbDataReader, ggv, ggs);
                        IncrementRowsWritten(1);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    rows = n;
                }
                ggd.ExecuteNonQuery();
                if (!batchWriter.NextRow)
                    break;
            }
            if (bufferWS.Wrapped.EndOfRowset)
                ggs.SetEndOfRowset();
        }

        /// <summary>
        /// Handles update-with-results from a returned cursor. In the replay, ggd also runs after
        /// each single row, and ggc closes the batch.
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
                    ggg.ExecuteNonQuery();
                    object value = ggg.Parameters[0].Value;
                    DbDataReader dbDataReader = value.GetType().GetMethod("ExecuteReader").Invoke(value, null) as DbDataReader;
                    glu(dbDataReader, ggv, ggs);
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
                            ref geo,
                            gdb,
                            c =>
                            {
                                c.ExecuteNonQuery();
                                var value = c.Parameters[c.Parameters.Count - 1].Value;
                                var dr = value.GetType().GetMethod("ExecuteReader").Invoke(value, null) as DbDataReader;
                                if (dr.Read())
                                    return dr;
                                dr.Dispose();
                                return null;
                            });
                        glv(dbDataReader, ggv, ggs);
                        // Here ggd runs per replayed row, after its result has been routed.
                        ggd.ExecuteNonQuery();
                        IncrementRowsWritten(1);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    rows = n;
                }
                ggc.ExecuteNonQuery();
            } while (rows > 0);
            if (bufferWS.Wrapped.EndOfRowset)
                ggs.SetEndOfRowset();
        }

        /// <summary>
        /// Handles ODBC update-with-results. The PostgreSQL invariant-culture rule applies during
        /// the single-row replay.
        /// </summary>
        private void ProcessUpdateOutputOdbc(PipelineBufferWS bufferWS)
        {
            int rows;
            while ((rows = gdv.ProcessBatch(bufferWS.Wrapped)) > 0)
            {
                try
                {
                    glu(ggg.ExecuteReader(), ggv, ggs);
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
                    if (gdh.Odbc.IsPostgre)
                    {
                        cultureInfo = Thread.CurrentThread.CurrentCulture;
                        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    }
                    for (int n = 0; n < rows; n++)
                    {
                        using (var dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref ggk, gdb))
                            glv(dbDataReader, ggv, ggs);

                        IncrementRowsWritten(1);
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();

                    }
                    if (cultureInfo != null)
                        Thread.CurrentThread.CurrentCulture = cultureInfo;
                }
                ggd.ExecuteNonQuery();
            }
            if (bufferWS.Wrapped.EndOfRowset)
                ggs.SetEndOfRowset();
        }

        /// <summary>
        /// Handles update through the IBM writer without outputs; the replay counts rows the
        /// database reports as affected.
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
                    ggg.ExecuteNonQuery();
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
                        int affected = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, bufferWS, ref ggk, gdb);
                        IncrementRowsWritten(affected);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    rows = n;
                }
                ggd.ExecuteNonQuery();
                if (!batchWriter.NextRow)
                    break;
            }
        }

        /// <summary>
        /// Prepares the next IBM batch. Reset must come before Init so counters from the previous
        /// batch do not carry over. Init takes gde and BatchSize for the batch limit.
        /// </summary>
        private void WriteIbmBatch(PipelineBufferWS bufferWS, IIBMBatchWriter batchWriter)
        {
            batchWriter.Reset();
            batchWriter.Init(this, bufferWS.Wrapped, gde, BatchSize);
            batchWriter.Process();
        }

        /// <summary>
        /// Handles OLE DB delete: gds applies the batch, and gdo deletes single rows on replay.
        /// </summary>
        private void ProcessDeleteOleDb(PipelineBufferWS bufferWS)
        {
            int rows;
            do
            {
                try
                {
                    gdl.InsertBatch(bufferWS);
                    rows = gdl.ProcessedRows;
                    if (rows == 0)
                        break;
                    gds.ExecuteNonQuery();
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    rows = gdl.ProcessedRows;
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
                        int affected = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, bufferWS, ref gdo, gdb);
                        IncrementRowsWritten(affected);
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();
                    }
                }
                gdq.ExecuteNonQuery();
            } while (rows > 0);
        }

        /// <summary>
        /// Handles OLE DB delete-with-results, routed to ggw/ggt.
        /// </summary>
        private void ProcessDeleteOutputOleDb(PipelineBufferWS bufferWS)
        {
            int rows;
            do
            {
                try
                {
                    gdl.InsertBatch(bufferWS);
                    rows = gdl.ProcessedRows;
                    if (rows == 0)
                        break;

                    glu(gds.ExecuteReader(), ggw, ggt);
                    IncrementRowsWritten(rows);

                }
                catch (Exception e)
                {
                    rows = gdl.ProcessedRows;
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
                        using (DbDataReader dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref gdo, gdb))
                            glv(dbDataReader, ggw, ggt);
                        IncrementRowsWritten(1);
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();
                    }
                }
                gdq.ExecuteNonQuery();
            } while (rows > 0);
            if (bufferWS.Wrapped.EndOfRowset)
                ggt.SetEndOfRowset();
        }

        /// <summary>
        /// Handles ODBC delete. The single-row command gdy is kept in sync with any replacement
        /// made by the helper.
        /// </summary>
        private void ProcessDeleteOdbc(PipelineBufferWS bufferWS)
        {
            int rows;
            while ((rows = gdv.ProcessBatch(bufferWS.Wrapped)) > 0)
            {
                try
                {
                    gec.ExecuteNonQuery();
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
                        DbCommand c = gdy;
                        int affected = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, bufferWS, ref c, gdb);
                        gdy = c as OdbcCommand;
                        IncrementRowsWritten(affected);
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();
                    }
                }
                gea.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Handles delete through the Teradata loader. The stream, close, apply and reopen order
        /// matches the update form.
        /// </summary>
        private void ProcessDeleteTeradata(PipelineBufferWS bufferWS)
        {
            int rows = 0;
            do
            {
                try
                {
                    for (rows = 0; rows < BatchSize && bufferWS.Wrapped.NextRow(); rows++)
                    {
                        gfq.SendRow(bufferWS.Wrapped);
                        IncrementRowsWritten(1);
                    }
                    gfq?.Dispose();
                    gfq = null;

                    if (rows == 0)
                        break;
                    gec.ExecuteNonQuery();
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
                    if (gdh.Odbc.IsPostgre)
                    {
                        cultureInfo = Thread.CurrentThread.CurrentCulture;
                        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    }
                    for (int n = 0; n < rows; n++)
                    {
                        DbCommand c = gdy;
                        int affected = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, bufferWS, ref c, gdb);
                        gdy = c as OdbcCommand;
                        IncrementRowsWritten(affected);
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();
                    }
                    if (cultureInfo != null)
                        Thread.CurrentThread.CurrentCulture = cultureInfo;
                }
                gea.ExecuteNonQuery();
                if (!bufferWS.Wrapped.EndOfRowset)
                    gfq = new TeradataBulkCopy(this, gde, true);
            } while (rows > 0);
        }

        /// <summary>
        /// Handles delete through a batch reader. The single-row path differs for Sybase.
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
                    ggh.ExecuteNonQuery();
                    IncrementRowsWritten(rows);
                }
                catch (Exception e)
                {
                    // On Sybase ASE the temp-table delete command is rebuilt after a failure.
                    if (gdh.AdoNet.IsSybase)
                        ggh = AseCommands.SetupTempDeleteCommand(this);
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
                        // On Sybase, gmi may replace ggl (passed by ref); other providers reuse
                        // ggl as is.
                        if (gdh.AdoNet.IsSybase)
                            gmi(bufferWS, ref ggl);
                        else
                            gme(bufferWS, ggl);
                        // Exactly one row is counted per replayed row here, not the affected
                        // count.
                        IncrementRowsWritten(1);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    rows = n;
                }
                ggd.ExecuteNonQuery();
            } while (rows > 0);
        }

        /// <summary>
        /// Handles delete-with-results through a batch reader; replayed readers are disposed after
        /// glv.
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
                    glu(ggh.ExecuteReader(), ggw, ggt);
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
                        using (var dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref ggl, gdb))
                            glv(dbDataReader, ggw, ggt);
                        IncrementRowsWritten(1);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    rows = n;
                }
                ggd.ExecuteNonQuery();
            } while (rows > 0);
            if (bufferWS.Wrapped.EndOfRowset)
                ggt.SetEndOfRowset();
        }

        /// <summary>
        /// Handles delete-with-results through the IBM writer.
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
                    glu(ggh.ExecuteReader(), ggw, ggt);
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
                        using (var dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref ggl, gdb))
                            glv(dbDataReader, ggw, ggt);
                        IncrementRowsWritten(1);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    rows = n;
                }
                ggd.ExecuteNonQuery();
                if (!batchWriter.NextRow)
                    break;
            }
            if (bufferWS.Wrapped.EndOfRowset)
                ggt.SetEndOfRowset();
        }

        /// <summary>
        /// Handles delete-with-results from a returned cursor. ggd runs per replayed row and ggc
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
                    ggh.ExecuteNonQuery();
                    object value = ggh.Parameters[0].Value;
                    DbDataReader dbDataReader = value.GetType().GetMethod("ExecuteReader").Invoke(value, null) as DbDataReader;
                    glu(dbDataReader, ggw, ggt);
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
                            ref gep,
                            gdb,
                            c =>
                            {
                                c.ExecuteNonQuery();
                                var value = c.Parameters[c.Parameters.Count - 1].Value;
                                var dr = value.GetType().GetMethod("ExecuteReader").Invoke(value, null) as DbDataReader;
                                if (dr.Read())
                                    return dr;
                                dr.Dispose();
                                return null;
                            });

                        glv(dbDataReader, ggw, ggt);
                        ggd.ExecuteNonQuery();
                        IncrementRowsWritten(1);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    rows = n;
                }
                ggc.ExecuteNonQuery();
            } while (rows > 0);
            if (bufferWS.Wrapped.EndOfRowset)
                ggt.SetEndOfRowset();
        }

        /// <summary>
        /// Handles ODBC delete-with-results; no culture switch is made on this path.
        /// </summary>
        private void ProcessDeleteOutputOdbc(PipelineBufferWS bufferWS)
        {
            int rows;
            while ((rows = gdv.ProcessBatch(bufferWS.Wrapped)) > 0)
            {
                try
                {
                    glu(ggh.ExecuteReader(), ggw, ggt);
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
                        using (var dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref ggl, gdb))
                            glv(dbDataReader, ggw, ggt);

                        IncrementRowsWritten(1);
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();
                    }
                }
                ggd.ExecuteNonQuery();
            }
            if (bufferWS.Wrapped.EndOfRowset)
                ggt.SetEndOfRowset();
        }

        /// <summary>
        /// Handles delete through the IBM writer; replay goes through gme with ggl.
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
                    ggh.ExecuteNonQuery();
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
                        gme(bufferWS, ggl);
                        IncrementRowsWritten(1);
                        if (n < rows - 1 && !bufferWS.Wrapped.NextRow())
                            break;
                    }
                    rows = n;
                }
                ggd.ExecuteNonQuery();
                if (!batchWriter.NextRow)
                    break;
            }
        }

        /// <summary>
        /// Handles OLE DB upsert. The batch goes through gdt. On replay, each row is first tested
        /// with gdp, then updated or inserted.
        /// </summary>
        private void ProcessUpsertOleDb(PipelineBufferWS bufferWS, bool delete)
        {
            int rows;
            do
            {
                try
                {
                    gdl.InsertBatch(bufferWS);
                    rows = gdl.ProcessedRows;
                    if (rows == 0)
                        break;

                    gdt.ExecuteNonQuery();
                    IncrementRowsWritten(rows);

                }
                catch (Exception e)
                {
                    rows = gdl.ProcessedRows;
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
                        int num = DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref gdp, gdb);
                        // A positive result from gdp means the row exists, so it is updated via
                        // gdn. Otherwise gdm inserts it, and its scalar result is what gets
                        // counted.
                        if (num > 0)
                        {
                            num = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, bufferWS, ref gdn, gdb);
                        }
                        else
                        {
                            num = DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref gdm, gdb);
                        }
                        IncrementRowsWritten(num);
                        if (n < rows - 1)
                            bufferWS.Wrapped.NextRow();
                    }
                }
                // With delete set, gdu runs after each batch and before gdq.
                if (delete)
                    gdu.ExecuteNonQuery();
                gdq.ExecuteNonQuery();
            } while (rows > 0);
        }
    }
}
