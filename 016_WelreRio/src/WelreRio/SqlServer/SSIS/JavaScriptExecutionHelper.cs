/*
 * Builds and owns the Jurassic script engine that runs JavaScript for an SSIS task or data flow
 * component, and wires SSIS objects into it. The constructor records the task, debug and
 * interactive flags and then configures the engine at once. It installs one globals object (named
 * Dts for tasks, Component for components), host functions such as require, sleep, getAssembly and
 * createPInvoke, and several SSIS enum types. The host then calls the Setup methods to attach
 * variables, connections, a console and component metadata. ExecuteExpressionFunction runs script
 * entry points, and the properties read script-defined values back from the globals object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Ciloci.Flee.PerCederberg.Grammatica.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    public class JavaScriptExecutionHelper
    {
        /// <summary>
        /// Selects the globals object and its global name in SetupEngine; it does not change after
        /// construction.
        /// </summary>
        bool m_IsTask;
        bool m_CanDebug;
        /// <summary>
        /// When true, showMessage also opens a message box in addition to writing to the console.
        /// </summary>
        bool m_IsInteractiveMode;
        ScriptEngine m_Engine;

        /// <summary>
        /// The single object scripts see as Dts or Component. It is the this value for predicate
        /// calls and for functions run by ExecuteExpressionFunction, and it stores Variables,
        /// Connections, Parameters and the component's descriptive values.
        /// </summary>
        protected ObjectInstance m_javaScriptGlobals;

        public JavaScriptExecutionHelper(bool isTask, bool canDebug, bool isInteractiveMode)
        {
            this.m_IsTask = isTask;
            this.m_CanDebug = canDebug;
            this.m_IsInteractiveMode = isInteractiveMode;

            // Runs last so that the flags it reads are already set.
            SetupEngine();
        }

        /// <summary>
        /// Setups the script engine.
        /// </summary>
        private void SetupEngine()
        {
            // Create the script engine.
            m_Engine = new ScriptEngine();
            // Enables the .NET Type values passed to SetGlobalValue at the end of this method.
            m_Engine.EnableExposedClrTypes = true;
            // Kept in step with m_CanDebug; the CanDebug setter updates both.
            m_Engine.EnableDebugging = m_CanDebug;

            // Task scripts get Dts and Results; component scripts get Component instead, so a
            // script written for one mode does not find the other mode's names.
            if (m_IsTask)
            {
                // Create an empty global object.
                m_javaScriptGlobals = new JavaScriptTaskGlobals(m_Engine);

                m_Engine.SetGlobalValue("Dts", m_javaScriptGlobals);
                m_Engine.SetGlobalValue("Results", new JavaScriptResults(m_Engine));
            }
            else
            {
                // Create an empty global object.
                m_javaScriptGlobals = new JavaScriptComponentGlobals(m_Engine);

                m_Engine.SetGlobalValue("Component", m_javaScriptGlobals);
            }

            m_Engine.SetGlobalValue("XMLHttpRequest", new XMLHttpRequestConstructor(m_Engine));

            // Set global functions.
            m_Engine.SetGlobalFunction("showMessage", (Action<object>)((message) =>
            {
                // The console global is looked up on every call, so a Setup...Console method must
                // have run before a script calls showMessage; otherwise the cast yields null and
                // the call fails.
                string messageText = GetValueAsString(message);
                (m_Engine.GetGlobalValue("console") as DtsConsole).DtsInfo("showMessage: " + messageText);
                if (m_IsInteractiveMode)
                    InfoBox.InformationBox.Show(messageText, "Message", InfoBox.InformationBoxIcon.Information);
            }));

            // Computed once here; require resolves every file against this Scripts folder.
            string jsPath = System.IO.Path.Combine(Utils.GetInstallFolder(), "Scripts");
            Func<string, object> requireFunction = (string jsfile) =>
            {
                // Example: require('utils') loads Scripts/utils.js, while require('utils.js') is
                // used as given.
                if (!jsfile.EndsWith(".js"))
                    jsfile += ".js";

                var s = new FileScriptSource(System.IO.Path.Combine(jsPath, jsfile));
                // Evaluated in the same engine, so the file's top-level declarations become
                // globals visible to the calling script; the value of its last statement is
                // returned.
                return m_Engine.Evaluate(s);
            };
            m_Engine.SetGlobalFunction("require", requireFunction);

            // Setup pause function
            m_Engine.SetGlobalFunction("sleep", (Action<int>)((int timeMs) => { Thread.Sleep(timeMs); }));

            // logResults is optional; when it is a function, it chooses among several candidate
            // types, as described in GetAssemblyImpl.
            m_Engine.SetGlobalFunction("getAssembly", (Func<string, object, ObjectInstance>)((string assemblyName, object logResults) =>
            {
                return GetAssemblyImpl(assemblyName, logResults);
            }));

            // cultureId may be omitted; GetCOMObjectImpl lists the accepted forms.
            m_Engine.SetGlobalFunction("getCOMObject", (Func<string, object, object>)((string progID, object cultureId) =>
            {
                return GetCOMObjectImpl(progID, cultureId);
            }));

            m_Engine.SetGlobalFunction("getInterface", (Func<object, object>)((object instance) =>
            {
                return GetInterfaceImpl(instance);
            }));

            m_Engine.SetGlobalFunction("getSsisType", (Func<string, object>)((string dataTypeAlias) =>
            {
                return GetSsisTypeImpl(dataTypeAlias);
            }));

            // The eight arguments map in order onto the P/Invoke description; null for the
            // attribute, convention and charset arguments takes the defaults set in
            // CreatePInvokeFunction.
            m_Engine.SetGlobalFunction("createPInvoke", (Func<object, object, object, object, object, object, object, object, FunctionInstance>)((object pName, object pDllName, object pReturnType, object pParameterTypes, object pCharSet, object pMethodAttributes, object pCallingConventions, object pCallingConvention) =>
            {
                return CreatePInvokeFunction(pName, pDllName, pReturnType, pParameterTypes, pCharSet, pMethodAttributes, pCallingConventions, pCallingConvention);
            }));

            // Exposes these SSIS enums and HttpUtility as .NET types, so scripts can refer to
            // their members by name.
            m_Engine.SetGlobalValue("DataType", typeof(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType));
            m_Engine.SetGlobalValue("DTSRowDisposition", typeof(Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSRowDisposition));
            m_Engine.SetGlobalValue("DTSObjectType", typeof(Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSObjectType));
            m_Engine.SetGlobalValue("DTSUsageType", typeof(Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSUsageType));
            m_Engine.SetGlobalValue("DTSPersistState", typeof(Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSPersistState));
            m_Engine.SetGlobalValue("DTSCustomPropertyExpressionType", typeof(Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSCustomPropertyExpressionType));
            m_Engine.SetGlobalValue("JsConnection", new WelreRio.Rest.Connection.JsConnectionConstructor(m_Engine));
            m_Engine.SetGlobalValue("HttpUtility", typeof(System.Web.HttpUtility));
        }

        private string GetValueAsString(object obj)
        {
            return GetValueAsString(obj, null);
        }

        #region m_Engine custom functions
        /// <summary>
        /// Tries Type.GetType first and falls back to the broader Utils.GetTypes search only when
        /// that fails, so logResults is never consulted for a name Type.GetType already resolves.
        /// The chosen type is returned through ClrStaticTypeWrapper.FromCache.
        /// </summary>
        private ObjectInstance GetAssemblyImpl(string assemblyName, object logResults)
        {
            // Let's try to load Type firectly.
            Type type = Type.GetType(assemblyName);

            if (type == null)
            {
                // Maybe if full AssemblyQualified name is not provided - we got something else
                List<Type> lstTypes = Utils.GetTypes(assemblyName);

                // One candidate is taken directly; with several, logResults decides.
                if (lstTypes.Count == 1)
                    type = lstTypes[0];
                else if (lstTypes.Count > 0)
                {
                    // We need to have predicate to call.
                    var logResultsfunction = logResults as FunctionInstance;
                    // Without a predicate the first candidate wins, so the result depends on the
                    // order Utils.GetTypes returns.
                    if (logResultsfunction == null)
                    {
                        type = lstTypes[0];
                    }
                    else
                    {
                        foreach (Type type_ in lstTypes)
                        {
                            // The predicate is called with the globals object as this and the
                            // candidate's assembly full name; the first truthy result selects that
                            // type and stops the loop.
                            if (TypeConverter.ToBoolean(logResultsfunction.Call(m_javaScriptGlobals, type_.Assembly.FullName)))
                            {
                                type = type_;
                                break;
                            }
                        }
                    }
                }

                // Reached when there were no candidates or the predicate accepted none; the error
                // goes through WrapException before it reaches the script.
                if (type == null)
                    throw JavaScriptUtils.WrapException(m_Engine, new Exception(string.Format(Res.Common.ObjectNotFound_1P, assemblyName)));
            }

            return ClrStaticTypeWrapper.FromCache(m_Engine, type);
        }

        private ObjectInstance GetCOMObjectImpl(string progID, object CultureID)
        {
            Type type = Type.GetTypeFromProgID(progID);

            // An unregistered ProgID throws a plain Exception, not one passed through
            // WrapException as in GetAssemblyImpl.
            if (type == null)
            {
                throw new Exception(string.Format(global::WelreRio.SqlServer.SSIS.Res.JavaScriptCommon.ExceptionMissingTypeWithProgID_1P, progID));
            }

            var instance = new ClrCOMStaticTypeWrapper(m_Engine, type);

            System.Globalization.CultureInfo ci = null;
            // Numbers are treated as LCIDs: 1033 and 1033.0 both give CultureInfo(1033), and a
            // fractional double is rounded by Convert.ToInt32.
            if (CultureID is int || CultureID is uint || CultureID is double)
            {
                ci = new System.Globalization.CultureInfo(Convert.ToInt32(CultureID));
            }
            else if (CultureID is string)
            {
                // Strings are tried as an LCID first, so '1033' becomes CultureInfo(1033), while
                // 'en-US' falls through to the name constructor.
                int nCultureID;
                if (int.TryParse((string)CultureID, out nCultureID))
                    ci = new System.Globalization.CultureInfo(nCultureID);
                else
                    ci = new System.Globalization.CultureInfo((string)CultureID);
            }
            // Any other argument type leaves ci null, and that null is stored on the wrapper.
            instance.CultureInfo = ci;

            return instance;
        }

        private ObjectInstance GetSsisTypeImpl(string dataTypeAlias)
        {
            try
            {
                Type type = Utils.GetSsisType(dataTypeAlias);
                return ClrStaticTypeWrapper.FromCache(m_Engine, type);
            }
            catch (Exception e)
            {
                // Every failure from the lookup or the wrapping reaches the script through
                // WrapException.
                throw JavaScriptUtils.WrapException(m_Engine, e);
            }
        }

        private object GetInterfaceImpl(object instance)
        {
            // A value that is not a script object reaches the factory as null.
            return InterfaceFactory.GetInterface(instance as ObjectInstance);
        }

        /// <summary>
        /// Arguments are checked in order, name first and then the DLL name; the first bad one
        /// throws ArgumentException with its own resource message. Defaults are Public | Static |
        /// PinvokeImpl, Standard calling conventions, Cdecl and CharSet.Auto. The return type and
        /// the parameter types have no default, and null for either throws.
        /// </summary>
        private FunctionInstance CreatePInvokeFunction(object pName, object pDllName, object pReturnType, object pParameterTypes, object pCharSet, object pMethodAttributes, object pCallingConventions, object pCallingConvention)
        {
            string name = ConvertToString(pName, Res.JavaScriptCommon.PInvokeNameShouldBeString);
            string dllName = ConvertToString(pDllName, Res.JavaScriptCommon.PInvokeDllNameShouldBeString);
            var methodAttributes = ConvertToEnumOrDefault(pMethodAttributes, System.Reflection.MethodAttributes.Public | System.Reflection.MethodAttributes.Static | System.Reflection.MethodAttributes.PinvokeImpl, Res.JavaScriptCommon.PInvokeMethodAttributesWrongType);
            var callingConventions = ConvertToEnumOrDefault(pCallingConventions, System.Reflection.CallingConventions.Standard, Res.JavaScriptCommon.PInvokeCallingConventionsWrongType);
            var callingConvention = ConvertToEnumOrDefault(pCallingConvention, System.Runtime.InteropServices.CallingConvention.Cdecl, Res.JavaScriptCommon.PInvokeCallingConventionWrongType);
            var charSet = ConvertToEnumOrDefault(pCharSet, System.Runtime.InteropServices.CharSet.Auto, Res.JavaScriptCommon.PInvokeCharSetWrongType);
            var returnType = ConvertToTypeOrDefault(pReturnType, Res.JavaScriptCommon.PInvokeReturnTypeWrongType);
            var parameterTypes = ConvertToTypesOrDefault(pParameterTypes);

            return PInvokeFactory.GetPInvokeFunction(m_Engine, name, dllName, methodAttributes, callingConventions, returnType, parameterTypes, callingConvention, charSet);
        }
        #endregion

        #region PInvoke Helpers

        /// <summary>
        /// Converts the specified object to a string. It is assumed to be type string and unboxed before passing to this method.
        /// </summary>
        /// <param name="pName">The name object.</param>
        /// <param name="error">The error.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException"></exception>
        private static string ConvertToString(object pName, string error)
        {
            // Unwrapping first lets a wrapped .NET string pass too; anything else, including null,
            // throws with the caller's message.
            pName = TypeUtilities.UnwrapClrValues(pName);
            if (pName is string)
                return (string)pName;
            else
                throw new ArgumentException(error);
        }

        /// <summary>
        /// Converts enum object pName to type T, obtains the default value of your enum type object pName is null. If the type is wrong an exception is thrown.
        /// </summary>
        /// <typeparam name="T">the enum type.</typeparam>
        /// <param name="pName">The object that should be converted. Should be null, string, enum type or int.</param>
        /// <param name="defaultValue">The default for the specific enum</param>
        /// <param name="error">The error message.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException"></exception>
        private static T ConvertToEnumOrDefault<T>(object pName, T defaultValue, string error)
        {
            // Accepts null (default), an int or MethodAttributes value, or a name. Enum.Parse is
            // case-sensitive, accepts a comma-separated list such as 'Public, Static' for flag
            // enums, and throws ArgumentException for an unknown name.
            pName = TypeUtilities.UnwrapClrValues(pName);
            if (pName == null)
                return defaultValue;
            else if (pName is System.Reflection.MethodAttributes || pName is int)
                return (T)pName;
            else if (pName is string)
                return (T)Enum.Parse(typeof(T), pName as string);
            else
                throw new ArgumentException(error);
        }

        /// <summary>
        /// Converts object parameters pName to System.Type, if the specified object is a string literal, the type is looked up by its name or alias. if the type is wrong an exception is thrown
        /// </summary>
        /// <param name="pName">The object that should be converted. Should be a type or a string.</param>
        /// <param name="error">The error message.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException"></exception>
        private static Type ConvertToTypeOrDefault(object pName, string error)
        {
            pName = TypeUtilities.UnwrapClrValues(pName);
            if (pName is System.Type)
                return (System.Type)pName;
            else if(pName is string)
            {
                Type type;
                // A comma marks an assembly-qualified name, for example 'System.Int32, mscorlib',
                // which is resolved as given without the alias table.
                if ((pName as string).Contains(','))
                {
                    type = Type.GetType(pName as string);
                }
                else
                {
                    // Aliases are matched after lower-casing; names outside the table, such as
                    // 'String', keep their spelling and are looked up under System.
                    Dictionary<string, string> dict = new Dictionary<string, string>()
                { 
                    {"int16", "Int16"},
                    {"uint16", "UInt16"},
                    {"int32", "Int32"},
                    {"uint32", "UInt32"},
                    {"int64", "Int64"},
                    {"uint64", "UInt64"},
                    {"single", "Single"},
                    {"char", "Char"},
                    {"double", "Double"},
                    {"decimal", "Decimal"},
                    {"nativeint", "IntPtr"},
                    {"structure", "ValueType"},
                    {"class", "Object"},
                    {"bool", "Boolean"}
                };

                    string parName = pName as string;
                    string typeName;
                    if (dict.TryGetValue(parName.ToLower(), out typeName))
                        parName = typeName;
                    // Arrays
                    else if (parName.Substring(parName.Length - 2, 2) == "[]")
                    {
                        // Array aliases: 'int32[]' becomes 'Int32[]', while an unknown element
                        // name keeps its original spelling.
                        string unarrayedType = parName.Substring(0, parName.Length - 2).ToLower();
                        if (dict.TryGetValue(unarrayedType, out typeName))
                            parName = typeName + "[]";
                    }
                    // Example: 'bool' gives System.Boolean and 'uint16[]' gives System.UInt16[]; a
                    // name Type.GetType cannot find yields null and ends in the ArgumentException
                    // below.
                    type = Type.GetType("System." + parName);
                }
                if (type != null)
                    return type;
            }

            // Reached for null, for any value that is neither a Type nor a string, and for any
            // name that did not resolve.
            throw new ArgumentException(error);
        }


        /// <summary>
        /// Converts the object parameters pName to an array of System.Types, if the array contains strings it tries to convert these to types. If elements or the array itself types are wrong an exception is thrown.
        /// </summary>
        /// <param name="pName">The object pName should be aan array or null.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException"></exception>
        private static Type[] ConvertToTypesOrDefault(object pName)
        {
            // Accepts a ready Type[] or a script array; each element goes through
            // ConvertToTypeOrDefault, and the error message names the zero-based position of the
            // failing element, for example 1 for the second.
            pName = TypeUtilities.UnwrapClrValues(pName);
            if (pName is System.Type[])
                return (System.Type[])pName;
            else if (pName is ArrayInstance)
            {
                var arr = pName as ArrayInstance;
                System.Type[] result = new Type[arr.Length];
                int i = 0;
                foreach (object element in arr.ElementValues)
                {
                    result[i] = ConvertToTypeOrDefault(element, string.Format(Res.JavaScriptCommon.PInvokeParameterTypesWrongTypePosition_1P, i));
                    i++;
                }
                return result;
            }
            else
                throw new ArgumentException(Res.JavaScriptCommon.PInvokeParameterTypesWrongType);
        }

        #endregion

        /// <summary>
        /// Stores the variables wrapper under Variables on the globals object, where
        /// UnlockVariables later reads it back.
        /// </summary>
        public void SetupVariables(Microsoft.SqlServer.Dts.Runtime.VariableDispenser variableDispenser)
        {
            JavaScriptVariables vars = new JavaScriptVariables(m_Engine, variableDispenser);
            m_javaScriptGlobals["Variables"] = vars;
        }

        /// <summary>
        /// Each console setup replaces the console global, so only the last one called is in
        /// effect; showMessage writes through whichever console is current.
        /// </summary>
        public void SetupDtsConsole(ScriptObjectModel scriptObjectModel, string subComponent)
        {
            DtsConsole console = new DtsConsole(Engine);
            console.Output = new DtsConsoleOutput(Engine, scriptObjectModel, subComponent);

            m_Engine.SetGlobalValue("console", console);
        }

        /// <summary>
        /// Same console, with output routed to VSConsoleOutput instead of the SSIS script object
        /// model.
        /// </summary>
        public void SetupVSConsole(string subComponent)
        {
            DtsConsole console = new DtsConsole(Engine);
            console.Output = new VSConsoleOutput(Engine, subComponent);

            m_Engine.SetGlobalValue("console", console);
        }

        /// <summary>
        /// Output goes through the component metadata, and the component's own name is passed
        /// alongside it.
        /// </summary>
        public void SetupComponentConsole(IDTSComponentMetaData100 componentMetadata)
        {
            DtsConsole console = new DtsConsole(Engine);
            console.Output = new ComponentConsoleOutput(Engine, componentMetadata, componentMetadata.Name);

            m_Engine.SetGlobalValue("console", console);
        }

        internal void SetupComponent(IDTSComponentMetaData100 componentMetadata, ComponentHelper helper)
        {
            // Wraps the metadata's input and output collections and exposes them to scripts as
            // InputCollection and OutputCollection.
            m_javaScriptGlobals["InputCollection"] = new JavaScriptInputCollection(Engine, componentMetadata.InputCollection);
            m_javaScriptGlobals["OutputCollection"] = new JavaScriptOutputCollection(Engine, componentMetadata.OutputCollection);

            // Only works in component mode: the as-cast succeeds only when SetupEngine created
            // JavaScriptComponentGlobals (isTask false), and in task mode component is null and
            // the next line fails.
            var component = m_javaScriptGlobals as JavaScriptComponentGlobals;
            component.ComponentMetadata = componentMetadata;
            component.Helper = helper;
        }

        /// <summary>
        /// Unlocks the variables.
        /// </summary>
        public void UnlockVariables()
        {
            // Expects SetupVariables to have stored the wrapper first; the cast accepts no other
            // kind of value under Variables.
            JavaScriptVariables vars = (JavaScriptVariables)m_javaScriptGlobals["Variables"];
            if (vars != null)
                vars.Unlock();
        }

        public void SetupConnections(Microsoft.SqlServer.Dts.Runtime.Connections connections)
        {
            JavaScriptConnections jscon = new JavaScriptConnections(m_Engine, connections);
            m_javaScriptGlobals["Connections"] = jscon;
        }

        /// <summary>
        /// Replaces whatever the script stored under Parameters with a JavaScriptParameters wrapper
        /// around it; it acts on the value present at call time, so a later reassignment by the
        /// script is not wrapped.
        /// </summary>
        public void WrapParameters()
        {
            object parameters = m_javaScriptGlobals["Parameters"];
            if (parameters != null)
            {
                JavaScriptParameters jsapr = new JavaScriptParameters(parameters as ObjectInstance);
                m_javaScriptGlobals["Parameters"] = jsapr;
            }
        }

        /// <summary>
        /// Evaluates the expression in the engine; if the result is a function, it is called with
        /// the globals object as this and the given arguments, and its return value is discarded.
        /// </summary>
        public Boolean ExecuteExpressionFunction(string expression, Boolean mustExecuteFunction, params object[] arguments)
        {
            object result = Engine.Evaluate(expression);
            Boolean functionFound = false;

            if (result is FunctionInstance)
            {
                ((FunctionInstance)result).Call(m_javaScriptGlobals, arguments);
                functionFound = true;
            }

            // True unless a function was required and none was found: mustExecuteFunction true
            // with a number result gives false, and mustExecuteFunction false always gives true.
            return (!mustExecuteFunction | functionFound);
        }

        public ScriptEngine Engine { get { return m_Engine; } }

        /// <summary>
        /// Because of the as-cast, this returns null when the script left Parameters unset or set
        /// it to a non-object.
        /// </summary>
        public ObjectInstance Parameters { get { return m_javaScriptGlobals["Parameters"] as ObjectInstance; } }

        /// <summary>
        /// Reads the script's m_DerivedColumns property from the globals object as an array, or
        /// null when it is not one.
        /// </summary>
        public ArrayInstance DerivedColumns { get { return m_javaScriptGlobals["m_DerivedColumns"] as ArrayInstance; } }

        /// <summary>
        /// Title, Description and Documentation convert the script's ComponentTitle,
        /// ComponentDescription and ComponentDocumentation values to strings with a null default.
        /// </summary>
        public String Title
        {
            get { return GetValueAsString(m_javaScriptGlobals["ComponentTitle"]); }
        }

        public String Description
        {
            get { return GetValueAsString(m_javaScriptGlobals["ComponentDescription"]); }
        }

        public String Documentation
        {
            get { return GetValueAsString(m_javaScriptGlobals["ComponentDocumentation"]); }
        }

        public ObjectInstance RootObject { get { return m_javaScriptGlobals; } }

        public Boolean CanDebug
        {
            get { return m_CanDebug; }
            set
            {
                // Updates the flag and the engine together so the two never disagree.
                m_CanDebug = value;
                m_Engine.EnableDebugging = value;
            }
        }

        /// <summary>
        /// Shared conversion used by showMessage and the descriptive properties; defValue is handed
        /// on to JavaScriptUtils.GetValueAsString.
        /// </summary>
        private string GetValueAsString(object obj, object defValue)
        {
            return JavaScriptUtils.GetValueAsString(m_Engine, obj, defValue);
        }
    }
}
