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
        /// Sends inserted rows to the inserted-records output by running the per-row insert command
        /// for each provider kind. Checks run in order and the first match wins, so one connection
        /// never gets two handlers. Oracle uses its own routine because the returned row comes back
        /// through a parameter.
        /// </summary>
        private void gkw(PipelineBufferWS bufferWS)
        {
            if (gdh.AdoNet.IsSqlServer)
            {
                gmf(bufferWS, gei, ggu, ggr);
                return;
            }
            if (gdh.OleDb.IsSqlServer)
            {
                gmf(bufferWS, gdm, ggu, ggr);
                return;
            }
            if (gdh.AdoNet.IsOracle)
            {
                gmh(bufferWS, gen, ggu, ggr, false);
                return;
            }
            if (gdh.AdoNet.IsPostgre)
            {
                gmf(bufferWS, gfy, ggu, ggr);
                return;
            }
            if (gdh.Odbc.IsPostgre)
            {
                gmf(bufferWS, gdw, ggu, ggr);
                return;
            }
            if (gdh.AdoNet.IsDB2)
            {
                gmf(bufferWS, gex, ggu, ggr);
                return;
            }
            if (gdh.OleDb.IsMSDB2)
            {
                gmf(bufferWS, gdm, ggu, ggr);
                return;
            }
            if (gdh.Odbc.IsDB2)
            {
                gmf(bufferWS, gdw, ggu, ggr);
            }
        }
        /// <summary>
        /// Writes one buffer of rows to U_table, either the destination table or a work table. The
        /// work table is later merged or read back when the buffer reaches end of rowset. Each
        /// branch counts the rows it writes, apart from the DB2 and Informix ADO.NET branches,
        /// which count none here.
        /// </summary>
        private void gkx(PipelineBufferWS bufferWS, string U_table, bool U_fillingWorkTable)
        {
            if (gdh.IsOleDb)
            {
                gdl.Insert(bufferWS);
                return;
            }
            if (gdh.IsOdbc)
            {
                if (gdh.Odbc.IsTeradata)
                {
                    // The Teradata ODBC loader takes rows one at a time and counts each as it
                    // goes.
                    while (bufferWS.Wrapped.NextRow())
                    {
                        gfq.SendRow(bufferWS.Wrapped);
                        base.IncrementRowsWritten(1);
                    }
                    // The work table is copied into the target only once, at end of rowset, and
                    // only when the rows were loaded into the destination table itself. The loader
                    // is disposed and cleared first, so the copy runs after the loader is closed.
                    if (bufferWS.Wrapped.EndOfRowset && U_table == this.Table)
                    {
                        this.gfq?.Dispose();
                        this.gfq = null;
                        using (DbCommand dbCommand = TeradataCommands.SetupTempInsertCommand(this))
                        {
                            dbCommand.ExecuteNonQuery();
                            return;
                        }
                    }
                }
                else
                {
                    int changes = (int)this.gdv.Process(bufferWS.Wrapped);
                    base.IncrementRowsWritten(changes);
                    return;
                }
            }
            else
            {
                if (gdh.AdoNet.IsSqlServer)
                {
                    // A buffer marked end of rowset is skipped here, so no bulk copy is opened for
                    // the final call.
                    if (!bufferWS.Wrapped.EndOfRowset)
                    {
                        bool flag = false;
                        bool flag2 = false;
                        // Identity-insert and the fast-load option apply only when writing to the
                        // real table. A work table gets a plain bulk copy without them.
                        if (!U_fillingWorkTable)
                        {
                            if (base.IdentityInsert)
                            {
                                flag = true;
                            }
                            if (this.FastLoadOptions.ToUpper().Contains(bme(-516234419)))
                            {
                                flag2 = true;
                            }
                        }
                        using (SqlServerBulkCopyAdapter sqlServerBulkCopyAdapter = SqlServerCommands.CreateBulkCopy(this.gcv, flag, this.KeepNulls, flag2))
                        {
                            sqlServerBulkCopyAdapter.DestinationTableName = U_table;
                            sqlServerBulkCopyAdapter.BatchSize = this.BatchSize;
                            // Buffer column i is mapped to the i-th mapped destination column. The
                            // bulk copy therefore depends on the order of GetMappedColumns
                            // matching the buffer column order.
                            string[] mappedColumns = this.gcu.GetMappedColumns(base.ComponentMetaData.InputCollection[0]);
                            for (int i = 0; i < mappedColumns.Length; i++)
                            {
                                sqlServerBulkCopyAdapter.AddColumnMapping(i, mappedColumns[i]);
                            }
                            // The reader wrapper is pointed at the current buffer before each
                            // write. The count it reports afterwards is the number of rows this
                            // copy sent.
                            this.geh.InitBuffer(bufferWS.Wrapped);
                            sqlServerBulkCopyAdapter.WriteToServer(this.geh);
                            base.IncrementRowsWritten(this.geh.RowsWritten);
                            return;
                        }
                    }
                }
                else
                {
                    if (gdh.AdoNet.IsOracle)
                    {
                        this.gem.Process(bufferWS.Wrapped);
                        base.IncrementRowsWritten(bufferWS.Wrapped.RowCount);
                        return;
                    }
                    if (gdh.AdoNet.IsDB2)
                    {
                        this.gew.Init(this, bufferWS.Wrapped, U_table, null);
                        this.gew.Process();
                        return;
                    }
                    if (gdh.AdoNet.IsInformix)
                    {
                        this.gfb.Init(this, bufferWS.Wrapped, U_table, null);
                        this.gfb.Process();
                        return;
                    }
                    if (gdh.AdoNet.IsSybase)
                    {
                        this.gfk.Process(bufferWS.Wrapped);
                        base.IncrementRowsWritten(bufferWS.Wrapped.RowCount);
                        return;
                    }
                    if (gdh.AdoNet.IsPostgre)
                    {
                        this.gfv.Process(bufferWS.Wrapped);
                        this.gcu.IncrementRowsWritten(bufferWS.Wrapped.RowCount);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the inserted records at end of rowset by reading them back from the database. It
        /// does nothing on earlier buffers. The inserted output is always marked end of rowset,
        /// even when no provider branch matches.
        /// </summary>
        private void gky(PipelineBufferWS bufferWS)
        {
            if (!bufferWS.Wrapped.EndOfRowset)
            {
                return;
            }
            if (gdh.AdoNet.IsSqlServer || gdh.OleDb.IsSqlServer)
            {
                using (DbCommand dbCommand = DatabaseCommands.SetupInsertResultCommand(this))
                {
                    glt(dbCommand.ExecuteReader(), this.ggu, this.ggr);
                }
            }
            else if (gdh.AdoNet.IsOracle)
            {
                // Each run builds its Oracle object types under a new GUID-based name, so runs at
                // the same time do not collide on names.
                string text = Guid.NewGuid().ToString(bme(-516199626));
                string schema_name;
                using (DbCommand dbCommand2 = OracleCommands.SetupCreateInsertObjectCommand(this, text, out schema_name))
                {
                    dbCommand2.ExecuteNonQuery();
                }
                using (DbCommand dbCommand3 = OracleCommands.SetupCreateObjectTableCommand(this, text))
                {
                    dbCommand3.ExecuteNonQuery();
                }
                // Both objects are dropped in finally, so a failing result query still removes
                // them. The first drop is called with true and the second with false; both drops
                // are needed.
                try
                {
                    using (DbCommand dbCommand4 = OracleCommands.SetupBulkInsertResultCommand(this, text, schema_name))
                    {
                        dbCommand4.ExecuteNonQuery();
                        // The result comes back in the first parameter. Its provider-specific
                        // value is turned into a DbDataReader through reflection, so no Oracle
                        // assembly has to be referenced at compile time.
                        object value = dbCommand4.Parameters[0].Value;
                        using (DbDataReader dbDataReader = (value.GetType().GetMethod(bme(-516235097)).Invoke(value, null) as DbDataReader))
                        {
                            glt(dbDataReader, this.ggu, this.ggr);
                        }
                    }
                }
                finally
                {
                    using (DbCommand dbCommand5 = OracleCommands.SetupDropObjectCommand(this, text, true))
                    {
                        dbCommand5.ExecuteNonQuery();
                    }
                    using (DbCommand dbCommand6 = OracleCommands.SetupDropObjectCommand(this, text, false))
                    {
                        dbCommand6.ExecuteNonQuery();
                    }
                }
            }
            else if (gdh.AdoNet.IsPostgre)
            {
                // The Postgres bulk loader is disposed before the read-back, so the read-back runs
                // only after the loader is closed.
                this.gfv?.Dispose();
                this.gfv = null;
                using (DbCommand dbCommand7 = PostrgeDatabaseCommands.SetupBulkInsertResultCommand(this))
                {
                    glt(dbCommand7.ExecuteReader(), this.ggu, this.ggr);
                }
            }
            else if (gdh.Odbc.IsPostgre)
            {
                using (DbCommand dbCommand8 = PostrgeDatabaseCommands.SetupBulkInsertResultCommand(this))
                {
                    glt(dbCommand8.ExecuteReader(), this.ggu, this.ggr);
                }
            }
            else if (gdh.AdoNet.IsDB2 || gdh.OleDb.IsMSDB2 || gdh.Odbc.IsDB2)
            {
                using (DbCommand dbCommand9 = DB2DatabaseCommands.SetupBulkInsertResultCommand(this))
                {
                    glt(dbCommand9.ExecuteReader(), this.ggu, this.ggr);
                }
            }
            this.ggr.SetEndOfRowset();
        }
        /// <summary>
        /// Runs the per-row update command for the active provider. Sybase passes its command by
        /// ref so the shared helper can replace it.
        /// </summary>
        private void gkz(PipelineBufferWS bufferWS)
        {
            if (gdh.IsOleDb)
            {
                gme(bufferWS, gdn);
                return;
            }
            if (gdh.IsOdbc)
            {
                gme(bufferWS, gdx);
                return;
            }
            if (gdh.AdoNet.IsSqlServer)
            {
                gme(bufferWS, gej);
                return;
            }
            if (gdh.AdoNet.IsOracle)
            {
                gme(bufferWS, geo);
                return;
            }
            if (gdh.AdoNet.IsMySql)
            {
                gme(bufferWS, ges);
                return;
            }
            if (gdh.AdoNet.IsDB2)
            {
                gme(bufferWS, gey);
                return;
            }
            if (gdh.AdoNet.IsInformix)
            {
                gme(bufferWS, gfd);
                return;
            }
            if (gdh.AdoNet.IsSybase)
            {
                gmi(bufferWS, ref gfn);
                return;
            }
            if (gdh.AdoNet.IsTeradata)
            {
                gme(bufferWS, gfs);
                return;
            }
            if (gdh.AdoNet.IsPostgre)
            {
                gme(bufferWS, gfz);
            }
        }
        /// <summary>
        /// Runs the update with an output of updated records. Oracle is called with true here, and
        /// the insert path passes false. OLE DB DB2 goes through a helper that can replace the
        /// command held in gdn.
        /// </summary>
        private void gla(PipelineBufferWS bufferWS)
        {
            if (gdh.AdoNet.IsSqlServer)
            {
                gmf(bufferWS, gej, ggv, ggs);
                return;
            }
            if (gdh.OleDb.IsSqlServer)
            {
                gmf(bufferWS, gdn, ggv, ggs);
                return;
            }
            if (gdh.AdoNet.IsOracle)
            {
                gmh(bufferWS, geo, ggv, ggs, true);
                return;
            }
            if (gdh.AdoNet.IsPostgre)
            {
                gmf(bufferWS, gfz, ggv, ggs);
                return;
            }
            if (gdh.Odbc.IsPostgre)
            {
                gmf(bufferWS, gdx, ggv, ggs);
                return;
            }
            if (gdh.AdoNet.IsDB2)
            {
                gmf(bufferWS, gey, ggv, ggs);
                return;
            }
            if (gdh.OleDb.IsMSDB2)
            {
                gmg(bufferWS, ref this.gdn, ggv, ggs);
                return;
            }
            if (gdh.Odbc.IsDB2)
            {
                gmf(bufferWS, gdx, ggv, ggs);
            }
        }
        /// <summary>
        /// Runs the per-row delete command for the active provider, in the same order of checks as
        /// the update dispatch.
        /// </summary>
        private void glb(PipelineBufferWS bufferWS)
        {
            if (gdh.IsOleDb)
            {
                gme(bufferWS, gdo);
                return;
            }
            if (gdh.IsOdbc)
            {
                gme(bufferWS, gdy);
                return;
            }
            if (gdh.AdoNet.IsSqlServer)
            {
                gme(bufferWS, gek);
                return;
            }
            if (gdh.AdoNet.IsOracle)
            {
                gme(bufferWS, gep);
                return;
            }
            if (gdh.AdoNet.IsMySql)
            {
                gme(bufferWS, geu);
                return;
            }
            if (gdh.AdoNet.IsDB2)
            {
                gme(bufferWS, gez);
                return;
            }
            if (gdh.AdoNet.IsInformix)
            {
                gme(bufferWS, gfe);
                return;
            }
            if (gdh.AdoNet.IsSybase)
            {
                gmi(bufferWS, ref gfo);
                return;
            }
            if (gdh.AdoNet.IsTeradata)
            {
                gme(bufferWS, gft);
                return;
            }
            if (gdh.AdoNet.IsPostgre)
            {
                gme(bufferWS, gga);
            }
        }
        /// <summary>
        /// Runs the delete with an output of deleted records.
        /// </summary>
        private void glc(PipelineBufferWS bufferWS)
        {
            if (gdh.AdoNet.IsSqlServer)
            {
                gmf(bufferWS, gek, ggw, ggt);
                return;
            }
            if (gdh.OleDb.IsSqlServer)
            {
                gmf(bufferWS, gdo, ggw, ggt);
                return;
            }
            if (gdh.AdoNet.IsOracle)
            {
                gmh(bufferWS, gep, ggw, ggt, true);
                return;
            }
            if (gdh.AdoNet.IsPostgre)
            {
                gmf(bufferWS, gga, ggw, ggt);
                return;
            }
            if (gdh.Odbc.IsPostgre)
            {
                gmf(bufferWS, gdy, ggw, ggt);
                return;
            }
            if (gdh.AdoNet.IsDB2)
            {
                gmf(bufferWS, gez, ggw, ggt);
                return;
            }
            if (gdh.OleDb.IsMSDB2)
            {
                gmf(bufferWS, gdo, ggw, ggt);
                return;
            }
            if (gdh.Odbc.IsDB2)
            {
                gmf(bufferWS, gdy, ggw, ggt);
            }
        }
        /// <summary>
        /// Does a row-by-row upsert: an existence query first, then an update or an insert. Each
        /// provider passes its existence, insert and update commands, in that order.
        /// </summary>
        private void gld(PipelineBufferWS bufferWS)
        {
            if (gdh.IsOleDb)
            {
                glf(bufferWS, gdp, gdm, gdn);
                return;
            }
            if (gdh.IsOdbc)
            {
                glf(bufferWS, gdz, gdw, gdx);
                return;
            }
            if (gdh.AdoNet.IsSqlServer)
            {
                glf(bufferWS, gel, gei, gej);
                return;
            }
            if (gdh.AdoNet.IsOracle)
            {
                glf(bufferWS, geq, gen, geo);
                return;
            }
            if (gdh.AdoNet.IsMySql)
            {
                glf(bufferWS, gev, ger, ges);
                return;
            }
            if (gdh.AdoNet.IsDB2)
            {
                glf(bufferWS, gfa, gex, gey);
                return;
            }
            if (gdh.AdoNet.IsInformix)
            {
                glf(bufferWS, gff, gfc, gfd);
                return;
            }
            if (gdh.AdoNet.IsSybase)
            {
                glj(bufferWS, ref gfp, ref gfm, ref gfn);
                return;
            }
            if (gdh.AdoNet.IsTeradata)
            {
                glf(bufferWS, gfu, gfr, gfs);
                return;
            }
            if (gdh.AdoNet.IsPostgre)
            {
                glf(bufferWS, ggb, gfy, gfz);
            }
        }
        /// <summary>
        /// Does the upsert while also sending affected rows to the inserted and updated outputs.
        /// OLE DB DB2 passes its insert and update fields by ref so that rebuilt commands replace
        /// them.
        /// </summary>
        private void gle(PipelineBufferWS bufferWS)
        {
            if (gdh.AdoNet.IsSqlServer)
            {
                glg(bufferWS, gel, gei, gej);
                return;
            }
            if (gdh.OleDb.IsSqlServer)
            {
                glg(bufferWS, gdp, gdm, gdn);
                return;
            }
            if (gdh.AdoNet.IsOracle)
            {
                gli(bufferWS, geq, gen, geo);
                return;
            }
            if (gdh.AdoNet.IsPostgre)
            {
                glg(bufferWS, ggb, gfy, gfz);
                return;
            }
            if (gdh.Odbc.IsPostgre)
            {
                glg(bufferWS, gdz, gdw, gdx);
                return;
            }
            if (gdh.AdoNet.IsDB2)
            {
                glg(bufferWS, gfa, gex, gey);
                return;
            }
            if (gdh.OleDb.IsMSDB2)
            {
                glh(bufferWS, gdp, ref this.gdm, ref this.gdn);
                return;
            }
            if (gdh.Odbc.IsDB2)
            {
                glg(bufferWS, gdz, gdw, gdx);
            }
        }
        /// <summary>
        /// Runs the existence query for each row. A result above zero means the row exists: it is
        /// updated, but only when update mappings exist, and otherwise left alone. A result of zero
        /// or less inserts the row. Every row is counted as written, whichever branch ran.
        /// </summary>
        private void glf(PipelineBufferWS bufferWS, DbCommand dbcommand_0, DbCommand dbcommand_1, DbCommand dbcommand_2)
        {
            CultureInfo prevCulture = null;
            // ODBC Postgres runs under the invariant culture, so numbers and dates are formatted
            // the same whatever the thread culture is. prevCulture stays null for other providers,
            // so the culture is restored only when it was changed here.
            if (gdh.Odbc.IsPostgre)
            {
                prevCulture = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            }
            while (bufferWS.Wrapped.NextRow())
            {
                if (DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref dbcommand_0, gdb) > 0)
                {
                    if (base.HasUpdateMappings)
                    {
                        DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref dbcommand_2, gdb);
                    }
                }
                else
                {
                    DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref dbcommand_1, gdb);
                }
                base.IncrementRowsWritten(1);
            }
            if (prevCulture != null)
            {
                Thread.CurrentThread.CurrentCulture = prevCulture;
            }
        }
        /// <summary>
        /// Upsert that can read back the written row. With ggp set, the update runs as a reader
        /// whose row goes to the updated output. With ggo set, the insert does the same for the
        /// inserted output. Otherwise plain scalar commands are used.
        /// </summary>
        private void glg(PipelineBufferWS bufferWS, DbCommand dbcommand_0, DbCommand dbcommand_1, DbCommand dbcommand_2)
        {
            while (bufferWS.Wrapped.NextRow())
            {
                if (DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref dbcommand_0, gdb) > 0)
                {
                    if (base.HasUpdateMappings)
                    {
                        if (this.ggp)
                        {
                            DbDataReader dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref dbcommand_2, gdb);
                            this.glv(dbDataReader, this.ggv, this.ggs);
                        }
                        else
                        {
                            DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref dbcommand_2, gdb);
                        }
                    }
                }
                else if (this.ggo)
                {
                    DbDataReader dbDataReader2 = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref dbcommand_1, gdb);
                    this.glv(dbDataReader2, this.ggu, this.ggr);
                }
                else
                {
                    DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref dbcommand_1, gdb);
                }
                base.IncrementRowsWritten(1);
            }
            // The outputs are closed only once the input has reached end of rowset. Closing them
            // earlier would end the downstream flow too soon.
            if (bufferWS.Wrapped.EndOfRowset)
            {
                if (this.ggo)
                {
                    this.ggr.SetEndOfRowset();
                }
                if (this.ggp)
                {
                    this.ggs.SetEndOfRowset();
                }
            }
        }
        /// <summary>
        /// OLE DB DB2 version of the upsert. When a command returns no reader, or a scalar result
        /// of -1, it is disposed and rebuilt. Because the commands are passed by ref, the rebuilt
        /// command replaces the caller's field and is used for the next rows.
        /// </summary>
        private void glh(PipelineBufferWS bufferWS, DbCommand dbcommand_0, ref DbCommand dbcommand_1, ref DbCommand dbcommand_2)
        {
            while (bufferWS.Wrapped.NextRow())
            {
                if (DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref dbcommand_0, this.gdb) > 0)
                {
                    if (base.HasUpdateMappings)
                    {
                        if (this.ggp)
                        {
                            DbDataReader dbDataReader = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref dbcommand_2, this.gdb);
                            // The null reader is still passed on after the rebuild, so this row
                            // produces no updated-output record.
                            if (dbDataReader == null)
                            {
                                dbcommand_2.Dispose();
                                dbcommand_2 = DB2DatabaseCommands.SetupUpdateResultCommand(this);
                            }
                            this.glv(dbDataReader, this.ggv, this.ggs);
                        }
                        else if (DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref dbcommand_2, this.gdb) == -1)
                        {
                            dbcommand_2.Dispose();
                            dbcommand_2 = OleDbCommands.SetupUpdateCommand(this, false);
                        }
                    }
                }
                else if (this.ggo)
                {
                    DbDataReader dbDataReader2 = DatabaseCommands.ExecuteReaderDbCommand(this, bufferWS, ref dbcommand_1, this.gdb);
                    if (dbDataReader2 == null)
                    {
                        dbcommand_1.Dispose();
                        dbcommand_1 = DB2DatabaseCommands.SetupInsertResultCommand(this);
                    }
                    this.glv(dbDataReader2, this.ggu, this.ggr);
                }
                else if (DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref dbcommand_1, this.gdb) == -1)
                {
                    dbcommand_1.Dispose();
                    dbcommand_1 = OleDbCommands.SetupInsertCommand(this);
                }
                base.IncrementRowsWritten(1);
            }
            if (bufferWS.Wrapped.EndOfRowset)
            {
                if (this.ggo)
                {
                    this.ggr.SetEndOfRowset();
                }
                if (this.ggp)
                {
                    this.ggs.SetEndOfRowset();
                }
            }
        }
        /// <summary>
        /// Oracle version of the upsert. The insert and update commands return their row through
        /// their last parameter, which is read through the same reflection call used elsewhere.
        /// </summary>
        private void gli(PipelineBufferWS bufferWS, DbCommand dbcommand_0, DbCommand dbcommand_1, DbCommand dbcommand_2)
        {
            while (bufferWS.Wrapped.NextRow())
            {
                if (DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref dbcommand_0, this.gdb) > 0)
                {
                    if (base.HasUpdateMappings)
                    {
                        if (this.ggp)
                        {
                            DbDataReader dbDataReader = DatabaseCommands.ExecuteActonDbCommand(this, bufferWS, ref dbcommand_2, this.gdb, delegate (DbCommand DbCommand2)
                            {
                                DbCommand2.ExecuteNonQuery();
                                object value2 = DbCommand2.Parameters[DbCommand2.Parameters.Count - 1].Value;
                                DbDataReader dbDataReader2 = value2.GetType().GetMethod(bme(-516235097)).Invoke(value2, null) as DbDataReader;
                                // A result with no rows yields null, and the reader is disposed
                                // here so it is not left open.
                                if (dbDataReader2.Read())
                                {
                                    return dbDataReader2;
                                }
                                dbDataReader2.Dispose();
                                return null;
                            });
                            this.glv(dbDataReader, this.ggv, this.ggs);
                            // ggd runs after each returned update row has been forwarded, once per
                            // updated row.
                            this.ggd.ExecuteNonQuery();
                        }
                        else
                        {
                            DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref dbcommand_2, this.gdb);
                        }
                    }
                }
                else if (this.ggo)
                {
                    DbDataReader dbDataReader2 = DatabaseCommands.ExecuteActonDbCommand(this, bufferWS, ref dbcommand_1, this.gdb, delegate (DbCommand DbCommand1)
                    {
                        DbCommand1.ExecuteNonQuery();
                        object value3 = DbCommand1.Parameters[DbCommand1.Parameters.Count - 1].Value;
                        DbDataReader dbDataReader3 = value3.GetType().GetMethod(bme(-516235097)).Invoke(value3, null) as DbDataReader;
                        if (dbDataReader3.Read())
                        {
                            return dbDataReader3;
                        }
                        dbDataReader3.Dispose();
                        return null;
                    });
                    this.glv(dbDataReader2, this.ggu, this.ggr);
                }
                else
                {
                    DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref dbcommand_1, this.gdb);
                }
                base.IncrementRowsWritten(1);
            }
            if (bufferWS.Wrapped.EndOfRowset)
            {
                if (this.ggo)
                {
                    this.ggr.SetEndOfRowset();
                }
                if (this.ggp)
                {
                    this.ggs.SetEndOfRowset();
                }
            }
        }
        /// <summary>
        /// Sybase upsert with all three commands passed by ref so the helper can replace them. No
        /// records go to any output here, so nothing is marked end of rowset.
        /// </summary>
        private void glj(PipelineBufferWS bufferWS, ref DbCommand dbcommand_0, ref DbCommand dbcommand_1, ref DbCommand dbcommand_2)
        {
            while (bufferWS.Wrapped.NextRow())
            {
                if (DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref dbcommand_0, this.gdb) > 0)
                {
                    if (base.HasUpdateMappings)
                    {
                        DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref dbcommand_2, gdb);
                    }
                }
                else
                {
                    DatabaseCommands.ExecuteScalarDbCommand(this, bufferWS, ref dbcommand_1, this.gdb);
                }
                base.IncrementRowsWritten(1);
            }
        }
        /// <summary>
        /// At end of rowset, updates the target from the work table with one set-based statement.
        /// Earlier buffers only load rows.
        /// </summary>
        private void glk(PipelineBufferWS bufferWS)
        {
            if (!bufferWS.Wrapped.EndOfRowset)
            {
                return;
            }
            // When identity insert is on, gku is called for the table before the update runs.
            if (base.IdentityInsert)
            {
                this.gku(this.Table);
            }
            DbCommand dbCommand = null;
            // The OLE DB loader is disposed before the statement runs. Unlike the merge path, this
            // dispose is not null-checked, so gdl must still be set here.
            if (gdh.IsOleDb)
            {
                this.gdl.Dispose();
                this.gdl = null;
                // The flags depend on the provider. For OLE DB, IBM i DB2 and Oracle take false
                // for the first flag, and only SQL Server takes true for the third.
                dbCommand = DatabaseCommands.SetupMergeUpdateCommand(this, !gdh.OleDb.IsIBMiDB2 && !gdh.OleDb.IsOracle, gdh.OleDb.IsIBMiDB2, gdh.OleDb.IsSqlServer);
            }
            else if (gdh.IsOdbc)
            {
                if (gdh.Odbc.IsTeradata)
                {
                    this.gfq?.Dispose();
                    this.gfq = null;
                    dbCommand = TeradataCommands.SetupMergeUpdateCommand(this);
                }
                else
                {
                    dbCommand = OdbcCommands.SetupTempUpdateCommand(this);
                }
            }
            else if (gdh.AdoNet.IsSqlServer)
            {
                dbCommand = DatabaseCommands.SetupMergeUpdateCommand(this, true, false, true);
            }
            else if (gdh.AdoNet.IsOracle)
            {
                dbCommand = DatabaseCommands.SetupMergeUpdateCommand(this, false, false, false);
            }
            else if (gdh.AdoNet.IsDB2 || gdh.AdoNet.IsInformix)
            {
                dbCommand = DatabaseCommands.SetupMergeUpdateCommand(this, true, false, false);
            }
            else if (gdh.AdoNet.IsSybase)
            {
                dbCommand = AseCommands.SetupMergeUpdateCommand(this);
            }
            else if (gdh.AdoNet.IsPostgre)
            {
                this.gfv?.Dispose();
                this.gfv = null;
                dbCommand = PostrgeDatabaseCommands.SetupTempUpdateCommand(this);
            }
            // A provider with no branch leaves dbCommand null, and then nothing runs.
            if (dbCommand != null)
            {
                dbCommand.ExecuteNonQuery();
            }
            dbCommand?.Dispose();
        }
        /// <summary>
        /// At end of rowset, reads the updated records back to the updated output and then closes
        /// that output, whichever provider is in use.
        /// </summary>
        private void gll(PipelineBufferWS bufferWS)
        {
            if (!bufferWS.Wrapped.EndOfRowset)
            {
                return;
            }
            if (gdh.AdoNet.IsSqlServer || gdh.OleDb.IsSqlServer)
            {
                using (DbCommand dbCommand = DatabaseCommands.SetupMergeUpdateResultCommand(this))
                {
                    glt(dbCommand.ExecuteReader(), this.ggv, this.ggs);
                }
            }
            else if (gdh.AdoNet.IsOracle || gdh.OleDb.IsOracle)
            {
                glm();
            }
            else if (gdh.AdoNet.IsPostgre)
            {
                this.gfv?.Dispose();
                this.gfv = null;
                using (DbCommand dbCommand2 = PostrgeDatabaseCommands.SetupBulkUpdateResultCommand(this))
                {
                    glt(dbCommand2.ExecuteReader(), this.ggv, this.ggs);
                }
            }
            else if (gdh.Odbc.IsPostgre)
            {
                using (DbCommand dbCommand3 = PostrgeDatabaseCommands.SetupBulkUpdateResultCommand(this))
                {
                    glt(dbCommand3.ExecuteReader(), this.ggv, this.ggs);
                }
            }
            else if (gdh.AdoNet.IsDB2 || gdh.OleDb.IsMSDB2 || gdh.Odbc.IsDB2)
            {
                using (DbCommand dbCommand4 = DB2DatabaseCommands.SetupBulkUpdateResultCommand(this))
                {
                    glt(dbCommand4.ExecuteReader(), this.ggv, this.ggs);
                }
            }
            this.ggs.SetEndOfRowset();
        }
        /// <summary>
        /// Oracle read-back of updated rows through a temporary results table. The table name and
        /// its identity column come from the create call. The table is truncated and then dropped
        /// in finally, even if the read-back fails.
        /// </summary>
        private void glm()
        {
            string U_table_name;
            string U_identity_column_name;
            using (DbCommand dbCommand = OracleCommands.SetupCreateTempUpdateResultsTableCommand(this, out U_table_name, out U_identity_column_name))
            {
                dbCommand.ExecuteNonQuery();
            }
            try
            {
                using (DbCommand dbCommand2 = OracleCommands.SetupBulkUpdateResultCommand(this, U_table_name, U_identity_column_name))
                {
                    dbCommand2.ExecuteNonQuery();
                    object value = dbCommand2.Parameters[0].Value;
                    using (DbDataReader dbDataReader = (value.GetType().GetMethod(bme(-516235097)).Invoke(value, null) as DbDataReader))
                    {
                        glt(dbDataReader, this.ggv, this.ggs);
                    }
                }
            }
            finally
            {
                using (DbCommand dbCommand3 = DatabaseCommands.SetupTruncateTableCommand(this, U_table_name))
                {
                    dbCommand3.ExecuteNonQuery();
                }
                using (DbCommand dbCommand4 = DatabaseCommands.SetupDropTableCommand(this, string.Empty, U_table_name))
                {
                    dbCommand4.ExecuteNonQuery();
                }
            }
        }
        /// <summary>
        /// At end of rowset, deletes the target rows that match the work table with one statement.
        /// Loaders are released first, as in the update path.
        /// </summary>
        private void gln(PipelineBufferWS bufferWS)
        {
            if (!bufferWS.Wrapped.EndOfRowset)
            {
                return;
            }
            DbCommand dbCommand = null;
            if (gdh.IsOleDb)
            {
                this.gdl.Dispose();
                this.gdl = null;
                if (gdh.OleDb.IsOracle)
                {
                    dbCommand = OracleCommands.SetupMergeDeleteCommand(this);
                }
                else
                {
                    // IBM i DB2 takes false for the first flag and true for the second. Only SQL
                    // Server takes true for the third.
                    dbCommand = DatabaseCommands.SetupMergeDeleteCommand(this, !gdh.OleDb.IsIBMiDB2, gdh.OleDb.IsIBMiDB2, gdh.OleDb.IsSqlServer);
                }
            }
            else if (gdh.IsOdbc)
            {
                if (gdh.Odbc.IsTeradata)
                {
                    this.gfq?.Dispose();
                    this.gfq = null;
                    dbCommand = TeradataCommands.SetupMergeDeleteCommand(this);
                }
                else
                {
                    dbCommand = OdbcCommands.SetupTempDeleteCommand(this);
                }
            }
            else if (gdh.AdoNet.IsSqlServer)
            {
                dbCommand = DatabaseCommands.SetupMergeDeleteCommand(this, true, false, true);
            }
            else if (gdh.AdoNet.IsOracle)
            {
                dbCommand = OracleCommands.SetupMergeDeleteCommand(this);
            }
            else if (gdh.AdoNet.IsDB2 || gdh.AdoNet.IsInformix)
            {
                dbCommand = DatabaseCommands.SetupMergeDeleteCommand(this, true, false, false);
            }
            else if (gdh.AdoNet.IsSybase)
            {
                dbCommand = AseCommands.SetupTempDeleteCommand(this);
            }
            else if (gdh.AdoNet.IsPostgre)
            {
                this.gfv?.Dispose();
                this.gfv = null;
                dbCommand = PostrgeDatabaseCommands.SetupTempDeleteCommand(this);
            }
            if (dbCommand != null)
            {
                dbCommand.ExecuteNonQuery();
            }
            dbCommand?.Dispose();
        }
        /// <summary>
        /// At end of rowset, reads the deleted records back to the deleted output and then always
        /// closes that output.
        /// </summary>
        private void glo(PipelineBufferWS bufferWS)
        {
            if (!bufferWS.Wrapped.EndOfRowset)
            {
                return;
            }
            if (gdh.AdoNet.IsSqlServer || gdh.OleDb.IsSqlServer)
            {
                using (DbCommand dbCommand = DatabaseCommands.SetupMergeDeleteResultCommand(this))
                {
                    glt(dbCommand.ExecuteReader(), this.ggw, this.ggt);
                }
            }
            else if (gdh.AdoNet.IsOracle || gdh.OleDb.IsOracle)
            {
                // Oracle builds a temporary results table named for the deleted-records output. It
                // is truncated and dropped in finally.
                string U_table_name;
                string U_identity_column_name;
                using (DbCommand dbCommand2 = OracleCommands.SetupCreateTempResultsTableCommand(this, Res.DatabaseDestination.DeletedRecordsOutput, out U_table_name, out U_identity_column_name))
                {
                    dbCommand2.ExecuteNonQuery();
                }
                try
                {
                    using (DbCommand dbCommand3 = OracleCommands.SetupBulkDeleteResultCommand(this, U_table_name, U_identity_column_name))
                    {
                        dbCommand3.ExecuteNonQuery();
                        object value = dbCommand3.Parameters[0].Value;
                        using (DbDataReader dbDataReader = (value.GetType().GetMethod(bme(-516235097)).Invoke(value, null) as DbDataReader))
                        {
                            glt(dbDataReader, this.ggw, this.ggt);
                        }
                    }
                }
                finally
                {
                    using (DbCommand dbCommand4 = DatabaseCommands.SetupTruncateTableCommand(this, U_table_name))
                    {
                        dbCommand4.ExecuteNonQuery();
                    }
                    using (DbCommand dbCommand5 = DatabaseCommands.SetupDropTableCommand(this, string.Empty, U_table_name))
                    {
                        dbCommand5.ExecuteNonQuery();
                    }
                }
            }
            else if (gdh.AdoNet.IsPostgre)
            {
                this.gfv?.Dispose();
                this.gfv = null;
                using (DbCommand dbCommand6 = PostrgeDatabaseCommands.SetupBulkDeleteResultCommand(this))
                {
                    glt(dbCommand6.ExecuteReader(), this.ggw, this.ggt);
                }
            }
            else if (gdh.Odbc.IsPostgre)
            {
                using (DbCommand dbCommand7 = PostrgeDatabaseCommands.SetupBulkDeleteResultCommand(this))
                {
                    glt(dbCommand7.ExecuteReader(), this.ggw, this.ggt);
                }
            }
            else if (gdh.AdoNet.IsDB2 || gdh.OleDb.IsMSDB2 || gdh.Odbc.IsDB2)
            {
                using (DbCommand dbCommand8 = DB2DatabaseCommands.SetupBulkDeleteResultCommand(this))
                {
                    glt(dbCommand8.ExecuteReader(), this.ggw, this.ggt);
                }
            }
            this.ggt.SetEndOfRowset();
        }
        /// <summary>
        /// At end of rowset, merges the work table into the target. Non-Teradata ODBC runs a
        /// sequence of statements from gmc, each disposed after it runs. Other providers run a
        /// single statement.
        /// </summary>
        private void glp(PipelineBufferWS bufferWS)
        {
            if (!bufferWS.Wrapped.EndOfRowset)
            {
                return;
            }
            this.gdl?.Dispose();
            this.gdl = null;
            // When identity insert is on, gks and then gku are called for the table before the
            // merge runs.
            if (IdentityInsert)
            {
                this.gks(Table, null);
                this.gku(Table);
            }
            DbCommand dbCommand = null;
            if (gdh.IsOleDb)
            {
                dbCommand = DatabaseCommands.SetupMergeCommand(this, !gdh.OleDb.IsIBMiDB2 && !gdh.OleDb.IsOracle, gdh.OleDb.IsIBMiDB2, gdh.OleDb.IsSqlServer);
            }
            else if (gdh.IsOdbc)
            {
                if (gdh.Odbc.IsTeradata)
                {
                    this.gfq?.Dispose();
                    this.gfq = null;
                    dbCommand = TeradataCommands.SetupMergeCommand(this);
                }
                else
                {
                    foreach (DbCommand dbCommand2 in this.gmc())
                    {
                        dbCommand2.ExecuteNonQuery();
                        dbCommand2.Dispose();
                    }
                }
            }
            else if (gdh.AdoNet.IsSqlServer)
            {
                dbCommand = DatabaseCommands.SetupMergeCommand(this, true, false, true);
            }
            else if (gdh.AdoNet.IsOracle)
            {
                dbCommand = DatabaseCommands.SetupMergeCommand(this, false, false, false);
            }
            else if (gdh.AdoNet.IsDB2 || gdh.AdoNet.IsInformix)
            {
                dbCommand = DatabaseCommands.SetupMergeCommand(this, true, false, false);
            }
            else if (gdh.AdoNet.IsSybase)
            {
                dbCommand = AseCommands.SetupMergeCommand(this);
            }
            else if (gdh.AdoNet.IsPostgre)
            {
                this.gfv?.Dispose();
                this.gfv = null;
                // When the primary key itself is updated, changed rows are first copied to a
                // second temp table. The insert step is told about this through the flag, and that
                // table is dropped at the end, using the second-temp-table suffix.
                bool flag = this.gdg.UpdatingPK();
                if (flag)
                {
                    using (DbCommand dbCommand3 = PostrgeDatabaseCommands.SetupFillTempUpdateCommand(this))
                    {
                        dbCommand3.ExecuteNonQuery();
                    }
                }
                // The update step is skipped when there are no bulk update mappings. In that case
                // only new rows are inserted.
                if (HasBulkUpdateMappings)
                {
                    using (DbCommand dbCommand4 = PostrgeDatabaseCommands.SetupTempUpdateCommand(this))
                    {
                        dbCommand4.ExecuteNonQuery();
                    }
                }
                using (DbCommand dbCommand5 = PostrgeDatabaseCommands.SetupTempInsertCommand(this, flag))
                {
                    dbCommand5.ExecuteNonQuery();
                }
                if (flag)
                {
                    using (DbCommand dbCommand6 = DatabaseCommands.SetupDropTableCommand(this, DatabaseCommands.SecondTempTableSuffix, null))
                    {
                        dbCommand6.ExecuteNonQuery();
                    }
                }
            }
            if (dbCommand != null)
            {
                dbCommand.ExecuteNonQuery();
            }
            dbCommand?.Dispose();
        }
    }
}
