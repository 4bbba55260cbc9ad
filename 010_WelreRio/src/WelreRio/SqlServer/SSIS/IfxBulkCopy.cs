/*
 * Wraps the Informix provider's bulk-copy object, which is created by reflection so this code
 * needs no compile-time reference to that provider. The constructor creates the wrapped object
 * once. Every later member forwards to it by member name, through reflection or the Utils property
 * helpers. Callers set the destination table and mappings, call WriteToServer, then dispose.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS {
	class IfxBulkCopy : IDisposable {
		private DbConnection m_connection;
		private IDisposable m_wrapped;

		public IfxBulkCopy(DbConnection connection) {
			m_connection = connection;
			try {
				// Qualifying the type name with the connection's assembly full name loads the
				// bulk-copy type from the same provider assembly that created the connection.
				Type bulkCopyType = Type.GetType("IBM.Data.Informix.IfxBulkCopy, " +
					connection.GetType().Assembly.FullName);
				if (bulkCopyType == null)
					throw new Exception(Res.Common.InvalidConnection);

				// The constructor is matched on the connection's runtime type. A missing type or a
				// missing constructor ends in the catch below, so callers see one wrapping
				// exception.
				ConstructorInfo ce = bulkCopyType.GetConstructor(new Type[] { connection.GetType() });
				m_wrapped = (IDisposable)ce.Invoke(new object[] { connection });
			}
			catch (Exception ex) {
				throw new Exception("Failed to initialize bulk-load support.", ex);
			}
		}

		#region IDisposable Members

		public void Dispose() {
			if (m_wrapped != null) {
				m_wrapped.Dispose();
				// Clearing the field makes a second Dispose call do nothing.
				m_wrapped = null;
			}
		}
		
		#endregion

		public void WriteToServer(IDataReader reader) {
			try {
				m_wrapped.GetType().InvokeMember("WriteToServer",
					(BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public),
					null, m_wrapped, new object[] { reader });
			}
			catch (Exception ex) {
				// InvokeMember wraps exceptions thrown by the target in a
				// TargetInvocationException, so rethrowing the inner exception surfaces the
				// provider's own error.
				throw ex.InnerException;
			}
		}

		public void AddMapping(int sourceColumnIndex, string destinationColumn) {
			CollectionBase collection = (CollectionBase)Utils.GetProperty(this.m_wrapped, "ColumnMappings");
			collection.GetType().InvokeMember("Add", (BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public),
				null, collection, new object[] { sourceColumnIndex, destinationColumn });
		}

		public DbConnection Connection {
			get { return m_connection; }
		}

		public string DestinationTableName {
			get { return (string)Utils.GetProperty(m_wrapped, "DestinationTableName"); }
			set { Utils.SetProperty(m_wrapped, "DestinationTableName", value); }
		}

		public int BatchSize {
			get { return (int)Utils.GetProperty(m_wrapped, "BatchSize"); }
			set { Utils.SetProperty(m_wrapped, "BatchSize", value); }
		}

		public int BulkCopyTimeout {
			get { return (int)Utils.GetProperty(m_wrapped, "BulkCopyTimeout"); }
			set { Utils.SetProperty(m_wrapped, "BulkCopyTimeout", value); }
		}

		public ICollection Errors {
			get { return (ICollection)Utils.GetProperty(m_wrapped, "Errors"); }
		}
	}
}
