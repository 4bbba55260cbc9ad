/*
 * Wraps the Oracle provider's bulk-copy class through reflection, so this code needs no
 * compile-time reference to that provider. The constructor finds the provider's bulk-copy, CLOB
 * and BLOB types in the connection's own assembly and keeps one bulk-copy instance. The
 * properties, AddMapping and WriteToServer forward to that instance by member name. A caller sets
 * the destination and mappings, calls WriteToServer, then disposes. CreateDynamicConstructor
 * separately emits IL for a constructor delegate.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Collections;

namespace WelreRio.SqlServer.SSIS {
    internal class OracleBulkCopy : IDisposable  {

        private DbConnection m_connection;
        private IDisposable m_wrapped;

        private ConstructorInfo m_clobCI;
        private ConstructorInfo m_blobCI;

        public OracleBulkCopy(DbConnection connection) {
            m_connection = connection;
            try {
                // The type name is qualified with the connection's assembly name, so the lookup
                // returns null unless that assembly defines the type.
                Type t = Type.GetType("Oracle.DataAccess.Client.OracleBulkCopy, " + connection.GetType().Assembly.FullName);
                if (t == null) throw new Exception(Res.Common.InvalidConnection);
                ConstructorInfo ci = t.GetConstructor(new Type[] { connection.GetType() });
                m_wrapped = (IDisposable)ci.Invoke(new object[] { connection });

                Type clobType = Type.GetType("Oracle.DataAccess.Types.OracleClob, " + connection.GetType().Assembly.FullName);
                // If a LOB type is not found, GetConstructor is called on null and throws; the
                // catch below turns that, like every failure here, into one initialization
                // exception.
                m_clobCI = clobType.GetConstructor(new Type[] { connection.GetType() });
                Type blobType = Type.GetType("Oracle.DataAccess.Types.OracleBlob, " + connection.GetType().Assembly.FullName);
                m_blobCI = blobType.GetConstructor(new Type[] { connection.GetType() });
            }
            catch (Exception Ex) {
                throw new Exception("Failed to initialize bulk-load support.", Ex);
            }
        }

        public void Dispose() {
            // Clearing the field makes a second Dispose do nothing.
            if (m_wrapped != null) {
                m_wrapped.Dispose();
                m_wrapped = null;
            }
        }

        public void WriteToServer(IDataReader reader) {
            try {
                m_wrapped.GetType().InvokeMember(
                    "WriteToServer",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod,
                    null,
                    m_wrapped,
                    new object[] { reader }
                );
            }
            catch (Exception Ex) {
                // InvokeMember wraps an exception from the invoked method in a
                // TargetInvocationException; rethrowing the inner one lets callers catch the
                // provider's own exception type.
                throw Ex.InnerException;
            }
        }

        public void AddMapping(int sourceColumnIndex, string destinationColumn) {
            // Add is invoked by name, so the provider's (int, string) overload is chosen at run
            // time, mapping a source ordinal such as 0 to a destination column name.
            CollectionBase collection = (CollectionBase)Utils.GetProperty(m_wrapped, "ColumnMappings");
            collection.GetType().InvokeMember(
                "Add",
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod,
                null,
                collection,
                new object[] { sourceColumnIndex, destinationColumn }
            );
        }

        public Stream NewClob() {
            // Each call builds a new LOB on the stored connection; the cast requires the
            // provider's LOB type to derive from Stream.
            return (Stream)m_clobCI.Invoke(new object[] { Connection });
        }

        public Stream NewBlob() {
            return (Stream)m_blobCI.Invoke(new object[] { Connection });
        }

        public DbConnection Connection {
            get {
                return m_connection;
            }
        }

        public string DestinationTableName {
            get {
                return (string)Utils.GetProperty(m_wrapped, "DestinationTableName");
            }
            set {
                Utils.SetProperty(m_wrapped, "DestinationTableName", value);
            }
        }

        public string DestinationPartitionName {
            get {
                return (string)Utils.GetProperty(m_wrapped, "DestinationPartitionName");
            }
            set {
                Utils.SetProperty(m_wrapped, "DestinationPartitionName", value);
            }
        }

        public int BatchSize {
            get {
                return (int)Utils.GetProperty(m_wrapped, "BatchSize");
            }
            set {
                Utils.SetProperty(m_wrapped, "BatchSize", value);
            }
        }

        public int BulkCopyTimeout {
            get {
                return (int)Utils.GetProperty(m_wrapped, "BulkCopyTimeout");
            }
            set {
                Utils.SetProperty(m_wrapped, "BulkCopyTimeout", value);
            }
        }

        #region Dynamic constructors

        /// <summary>
        /// Creates a delegate that constructs an instance of the specified type
        /// by dynamically generating the exact IL needed.
        /// </summary>
        /// <param name="type">The Type to construct.</param>
        /// <param name="delegateType">The constructor delegate.</param>
        /// <param name="parameters">The parameter types.</param>
        /// <returns>An instance of the specified delegate type.</returns>
        internal static object CreateDynamicConstructor(Type type, Type delegateType, Type[] parameters) {
            // NonPublic lets internal or private constructors be found too.
            ConstructorInfo ci = type.GetConstructor(
                BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance,
                null,
                parameters ?? Type.EmptyTypes,
                null
            );
            if (ci == null)
                throw new ApplicationException(string.Format("Constructor not found for type {0}.", type));

            // Making the target type the owner, with skipVisibility true, lets the emitted code
            // call a non-public constructor.
            DynamicMethod dm = new DynamicMethod("DynamicConstructor", MethodAttributes.Static | MethodAttributes.Public, CallingConventions.Standard, typeof(object), parameters, type, true);
            ILGenerator il = dm.GetILGenerator();

            var pCount = parameters.Length;
            // Pushes arguments 0 to n-1 in order, so for parameters {string, int} the delegate's
            // first argument becomes the constructor's first.
            for (int i = 0; i < pCount; i++)
                il.Emit(OpCodes.Ldarg, (short)i);
            il.Emit(OpCodes.Newobj, ci);
            il.Emit(OpCodes.Ret);
            // delegateType must take the given parameter types and return object, or
            // CreateDelegate throws.
            return dm.CreateDelegate(delegateType);
        }

        #endregion
    }
}
