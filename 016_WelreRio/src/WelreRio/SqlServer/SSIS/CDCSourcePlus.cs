/*
 * Implements an SSIS data-flow source that reads captured changes from SQL Server change data
 * capture functions or from a PostgreSQL logical replication slot. It sends them to separate
 * insert, update and delete outputs plus an error output. AcquireConnections opens the connection
 * and records which database type it is, and for PostgreSQL PreExecute creates a separate
 * AppDomain hosting a PgReplicationWorker. PrimeOutput reads the start point from the package
 * state variable. For SQL Server it builds and runs a CDC query and routes each row by its
 * __$operation code; for PostgreSQL it runs the worker, which streams pgoutput messages back
 * through an OutputBridge into the buffers, and it then writes the last LSN to the state variable.
 * PostExecute unloads the worker domain and releases the connection, while the design-time members
 * build properties, outputs and column metadata and list candidate tables, publications and slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Npgsql;
using Npgsql.Replication;
using NpgsqlTypes;
using WelreRio.PostgreSQL;
using WelreRio.SqlServer.SSIS.Attributes;
using Npgsql.Replication.PgOutput;
using Npgsql.Replication.PgOutput.Messages;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registered with SSIS as a source adapter whose editor is the named UI type; it has no inputs
    /// and exactly four fixed outputs, and implements ITableNamesProvider so the editor can list
    /// tables for the chosen connection.
    /// </summary>
    [DtsPipelineComponent(
        ComponentType = ComponentType.SourceAdapter,
        IconResource = "CDC.Source.Icon.ico",
        LocalizationType = typeof (CDCSourcePlus),
        UITypeName = "WelreRio.SqlServer.SSIS.CDCSourcePlusUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
        )]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DataFlowDynamic]
    [ComVisible(false)]
    public class CDCSourcePlus : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Reads and writes the component's custom properties and handles fatal and per-column
        /// errors; it is created in the constructor, so every member can use it.
        /// </summary>
        ComponentHelper componentHelper;
        /// <summary>
        /// Open connection held between AcquireConnections and ReleaseConnections; a non-null value
        /// makes a second AcquireConnections fail, and the Connection property exposes it to the
        /// query helpers.
        /// </summary>
        DbConnection conn;
        /// <summary>
        /// Cache for GetTables: the table list last read and the ID of the connection manager it
        /// came from; a call with the same ID returns the cached list without querying.
        /// </summary>
        List<string> prevConnectionTables;
        string prevConnection = string.Empty;
        /// <summary>
        /// Set from the current connection in AcquireConnections and GetTables; its AdoNet flags
        /// choose between the SQL Server and PostgreSQL paths throughout, so most runtime members
        /// expect it to be set first.
        /// </summary>
        DatabaseDetermine dbDetermine;

        /// <summary>
        /// Separate AppDomain and the proxy to the worker created inside it by PreExecute;
        /// WaitForWorkerFinish clears both together, and PreExecute creates them only while
        /// pgDomain is null.
        /// </summary>
        AppDomain pgDomain;
        PgReplicationWorker pgWorker;

        /// <summary>
        /// Outcome of GetGetChangesCommandData; any value but None makes PrimeOutput end all
        /// buffers and raise a warning instead of running a query.
        /// </summary>
        internal enum GetChangesCommandDataError
        {
            None,
            CannotGetMinLsn,
            CannotGetMaxLsn,
            MinLsnGreaterThanCe,
            CsGreaterThanCe
        }

        /// <summary>
        /// Carries the query text and its parameter values from GetGetChangesCommandData to
        /// PrimeOutput; Cs and Ce are also filled on CsGreaterThanCe so the warning can show the
        /// computed range.
        /// </summary>
        private sealed class GetChangesCommandData
        {
            public string CommandText { get; set; }
            public string Cs { get; set; }
            public string CaptureInstance { get; set; }
            public string Ce { get; set; }
            public string Mode { get; set; }
            public GetChangesCommandDataError Error { get; set; }
            public string ExceptionMessage { get; set; }
        }

        /// <summary>
        /// Stored in the ProcessingMode custom property. The All modes read every change through
        /// the all-changes function, the Net modes read net changes, and NetWithUpdateMask also
        /// adds one boolean column per captured column.
        /// </summary>
        internal enum CDCProcessingMode
        {
            All,
            AllWithOldValues,
            Net,
            NetWithUpdateMask,
            NetWithMerge
        }

        /// <summary>
        /// Values of the __$operation column returned by SQL Server change data capture;
        /// PrimeOutput uses the same numbers as literals to route rows and to build the operation
        /// list.
        /// </summary>
        internal enum CDCChangeOperation
        {
            Delete = 1,
            Insert = 2,
            UpdateBefore = 3,
            UpdateAfter = 4,
            Upsert = 5
        }

        /// <summary>
        /// Custom property names, plus the name of the runtime connection; the same strings are
        /// used when properties are created and when they are read back.
        /// </summary>
        internal static class Consts
        {
            public const string DbConnection = "IDbConnection";
            public const string CDCTable = "CDCTable";
            public const string CaptureInstance = "CaptureInstance";
            public const string ProcessingMode = "ProcessingMode";
            public const string CDCStateVariable = "CDCStateVariable";
            public const string ReplicationSlot = "ReplicationSlot";
        }

        /// <summary>
        /// Implemented by OutputBridge in the package's domain and called by PgReplicationWorker
        /// from its own domain, once per row and for status messages.
        /// </summary>
        public interface IReplicationCallback
        {
            void OnRow(PgChangeRow row);
            void OnCheckpoint(string lastLsn);
            void OnInfo(string message);
            void OnWarn(string message);
            void OnError(string message);
        }

        /// <summary>
        /// Marked Serializable so each row is copied by value across the AppDomain boundary when
        /// the worker hands it to the callback; ColNames and ColValues are parallel arrays of equal
        /// length.
        /// </summary>
        [Serializable]
        public class PgChangeRow
        {
            public string Operation;       // "INSERT"/"UPDATE"/"DELETE"
            public string Schema;
            public string Table;
            public string Lsn;
            public string[] ColNames;
            public object[] ColValues;
        }

        /// <summary>
        /// Receives rows from the worker and writes them into the pipeline buffers. It derives from
        /// MarshalByRefObject, so the worker in the other domain calls this instance through a
        /// proxy rather than a copy. An output whose buffer is null receives nothing.
        /// </summary>
        internal sealed class OutputBridge : MarshalByRefObject, IReplicationCallback
        {
            private readonly IDTSOutput100 _outInsert;
            private readonly IDTSOutput100 _outUpdate;
            private readonly IDTSOutput100 _outDelete;
            private readonly IDTSOutput100 _outError;
            private readonly PipelineBuffer _bufInsert;
            private readonly PipelineBuffer _bufUpdate;
            private readonly PipelineBuffer _bufDelete;
            private readonly PipelineBuffer _bufError;
            private readonly ComponentHelper _helper;

            /// <summary>
            /// Case-insensitive maps from output column name to buffer index, one per data output,
            /// so incoming PostgreSQL column names match regardless of letter case.
            /// </summary>
            private readonly Dictionary<string, int> _idxInsert;
            private readonly Dictionary<string, int> _idxUpdate;
            private readonly Dictionary<string, int> _idxDelete;

            /// <summary>
            /// Last LSN reported through OnCheckpoint; PrimeOutput prefers it over the value
            /// returned by the worker, and it stays null until OnCheckpoint is called.
            /// </summary>
            private string _lastLsn;

            internal OutputBridge(
                IDTSOutput100 outInsert, PipelineBuffer bufInsert,
                IDTSOutput100 outUpdate, PipelineBuffer bufUpdate,
                IDTSOutput100 outDelete, PipelineBuffer bufDelete,
                IDTSOutput100 outError, PipelineBuffer bufError,
                ComponentHelper helper)
            {
                _outInsert = outInsert; _bufInsert = bufInsert;
                _outUpdate = outUpdate; _bufUpdate = bufUpdate;
                _outDelete = outDelete; _bufDelete = bufDelete;
                _outError = outError; _bufError = bufError;
                _helper = helper;

                // The indexes are built once here, so each row costs only dictionary lookups.
                _idxInsert = OutputBridge.BuildColumnIndex(_outInsert);
                _idxUpdate = OutputBridge.BuildColumnIndex(_outUpdate);
                _idxDelete = OutputBridge.BuildColumnIndex(outDelete);
            }

            /// <summary>
            /// Maps each output column name to its position in the output column collection, which
            /// is used as the buffer column index; a null output yields an empty map, and a
            /// repeated name keeps its last position.
            /// </summary>
            private static Dictionary<string, int> BuildColumnIndex(IDTSOutput100 o)
            {
                var dict = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                if (o == null) return dict;

                for (int i = 0; i < o.OutputColumnCollection.Count; i++)
                {
                    var c = o.OutputColumnCollection[i];
                    dict[c.Name] = i;
                }

                return dict;
            }

            /// <summary>
            /// Returning null gives the remoting object no lease, so the proxy held by the worker
            /// does not expire during a long run.
            /// </summary>
            public override object InitializeLifetimeService() => null;

            /// <summary>
            /// Chooses the output by the operation text; any other operation value, or an operation
            /// whose buffer is null, is dropped without notice.
            /// </summary>
            public void OnRow(PgChangeRow r)
            {
                try
                {
                    switch (r.Operation)
                    {
                        case "INSERT":
                            if (_bufInsert != null) AddToBuffer(_bufInsert, _idxInsert, r);
                            break;

                        case "UPDATE":
                            if (_bufUpdate != null) AddToBuffer(_bufUpdate, _idxUpdate, r);
                            break;

                        case "DELETE":
                            if (_bufDelete != null) AddToBuffer(_bufDelete, _idxDelete, r);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // A failed row goes to the error output only when that output is attached;
                    // otherwise the error is raised.
                    if (_bufError != null && _outError != null)
                        AddErrorRow(r, ex);
                    else throw;
                }
            }

            /// <summary>
            /// Adds one row to the error output, copying by exact name each ordinary column
            /// (SpecialFlags 0) from the failed row; a missing name, a null value or a failing
            /// assignment leaves that column null.
            /// </summary>
            private void AddErrorRow(PgChangeRow r, Exception ex)
            {
                _bufError.AddRow();

                int errorBufferColumnIndex = -1;
                foreach (IDTSOutputColumn100 errorColumn in _outError.OutputColumnCollection)
                {
                    errorBufferColumnIndex++;

                    // Only copy the data that is present in the source output
                    if (errorColumn.SpecialFlags == 0)
                    {
                        try
                        {
                            // Array.IndexOf matches names by ordinal equality, unlike the
                            // case-insensitive maps used for the data outputs.
                            int position = Array.IndexOf(r.ColNames, errorColumn.Name);
                            if (position >= 0)
                            {
                                object val = r.ColValues[position];
                                if (val == null || val is DBNull)
                                    _bufError.SetNull(errorBufferColumnIndex);
                                else
                                    _bufError[errorBufferColumnIndex] = val;
                            }
                            else
                            {
                                _bufError.SetNull(errorBufferColumnIndex);
                            }
                        }
                        catch
                        {
                            _bufError.SetNull(errorBufferColumnIndex);
                        }
                    }
                }

                // After the loop errorBufferColumnIndex holds the last column position. The error
                // code comes from the helper's disposition handling, or is -1 when no helper was
                // given, and a warning with the exception text is raised as well.
                _bufError.SetErrorInfo(_outError.ID, _helper?.HandleOutputColumnError(null, ex) ?? -1, errorBufferColumnIndex);
                _helper?.FireWarning("OutputBridge.OnRow failed: " + ex.Message);
            }

            /// <summary>
            /// Only records the value; nothing is written to the state variable here, since
            /// PrimeOutput reads it through GetLastCheckpoint after the run.
            /// </summary>
            public void OnCheckpoint(string lastLsn)
            {
                _lastLsn = lastLsn;
            }

            public string GetLastCheckpoint() => _lastLsn;

            /// <summary>
            /// Info and warn both surface as SSIS warnings; only OnError raises an SSIS error, and
            /// Run calls it before rethrowing a failure.
            /// </summary>
            public void OnInfo(string message) => _helper?.FireWarning("Replication info: " + message);
            public void OnWarn(string message) => _helper?.FireWarning("Replication warn: " + message);
            public void OnError(string message) => _helper?.FireError("Replication error: " + message);

            /// <summary>
            /// Adds a row and fills the buffer columns that match incoming names; names with no
            /// output column are skipped, and output columns with no incoming value are left
            /// untouched.
            /// </summary>
            private void AddToBuffer(
                PipelineBuffer buf,
                Dictionary<string, int> idx,
                PgChangeRow r)
            {
                buf.AddRow();

                try
                {
                    for (int i = 0; i < r.ColNames.Length; i++)
                    {
                        string raw = r.ColNames[i];
                        int bufferIndex;
                        if (!idx.TryGetValue(raw, out bufferIndex))
                            continue; // extra columns not in SSIS output

                        object val = r.ColValues[i];
                        if (val == null || val is DBNull)
                            buf.SetNull(bufferIndex);
                        else
                            buf[bufferIndex] = val;
                    }
                }
                catch
                {
                    // A failed assignment must not leave a half-filled row in the data output, so
                    // the row is removed before the exception reaches OnRow, which may then send
                    // the row to the error output.
                    buf.RemoveRow();
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs a logical replication session with Npgsql and turns each change message into a
        /// PgChangeRow. It lives inside the separate AppDomain made by PreExecute and reaches the
        /// Npgsql async enumerables and values through reflection instead of typed calls.
        /// </summary>
        public class PgReplicationWorker : MarshalByRefObject
        {
            /// <summary>
            /// Runs once in each AppDomain that uses this type; it registers a resolver so that
            /// assemblies the domain cannot find are loaded from the bin folder under the install
            /// folder, matched by simple name.
            /// </summary>
            static PgReplicationWorker()
            {
                string installFolder = Utils.GetInstallFolder();
                var binFolder = Path.Combine(installFolder, "bin");

                AppDomain.CurrentDomain.AssemblyResolve += (_, args) =>
                {
                    // Only the simple name is used, so any version or key in the request is
                    // ignored; when no such dll exists the handler returns null and normal
                    // resolution failure follows.
                    var simpleName = new AssemblyName(args.Name).Name;
                    var path = Path.Combine(binFolder, simpleName + ".dll");
                    return File.Exists(path)
                        ? Assembly.LoadFrom(path)
                        : null;
                };
            }

            public PgReplicationWorker()
            {
            }

            public override object InitializeLifetimeService()
            {
                // infinite lifetime for appdomain usage
                return null;
            }

            /// <summary>
            /// Blocks until the stream goes idle and returns the last LSN seen as text, or an empty
            /// string when there is none. An empty or whitespace startLsnOrEmpty lets replication
            /// start where the slot stands; otherwise the text must parse as an LSN, and a parse
            /// failure is thrown before any connection is opened.
            /// </summary>
            public string Run(string connString, string slotName, string publication, string startLsnOrEmpty, IReplicationCallback callback)
            {
                NpgsqlLogSequenceNumber? start = null;
                if (!string.IsNullOrWhiteSpace(startLsnOrEmpty))
                {
                    // parse "hex/hex" LSN
                    start = NpgsqlLogSequenceNumber.Parse(startLsnOrEmpty);
                }

                NpgsqlLogSequenceNumber last = start ?? default;

                try
                {
                    // RunInternal is waited on synchronously with no cancellation token, so the
                    // call returns only after the session ends; an error is reported through the
                    // callback first and then rethrown to the caller.
                    last = RunInternal(connString, slotName, publication, start, callback, default).GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    if (callback != null)
                        callback.OnError(ex.ToString());
                    throw;
                }

                // A default LSN means nothing was read and no start was given; it maps to an empty
                // string, which PrimeOutput treats as no new state.
                return last == default ? string.Empty : last.ToString();
            }

            /// <summary>
            /// Opens a replication connection, starts pgoutput streaming on the slot, forwards
            /// insert, update and delete messages as rows, and ends when no message arrives for
            /// three seconds. The connection is disposed and all Npgsql pools are cleared on every
            /// exit path.
            /// </summary>
            private async Task<NpgsqlLogSequenceNumber> RunInternal(
                string connString,
                string slotName,
                string publication,
                NpgsqlLogSequenceNumber? start,
                IReplicationCallback callback,
                CancellationToken cancel)
            {
                var conn = new LogicalReplicationConnection(connString);
                try
                {
                await conn.Open(cancel).ConfigureAwait(false);

                NpgsqlLogSequenceNumber last = start ?? default;

                // pgoutput options naming the publication, with protocol version 1; only tables in
                // that publication produce change messages.
                var options = new PgOutputReplicationOptions(publication, 1);

                // Without a start LSN the server resumes from the slot's own confirmed position;
                // with one, streaming begins at that LSN.
                IAsyncEnumerable<PgOutputReplicationMessage> msgs =
                    start == null
                        ? conn.StartReplication(
                            new PgOutputReplicationSlot(slotName),
                            options,
                            cancel)
                        : conn.StartReplication(
                            new PgOutputReplicationSlot(slotName),
                            options,
                            cancel,
                            start.Value);

                // Idle timeout: the linked source is cancelled after three seconds and re-armed
                // after each message, so a stream with no pending changes ends about three seconds
                // after its last message instead of waiting indefinitely.
                var _idle = TimeSpan.FromSeconds(3);
                using (var linked = CancellationTokenSource.CreateLinkedTokenSource(cancel))
                {
                    linked.CancelAfter(_idle);
                    var enumerator = GetAsyncEnumerator(msgs, linked.Token);
                    Exception enumErr = null;

                    try
                    {
                        try
                        {
                            // Each step starts MoveNextAsync, converts its ValueTask<bool> to a
                            // Task and awaits it; a null result from the reflective call counts as
                            // the end of the stream.
                            while (await AwaitBoolAsync(StartMoveNext(enumerator)).ConfigureAwait(false))
                            {
                                linked.CancelAfter(_idle);
                                var msg = (PgOutputReplicationMessage)GetCurrent(enumerator);

                                // bookmark
                                var lsn = msg.WalEnd;
                                // last follows WalEnd of every message, including transaction and
                                // relation messages that produce no rows, so the returned position
                                // covers everything consumed.
                                last = lsn;

                                // Handle change messages and forward as rows
                                switch (msg)
                                {
                                    case InsertMessage ins:
                                        {
                                            var row = await BuildRowFromTuple(ins.NewRow, ins.Relation, cancel);
                                            if (row != null && callback != null)
                                            {
                                                callback.OnRow(MakeRow("INSERT", ins.Relation, row, lsn));
                                            }
                                            break;
                                        }
                                    case UpdateMessage upd:
                                        {
                                            var row = await BuildRowFromTuple(upd.NewRow, upd.Relation, cancel);
                                            if (row != null && callback != null)
                                            {
                                                callback.OnRow(MakeRow("UPDATE", upd.Relation, row, lsn));
                                            }
                                            break;
                                        }
                                    // A full delete carries the old row, while a key delete
                                    // carries only the key columns, so delete rows from the latter
                                    // hold just those columns; Relation is read through the
                                    // DeleteMessage base type in both cases.
                                    case FullDeleteMessage del:
                                        {
                                            var row = await BuildRowFromTuple(del.OldRow, ((DeleteMessage)del).Relation, cancel);
                                            if (row != null && callback != null)
                                            {
                                                callback.OnRow(MakeRow("DELETE", ((DeleteMessage)del).Relation, row, lsn));
                                            }
                                            break;
                                        }
                                    case KeyDeleteMessage key:
                                        {
                                            var row = await BuildRowFromTuple(key.Key, ((DeleteMessage)key).Relation, cancel);
                                            if (row != null && callback != null)
                                            {
                                                callback.OnRow(MakeRow("DELETE", ((DeleteMessage)key).Relation, row, lsn));
                                            }
                                            break;
                                        }
                                    // Messages of any other type produce no row and only advance
                                    // last.
                                    default:
                                        break;
                                }
                            }
                        }
                        catch (OperationCanceledException) when (!cancel.IsCancellationRequested)
                        {
                            // Idle timeout reached: no more pending changes
                        }
                    }
                    catch (Exception e)
                    {
                        // Any error other than the idle timeout is held so that the enumerator can
                        // be disposed before the error is rethrown; ExceptionDispatchInfo keeps
                        // the original stack trace.
                        enumErr = e;
                    }

                    await DisposeAsync(enumerator).ConfigureAwait(false);

                    if (enumErr != null)
                    {
                        ExceptionDispatchInfo.Capture(enumErr).Throw();
                    }
                }

                return last;
                }
                finally
                {
                    // The connection is disposed on both paths.
                    await DisposeAsync(conn).ConfigureAwait(false);
                    // ClearAllPools empties every Npgsql connection pool in this domain after the
                    // replication connection is disposed.
                    NpgsqlConnection.ClearAllPools();
                }
            }

            // --- Helpers ---

            // Fallback: read all column values directly from the network TupleData.
            private async Task<Dictionary<string, object>> BuildRowFromTuple(
                ReplicationTuple tuple,
                RelationMessage relation,
                CancellationToken cancellationToken)
            {
                // Reads a tuple's values in column order into a name-to-value map; names come from
                // the relation message by position, and a null tuple gives an empty map.
                var dict = new Dictionary<string, object>(relation.Columns.Count);
                if (tuple == null) return dict;

                var enumerator = GetAsyncEnumerator(tuple, cancellationToken);
                var idx = 0;
                Exception enumErr = null;

                try
                {
                    while (await AwaitBoolAsync(StartMoveNext(enumerator)).ConfigureAwait(false))
                    {
                        var rv = GetCurrent(enumerator);
                        var rvType = rv.GetType();

                        string columnName;
                        if (idx < relation.Columns.Count)
                        {
                            var col = relation.Columns[idx];
                            columnName = col.ColumnName; // public property
                        }
                        else
                        {
                            // When there are more values than relation columns, each extra value
                            // gets a positional name, such as Col5 for the sixth value.
                            columnName = string.Format("Col{0}", idx);
                        }

                        object val;

                        // IsDBNull / IsUnchangedToastedValue are properties in Npgsql 6:
                        bool isNull = (bool)rvType.GetProperty("IsDBNull").GetValue(rv, null);
                        bool isUnchanged = (bool)rvType.GetProperty("IsUnchangedToastedValue").GetValue(rv, null);

                        // Three cases: SQL null becomes null, an unchanged TOASTed value that the
                        // server did not send becomes a fixed marker string, and anything else is
                        // read as object.
                        if (isNull)
                        {
                            val = null;
                        }
                        else if (isUnchanged)
                        {
                            // TOAST‑unchanged value; placeholder is fine unless you do partial updates
                            val = "[TOAST/UNCHANGED]";
                        }
                        else
                        {
                            // Finds the generic GetValue method, first the overload taking one
                            // CancellationToken and otherwise a parameterless one; when neither
                            // exists, MissingMethodException is raised.
                            var getValueMethod = rvType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                                .Where(a => a.Name == "GetValue" && a.IsGenericMethodDefinition)
                                .Select(a => new { Method = a, Params = a.GetParameters() })
                                .FirstOrDefault(a => a.Params.Length == 1 && a.Params[0].ParameterType == typeof(CancellationToken))?.Method
                                ?? rvType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                                .Where(a => a.Name == "GetValue" && a.IsGenericMethodDefinition)
                                .FirstOrDefault(a => a.GetParameters().Length == 0);
                            if (getValueMethod == null)
                                throw new MissingMethodException(rvType.FullName, "GetValue");

                            // Closing GetValue over object returns the value boxed with its
                            // runtime type; the call yields a task or value task, which
                            // UnwrapTaskAsync resolves.
                            var generic = getValueMethod.MakeGenericMethod(typeof(object));
                            object task;
                            if (generic.GetParameters().Length == 1)
                                task = generic.Invoke(rv, new object[] { cancellationToken });
                            else
                                task = generic.Invoke(rv, null);

                            val = await UnwrapTaskAsync(task).ConfigureAwait(false);
                        }

                        // A repeated column name overwrites the earlier value, so the map holds
                        // one entry per distinct name.
                        dict[columnName] = val;
                        idx++;
                    }
                }
                catch (Exception e)
                {
                    enumErr = e;
                }

                // The enumerator is disposed before any captured error is rethrown, on both the
                // success and the failure path.
                await DisposeAsync(enumerator).ConfigureAwait(false);

                if (enumErr != null)
                {
                    ExceptionDispatchInfo.Capture(enumErr).Throw();
                }

                return dict;
            }

            /// <summary>
            /// Invokes the explicitly implemented GetAsyncEnumerator found by that exact interface
            /// member name, preferring the CancellationToken overload; the token is passed only
            /// when the method takes one, and no match raises MissingMethodException.
            /// </summary>
            private object GetAsyncEnumerator(object target, CancellationToken cancellationToken)
            {
                var type = target.GetType();
                var method =
                    type.GetMethod("System.Collections.Generic.IAsyncEnumerable<System.Npgsql.Replication.PgOutput.ReplicationValue>.GetAsyncEnumerator", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(CancellationToken) }, null) ??
                    type.GetMethod("System.Collections.Generic.IAsyncEnumerable<System.Npgsql.Replication.PgOutput.ReplicationValue>.GetAsyncEnumerator", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method == null)
                    throw new MissingMethodException(type.FullName, "GetAsyncEnumerator");

                // Reflection needs an argument array that matches the parameter count, so a
                // parameterless method is invoked with null.
                object[] args = method.GetParameters().Length == 1
                    ? new object[] { cancellationToken }
                    : null;

                return method.Invoke(target, args);
            }

            /// <summary>
            /// Returns the first implemented interface whose generic definition is named
            /// IAsyncEnumerable`1, or null; StartMoveNext and GetCurrent use it as a fallback
            /// lookup.
            /// </summary>
            private Type GetAsyncEnumeratorInterface(Type t)
            {
                foreach (var iface in t.GetInterfaces())
                {
                    if (iface.IsGenericType && iface.GetGenericTypeDefinition().FullName == "System.Collections.Generic.IAsyncEnumerable`1")
                        return iface;
                }
                return null;
            }

            /// <summary>
            /// Starts the enumerator's MoveNextAsync and returns the resulting value task without
            /// awaiting it. A method on the type itself is preferred over the interface lookup, and
            /// a null enumerator throws ArgumentNullException.
            /// </summary>
            private object StartMoveNext(object enumerator)
            {
                if (enumerator == null)
                    throw new ArgumentNullException("enumerator");

                var t = enumerator.GetType();
                var method = t.GetMethod("MoveNextAsync", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method != null)
                    return method.Invoke(enumerator, null);

                var iface = GetAsyncEnumeratorInterface(t);
                if (iface == null)
                    throw new MissingMethodException(t.FullName, "MoveNextAsync");

                var ifaceMethod = iface.GetMethod("MoveNextAsync");
                if (ifaceMethod == null)
                    throw new MissingMethodException(iface.FullName, "MoveNextAsync");

                return ifaceMethod.Invoke(enumerator, null);
            }

            /// <summary>
            /// Reads Current from the enumerator, first from the type's own property and then
            /// through the interface lookup; when neither is found, MissingMemberException is
            /// raised.
            /// </summary>
            private object GetCurrent(object enumerator)
            {
                if (enumerator == null)
                    throw new ArgumentNullException("enumerator");

                var t = enumerator.GetType();
                var prop = t.GetProperty("Current", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (prop != null)
                    return prop.GetValue(enumerator, null);

                var iface = GetAsyncEnumeratorInterface(t);
                if (iface == null)
                    throw new MissingMemberException(t.FullName, "Current");

                var ifaceProp = iface.GetProperty("Current");
                if (ifaceProp == null)
                    throw new MissingMemberException(iface.FullName, "Current");

                return ifaceProp.GetValue(enumerator, null);
            }

            /// <summary>
            /// Awaits a ValueTask&lt;bool&gt; by converting it with AsTask and then reads Result; a
            /// null argument returns false, which ends the caller's loop.
            /// </summary>
            private async Task<bool> AwaitBoolAsync(object valueTaskObj)
            {
                if (valueTaskObj == null)
                    return false;

                var t = valueTaskObj.GetType();
                var asTaskMethod = t.GetMethod("AsTask", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (asTaskMethod == null)
                    throw new MissingMethodException(t.FullName, "AsTask");

                object taskObj = asTaskMethod.Invoke(valueTaskObj, null);
                await ((Task)taskObj).ConfigureAwait(false);
                return (bool)taskObj.GetType().GetProperty("Result").GetValue(taskObj, null);
            }

            /// <summary>
            /// Disposes by DisposeAsync when the type has one, otherwise by Dispose, otherwise does
            /// nothing; null is ignored, so finally blocks can call it without checks.
            /// </summary>
            private async Task DisposeAsync(object target)
            {
                if (target == null)
                    return;

                var disposeAsyncMethod = target.GetType().GetMethod("DisposeAsync", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (disposeAsyncMethod != null)
                {
                    var valueTaskObj = disposeAsyncMethod.Invoke(target, null);
                    await AwaitValueTaskAsync(valueTaskObj).ConfigureAwait(false);
                    return;
                }

                var disposeMethod = target.GetType().GetMethod("Dispose", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (disposeMethod != null)
                {
                    disposeMethod.Invoke(target, null);
                }
            }

            /// <summary>
            /// Awaits a value task through AsTask and discards any result; null returns at once.
            /// </summary>
            private async Task AwaitValueTaskAsync(object valueTaskObj)
            {
                if (valueTaskObj == null)
                    return;

                var t = valueTaskObj.GetType();

                var asTaskMethod = t.GetMethod("AsTask", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (asTaskMethod == null)
                    throw new MissingMethodException(t.FullName, "AsTask");

                var taskObj = asTaskMethod.Invoke(valueTaskObj, null);
                await ((Task)taskObj).ConfigureAwait(false);
            }

            /// <summary>
            /// Resolves a task or value task to its result, through up to four nested levels. For
            /// GetValue&lt;object&gt; returning a ValueTask&lt;object&gt; that holds 5, AsTask
            /// gives a Task&lt;object&gt; and its Result 5 becomes current; on the next pass 5 is
            /// neither kind and is returned. A non-generic Task yields null, and a plain value is
            /// returned as is.
            /// </summary>
            private async Task<object> UnwrapTaskAsync(object taskOrValueTaskObj)
            {
                var current = taskOrValueTaskObj;
                for (var depth = 0; depth < 4 && current != null; depth++)
                {
                    if (current is Task task)
                    {
                        await task.ConfigureAwait(false);
                        var taskType = task.GetType();
                        if (taskType.IsGenericType && taskType.GetGenericTypeDefinition() == typeof(Task<>))
                        {
                            current = taskType.GetProperty("Result").GetValue(task, null);
                            continue;
                        }

                        return null;
                    }

                    var valueTaskType = current.GetType();
                    var fullName = valueTaskType.FullName;
                    if (fullName == null || !fullName.StartsWith("System.Threading.Tasks.ValueTask`1"))
                        return current;

                    var asTaskMethod = valueTaskType.GetMethod("AsTask", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (asTaskMethod == null)
                        throw new MissingMethodException(valueTaskType.FullName, "AsTask");

                    var toTask = (Task)asTaskMethod.Invoke(current, null);
                    await toTask.ConfigureAwait(false);

                    var resultToTaskType = toTask.GetType();
                    if (resultToTaskType.IsGenericType && resultToTaskType.GetGenericTypeDefinition() == typeof(Task<>))
                    {
                        current = resultToTaskType.GetProperty("Result").GetValue(toTask, null);
                        continue;
                    }

                    return null;
                }

                return current;
            }

            // Build the per-column values array
            private PgChangeRow MakeRow(
                string op,
                RelationMessage rel,
                Dictionary<string, object> rowData,
                NpgsqlLogSequenceNumber lsn)
            {
                // Copies the map into parallel name and value arrays in the map's enumeration
                // order; the LSN is stored as text, and schema and table are null when no relation
                // is given.
                var cols = new string[rowData.Count];
                var vals = new object[rowData.Count];
                int i = 0;
                foreach (var kv in rowData)
                {
                    cols[i] = kv.Key;
                    vals[i] = kv.Value;
                    i++;
                }

                return new PgChangeRow
                {
                    Operation = op,
                    Schema = rel?.Namespace,
                    Table = rel?.RelationName,
                    Lsn = lsn.ToString(),
                    ColNames = cols,
                    ColValues = vals
                };
            }
        }

        public CDCSourcePlus()
        {
            // The helper is created first, so property access works from Initialize onward.
            componentHelper = new ComponentHelper(this);
        }

        static CDCSourcePlus()
        {
            // Registers assembly loading from the install folder for the package's domain; the
            // worker domain gets its own resolver from PgReplicationWorker's static constructor.
            AssemblyResolver.InitLoadingFromInstallFolder();
        }

        public static string ComponentDescription => Res.CDCSourcePlus.Description;

        [Browsable(false)]
        public static string ComponentDisplayName => Res.CDCSourcePlus.DisplayName;

        internal DbConnection Connection => conn;

        internal string CDCTable => componentHelper.GetPropertyAsString(Consts.CDCTable);

        internal string CaptureInstance => componentHelper.GetPropertyAsString(Consts.CaptureInstance);

        /// <summary>
        /// Casts the stored property value straight to the enum; the property must exist and hold
        /// an enum-compatible value, or this throws.
        /// </summary>
        internal CDCProcessingMode ProcessingMode => (CDCProcessingMode) componentHelper.GetProperty(Consts.ProcessingMode).Value;

        internal string CDCStateVariable => componentHelper.GetPropertyAsString(Consts.CDCStateVariable);

        internal string ReplicationSlot => componentHelper.GetPropertyAsString(Consts.ReplicationSlot);

        /// <summary>
        /// Runs when an existing component is loaded; it reattaches the editors and converters to
        /// the stored properties.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // No custom properties means ProvideComponentProperties has not run yet, so there is
            // nothing to attach.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0) return;

            try
            {
                componentHelper.SetComponentObjectReference();

                componentHelper
                    .GetProperty(Consts.CDCTable)
                    .TypeConverter = Utils.GetTableEditor();

                componentHelper
                    .GetProperty(Consts.ProcessingMode)
                    .TypeConverter = typeof(CDCProcessingMode).AssemblyQualifiedName;

                componentHelper
                    .GetProperty(Consts.CDCStateVariable)
                    .UITypeEditor = Utils.GetVariableEditor();

                // Metadata saved without the ReplicationSlot property receives it here with an
                // empty value, so the ReplicationSlot accessor and Validate can read it.
                var replicationSlotProp = componentHelper.GetProperty(Consts.ReplicationSlot);
                if (replicationSlotProp == null)
                {
                    ComponentMetaData.CustomPropertyCollection.New(Consts.ReplicationSlot, Res.CDCSourcePlus.ReplicationSlotDescription, string.Empty);
                }

            }
            catch (ApplicationException ex)
            {
                // An ApplicationException is reported and turned into a pipeline HRESULT
                // exception; any other exception is swallowed, and Initialize ends without
                // applying the remaining settings.
                var cancel = false;
                ErrorSupport.FireErrorWithArgs(-1073548540,
                    out cancel, ex.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// For PostgreSQL, creates the worker domain and worker once; dbDetermine must already be
        /// set by AcquireConnections.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            // Start appdomain for postgres if necessary
            if (dbDetermine.AdoNet.IsPostgre && pgDomain == null)
            {
                var installFolder = Utils.GetInstallFolder();
                var pgBinFolder = Path.Combine(installFolder, "bin");

                var currSetup = AppDomain.CurrentDomain.SetupInformation;
                // The worker domain shares the application base but has no private bin path, takes
                // its configuration file from a path under the bin folder, allows binding
                // redirects and ignores publisher policy.
                var setup = new AppDomainSetup
                {
                    ApplicationBase = currSetup.ApplicationBase,
                    PrivateBinPath = string.Empty, // ignore your own bin
                    ConfigurationFile = Path.Combine(pgBinFolder, AppDomain.CurrentDomain.SetupInformation.ConfigurationFile),
                    DisallowBindingRedirects = false, // allow redirects
                    DisallowPublisherPolicy = true // ignore MS policies
                };
                pgDomain = AppDomain.CreateDomain(
                    "PgReplWorker",
                    null, // Evidence
                    setup);

                // The worker is created inside the new domain and only a remoting proxy is held
                // here; its static constructor runs there and registers that domain's resolver.
                pgWorker = (PgReplicationWorker)pgDomain
                    .CreateInstanceAndUnwrap(
                        typeof(PgReplicationWorker).Assembly.FullName,
                        typeof(PgReplicationWorker).FullName);
            }
        }

        /// <summary>
        /// Runs the whole extraction in one call: it reads the state, works out which buffer
        /// belongs to which output, fills the buffers and marks each one finished; any exception
        /// goes to the helper's fatal error handling.
        /// </summary>
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            try
            {
                // The state variable is read for both databases: for SQL Server it holds the Cs/Ce
                // state parsed by CDCStateUtil, and for PostgreSQL it holds the LSN to start from,
                // which is empty on the first run.
                var stateValue = this.GetLastState();
                // A SQL Server run stops early when the capture job check fails or the state text
                // lacks the expected structure; each case raises an error and then a pipeline
                // exception.
                if (this.dbDetermine.AdoNet.IsSqlServer)
                {
                    if (!this.IsCdcJobRunning())
                    {
                        string message = Res.CDCSourcePlus.SqlServerAgentNotRunning;
                        ErrorSupport.FireErrorWithArgs(-1073548540, out bool cancel, new object[] { message });
                        throw new PipelineComponentHResultException(-1071636447);
                    }
                    if (!CDCStateUtil.ValidateCdcStateStructure(stateValue))
                    {
                        string str = string.Format(Res.CDCSourcePlus.StateVarStructureNotValid_1P, (object)this.CDCStateVariable);
                        ErrorSupport.FireErrorWithArgs(-1073548540, out bool cancel, new object[] { str });
                        throw new PipelineComponentHResultException(-1071636447);
                    }
                }
                int outputId1 = 0;
                int bufferId1 = 0;
                // Finds which output and which buffer belong to the error output; its buffer is
                // used only when the error output is attached.
                GetErrorOutputInfo(ref outputId1, ref bufferId1);
                IDTSOutput100 objectById1 = ComponentMetaData.OutputCollection.GetObjectByID(outputId1);
                PipelineBuffer buffer1 = objectById1.IsAttached ? buffers[bufferId1] : null;
                List<int> intList1 = new List<int>();
                IDTSOutput100 idtsOutput;
                IDTSOutput100 idtsOutput2;
                IDTSOutput100 objectById3;
                PipelineBuffer pipelineBuffer1;
                PipelineBuffer pipelineBuffer2;
                PipelineBuffer pipelineBuffer3;
                // Buffers arrive in output order. When the error output comes first, insert,
                // update and delete are at positions 1 to 3; otherwise they are at 0 to 2 with the
                // error output last, matching the creation order in ProvideComponentProperties.
                if (outputIDs[0] == outputId1)
                {
                    IDTSOutput100 objectById2 = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[1]);
                    pipelineBuffer1 = objectById2.IsAttached ? buffers[1] : null;
                    idtsOutput = objectById2;
                    IDTSOutput100 objectById4 = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[2]);
                    pipelineBuffer2 = objectById4.IsAttached ? buffers[2] : null;
                    idtsOutput2 = objectById4;
                    IDTSOutput100 objectById5 = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[3]);
                    pipelineBuffer3 = objectById5.IsAttached ? buffers[3] : null;
                    objectById3 = objectById5;
                }
                else
                {
                    IDTSOutput100 objectById6 = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[0]);
                    pipelineBuffer1 = objectById6.IsAttached ? buffers[0] : null;
                    idtsOutput = objectById6;
                    IDTSOutput100 objectById7 = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[1]);
                    pipelineBuffer2 = objectById7.IsAttached ? buffers[1] : null;
                    idtsOutput2 = objectById7;
                    IDTSOutput100 objectById8 = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[2]);
                    pipelineBuffer3 = objectById8.IsAttached ? buffers[2] : null;
                    objectById3 = objectById8;
                }

                // The bridge receives the outputs and buffers in insert, update, delete, error
                // order, and the worker's rows are written through it while Run executes.
                if (dbDetermine.AdoNet.IsPostgre)
                {
                    var bridge = new OutputBridge(
                        idtsOutput, pipelineBuffer1,
                        idtsOutput2, pipelineBuffer2,
                        objectById3, pipelineBuffer3,
                        objectById1, buffer1,
                        componentHelper
                    );

                    string returnedLsn = null;

                    // The worker opens its own connection from this text; pooling is turned off in
                    // it, and the connection string crosses the domain boundary as a plain string.
                    var cs = new NpgsqlConnectionStringBuilder(conn.ConnectionString);
                    cs.Pooling = false;
                    // Run blocks until the replication stream has gone idle; on this path
                    // CaptureInstance holds the publication name, and the state value is the start
                    // LSN.
                    returnedLsn = pgWorker.Run(cs.ConnectionString, ReplicationSlot, CaptureInstance, stateValue, bridge);

                    // Prefer callback-captured last LSN; fall back to function return if not set
                    string lastLsn = bridge.GetLastCheckpoint();
                    string newState = string.IsNullOrEmpty(lastLsn) ? returnedLsn : lastLsn;

                    // An empty result leaves the state variable unchanged; otherwise it receives
                    // the last LSN, which the next run passes back as its start.
                    if (!string.IsNullOrEmpty(newState))
                    {
                        SetState(newState);
                    }
                }
                else
                {
                    // The ordinal-to-name map is loaded only for the update-mask mode; the other
                    // modes keep an empty map.
                    Dictionary<int, string> cachedItems = new Dictionary<int, string>();
                    if (this.ProcessingMode == CDCSourcePlus.CDCProcessingMode.NetWithUpdateMask)
                        cachedItems = this.GetCachedOrdinalColumnNameDictionary();

                    // Collects the __$operation codes for the attached outputs: 2 for insert, then
                    // 4, 3 and 5 for update, and 1 for delete.
                    if (idtsOutput.IsAttached)
                        intList1.Add(2);
                    if (idtsOutput2.IsAttached)
                    {
                        intList1.Add(4);
                        intList1.Add(3);
                        intList1.Add(5);
                    }
                    if (objectById3.IsAttached)
                        intList1.Add(1);

                    using (IDbCommand cmd = this.Connection.CreateCommand())
                    {
                        string requiredColumns = this.GetRequiredColumns(idtsOutput, idtsOutput2, objectById3);
                        cmd.CommandType = CommandType.Text;
                        // GetGetChangesCommandData decides the LSN range and the query. On any of
                        // its errors every buffer is ended and a warning with the message for that
                        // error is raised, and the method returns without reading rows.
                        GetChangesCommandData cdCommandData = this.GetGetChangesCommandData(requiredColumns, stateValue, intList1);
                        if (cdCommandData.Error != GetChangesCommandDataError.None)
                        {
                            foreach (PipelineBuffer pipelineBuffer4 in buffers)
                                pipelineBuffer4.SetEndOfRowset();
                            string empty = string.Empty;
                            if (cdCommandData.Error == GetChangesCommandDataError.CannotGetMinLsn)
                                empty = string.IsNullOrEmpty(cdCommandData.ExceptionMessage) ? string.Format(Res.CDCSourcePlus.CannotGetMinLsnWithNoReason_1P, (object)this.CaptureInstance) : string.Format(Res.CDCSourcePlus.CannotGetMinLsn_2P, (object)this.CaptureInstance, (object)cdCommandData.ExceptionMessage);
                            if (cdCommandData.Error == GetChangesCommandDataError.MinLsnGreaterThanCe)
                                empty = string.Format(Res.CDCSourcePlus.MinLsnGreaterThanCe_1P, (object)this.CaptureInstance);
                            if (cdCommandData.Error == GetChangesCommandDataError.CsGreaterThanCe)
                                empty = string.Format(Res.CDCSourcePlus.CsGreaterThanCeInStateVariable_3P, (object)stateValue, (object)cdCommandData.Cs, (object)cdCommandData.Ce);
                            if (cdCommandData.Error == GetChangesCommandDataError.CannotGetMaxLsn)
                                empty = string.IsNullOrEmpty(cdCommandData.ExceptionMessage) ? string.Format(Res.CDCSourcePlus.CannotGetMaxLsnWithNoReason) : string.Format(Res.CDCSourcePlus.CannotGetMaxLsn_1P, (object)cdCommandData.ExceptionMessage);
                            ErrorSupport.FireWarningWithArgs(1073935108, new object[] { (object)empty });
                            return;
                        }
                        else
                        {
                            // Parameters are bound by name: @CE and @CS_Mode on every run, then
                            // @CaptureInstance when the start point was empty, or @From_CE with
                            // the computed start LSN otherwise.
                            cmd.CommandText = cdCommandData.CommandText;
                            cmd.Parameters.Add((object)CreateParameter(cmd, "@CE", cdCommandData.Ce));
                            cmd.Parameters.Add((object)CreateParameter(cmd, "@CS_Mode", cdCommandData.Mode));
                            if (!string.IsNullOrEmpty(cdCommandData.CaptureInstance))
                                cmd.Parameters.Add((object)CreateParameter(cmd, "@CaptureInstance", cdCommandData.CaptureInstance));
                            else
                                cmd.Parameters.Add((object)CreateParameter(cmd, "@From_CE", cdCommandData.Cs));

                            using (IDataReader dataReader = cmd.ExecuteReader())
                            {
                                while (dataReader.Read())
                                {
                                    IncrementRowsRead(1);
                                    // Rows are routed by __$operation: 1 to delete, 2 to insert,
                                    // and 3, 4 or 5 to update, each only when that output is
                                    // attached; every row read is counted, even when it is not
                                    // routed.
                                    if ((int)dataReader["__$operation"] == 1 && objectById3.IsAttached)
                                        this.AddRowToBuffer(dataReader, objectById3, pipelineBuffer3, objectById1, buffer1, cachedItems);
                                    else if ((int)dataReader["__$operation"] == 2 && idtsOutput.IsAttached)
                                        this.AddRowToBuffer(dataReader, idtsOutput, pipelineBuffer1, objectById1, buffer1, cachedItems);
                                    else if ((int)dataReader["__$operation"] == 4 || (int)dataReader["__$operation"] == 3 || (int)dataReader["__$operation"] == 5)
                                    {
                                        if (idtsOutput2.IsAttached)
                                            this.AddRowToBuffer(dataReader, idtsOutput2, pipelineBuffer2, objectById1, buffer1, cachedItems);
                                    }
                                }
                            }
                        }
                    }
                }

                // Ends every buffer, the error buffer included, once all rows are written; this
                // step is skipped when an exception jumps to the catch.
                foreach (PipelineBuffer pipelineBuffer in buffers)
                    pipelineBuffer.SetEndOfRowset();
            }
            catch (Exception ex)
            {
                componentHelper.HandleFatalPrimeOutputError(ex);
            }
        }

        /// <summary>
        /// Base cleanup runs first, then for PostgreSQL the worker domain is unloaded; the
        /// connection is released even if either step throws.
        /// </summary>
        public override void PostExecute()
        {
            try
            {
                base.PostExecute();

                if (dbDetermine.AdoNet.IsPostgre)
                {
                    WaitForWorkerFinish();
                }
            }
            finally
            {
                ReleaseConnections();
            }
        }

        public override void AcquireConnections(object transaction)
        {
            // Refuses to run while a connection is still held; ReleaseConnections must clear conn
            // first.
            if (conn != null)
            {
                bool cancel;
                ErrorSupport.FireError(-1071636470, out cancel);
                throw new PipelineComponentHResultException(-1071636470);
            }

            IDTSRuntimeConnection100 connection;
            try
            {
                // The runtime connection is looked up by its fixed name; a failed lookup is
                // reported as an error naming that connection.
                connection = ComponentMetaData.RuntimeConnectionCollection[Consts.DbConnection];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, Consts.DbConnection);
                throw new PipelineComponentHResultException(-1071611878);
            }

            IDTSConnectionManager100 cm = connection.ConnectionManager;
            if (cm == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, connection.ConnectionManagerID);
                throw new PipelineComponentHResultException(-1071611877);
            }

            try
            {
                // A connection manager that exposes database parameters supplies a schema
                // connection; any other manager must return a Connection object, whose Connect
                // receives true outside design mode.
                IDTSObjectHost100 host = cm as IDTSObjectHost100;
                if (host != null)
                {
                    IDTSConnectionManagerDatabaseParameters100 parameters = host.InnerObject as IDTSConnectionManagerDatabaseParameters100;
                    if (parameters != null)
                    {
                        conn = parameters.GetConnectionForSchema() as DbConnection;
                        dbDetermine = new DatabaseDetermine(conn);
                        return;
                    }
                }

                var connection2 = (Connection)cm.AcquireConnection(null);
                if (connection2 != null)
                {
                    conn = connection2.Connect(!Utils.IsRunningInDesignMode()) as DbConnection;
                    dbDetermine = new DatabaseDetermine(conn);
                }
            }
            catch (Exception ex)
            {
                componentHelper.HandleAcquireConnectionError(ex);
            }
        }

        /// <summary>
        /// Closes and forgets the connection; a call with no connection held does nothing.
        /// </summary>
        public override void ReleaseConnections()
        {
            if (conn != null)
            {
                conn.Close();
                conn = null;
            }
        }

        /// <summary>
        /// Checks, in order: license, base validation, no inputs, exactly four outputs, a
        /// recognised database, the table, the capture instance or publication, the state variable,
        /// the replication slot for PostgreSQL and net-change support for SQL Server. The first
        /// failure decides the status, and external metadata is checked only when its validation is
        /// enabled.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            componentHelper.VerifyLicensed();

            DTSValidationStatus status = base.Validate();
            if (status == DTSValidationStatus.VS_ISCORRUPT) return status;

            // Check for inputs
            if (ComponentMetaData.InputCollection.Count != 0)
                return DTSValidationStatus.VS_ISCORRUPT;

            if (ComponentMetaData.OutputCollection.Count != 4)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, 1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // Check connection
            if (conn != null && !dbDetermine.IsDatabaseRecognized)
            {
                // This is bad, so bail
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.CDCSourcePlus.UnsupportedDatabase);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            if (string.IsNullOrEmpty(CDCTable))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.CDCSourcePlus.CDCTableNotSpecified);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            if (string.IsNullOrEmpty(CaptureInstance))
            {
                bool cancel;
                if (dbDetermine != null && dbDetermine.AdoNet.IsPostgre)
                    ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.CDCSourcePlus.LogicalPublicationNotSpecified);
                else
                    ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.CDCSourcePlus.CaptureInstanceNotSpecified);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            if (string.IsNullOrEmpty(CDCStateVariable))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.CDCSourcePlus.StateVariableNotSpecified);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            if (dbDetermine != null && dbDetermine.AdoNet.IsPostgre && string.IsNullOrEmpty(ReplicationSlot))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.CDCSourcePlus.ReplicationSlotNotSpecified);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            if (dbDetermine != null && dbDetermine.AdoNet.IsSqlServer && !IsNetChangesSupported())
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, string.Format(Res.CDCSourcePlus.NetChangesNotSupported_1P, (object)this.CaptureInstance));
                return DTSValidationStatus.VS_ISBROKEN;
            }

            if (!ComponentMetaData.ValidateExternalMetadata) return status;

            if (ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count == 0)
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            int outputId = 0;
            int bufferId = 0;

            // Depending on is error record disposition is configured
            // choose either first of second output for external metadata columns validation
            GetErrorOutputInfo(ref outputId, ref bufferId);
            // When the error output is the first buffer, index 1 is checked, otherwise index 0, so
            // the checked output is a data output.
            if (ComponentMetaData.OutputCollection[bufferId != 0 ? 0 : 1].ExternalMetadataColumnCollection.Count == 0)
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            return status;
        }

        /// <summary>
        /// Builds a fresh component: all properties, inputs and outputs are removed first, then the
        /// properties, the runtime connection and the outputs are created in a fixed order.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            RemoveAllInputsOutputsAndCustomProperties();

            componentHelper.SetDescriptionAndContactInfo(Res.CDCSourcePlus.Description);

            ComponentMetaData
                .CustomPropertyCollection.New(
                    Consts.CDCTable,
                    Res.CDCSourcePlus.CDCTableDescription,
                    string.Empty,
                    DTSCustomPropertyExpressionType.CPET_NOTIFY)
                .TypeConverter = Utils.GetTableEditor();

            ComponentMetaData
                .CustomPropertyCollection.New(
                    Consts.CaptureInstance,
                    Res.CDCSourcePlus.CaptureInstanceDescription,
                    string.Empty,
                    DTSCustomPropertyExpressionType.CPET_NOTIFY);

            // ProcessingMode and ReplicationSlot start hidden; SetComponentProperty shows the one
            // that fits the database once a table is chosen.
            ComponentMetaData
                .CustomPropertyCollection.New(
                    Consts.ProcessingMode,
                    Res.CDCSourcePlus.ProcessingModeDescription,
                    CDCProcessingMode.All)
                .Hide();

            ComponentMetaData
                .CustomPropertyCollection.New(
                    Consts.CDCStateVariable,
                    Res.CDCSourcePlus.StateVariableDescription,
                    string.Empty)
                .TypeConverter = Utils.GetVariableEditor();

            ComponentMetaData
                .CustomPropertyCollection.New(
                    Consts.ReplicationSlot,
                    Res.CDCSourcePlus.ReplicationSlotDescription,
                    string.Empty,
                    DTSCustomPropertyExpressionType.CPET_NOTIFY)
                .Hide();

            componentHelper.SetRuntimeConnection(Consts.DbConnection, Res.CDCSourcePlus.ConnectionDescription);

            componentHelper.SetComponentObjectReference();

            // Outputs are created as insert, update and delete, followed by the error output, so a
            // new component has the error output last; PrimeOutput and ReinitializeMetaData also
            // accept it in first place.
            var insertOutput = ComponentMetaData.OutputCollection.New();
            insertOutput.Name = Res.CDCSourcePlus.InsertOutputName;
            insertOutput.ExternalMetadataColumnCollection.IsUsed = true;

            var updateOutput = ComponentMetaData.OutputCollection.New();
            updateOutput.Name = Res.CDCSourcePlus.UpdateOutputName;
            updateOutput.ExternalMetadataColumnCollection.IsUsed = true;

            var deleteOutput = ComponentMetaData.OutputCollection.New();
            deleteOutput.Name = Res.CDCSourcePlus.DeleteOutputName;
            deleteOutput.ExternalMetadataColumnCollection.IsUsed = true;

            // Dispositions let the error output receive failing rows; AddErrorOutput then adds it
            // as the fourth output.
            ComponentMetaData.UsesDispositions = true;

            AddErrorOutput(Res.CDCSourcePlus.ErrorOutput, 0, 0);
        }

        /// <summary>
        /// Setting the table switches the visible properties by database type before the base class
        /// stores the value; dbDetermine may be null here, which takes the SQL Server branch.
        /// </summary>
        public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            if (propertyName == Consts.CDCTable)
            {
                if (dbDetermine != null && dbDetermine.AdoNet.IsPostgre)
                {
                    componentHelper.GetProperty(Consts.ProcessingMode)?.Let(a => a.Hide());
                    componentHelper.GetProperty(Consts.ReplicationSlot)?.Let(a => a.TypeConverter = string.Empty);
                }
                else
                {
                    componentHelper.GetProperty(Consts.ProcessingMode)?.Let(a => a.TypeConverter = typeof(CDCProcessingMode).AssemblyQualifiedName);
                    componentHelper.GetProperty(Consts.ReplicationSlot)?.Let(a => a.Hide());
                }
            }

            return base.SetComponentProperty(propertyName, propertyValue);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            // The four outputs are fixed, so adding an output is refused with an error.
            bool cancel;
            ErrorSupport.FireError(-1071611889, out cancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

        public override void DeleteOutput(int outputID)
        {
            // The four outputs are fixed, so removing one is refused with an error.
            bool cancel;
            ErrorSupport.FireError(-1071611887, out cancel);
            throw new PipelineComponentHResultException(-1071611887);
        }

        /// <summary>
        /// Rebuilds the output columns from a schema-only query and gives the same column list to
        /// all four outputs; dbDetermine and the connection must already be set.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            DataTable dataTable = null;
            DbCommand cmd = null;

            // PostgreSQL reads the table itself; SQL Server reads the capture instance's
            // all-changes function with 'all update old', which exposes the CDC metadata columns
            // alongside the captured ones.
            string sql = dbDetermine.AdoNet.IsPostgre
                ? ("SELECT * FROM " + CDCTable)
                : string.Format("SELECT TOP 0 * FROM cdc.fn_cdc_get_all_changes_{0}(@CDC_BeginLSN, @CDC_EndLSN, 'all update old')", CaptureInstance);

            try
            {
                cmd = Connection.CreateCommand();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;

                // CommandBehavior.SchemaOnly returns column metadata without rows; a null schema
                // table leaves the outputs unchanged.
                dataTable = cmd.ExecuteReader(CommandBehavior.SchemaOnly).GetSchemaTable();

                if (dataTable == null) return;

                RefreshColumn[] refreshColumns = dataTable
                    .Rows
                    .OfType<DataRow>()
                    .Select(a =>
                    {
                        // If we can't deduce the data type, deal with the issue as a string
                        DataType dataType;
                        int length;
                        int precision = default;
                        int scale = default;
                        int codePage = default;

                        try
                        {
                            if (dbDetermine.AdoNet.IsPostgre)
                                CDCHelper.GetDtsTypeFromNpgsqlDataRow(a, out dataType, out length, out precision, out scale, out codePage);
                            else
                                Utils.GetDtsTypeFromDataRow(a, out dataType, out length, out precision, out scale, out codePage);
                        }
                        catch (Exception)
                        {
                            // A column whose type cannot be mapped becomes a Unicode string of
                            // length 255, with zero precision, scale and code page.
                            dataType = DataType.DT_WSTR;
                            length = 255;
                        }
                        var columnName = (string)a["ColumnName"];
                        var refreshColumn = new RefreshColumn
                        {
                            Name = columnName,
                            DataType = dataType,
                            Length = length,
                            Precision = precision,
                            Scale = scale,
                            CodePage = codePage
                        };
                        var columnOrdinal = (int) a["ColumnOrdinal"];
                        UtilsDB.AdjustColumnType(ref refreshColumn.DataType, dbDetermine, a, columnOrdinal);
                        return refreshColumn;
                    })
                    // Exclude zero columns - MySql driver gives a column that's not found in the information schema when an empty table is refreshed
                    .Where(a => a.Name != Res.SqlCommandSource.MySqlEmptySetAntiColumnName)
                    .ToArray();

                ArrayList columns = new ArrayList();
                foreach (var column in refreshColumns)
                    columns.Add(UtilsDB.AdjustRefreshColumn(column));

                // Net modes drop the __$operation column. Only the first column with that name is
                // removed, and the loop stops right after, because removing while iterating an
                // ArrayList would throw on the next step.
                if (dbDetermine.AdoNet.IsSqlServer)
                {
                    if (ProcessingMode == CDCProcessingMode.Net || ProcessingMode == CDCProcessingMode.NetWithMerge || ProcessingMode == CDCProcessingMode.NetWithUpdateMask)
                    {
                        //Remove redundant  operation in Net processing mode 
                        foreach (RefreshColumn column in columns)
                        {
                            if (column.Name == Res.CDCSourcePlus.__Operation)
                            {
                                columns.Remove(column);
                                break;
                            }
                        }
                    }

                    // For the update-mask mode, each column whose name does not start with the
                    // __$update_mask prefix gets a boolean companion. With columns Id, Name and
                    // __$update_mask, two DT_BOOL columns are added, one named from Id and one
                    // from Name.
                    if (ProcessingMode == CDCProcessingMode.NetWithUpdateMask)
                    {
                        List<string> virtualColumns = new List<string>();
                        foreach (var column in columns)
                        {
                            var columnChangedName = ((RefreshColumn)column).Name;

                            if (!columnChangedName.StartsWith(Res.CDCSourcePlus.__Update_Mask, StringComparison.Ordinal))
                                virtualColumns.Add(GetColumnChangedVirtualColumnName(columnChangedName));
                        }

                        foreach (var virtualColumn in virtualColumns)
                        {
                            var refreshColumn = new RefreshColumn();
                            refreshColumn.Name = virtualColumn;
                            refreshColumn.DataType = DataType.DT_BOOL;
                            columns.Add(refreshColumn);
                        }
                    }
                }

                IDTSOutput100 outInsert;
                IDTSOutput100 outUpdate;
                IDTSOutput100 outDelete;
                IDTSOutput100 outMain;

                int outputId = 0;
                int bufferId = 0;

                GetErrorOutputInfo(ref outputId, ref bufferId);

                // Same rule as in PrimeOutput: error buffer 0 means the error output is at index 0
                // and the data outputs follow it.
                if (bufferId == 0)
                {
                    outInsert = ComponentMetaData.OutputCollection[1];
                    outUpdate = ComponentMetaData.OutputCollection[2];
                    outDelete = ComponentMetaData.OutputCollection[3];
                    outMain = ComponentMetaData.OutputCollection[0];
                }
                else
                {
                    outInsert = ComponentMetaData.OutputCollection[0];
                    outUpdate = ComponentMetaData.OutputCollection[1];
                    outDelete = ComponentMetaData.OutputCollection[2];
                    outMain = ComponentMetaData.OutputCollection[3];
                }

                // Every output, the error output included, receives the same column list, keyed by
                // output name, and the helper refreshes the columns from it.
                OrderedDictionary outColumns = new OrderedDictionary();
                outColumns[outInsert.Name] = columns;
                outColumns[outUpdate.Name] = columns;
                outColumns[outDelete.Name] = columns;
                outColumns[outMain.Name] = columns;

                componentHelper.RefreshOutputColumns(outColumns, false, false);
            }
            finally
            {
                cmd?.Dispose();
                dataTable?.Dispose();
            }
        }

        /// <summary>
        /// Lists tables for the editor, cached per connection manager ID. SQL Server returns
        /// schema.table names of CDC-enabled tables; PostgreSQL returns double-quoted schema and
        /// table names of base tables, materialized views and foreign tables. Errors are shown in a
        /// message box, and the list gathered so far is returned.
        /// </summary>
        string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connMgr)
        {
            var connection = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            // A cache hit returns a new array copied from the cached list.
            if (connection == prevConnection) return prevConnectionTables.ToArray();

            var connectionTables = new List<string>();

            DbConnection connection2;
            // PostgreSQL connection managers give their connection through AcquireConnection and
            // Connect(false); any other manager must expose database parameters for a schema
            // connection.
            if (connMgr.InnerObject.GetType() == typeof(PostgresConnectionManager))
                connection2 = (DbConnection)(((Connection)connMgr.AcquireConnection(null)).Connect(false));
            else
                connection2 = (connMgr.InnerObject as IDTSConnectionManagerDatabaseParameters100).GetConnectionForSchema() as DbConnection;

            // Replaces the component's dbDetermine as a side effect, so later SetComponentProperty
            // calls follow the database type of this connection.
            dbDetermine = new DatabaseDetermine(connection2);

            try
            {
                if (dbDetermine.AdoNet.IsSqlServer)
                {
                    using (var cmd = connection2.CreateCommand())
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = "SELECT DISTINCT t.name AS change_table_name, s.name as change_table_schema FROM sys.tables t JOIN sys.schemas s ON s.schema_id = t.schema_id JOIN cdc.change_tables ct ON ct.object_id = t.object_id ORDER BY 2, 1";
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                connectionTables.Add(reader[1] + "." + reader.GetString(0));
                            }
                            reader.Close();
                        }
                    }
                    prevConnectionTables = connectionTables;
                    prevConnection = connection;
                }
                else if (dbDetermine.AdoNet.IsPostgre)
                {
                    const string OpenQuote = "\"";
                    const string CloseQuote = "\"";
                    foreach (var row in connection2.GetSchema("TABLES").Rows.OfType<DataRow>())
                    {
                        // GetSchema TABLES rows are read by position: 1 and 2 as schema and table,
                        // and 3 as the table type, compared in upper case.
                        var tableType = ((String) row[3]).ToUpper();

                        if (tableType == "BASE TABLE"
                            || tableType == "MATERIALIZED VIEW"
                            || tableType == "FOREIGN TABLE")
                        {
                            // Schema public and table orders become "public"."orders".
                            var t = string.Format("{0}{2}{1}.{0}{3}{1}", OpenQuote, CloseQuote, row[1], row[2]);
                            connectionTables.Add(t);
                        }
                    }
                    connectionTables.Sort();
                    prevConnectionTables = connectionTables;
                    prevConnection = connection;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, DTSLongName);
            }
            finally
            {
                connection2.Dispose();
            }

            return connectionTables.ToArray();
        }

        /// <summary>
        /// Returns the first capture instance recorded for the object ID, or an empty string when
        /// there is none or the query fails. The connection passed in is disposed in every case, so
        /// callers must not use it afterwards.
        /// </summary>
        public static string GetCaptureInstance(DbConnection connection, string objID)
        {
            var instance = string.Empty;
            try
            {
                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "Select c.capture_instance From cdc.change_tables c WHERE c.object_id = @ObjectId; ";
                    cmd.Parameters.Add(CreateParameter(cmd, "@ObjectId", objID));

                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            instance = reader[0].ToString();
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, DTSLongName);
            }
            finally
            {
                connection.Dispose();
            }

            return instance;
        }

        /// <summary>
        /// Returns the first publication that contains the table. Schema and table are joined with
        /// a dot and cast to regclass on the server, so the text must name an existing relation, or
        /// the query fails and an empty string is returned. The given connection is disposed.
        /// </summary>
        public static string GetLogicalPublication(DbConnection connection, string schema, string table)
        {
            var publication = string.Empty;
            try
            {
                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText =
                        @"SELECT p.pubname
  FROM pg_publication p
  JOIN pg_publication_rel pr
    ON pr.prpubid = p.oid
 WHERE pr.prrelid = @RelationName::regclass;";
                    cmd.Parameters.Add(CreateParameter(cmd, "@RelationName", schema + "." + table));

                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            publication = reader[0].ToString();
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, DTSLongName);
            }
            finally
            {
                connection.Dispose();
            }

            return publication;
        }

        /// <summary>
        /// Returns the names of logical slots in the connection's current database that have a
        /// confirmed flush position, so slots never confirmed are left out. The given connection is
        /// disposed, and an error returns an empty array.
        /// </summary>
        public static string[] GetLogicalReplicationSlots(DbConnection connection)
        {
            var replicationSlot = new List<string>();
            try
            {
                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @"SELECT slot_name as ""ReplicationSlotName"" FROM pg_replication_slots rs WHERE rs.slot_type = 'logical' and rs.database = @DBName and rs.confirmed_flush_lsn IS NOT NULL";
                    cmd.Parameters.Add(CreateParameter(cmd, "@DBName", connection.Database));

                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            replicationSlot.Add(reader[0].ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, DTSLongName);
            }
            finally
            {
                connection.Dispose();
            }

            return replicationSlot.ToArray();
        }

        /// <summary>
        /// True only when sys.databases reports CDC enabled for the connection's current database;
        /// no row or NULL gives false. Unlike the helpers above, this one leaves the connection
        /// open.
        /// </summary>
        public static bool CheckIfDatabaseIsCdcEnabled(DbConnection connection)
        {
            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = @"SELECT is_cdc_enabled FROM sys.databases d WHERE d.name = @DBName";
                cmd.Parameters.Add(CreateParameter(cmd, "@DBName", connection.Database));
                var result = cmd.ExecuteScalar();
                if (result == null || result == DBNull.Value)
                    return false;
                return Convert.ToBoolean(result);
            }
        }

        /// <summary>
        /// Reads wal_level and returns true when it is logical in any letter case; the connection
        /// is left open.
        /// </summary>
        public static bool IsLogicalDecodingEnabled(DbConnection connection)
        {
            var isLogicalDecodingEnabled = false;

            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "SHOW wal_level;";

                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        isLogicalDecodingEnabled = (reader[0].ToString().ToLower() == "logical");
                        break;
                    }
                }
            }

            return isLogicalDecodingEnabled;
        }


        /// <summary>
        /// Null values become DBNull, so the parameter is sent as SQL NULL; type and size are set
        /// only when given.
        /// </summary>
        private static IDbDataParameter CreateParameter(IDbCommand cmd, string parameterName, object parameterValue,
            DbType? parameterType = null, int? parameterSize = null)
        {
            var retParam = cmd.CreateParameter();
            retParam.ParameterName = parameterName;
            retParam.Value = parameterValue ?? DBNull.Value;
            if (parameterType != null)
            {
                retParam.DbType = (DbType)parameterType;
            }
            if (parameterSize != null)
            {
                retParam.Size = (int)parameterSize;
            }
            return retParam;
        }

        /// <summary>
        /// Writes one CDC row to a data output. When a column assignment fails, the helper's
        /// disposition decides: -1 ignores that column and continues. Otherwise, with no error
        /// buffer the row raises an error and stays in the output; with one, the row moves to the
        /// error output and processing of that row stops.
        /// </summary>
        private void AddRowToBuffer(IDataReader dataReader, IDTSOutput100 dtsOutput, PipelineBuffer buffer, IDTSOutput100 dtsErrorOutput, PipelineBuffer errorBuffer, Dictionary<int, string> cachedItems)
        {
            buffer.AddRow();

            // Mask columns are set before the regular columns, so the loop below skips the virtual
            // columns it has already filled.
            if (ProcessingMode == CDCProcessingMode.NetWithUpdateMask)
                this.SetBitMask(dataReader, dtsOutput, cachedItems, buffer);

            for (int bufferColumnIndex = 0; bufferColumnIndex < dtsOutput.OutputColumnCollection.Count; bufferColumnIndex++)
            {
                IDTSOutputColumn100 column = dtsOutput.OutputColumnCollection[bufferColumnIndex];

                // Only columns bound to external metadata are read from the reader, by the
                // external column's name; __$operation and the virtual changed-columns are
                // excluded.
                if (column.ExternalMetadataColumnID != 0
                    && column.Name != "__$operation"
                    && !column.Name.EndsWith(Res.CDCSourcePlus.Suffix_NameColumnChangedVirtual, StringComparison.Ordinal))
                {
                    IDTSExternalMetadataColumn100 extColumn = dtsOutput.ExternalMetadataColumnCollection.GetObjectByID(column.ExternalMetadataColumnID);

                    var columnValue = dataReader[extColumn.Name];
                    // A DBNull value leaves the buffer column as the new row had it, and no
                    // assignment is attempted.
                    if (Convert.IsDBNull(columnValue))
                        continue;

                    int errorColumnIndex;
                    try
                    {
                        buffer[bufferColumnIndex] = columnValue;
                    }
                    catch (Exception ex)
                    {
                        errorColumnIndex = componentHelper.HandleOutputColumnError(column, ex);
                        if (errorColumnIndex == -1)
                        {
                            continue;
                        }
                        else
                        {
                            if (errorBuffer == null)
                            {
                                var cancel = false;
                                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, string.Format(Res.Common.FailedToProcess_2P, dataReader[extColumn.Name], column.Name));
                            }
                            else
                            {
                                // The data row is removed before the error row is added, so the
                                // row appears in only one output; error columns are copied by name
                                // from the reader and set null when that fails.
                                buffer.RemoveRow();

                                errorBuffer.AddRow();

                                int errorBufferColumnIndex = -1;
                                foreach (IDTSOutputColumn100 errorColumn in dtsErrorOutput.OutputColumnCollection)
                                {
                                    errorBufferColumnIndex++;

                                    // Only copy the data that is present in the source output
                                    if (errorColumn.SpecialFlags == 0)
                                    {
                                        try
                                        {
                                            errorBuffer[errorBufferColumnIndex] = dataReader[errorColumn.Name];
                                        }
                                        catch
                                        {
                                            errorBuffer.SetNull(errorBufferColumnIndex);
                                        }
                                    }
                                }

                                errorBuffer.SetErrorInfo(dtsErrorOutput.ID,
                                    errorColumnIndex,
                                    column.ID);

                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the boolean companion columns from __$update_mask. Each captured column ordinal
        /// maps to a bit counted from the last byte: ordinal 10 with a two-byte mask reads byte
        /// 2-1-(9/8)=0 and bit 9%8=1, mask 0x02. When the mask is not a byte array, every companion
        /// is set true.
        /// </summary>
        private bool SetBitMask(IDataReader dataReader, IDTSOutput100 dtsOutput, Dictionary<int, string> cachedItems, PipelineBuffer buffer)
        {
            var isMaskValid = true;

            var columnUpdateMask = dataReader["__$update_mask"];

            foreach (var key in cachedItems.Keys)
            {
                string columnChangedName = Utils.GetColumnChangedVirtualColumnName(cachedItems[key]);

                var extColumn = dtsOutput.ExternalMetadataColumnCollection.Cast<IDTSExternalMetadataColumn100>().FirstOrDefault(i =>
                    i.Name == columnChangedName);

                // The buffer index is found through the external metadata column ID first, then by
                // name ignoring case; it stays -1 when no column matches, and the assignment then
                // lands in the catch.
                int bufferColumnIndex = -1;

                if (extColumn != null)
                {
                    var outputColumns = dtsOutput.OutputColumnCollection.Cast<IDTSOutputColumn100>().ToList();

                    var outCol = outputColumns.FirstOrDefault(k => k.ExternalMetadataColumnID == extColumn.ID);
                    if (outCol != null)
                        bufferColumnIndex = outputColumns.FindIndex(p => p.ID == outCol.ID);

                    if(bufferColumnIndex < 0)
                        bufferColumnIndex = outputColumns.FindIndex(q => string.Equals(q.Name, columnChangedName, StringComparison.OrdinalIgnoreCase));
                }

                try
                {

                    if (columnUpdateMask == null || !(columnUpdateMask is byte[]))
                    {
                        buffer[bufferColumnIndex] = true;
                    }
                    else
                    {
                        var byteMask = ((byte[])columnUpdateMask)[((byte[])columnUpdateMask).Length - 1 - (key - 1) / 8];
                        var byteMask2 = 1 << ((key - 1) % 8);
                        buffer[bufferColumnIndex] = (byteMask & byteMask2) != 0;
                    }
                }
                catch
                {
                    // A failing column is skipped and shows only in the false return value; the
                    // other columns are still set.
                    isMaskValid = false;
                }
            }

            return isMaskValid;
        }

        /// <summary>
        /// Locks the state variable for reading, returns its value as text and unlocks it in
        /// finally; a null value throws when converted.
        /// </summary>
        private string GetLastState()
        {
            IDTSVariables100 pkgVars = null;

            try
            {
                VariableDispenser.LockOneForRead(CDCStateVariable, ref pkgVars);
                return pkgVars[0].Value.ToString();
            }
            finally
            {
                pkgVars?.Unlock();
            }
        }

        /// <summary>
        /// Locks the state variable for writing and stores the new value, unlocking it even when
        /// the write fails.
        /// </summary>
        private void SetState(string newState)
        {
            IDTSVariables100 pkgVars = null;
            try
            {
                VariableDispenser.LockOneForWrite(CDCStateVariable, ref pkgVars);
                pkgVars[CDCStateVariable].Value = newState;
            }
            finally
            {
                pkgVars?.Unlock();
            }
        }

        /// <summary>
        /// Maps each captured column's ordinal to its name for the capture instance; a duplicate
        /// ordinal from the join makes Add throw.
        /// </summary>
        private Dictionary<int, string> GetCachedOrdinalColumnNameDictionary()
        {
            var dictionary = new Dictionary<int, string>();

            using (var cmd = Connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = @"SELECT c.column_ordinal, c.column_name
                                    FROM    cdc.change_tables t
                                         INNER JOIN cdc.captured_columns c
                                             ON c.object_id = t.object_id
                                    WHERE    t.capture_instance = @CaptureInstance";

                cmd.Parameters.Add(CreateParameter(cmd, "@CaptureInstance", CaptureInstance));

                using (var dataReader = cmd.ExecuteReader())
                {
                    while (dataReader.Read())
                    {
                        var columnOrdinal = (int)dataReader["column_ordinal"];
                        var columnName = (string)dataReader["column_Name"];
                        dictionary.Add(columnOrdinal, columnName);
                    }

                    dataReader.Close();
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Builds the SELECT column list from the three data outputs in order. With insert attached
        /// exposing Id and Name and update attached exposing Id and Price, the result is
        /// [Id],[Name],[Price],__$start_lsn. The first three outputs passed must be the data
        /// outputs.
        /// </summary>
        private string GetRequiredColumns(params IDTSOutput100[] outputs)
        {
            List<string> columns = new List<string>();
            GetRequiredColumns(outputs[0], ref columns);
            GetRequiredColumns(outputs[1], ref columns);
            GetRequiredColumns(outputs[2], ref columns);

            if (!columns.Contains("__$start_lsn"))
                columns.Add("__$start_lsn");

            return string.Join(",", columns);
        }

        /// <summary>
        /// Adds each external column of an attached output once, in square brackets, skipping the
        /// virtual changed-columns, __$update_mask and __$operation; a detached output adds
        /// nothing.
        /// </summary>
        private void GetRequiredColumns(IDTSOutput100 output, ref List<string> columns)
        {
            if (output.IsAttached)
            {
                foreach (IDTSExternalMetadataColumn100 extColumn in output.ExternalMetadataColumnCollection)
                {
                    string name = extColumn.Name;
                    if (!name.EndsWith(Res.CDCSourcePlus.Suffix_NameColumnChangedVirtual, StringComparison.Ordinal) &&
                            !name.Equals("__$update_mask", StringComparison.Ordinal) &&
                            !name.Equals("__$operation", StringComparison.Ordinal))
                    {
                        if (!columns.Contains(@"[" + name + @"]"))
                            columns.Add(@"[" + name + @"]");
                    }
                }
            }
        }

        /// <summary>
        /// Works out the LSN range and query for a SQL Server run. It reads Cs and Ce from the
        /// state, gets the capture instance's minimum LSN and rejects a Ce below it, and gets the
        /// database maximum and caps Ce at it. It then starts either from the capture instance,
        /// when Cs is empty or zero, or from the LSN after Cs raised to the minimum. LSNs are
        /// compared as strings ordinally, which orders them correctly only when they share length
        /// and letter case.
        /// </summary>
        private GetChangesCommandData GetGetChangesCommandData(string requiredColumns, string currentState, List<int> operations)
        {
            string allColumns = "*";

            GetChangesCommandData result = new GetChangesCommandData();

            string csLsn = CDCStateUtil.GetCsLsn(currentState);
            string ceLsn = CDCStateUtil.GetCeLsn(currentState);

            string minLsn;

            try
            {
                minLsn = GetMinLsn();
            }
            catch (Exception ex)
            {
                result.Error = GetChangesCommandDataError.CannotGetMinLsn;
                result.ExceptionMessage = ex.Message;
                return result;
            }

            if (string.IsNullOrEmpty(minLsn))
            {
                result.Error = GetChangesCommandDataError.CannotGetMinLsn;
                result.ExceptionMessage = string.Empty;
                return result;
            }

            // A minimum above Ce means the changes up to Ce are no longer in the change table;
            // this is reported as MinLsnGreaterThanCe.
            if (string.CompareOrdinal(minLsn, ceLsn) > 0)
            {
                result.Error = GetChangesCommandDataError.MinLsnGreaterThanCe;
                result.ExceptionMessage = string.Empty;
                return result;
            }

            string maxLsn;

            try
            {
                maxLsn = GetMaxLsn();
            }
            catch (Exception ex)
            {
                result.Error = GetChangesCommandDataError.CannotGetMaxLsn;
                result.ExceptionMessage = ex.Message;
                return result;
            }

            if (string.IsNullOrEmpty(maxLsn))
            {
                result.Error = GetChangesCommandDataError.CannotGetMaxLsn;
                result.ExceptionMessage = string.Empty;
                return result;
            }

            // Choose the least LSN from maximum of Ce and db's LSN
            string newCeLsn = string.CompareOrdinal(ceLsn, maxLsn) < 0 
                ? ceLsn 
                : maxLsn;

            string queryFunctionName;

            // Example: Cs 0x0A increments to 0x0B, and with a minimum of 0x05 the start stays
            // 0x0B; with Ce 0x20 and a maximum of 0x30 the end is 0x20, so the range 0x0B to 0x20
            // is queried. A start above the end returns CsGreaterThanCe with both values.
            if (CDCStateUtil.IsEmptyStartPoint(csLsn) || CDCStateUtil.IsZeroLsn(csLsn))
            {
                //Cs is empty, compose query with Mode and CaptureInstance and not with LSN
                queryFunctionName = "all";
                result.CaptureInstance = this.RemoveCaptureInstanceSquareBrackets(CaptureInstance);
            }
            else
            {
                // Get new Cs LSN: if it existed in CDC table, we use it, otherwise - MinLSN
                string minCsLsn = GetAdjustedCsLsn(csLsn);

                // 3.1.2 new Cs LSN is chosen greater 
                string newCsLsn = string.CompareOrdinal(minCsLsn, minLsn) > 0 
                    ? minCsLsn 
                    : minLsn;

                //3.1.3	new Cs is greater CE
                if (string.CompareOrdinal(newCsLsn, newCeLsn) > 0)
                {
                    result.Cs = newCsLsn;
                    result.Ce = newCeLsn;
                    result.Error = GetChangesCommandDataError.CsGreaterThanCe;
                    result.ExceptionMessage = string.Empty;
                    return result;
                }

                queryFunctionName = "range";
                result.Cs = newCsLsn;
            }

            result.Ce = newCeLsn;

            // Each mode selects the required columns from the capture instance's all-changes or
            // net-changes function and records the matching row filter text in Mode for the
            // @CS_Mode parameter; an unknown mode raises an error and a pipeline exception.
            switch (ProcessingMode)
            {
                case CDCProcessingMode.All:
                    result.CommandText = string.Format(
                        @"SELECT {0} FROM cdc.fn_cdc_get_all_changes_{2}(@Cs_Mode, @Ce) ORDER BY __$start_lsn, __$seqval, __$operation",
                        requiredColumns, allColumns, CaptureInstance,
                        queryFunctionName
                    );
                    result.Mode = "all";
                    break;

                case CDCProcessingMode.AllWithOldValues:
                    result.CommandText = string.Format(
                        @"SELECT {0} FROM cdc.fn_cdc_get_all_changes_{2}(@Cs_Mode, @Ce) ORDER BY __$start_lsn, __$seqval, __$operation",
                        requiredColumns, allColumns, CaptureInstance,
                        queryFunctionName
                    );
                    result.Mode = "all update old";
                    break;

                case CDCProcessingMode.Net:
                    result.CommandText = string.Format(
                        @"SELECT {0} FROM cdc.fn_cdc_get_net_changes_{2}(@Cs_Mode, @Ce, 'all') ORDER BY __$seqval",
                        requiredColumns, allColumns, CaptureInstance,
                        queryFunctionName
                    );
                    result.Mode = "all";
                    break;

                case CDCProcessingMode.NetWithUpdateMask:
                    result.CommandText = string.Format(
                        @"SELECT {0} FROM cdc.fn_cdc_get_net_changes_{2}(@Cs_Mode, @Ce, 'all with mask') ORDER BY __$seqval",
                        requiredColumns, allColumns, CaptureInstance,
                        queryFunctionName
                    );
                    result.Mode = "all with mask";
                    break;

                case CDCProcessingMode.NetWithMerge:
                    result.CommandText = string.Format(
                        @"SELECT {0} FROM cdc.fn_cdc_get_net_changes_{2}(@Cs_Mode, @Ce, 'with merge') ORDER BY __$seqval",
                        requiredColumns, allColumns, CaptureInstance,
                        queryFunctionName
                    );
                    result.Mode = "with merge";
                    break;

                default:
                    ErrorSupport.FireErrorWithArgs(-1073548540, out bool cancel, Res.CDCSourcePlus.ProcessingModeNotSpecified);
                    throw new PipelineComponentHResultException(-1071636447);
            }

            if (operations.Count > 0)
            {
                result.CommandText += @" WHERE __$operation IN (" + string.Join(@",", operations) + @")";
            }

            return result;
        }

        /// <summary>
        /// Replaces the sequence [dbo_ with dbo_; names without it are returned unchanged, and any
        /// other brackets are kept.
        /// </summary>
        private string RemoveCaptureInstanceSquareBrackets(string captureInstance)
        {
            return captureInstance.Replace("[dbo_", "dbo_");
        }

        /// <summary>
        /// Asks sys.fn_cdc_get_min_lsn for the capture instance; a non-binary result becomes an
        /// empty string, which the caller reports as CannotGetMinLsn.
        /// </summary>
        private string GetMinLsn()
        {
            using (var cmd = Connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "SELECT sys.fn_cdc_get_min_lsn(@CaptureInstance)";
                cmd.Parameters.Add(CreateParameter(cmd, "@CaptureInstance", CaptureInstance));

                var result = cmd.ExecuteScalar();

                return result is byte[]
                    ? CDCStateUtil.GetByteArrayAsString(result as byte[])
                    : string.Empty;
            }
        }

        private string GetMaxLsn()
        {
            using (var cmd = Connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "SELECT sys.fn_cdc_get_max_lsn()";
                var result = cmd.ExecuteScalar();

                if (result == null || !(result is byte[]))
                {
                    return string.Empty;
                }

                // Formats the bytes as dash-free upper-case hex with a 0x prefix, so bytes 00 2A
                // become 0x002A; a null or non-binary result gives an empty string.
                var newCeLsn = BitConverter.ToString((byte[])result).Replace("-", string.Empty);
                CDCStateUtil.ConvertHexValueToUpperCase(newCeLsn);

                return "0x" + newCeLsn;
            }
        }

        private static string GetColumnChangedVirtualColumnName(string columnChangedName)
        {
            return Utils.GetColumnChangedVirtualColumnName(columnChangedName);
        }

        /// <summary>
        /// Converts the state's Cs text to bytes and asks sys.fn_cdc_increment_lsn for the next
        /// LSN, so the range starts after the last change already read; the parameter is
        /// binary(10), the size of an LSN.
        /// </summary>
        private string GetAdjustedCsLsn(string cs)
        {
            byte[] csLsn = CDCStateUtil.GetLsnBytes(cs);

            using (var cmd = Connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = @"SELECT sys.fn_cdc_increment_lsn(@Cs)";
                cmd.Parameters.Add(CreateParameter(cmd, "@Cs", csLsn, DbType.Binary, 10));

                var result = cmd.ExecuteScalar();

                return CDCStateUtil.GetByteArrayAsString(result as byte[]);
            }
        }

        /// <summary>
        /// Only the net modes are checked, by a scalar query whose result counts only when it is a
        /// boolean; anything else reports the mode as unsupported, and every other mode returns
        /// true.
        /// </summary>
        private bool IsNetChangesSupported()
        {
            switch (ProcessingMode)
            {
                case CDCProcessingMode.Net:
                case CDCProcessingMode.NetWithMerge:
                case CDCProcessingMode.NetWithUpdateMask:

                    using (var cmd = Connection.CreateCommand())
                    {
                        cmd.CommandText = @"SELECT COLUMNS_UPDATED() IS NOT NULL";
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.Add(CreateParameter(cmd, "@CaptureInstance", CaptureInstance));

                        if (cmd.ExecuteScalar() is bool result)
                            return result;
                        return false;
                    }
                default:
                    return true;
            }
        }

        /// <summary>
        /// True only when the scalar result, trimmed, contains the text Capture running; NULL or no
        /// row gives false.
        /// </summary>
        private bool IsCdcJobRunning()
        {
            using (var cmd = Connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "SELECT [total cdc].dbo.fn_cdc_check_agent_jobs()";
                var result = cmd.ExecuteScalar();
                if (result == null || result == DBNull.Value)
                    return false;
                return result.ToString().Trim().Contains("Capture running");
            }
        }

        /// <summary>
        /// Unloads the worker domain after a run. The fields are cleared before unloading, so later
        /// calls return at once. The unload runs on a task that is waited on for 2000 ms; after
        /// that a warning is raised and the unload is left running.
        /// </summary>
        private void WaitForWorkerFinish()
        {
            AppDomain domainToUnload;

            if (this.pgDomain == null)
                return;

            try
            {
                string processName = Process.GetCurrentProcess().ProcessName;
                componentHelper.FireWarning(processName.ToLowerInvariant());
                if (!string.IsNullOrEmpty(processName))
                {
                    // DTEParse - intellisense engine which is not using in CDC
                    // Excel - if it is in design mode
                    string loweredCase = processName.ToLowerInvariant();
                    // In a process whose name contains dteparse or excel, the references are
                    // dropped without unloading the domain.
                    if (loweredCase.Contains("dteparse") || loweredCase.Contains("excel"))
                    {
                        this.pgDomain = null;
                        this.pgWorker = null;
                        return;
                    }
                }
            }
            catch { }

            // Unload the AppDomain, which will block until the thread running inside it
            // returns. Hence, we put this function in a task and wait for a maximum of 2 second
            domainToUnload = this.pgDomain;
            this.pgDomain = null;
            this.pgWorker = null;

            Exception unloadEx = null;
            var unloadTask = Task.Run(() =>
            {
                try
                {
                    AppDomain.Unload(domainToUnload);
                }
                catch (Exception ex)
                {
                    unloadEx = ex;
                }
            });
            if (!unloadTask.Wait(2000))
            {
                componentHelper.FireWarning("CDCControlTaskPlus: Timed out waiting for worker thread to exit at " + DateTime.Now);
                return;
            }
            // An unload that finished in time but threw is reported only as a warning, so
            // PostExecute still goes on to release the connection.
            if (unloadEx != null)
            {
                componentHelper.FireWarning("CDCControlTaskPlus: Exception while unloading worker AppDomain: " + unloadEx.Message + " at " + DateTime.Now);
            }
       }
    }
}
