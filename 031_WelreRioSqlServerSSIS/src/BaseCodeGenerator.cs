using System;
using System.Collections;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.TxScript;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Base class for script code generators. Every language-specific member returns null here;
    /// subclasses supply real values.
    /// </summary>
    abstract class BaseCodeGenerator : IVSTACodeGenerator
    {
        /// <summary>
        /// Lazily creates one evaluation context shared by all generators. The check is not locked,
        /// so concurrent first calls may each create one.
        /// </summary>
        protected static CodeGeneratorEvalContext CodeGeneratorContext
        {
            get
            {
                if (s_codeGeneratorContext == null)
                {
                    s_codeGeneratorContext = new CodeGeneratorEvalContext();
                }
                return s_codeGeneratorContext;
            }
        }

        private static CodeGeneratorEvalContext s_codeGeneratorContext;

        protected IDTSComponentMetaData100 ComponentMetaData;

        private ArrayList Snippets = new ArrayList();

        // Used to map between the pipeline data type and script data type.

        protected static Hashtable TypeCodeNameTable;

        // Enables use of user::variables inside of the code generation if needed.
        protected IDTSVariableDispenser100 VariableDispenser;

        /// <summary>
        /// Returns the script expression that reads buffer column index as the script type for
        /// dataType.
        /// </summary>
        public abstract string ConvertPipelineBufferValueToScriptType(DataType dataType, int index);

        public abstract string GetScriptDataTypeName(DataType dataType);

        /// <summary>
        /// Constructor for the class. InitTypeTables() performs some necessary initialization.
        /// </summary>
        public BaseCodeGenerator()
        {
            InitTypeTables();
        }

        /// <summary>
        /// Generate code into virtual files.
        /// </summary>
        /// <param name="codeFiles">The list of 
        /// virtual source code file names.</param>
        /// <param name="codeFileCodes">The list of source code corresponding to an element of files.</param>
        public virtual void GenerateCodeModules(out string[] codeFiles, out string[] codeFileCodes)
        {
            codeFiles = null;
            codeFileCodes = null;
        }

        /// <summary>
        /// Generate the main module code.
        /// </summary>
        /// <param name="mainCode">The generated main module code.</param>
        public virtual void GenerateMainModule(out string mainCode)
        {
            mainCode = null;
        }

        /// <summary>
        /// The ID of the script mode used for code compilation.
        /// </summary>
        /// <returns>Always null.</returns>
        public virtual string GetInternalLanguageID()
        {
            return null;
        }

        /// <summary>
        /// This is the file extension used for project files for this language.
        /// </summary>
        /// <returns>Always null.</returns>
        public virtual string GetProjectExtensionString()
        {
            return null;
        }

        /// <summary>
        /// The file extension for source code files in the project language.
        /// </summary>
        /// <returns>Always null.</returns>
        public virtual string GetSourceFileExtensionString()
        {
            return null;
        }

        /// <summary>
        /// Gets the current script language.
        /// </summary>
        /// <returns>Always null.</returns>
        public virtual string GetUserLanguageID()
        {
            return null;
        }

        /// <summary>
        /// Maps a variable name to its respective code representation.
        /// </summary>
        /// <param name="variable">The variable data type.</param>
        protected string GetVariableType(IDTSVariable100 variable)
        {
            // GetValueWithContext requires an evaluator context as context.
            // CodeGeneratorContext is built to provide a simple context.
            
            Object value = variable.GetValueWithContext(CodeGeneratorContext);
            // A null value cannot report its type, so it falls back to the Object mapping, which
            // gives "object".
            if (null != value)
            {
                return GetTypeCodeName(Type.GetTypeCode(value.GetType()));
            }
            return GetTypeCodeName(Type.GetTypeCode(typeof(Object)));
        }

        /// <summary>
        /// Base types that all users of component will have access to.
        /// Additional user data types can be mapped to types defined in the script.
        /// </summary>
        public virtual void InitTypeTables()
        {
            if (null == TypeCodeNameTable)
            {
                // Double-checked creation of the shared table. The lock is the runtime type of the
                // instance, so subclasses of different types do not exclude each other.
                lock (this.GetType())
                {
                    if (TypeCodeNameTable == null)
                    {
                        TypeCodeNameTable = new Hashtable();
                        // Only Object, DBNull and Empty map to a real type name. Every other entry
                        // is a comment string, so the generated code comments out the declaration.
                        TypeCodeNameTable.Add(TypeCode.Boolean, "// BOOLEAN UNSUPPORTED");
                        TypeCodeNameTable.Add(TypeCode.Byte, "// BYTE UNSUPPORTED");
                        TypeCodeNameTable.Add(TypeCode.Char, "// CHAR UNSUPPORTED");
                        TypeCodeNameTable.Add(TypeCode.DateTime, "// DATETIME UNSUPPORTED");
                        TypeCodeNameTable.Add(TypeCode.DBNull, "object");
                        TypeCodeNameTable.Add(TypeCode.Decimal, "// DECIMAL UNSUPPORTED");
                        TypeCodeNameTable.Add(TypeCode.Double, "// DOUBLE UNSUPPORTED");
                        TypeCodeNameTable.Add(TypeCode.Empty, "object");
                        TypeCodeNameTable.Add(TypeCode.Int16, "// SHORT UNSUPPORTED");
                        TypeCodeNameTable.Add(TypeCode.Int32, "// INT UNSUPPORTED");
                        TypeCodeNameTable.Add(TypeCode.Int64, "// LONG UNSUPPORTED");
                        TypeCodeNameTable.Add(TypeCode.Object, "object");
                        TypeCodeNameTable.Add(TypeCode.SByte, "// SBYTE UNSUPPORTED");
                        TypeCodeNameTable.Add(TypeCode.Single, "// FLOAT UNSUPPORTED");
                        TypeCodeNameTable.Add(TypeCode.String, "// STRING UNSUPPORTED");
                        TypeCodeNameTable.Add(TypeCode.UInt16, "// USHORT UNSUPPORTED");
                        TypeCodeNameTable.Add(TypeCode.UInt32, "// UINT UNSUPPORTED");
                        TypeCodeNameTable.Add(TypeCode.UInt64, "// ULONG UNSUPPORTED");
                    }
                }
            }
        }

        /// <summary>
        /// External method to use to set the properties needed once the code generator has been allocated.
        /// </summary>
        public void InitializeCodeGenerator(IDTSComponentMetaData100 componentMetaData, IDTSVariableDispenser100 variableDispenser)
        {
            ComponentMetaData = componentMetaData;
            VariableDispenser = variableDispenser;
        }

        /// <summary>
        /// Returns the name with special characters escaped.
        /// </summary>
        /// <param name="argName">The name of the object to escape.</param>
		
        public string MakeEscapedName(string argName)
        { 
            // Doubles each @, so "a@b" becomes "a@@b". A null argName throws.
            return argName.Replace("@","@@");
        }

        /// <summary>
        /// Concatenates the snippets in insertion order. The first pass sums their lengths so the
        /// builder is allocated once.
        /// </summary>
        protected string GetCode()
        {
            int snippetLength = 0;

            foreach (string snippet in Snippets)
            {
                snippetLength += snippet.Length;
            }

            StringBuilder result = new StringBuilder(snippetLength);

            foreach (string snippet in Snippets)
            {
                result.Append(snippet);
            }

            return result.ToString();
        }

        /// <summary>
        /// Snippets accumulate until Reset; GetCode does not clear them.
        /// </summary>
        protected void AddSnippet(string snippet)
        {
            Snippets.Add(snippet);
        }

        protected string GetTypeCodeName(TypeCode val)
        {
            // Keys are boxed TypeCode values, matching how InitTypeTables added them. Missing keys
            // return null and fall through to the resource text.
            Object type = TypeCodeNameTable[val];
            if (null != type)
            {
                return (string)type;
            }
            return Res.ScriptComponentPlus.UnsupportedType;
        }

        /// <summary>
        /// Only DT_TEXT, DT_NTEXT and DT_IMAGE count as blob columns; every other type returns
        /// false.
        /// </summary>
        protected bool IsBlobColumnType(DataType dtType)
        {
            switch (dtType)
            {
                case DataType.DT_TEXT:
                case DataType.DT_NTEXT:
                case DataType.DT_IMAGE:
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This functions creates C# compliant variable names.
        /// </summary>
        protected string MakeSymbolName(string name)
        {
            // Null or empty input returns an empty string rather than throwing.
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }

            StringBuilder Result = new StringBuilder(name.Length);
            int len = name.Length;

            // Characters before the first letter are dropped; from there on only letters and
            // digits are kept. Example: "1st Name" becomes "stName". Input with no letter gives an
            // empty string.
            for (int i = 0; i < len; i++)
            {
                if (Char.IsLetter(name[i]))
                {
                    for (; i < len; i++)
                    {
                        if (Char.IsLetterOrDigit(name[i]))
                        {
                            Result.Append(name[i]);
                        }
                    }
                }
            }

            return Result.ToString();
        }

        protected void Reset()
        {
            Snippets.Clear();
        }

        /// <summary>
        /// Minimal evaluator context required by GetValueWithContext.
        /// </summary>
        protected sealed class CodeGeneratorEvalContext : IDTSEvaluatorContext100
        {
            public CodeGeneratorEvalContext()
            {
            }

            /// <summary>
            /// Lets sensitive variable values be read during evaluation.
            /// </summary>
            public bool AllowSensitiveValues
            {
                get
                {
                    return true;
                }
            }

            public int Option
            {
                get
                {
                    return 0;
                }
            }
        }
    }
}
