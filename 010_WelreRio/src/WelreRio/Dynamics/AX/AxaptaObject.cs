/*
 * Wraps a connector object and forwards Call through a MethodInfo looked up once in the
 * constructor. Call unwraps reflection's exception wrapper so callers get the connector's
 * exception, and Dispose releases the wrapped object a single time.
 */
using System;
using System.Reflection;

namespace WelreRio.Dynamics.AX
{
    public class AxaptaObject : IDisposable
    {
        private IDisposable m_wrapped;
        private MethodInfo m_call;

        public AxaptaObject(IDisposable wrapped)
        {
            m_wrapped = wrapped;

            Type type = m_wrapped.GetType();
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

        public object Call(string methodName, params object[] paramList)
        {
            try
            {
                // The method name and the full parameter array go as the two arguments of
                // Call(string, object[]).
                return m_call.Invoke(m_wrapped, new object[] { methodName, paramList });
            }
            catch (Exception e)
            {
                throw e.InnerException;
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
