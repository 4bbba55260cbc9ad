/*
 * Wraps the DB2 provider's bulk-copy class through reflection, so this assembly needs no
 * compile-time reference to the DB2 driver. The constructor creates the underlying loader for a
 * given connection. Properties and methods then forward to it by name through Utils.GetProperty,
 * Utils.SetProperty and InvokeMember. Dispose releases the loader and sets it to null, so the
 * wrapper cannot be used after disposal.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Collections;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class DB2BulkCopy : IDisposable
    {
        private DbConnection conn;

        private IDisposable bulkLoader;

        public DB2BulkCopy(DbConnection conn)
        {
            this.conn = conn;
            try
            {
                // The bulk-copy type is resolved in the same assembly as the connection's runtime
                // type, so the connection must come from the DB2 provider assembly.
                Type type = Type.GetType("IBM.Data.DB2.DB2BulkCopy, " + conn.GetType().Assembly.FullName);
                if (type == null)
                {
                    throw new Exception(Res.Common.InvalidConnection);
                }
                // Requires a public constructor that takes exactly the connection's runtime type.
                ConstructorInfo constructorInfo = type.GetConstructor(new Type[]
				{
					conn.GetType()
				});
                this.bulkLoader = (IDisposable)constructorInfo.Invoke(new object[]
				{
					conn
				});
            }
            catch (Exception ex)
            {
                // Every load failure, including a missing type or constructor, is wrapped in one
                // message that keeps the original as the inner exception.
                throw new Exception("Unable to load DB2 BulkCopy. Check that DB2 .NET drivers are properly installed.", ex);
            }
        }

        public void Dispose()
        {
            if (this.bulkLoader != null)
            {
                this.bulkLoader.Dispose();
                this.bulkLoader = null;
            }
        }

        public void WriteToServer(IDataReader reader)
        {
            try
            {
                // InvokeMember wraps exceptions thrown by the target in a
                // TargetInvocationException. Rethrowing the inner exception surfaces the
                // provider's own error to callers.
                this.bulkLoader.GetType().InvokeMember("WriteToServer", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, this.bulkLoader, new object[]
				{
					reader
				});
            }
            catch (Exception ex)
            {
                throw ex.InnerException;
            }
        }

        public void AddMapping(int sourceColumn, string destinationColumn)
        {
            // The ColumnMappings collection is cast to CollectionBase, and its Add(int, string)
            // overload is found by reflection.
            System.Collections.CollectionBase collectionBase = (System.Collections.CollectionBase)Utils.GetProperty(this.bulkLoader, "ColumnMappings");
            collectionBase.GetType().InvokeMember("Add", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, collectionBase, new object[]
			{
				sourceColumn,
				destinationColumn
			});
        }

        public DbConnection Connection
        {
            get
            {
                return this.conn;
            }
        }

        /// <summary>
        /// Gets or sets the name of the destination table on the server.
        /// </summary>
        public string DestinationTableName
        {
            get
            {
                return (string)Utils.GetProperty(this.bulkLoader, "DestinationTableName");
            }
            set
            {
                Utils.SetProperty(this.bulkLoader, "DestinationTableName", value);
            }
        }

        /// <summary>
        /// Gets or sets the number of rows in each batch. At the end of each batch, the rows 
        /// in the batch are sent to the server.
        /// </summary>
        public int BatchSize
        {
            get
            {
                return (int)Utils.GetProperty(this.bulkLoader, "BatchSize");
            }
            set
            {
                Utils.SetProperty(this.bulkLoader, "BatchSize", value);
            }
        }

        /// <summary>
        /// Gets or sets the number of seconds for the operation to complete before it times 
        /// out.
        /// </summary>
        public int BulkCopyTimeout
        {
            get
            {
                return (int)Utils.GetProperty(this.bulkLoader, "BulkCopyTimeout");
            }
            set
            {
                Utils.SetProperty(this.bulkLoader, "BulkCopyTimeout", value);
            }
        }

        public List<DB2Error> Errors
        {
            get
            {
                // Each provider error object is wrapped in a DB2Error, and a new list is built on
                // every read.
                ICollection collection = (ICollection)Utils.GetProperty(this.bulkLoader, "Errors");
                List<DB2Error> list = new List<DB2Error>();
                foreach (Object err in collection)
                {
                    list.Add(new DB2Error(err));
                }
                return list;
            }
        }
    }
}
