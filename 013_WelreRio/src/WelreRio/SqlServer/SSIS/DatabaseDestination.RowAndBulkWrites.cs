/*
 * Sends the destination component's incoming rows to the database, picking the provider-specific
 * command or writer from the flags on databaseRecognize. The flags combine a connection kind
 * (ADO.NET, OLE DB or ODBC) with a database kind. Row modes run prepared commands for each buffer
 * row. Their "WithResults" variants also copy the rows the database returns into the inserted,
 * updated or deleted output buffers, using the matching column maps. Bulk modes load every buffer
 * through BulkWrite. Then, only on the buffer that reports end of rowset, they close the loaders
 * and run one merge, update, delete or result statement. The bulk result methods close their
 * output buffer at the end whatever the provider.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using static af.S.A;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DatabaseDestination : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Inserts the buffer's rows and sends each row the insert returns to the inserted-records
        /// output through _insertedColumnMap. The checks run in a fixed order and the first
        /// matching flag wins. Oracle goes through Pipeline_MergeCommand with false as its last
        /// argument, while every other provider uses Pipeline_InsertCommand. If no flag matches,
        /// the method returns without reading the buffer, so nothing is written or counted.
        /// </summary>
        private void InsertRowWithResults(PipelineBufferWS bufferWS)
        {
            if (databaseRecognize.AdoNet.IsSqlServer)
            {
                Pipeline_InsertCommand(bufferWS, sqlInsertCommand, _insertedColumnMap, outTableInsertResultsBuffer);
                return;
            }
            if (databaseRecognize.OleDb.IsSqlServer)
            {
                // OLE DB SQL Server and OLE DB DB2 both use the one oleDbInsertCommand field, so
                // it holds whichever command was prepared for the current connection.
                Pipeline_InsertCommand(bufferWS, oleDbInsertCommand, _insertedColumnMap, outTableInsertResultsBuffer);
                return;
            }
            if (databaseRecognize.AdoNet.IsOracle)
            {
                Pipeline_MergeCommand(bufferWS, oracleInsertCommand, _insertedColumnMap, outTableInsertResultsBuffer, false);
                return;
            }
            if (databaseRecognize.AdoNet.IsPostgre)
            {
                Pipeline_InsertCommand(bufferWS, pgInsertCommand, _insertedColumnMap, outTableInsertResultsBuffer);
                return;
            }
            if (databaseRecognize.Odbc.IsPostgre)
            {
                // ODBC PostgreSQL and ODBC DB2 share odbcInsertCommand in the same way.
                Pipeline_InsertCommand(bufferWS, odbcInsertCommand, _insertedColumnMap, outTableInsertResultsBuffer);
                return;
            }
            if (databaseRecognize.AdoNet.IsDB2)
            {
                Pipeline_InsertCommand(bufferWS, db2InsertCommand, _insertedColumnMap, outTableInsertResultsBuffer);
                return;
            }
            if (databaseRecognize.OleDb.IsMSDB2)
            {
                Pipeline_InsertCommand(bufferWS, oleDbInsertCommand, _insertedColumnMap, outTableInsertResultsBuffer);
                return;
            }
            if (databaseRecognize.Odbc.IsDB2)
            {
                Pipeline_InsertCommand(bufferWS, odbcInsertCommand, _insertedColumnMap, outTableInsertResultsBuffer);
            }
        }
        /// <summary>
        /// Called for every incoming buffer to load its rows into U_table, which is the target
        /// table or a work table as U_fillingWorkTable says. OLE DB and non-Teradata ODBC hand the
        /// whole buffer to long-lived loader objects. Teradata ODBC sends rows one at a time.
        /// ADO.NET SQL Server opens a fresh bulk copy adapter per buffer. The other ADO.NET
        /// databases use their own writer fields. The rows-written count comes from a different
        /// source in each branch: a loader result, a reader counter, the buffer's RowCount, or none
        /// at all in this method.
        /// </summary>
        private void BulkWrite(PipelineBufferWS bufferWS, string U_table, bool U_fillingWorkTable)
        {
            if (databaseRecognize.IsOleDb)
            {
                // The OLE DB loader reads the buffer itself, and this branch adds nothing to the
                // rows-written count.
                oleDbBulkCopy.Insert(bufferWS);
                return;
            }
            if (databaseRecognize.IsOdbc)
            {
                if (databaseRecognize.Odbc.IsTeradata)
                {
                    // NextRow moves the buffer cursor forward, so each row is sent and counted
                    // once. A buffer of 500 rows gives 500 SendRow calls and 500 increments of
                    // one.
                    while (bufferWS.Wrapped.NextRow())
                    {
                        teradataBulkCopy.SendRow(bufferWS.Wrapped);
                        base.IncrementRowsWritten(1);
                    }
                    // Only the final buffer, and only when writing straight into the target table,
                    // finishes the Teradata load here. The loader is disposed and the field set to
                    // null before the SetupTempInsertCommand statement runs. Later bulk methods
                    // dispose it with ?. and then find null. When U_table is a work table, the
                    // loader stays open for BulkUpdate, BulkDelete or BulkUpsert to close.
                    if (bufferWS.Wrapped.EndOfRowset && U_table == this.Table)
                    {
                        this.teradataBulkCopy?.Dispose();
                        this.teradataBulkCopy = null;
                        using (DbCommand dbCommand = TeradataCommands.SetupTempInsertCommand(this))
                        {
                            dbCommand.ExecuteNonQuery();
                            return;
                        }
                    }
                }
                else
                {
                    // The ODBC writer's return value is cast to int and counted. That value, not
                    // the buffer's RowCount, is what rows-written reflects for this branch.
                    int changes = (int)this.odbcWriter.Process(bufferWS.Wrapped);
                    base.IncrementRowsWritten(changes);
                    return;
                }
            }
            else
            {
                if (databaseRecognize.AdoNet.IsSqlServer)
                {
                    // An empty buffer marked end of rowset is skipped here, so no bulk copy is
                    // opened for an empty final call.
                    if (!bufferWS.Wrapped.EndOfRowset || bufferWS.Wrapped.RowCount > 0)
                    {
                        // Both options start false. Only a direct load into the target can turn
                        // them on: filling a work table with IdentityInsert true still gives
                        // keepIdentity false. The merge that later moves work-table rows handles
                        // identity through TurnOnIdentityInsert and TurnOnIdentityUpdate instead.
                        bool keepIdentity = false;
                        bool fireTriggers = false;
                        if (!U_fillingWorkTable)
                        {
                            if (this.IdentityInsert)
                            {
                                keepIdentity = true;
                            }
                            // FastLoadOptions is upper-cased with the current culture before the
                            // search, so any letter case in the option text matches the marker
                            // string from bme.
                            if (this.FastLoadOptions.ToUpper().Contains(bme(-516234419)))
                            {
                                fireTriggers = true;
                            }
                        }
                        // A new adapter is created and disposed for every buffer. All of them
                        // share this.connection. KeepNulls passes straight through, while
                        // keepIdentity and fireTriggers come from the checks above.
                        using (SqlServerBulkCopyAdapter sqlServerBulkCopyAdapter = SqlServerCommands.CreateBulkCopy(this.connection, keepIdentity, this.KeepNulls, fireTriggers))
                        {
                            sqlServerBulkCopyAdapter.DestinationTableName = U_table;
                            sqlServerBulkCopyAdapter.BatchSize = this.BatchSize;
                            // Mappings are by position: reader column i maps to the destination
                            // column named mappedColumns[i]. This relies on componentDataReader
                            // exposing the input columns in the order GetMappedColumns returns
                            // them. For example, with mapped columns {"Id", "Name"}, reader column
                            // 0 feeds Id and reader column 1 feeds Name.
                            string[] mappedColumns = this.componentHelper.GetMappedColumns(base.ComponentMetaData.InputCollection[0]);
                            for (int i = 0; i < mappedColumns.Length; i++)
                            {
                                sqlServerBulkCopyAdapter.AddColumnMapping(i, mappedColumns[i]);
                            }
                            // componentDataReader is a shared field pointed at the current buffer
                            // on each call. Its RowsWritten after WriteToServer is the count
                            // added, not the buffer's RowCount.
                            this.componentDataReader.InitBuffer(bufferWS.Wrapped);
                            sqlServerBulkCopyAdapter.WriteToServer(this.componentDataReader);
                            base.IncrementRowsWritten(this.componentDataReader.RowsWritten);
                            return;
                        }
                    }
                }
                else
                {
                    if (databaseRecognize.AdoNet.IsOracle)
                    {
                        // The Oracle writer processes the buffer and then the buffer's full
                        // RowCount is counted. The Sybase branch below does the same.
                        this.oracleWriter.Process(bufferWS.Wrapped);
                        base.IncrementRowsWritten(bufferWS.Wrapped.RowCount);
                        return;
                    }
                    if (databaseRecognize.AdoNet.IsDB2)
                    {
                        // The DB2 and Informix writers are re-initialised with the component, the
                        // buffer and U_table on every call before Process runs, with null as the
                        // last argument. Neither branch changes the rows-written count in this
                        // method.
                        this.db2Writer.Init(this, bufferWS.Wrapped, U_table, null);
                        this.db2Writer.Process();
                        return;
                    }
                    if (databaseRecognize.AdoNet.IsInformix)
                    {
                        this.informixWriter.Init(this, bufferWS.Wrapped, U_table, null);
                        this.informixWriter.Process();
                        return;
                    }
                    if (databaseRecognize.AdoNet.IsSybase)
                    {
                        this.sybaseWriter.Process(bufferWS.Wrapped);
                        base.IncrementRowsWritten(bufferWS.Wrapped.RowCount);
                        return;
                    }
                    if (databaseRecognize.AdoNet.IsPostgre)
                    {
                        this.pgsqlWriter.Process(bufferWS.Wrapped);
                        // PostgreSQL adds to the count through componentHelper rather than the
                        // base class method used by the other branches.
                        this.componentHelper.IncrementRowsWritten(bufferWS.Wrapped.RowCount);
                    }
                }
            }
        }
        /// <summary>
        /// Does nothing until the end-of-rowset buffer. By then BulkWrite has loaded every row, and
        /// one provider-specific query reads back the inserted rows into the inserted-records
        /// output through Pipeline_GetInsertedKeys. SQL Server over ADO.NET or OLE DB runs a single
        /// reader command. Oracle builds temporary objects, reads a returned cursor and drops the
        /// objects. PostgreSQL and DB2 run a result query from their own command classes. The
        /// output is closed afterwards even if no branch matched.
        /// </summary>
        private void BulkInsertWithResults(PipelineBufferWS bufferWS)
        {
            if (!bufferWS.Wrapped.EndOfRowset)
            {
                return;
            }
            if (databaseRecognize.AdoNet.IsSqlServer || databaseRecognize.OleDb.IsSqlServer)
            {
                using (DbCommand dbCommand = DatabaseCommands.SetupInsertResultCommand(this))
                {
                    Pipeline_GetInsertedKeys(dbCommand.ExecuteReader(), this._insertedColumnMap, this.outTableInsertResultsBuffer);
                }
            }
            else if (databaseRecognize.AdoNet.IsOracle)
            {
                // A new GUID, formatted with the format string from bme, gives the temporary
                // Oracle object type and object table a name used by no earlier run.
                string objectName = Guid.NewGuid().ToString(bme(-516199626));
                string columnClause;
                // The object type is created first and the table of that type second, because the
                // second statement names objectName. columnClause, returned by the first setup, is
                // later passed to the result command so both describe the same columns.
                using (DbCommand createInsertObjectCommand = OracleCommands.SetupCreateInsertObjectCommand(this, objectName, out columnClause))
                {
                    createInsertObjectCommand.ExecuteNonQuery();
                }
                using (DbCommand createObjectTableCommand = OracleCommands.SetupCreateObjectTableCommand(this, objectName))
                {
                    createObjectTableCommand.ExecuteNonQuery();
                }
                // The finally block drops both objects even when the result statement or reading
                // the rows throws. The true drop runs before the false drop. The creates sit
                // outside the try, so a failing create skips the drops.
                try
                {
                    using (DbCommand resultCommand = OracleCommands.SetupBulkInsertResultCommand(this, objectName, columnClause))
                    {
                        resultCommand.ExecuteNonQuery();
                        // The first parameter's value is a provider object rather than a reader.
                        // The method whose name comes from bme is found and invoked by reflection,
                        // and its result is cast with as to DbDataReader. Pipeline_GetInsertedKeys
                        // then reads the inserted rows from it.
                        object value = resultCommand.Parameters[0].Value;
                        using (DbDataReader dbDataReader = (value.GetType().GetMethod(bme(-516235097)).Invoke(value, null) as DbDataReader))
                        {
                            Pipeline_GetInsertedKeys(dbDataReader, this._insertedColumnMap, this.outTableInsertResultsBuffer);
                        }
                    }
                }
                finally
                {
                    using (DbCommand dropObjectCommand = OracleCommands.SetupDropObjectCommand(this, objectName, true))
                    {
                        dropObjectCommand.ExecuteNonQuery();
                    }
                    using (DbCommand dropObjectCommand = OracleCommands.SetupDropObjectCommand(this, objectName, false))
                    {
                        dropObjectCommand.ExecuteNonQuery();
                    }
                }
            }
            else if (databaseRecognize.AdoNet.IsPostgre)
            {
                // The ADO.NET PostgreSQL writer is disposed and cleared before the result query
                // runs. The ODBC PostgreSQL branch below has no such writer to close.
                this.pgsqlWriter?.Dispose();
                this.pgsqlWriter = null;
                using (DbCommand resultCommand = PostrgeDatabaseCommands.SetupBulkInsertResultCommand(this))
                {
                    Pipeline_GetInsertedKeys(resultCommand.ExecuteReader(), this._insertedColumnMap, this.outTableInsertResultsBuffer);
                }
            }
            else if (databaseRecognize.Odbc.IsPostgre)
            {
                using (DbCommand resultCommand = PostrgeDatabaseCommands.SetupBulkInsertResultCommand(this))
                {
                    Pipeline_GetInsertedKeys(resultCommand.ExecuteReader(), this._insertedColumnMap, this.outTableInsertResultsBuffer);
                }
            }
            else if (databaseRecognize.AdoNet.IsDB2 || databaseRecognize.OleDb.IsMSDB2 || databaseRecognize.Odbc.IsDB2)
            {
                using (DbCommand resultCommand = DB2DatabaseCommands.SetupBulkInsertResultCommand(this))
                {
                    Pipeline_GetInsertedKeys(resultCommand.ExecuteReader(), this._insertedColumnMap, this.outTableInsertResultsBuffer);
                }
            }
            // Runs after every branch and after none, so the inserted-records output always
            // receives end of rowset, possibly with zero rows.
            this.outTableInsertResultsBuffer.SetEndOfRowset();
        }
        /// <summary>
        /// Executes the update command for the buffer's rows without returning results. The OLE DB
        /// and ODBC checks come before any ADO.NET database kind, so every OLE DB or ODBC
        /// connection uses the shared oleDbUpdateCommand or odbcUpdateCommand whatever the
        /// database. Sybase goes through Pipeline_MergeCommand with aseUpdateCommand passed by ref,
        /// so that call may replace the stored command for later buffers.
        /// </summary>
        private void UpdateRow(PipelineBufferWS bufferWS)
        {
            if (databaseRecognize.IsOleDb)
            {
                Pipeline_ExecuteCommand(bufferWS, oleDbUpdateCommand);
                return;
            }
            if (databaseRecognize.IsOdbc)
            {
                Pipeline_ExecuteCommand(bufferWS, odbcUpdateCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsSqlServer)
            {
                Pipeline_ExecuteCommand(bufferWS, sqlUpdateCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsOracle)
            {
                Pipeline_ExecuteCommand(bufferWS, oracleUpdateCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsMySql)
            {
                Pipeline_ExecuteCommand(bufferWS, mySqlUpdateCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsDB2)
            {
                Pipeline_ExecuteCommand(bufferWS, db2UpdateCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsInformix)
            {
                Pipeline_ExecuteCommand(bufferWS, ifxUpdateCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsSybase)
            {
                Pipeline_MergeCommand(bufferWS, ref aseUpdateCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsTeradata)
            {
                Pipeline_ExecuteCommand(bufferWS, teradataUpdateCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsPostgre)
            {
                Pipeline_ExecuteCommand(bufferWS, pgUpdateCommand);
            }
        }
        /// <summary>
        /// Runs the update with an output of updated records. Oracle is called with true here, and
        /// the insert path passes false. OLE DB DB2 goes through a helper that can replace the
        /// command held in oleDbUpdateCommand.
        /// </summary>
        private void UpdateRowWithResults(PipelineBufferWS bufferWS)
        {
            // ADO.NET SQL Server is tested before OLE DB SQL Server. A component whose flags
            // marked both would take the ADO.NET sqlUpdateCommand path.
            if (databaseRecognize.AdoNet.IsSqlServer)
            {
                Pipeline_InsertCommand(bufferWS, sqlUpdateCommand, _updatedColumnMap, outTableUpdateResultsBuffer);
                return;
            }
            if (databaseRecognize.OleDb.IsSqlServer)
            {
                Pipeline_InsertCommand(bufferWS, oleDbUpdateCommand, _updatedColumnMap, outTableUpdateResultsBuffer);
                return;
            }
            if (databaseRecognize.AdoNet.IsOracle)
            {
                Pipeline_MergeCommand(bufferWS, oracleUpdateCommand, _updatedColumnMap, outTableUpdateResultsBuffer, true);
                return;
            }
            if (databaseRecognize.AdoNet.IsPostgre)
            {
                Pipeline_InsertCommand(bufferWS, pgUpdateCommand, _updatedColumnMap, outTableUpdateResultsBuffer);
                return;
            }
            // ODBC PostgreSQL and ODBC DB2 both use odbcUpdateCommand, each with
            // Pipeline_InsertCommand and the updated-records output.
            if (databaseRecognize.Odbc.IsPostgre)
            {
                Pipeline_InsertCommand(bufferWS, odbcUpdateCommand, _updatedColumnMap, outTableUpdateResultsBuffer);
                return;
            }
            if (databaseRecognize.AdoNet.IsDB2)
            {
                Pipeline_InsertCommand(bufferWS, db2UpdateCommand, _updatedColumnMap, outTableUpdateResultsBuffer);
                return;
            }
            if (databaseRecognize.OleDb.IsMSDB2)
            {
                Pipeline_UpdateCommand(bufferWS, ref this.oleDbUpdateCommand, _updatedColumnMap, outTableUpdateResultsBuffer);
                return;
            }
            if (databaseRecognize.Odbc.IsDB2)
            {
                Pipeline_InsertCommand(bufferWS, odbcUpdateCommand, _updatedColumnMap, outTableUpdateResultsBuffer);
            }
        }
        /// <summary>
        /// Same provider order and dispatch as UpdateRow, using the delete commands. OLE DB and
        /// ODBC win over the database kind. Sybase passes aseDeleteCommand by ref so it can be
        /// replaced.
        /// </summary>
        private void DeleteRow(PipelineBufferWS bufferWS)
        {
            if (databaseRecognize.IsOleDb)
            {
                Pipeline_ExecuteCommand(bufferWS, oleDbDeleteCommand);
                return;
            }
            if (databaseRecognize.IsOdbc)
            {
                Pipeline_ExecuteCommand(bufferWS, odbcDeleteCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsSqlServer)
            {
                Pipeline_ExecuteCommand(bufferWS, sqlDeleteCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsOracle)
            {
                Pipeline_ExecuteCommand(bufferWS, oracleDeleteCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsMySql)
            {
                Pipeline_ExecuteCommand(bufferWS, mySqlDeleteCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsDB2)
            {
                Pipeline_ExecuteCommand(bufferWS, db2DeleteCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsInformix)
            {
                Pipeline_ExecuteCommand(bufferWS, ifxDeleteCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsSybase)
            {
                Pipeline_MergeCommand(bufferWS, ref aseDeleteCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsTeradata)
            {
                Pipeline_ExecuteCommand(bufferWS, teradataDeleteCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsPostgre)
            {
                Pipeline_ExecuteCommand(bufferWS, pgDeleteCommand);
            }
        }
        /// <summary>
        /// Deletes rows and forwards the rows the delete returns to the deleted-records output
        /// through _deletedColumnMap. Oracle uses Pipeline_MergeCommand with true, as the update
        /// path does. Unlike UpdateRowWithResults, OLE DB DB2 goes through Pipeline_InsertCommand
        /// with no ref, so oleDbDeleteCommand is not replaced here.
        /// </summary>
        private void DeleteRowWithResults(PipelineBufferWS bufferWS)
        {
            if (databaseRecognize.AdoNet.IsSqlServer)
            {
                Pipeline_InsertCommand(bufferWS, sqlDeleteCommand, _deletedColumnMap, outTableDeleteResultsBuffer);
                return;
            }
            if (databaseRecognize.OleDb.IsSqlServer)
            {
                Pipeline_InsertCommand(bufferWS, oleDbDeleteCommand, _deletedColumnMap, outTableDeleteResultsBuffer);
                return;
            }
            if (databaseRecognize.AdoNet.IsOracle)
            {
                Pipeline_MergeCommand(bufferWS, oracleDeleteCommand, _deletedColumnMap, outTableDeleteResultsBuffer, true);
                return;
            }
            if (databaseRecognize.AdoNet.IsPostgre)
            {
                Pipeline_InsertCommand(bufferWS, pgDeleteCommand, _deletedColumnMap, outTableDeleteResultsBuffer);
                return;
            }
            if (databaseRecognize.Odbc.IsPostgre)
            {
                Pipeline_InsertCommand(bufferWS, odbcDeleteCommand, _deletedColumnMap, outTableDeleteResultsBuffer);
                return;
            }
            if (databaseRecognize.AdoNet.IsDB2)
            {
                Pipeline_InsertCommand(bufferWS, db2DeleteCommand, _deletedColumnMap, outTableDeleteResultsBuffer);
                return;
            }
            if (databaseRecognize.OleDb.IsMSDB2)
            {
                Pipeline_InsertCommand(bufferWS, oleDbDeleteCommand, _deletedColumnMap, outTableDeleteResultsBuffer);
                return;
            }
            if (databaseRecognize.Odbc.IsDB2)
            {
                Pipeline_InsertCommand(bufferWS, odbcDeleteCommand, _deletedColumnMap, outTableDeleteResultsBuffer);
            }
        }
        /// <summary>
        /// Passes the provider's select, insert and update commands to the row-by-row upsert.
        /// Sybase calls UpsertRowsSybase with the fields by ref, so commands it replaces stay in
        /// the fields for later buffers. All other providers pass copies of the references.
        /// </summary>
        private void UpsertRow(PipelineBufferWS bufferWS)
        {
            if (databaseRecognize.IsOleDb)
            {
                UpsertRows(bufferWS, oleDbSelectCommand, oleDbInsertCommand, oleDbUpdateCommand);
                return;
            }
            if (databaseRecognize.IsOdbc)
            {
                UpsertRows(bufferWS, odbcSelectCommand, odbcInsertCommand, odbcUpdateCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsSqlServer)
            {
                UpsertRows(bufferWS, sqlSelectCommand, sqlInsertCommand, sqlUpdateCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsOracle)
            {
                UpsertRows(bufferWS, oracleSelectCommand, oracleInsertCommand, oracleUpdateCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsMySql)
            {
                UpsertRows(bufferWS, mySqlSelectCommand, mySqlInsertCommand, mySqlUpdateCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsDB2)
            {
                UpsertRows(bufferWS, db2SelectCommand, db2InsertCommand, db2UpdateCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsInformix)
            {
                UpsertRows(bufferWS, ifxSelectCommand, ifxInsertCommand, ifxUpdateCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsSybase)
            {
                UpsertRowsSybase(bufferWS, ref aseSelectCommand, ref aseInsertCommand, ref aseUpdateCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsTeradata)
            {
                UpsertRows(bufferWS, teradataSelectCommand, teradataInsertCommand, teradataUpdateCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsPostgre)
            {
                UpsertRows(bufferWS, pgSelectCommand, pgInsertCommand, pgUpdateCommand);
            }
        }
        /// <summary>
        /// Handles only the providers whose commands can return written rows. Oracle and OLE DB DB2
        /// get their own routines because they read back rows differently. For OLE DB DB2, the
        /// insert and update fields are passed by ref so their replacements are kept.
        /// </summary>
        private void UpsertRowWithResults(PipelineBufferWS bufferWS)
        {
            if (databaseRecognize.AdoNet.IsSqlServer)
            {
                UpsertRowsWithResults(bufferWS, sqlSelectCommand, sqlInsertCommand, sqlUpdateCommand);
                return;
            }
            if (databaseRecognize.OleDb.IsSqlServer)
            {
                UpsertRowsWithResults(bufferWS, oleDbSelectCommand, oleDbInsertCommand, oleDbUpdateCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsOracle)
            {
                UpsertRowsWithResultsOracle(bufferWS, oracleSelectCommand, oracleInsertCommand, oracleUpdateCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsPostgre)
            {
                UpsertRowsWithResults(bufferWS, pgSelectCommand, pgInsertCommand, pgUpdateCommand);
                return;
            }
            if (databaseRecognize.Odbc.IsPostgre)
            {
                UpsertRowsWithResults(bufferWS, odbcSelectCommand, odbcInsertCommand, odbcUpdateCommand);
                return;
            }
            if (databaseRecognize.AdoNet.IsDB2)
            {
                UpsertRowsWithResults(bufferWS, db2SelectCommand, db2InsertCommand, db2UpdateCommand);
                return;
            }
            if (databaseRecognize.OleDb.IsMSDB2)
            {
                UpsertRowsWithResultsOleDbDB2(bufferWS, oleDbSelectCommand, ref this.oleDbInsertCommand, ref this.oleDbUpdateCommand);
                return;
            }
            if (databaseRecognize.Odbc.IsDB2)
            {
                UpsertRowsWithResults(bufferWS, odbcSelectCommand, odbcInsertCommand, odbcUpdateCommand);
            }
        }
        /// <summary>
        /// For each row, the select's scalar result decides the action. A result above zero means
        /// the row exists and is updated, but only when HasUpdateMappings is set. Zero or less
        /// means it is inserted. For example, a select returning 1 with no update mappings executes
        /// nothing, yet the row is still counted. The commands go by ref into
        /// ExecuteScalarDbCommand, but these parameters are not ref, so a replacement only lasts
        /// for this call.
        /// </summary>
        private void UpsertRows(PipelineBufferWS bufferWS, DbCommand selectCommand, DbCommand insertCommand, DbCommand updateCommand)
        {
            CultureInfo prevCulture = null;
            // For ODBC PostgreSQL, the thread culture is set to invariant while rows are
            // processed, so values the commands format use invariant rules (for example "1.5"
            // rather than "1,5"). The earlier culture is saved so it can be restored.
            if (databaseRecognize.Odbc.IsPostgre)
            {
                prevCulture = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            }
            while (bufferWS.Wrapped.NextRow())
            {
                if (DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref selectCommand, errorColumnIndex) > 0)
                {
                    if (this.HasUpdateMappings)
                    {
                        DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref updateCommand, errorColumnIndex);
                    }
                }
                else
                {
                    DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref insertCommand, errorColumnIndex);
                }
                base.IncrementRowsWritten(1);
            }
            // prevCulture is non-null only when the culture was switched above, so other providers
            // never touch the thread culture here.
            if (prevCulture != null)
            {
                Thread.CurrentThread.CurrentCulture = prevCulture;
            }
        }
        /// <summary>
        /// Upsert that can read back the written row. With IsEmitUpdatedRecords set, the update runs as a reader
        /// whose row goes to the updated output. With IsEmitInsertedRecords set, the insert does the same for the
        /// inserted output. Otherwise plain scalar commands are used.
        /// </summary>
        private void UpsertRowsWithResults(PipelineBufferWS bufferWS, DbCommand selectCommand, DbCommand insertCommand, DbCommand updateCommand)
        {
            while (bufferWS.Wrapped.NextRow())
            {
                // The same select-count test as UpsertRows picks update or insert. The emit flags
                // then choose between a reader, whose returned row goes to an output buffer, and a
                // plain scalar command.
                if (DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref selectCommand, errorColumnIndex) > 0)
                {
                    if (this.HasUpdateMappings)
                    {
                        if (this.IsEmitUpdatedRecords)
                        {
                            // The reader returned for the update is handed straight to
                            // Pipeline_BulkInsertResult. The updated-records output receives the
                            // rows it yields, mapped through _updatedColumnMap.
                            DbDataReader updatedReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref updateCommand, errorColumnIndex);
                            this.Pipeline_BulkInsertResult(updatedReader, this._updatedColumnMap, this.outTableUpdateResultsBuffer);
                        }
                        else
                        {
                            DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref updateCommand, errorColumnIndex);
                        }
                    }
                }
                else if (this.IsEmitInsertedRecords)
                {
                    DbDataReader insertedReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref insertCommand, errorColumnIndex);
                    this.Pipeline_BulkInsertResult(insertedReader, this._insertedColumnMap, this.outTableInsertResultsBuffer);
                }
                else
                {
                    DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref insertCommand, errorColumnIndex);
                }
                // Each buffer row counts once, whether it was inserted, updated or skipped for
                // lack of update mappings.
                base.IncrementRowsWritten(1);
            }
            // Outputs are closed only on the buffer that reports end of rowset, and only those
            // whose emit flag is set. With IsEmitInsertedRecords true and IsEmitUpdatedRecords
            // false, only the inserted output gets SetEndOfRowset.
            if (bufferWS.Wrapped.EndOfRowset)
            {
                if (this.IsEmitInsertedRecords)
                {
                    this.outTableInsertResultsBuffer.SetEndOfRowset();
                }
                if (this.IsEmitUpdatedRecords)
                {
                    this.outTableUpdateResultsBuffer.SetEndOfRowset();
                }
            }
        }
        /// <summary>
        /// Upsert for DB2 over OLE DB. It follows the same select-count decision as
        /// UpsertRowsWithResults, and can also rebuild a command after an unexpected result.
        /// insertCommand and updateCommand are the component's fields passed by ref, so a rebuilt
        /// command replaces the field and is used for the following rows and later buffers.
        /// selectCommand is a copy, so its replacements are not kept.
        /// </summary>
        private void UpsertRowsWithResultsOleDbDB2(PipelineBufferWS bufferWS, DbCommand selectCommand, ref DbCommand insertCommand, ref DbCommand updateCommand)
        {
            while (bufferWS.Wrapped.NextRow())
            {
                if (DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref selectCommand, this.errorColumnIndex) > 0)
                {
                    if (this.HasUpdateMappings)
                    {
                        if (this.IsEmitUpdatedRecords)
                        {
                            DbDataReader updatedReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref updateCommand, this.errorColumnIndex);
                            // A null reader from the update disposes the command. It is then
                            // rebuilt through DB2DatabaseCommands.SetupUpdateResultCommand, and
                            // later rows use that result-returning command.
                            if (updatedReader == null)
                            {
                                updateCommand.Dispose();
                                updateCommand = DB2DatabaseCommands.SetupUpdateResultCommand(this);
                            }
                            this.Pipeline_BulkInsertResult(updatedReader, this._updatedColumnMap, this.outTableUpdateResultsBuffer);
                        }
                        else if (DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref updateCommand, this.errorColumnIndex) == -1)
                        {
                            // A scalar result of -1 from the update disposes the command. It is
                            // rebuilt with OleDbCommands.SetupUpdateCommand, passing false.
                            updateCommand.Dispose();
                            updateCommand = OleDbCommands.SetupUpdateCommand(this, false);
                        }
                    }
                }
                else if (this.IsEmitInsertedRecords)
                {
                    DbDataReader insertedReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref insertCommand, this.errorColumnIndex);
                    // The insert side mirrors the update: a null reader swaps in
                    // DB2DatabaseCommands.SetupInsertResultCommand for the following rows.
                    if (insertedReader == null)
                    {
                        insertCommand.Dispose();
                        insertCommand = DB2DatabaseCommands.SetupInsertResultCommand(this);
                    }
                    this.Pipeline_BulkInsertResult(insertedReader, this._insertedColumnMap, this.outTableInsertResultsBuffer);
                }
                else if (DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref insertCommand, this.errorColumnIndex) == -1)
                {
                    // A -1 from the scalar insert rebuilds the command with
                    // OleDbCommands.SetupInsertCommand, and the field keeps the new command.
                    insertCommand.Dispose();
                    insertCommand = OleDbCommands.SetupInsertCommand(this);
                }
                base.IncrementRowsWritten(1);
            }
            // End of rowset closes only the outputs whose emit flags are set, as in the other
            // result-returning upserts.
            if (bufferWS.Wrapped.EndOfRowset)
            {
                if (this.IsEmitInsertedRecords)
                {
                    this.outTableInsertResultsBuffer.SetEndOfRowset();
                }
                if (this.IsEmitUpdatedRecords)
                {
                    this.outTableUpdateResultsBuffer.SetEndOfRowset();
                }
            }
        }
        /// <summary>
        /// Oracle upsert that reads back the written row. The update or insert runs as a non-query.
        /// Its last parameter then holds a provider object, which is turned into a DbDataReader by
        /// reflection inside the delegate passed to ExecuteActonDbCommand. The reader that delegate
        /// returns goes to the updated or inserted output. After each forwarded update row,
        /// clearTempCommand runs.
        /// </summary>
        private void UpsertRowsWithResultsOracle(PipelineBufferWS bufferWS, DbCommand selectCommand, DbCommand insertCommand, DbCommand updateCommand)
        {
            while (bufferWS.Wrapped.NextRow())
            {
                if (DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref selectCommand, this.errorColumnIndex) > 0)
                {
                    if (this.HasUpdateMappings)
                    {
                        if (this.IsEmitUpdatedRecords)
                        {
                            DbDataReader updatedReader = DatabaseCommands.ExecuteActonDbCommand(this, bufferWS, ref updateCommand, this.errorColumnIndex, delegate (DbCommand command)
                            {
                                // The statement must run before its output parameter is read,
                                // because the last parameter's value is only filled in by this
                                // execution.
                                command.ExecuteNonQuery();
                                // The cursor is taken from the last parameter by index, Count - 1.
                                // The update and insert commands must therefore have their result
                                // parameter in final position.
                                object returnedValue = command.Parameters[command.Parameters.Count - 1].Value;
                                DbDataReader returnedReader = returnedValue.GetType().GetMethod(bme(-516235097)).Invoke(returnedValue, null) as DbDataReader;
                                // Read moves the reader onto its first row, so the reader passed
                                // on is already positioned. If there is no row, the reader is
                                // disposed and null is returned instead.
                                if (returnedReader.Read())
                                {
                                    return returnedReader;
                                }
                                returnedReader.Dispose();
                                return null;
                            });
                            this.Pipeline_BulkInsertResult(updatedReader, this._updatedColumnMap, this.outTableUpdateResultsBuffer);
                            // clearTempCommand runs after each returned update row has been forwarded, once per
                            // updated row.
                            this.clearTempCommand.ExecuteNonQuery();
                        }
                        else
                        {
                            DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref updateCommand, this.errorColumnIndex);
                        }
                    }
                }
                else if (this.IsEmitInsertedRecords)
                {
                    DbDataReader insertedReader = DatabaseCommands.ExecuteActonDbCommand(this, bufferWS, ref insertCommand, this.errorColumnIndex, delegate (DbCommand command)
                    {
                        command.ExecuteNonQuery();
                        object returnedValue = command.Parameters[command.Parameters.Count - 1].Value;
                        DbDataReader returnedReader = returnedValue.GetType().GetMethod(bme(-516235097)).Invoke(returnedValue, null) as DbDataReader;
                        if (returnedReader.Read())
                        {
                            return returnedReader;
                        }
                        returnedReader.Dispose();
                        return null;
                    });
                    this.Pipeline_BulkInsertResult(insertedReader, this._insertedColumnMap, this.outTableInsertResultsBuffer);
                }
                else
                {
                    DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref insertCommand, this.errorColumnIndex);
                }
                // Each row adds one to rows written, whichever branch ran.
                base.IncrementRowsWritten(1);
            }
            // Closes the result outputs on the end-of-rowset buffer, only for the enabled emit
            // flags.
            if (bufferWS.Wrapped.EndOfRowset)
            {
                if (this.IsEmitInsertedRecords)
                {
                    this.outTableInsertResultsBuffer.SetEndOfRowset();
                }
                if (this.IsEmitUpdatedRecords)
                {
                    this.outTableUpdateResultsBuffer.SetEndOfRowset();
                }
            }
        }
        /// <summary>
        /// The Sybase row-by-row upsert. It makes the same select-count decision as UpsertRows, but
        /// without the culture switch or result outputs. All three commands are the component's
        /// fields passed by ref, so a command that ExecuteScalarDbCommand replaces stays in the
        /// field for later rows and buffers.
        /// </summary>
        private void UpsertRowsSybase(PipelineBufferWS bufferWS, ref DbCommand selectCommand, ref DbCommand insertCommand, ref DbCommand updateCommand)
        {
            while (bufferWS.Wrapped.NextRow())
            {
                if (DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref selectCommand, this.errorColumnIndex) > 0)
                {
                    if (this.HasUpdateMappings)
                    {
                        DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref updateCommand, errorColumnIndex);
                    }
                }
                else
                {
                    DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref insertCommand, this.errorColumnIndex);
                }
                base.IncrementRowsWritten(1);
            }
        }
        /// <summary>
        /// Runs once, on the end-of-rowset buffer, after BulkWrite has filled the work table. It
        /// builds one provider-specific statement that applies the loaded rows to the target as an
        /// update. Loader objects still open for OLE DB, Teradata or PostgreSQL are disposed first.
        /// The three flags given to SetupMergeUpdateCommand are fixed per provider: SQL Server
        /// (true, false, true), Oracle (false, false, false), DB2 or Informix (true, false, false).
        /// </summary>
        private void BulkUpdate(PipelineBufferWS bufferWS)
        {
            if (!bufferWS.Wrapped.EndOfRowset)
            {
                return;
            }
            // When identity insert is on, TurnOnIdentityUpdate is called for the table before the update runs.
            if (this.IdentityInsert)
            {
                this.TurnOnIdentityUpdate(this.Table);
            }
            DbCommand dbCommand = null;
            // The OLE DB loader is disposed before the statement runs. Unlike the merge path, this
            // dispose is not null-checked, so oleDbBulkCopy must still be set here.
            if (databaseRecognize.IsOleDb)
            {
                this.oleDbBulkCopy.Dispose();
                this.oleDbBulkCopy = null;
                // The flags come from the OLE DB database kind. SQL Server gives (true, false,
                // true), IBM i DB2 gives (false, true, false), and Oracle gives (false, false,
                // false). Any other OLE DB database gives (true, false, false).
                dbCommand = DatabaseCommands.SetupMergeUpdateCommand(this, !databaseRecognize.OleDb.IsIBMiDB2 && !databaseRecognize.OleDb.IsOracle, databaseRecognize.OleDb.IsIBMiDB2, databaseRecognize.OleDb.IsSqlServer);
            }
            else if (databaseRecognize.IsOdbc)
            {
                if (databaseRecognize.Odbc.IsTeradata)
                {
                    // The Teradata loader is closed and cleared before the merge update is built
                    // and run.
                    this.teradataBulkCopy?.Dispose();
                    this.teradataBulkCopy = null;
                    dbCommand = TeradataCommands.SetupMergeUpdateCommand(this);
                }
                else
                {
                    // Non-Teradata ODBC uses the update statement from
                    // OdbcCommands.SetupTempUpdateCommand.
                    dbCommand = OdbcCommands.SetupTempUpdateCommand(this);
                }
            }
            else if (databaseRecognize.AdoNet.IsSqlServer)
            {
                dbCommand = DatabaseCommands.SetupMergeUpdateCommand(this, true, false, true);
            }
            else if (databaseRecognize.AdoNet.IsOracle)
            {
                dbCommand = DatabaseCommands.SetupMergeUpdateCommand(this, false, false, false);
            }
            else if (databaseRecognize.AdoNet.IsDB2 || databaseRecognize.AdoNet.IsInformix)
            {
                dbCommand = DatabaseCommands.SetupMergeUpdateCommand(this, true, false, false);
            }
            else if (databaseRecognize.AdoNet.IsSybase)
            {
                dbCommand = AseCommands.SetupMergeUpdateCommand(this);
            }
            else if (databaseRecognize.AdoNet.IsPostgre)
            {
                // The PostgreSQL writer is disposed and cleared before the temp update statement
                // runs.
                this.pgsqlWriter?.Dispose();
                this.pgsqlWriter = null;
                dbCommand = PostrgeDatabaseCommands.SetupTempUpdateCommand(this);
            }
            // If no provider flag matched, dbCommand stays null and nothing runs. The ?. on
            // dispose covers the same case.
            if (dbCommand != null)
            {
                dbCommand.ExecuteNonQuery();
            }
            dbCommand?.Dispose();
        }
        /// <summary>
        /// On the end-of-rowset buffer only, reads back the updated rows and sends them to the
        /// updated-records output through _updatedColumnMap. Oracle over ADO.NET or OLE DB is
        /// handled by OleDbBC_BulkUpdateResult. PostgreSQL over ADO.NET first closes pgsqlWriter.
        /// The output is closed at the end for every provider, including when no branch matched.
        /// </summary>
        private void BulkUpdateWithResults(PipelineBufferWS bufferWS)
        {
            if (!bufferWS.Wrapped.EndOfRowset)
            {
                return;
            }
            if (databaseRecognize.AdoNet.IsSqlServer || databaseRecognize.OleDb.IsSqlServer)
            {
                using (DbCommand dbCommand = DatabaseCommands.SetupMergeUpdateResultCommand(this))
                {
                    Pipeline_GetInsertedKeys(dbCommand.ExecuteReader(), this._updatedColumnMap, this.outTableUpdateResultsBuffer);
                }
            }
            else if (databaseRecognize.AdoNet.IsOracle || databaseRecognize.OleDb.IsOracle)
            {
                OleDbBC_BulkUpdateResult();
            }
            else if (databaseRecognize.AdoNet.IsPostgre)
            {
                this.pgsqlWriter?.Dispose();
                this.pgsqlWriter = null;
                using (DbCommand resultCommand = PostrgeDatabaseCommands.SetupBulkUpdateResultCommand(this))
                {
                    Pipeline_GetInsertedKeys(resultCommand.ExecuteReader(), this._updatedColumnMap, this.outTableUpdateResultsBuffer);
                }
            }
            else if (databaseRecognize.Odbc.IsPostgre)
            {
                using (DbCommand resultCommand = PostrgeDatabaseCommands.SetupBulkUpdateResultCommand(this))
                {
                    Pipeline_GetInsertedKeys(resultCommand.ExecuteReader(), this._updatedColumnMap, this.outTableUpdateResultsBuffer);
                }
            }
            else if (databaseRecognize.AdoNet.IsDB2 || databaseRecognize.OleDb.IsMSDB2 || databaseRecognize.Odbc.IsDB2)
            {
                using (DbCommand resultCommand = DB2DatabaseCommands.SetupBulkUpdateResultCommand(this))
                {
                    Pipeline_GetInsertedKeys(resultCommand.ExecuteReader(), this._updatedColumnMap, this.outTableUpdateResultsBuffer);
                }
            }
            this.outTableUpdateResultsBuffer.SetEndOfRowset();
        }
        /// <summary>
        /// Reads updated rows back from Oracle through a temporary results table. Its name and
        /// identity column name come out of the create command's setup and are reused by the result
        /// command and the cleanup. The result command returns a provider object in its first
        /// parameter, which reflection turns into a reader. The table is created before the try, so
        /// its name is set whenever the finally block runs. The finally block truncates and then
        /// drops the table even if reading fails.
        /// </summary>
        private void OleDbBC_BulkUpdateResult()
        {
            string U_table_name;
            string U_identity_column_name;
            using (DbCommand dbCommand = OracleCommands.SetupCreateTempUpdateResultsTableCommand(this, out U_table_name, out U_identity_column_name))
            {
                dbCommand.ExecuteNonQuery();
            }
            try
            {
                using (DbCommand resultCommand = OracleCommands.SetupBulkUpdateResultCommand(this, U_table_name, U_identity_column_name))
                {
                    resultCommand.ExecuteNonQuery();
                    object value = resultCommand.Parameters[0].Value;
                    using (DbDataReader dbDataReader = (value.GetType().GetMethod(bme(-516235097)).Invoke(value, null) as DbDataReader))
                    {
                        Pipeline_GetInsertedKeys(dbDataReader, this._updatedColumnMap, this.outTableUpdateResultsBuffer);
                    }
                }
            }
            finally
            {
                using (DbCommand truncateTableCommand = DatabaseCommands.SetupTruncateTableCommand(this, U_table_name))
                {
                    truncateTableCommand.ExecuteNonQuery();
                }
                // string.Empty is the suffix argument here, and the table name comes from
                // U_table_name.
                using (DbCommand dropTableCommand = DatabaseCommands.SetupDropTableCommand(this, string.Empty, U_table_name))
                {
                    dropTableCommand.ExecuteNonQuery();
                }
            }
        }
        /// <summary>
        /// On the end-of-rowset buffer, runs the one statement that deletes target rows matching
        /// the loaded work-table rows. Oracle over OLE DB and over ADO.NET both use
        /// OracleCommands.SetupMergeDeleteCommand. The generic SetupMergeDeleteCommand is used for
        /// the other OLE DB databases, SQL Server, DB2 and Informix. The OLE DB loader is disposed
        /// without a null check, as in BulkUpdate.
        /// </summary>
        private void BulkDelete(PipelineBufferWS bufferWS)
        {
            if (!bufferWS.Wrapped.EndOfRowset)
            {
                return;
            }
            DbCommand dbCommand = null;
            if (databaseRecognize.IsOleDb)
            {
                this.oleDbBulkCopy.Dispose();
                this.oleDbBulkCopy = null;
                if (databaseRecognize.OleDb.IsOracle)
                {
                    dbCommand = OracleCommands.SetupMergeDeleteCommand(this);
                }
                else
                {
                    // Oracle has already left through the branch above, so only IBM i DB2 decides
                    // the first two flags. IBM i DB2 gives (false, true, false), and OLE DB SQL
                    // Server gives (true, false, true).
                    dbCommand = DatabaseCommands.SetupMergeDeleteCommand(this, !databaseRecognize.OleDb.IsIBMiDB2, databaseRecognize.OleDb.IsIBMiDB2, databaseRecognize.OleDb.IsSqlServer);
                }
            }
            else if (databaseRecognize.IsOdbc)
            {
                if (databaseRecognize.Odbc.IsTeradata)
                {
                    this.teradataBulkCopy?.Dispose();
                    this.teradataBulkCopy = null;
                    dbCommand = TeradataCommands.SetupMergeDeleteCommand(this);
                }
                else
                {
                    dbCommand = OdbcCommands.SetupTempDeleteCommand(this);
                }
            }
            else if (databaseRecognize.AdoNet.IsSqlServer)
            {
                dbCommand = DatabaseCommands.SetupMergeDeleteCommand(this, true, false, true);
            }
            else if (databaseRecognize.AdoNet.IsOracle)
            {
                dbCommand = OracleCommands.SetupMergeDeleteCommand(this);
            }
            else if (databaseRecognize.AdoNet.IsDB2 || databaseRecognize.AdoNet.IsInformix)
            {
                dbCommand = DatabaseCommands.SetupMergeDeleteCommand(this, true, false, false);
            }
            else if (databaseRecognize.AdoNet.IsSybase)
            {
                // Sybase uses a temp delete statement from AseCommands rather than a merge.
                dbCommand = AseCommands.SetupTempDeleteCommand(this);
            }
            else if (databaseRecognize.AdoNet.IsPostgre)
            {
                this.pgsqlWriter?.Dispose();
                this.pgsqlWriter = null;
                dbCommand = PostrgeDatabaseCommands.SetupTempDeleteCommand(this);
            }
            // With no matching provider, dbCommand is null and no delete runs.
            if (dbCommand != null)
            {
                dbCommand.ExecuteNonQuery();
            }
            dbCommand?.Dispose();
        }
        /// <summary>
        /// On the end-of-rowset buffer, reads back deleted rows into the deleted-records output
        /// through _deletedColumnMap. The Oracle path does this inline: it creates a temporary
        /// results table named for the deleted-records output, runs a result command whose first
        /// parameter yields a reader by reflection, and truncates then drops the table in a finally
        /// block. The output is closed at the end for every provider.
        /// </summary>
        private void BulkDeleteWithResults(PipelineBufferWS bufferWS)
        {
            if (!bufferWS.Wrapped.EndOfRowset)
            {
                return;
            }
            if (databaseRecognize.AdoNet.IsSqlServer || databaseRecognize.OleDb.IsSqlServer)
            {
                using (DbCommand dbCommand = DatabaseCommands.SetupMergeDeleteResultCommand(this))
                {
                    Pipeline_GetInsertedKeys(dbCommand.ExecuteReader(), this._deletedColumnMap, this.outTableDeleteResultsBuffer);
                }
            }
            else if (databaseRecognize.AdoNet.IsOracle || databaseRecognize.OleDb.IsOracle)
            {
                string U_table_name;
                string U_identity_column_name;
                // Res.DatabaseDestination.DeletedRecordsOutput is passed to the create setup. The
                // table name and identity column name it returns are then used by the result
                // command and both cleanup commands.
                using (DbCommand createTableCommand = OracleCommands.SetupCreateTempResultsTableCommand(this, Res.DatabaseDestination.DeletedRecordsOutput, out U_table_name, out U_identity_column_name))
                {
                    createTableCommand.ExecuteNonQuery();
                }
                try
                {
                    using (DbCommand resultCommand = OracleCommands.SetupBulkDeleteResultCommand(this, U_table_name, U_identity_column_name))
                    {
                        resultCommand.ExecuteNonQuery();
                        object value = resultCommand.Parameters[0].Value;
                        using (DbDataReader dbDataReader = (value.GetType().GetMethod(bme(-516235097)).Invoke(value, null) as DbDataReader))
                        {
                            Pipeline_GetInsertedKeys(dbDataReader, this._deletedColumnMap, this.outTableDeleteResultsBuffer);
                        }
                    }
                }
                finally
                {
                    using (DbCommand truncateTableCommand = DatabaseCommands.SetupTruncateTableCommand(this, U_table_name))
                    {
                        truncateTableCommand.ExecuteNonQuery();
                    }
                    using (DbCommand dropTableCommand = DatabaseCommands.SetupDropTableCommand(this, string.Empty, U_table_name))
                    {
                        dropTableCommand.ExecuteNonQuery();
                    }
                }
            }
            else if (databaseRecognize.AdoNet.IsPostgre)
            {
                this.pgsqlWriter?.Dispose();
                this.pgsqlWriter = null;
                using (DbCommand resultCommand = PostrgeDatabaseCommands.SetupBulkDeleteResultCommand(this))
                {
                    Pipeline_GetInsertedKeys(resultCommand.ExecuteReader(), this._deletedColumnMap, this.outTableDeleteResultsBuffer);
                }
            }
            else if (databaseRecognize.Odbc.IsPostgre)
            {
                using (DbCommand resultCommand = PostrgeDatabaseCommands.SetupBulkDeleteResultCommand(this))
                {
                    Pipeline_GetInsertedKeys(resultCommand.ExecuteReader(), this._deletedColumnMap, this.outTableDeleteResultsBuffer);
                }
            }
            else if (databaseRecognize.AdoNet.IsDB2 || databaseRecognize.OleDb.IsMSDB2 || databaseRecognize.Odbc.IsDB2)
            {
                using (DbCommand resultCommand = DB2DatabaseCommands.SetupBulkDeleteResultCommand(this))
                {
                    Pipeline_GetInsertedKeys(resultCommand.ExecuteReader(), this._deletedColumnMap, this.outTableDeleteResultsBuffer);
                }
            }
            this.outTableDeleteResultsBuffer.SetEndOfRowset();
        }
        /// <summary>
        /// At end of rowset, merges the work table into the target. Non-Teradata ODBC runs a
        /// sequence of statements from SetupTempCommands, each disposed after it runs. Other providers run a
        /// single statement.
        /// </summary>
        private void BulkUpsert(PipelineBufferWS bufferWS)
        {
            if (!bufferWS.Wrapped.EndOfRowset)
            {
                return;
            }
            // Runs for every provider, not only OLE DB. The ?. makes it a no-op when the loader
            // was never created or was already cleared.
            this.oleDbBulkCopy?.Dispose();
            this.oleDbBulkCopy = null;
            // When identity insert is on, TurnOnIdentityInsert and then TurnOnIdentityUpdate are called for the table before the
            // merge runs.
            if (IdentityInsert)
            {
                this.TurnOnIdentityInsert(Table, null);
                this.TurnOnIdentityUpdate(Table);
            }
            DbCommand dbCommand = null;
            // OLE DB merge flags follow the same rule as BulkUpdate. For example, OLE DB Oracle
            // gives (false, false, false) and OLE DB SQL Server gives (true, false, true).
            if (databaseRecognize.IsOleDb)
            {
                dbCommand = DatabaseCommands.SetupMergeCommand(this, !databaseRecognize.OleDb.IsIBMiDB2 && !databaseRecognize.OleDb.IsOracle, databaseRecognize.OleDb.IsIBMiDB2, databaseRecognize.OleDb.IsSqlServer);
            }
            else if (databaseRecognize.IsOdbc)
            {
                if (databaseRecognize.Odbc.IsTeradata)
                {
                    this.teradataBulkCopy?.Dispose();
                    this.teradataBulkCopy = null;
                    dbCommand = TeradataCommands.SetupMergeCommand(this);
                }
                else
                {
                    // Each statement from SetupTempCommands runs and is disposed in turn, in the
                    // order returned. dbCommand stays null, so the single-statement block at the
                    // end does nothing for this branch.
                    foreach (DbCommand tempCommand in this.SetupTempCommands())
                    {
                        tempCommand.ExecuteNonQuery();
                        tempCommand.Dispose();
                    }
                }
            }
            else if (databaseRecognize.AdoNet.IsSqlServer)
            {
                dbCommand = DatabaseCommands.SetupMergeCommand(this, true, false, true);
            }
            else if (databaseRecognize.AdoNet.IsOracle)
            {
                dbCommand = DatabaseCommands.SetupMergeCommand(this, false, false, false);
            }
            else if (databaseRecognize.AdoNet.IsDB2 || databaseRecognize.AdoNet.IsInformix)
            {
                dbCommand = DatabaseCommands.SetupMergeCommand(this, true, false, false);
            }
            else if (databaseRecognize.AdoNet.IsSybase)
            {
                dbCommand = AseCommands.SetupMergeCommand(this);
            }
            else if (databaseRecognize.AdoNet.IsPostgre)
            {
                this.pgsqlWriter?.Dispose();
                this.pgsqlWriter = null;
                // UpdatingPK decides whether a second temp table is filled before the update and
                // dropped after the insert. The steps run in a fixed order: fill the second temp
                // table, update, insert, drop. With updatingPK false and HasBulkUpdateMappings
                // true, only the update and then the insert run. With updatingPK true and no bulk
                // update mappings, the fill, insert and drop run.
                bool updatingPK = this.executionMappings.UpdatingPK();
                if (updatingPK)
                {
                    using (DbCommand fillTempUpdateCommand = PostrgeDatabaseCommands.SetupFillTempUpdateCommand(this))
                    {
                        fillTempUpdateCommand.ExecuteNonQuery();
                    }
                }
                if (HasBulkUpdateMappings)
                {
                    using (DbCommand tempUpdateCommand = PostrgeDatabaseCommands.SetupTempUpdateCommand(this))
                    {
                        tempUpdateCommand.ExecuteNonQuery();
                    }
                }
                // The insert always runs for PostgreSQL and receives updatingPK, so it is built
                // against the second temp table case when keys are being updated.
                using (DbCommand tempInsertCommand = PostrgeDatabaseCommands.SetupTempInsertCommand(this, updatingPK))
                {
                    tempInsertCommand.ExecuteNonQuery();
                }
                if (updatingPK)
                {
                    // The drop names the table by DatabaseCommands.SecondTempTableSuffix with a
                    // null table name, which removes the table filled by
                    // SetupFillTempUpdateCommand above.
                    using (DbCommand dropTableCommand = DatabaseCommands.SetupDropTableCommand(this, DatabaseCommands.SecondTempTableSuffix, null))
                    {
                        dropTableCommand.ExecuteNonQuery();
                    }
                }
            }
            // PostgreSQL and non-Teradata ODBC have already run their statements and leave
            // dbCommand null. So does a connection that matched no provider, and none of these
            // reach this statement.
            if (dbCommand != null)
            {
                dbCommand.ExecuteNonQuery();
            }
            dbCommand?.Dispose();
        }
    }
}
