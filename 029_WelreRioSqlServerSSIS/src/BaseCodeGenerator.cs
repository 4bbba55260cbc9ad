/*
 * Serves as the abstract base for script code generators. Derived classes build code by calling
 * AddSnippet, read the joined text with GetCode and start over with Reset. One static table,
 * filled on the first construction, maps each TypeCode to a type name for GetTypeCodeName and
 * GetVariableType. InitializeCodeGenerator stores the component metadata and variable dispenser
 * that derived classes use.
 */
using WelreRio.SqlServer.SSIS;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.TxScript;
using System;
using System.Collections;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Concurrent;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
	internal abstract class BaseCodeGenerator : IVSTACodeGenerator
	{
		/// <summary>
		/// One evaluation context is shared by every instance and is created on first access
		/// through CodeGeneratorContext.
		/// </summary>
		private static BaseCodeGenerator.CodeGeneratorEvalContext s_codeGeneratorContext;

		protected Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 ComponentMetaData;

		/// <summary>
		/// Because this field is static on the base class, instances of every derived class share
		/// one table keyed by TypeCode.
		/// </summary>
		protected static Hashtable TypeCodeNameTable;

		protected Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 VariableDispenser;

		/// <summary>
		/// Holds code pieces in the order they were added; GetCode joins them.
		/// </summary>
		private System.Collections.ArrayList m_snippets = new System.Collections.ArrayList();

		/// <summary>
		/// The first read creates the context, and later reads return that same object.
		/// </summary>
		protected static BaseCodeGenerator.CodeGeneratorEvalContext CodeGeneratorContext
		{
			get
			{
				if (BaseCodeGenerator.s_codeGeneratorContext == null)
				{
					BaseCodeGenerator.s_codeGeneratorContext = new BaseCodeGenerator.CodeGeneratorEvalContext();
				}
				return BaseCodeGenerator.s_codeGeneratorContext;
			}
		}

		/// <summary>
		/// Filling the table here means GetTypeCodeName can look up names as soon as an instance
		/// exists.
		/// </summary>
		public BaseCodeGenerator()
		{
			InitTypeTables();
		}

		/// <summary>
		/// These defaults give null outputs; derived generators override them.
		/// </summary>
		public virtual void GenerateCodeModules(out string[] classList, out string[] fragmentList)
		{
			classList = null;
			fragmentList = null;
		}

		public virtual void GenerateMainModule(out string code)
		{
			code = null;
		}

		public virtual string GetInternalLanguageID()
		{
			return null;
		}

		public virtual string GetProjectExtensionString()
		{
			return null;
		}

		public virtual string GetSourceFileExtensionString()
		{
			return null;
		}

		public virtual string GetUserLanguageID()
		{
			return null;
		}

		/// <summary>
		/// Evaluates the variable with the shared context and maps the value's runtime type. For
		/// example, an Int32 value gives TypeCode.Int32 and its table entry, while a null value
		/// falls back to the name for TypeCode.Object.
		/// </summary>
		protected string GetVariableType(Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariable100 variable)
		{
			object valueWithContext = variable.GetValueWithContext(BaseCodeGenerator.CodeGeneratorContext);
			if (valueWithContext != null)
			{
				return GetTypeCodeName(Type.GetTypeCode(valueWithContext.GetType()));
			}
			return GetTypeCodeName(Type.GetTypeCode(typeof(object)));
		}

		/// <summary>
		/// Uses a double check: the outer test skips the lock once the table exists, and the inner
		/// test stops a second fill by a thread that waited on the lock.
		/// </summary>
		public virtual void InitTypeTables()
		{
			if (BaseCodeGenerator.TypeCodeNameTable == null)
			{
				object type = GetType();
				lock (type)
				{
					if (BaseCodeGenerator.TypeCodeNameTable == null)
					{
						BaseCodeGenerator.TypeCodeNameTable = new Hashtable();
						BaseCodeGenerator.TypeCodeNameTable.Add(TypeCode.Boolean, i.S.A.ha(1031294571));
						BaseCodeGenerator.TypeCodeNameTable.Add(TypeCode.Byte, i.S.A.ha(1031294553));
						BaseCodeGenerator.TypeCodeNameTable.Add(TypeCode.Char, i.S.A.ha(1031294540));
						BaseCodeGenerator.TypeCodeNameTable.Add(TypeCode.DateTime, i.S.A.ha(1031294535));
						// DBNull, Empty and Object are all given the same name.
						BaseCodeGenerator.TypeCodeNameTable.Add(TypeCode.DBNull, i.S.A.ha(1031294646));
						BaseCodeGenerator.TypeCodeNameTable.Add(TypeCode.Decimal, i.S.A.ha(1031294635));
						BaseCodeGenerator.TypeCodeNameTable.Add(TypeCode.Double, i.S.A.ha(1031294617));
						BaseCodeGenerator.TypeCodeNameTable.Add(TypeCode.Empty, i.S.A.ha(1031294646));
						BaseCodeGenerator.TypeCodeNameTable.Add(TypeCode.Int16, i.S.A.ha(1031294606));
						BaseCodeGenerator.TypeCodeNameTable.Add(TypeCode.Int32, i.S.A.ha(1031294594));
						BaseCodeGenerator.TypeCodeNameTable.Add(TypeCode.Int64, i.S.A.ha(1031294710));
						BaseCodeGenerator.TypeCodeNameTable.Add(TypeCode.Object, i.S.A.ha(1031294646));
						BaseCodeGenerator.TypeCodeNameTable.Add(TypeCode.SByte, i.S.A.ha(1031294698));
						BaseCodeGenerator.TypeCodeNameTable.Add(TypeCode.Single, i.S.A.ha(1031294686));
						BaseCodeGenerator.TypeCodeNameTable.Add(TypeCode.String, i.S.A.ha(1031294675));
						BaseCodeGenerator.TypeCodeNameTable.Add(TypeCode.UInt16, i.S.A.ha(1031294656));
						BaseCodeGenerator.TypeCodeNameTable.Add(TypeCode.UInt32, i.S.A.ha(1031294773));
						BaseCodeGenerator.TypeCodeNameTable.Add(TypeCode.UInt64, i.S.A.ha(1031294762));
					}
				}
			}
		}

		/// <summary>
		/// Nothing else in the base class sets these two fields.
		/// </summary>
		public void InitializeCodeGenerator(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 metaData, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser)
		{
			this.ComponentMetaData = metaData;
			this.VariableDispenser = variableDispenser;
		}

		/// <summary>
		/// Replaces every occurrence of one fixed string with another; a null name throws.
		/// </summary>
		public string MakeEscapedName(string name)
		{
			return name.Replace(i.S.A.ha(1031294751), i.S.A.ha(1031294743));
		}

		/// <summary>
		/// The first pass sums the lengths so the builder gets its exact capacity; for example,
		/// snippets "ab" and "cde" give capacity 5 and the result "abcde".
		/// </summary>
		protected string GetCode()
		{
			int length = 0;
			foreach (string str in this.m_snippets)
			{
				length += str.Length;
			}
			StringBuilder stringBuilder = new StringBuilder(length);
			foreach (string str1 in this.m_snippets)
			{
				stringBuilder.Append(str1);
			}
			return stringBuilder.ToString();
		}

		protected void AddSnippet(string snippet)
		{
			this.m_snippets.Add(snippet);
		}

		/// <summary>
		/// When the lookup yields null, for example for a TypeCode value not in the table, the
		/// UnsupportedType resource text is returned instead.
		/// </summary>
		protected string GetTypeCodeName(TypeCode typeCode)
		{
			object item = BaseCodeGenerator.TypeCodeNameTable[typeCode];
			if (item != null)
			{
				return (string)item;
			}
			return (string)Res.ScriptComponentPlus.UnsupportedType;
		}

		/// <summary>
		/// Returns true only for DT_IMAGE, DT_NTEXT and DT_TEXT.
		/// </summary>
		protected bool IsBlobColumnType(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType type)
		{
			if (type == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE)
			{
				return true;
			}
			if (type == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT)
			{
				return true;
			}
			return type == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT;
		}

		/// <summary>
		/// Skips leading characters until the first letter, then keeps only letters and digits. For
		/// example, "1st Name-2" becomes "stName2"; null, empty or letter-free input gives an empty
		/// string.
		/// </summary>
		protected string MakeSymbolName(string name)
		{
			if (string.IsNullOrEmpty(name))
				return string.Empty;

			var symbolName = new StringBuilder(name.Length);
			var nameLength = name.Length;
			int i = 0;

			while (i < nameLength && !char.IsLetter(name[i]))
				++i;
			while (i < nameLength)
			{
				if (char.IsLetterOrDigit(name[i]))
					symbolName.Append(name[i]);
				++i;
			}

			return symbolName.ToString();
		}

		/// <summary>
		/// Clears the snippets so the next GetCode starts from nothing.
		/// </summary>
		protected void Reset()
		{
			this.m_snippets.Clear();
		}

		/// <summary>
		/// Derived classes supply the language-specific mappings from pipeline data types.
		/// </summary>
		public abstract string ConvertPipelineBufferValueToScriptType(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType p0, int p1);

		public abstract string GetScriptDataTypeName(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType p0);

		/// <summary>
		/// This context is passed when reading variable values; it allows sensitive values and
		/// reports option 0.
		/// </summary>
		protected sealed class CodeGeneratorEvalContext : Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSEvaluatorContext100
		{
			public bool AllowSensitiveValues
			{
				get
				{
					return true;
				}
			}

			public CodeGeneratorEvalContext()
			{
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
