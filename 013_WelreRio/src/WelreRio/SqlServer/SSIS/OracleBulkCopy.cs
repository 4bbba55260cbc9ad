/*
 * Drives the Oracle managed provider's bulk copy without referencing it at compile time. The
 * constructor looks up the provider's bulk copy, CLOB and BLOB types in the same assembly as the
 * given connection. The writing method, the column mapping method and every property then reach
 * the provider object through reflection by member name. The caller sets the destination and
 * mappings, writes a reader, then disposes. A separate helper emits IL for a delegate that calls a
 * chosen constructor.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;

namespace WelreRio.SqlServer.SSIS 
{
    internal sealed class OracleBulkCopy : IDisposable
    {
        private DbConnection m_connection;
        private IDisposable m_bulkCopy;
        private ConstructorInfo ctorClob;
        private ConstructorInfo ctorBlob;

        public OracleBulkCopy(DbConnection connection)
        {
            this.m_connection = connection;
            try
            {
                // The lookup uses the connection's own assembly name, so it matches whichever
                // provider build created the connection. A null result means that assembly has no
                // such type.
                Type type = Type.GetType("Oracle.ManagedDataAccess.Client.OracleBulkCopy, " + connection.GetType().Assembly.FullName);
                if (type == null)
                    throw new Exception(Res.Common.InvalidConnection);

                // The constructor must take exactly the connection's runtime type.
                ConstructorInfo ctor = type.GetConstructor(new[] { connection.GetType() });
                this.m_bulkCopy = (IDisposable)ctor.Invoke(new object[] { connection });

                Type c1 = Type.GetType("Oracle.ManagedDataAccess.Client.OracleClob, " + connection.GetType().Assembly.FullName);
                // Cached so that NewClob can build LOB objects on the same connection.
                this.ctorClob = c1.GetConstructor(new[] { connection.GetType() });

                Type c2 = Type.GetType("Oracle.ManagedDataAccess.Client.OracleBlob, " + connection.GetType().Assembly.FullName);
                this.ctorBlob = c2.GetConstructor(new[] { connection.GetType() });
            }
            catch (Exception e)
            {
                // Wraps any failure above, including the invalid-connection case, and keeps the
                // cause as the inner exception.
                throw new Exception(string.Format("Cannot create Oracle.ManagedDataAccess.Client.OracleBulkCopy type instance. Please make sure it exists and assembly can be loaded."), e);
            }
        }

        public void Dispose()
        {
            if (m_bulkCopy != null)
            {
                m_bulkCopy.Dispose();
                // Clearing the field makes any later Dispose call do nothing.
                m_bulkCopy = null;
            }
        }

        public void WriteToServer(IDataReader reader)
        {
            try
            {
                m_bulkCopy.GetType().InvokeMember("WriteToServer", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, m_bulkCopy, new object[] { reader });
            }
            catch(Exception ex)
            {
                // InvokeMember wraps an exception thrown by the provider in a
                // TargetInvocationException, so the provider's own exception is rethrown.
                throw ex.InnerException;
            }
        }

        public void AddMapping(int sourceColumnIndex, string destinationColumn)
        {
            var columnMappings = (CollectionBase)Utils.GetProperty(m_bulkCopy, "ColumnMappings");
            // Add is matched by reflection against an int index and a string column name.
            columnMappings.GetType().InvokeMember("Add", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, columnMappings, new object[] {sourceColumnIndex, destinationColumn});
        }

        public Stream NewClob()
        {
            // Each call returns a new CLOB bound to the wrapped connection, used as a Stream.
            return (Stream) this.ctorClob.Invoke(new object[] { this.Connection });
        }

        public Stream NewBlob()
        {
            return (Stream) this.ctorBlob.Invoke(new object[] { this.Connection });
        }

        #region Properties

        public DbConnection Connection
        {
            get { return m_connection; }
        }

        public string DestinationTableName
        {
            // Each property forwards to the provider property of the same name and casts the
            // result.
            get { return (string)Utils.GetProperty(m_bulkCopy, "DestinationTableName"); }
            set { Utils.SetProperty(m_bulkCopy, "DestinationTableName", value); }
        }

        public string DestinationPartitionName
        {
            get { return (string)Utils.GetProperty(m_bulkCopy, "DestinationPartitionName"); }
            set { Utils.SetProperty(m_bulkCopy, "DestinationPartitionName", value); }
        }

        public int BatchSize
        {
            get { return (int)Utils.GetProperty(m_bulkCopy, "BatchSize"); }
            set { Utils.SetProperty(m_bulkCopy, "BatchSize", value); }
        }

        public int BulkCopyTimeout
        {
            get { return (int)Utils.GetProperty(m_bulkCopy, "BulkCopyTimeout"); }
            set { Utils.SetProperty(m_bulkCopy, "BulkCopyTimeout", value); }
        }
        #endregion

        internal static object CreateDynamicConstructor(Type type, Type delegateType, Type[] parameterTypes)
        {
            // A null parameterTypes selects the parameterless constructor. Non-public constructors
            // are accepted as well.
            ConstructorInfo constructorInfo = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, parameterTypes ?? Type.EmptyTypes, null);
            if (constructorInfo == null)
            {
                throw new ApplicationException(string.Format("No compatible constructor was found in type {0}", type));
            }

            // The last argument skips visibility checks, so the emitted code can call a non-public
            // constructor of type.
            DynamicMethod dynMethod = new DynamicMethod("CreateInstance", MethodAttributes.Static | MethodAttributes.FamANDAssem | MethodAttributes.Family, CallingConventions.Standard, typeof(object), parameterTypes, type, true);
            ILGenerator ilGenerator = dynMethod.GetILGenerator();
            int length = parameterTypes == null ? 0 : parameterTypes.Length;
            for (int i = 0; i < length; i++)
            {
                // Pushes every argument in order. With parameterTypes { typeof(DbConnection) },
                // this emits Ldarg 0, then Newobj and Ret.
                ilGenerator.Emit(OpCodes.Ldarg, (short)i);
            }

            ilGenerator.Emit(OpCodes.Newobj, constructorInfo);
            ilGenerator.Emit(OpCodes.Ret);

            // delegateType must take parameterTypes and return object.
            return dynMethod.CreateDelegate(delegateType);
        }
    }
}
