/*
 * Drives a Dynamics AX Business Connector .NET session through reflection alone, with no
 * compile-time reference to the connector assembly. The assembly constructor creates the
 * connector's Axapta class and records its AxaptaRecord type. Every public call then goes through
 * _ExecuteMethod, which invokes the public method of the same name on the wrapped object. Objects
 * and records created by the session come back wrapped in AxaptaObject and AxaptaRecord, whose
 * Wrapped property gives ExecuteStmt the raw connector object. After Dispose the wrapped reference
 * is null.
 */
using System;
using System.Reflection;
using System.Net;

namespace WelreRio.Dynamics.AX
{
    public class Axapta : IDisposable
    {
        /// <summary>
        /// The connector session object. It is null once Dispose has run, so a second Dispose does
        /// nothing.
        /// </summary>
        private IDisposable m_wrapped;
        /// <summary>
        /// The connector's record type, which ExecuteStmt uses to build an array the connector
        /// method accepts. Only the assembly constructor sets it.
        /// </summary>
        private Type m_recordType;

        /// <summary>
        /// Chains to the assembly constructor so that m_recordType comes from the assembly defining
        /// the wrapped object, then makes the given object the wrapped session.
        /// </summary>
        public Axapta(IDisposable wrapped) : this(wrapped.GetType().Assembly)
        {
            m_wrapped = wrapped;
        }

        public Axapta(Assembly asm)
        {
            // The session class is found by its full name and built with its public parameterless
            // constructor.
            Type axaptaType = asm.GetType("Microsoft.Dynamics.BusinessConnectorNet.Axapta");
            ConstructorInfo axaptaCtor = axaptaType.GetConstructor(new Type[] { });
            m_wrapped = (IDisposable)axaptaCtor.Invoke(new object[] { });
            m_recordType = asm.GetType("Microsoft.Dynamics.BusinessConnectorNet.AxaptaRecord");
        }

        public void Dispose()
        {
            if (m_wrapped != null)
            {
                m_wrapped.Dispose();
                m_wrapped = null;
            }
        }

        public void LogonAs(string user, string domain, NetworkCredential bcProxyCredentials, string company, string language, string objectServer, string configuration)
        {
            _ExecuteMethod("LogonAs", new object[] { user, domain, bcProxyCredentials, company, language, objectServer, configuration });
        }

        public AxaptaObject CreateAxaptaObject(string className, params object[] paramList)
        {
            // The class name and the whole paramList go as two arguments, matching a method that
            // takes a string and an object array. CallStaticClassMethod, by contrast, spreads its
            // parameters.
            IDisposable wrapped = (IDisposable)_ExecuteMethod("CreateAxaptaObject", new object[] { className, paramList });
            return new AxaptaObject(wrapped);
        }

        public AxaptaRecord CreateAxaptaRecord(string recordName)
        {
            IDisposable wrapped = (IDisposable)_ExecuteMethod("CreateAxaptaRecord", new object[] { recordName });
            return new AxaptaRecord(wrapped);
        }

        public void ExecuteStmt(string statement, params AxaptaRecord[] paramList)
        {
            int length = paramList.Length;
            // The array is created with the connector's record element type rather than as
            // object[], so the argument matches the connector's parameter during binding. For
            // example, two records give a two-element array holding their Wrapped objects.
            Array arr = Array.CreateInstance(m_recordType, paramList.Length);
            for (int i = 0; i < length; i++)
            {
                arr.SetValue(paramList[i].Wrapped, i);
            }
            _ExecuteMethod("ExecuteStmt", new object[] { statement, arr });
        }

        public void TTSBegin()
        {
            _ExecuteMethod("TTSBegin", new object[] { });
        }

        public void TTSCommit()
        {
            _ExecuteMethod("TTSCommit", new object[] { });
        }

        public void TTSAbort()
        {
            _ExecuteMethod("TTSAbort", new object[] { });
        }

        public object CallStaticClassMethod(string className, string methodName, params object[] paramList)
        {
            object[] args = new object[] { className, methodName };
            // Arguments are flattened: ("Cls", "m", 5, "x") becomes the four-element array ["Cls",
            // "m", 5, "x"]. With null or no parameters, only the two names are passed.
            if ((paramList != null) && (paramList.Length > 0))
            {
                args = new object[2 + paramList.Length];
                args[0] = className;
                args[1] = methodName;
                paramList.CopyTo(args, 2);
            }
            return _ExecuteMethod("CallStaticClassMethod", args);
        }

        public object CallStaticRecordMethod(string recordName, string methodName, params object[] paramList)
        {
            object[] args = new object[] { recordName, methodName };
            if ((paramList != null) && (paramList.Length > 0))
            {
                args = new object[2 + paramList.Length];
                args[0] = recordName;
                args[1] = methodName;
                paramList.CopyTo(args, 2);
            }
            return _ExecuteMethod("CallStaticRecordMethod", args);
        }

        public object Wrapped
        {
            get
            {
                return m_wrapped;
            }
        }

        private object _ExecuteMethod(string method, params object[] paramList)
        {
            try
            {
                // InvokeMember binds by name against public instance methods. Reflection wraps
                // exceptions thrown inside the connector, so the catch rethrows the inner
                // exception and callers see the connector's own error.
                return m_wrapped.GetType().InvokeMember(method, BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, m_wrapped, paramList);
            }
            catch (Exception e)
            {
                throw e.InnerException;
            }
        }
    }
}
