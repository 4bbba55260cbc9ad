/*
 * Drives the ASE ADO.NET driver's own bulk-copy class entirely through reflection, so this code
 * holds no compile-time reference to the driver's types. The driver type is looked up in the same
 * assembly as the supplied connection and constructed with that connection. Public members such as
 * WriteToServer, ColumnMappings, and the table name, batch size and timeout properties are
 * forwarded by name, while schema binding uses non-public members of the driver object.
 * WriteToServer first binds the destination schema and records each column's ASE type, then
 * copies.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class AseBulkCopy : IDisposable
    {
        private readonly DbConnection aseConnection;
        private IDisposable bulkCopyObj;
        private Hashtable colNameToTypeMap;

        public AseBulkCopy(DbConnection aseConnection)
        {
            this.aseConnection = aseConnection;

            // Any failure here, a missing type or constructor included, is rewrapped under a
            // single message, with the original exception kept as the inner exception.
            try
            {
                var aseBulkCopyType = Type.GetType("Sybase.Data.AseClient.AseBulkCopy," +
                                                   aseConnection.GetType().Assembly.FullName);
                if (aseBulkCopyType == null)
                    throw new Exception(Res.Common.InvalidConnection);

                var aseBulkCopyConstructor = aseBulkCopyType.GetConstructor(new Type[] {aseConnection.GetType()});
                bulkCopyObj = (IDisposable) aseBulkCopyConstructor.Invoke(new object[] {aseConnection});
            }
            catch (Exception e)
            {
                throw new Exception("Unable to load native ASE Bulk Copy module from ADO.NET ASE driver.", e);
            }
        }

        public void Dispose()
        {
            // Disposing twice is harmless, because the field is cleared after the first call.
            if (bulkCopyObj != null)
            {
                bulkCopyObj.Dispose();
                bulkCopyObj = null;
            }
        }

        public void WriteToServer(IDataReader reader)
        {
            try
            {
                // Schema binding runs before every copy, so ColNameToTypeMap reflects the
                // destination table named at the time of this call.
                MyInitMappings();

                bulkCopyObj.GetType()
                    .InvokeMember("WriteToServer", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public,
                        null, bulkCopyObj, new object[] {reader});
            }
            catch (Exception e)
            {
                // Unwraps the reflection exception to surface the driver's own error; an exception
                // with no inner exception is rethrown as it is.
                if (e.InnerException == null)
                    throw;
                throw e.InnerException;
            }
        }

        public void AddMapping(string srcName, string destName)
        {
            var mappingsColl = (CollectionBase) Utils.GetProperty(bulkCopyObj, "ColumnMappings");

            // The mapping type is resolved from the driver assembly on each call, in the same way
            // the constructor finds the bulk-copy type.
            var mapping = Type.GetType("Sybase.Data.AseClient.AseBulkCopyColumnMapping," +
                                       aseConnection.GetType().Assembly.FullName)
                .GetConstructor(new Type[] {typeof(string), typeof(string)})
                .Invoke(new object[] {srcName, destName});

            mappingsColl.GetType().InvokeMember("Add",
                BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, mappingsColl,
                new object[] {mapping});
        }

        public AseDbType SQLName2AseDbType(string typeName)
        {
            // SQLName2AseDbType is a static non-public driver method, so it is invoked with no
            // target object.
            var ret = bulkCopyObj.GetType().InvokeMember("SQLName2AseDbType",
                BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.NonPublic, null, null,
                new object[] {typeName});
            return (AseDbType) ret;
        }

        public string DestinationTableName
        {
            get { return (string) Utils.GetProperty(bulkCopyObj, "DestinationTableName"); }
            set { Utils.SetProperty(bulkCopyObj, "DestinationTableName", value); }
        }

        public int BatchSize
        {
            get { return (int) Utils.GetProperty(bulkCopyObj, "BatchSize"); }
            set { Utils.SetProperty(bulkCopyObj, "BatchSize", value); }
        }

        public int BulkCopyTimeout
        {
            get { return (int) Utils.GetProperty(bulkCopyObj, "BulkCopyTimeout"); }
            set { Utils.SetProperty(bulkCopyObj, "BulkCopyTimeout", value); }
        }

        /// <summary>
        /// Null until WriteToServer has run MyInitMappings. After that it maps each schema row's
        /// ColumnName to its ASEType value, and a later row with the same name overwrites an
        /// earlier one.
        /// </summary>
        public Hashtable ColNameToTypeMap => colNameToTypeMap;

        private void MyInitMappings()
        {
            // Order matters here: the schema is bound before the bound schema table is read.
            MyBindSchema();
            var schemaTable = MyGetBoundSchemaTable();

            colNameToTypeMap = new Hashtable();
            foreach (DataRow row in schemaTable.Rows)
                colNameToTypeMap[row["ColumnName"]] = row["ASEType"];
        }

        private void MyBindSchema()
        {
            bulkCopyObj.GetType()
                .InvokeMember("BindSchema", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance,
                    null, bulkCopyObj, null);
        }

        private DataTable MyGetBoundSchemaTable()
        {
            // Reads a private field of the driver object. A value that is not a DataTable comes
            // back as null.
            return Utils.GetField(bulkCopyObj, "_baseTable") as DataTable;
        }

        private void MySetBoundSchemaTable(DataTable value)
        {
            Utils.SetField(bulkCopyObj, "_baseTable", value);
        }
    }
}
