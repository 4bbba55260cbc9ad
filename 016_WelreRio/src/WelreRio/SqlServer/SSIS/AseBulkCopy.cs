/*
 * Drives the AseBulkCopy class of the AdoNetCore ASE provider entirely by reflection. The provider
 * types are looked up in whatever assembly defines the given connection's type, and settings,
 * column mappings and the write itself are forwarded by member name through Utils helpers and
 * InvokeMember. Before each write the provider's target metadata is loaded and turned into a
 * column-name-to-SQL-type lookup exposed as ColNameToTypeMap.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.Common;
    using System.Reflection;

    internal sealed class AseBulkCopy : IDisposable
    {
        readonly DbConnection connection;
        IDisposable bulkCopy;
        Hashtable colNameToTypeMap;

        public AseBulkCopy(DbConnection connection)
        {
            this.connection = connection;

            try
            {
                // The type name is qualified with the connection's own assembly name, so the bulk
                // copy type must come from that same assembly.
                Type bulkCopyType = Type.GetType("AdoNetCore.AseClient.AseBulkCopy, " + connection.GetType().Assembly.FullName);
                if (bulkCopyType == null)
                    throw new Exception(Res.Common.InvalidConnection);

                // The constructor must take exactly the runtime type of the connection; a missing
                // match, like a missing type, ends in the wrapping exception below.
                ConstructorInfo ctorMethod = bulkCopyType.GetConstructor(new Type[] { connection.GetType() });
                this.bulkCopy = (IDisposable)ctorMethod.Invoke(new object[] { connection });
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to uise ASE bulk copy.", ex);
            }
        }

        public void Dispose()
        {
            // Nulling the field makes a second Dispose call a no-op.
            if (bulkCopy != null)
            {
                bulkCopy.Dispose();
                bulkCopy = null;
            }
        }

        public void WriteToServer(IDataReader reader) 
        {
            try 
            {
                // Runs first so ColNameToTypeMap is rebuilt from current target metadata on every
                // write.
                BuildColNameToTypeMap();
                this.bulkCopy.GetType().InvokeMember("WriteToServer", 
                    BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, 
                    null, this.bulkCopy, new object[] { reader });
            } 
            catch (Exception e) 
            {
                // InvokeMember wraps exceptions thrown by the target in TargetInvocationException;
                // the provider's own exception is rethrown when present.
                if (e.InnerException == null)
                    throw;
                throw e.InnerException;
            }
        }

        public void AddMapping(string sourceName, string destName) 
        {
            // Mappings are added to the provider's NameMappings collection, which must derive from
            // CollectionBase for this cast to succeed.
            CollectionBase cmc = (CollectionBase)Utils.GetProperty(bulkCopy, "NameMappings");
            object cm = Type.GetType("AdoNetCore.AseClient.AseBulkCopyColumnMapping, " + connection.GetType().Assembly.FullName).
                GetConstructor(new Type[] { typeof(string), typeof(string) }).
                Invoke(new object[] { sourceName, destName });

            cmc.GetType().InvokeMember("Add", 
                BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, 
                null, cmc, new object[] { cm });
        }

        public AseDbType SQLName2AseDbType(string sqlname) 
        {
            // A non-public static helper on the provider type, so it is invoked with a null
            // target.
            return (AseDbType)this.bulkCopy.GetType().InvokeMember(
                "SQLName2AseDbType", 
                BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Static, 
                null, null, new object[] { sqlname });
        }

		public string DestinationTableName
		{
			get { return ((string)Utils.GetProperty(bulkCopy, "DestinationTableName")); }
			set { Utils.SetProperty(bulkCopy, "DestinationTableName", value); }
		}

        public int BatchSize
        {
            get { return ((int)Utils.GetProperty(bulkCopy, "BatchSize")); }
            set { Utils.SetProperty(bulkCopy, "BatchSize", value); }
        }

        public int BulkCopyTimeout
        {
            get { return ((int)Utils.GetProperty(bulkCopy, "BulkCopyTimeout")); }
            set { Utils.SetProperty(bulkCopy, "BulkCopyTimeout", value); }
        }

        public Hashtable ColNameToTypeMap
        {
            get { return colNameToTypeMap; }
        }

        private void BuildColNameToTypeMap()
        {
            // Invoked before the private targetMetaData field is read.
            CheckTargetMetaData();

            DataTable sdt = GetTargetMetadataDataTable();
            colNameToTypeMap = new Hashtable();
            // Each metadata row maps its ColumnName to its SQLName; a repeated column name keeps
            // the last row's value.
            foreach (DataRow dr in sdt.Rows)
                colNameToTypeMap[dr["ColumnName"]] = dr["SQLName"];
        }

        private void CheckTargetMetaData()
        {
            this.bulkCopy.GetType().InvokeMember(
                "CheckTargetMetaData", 
                BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, 
                null, this.bulkCopy, null);
        }

        private DataTable GetTargetMetadataDataTable()
        {
            return Utils.GetField(this.bulkCopy, "targetMetaData") as DataTable;
        }

        private void SetTargetMetadataDataTable(DataTable dt)
        {
            Utils.SetField(this.bulkCopy, "targetMetaData", dt);
        }
    }
}
