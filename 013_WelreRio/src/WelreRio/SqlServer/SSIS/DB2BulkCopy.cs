/*
 * Wraps the DB2 provider's bulk-copy class and reaches it only through reflection. The constructor
 * finds the bulk-copy type in the same assembly as the given connection and creates it for that
 * connection. The properties, AddMapping and WriteToServer then forward to the wrapped object by
 * member name, Errors converts its raw error objects into DB2Error, and Dispose releases the
 * object once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class DB2BulkCopy : IDisposable
    {
        private DbConnection connection;
        private IDisposable dbBulk;

        public DB2BulkCopy(DbConnection connection)
        {
            this.connection = connection;
            try
            {
                // The type is looked up in the assembly of the connection's own type, so it comes
                // from whichever provider build created the connection.
                var t = Type.GetType("IBM.Data.DB2.DB2BulkCopy, " + connection.GetType().Assembly.FullName);
                if (t == null)
                    throw new Exception(Res.Common.InvalidConnection);

                var c = t.GetConstructor(new[] { connection.GetType() });
                // Any failure here, including a missing type or constructor, is rethrown wrapped
                // in a single initialization exception.
                dbBulk = (IDisposable)c.Invoke(new object[] { connection });
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to initialize data provider.", ex);
            }
        }

        public void Dispose()
        {
            if (dbBulk != null)
            {
                this.dbBulk.Dispose();
                this.dbBulk = null;
            }
        }

        public void WriteToServer(IDataReader reader)
        {
            try
            {
                // The reflection call wraps any exception thrown by the target, so the catch
                // rethrows the inner one to surface the provider's own error.
                this.dbBulk.GetType().InvokeMember("WriteToServer", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, this.dbBulk, new object[] { reader });
            }
            catch (Exception ex)
            {
                throw ex.InnerException;
            }
        }

        public void AddMapping(int sourceOrdinal, string destinationColumn)
        {
            // Adds a mapping through the collection's Add method by reflection, pairing a source
            // ordinal with a destination column name.
            var mappings = (System.Collections.CollectionBase)Utils.GetProperty(dbBulk, "ColumnMappings");
            mappings.GetType().InvokeMember("Add", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, mappings, new object[] { sourceOrdinal, destinationColumn });
        }

        public System.Data.Common.DbConnection Connection { get { return this.connection; } }
        public string DestinationTableName { get { return (string)Utils.GetProperty(dbBulk, "DestinationTableName"); } set { Utils.SetProperty(dbBulk, "DestinationTableName", value); } }
        public int BatchSize { get { return (int)Utils.GetProperty(dbBulk, "BatchSize"); } set { Utils.SetProperty(dbBulk, "BatchSize", value); } }
        public int BulkCopyTimeout { get { return (int)Utils.GetProperty(dbBulk, "BulkCopyTimeout"); } set { Utils.SetProperty(dbBulk, "BulkCopyTimeout", value); } }
        public List<DB2Error> Errors
        {
            get
            {
                // Each raw provider error object is wrapped in a DB2Error, and a new list is built
                // on every read.
                var rawErrors = ((System.Collections.ICollection)Utils.GetProperty(dbBulk, "Errors"));

                var errors = new List<DB2Error>();
                foreach (var e in rawErrors)
                    errors.Add(new DB2Error(e));

                return errors;
            }
        }
    }
}
