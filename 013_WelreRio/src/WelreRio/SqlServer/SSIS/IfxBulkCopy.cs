/*
 * Drives a bulk-copy type found by name in the same assembly as the given connection's type.
 * Reflection handles construction, property access, column mappings and the write call, so no
 * compile-time reference to that provider is needed. The constructor must succeed before any other
 * member is used, and Dispose leaves the instance unusable.
 */
namespace WelreRio.SqlServer.SSIS
{
	internal sealed class IfxBulkCopy : System.IDisposable
	{
		private System.Data.Common.DbConnection connection;

		/// <summary>
		/// The reflected bulk-copy instance; it is null after Dispose, at which point the accessors
		/// and WriteToServer can no longer work.
		/// </summary>
		private System.IDisposable bulkCopy;

		public System.Data.Common.DbConnection Connection
		{
			get
			{
				return this.connection;
			}
		}

		public string DestinationTableName
		{
			get
			{
				return (string)Utils.GetProperty(this.bulkCopy, af.S.A.bme(-516183748));
			}
			set
			{
				Utils.SetProperty(this.bulkCopy, af.S.A.bme(-516183748), value);
			}
		}

		public int BatchSize
		{
			get
			{
				return (int)Utils.GetProperty(this.bulkCopy, af.S.A.bme(-516183706));
			}
			set
			{
				Utils.SetProperty(this.bulkCopy, af.S.A.bme(-516183706), value);
			}
		}

		public int BulkCopyTimeout
		{
			get
			{
				return (int)Utils.GetProperty(this.bulkCopy, af.S.A.bme(-516183786));
			}
			set
			{
				Utils.SetProperty(this.bulkCopy, af.S.A.bme(-516183786), value);
			}
		}

		public System.Collections.Generic.List<IfxError> Errors
		{
			get
			{
				// Builds a new list on each read, wrapping each provider error object in an
				// IfxError; changes to the list do not reach the provider.
				System.Collections.ICollection errors = (System.Collections.ICollection)Utils.GetProperty(this.bulkCopy, af.S.A.bme(-516218787));
				System.Collections.Generic.List<IfxError> result = new System.Collections.Generic.List<IfxError>();
				foreach (object current in errors)
				{
					result.Add(new IfxError(current));
				}
				return result;
			}
		}

		public IfxBulkCopy(System.Data.Common.DbConnection connection)
		{
			this.connection = connection;
			try
			{
				// The type name is prefixed to the connection assembly's full name to form an
				// assembly-qualified name, so the bulk-copy type comes from the same provider
				// assembly as the connection.
				System.Type type = System.Type.GetType(af.S.A.bme(-516247209) + connection.GetType().Assembly.FullName);
				if (type == null)
				{
					// Type.GetType returns null instead of throwing when the type is absent; this
					// turns that case into an exception, which the catch below wraps like any
					// other failure.
					throw new System.Exception(Res.Common.InvalidConnection);
				}
				// Requires a public constructor that takes exactly the connection's runtime type;
				// if none exists, constructor is null, Invoke throws, and that error is wrapped as
				// well.
				System.Reflection.ConstructorInfo constructor = type.GetConstructor(new System.Type[]{connection.GetType()});
				this.bulkCopy = (System.IDisposable)constructor.Invoke(new object[]{connection});
			}
			catch (System.Exception ex)
			{
				throw new System.Exception(af.S.A.bme(-516202031), ex);
			}
		}

		public void Dispose()
		{
			if (this.bulkCopy != null)
			{
				this.bulkCopy.Dispose();
				this.bulkCopy = null;
			}
		}

		public void WriteToServer(System.Data.IDataReader reader)
		{
			try
			{
				this.bulkCopy.GetType().InvokeMember(af.S.A.bme(-516202001), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, this.bulkCopy, new object[]{reader});
			}
			catch (System.Exception ex)
			{
				// InvokeMember wraps the provider's exception in a TargetInvocationException;
				// rethrowing the inner one gives callers the provider's own error.
				throw ex.InnerException;
			}
		}

		public void AddMapping(int sourceColumn, string destinationColumn)
		{
			// Reads the mapping collection from the bulk-copy object and invokes its add method
			// with a source column ordinal and a destination column name.
			System.Collections.CollectionBase collectionBase = (System.Collections.CollectionBase)Utils.GetProperty(this.bulkCopy, af.S.A.bme(-516202093));
			collectionBase.GetType().InvokeMember(af.S.A.bme(-516173533), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, collectionBase, new object[]{sourceColumn, destinationColumn});
		}
	}
}
