/*
 * Builds classes at run time that implement CLR interfaces by forwarding every member to
 * JavaScript objects from the Jurassic engine. GetInterface reads a JavaScript object whose
 * property names are interface type names. From it, it gets an array of interface types and a map
 * from each type to its JavaScript implementation. It then builds or reuses an emitted subclass of
 * DynamicInterface for that sorted set of interfaces and instantiates it with the object and the
 * map. The emitted properties and methods pack their arguments into object arrays and call the
 * redirect methods that the static constructor looks up on DynamicInterface. Emitted types are
 * cached under a key of interface full names, guarded by one lock, and the emitted-interface list
 * is shared state that is reset for each new type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using System.Linq;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
	public static class InterfaceFactory
	{
		/// <summary>
		/// Guards the cache lookup and type building; in the shown code BuildImplementationType,
		/// and through it the shared static lists, is only reached inside this lock.
		/// </summary>
		private static object _lockObject = new object();
		private static AssemblyBuilder _assemblyBuilder;
		private static ModuleBuilder _moduleBuilder;
		/// <summary>
		/// Cache of emitted types keyed by the hyphen-joined full names of the sorted interfaces,
		/// so the same set requested in any order reuses one type.
		/// </summary>
		private static Dictionary<string, Type> _knownInterfaceTypes = new Dictionary<string, Type>();
		/// <summary>
		/// Interfaces, and their parents, whose members are already emitted for the type being
		/// built; the Populate helpers stop at these, so a member inherited through two listed
		/// interfaces is emitted once.
		/// </summary>
		private static List<Type> _emittedInterfaceTypes = new List<Type>();
		/// <summary>
		/// Base class of every emitted type; its constructor and redirect methods are resolved from
		/// it by name.
		/// </summary>
		private static Type _baseImplementationType;
		private static Type _objectType;
		/// <summary>
		/// Type.GetTypeFromHandle, called after each ldtoken so emitted code passes Type objects
		/// rather than runtime handles.
		/// </summary>
		private static MethodInfo _getTypeFromHandle;
		/// <summary>
		/// Redirect targets looked up by name on DynamicInterface; emitted members call them with
		/// this, the interface type, the member name and the packed arguments.
		/// </summary>
		private static MethodInfo _getPropertyValueRedirect;
		private static MethodInfo _setPropertyValueRedirect;
		private static MethodInfo _getIndexerPropertyValueRedirect;
		private static MethodInfo _setIndexerPropertyValueRedirect;
		private static MethodInfo _callFunctionRedirect;
		private static MethodInfo _callVoidFunctionRedirect;

		/// <summary>
		/// Built-in Jurassic object types that _LoadInterfaces checks each property value against
		/// before treating the property as an interface implementation.
		/// </summary>
		private static Type[] SkippedJSTypes = new Type[] {
			typeof(ArrayInstance),
			typeof(BooleanInstance),
			typeof(ClrInstanceWrapper),
			typeof(DateInstance),
			typeof(ErrorInstance),
			typeof(FirebugConsole),
			typeof(ArgumentsInstance),
			typeof(FunctionInstance),
			typeof(JSONObject),
			typeof(MapInstance),
			typeof(NumberInstance),
			typeof(PromiseInstance),
			typeof(RegExpInstance),
			typeof(SetInstance),
			typeof(StringInstance),
			typeof(SymbolInstance),
			typeof(ArrayBufferInstance),
			typeof(DataViewInstance),
			typeof(TypedArrayInstance),
			typeof(WeakMapInstance),
			typeof(WeakSetInstance),
			typeof(GlobalObject),
			typeof(MathObject),
		};

		/// <summary>
		/// Runs once before first use. It creates the single RunAndSave dynamic assembly and module
		/// that hold every emitted type, and resolves the reflection handles that the emitted IL
		/// calls.
		/// </summary>
		static InterfaceFactory()
		{
			var appDomain = Thread.GetDomain();
			AssemblyName assemblyName = new AssemblyName
			{
				Name = "Welrerio.SqlServer.SSIS.InterfaceDynamic"
			};

			_assemblyBuilder = appDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.RunAndSave);
			_moduleBuilder = _assemblyBuilder.DefineDynamicModule("InterfaceDynamic", "Welrerio.SqlServer.SSIS.InterfaceDynamic.dll", true);

			_baseImplementationType = typeof(DynamicInterface);
			_objectType = typeof(object);

			_getTypeFromHandle = typeof(Type).GetMethod("GetTypeFromHandle");
			_getPropertyValueRedirect = _baseImplementationType.GetMethod("GetPropertyValue");
			_setPropertyValueRedirect = _baseImplementationType.GetMethod("SetPropertyValue");
			_getIndexerPropertyValueRedirect = _baseImplementationType.GetMethod("GetIndexerPropertyValue");
			_setIndexerPropertyValueRedirect = _baseImplementationType.GetMethod("SetIndexerPropertyValue");
			_callFunctionRedirect = _baseImplementationType.GetMethod("CallFunction");
			_callVoidFunctionRedirect = _baseImplementationType.GetMethod("CallVoidFunction");
		}

		/// <summary>
		/// Returns an instance of the emitted class implementing every interface named by the
		/// object's properties; throws ArgumentException if a resolved type is not an interface.
		/// </summary>
		public static object GetInterface(ObjectInstance jsInterfacesDescription)
		{
			Dictionary<Type, ObjectInstance> implementationMapping;
			Type[] interfaceTypes = _LoadInterfaces(jsInterfacesDescription, out implementationMapping);

			foreach (var interfaceType in interfaceTypes)
			{
				if (!interfaceType.IsInterface)
				{
					throw new ArgumentException(string.Format(Res.JavaScriptCommon.ExceptionTypeNotAnInterface_1P, interfaceType));
				}
			}

			// Sorting by short name makes the key independent of property order, e.g. {N.IB, N.IA}
			// and {N.IA, N.IB} both give the key "N.IA-N.IB".
			Array.Sort(interfaceTypes, delegate (Type a, Type b) { return a.Name.CompareTo(b.Name); });

			// build the key name
			List<string> names = new List<string>();
			foreach (var interfaceType in interfaceTypes)
			{
				names.Add(interfaceType.FullName);
			}
			string keyName = string.Join("-", names);

			Type implementationType;
			// Check and build happen under one lock so two threads never define the same type name
			// twice in the module.
			lock (_lockObject)
			{
				if (!_knownInterfaceTypes.ContainsKey(keyName))
				{
					BuildImplementationType(interfaceTypes, keyName);
				}
				implementationType = _knownInterfaceTypes[keyName];
			}

			// Relies on the (ObjectInstance, Dictionary) constructor that AddConstructor emits on
			// every built type.
			return Activator.CreateInstance(implementationType, new object[] { jsInterfacesDescription, implementationMapping });
		}

		/// <summary>
		/// Loads interface and implementation types from object instance
		/// </summary>
		public static Type[] _LoadInterfaces(ObjectInstance jsInterfaceImplementation, out Dictionary<Type, ObjectInstance> implementationMapping)
		{
			ArrayList interfaceTypes = new System.Collections.ArrayList();
			implementationMapping = new Dictionary<Type, ObjectInstance>();

			// go trough the list and try to load types
			foreach (var properiesAndValue in jsInterfaceImplementation.Properties)
			{
				string properyName = properiesAndValue.Key as string;
				if (properyName != null)
				{
					decimal decimalNumber;
					// Numeric keys such as "0" or "1.5" come from array-like objects and cannot be
					// type names, so decimal.TryParse filters them out.
					if (!decimal.TryParse(properyName, out decimalNumber) // for arrays the index is not a legal identifier
						&& properiesAndValue.Value is ObjectInstance)
					{
						// Skip built in type instances like Body()
						var skippedInstances = SkippedJSTypes;
						if (Array.IndexOf(skippedInstances, properiesAndValue.Value) < 0)
						{
							// Only the first type that Utils.GetTypes returns is used; a name that
							// yields an empty list is skipped without error.
							List<Type> list = Utils.GetTypes(properyName);
							if (list.Count > 0)
							{
								interfaceTypes.Add(list[0]);
								// If two properties resolve to the same type, the later one
								// overwrites the mapping while the type is added to the array
								// twice.
								implementationMapping[list[0]] = properiesAndValue.Value as ObjectInstance;
							}
						}
					}
				}
			}
			return interfaceTypes.ToArray(typeof(Type)) as Type[];
		}

		/// <summary>
		/// Defines a public class named IDynamic_ plus the short interface names joined by
		/// underscores, e.g. IDynamic_IA_IB, deriving from DynamicInterface. It then emits the
		/// constructor and each interface's members and bakes the class with CreateType before
		/// caching it.
		/// </summary>
		private static void BuildImplementationType(Type[] interfaceTypes, string keyName)
		{
			string[] interfaceNames = new string[interfaceTypes.Length];
			for (int i = 0; i < interfaceTypes.Length; i++)
			{
				Type interfaceType = interfaceTypes[i];
				interfaceNames[i] = interfaceType.Name;
			}

			TypeBuilder typeBuilder = _moduleBuilder.DefineType("IDynamic_" + string.Join("_", interfaceNames), TypeAttributes.Public, _baseImplementationType, interfaceTypes);
			AddConstructor(typeBuilder);

			// Reset per type so parents handled for an earlier type don't suppress members here;
			// filled as each interface finishes so later interfaces skip members already emitted
			// through shared parents.
			_emittedInterfaceTypes.Clear();
			for (int i = 0; i < interfaceTypes.Length; i++)
			{
				Type interfaceType = interfaceTypes[i];
				typeBuilder.AddInterfaceImplementation(interfaceType);

				List<MethodInfo> processedMethodInfos;
				// Properties go first so their get_/set_ accessors can be removed from the
				// plain-method pass that follows.
				AddInterfaceProperties(typeBuilder, interfaceType, out processedMethodInfos);

				AddInterfaceMethods(typeBuilder, interfaceType, processedMethodInfos);
				_emittedInterfaceTypes.Add(interfaceType);
				_emittedInterfaceTypes.AddRange(interfaceType.GetInterfaces());
			}

			// CreateType must come after every method and override is defined; the baked type is
			// what Activator instantiates.
			Type resultingType = typeBuilder.CreateType();

			_knownInterfaceTypes[keyName] = resultingType;
		}

		/// <summary>
		/// Adds constructor to resusting type
		/// </summary>
		private static void AddConstructor(TypeBuilder typeBuilder)
		{
			Type[] parameterTypes = new Type[] { typeof(ObjectInstance), typeof(Dictionary<Type, ObjectInstance>) };

			// find the base profiles constructor and parameters
			ConstructorInfo baseConstructor = _baseImplementationType.GetConstructor(parameterTypes);

			// build our constructor
			ConstructorBuilder constructorbuilder = typeBuilder.DefineConstructor(
				MethodAttributes.Public,
				CallingConventions.Standard,
				parameterTypes);

			// The constructor forwards its two arguments (ldarg 1 and 2, after this) unchanged to
			// the base constructor with the same parameter types.
			ILGenerator il = constructorbuilder.GetILGenerator();
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldarg_1);
			il.Emit(OpCodes.Ldarg_2);
			il.Emit(OpCodes.Call, baseConstructor);
			il.Emit(OpCodes.Ret);
		}

		/// <summary>
		/// Adds all interface properties to image type implementation
		/// </summary>
		private static void AddInterfaceProperties(TypeBuilder typeBuilder, Type interfaceType, out List<MethodInfo> processedMethodInfos)
		{
			// Gathers properties of the interface and of parents not yet emitted;
			// processedMethodInfos returns every accessor implemented here for AddInterfaceMethods
			// to skip.
			List<PropertyInfo> processedPropertyInfos = new List<PropertyInfo>();
			PopulateInterfaceProperties(processedPropertyInfos, interfaceType);

			// get all processed method infosl
			processedMethodInfos = new List<MethodInfo>();

			// look at all properties and apply them
			foreach(var propertyInfo in processedPropertyInfos)
			{
				// define the public property
				string interfacePropertyName = propertyInfo.Name;
				Type propertyType = propertyInfo.PropertyType;
				PropertyBuilder pbPropertyBuilder = typeBuilder.DefineProperty(
					interfacePropertyName,
					System.Reflection.PropertyAttributes.HasDefault,
					propertyType,
					null);

				ParameterInfo[] indexParameters = propertyInfo.GetIndexParameters();

				if (propertyInfo.CanRead) // the get accessor
				{
					// Emit accessors
					MethodInfo getMethodInfo = propertyInfo.GetGetMethod();
					processedMethodInfos.Add(getMethodInfo);
					Type[] paramTypes;
					if (indexParameters.Length == 0)
						paramTypes = Type.EmptyTypes;
					else
					{
						paramTypes = new Type[indexParameters.Length];
						for (int i = 0; i < indexParameters.Length; ++i)
						{
							var paramType = indexParameters[i];
							paramTypes[i] = paramType.ParameterType;
						}
					}

					// create method
					const MethodAttributes restrictedGetSetAttr = MethodAttributes.FamANDAssem
						| MethodAttributes.Family
						| MethodAttributes.Virtual
						| MethodAttributes.HideBySig
						| MethodAttributes.SpecialName;
					// FamANDAssem (2) | Family (4) gives access bits 6, which is
					// MethodAttributes.Public. Virtual lets DefineMethodOverride bind the method
					// to the interface getter.
					MethodBuilder pgbPropertyGetMethodBuilder = typeBuilder.DefineMethod(
						getMethodInfo.Name,
						restrictedGetSetAttr,
						propertyType,
						paramTypes);

					// get an emitter
					ILGenerator il = pgbPropertyGetMethodBuilder.GetILGenerator();

					LocalBuilder indexerArgsVariable = null;
					if(indexParameters.Length > 0)
					{
						// DefaultMemberAttribute names the indexer property on the class so
						// languages treat it as the type's indexer.
						CustomAttributeBuilder defineMemberAttributeBuilder = new CustomAttributeBuilder(
							typeof(System.Reflection.DefaultMemberAttribute).GetConstructor(
								new Type[] {
									typeof(string),
								}),
							new object[] {
								interfacePropertyName,
							});
						typeBuilder.SetCustomAttribute(defineMemberAttributeBuilder);

						// create array local variable with size 'paramTypes.Length'
						indexerArgsVariable = il.DeclareLocal(typeof(object[]));
						// Packs the index arguments into a new object[]: arg 0 is this, so index i
						// is argument i + 1, and value types are boxed. For this[int a, string b]
						// the array is {box(a), b}.
						il.Emit(OpCodes.Ldc_I4, indexParameters.Length);
						il.Emit(OpCodes.Newarr, _objectType);

						// Add items to array
						for (int i = 0; i < paramTypes.Length; i++)
						{
							il.Emit(OpCodes.Dup);
							il.Emit(OpCodes.Ldc_I4, i);
							il.Emit(OpCodes.Ldarg_S, i + 1);
							if(paramTypes[i].IsValueType)
								il.Emit(OpCodes.Box, paramTypes[i]);
							il.Emit(OpCodes.Stelem_Ref);
						}
						il.Emit(OpCodes.Stloc, indexerArgsVariable);
					}

					// Stack for the redirect call is this, typeof(interface), the property name
					// and typeof(property), plus the index array for indexers.
					il.Emit(OpCodes.Ldarg_0);
					il.Emit(OpCodes.Ldtoken, interfaceType);
					il.Emit(OpCodes.Call, _getTypeFromHandle);
					il.Emit(OpCodes.Ldstr, interfacePropertyName);
					il.Emit(OpCodes.Ldtoken, propertyType);
					il.Emit(OpCodes.Call, _getTypeFromHandle);

					if (indexParameters.Length > 0)
					{
						// load values into indexerValues array
						il.Emit(OpCodes.Ldloc, indexerArgsVariable);
						il.Emit(OpCodes.Call, _getIndexerPropertyValueRedirect);
					}
					else
					{
						il.Emit(OpCodes.Call, _getPropertyValueRedirect);
					}

					// unbox if value type
					var hasToUnbox = propertyType.IsValueType;
					if(hasToUnbox)
					{
						il.Emit(OpCodes.Unbox_Any, propertyType);
					}

					il.Emit(OpCodes.Ret);
					// Binds this accessor explicitly to the interface getter it implements.
					typeBuilder.DefineMethodOverride(pgbPropertyGetMethodBuilder, getMethodInfo);
					pbPropertyBuilder.SetGetMethod(pgbPropertyGetMethodBuilder);

				}

				if (propertyInfo.CanWrite) // the set accessor
				{
					MethodInfo setMethodInfo = propertyInfo.GetSetMethod();
					processedMethodInfos.Add(setMethodInfo);

					// Emit accessors
					Type[] paramTypes;
					if(indexParameters.Length == 0)
					{
						paramTypes = new Type[] { propertyType };
					}
					else
					{
						// Setter parameters are the index parameters followed by the value,
						// matching the accessor signature, e.g. (int index, string value).
						paramTypes = new Type[indexParameters.Length + 1];
						paramTypes[indexParameters.Length] = propertyType;
						for (int i = 0; i < indexParameters.Length; ++i)
						{
							var paramType = indexParameters[i];
							paramTypes[i] = paramType.ParameterType;
						}
					}

					const MethodAttributes restrictedGetSetAttr = MethodAttributes.FamANDAssem
						| MethodAttributes.Family
						| MethodAttributes.Virtual
						| MethodAttributes.HideBySig
						| MethodAttributes.SpecialName;

					MethodBuilder pgbPropertySetMethodBilder = typeBuilder.DefineMethod(
						setMethodInfo.Name,
						restrictedGetSetAttr,
						null,
						paramTypes);

					// get an emitter
					ILGenerator il = pgbPropertySetMethodBilder.GetILGenerator();

					LocalBuilder indexerArgsVariable = null;
					if(indexParameters.Length > 0)
					{
						CustomAttributeBuilder defineMemberAttributeBuilder = new CustomAttributeBuilder(
							typeof(System.Reflection.DefaultMemberAttribute).GetConstructor(
								new Type[] {
									typeof(string),
								}),
							new object[] {
								interfacePropertyName,
							});
						typeBuilder.SetCustomAttribute(defineMemberAttributeBuilder);

						// create array local variable with size 'paramTypes.Length'
						indexerArgsVariable = il.DeclareLocal(typeof(object[]));
						il.Emit(OpCodes.Ldc_I4, indexParameters.Length);
						il.Emit(OpCodes.Newarr, _objectType);

						// Add items to array
						for (int i = 1; i < paramTypes.Length; i++)
						{
							il.Emit(OpCodes.Dup);
							il.Emit(OpCodes.Ldc_I4, i - 1);
							il.Emit(OpCodes.Ldarg_S, i);
							if (paramTypes[i - 1].IsValueType)
								il.Emit(OpCodes.Box, paramTypes[i - 1]);
							il.Emit(OpCodes.Stelem_Ref);
						}
						il.Emit(OpCodes.Stloc, indexerArgsVariable);
					}

					il.Emit(OpCodes.Ldarg_0);
					il.Emit(OpCodes.Ldtoken, interfaceType);
					il.Emit(OpCodes.Call, _getTypeFromHandle);
					il.Emit(OpCodes.Ldstr, interfacePropertyName);
					// The value is the last argument, number n + 1 for n index parameters, and is
					// boxed when it is a value type.
					il.Emit(OpCodes.Ldarg_S, indexParameters.Length + 1);
					if (propertyType.IsValueType)
						il.Emit(OpCodes.Box, propertyType);

					if(indexParameters.Length > 0)
					{
						// load values into indexerValues array
						il.Emit(OpCodes.Ldloc, indexerArgsVariable);
						il.Emit(OpCodes.Call, _setIndexerPropertyValueRedirect);
					}
					else
					{
						il.Emit(OpCodes.Call, _setPropertyValueRedirect);
					}
					il.Emit(OpCodes.Ret);
					typeBuilder.DefineMethodOverride(pgbPropertySetMethodBilder, setMethodInfo);
					pbPropertyBuilder.SetSetMethod(pgbPropertySetMethodBilder);
				}
			}
		}

		/// <summary>
		/// Adds all interface methods to image type implementation
		/// </summary>
		private static void AddInterfaceMethods(TypeBuilder typeBuilder, Type interfaceType, List<MethodInfo> processedMethodInfos)
		{
			List<MethodInfo> methodInfos = new List<MethodInfo>();
			// Collects every method of the interface and of parents not yet emitted, then removes
			// the property accessors already implemented.
			PopulateInterfacesMethods(methodInfos, interfaceType);

			Type voidType = typeof(void);

			// remove all already implemented properties
			foreach (var processedMethodInfo in processedMethodInfos)
			{
				methodInfos.Remove(processedMethodInfo);
			}

			foreach(var methodInfo in methodInfos)
			{
				string interfaceMethodName = methodInfo.Name;
				Type methodReturnType = methodInfo.ReturnType;
				ParameterInfo[] parameterInfos = methodInfo.GetParameters();

				Type[] parameterTypes = new Type[parameterInfos.Length];
				for (int i = 0; i < parameterInfos.Length; ++i)
				{
					ParameterInfo parameterInfo = parameterInfos[i];
					parameterTypes[i] = parameterInfo.ParameterType;
				}

				// build method
				const MethodAttributes restrictedGetSetAttr = MethodAttributes.FamANDAssem
					| MethodAttributes.Family
					| MethodAttributes.Virtual;
				// Same access bits as the accessors (6, i.e. Public) plus Virtual, but without
				// SpecialName or HideBySig.
				MethodBuilder mbMethodBuilder = typeBuilder.DefineMethod(
					interfaceMethodName,
					restrictedGetSetAttr,
					methodReturnType,
					parameterTypes);

				// get an emitter
				ILGenerator il = mbMethodBuilder.GetILGenerator();

				// create array local variable with size 'paramTypes.Length'
				LocalBuilder indexerArgsVariable = il.DeclareLocal(typeof(object[]));
				// Every argument is packed into an object[] in order, boxing value types; a method
				// with no parameters passes an empty array.
				il.Emit(OpCodes.Ldc_I4, parameterInfos.Length);
				il.Emit(OpCodes.Newarr, _objectType);

				// Add items to array
				for (int i = 0; i < parameterTypes.Length; i++)
				{
					il.Emit(OpCodes.Dup);
					il.Emit(OpCodes.Ldc_I4, i);
					il.Emit(OpCodes.Ldarg_S, i + 1);
					if (parameterTypes[i].IsValueType)
						il.Emit(OpCodes.Box, parameterTypes[i]);
					il.Emit(OpCodes.Stelem_Ref);
				}
				il.Emit(OpCodes.Stloc, indexerArgsVariable);

				il.Emit(OpCodes.Ldarg_0);
				il.Emit(OpCodes.Ldtoken, interfaceType);
				il.Emit(OpCodes.Call, _getTypeFromHandle);
				il.Emit(OpCodes.Ldstr, interfaceMethodName);

				il.Emit(OpCodes.Ldloc, indexerArgsVariable);
				// Void methods go to CallVoidFunction; others also pass typeof(return type) to
				// CallFunction and unbox value-type results.
				if (methodReturnType == voidType)
				{
					il.Emit(OpCodes.Call, _callVoidFunctionRedirect);
				}
				else
				{
					il.Emit(OpCodes.Ldtoken, methodReturnType);
					il.Emit(OpCodes.Call, _getTypeFromHandle);
					il.Emit(OpCodes.Call, _callFunctionRedirect);

					// unbox if value type
					var hasToUnbox = methodReturnType.IsValueType;
					if (hasToUnbox)
					{
						il.Emit(OpCodes.Unbox_Any, methodReturnType);
					}
				}
				il.Emit(OpCodes.Ret);
				typeBuilder.DefineMethodOverride(mbMethodBuilder, methodInfo);
			}
		}

		/// <summary>
		/// Adds properties of interfaceType and, recursively, of its parents, stopping at
		/// interfaces already emitted for this type and skipping duplicates reached by several
		/// paths.
		/// </summary>
		private static void PopulateInterfaceProperties(List<PropertyInfo> properties, Type interfaceType)
		{
			if (_emittedInterfaceTypes.Contains(interfaceType))
				return;
			foreach (PropertyInfo propertyInfo in interfaceType.GetProperties())
			{
				if (!properties.Contains(propertyInfo))
				{
					properties.Add(propertyInfo);
				}
			}
			foreach (Type parentInterfaceType in interfaceType.GetInterfaces())
			{
				PopulateInterfaceProperties(properties, parentInterfaceType);
			}
		}

		/// <summary>
		/// Same walk as PopulateInterfaceProperties, but for methods, including property accessors,
		/// which the caller removes afterwards.
		/// </summary>
		private static void PopulateInterfacesMethods(List<MethodInfo> methods, Type interfaceType)
		{
			if (_emittedInterfaceTypes.Contains(interfaceType))
				return;
			foreach (MethodInfo methodInfo in interfaceType.GetMethods())
			{
				if (!methods.Contains(methodInfo))
				{
					methods.Add(methodInfo);
				}
			}
			foreach (Type parentInterfaceType in interfaceType.GetInterfaces())
			{
				PopulateInterfacesMethods(methods, parentInterfaceType);
			}
		}
	}
}
