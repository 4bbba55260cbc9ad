/*
 * Drives the Informix provider's bulk copy class through reflection, so this code needs no
 * compile-time reference to that provider. The type is found in the same assembly as the
 * connection's runtime type. Its properties, mappings and WriteToServer are reached by member name
 * through Utils helpers or InvokeMember, and provider error objects are wrapped in IfxError.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class IfxBulkCopy : IDisposable
    {
        public IfxBulkCopy(DbConnection conn)
        {
            _conn = conn;
            try
            {
                // The type name is completed with the connection's assembly full name, so it loads
                // from whichever provider assembly created the connection.
                Type t = Type.GetType("IBM.Data.Informix.IfxBulkCopy, " + conn.GetType().Assembly.FullName);
                if (t == null)
                    throw new Exception(Res.Common.InvalidConnection);

                // Looks for a constructor whose parameter is exactly the connection's runtime
                // type. Any failure here, including the InvalidConnection exception above, reaches
                // the caller as the generic message with the original as its inner exception.
                ConstructorInfo ci = t.GetConstructor(new Type[] { conn.GetType() });
                _bc = (IDisposable)ci.Invoke(new object[] { conn });
            }
            catch (Exception ex)
            {
                throw new Exception("Unhandled exception. Check that the installed version is supported. Compatibility tested for version 9.60 - 10.0", ex);
            }
        }

        /// <summary>
        /// Clearing the field makes a second Dispose do nothing.
        /// </summary>
        public void Dispose()
        {
            if (_bc != null)
            {
                _bc.Dispose();
                _bc = null;
            }
        }

        public void WriteToServer(IDataReader reader)
        {
            try
            {
                // InvokeMember wraps exceptions thrown by the target in TargetInvocationException,
                // so the catch rethrows the inner provider exception instead.
                _bc.GetType().InvokeMember("WriteToServer", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, _bc, new object[] { reader });
            }
            catch (Exception ex)
            {
                throw ex.InnerException;
            }
        }

        public void AddMapping(int destCol, string srcCol)
        {
            CollectionBase mappings = (CollectionBase)Utils.GetProperty(_bc, "ColumnMappings");
            // Adds a mapping from the destination column ordinal to the source column name.
            mappings.GetType().InvokeMember("Add", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, mappings, new object[] { destCol, srcCol });
        }

        public DbConnection Connection
        {
            get
            {
                return _conn;
            }
        }

        public string DestinationTableName
        {
            get
            {
                return (string)Utils.GetProperty(_bc, "DestinationTableName");
            }
            set
            {
                Utils.SetProperty(_bc, "DestinationTableName", value);
            }
        }

        public int BatchSize
        {
            get
            {
                return (int)Utils.GetProperty(_bc, "BatchSize");
            }
            set
            {
                Utils.SetProperty(_bc, "BatchSize", value);
            }
        }

        public int BulkCopyTimeout
        {
            get
            {
                return (int)Utils.GetProperty(_bc, "BulkCopyTimeout");
            }
            set
            {
                Utils.SetProperty(_bc, "BulkCopyTimeout", value);
            }
        }

        public List<IfxError> Errors
        {
            get
            {
                // A new list is built on every read, copying whatever errors the provider holds at
                // that moment.
                ICollection col = (ICollection)Utils.GetProperty(_bc, "Errors");
                List<IfxError> res = new List<IfxError>();
                foreach (object o in col)
                {
                    res.Add(new IfxError(o));
                }
                return res;
            }
        }

        private DbConnection _conn;
        private IDisposable _bc;
    }
}
