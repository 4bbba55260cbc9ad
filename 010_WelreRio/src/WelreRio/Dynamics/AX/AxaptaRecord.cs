/*
 * Wraps a connector record object. The constructor resolves its field accessors, Next,
 * ExecuteStmt, Found and Call by reflection once per instance and caches them in fields. Each
 * forwarding method invokes the cached member on the wrapped object and rethrows the inner
 * exception that reflection wraps around connector errors. Axapta.ExecuteStmt reaches the raw
 * object through Wrapped.
 */
using System;
using System.Reflection;

namespace WelreRio.Dynamics.AX
{
    public class AxaptaRecord : IDisposable
    {
        private IDisposable m_wrapped;
        private MethodInfo m_getField;
        private MethodInfo m_setField;
        private MethodInfo m_next;
        private MethodInfo m_executeStmt;
        private PropertyInfo m_found;
        private MethodInfo m_call;

        public AxaptaRecord(IDisposable wrapped)
        {
            m_wrapped = wrapped;

            Type type = m_wrapped.GetType();
            // get_Field and set_Field are the accessor methods of the connector's indexed Field
            // property, fetched by their exact parameter types.
            m_getField = type.GetMethod("get_Field", new Type[] {typeof(string)});
            m_setField = type.GetMethod("set_Field", new Type[] { typeof(string), typeof(object) });
            // Next and ExecuteStmt are fetched by name alone, with no parameter-type list.
            m_next = type.GetMethod("Next");
            m_executeStmt = type.GetMethod("ExecuteStmt");
            m_found = type.GetProperty("Found");

            m_call = type.GetMethod("Call", new Type[] { typeof(string), typeof(object[]) });
        }

        public void Dispose()
        {
            if (m_wrapped != null)
            {
                m_wrapped.Dispose();
                m_wrapped = null;
            }
        }

        public object get_Field(string fieldName)
        {
            try
            {
                return m_getField.Invoke(m_wrapped, new object[] { fieldName });
            }
            catch (Exception e)
            {
                throw e.InnerException;
            }
        }

        public void set_Field(string fieldName, object value)
        {
            try
            {
                m_setField.Invoke(m_wrapped, new object[] { fieldName, value });
            }
            catch (Exception e)
            {
                throw e.InnerException;
            }
        }

        public bool Next()
        {
            try
            {
                // The connector's result comes back boxed and is unboxed to bool here.
                return (bool)m_next.Invoke(m_wrapped, new object[] { });
            }
            catch (Exception e)
            {
                throw e.InnerException;
            }
        }

        public void ExecuteStmt(string statement)
        {
            try
            {
                m_executeStmt.Invoke(m_wrapped, new object[] { statement });
            }
            catch (Exception e)
            {
                throw e.InnerException;
            }
        }

        public object Call(string methodName, params object[] paramList)
        {
            try
            {
                return m_call.Invoke(m_wrapped, new object[] { methodName, paramList });
            }
            catch (Exception e)
            {
                throw e.InnerException;
            }
        }

        public bool Found
        {
            get
            {
                // Found is read through the property's getter with no index arguments.
                return (bool)m_found.GetValue(m_wrapped, null);
            }
        }

        public object Wrapped
        {
            get
            {
                return m_wrapped;
            }
        }
    }
}
