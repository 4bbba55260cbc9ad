/*
 * Creates and configures a Jurassic script engine for a host that runs either as a task or as a
 * pipeline component, chosen by the isTask flag at construction. Startup installs a root globals
 * object under Dts or ComponentMetadata and registers helper functions (logging, include, sleep,
 * type lookup, interface passing, P/Invoke creation), SSIS enum types and constructors. The host
 * then calls the Setup methods to attach Variables, Connections, Inputs, Outputs and a console to
 * that shared globals object. Afterwards it reads script-defined values back through the
 * properties. A console must be set up before script calls fireInformation, which looks it up at
 * call time.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Web;
    using System.Windows.Forms;

    using Jurassic;
    using Jurassic.Library;

    using static WelreRio.Rest.Connection;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using Microsoft.SqlServer.Dts.Runtime;
    using Microsoft.SqlServer.Dts.Runtime.Wrapper;
    using Microsoft.SqlServer.Dts.Tasks.ScriptTask;

    using InfoBox;

    public class JavaScriptExecutionHelper
    {
        #region Members

        /// <summary>
        /// Chooses at startup between task globals (Dts plus Results) and component globals
        /// (ComponentMetadata); only Startup reads it.
        /// </summary>
        private bool m_isTask;
        /// <summary>
        /// Stored and exposed through CanDebug; nothing else in this class reads it.
        /// </summary>
        private bool m_canDebug = false;
        private ScriptEngine m_engine;
        /// <summary>
        /// When true, fireInformation also shows a message box in addition to writing to the
        /// console.
        /// </summary>
        private bool m_isInteractiveMode;
        /// <summary>
        /// Root object shared by script and host. The Setup methods store Variables, Connections,
        /// Inputs and Outputs on it, the read-back properties look up script-set values on it, and
        /// it serves as the this value for type-filter callbacks and expression functions.
        /// </summary>
        protected ObjectInstance m_javaScriptGlobals;

        #endregion

        #region Constructors

        public JavaScriptExecutionHelper(bool isTask, bool canDebug, bool isInteractiveMode)
        {
            m_isTask = isTask;
            m_canDebug = canDebug;
            m_isInteractiveMode = isInteractiveMode;
            // The engine and globals exist once the constructor returns, so the Setup methods can
            // be called right away.
            Startup();
        }

        #endregion

        #region Implementation

        private void Startup()
        {
            m_engine = new ScriptEngine();

            // Enabled so that CLR types, such as the enum types registered below, can be handed to
            // scripts as values.
            m_engine.EnableExposedClrTypes = true;

            if (m_isTask)
            {
                m_javaScriptGlobals = new JavaScriptTaskGlobals(m_engine);
                m_engine.SetGlobalValue(@"Dts", m_javaScriptGlobals);
                // Results is registered only in task mode; component scripts do not get it.
                m_engine.SetGlobalValue(@"Results", new JavaScriptResults(m_engine));
            }
            else //pipeline component
            {
                m_javaScriptGlobals = new JavaScriptComponentGlobals(m_engine);
                m_engine.SetGlobalValue(@"ComponentMetadata", m_javaScriptGlobals);
            }

            // Registered in both modes, after the mode-specific globals.
            m_engine.SetGlobalValue(@"XMLHttpRequest", new XMLHttpRequestConstructor(m_engine));

            // Global function setup

            m_engine.SetGlobalFunction(@"fireInformation", (Action<object>)(delegate(object arg1) // both task and component pipeline
                                                                     {
                                                                         // The console global is fetched on each call and
                                                                         // cast to DtsConsole. SetupDtsConsole,
                                                                         // SetupVSConsole or SetupComponentConsole must
                                                                         // therefore have run first; otherwise the cast
                                                                         // yields null and the call throws
                                                                         // NullReferenceException.
                                                                         string value = GetValueAsString(arg1, null);
                                                                         (m_engine.GetGlobalValue(@"console") as DtsConsole).DtsInfo(@"Information: " + value);
                                                                         if (m_isInteractiveMode)
                                                                             InformationBox.Show(value, @"WelreRio SSIS+", InformationBoxIcon.Information);
                                                                     }));
            // Files for Include are resolved under the js folder of the install directory; the
            // path is computed once, at startup.
            string jsPath = Path.Combine(Utils.GetInstallFolder(), @"js");
            Func<string, object> includeFunction = (Func<string, object>)(delegate(string arg1)
                                                                     {
                                                                         // The .js extension is appended when missing, so
                                                                         // Include("utils") and Include("utils.js") load the
                                                                         // same file. The file is evaluated in this same
                                                                         // engine, so its top-level declarations become
                                                                         // globals for the calling script, and the value of
                                                                         // its last statement is returned.
                                                                         if (!arg1.EndsWith(@".js")) arg1 += @".js";
                                                                         ScriptSource scriptSource = new FileScriptSource(Path.Combine(jsPath, arg1));
                                                                         return Engine.Evaluate(scriptSource);
                                                                     });
            m_engine.SetGlobalFunction(@"Include", includeFunction);
            m_engine.SetGlobalFunction(@"sleep", (Action<int>)(delegate(int arg1) // both task and component pipeline
                                       {
                                           // Blocks the engine's thread for the given number of
                                           // milliseconds.
                                           System.Threading.Thread.Sleep(arg1);
                                       }));
            // The second script argument is an optional filter function used only when a type name
            // matches several types; see GetCLRType.
            m_engine.SetGlobalFunction(@"getCLRType", (Func<string, object, ObjectInstance>)((name, func) => GetCLRType(name, func)));
            m_engine.SetGlobalFunction(@"getCOMType", (Func<string, object, object>)((progId, culture) => GetCOMType(progId, culture)));
            m_engine.SetGlobalFunction(@"getSSISType", (Func<string, object>)(delegate(string objName) // both task and component pipeline
                                                                    {
                                                                        return GetSSISType(objName);
                                                                    }));
            m_engine.SetGlobalFunction(@"passAsInterface", (Func<object, object>)((arg) => PassAsInterface(arg)));
            // The script argument order differs from CreatePInvoke's, and the lambda reorders it.
            // The script passes member, dll, returnType, parameterTypes, then charSet, method
            // attributes, managed calling conventions and native calling convention, the last
            // arriving in the parameter named culture.
            m_engine.SetGlobalFunction(@"CreatePInvokeFunction", (Func<object, object, object, object, object, object, object, object, FunctionInstance>)
                ((m, d, r, p, p2, att, cc, cs) => CreatePInvoke(m, d, r, p, att, cc, p2, cs)));

            // pass global types
            m_engine.SetGlobalValue(@"DataType", typeof(DataType));
            // Enum types are exposed as globals so that scripts can refer to their members by
            // name.
            m_engine.SetGlobalValue(@"DTSRowDisposition", typeof(DTSRowDisposition));
            m_engine.SetGlobalValue(@"DTSObjectType", typeof(DTSObjectType));
            m_engine.SetGlobalValue(@"DTSUsageType", typeof(DTSUsageType));
            m_engine.SetGlobalValue(@"DTSPersistState", typeof(DTSPersistState));
            m_engine.SetGlobalValue(@"DTSCustomPropertyExpressionType", typeof(DTSCustomPropertyExpressionType));
            // Connection is a constructor function, unlike the type values above.
            m_engine.SetGlobalValue(@"Connection", new JsConnectionConstructor(m_engine));

            // pass non-standard clr object types
            m_engine.SetGlobalValue(@"HttpUtility", typeof(HttpUtility));
        }

        private string GetValueAsString(object arg1, object arg2)
        {
            // No extra conversion argument is given; both remaining options are null.
            return JavaScriptUtils.GetValueAsString(m_engine, arg1, arg2, null);
        }

        private ObjectInstance GetCLRType(string name, object filterFunc)
        {
            // Type.GetType resolves assembly-qualified names and types in the calling assembly or
            // mscorlib. Anything else falls back to the broader search by Utils.GetTypes.
            System.Type type = System.Type.GetType(name);
            if (type == null)
            {
                List<System.Type> list = Utils.GetTypes(name);
                // A single candidate is taken directly; with several candidates, the optional
                // filter decides.
                if (list.Count == 1)
                    type = list[0];
                else if (list.Count > 0)
                {
                    // resolve ambiguous type
                    FunctionInstance funcTypeFilter = filterFunc as FunctionInstance;
                    // Without a filter function, the first candidate found wins.
                    if (funcTypeFilter == null)
                        type = list[0];
                    else
                    {
                        foreach (System.Type a in list)
                        {
                            // The filter is called with the globals as this and the candidate's
                            // assembly full name; the first candidate for which it returns a
                            // truthy value is chosen. For example, a filter testing
                            // name.indexOf("Version=4") >= 0 keeps only a matching assembly. If no
                            // candidate passes, type stays null.
                            if (TypeConverter.ToBoolean(funcTypeFilter.Call(m_javaScriptGlobals, a.Assembly.FullName)))
                            {
                                type = a;
                                break;
                            }
                        }
                    }
                }
                // Reached with null when the search found nothing or the filter rejected every
                // candidate. The error is wrapped so that the script can catch it as a JavaScript
                // exception.
                if (type == null)
                    throw JavaScriptUtils.WrapException(m_engine, new Exception(string.Format(Res.Common.ObjectNotFound_1P, name)));
            }
            return ClrStaticTypeWrapper.FromCache(m_engine, type);
        }

        private ObjectInstance GetCOMType(string progId, object culture)
        {
            // GetTypeFromProgID returns null for a ProgID that is not registered. Unlike in
            // GetCLRType, the exception here is thrown unwrapped.
            System.Type type = System.Type.GetTypeFromProgID(progId);
            if (type == null)
                throw new Exception(string.Format(Res.JavaScriptCommon.ExceptionMissingTypeWithProgID_1P, progId));
            ClrCOMStaticTypeWrapper t = new ClrCOMStaticTypeWrapper(m_engine, type);
            CultureInfo ci = null;
            // A number or numeric string is taken as an LCID (1033 or "1033"); any other string is
            // taken as a culture name (e.g. "de-DE"). Any other value, including null, leaves the
            // wrapper's CultureInfo null. Convert.ToInt32 rounds a double to the nearest integer.
            if (culture is int || culture is uint || culture is double)
            {
                ci = new CultureInfo(Convert.ToInt32(culture));
            }
            else if (culture is string)
            {
                int optInt;
                if (int.TryParse((string)culture, out optInt))
                {
                    ci = new CultureInfo(optInt);
                }
                else
                    ci = new CultureInfo((string)culture);
            }
            t.CultureInfo = ci;
            return t;
        }

        /// <summary>
        /// Gets constructor for specified SSIS type
        /// </summary>
        /// <param name="name">Synonym or a type full name without assembly</param>
        /// <returns>Javascript object</returns>
        private ObjectInstance GetSSISType(string name)
        {
            // Any failure from Utils.GetSsisType, including an unknown name, is rethrown as a
            // script exception so that the script can catch it.
            try
            {
                System.Type type = Utils.GetSsisType(name);
                return ClrStaticTypeWrapper.FromCache(m_engine, type);
            }
            catch (Exception ex)
            {
                throw JavaScriptUtils.WrapException(m_engine, ex);
            }
        }

        private object PassAsInterface(object arg)
        {
            // A non-object argument becomes null through the as-cast before it reaches the
            // factory.
            return InterfaceFactory.GetInterface(arg as ObjectInstance);
        }

        /// <summary>
        /// Create PInvoke function with the specified signature
        /// </summary>
        /// <param name="member">Dll Member</param>
        /// <param name="dll">Dll name</param>
        /// <param name="returnType">Return type</param>
        /// <param name="parameterTypes">Parameter types</param>
        /// <param name="attributes">Method Attributes</param>
        /// <param name="callingConvention">Calling convention</param>
        /// <param name="charSet">Character Set</param>
        /// <returns></returns>
        private FunctionInstance CreatePInvoke(
            object member, object dll, object returnType, object parameterTypes, object attributes,
            object callingConvention, object charSet, object culture)
        {
            // The member and DLL names must be strings after unwrapping; any other value throws
            // ArgumentException with the given message.
            string memberName = GetStringArgument(member, Res.JavaScriptCommon.PInvokeNameShouldBeString);
            string dllName = GetStringArgument(dll, Res.JavaScriptCommon.PInvokeDllNameShouldBeString);

            // Default attributes: FamANDAssem (2) combined with Family (4) gives 6, the value of
            // MethodAttributes.Public. Adding Static and PinvokeImpl yields a public static
            // P/Invoke method.
            System.Reflection.MethodAttributes methAttrs = GetOptionalArgument(attributes,
                System.Reflection.MethodAttributes.FamANDAssem | System.Reflection.MethodAttributes.Family |
                System.Reflection.MethodAttributes.Static | System.Reflection.MethodAttributes.PinvokeImpl,
                Res.JavaScriptCommon.PInvokeMethodAttributesWrongType);
            // The managed calling convention defaults to Standard, the native one to Cdecl, and
            // the character set below to Auto.
            System.Reflection.CallingConventions callingConv = GetOptionalArgument(callingConvention,
                System.Reflection.CallingConventions.Standard, Res.JavaScriptCommon.PInvokeCallingConventionsWrongType);
            System.Runtime.InteropServices.CallingConvention nativeCallingConv = GetOptionalArgument(culture,
                System.Runtime.InteropServices.CallingConvention.Cdecl, Res.JavaScriptCommon.PInvokeCallingConventionWrongType);

            System.Runtime.InteropServices.CharSet charSetEnum = GetOptionalArgument(charSet,
                System.Runtime.InteropServices.CharSet.Auto, Res.JavaScriptCommon.PInvokeCharSetWrongType);
            // The return type is required; "void" is accepted through the alias table in
            // GetTypeArgument.
            System.Type returnTypeType = GetTypeArgument(returnType, Res.JavaScriptCommon.PInvokeReturnTypeWrongType);
            // The parameter types are required, either as a Type[] or as a script array of type
            // values or names.
            System.Type[] parameterTypesArr = GetTypeArrayArgument(parameterTypes);

            return PInvokeFactory.GetPInvokeFunction(m_engine, memberName, dllName, methAttrs, callingConv, returnTypeType, parameterTypesArr,
                nativeCallingConv, charSetEnum);
        }

        private static string GetStringArgument(object arg, string exMessage)
        {
            object o = TypeUtilities.UnwrapClrValues(arg);
            if (o is string) return (string)o;
            throw new ArgumentException(exMessage);
        }

        /// <summary>
        /// Null means the value was omitted, and the default is used. A boxed int or
        /// MethodAttributes is cast straight to T. A string is parsed with Enum.Parse, which is
        /// case-sensitive and accepts comma-separated flag names such as "Public, Static". Any
        /// other input throws ArgumentException with the caller's message.
        /// </summary>
        private static T GetOptionalArgument<T>(object arg, T defVal, string exMessage)
        {
            object o = TypeUtilities.UnwrapClrValues(arg);
            if (o == null) return defVal;
            if (o is System.Reflection.MethodAttributes || o is int) return (T)o;
            if (o is string) return (T)Enum.Parse(typeof(T), (string)o);
            throw new ArgumentException(exMessage);
        }

        private static System.Type GetTypeArgument(object arg, string exMessage)
        {
            object o = TypeUtilities.UnwrapClrValues(arg);
            if (o is System.Type) return (System.Type)o;
            
            string typeName = o as string;
            if (typeName != null)
            {
                System.Type type;
                // Names containing a dot go to Type.GetType as given, e.g. "System.Int32". Shorter
                // names are mapped through the alias table and prefixed with System.
                if (typeName.Contains(@"."))
                    type = System.Type.GetType(typeName);
                else
                {
                    // analize type name
                    Dictionary<string, string> usualTypes = new Dictionary<string, string>()
                    {
                        {"int", "Int32"},
                        {"uint", "UInt32"},
                        {"byte", "Byte"},
                        {"short", "Int16"},
                        {"boolean", "Boolean"},
                        {"bool", "Boolean"},
                        {"long", "Int64"},
                        {"string", "String"},
                        {"single", "Single"},
                        {"float", "Single"},
                        {"double", "Double"},
                        {"char", "Char"},
                        {"void", "Void"},
                        {"intptr", "IntPtr"}
                    };
                    string tName;
                    // Trace: "INT" lowercases to "int", maps to "Int32" and gives System.Int32.
                    // "int[]" misses the table, but its stem "int" maps, so the name becomes
                    // "Int32[]" and gives System.Int32[]. "Decimal" is no alias and is tried as
                    // System.Decimal.
                    if (usualTypes.TryGetValue(typeName.ToLower(), out tName))
                        typeName = tName;
                    else if (typeName.Substring(typeName.Length - 2, 2) == @"[]")
                    {
                        string tName2 = typeName.Substring(0, typeName.Length - 2).ToLower();
                        if (usualTypes.TryGetValue(tName2, out tName))
                            typeName = tName + @"[]";
                    }
                    type = System.Type.GetType(@"System." + typeName);
                }
                // A name that resolves to no type falls through to the ArgumentException, as does
                // any value that is neither a Type nor a string.
                if (type != null) return type;
            }

            throw new ArgumentException(exMessage);
        }

        private static System.Type[] GetTypeArrayArgument(object arg)
        {
            object o = TypeUtilities.UnwrapClrValues(arg);
            // A ready Type[] is accepted as is.
            if (o is System.Type[]) return (System.Type[])o;

            ArrayInstance arr = o as ArrayInstance;
            if (arr != null)
            {
                System.Type[] types = new System.Type[arr.Length];
                int i = 0;
                foreach (object typ in arr.ElementValues)
                {
                    // Each element is resolved like the return type. The error message carries the
                    // zero-based position, so a bad second element reports position 1.
                    types[i] = GetTypeArgument(typ, string.Format(Res.JavaScriptCommon.PInvokeParameterTypesWrongTypePosition_1P, i));
                    i++;
                }
                return types;
            }

            throw new ArgumentException(Res.JavaScriptCommon.PInvokeParameterTypesWrongType);
        }

        #endregion

        #region Method invocation

        /// <summary>
        /// Common host context setup
        /// </summary>
        /// <param name="variableDispenser"></param>
        public void SetupVariables(VariableDispenser variableDispenser)
        {
            // A new wrapper is created on each call, replacing any earlier Variables on the
            // globals.
            JavaScriptVariables jsDts = new JavaScriptVariables(m_engine, variableDispenser);
            m_javaScriptGlobals[@"Variables"] = jsDts;
        }

        /// <summary>
        /// Common host context setup
        /// </summary>
        /// <param name="scriptObjectModel"></param>
        /// <param name="subComponent"></param>
        public void SetupDtsConsole(ScriptObjectModel scriptObjectModel, string subComponent)
        {
            // Each console setup replaces the console global, so the last call decides where
            // script output and fireInformation messages go.
            DtsConsole console = new DtsConsole(this.Engine);
            console.Output = new DtsConsoleOutput(this.Engine, scriptObjectModel, subComponent);
            m_engine.SetGlobalValue(@"console", console);
        }

        /// <summary>
        /// Common host context setup
        /// </summary>
        /// <param name="subComponent"></param>
        public void SetupVSConsole(string subComponent)
        {
            DtsConsole console = new DtsConsole(this.Engine);
            console.Output = new VSConsoleOutput(this.Engine, subComponent);
            m_engine.SetGlobalValue(@"console", console);
        }

        /// <summary>
        /// Common host context setup
        /// </summary>
        /// <param name="componentMetadata"></param>
        public void SetupComponentConsole(IDTSComponentMetaData100 componentMetadata)
        {
            DtsConsole console = new DtsConsole(this.Engine);
            // The component's own name is passed as the subcomponent label.
            console.Output = new ComponentConsoleOutput(this.Engine, componentMetadata, componentMetadata.Name);
            m_engine.SetGlobalValue(@"console", console);
        }

        internal void SetupComponent(IDTSComponentMetaData100 componentMetadata, ComponentHelper helper)
        {
            // Inputs and Outputs wrap the component's collections and are stored on the globals
            // like the other Setup results.
            m_javaScriptGlobals[@"Inputs"] = new JavaScriptInputCollection(this.Engine, componentMetadata.InputCollection);
            m_javaScriptGlobals[@"Outputs"] = new JavaScriptOutputCollection(this.Engine, componentMetadata.OutputCollection);
            // Valid only when the helper was constructed with isTask false; with task globals, the
            // as-cast gives null and the next line throws NullReferenceException.
            JavaScriptComponentGlobals componentGlobals = m_javaScriptGlobals as JavaScriptComponentGlobals;
            componentGlobals.ComponentMetadata = componentMetadata;
            componentGlobals.Helper = helper;
        }

        public void UnlockVariables()
        {
            // Relies on SetupVariables having stored a JavaScriptVariables object there; the
            // direct cast throws InvalidCastException for any other kind of value.
            JavaScriptVariables jsDts = (JavaScriptVariables)m_javaScriptGlobals[@"Variables"];
            if (jsDts != null)
            {
                jsDts.Unlock();
            }
        }

        public void SetupConnections(Connections connections)
        {
            JavaScriptConnections jsConnections = new JavaScriptConnections(m_engine, connections);
            // Replaces any earlier Connections object on the globals.
            m_javaScriptGlobals[@"Connections"] = jsConnections;
        }

        public void WrapParameters()
        {
            // Reads the Parameters object the script defined on the globals and replaces it with a
            // JavaScriptParameters wrapper around it. It therefore has an effect only after the
            // script has run its definitions.
            object parameters = m_javaScriptGlobals.GetPropertyValue(@"Parameters");
            if (parameters != null)
            {
                JavaScriptParameters jsParameters = new JavaScriptParameters(parameters as ObjectInstance);
                m_javaScriptGlobals[@"Parameters"] = jsParameters;
            }
        }

        /// <summary>
        /// Executes pipeline expression function
        /// </summary>
        /// <remarks>
        /// Since function may be omitted it resorts to evaluation of expression
        /// </remarks>
        /// <param name="expression">JavaScript function expression</param>
        /// <param name="mustExecuteFunction">is execution of function compulsory?</param>
        /// <param name="arguments">Arguments</param>
        /// <returns>Execution result</returns>
        public bool ExecuteExpressionFunction(string expression, bool mustExecuteFunction, params object[] arguments)
        {
            // The expression is evaluated in global scope, so any declarations it makes persist in
            // the engine for later calls.
            object result = m_engine.Evaluate(expression);
            bool retVal = false;
            // A function result is called with the globals as this and the given arguments; its
            // return value is ignored.
            if (result is FunctionInstance)
            {
                (result as FunctionInstance).Call(m_javaScriptGlobals, arguments);
                retVal = true;
            }
            // Returns true when no function is required or when one was called. For example, "1+1"
            // gives false with mustExecuteFunction true and true with it false, while
            // "(function(x){})" gives true either way.
            return !mustExecuteFunction || mustExecuteFunction && retVal;
        }

        #endregion

        #region Properties

        public ScriptEngine Engine
        {
            get { return m_engine; }
        }

        // SSIS only
        public ObjectInstance Parameters
        {
            // Returns null unless the script assigned an object here, possibly replaced since by
            // WrapParameters.
            get { return m_javaScriptGlobals[@"Parameters"] as ObjectInstance; }
        }

        // Pipeline only
        public ArrayInstance DerivedColumns
        {
            // Returns null unless the script assigned an array to DerivedColumns.
            get { return m_javaScriptGlobals[@"DerivedColumns"] as ArrayInstance; }
        }

        public string Title
        {
            // Title, Description and Documentation read the script-assigned pipelineTitle,
            // pipelineDescription and pipelineDocumentation values from the globals and convert
            // them to strings with JavaScriptUtils.
            get { return JavaScriptUtils.GetValueAsString(m_engine, m_javaScriptGlobals[@"pipelineTitle"], null, null); }
        }

        public string Description
        {
            get { return JavaScriptUtils.GetValueAsString(m_engine, m_javaScriptGlobals[@"pipelineDescription"], null, null); }
        }

        public string Documentation
        {
            get { return JavaScriptUtils.GetValueAsString(m_engine, m_javaScriptGlobals[@"pipelineDocumentation"], null, null); }
        }

        public ObjectInstance RootObject
        {
            get
            {
                // The same object installed under Dts or ComponentMetadata at startup.
                return m_javaScriptGlobals;
            }
        }

        public bool CanDebug
        {
            get
            {
                return m_canDebug;
            }
            set
            {
                // Only stores the flag; nothing in this class acts on it.
                m_canDebug = value;
            }
        }

        #endregion
    }
}
