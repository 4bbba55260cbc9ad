/*
 * Wraps a bulk-copy object from the connection's provider assembly and reaches it only through
 * reflection. The constructor finds that class and its CLOB and BLOB stream types by name in the
 * assembly of the connection's type. Properties, column mappings and WriteToServer are then
 * forwarded by member name to the wrapped instance. Dispose releases that instance and clears it.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class
	OracleBulkCopy : System.IDisposable
	{
		private DbConnection m_connection;
		private IDisposable m_odp;
		private ConstructorInfo ciClob;
		private ConstructorInfo ciBlob;

		public OracleBulkCopy(DbConnection con)
		{
			m_connection = con;

			// Any failure here, including the invalid-connection exception and a missing type,
			// reaches the caller wrapped in one exception with the NoODP message.
			try
			{
				Type t = Type.GetType("OracleInternal.ServiceObjects.OracleBulkCopy,"+con.GetType().Assembly.FullName);

				if (t==null)
					throw new Exception(Res.Common.InvalidConnection);

				ConstructorInfo ci = t.GetConstructor(new Type[]{con.GetType()});

				m_odp = (IDisposable)ci.Invoke(new object[]{con});

				Type tClob = Type.GetType("OracleInternal.Network.ClobStream,"+con.GetType().Assembly.FullName);
				ciClob = tClob.GetConstructor(new Type[]{con.GetType()});

				Type tBlob = Type.GetType("OracleInternal.Network.BlobStream,"+con.GetType().Assembly.FullName);
				ciBlob = tBlob.GetConstructor(new Type[]{con.GetType()});
			}
			catch(Exception ex)
			{
				throw new Exception(Res.Common.NoODP,ex);
			}
		}

		public void Dispose()
		{
			if (m_odp != null)
			{
				m_odp.Dispose();
				m_odp = null;
			}
		}

		public void WriteToServer(IDataReader reader)
		{
			try
			{
				// InvokeMember wraps exceptions thrown by the target in TargetInvocationException,
				// so the catch rethrows the inner one to give callers the provider's own error.
				m_odp.GetType().InvokeMember("WriteToServer", System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.InvokeMethod,
					null, m_odp, new object[]{reader});
			}
			catch(Exception ex)
			{
				throw ex.InnerException;
			}
		}

		/// <summary>
		/// Maps a source column ordinal to a destination column name by calling Add on the wrapped
		/// ColumnMappings collection.
		/// </summary>
		public void AddMapping(int nSource, string sDestination)
		{
			CollectionBase im = (CollectionBase)Utils.GetProperty(m_odp, "ColumnMappings");

			im.GetType().InvokeMember("Add", System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.InvokeMethod,
				null, im, new object[]{nSource,sDestination});
		}

		/// <summary>
		/// Each call builds a new stream on the same connection with the constructor found during
		/// construction.
		/// </summary>
		public Stream NewClob()
		{
			return (Stream)ciClob.Invoke(new object[]{Connection});
		}

		public Stream NewBlob()
		{
			return (Stream)ciBlob.Invoke(new object[]{Connection});
		}

		public DbConnection Connection
		{
			get	{ return m_connection; }
		}

		public string DestinationTableName
		{
			get	{ return (string)Utils.GetProperty(m_odp, "DestinationTableName"); }
			set	{ Utils.SetProperty(m_odp, "DestinationTableName", value); }
		}

		public string DestinationPartitionName
		{
			get	{ return (string)Utils.GetProperty(m_odp, "DestinationPartitionName"); }
			set	{ Utils.SetProperty(m_odp, "DestinationPartitionName", value); }
			}

		public int BatchSize
		{
			get { return (int)Utils.GetProperty(m_odp, "BatchSize");  }
			set { Utils.SetProperty(m_odp, "BatchSize",value);  }
		}

		public int BulkCopyTimeout
		{
			get { return (int)Utils.GetProperty(m_odp, "BulkCopyTimeout");  }
			set { Utils.SetProperty(m_odp, "BulkCopyTimeout",value);  }
		}

		/// <summary>
		/// Builds a delegate that calls a constructor of DeclaringType, public or not; the dynamic
		/// method is owned by DeclaringType and skips visibility checks, so it can reach non-public
		/// constructors.
		/// </summary>
		internal static object CreateDynamicConstructor(Type DeclaringType, Type DelegateType, Type[] ParamTypes)
		{
			ConstructorInfo ci = DeclaringType.GetConstructor(
				BindingFlags.NonPublic|BindingFlags.Public|BindingFlags.Instance,
				null,
				ParamTypes==null?Type.EmptyTypes:ParamTypes,
				null);

			if (ci == null)
				throw new ApplicationException(string.Format(Res.OracleBulkCopy.NoPublicConstructor,DeclaringType));

			DynamicMethod m = new DynamicMethod("__", MethodAttributes.FamANDAssem|MethodAttributes.Family|MethodAttributes.Static,
				CallingConventions.Standard, typeof(Object), ParamTypes, DeclaringType, true);

			ILGenerator il = m.GetILGenerator();

			int l = ParamTypes==null?0:ParamTypes.Length;
			// For ParamTypes {DbConnection} this emits Ldarg 0 and then Newobj and Ret, so the
			// delegate's single argument goes straight to the constructor and the new object is
			// returned.
			for (int i=0;i<l;i++)
			{
				il.Emit(OpCodes.Ldarg,(short)i);
			}
			il.Emit(OpCodes.Newobj,ci);
			il.Emit(OpCodes.Ret);

			return m.CreateDelegate(DelegateType);
		}
	}
}
