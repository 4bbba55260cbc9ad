// Stand-in for the XML-RPC.NET client: the licence server it would reach is not served, so every call is refused.
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace CookComputing.XmlRpc
{
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
    public class XmlRpcUrlAttribute : Attribute
    {
        public XmlRpcUrlAttribute(string uri) { Uri = uri; }
        public string Uri { get; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class XmlRpcMethodAttribute : Attribute
    {
        public XmlRpcMethodAttribute(string method) { Method = method; }
        public string Method { get; }
    }

    // Serializable: the refusal travels back through the remoting proxy.
    [Serializable]
    public class XmlRpcFaultException : Exception
    {
        public XmlRpcFaultException(int faultCode, string faultString) : base(faultString)
        {
            FaultCode = faultCode;
            FaultString = faultString;
        }
        protected XmlRpcFaultException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            FaultCode = info.GetInt32(nameof(FaultCode));
            FaultString = info.GetString(nameof(FaultString));
        }
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(FaultCode), FaultCode);
            info.AddValue(nameof(FaultString), FaultString);
        }
        public int FaultCode { get; }
        public string FaultString { get; }
    }

    public static class XmlRpcProxyGen
    {
        public static T Create<T>()
        {
            return (T)new RefusingProxy(typeof(T)).GetTransparentProxy();
        }

        private class RefusingProxy : RealProxy
        {
            public RefusingProxy(Type type) : base(type) { }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var method = ((MethodInfo)call.MethodBase).GetCustomAttribute<XmlRpcMethodAttribute>();
                var name = method != null ? method.Method : call.MethodName;
                return new ReturnMessage(new XmlRpcFaultException(1, "licence server refused " + name), call);
            }
        }
    }
}
