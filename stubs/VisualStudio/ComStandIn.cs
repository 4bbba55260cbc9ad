// Stand-in helper for Visual Studio's COM objects: an interface object whose calls go to the same-named methods of a plain class.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace VisualStudio
{
    /// <summary>
    /// Makes an object of a Visual Studio interface from a class that has only the members called: a call is
    /// handed to the class's public method of the same name and parameter count (properties as get_X/set_X,
    /// events as add_X/remove_X); any other member throws NotImplementedException.
    /// </summary>
    public sealed class ComStandIn : RealProxy, IRemotingTypeInfo
    {
        readonly object target;
        readonly Type[] interfaces;

        ComStandIn(Type type, object target, Type[] more) : base(type)
        {
            this.target = target;
            interfaces = new[] { type }.Concat(more).ToArray();
        }

        public static T Create<T>(object target, params Type[] moreInterfaces)
        {
            return (T)new ComStandIn(typeof(T), target, moreInterfaces).GetTransparentProxy();
        }

        /// <summary>The plain class behind an object made here, or null.</summary>
        public static object TargetOf(object standIn)
        {
            return RemotingServices.IsTransparentProxy(standIn) ? (RemotingServices.GetRealProxy(standIn) as ComStandIn)?.target : null;
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var args = call.Args;
            var method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == call.MethodName && m.GetParameters().Length == args.Length);
            if (method == null)
                return new ReturnMessage(new NotImplementedException(call.MethodBase.DeclaringType.Name + "." + call.MethodName + " is not part of the Visual Studio stand-in"), call);
            try
            {
                var result = method.Invoke(target, args);
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException e)
            {
                return new ReturnMessage(e.InnerException, call);
            }
        }

        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o)
        {
            return interfaces.Any(i => fromType.IsAssignableFrom(i)) || fromType.IsInstanceOfType(target);
        }
    }
}
