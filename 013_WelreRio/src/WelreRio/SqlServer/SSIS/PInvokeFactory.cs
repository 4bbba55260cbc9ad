using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using Jurassic;
using Jurassic.Library;
using System.Threading;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Builds one dynamic type per distinct native signature and wraps its method as a
    /// script-engine function; the emitted method is cached for the life of the process and shared
    /// by every engine, while the function is bound to one engine and rebuilt for another.
    /// </summary>
    public class PInvokeFactory
    {
        private static readonly object lockObj = new object();
        private static AssemblyBuilder asmBuilder;
        private static ModuleBuilder modBuilder;
        private static Dictionary<string, FunctionInstance> pInvokeCache = new Dictionary<string, FunctionInstance>();
        private static Dictionary<string, MethodInfo> pInvokeMethods = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// Runs once per AppDomain; the dynamic assembly and module created here hold every
        /// generated wrapper type.
        /// </summary>
        static PInvokeFactory()
        {
            var currentThread = Thread.GetDomain();
            var an = new AssemblyName("WelreRio.SqlServer.SSIS.Jurassic.PInvoke.dll");
            asmBuilder = currentThread.DefineDynamicAssembly(an,
                AssemblyBuilderAccess.RunAndSave);

            modBuilder = asmBuilder.DefineDynamicModule("WelreRio.SqlServer.SSIS.Jurassic.PInvoke",
                "WelreRio.SqlServer.SSIS.Jurassic.PInvoke.dll", true);
        }

        public PInvokeFactory()
        { }

        /// <summary>
        /// Creates an instance of a class used for calling a specified native method.
        /// </summary>
        /// <param name="scriptEngine">The script engine.</param>
        /// <param name="name">The name of the method to call when the instance is invoked.</param>
        /// <param name="attributes">The code type of the method.</param>
        /// <param name="callingConvention">The calling convention of the method.</param>
        /// <returns>A function instance that wraps the method specified.</returns>
        public static FunctionInstance GetPInvokeFunction(ScriptEngine scriptEngine, string name, string dllName,
            MethodAttributes attributes, CallingConventions callingConvention, Type returnType, Type[] parameterTypes,
            CallingConvention nativeCallConv, CharSet nativeCharSet)
        {
            string id = string.Format("{0}@{1}:{2}", name, dllName, string.Join(".", parameterTypes.Select(a => a.AssemblyQualifiedName)));

            // Keeps two threads from defining the same type name twice, which the module builder
            // would reject.
            lock (lockObj)
            {
                FunctionInstance function;
                if (!pInvokeCache.TryGetValue(id, out function) || function.Engine != scriptEngine)
                {
                    function = createPInvoke(scriptEngine, id, name, dllName, attributes,
                        callingConvention, returnType, parameterTypes, nativeCallConv, nativeCharSet);
                    pInvokeCache[id] = function;
                }
                // Read inside the lock, so no other thread is adding an entry meanwhile.
                return function;
            }
        }

        private static FunctionInstance createPInvoke(ScriptEngine scriptEngine, string id, string name, string dllName,
            MethodAttributes attributes, CallingConventions callingConvention, Type returnType, Type[] parameterTypes,
            CallingConvention nativeCallConv = CallingConvention.Winapi, CharSet nativeCharSet = CharSet.Auto)
        {
            MethodInfo methodInfo;
            if (!pInvokeMethods.TryGetValue(id, out methodInfo))
            {
                methodInfo = definePInvokeMethod(id, name, dllName, attributes, callingConvention, returnType, parameterTypes,
                    nativeCallConv, nativeCharSet);
                pInvokeMethods[id] = methodInfo;
            }
            // The emitted method is reused across engines; the function is bound to this engine.
            // Script arguments are converted to the declared parameter types, the result back to a script value.
            return new ClrStubFunction(scriptEngine.Function.InstancePrototype, name, parameterTypes.Length, (engine, thisObject, args) =>
                TypeUtilities.WrapClrValues(engine, methodInfo.Invoke(null, parameterTypes.Select((t, i) => ConvertArgument(i < args.Length ? args[i] : null, t)).ToArray())));
        }

        /// <summary>
        /// The cache key is used as the type name, so every distinct key yields a new type in the
        /// shared module.
        /// </summary>
        private static MethodInfo definePInvokeMethod(string id, string name, string dllName,
            MethodAttributes attributes, CallingConventions callingConvention, Type returnType, Type[] parameterTypes,
            CallingConvention nativeCallConv, CharSet nativeCharSet)
        {
            TypeAttributes typeAttributes = TypeAttributes.Public;

            if (nativeCharSet == CharSet.Ansi)
            {
                typeAttributes |= TypeAttributes.NotPublic;
            }
            else if (nativeCharSet == CharSet.Unicode)
            {
                typeAttributes |= TypeAttributes.UnicodeClass;
            }
            else if (nativeCharSet == CharSet.Auto)
            {
                typeAttributes |= TypeAttributes.AutoClass;
            }

            var typeBuilder = modBuilder.DefineType(id, typeAttributes);
            var methodBuilder = typeBuilder.DefinePInvokeMethod(name, dllName, attributes, callingConvention, returnType,
                parameterTypes, nativeCallConv, nativeCharSet);
            // PreserveSig makes the native return value come back as is, without HRESULT
            // translation.
            methodBuilder.SetImplementationFlags(methodBuilder.GetMethodImplementationFlags() | MethodImplAttributes.PreserveSig);

            return typeBuilder.CreateType().GetMethod(name);
        }

        private static object ConvertArgument(object value, Type type)
        {
            value = TypeUtilities.UnwrapClrValues(value);
            return value is IConvertible && typeof(IConvertible).IsAssignableFrom(type) ? Convert.ChangeType(value, type) : value;
        }
    }

}
