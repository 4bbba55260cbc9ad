using System.Collections;
using System.Runtime.CompilerServices;
using System;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataTransformationServices.VsIntegration;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Builds script source by joining snippets added in order; GetCode joins them and Reset clears
	/// them between runs.
	/// </summary>
	internal abstract class BaseCodeGenerator : IVSTACodeGenerator
	{
		//Hashtable of common type codes and their C# name equivilents
		protected static Hashtable TypeCodeNameTable;

		//References to all IDTSxxxxxx100 interfaces
		protected IDTSComponentMetaData100 ComponentMetaData;
		/// <summary>
		/// These references are kept only between InitializeCodeGenerator and code generation.
		/// </summary>
		protected IDTSVariableDispenser100 VariableDispenser;

		//Collection of code snippets that are concatinated to produce the final source code
		private ArrayList Snippets = new ArrayList();

		//Constructor
		public BaseCodeGenerator()
		{
			InitTypeTables();
		}

		public virtual void GenerateCodeModules(out string[] moduleNames, out string[] moduleValues)
		{
			moduleNames = null;
			moduleValues = null;
		}

		public virtual void GenerateMainModule(out string moduleValue)
		{
			moduleValue = null;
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

		public virtual void InitTypeTables()
		{
			// Double-checked locking so the shared static table is filled once. The lock is on the
			// runtime type, so subclasses each lock a different object, yet the inner null check
			// still limits the filling to one thread at a time.
			if (TypeCodeNameTable == null)
			{
				Type myType = this.GetType();
				System.Threading.Monitor.Enter(myType);

				try
				{
					if (TypeCodeNameTable == null)
					{
						TypeCodeNameTable = new Hashtable();
						TypeCodeNameTable.Add(TypeCode.Boolean, "Boolean");
						TypeCodeNameTable.Add(TypeCode.Byte, "Byte");
						TypeCodeNameTable.Add(TypeCode.Char, "Char");
						TypeCodeNameTable.Add(TypeCode.DateTime, "DateTime");
						// DBNull and Empty have no value type of their own, so they map to Object.
						TypeCodeNameTable.Add(TypeCode.DBNull, "Object");
						TypeCodeNameTable.Add(TypeCode.Decimal, "Decimal");
						TypeCodeNameTable.Add(TypeCode.Double, "Double");
						TypeCodeNameTable.Add(TypeCode.Empty, "Object");
						TypeCodeNameTable.Add(TypeCode.Int16, "Int16");
						TypeCodeNameTable.Add(TypeCode.Int32, "Int32");
						TypeCodeNameTable.Add(TypeCode.Int64, "Int64");
						TypeCodeNameTable.Add(TypeCode.Object, "Object");
						TypeCodeNameTable.Add(TypeCode.SByte, "SByte");
						TypeCodeNameTable.Add(TypeCode.Single, "Single");
						TypeCodeNameTable.Add(TypeCode.String, "String");
						TypeCodeNameTable.Add(TypeCode.UInt16, "UInt16");
						TypeCodeNameTable.Add(TypeCode.UInt32, "UInt32");
						TypeCodeNameTable.Add(TypeCode.UInt64, "UInt64");
					}
				}
				finally
				{
					System.Threading.Monitor.Exit(myType);
				}
			}
		}

		public void InitializeCodeGenerator(
			IDTSComponentMetaData100 componentMetaData,
			IDTSVariableDispenser100 variableDispenser)
		{
			//We maintain a reference to the DTS Wrapper COM objects that were passed in.
			//we may need them whilst auto-generating the code snippets.
			this.ComponentMetaData = componentMetaData;
			this.VariableDispenser = variableDispenser;
		}

		protected string GetCode()
		{
			//Loop through all the code snippets and concatinate them

			//Calculate total length of string needed
			int cLength = 0;
			// Summing the lengths first gives the StringBuilder its exact capacity, so it never
			// grows; e.g. snippets of 10 and 25 characters give a capacity of 35.
			foreach (string snippet in Snippets)
			{
				cLength += snippet.Length;
			}

			//Use StringBuilder, it is more efficient.
			StringBuilder sb = new StringBuilder(cLength);

			foreach (string snippet in Snippets)
			{
				sb.Append(snippet);
			}

			return sb.ToString();
		}

		protected void AddSnippet(string codeSnippet)
		{
			Snippets.Add(codeSnippet);
		}

        //Given the input type code, return the C# type name as a string, if found in TypeCodeNameTable
        //Otherwise return an error string
        protected string GetTypeCodeName(TypeCode typeCode)
        {
            // A Hashtable indexer returns null for a missing key, so types outside the table give
            // the UnsupportedType text rather than throwing.
            object val = TypeCodeNameTable[typeCode];
            if (val != null)
                return val.ToString();
            else
                return Res.ScriptComponentPlus.UnsupportedType;
        }

		protected bool IsBlobColumnType(DataType dataType)
		{
			return ((dataType == DataType.DT_NTEXT) ||
				(dataType == DataType.DT_TEXT) ||
				(dataType == DataType.DT_IMAGE));
		}

		//Given an input name string, remove any characters that are not letters or digits
		protected string MakeSymbolName(string input)
		{
			// Every non-letter, non-digit character is dropped, e.g. "Order Id#2" gives
			// "OrderId2". Different inputs can give the same symbol, and an input with none of
			// them gives an empty one.
			StringBuilder sb = new StringBuilder(input.Length);
			int len = input.Length;
			for (int i = 0; i < len; i++)
			{
				char c = input[i];
				if (char.IsLetterOrDigit(c))
					sb.Append(c);
			}
			return sb.ToString();
		}

		protected void Reset()
		{
			//Clear any snippets from our last code gen session
			Snippets.Clear();
		}

		#region Abstract Members
		public abstract string ConvertPipelineBufferValueToScriptType(DataType dataType, int nRowIndex);
		public abstract string GetScriptDataTypeName(DataType dataType);
		#endregion
	}
}
