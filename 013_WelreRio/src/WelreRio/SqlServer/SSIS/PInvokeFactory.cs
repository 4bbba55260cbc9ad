using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using Jurassic.Library;
using System.Threading;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Builds one dynamic type per distinct native signature and wraps its method as a
    /// script-engine function; results are cached for the life of the process and shared by every
    /// engine.
    /// </summary>
    public class PInvokeFactory
    {
        private static readonly object lockObj = new object();
        private static AssemblyBuilder asmBuilder;
        private static ModuleBuilder modBuilder;
        private static Dictionary<string, FunctionInstance> pInvokeCache = new Dictionary<string, FunctionInstance>();
        private static Type scriptFunctionTypeType;
        private static ConstructorInfo scriptFunctionRealConstructor;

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

            // HACK: All these additional CLR classes are due to the constructor being inaccessible.
            // If the constructor was public, if would be the one line:
            //      new ScriptFunctionClr.ScriptFunction(this.InstancePrototype, method, false) as FunctionInstance;

            string jurassicAssemblyName = typeof(ScriptEngine).Assembly.FullName;
            // The engine's wrapper-building and function types are not public, so they are looked
            // up by name in the engine's own assembly; a null here means the type name no longer
            // matches that assembly.
            scriptFunctionTypeType = Type.GetType("Jurassic.ScriptFunctionTypeBuilder, " + jurassicAssemblyName);

            Type scriptFunctionTypeClr = Type.GetType("Jurassic.Library.ScriptFunctionClr, " + jurassicAssemblyName);
            Type objectInstanceType = Type.GetType("Jurassic.Library.ObjectInstance, " + jurassicAssemblyName);

            // Non-public instance constructor taking the prototype and the built method wrapper;
            // the parameter types must match exactly or this stays null and every later wrapper
            // call fails.
            scriptFunctionRealConstructor = scriptFunctionTypeClr.GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null,
                new Type[] { typeof(ObjectInstance), objectInstanceType }, null);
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
                if (!pInvokeCache.ContainsKey(id))
                {
                    pInvokeCache[id] = createPInvoke(scriptEngine, id, name, dllName, attributes,
                        callingConvention, returnType, parameterTypes, nativeCallConv, nativeCharSet);
                }
            }

            // Read outside the lock; the entry was added under the lock above and cache entries
            // are never removed.
            return pInvokeCache[id];
        }

        /// <summary>
        /// The cache key is used as the type name, so every distinct key yields a new type in the
        /// shared module.
        /// </summary>
        private static FunctionInstance createPInvoke(ScriptEngine scriptEngine, string id, string name, string dllName,
            MethodAttributes attributes, CallingConventions callingConvention, Type returnType, Type[] parameterTypes,
            CallingConvention nativeCallConv = CallingConvention.Winapi, CharSet nativeCharSet = CharSet.Auto)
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

            var methodInfo = typeBuilder.CreateType().GetMethod(name);
            // Wraps the native method in the engine's internal type so the constructor below can
            // accept it.
            var methodReal = Activator.CreateInstance(scriptFunctionTypeType, new object[] { methodInfo });

            // The equivalent of:  return new ScriptFunction(this.InstancePrototype, scriptFunction)
            return scriptFunctionRealConstructor.Invoke(new object[] { ((FunctionInstance)scriptEngine.Function).InstancePrototype, methodReal }) as FunctionInstance;
        }
    }

}
