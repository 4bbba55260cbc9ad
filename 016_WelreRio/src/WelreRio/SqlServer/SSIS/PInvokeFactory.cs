/*
 * Emits P/Invoke methods at run time into one process-wide dynamic assembly and wraps each one as
 * a Jurassic script function, so script code can call exports of native DLLs. GetPInvokeFunction
 * builds a cache key from the name, DLL and parameter types. Under a single static lock it either
 * returns a cached function or asks CreateFunctionInstance for a new one. CreateFunctionInstance
 * reuses an already emitted method for the key when one exists. Both dictionaries and the module
 * builder are shared by all callers and are only touched inside that lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Threading;
using Jurassic;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
	public class PInvokeFactory
	{
		private static readonly object syncRoot = new object();

		private static AssemblyBuilder assemblyBuilder;

		private static ModuleBuilder moduleBuilder;

		/// <summary>
		/// Holds the last wrapper built for each key; an entry made for another ScriptEngine is
		/// replaced, not kept alongside it.
		/// </summary>
		private static Dictionary<string, FunctionInstance> pinvokeFunctions = new Dictionary<string, FunctionInstance>();

		/// <summary>
		/// Emitted methods by key; each key's type is defined in the module only once, since the
		/// module rejects a second type with the same name, so later engines reuse the stored
		/// method.
		/// </summary>
		private static Dictionary<string, MethodInfo> pinvokeMethods = new Dictionary<string, MethodInfo>();

		private static Type ClrFunctionType;

		private static ConstructorInfo ClrFunctionConstructor;

		static PInvokeFactory()
		{
			AppDomain domain = Thread.GetDomain();
			AssemblyName name = new AssemblyName("Jurassic.Native");
			assemblyBuilder = domain.DefineDynamicAssembly(name, AssemblyBuilderAccess.RunAndSave);
			moduleBuilder = assemblyBuilder.DefineDynamicModule("Jurassic.Native", "Jurassic.Native.dll", true);
			string assemblyFullName = typeof(ScriptEngine).Assembly.FullName;
			// Looked up by assembly-qualified name in the assembly that holds ScriptEngine; if a
			// lookup returns null, GetConstructor throws, the type initializer fails and every
			// later use of the class throws TypeInitializationException.
			ClrFunctionType = Type.GetType("Jurassic.Library.ClrFunction0, " + assemblyFullName);
			Type clrFunctionType = Type.GetType("Jurassic.Library.ClrFunction1, " + assemblyFullName);
			Type type = Type.GetType("Jurassic.Library.ParameterInfoCollection, " + assemblyFullName);
			ClrFunctionConstructor = clrFunctionType.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[2]
			{
				typeof(ObjectInstance),
				type
			}, null);
		}

		public static FunctionInstance GetPInvokeFunction(ScriptEngine scriptEngine, string name, string dllName, MethodAttributes attributes, CallingConventions callingConvention, Type returnType, Type[] parameterTypes, System.Runtime.InteropServices.CallingConvention nativeCallConv, CharSet nativeCharSet)
		{
			// For name Beep, DLL kernel32.dll and two int parameters, the key is
			// "Beep|kernel32.dll|" followed by the assembly-qualified name of System.Int32 twice,
			// joined by "|"; with no parameters it ends in "|". Return type, attributes and
			// calling conventions are not in the key, so requests that differ only in those reuse
			// whatever was built first.
			string key = $"{name}|{dllName}|{string.Join("|", parameterTypes.Select((Type a) => a.AssemblyQualifiedName))}";
			lock (syncRoot)
			{
				FunctionInstance function;
				// A cached function is reused only for the same engine instance.
				if (!pinvokeFunctions.TryGetValue(key, out function) || function.Engine != scriptEngine)
				{
					function = CreateFunctionInstance(scriptEngine, key, name, dllName, attributes, callingConvention, returnType, parameterTypes, nativeCallConv, nativeCharSet);
					pinvokeFunctions[key] = function;
				}
				// This read happens inside the lock, so no other thread is adding an entry meanwhile.
				return function;
			}
		}

		private static FunctionInstance CreateFunctionInstance(ScriptEngine scriptEngine, string key, string name, string dllName, MethodAttributes attributes, CallingConventions callingConvention, Type returnType, Type[] parameterTypes, System.Runtime.InteropServices.CallingConvention nativeCallConv, CharSet nativeCharSet)
		{
			MethodInfo method;
			if (!pinvokeMethods.TryGetValue(key, out method))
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
			// The key itself becomes the type name, so each distinct key gets its own emitted type
			// holding the P/Invoke method.
			TypeBuilder typeBuilder = moduleBuilder.DefineType(key, typeAttributes);
			MethodBuilder methodBuilder = typeBuilder.DefinePInvokeMethod(name, dllName, attributes, callingConvention, returnType, parameterTypes, nativeCallConv, nativeCharSet);
			// PreserveSig makes the runtime call the native signature exactly as declared.
			methodBuilder.SetImplementationFlags(methodBuilder.GetMethodImplementationFlags() | MethodImplAttributes.PreserveSig);
			method = typeBuilder.CreateType().GetMethod(name);
			pinvokeMethods[key] = method;
			}
			// The binding is built against the engine passed in; the emitted method is reused
			// across engines.
			object target = Activator.CreateInstance(ClrFunctionType, method);
			// The first reflected type is built from the emitted MethodInfo and passed as the
			// second constructor argument; the first argument is the InstancePrototype of this
			// engine's Function object, and "as" yields null if the result is not a
			// FunctionInstance.
			return ClrFunctionConstructor.Invoke(new object[2]
			{
				((FunctionInstance)scriptEngine.Function).InstancePrototype,
				target
			}) as FunctionInstance;
		}
	}
}
