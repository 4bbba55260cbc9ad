/*
 * Implements an SSIS control-flow task that renders an NVelocity template and writes the output to
 * a file connection or to a package variable. Validate and Execute both bracket their work with
 * the helper's Init and a Release in a finally block. Execute calls ExecuteTemplate, which loads
 * the template text (inline or from a file connection) and finds the named macro. It then turns
 * each macro argument into a context entry drawn from literal text, a file, a variable or a
 * component's data reader, and merges the result through a TemplateWriter. Template and Result
 * store connection IDs when they refer to connections and return connection names, resolved
 * through the connections captured in InitializeTask; the nested enumerators adapt recordsets,
 * data readers and other sequences for template loops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using System.IO;
using System.ComponentModel;
using System.Data;
using System.Text;


using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.VisualBasic;
using Res = WelreRio.SqlServer.SSIS.Properties.Resources;
using NVelocity;
using NVelocity.Context;
using ADODB;
using IDataReader = System.Data.IDataReader;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Registers the class as an SSIS task and names the separate assembly that supplies its
	/// design-time editor through UITypeName.
	/// </summary>
	[DtsTask(
		DisplayName = "Template Task",
		IconResource = "Template.Icon.ico",
		TaskContact = "Template Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
		TaskType = "DTS100",
		LocalizationType = typeof ( TemplateTask ),
		UITypeName = "WelreRio.SqlServer.SSIS.TemplateTaskUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[System.Runtime.InteropServices.Guid("7D8CA590-2966-4624-8AFA-96AF4A2898FC")]
	public class TemplateTask : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
    {
		#region Members

		/// <summary>
		/// Set in InitializeTask and read by the Template and Result accessors to translate between
		/// connection names and IDs, so it must be set before those accessors run.
		/// </summary>
		private Connections m_connections;
		private TaskHelper m_helper;
		/// <summary>
		/// Reported through ExecutionValue: it is reset to 0 at the start of each Execute and
		/// becomes 1 only when the template merge succeeds.
		/// </summary>
		private int m_executionValue = 0;
		private bool m_isTemplateFile;
		private bool m_removeNewline;
		private bool m_resultIsVariable;
		/// <summary>
		/// Passed by reference to FireProgress, which lets the event consumer decide whether
		/// further progress events should be raised.
		/// </summary>
		private bool m_keepFiringFlag = true;
		/// <summary>
		/// Holds the package connections acquired for Destination parameters, keyed by the
		/// connection object itself, so each object appears once and is executed once after the
		/// context is built.
		/// </summary>
		private Hashtable m_foreachVarReadLocks = new Hashtable();
		private bool m_stopOnFailure = true;
		private string m_macroName = TemplateUtils.DefaultMacroName;
		private string m_template = TemplateUtils.DefaultTemplate;
		private string m_templateFormat = TemplateUtils.DefaultTemplateFormat;
		/// <summary>
		/// The test data is only persisted and loaded here; execution does not read it.
		/// </summary>
		private Dictionary<string, string> m_testData = new Dictionary<string, string>();
		private string m_result = string.Empty;
		/// <summary>
		/// Stored as encoding web names and passed to Encoding.GetEncoding, so an unknown name
		/// throws when the template or file is read or written.
		/// </summary>
		private string m_inputEncoding = Encoding.Default.WebName;
		private string m_resultEncoding = Encoding.Default.WebName;

        #endregion

		#region Constructor

		public TemplateTask()
        {
            m_helper = new TaskHelper(Res.Template.Task);
        }

		#endregion

		#region Task implementation
		
		/// <summary>
		/// Stores the connections before anything else so that the connection-backed properties can
		/// resolve names as soon as the task is initialized; it also registers the task's log entry
		/// type.
		/// </summary>
		public override void InitializeTask(Connections connections, VariableDispenser variableDispenser, IDTSInfoEvents events, IDTSLogging log, EventInfos eventInfos, LogEntryInfos logEntryInfos, ObjectReferenceTracker refTracker)
		{
			m_connections = connections;
			base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);

			m_helper.TrackInitialize();

			logEntryInfos.Add(Res.Template.Task, Res.Template.LogEntryDesc, DTSLogEntryFrequency.DTSLEF_CONSISTENT);
		}

		public override DTSExecResult Validate(Connections connections, VariableDispenser varDispenser, IDTSComponentEvents events, IDTSLogging log)
		{
			DTSExecResult result = base.Validate(connections, varDispenser, events, log);
			m_keepFiringFlag = true;
			try
			{
				m_helper.Init(connections, varDispenser, events, log, false);

				// The checks short-circuit, so once one fails, the later ones neither run nor fire
				// their errors.
				if (!AssertResult() || !AssertResultDirection() || !AssertTemplate())
				{
					result = DTSExecResult.Failure;
				}
			}
			catch (Exception ex)
			{
				// The numeric error code is passed as given, with the exception message as its
				// argument.
				m_helper.FireErrorWithArgs(-1073548540, ex.Message);
				result = DTSExecResult.Failure;
			}
			finally
			{
				// Runs on every path, including failures, so the helper is released after each
				// validation.
				m_helper.Release();
			}
			return result;
		}

		public override DTSExecResult Execute(Connections connections, VariableDispenser varDispenser, IDTSComponentEvents events, IDTSLogging log, object transaction)
		{
			DTSExecResult result = base.Execute(connections, varDispenser, events, log, transaction);

			m_keepFiringFlag = true;
			try
			{
				m_helper.Init(connections, varDispenser, events, log, true);
				// Reset before the merge so that a failed run reports 0 even if an earlier run
				// succeeded.
				m_executionValue = 0;
				m_helper.WriteLog(Res.Template.ExecutingAction);
				int actionCount = 1;
				if ( ExecuteTemplate() )
				{
					m_executionValue++;
				}
				else
				{
                    // ExecuteTemplate has already fired its own error. With StopOnFailure the task
                    // fails at once; otherwise one more error is fired and execution goes on to
                    // report Success with ExecutionValue 0.
                    if (StopOnFailure)
                    {
                        // Returning from inside the try still runs the finally block, so the
                        // helper is released.
                        return DTSExecResult.Failure;
                    }
                    else
                    {
                        m_helper.FireError(Res.Template.ActionExecuteFailed);
                    }
				}
				if (events != null)
				{
					if (m_keepFiringFlag)
					{
						m_keepFiringFlag = false;
						// With a single action the percentage is (100 * 1) / 1 = 100, reported as
						// complete in one step. The flag is cleared first so that the handler can
						// set it again through the reference.
						events.FireProgress(Res.Template.ActionComplete, (100 * actionCount) / actionCount, 0, actionCount, null, ref m_keepFiringFlag);
					}
					if (events.FireQueryCancel())
					{
						return DTSExecResult.Canceled;
					}
				}
				result = DTSExecResult.Success;
			}
			catch (ApplicationException)
			{
				result = DTSExecResult.Failure;
			}
			catch (Exception ex)
			{
				m_helper.FireErrorWithArgs(-1073548540, ex.Message);
				result = DTSExecResult.Failure;
			}
			finally
			{
				m_helper.Release();
			}
			return result;
		}

		public override object ExecutionValue
		{
			get { return m_executionValue; }
		}

		#endregion

		#region IDTSComponentPersist Members

		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			// Reads the optional StopOnFailure and IsTemplateFile first, because the Template
			// setter depends on IsTemplateFile to decide whether to store a connection ID.
			m_helper.LoadFromXml(rootElement, Properties.Resources.XmlPath);
            if (rootElement.HasAttribute(Properties.Resources.XmlStopOnFailure, string.Empty))
            {
                StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute(Properties.Resources.XmlStopOnFailure, string.Empty));
            }
			if (rootElement.HasAttribute(Properties.Resources.XmlIsTemplateFile, string.Empty))
			{
				IsTemplateFile = Convert.ToBoolean(rootElement.GetAttribute(Properties.Resources.XmlIsTemplateFile, string.Empty));
			}
			// The Template child element must be present. The template text is assigned only after
			// IsTemplateFile is known.
			Template = rootElement.SelectSingleNode(Properties.Resources.XmlTemplate).InnerText;
			TestData = (Dictionary<string, string>)Utils.DeserializeObject(rootElement.SelectSingleNode(Properties.Resources.XmlTestData), typeof(SerializableDictionary<string, string>));
			TemplateFormat = rootElement.GetAttribute(Properties.Resources.XmlTemplateFormat, string.Empty);
			MacroName = rootElement.GetAttribute(Properties.Resources.XmlMacroName, string.Empty);
			// GetAttribute returns an empty string for a missing attribute, and Convert.ToBoolean
			// rejects that. Unlike StopOnFailure and IsTemplateFile, these two flags must
			// therefore be present.
			RemoveNewline = Convert.ToBoolean(rootElement.GetAttribute(Properties.Resources.XmlRemoveNewline, string.Empty));
			// IsResultVariable is set before Result so that the Result setter knows whether to
			// keep the value as it is or convert it to a connection ID.
			IsResultVariable = Convert.ToBoolean(rootElement.GetAttribute(Properties.Resources.XmlIsResultVariable, string.Empty));
			Result = rootElement.GetAttribute(Properties.Resources.XmlResult, string.Empty);
			InputEncoding = rootElement.GetAttribute(Properties.Resources.XmlInputEncoding, string.Empty);
			ResultEncoding = rootElement.GetAttribute(Properties.Resources.XmlResultEncoding, string.Empty);
		}

		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
			// Saves the raw stored fields for the template and result, that is, the IDs when they
			// refer to connections, rather than the names the properties return.
			XmlElement rootElement = m_helper.CreateRootElement(doc, Properties.Resources.XmlPath);
            rootElement.SetAttribute(Properties.Resources.XmlStopOnFailure, null, StopOnFailure.ToString());
			rootElement.SetAttribute(Properties.Resources.XmlIsTemplateFile, null, IsTemplateFile.ToString());
			XmlElement templateElement = doc.CreateElement(null, Properties.Resources.XmlTemplate, null);
			// Writing the template in a CDATA section keeps its markup characters and whitespace
			// as literal text.
			templateElement.AppendChild(doc.CreateCDataSection(m_template));
			rootElement.AppendChild(templateElement);
			XmlElement testDataElement = doc.CreateElement(null, Properties.Resources.XmlTestData, null);
			// The dictionary is copied into a SerializableDictionary because that is the type
			// LoadFromXML deserializes.
			testDataElement.InnerXml = Utils.SerializeObject(new SerializableDictionary<string, string>(m_testData), null);
			rootElement.AppendChild(testDataElement);
			rootElement.SetAttribute(Properties.Resources.XmlTemplateFormat, null, TemplateFormat);
			rootElement.SetAttribute(Properties.Resources.XmlMacroName, null, MacroName);
			// Booleans are written with ToString as "True" or "False", the form that
			// Convert.ToBoolean reads back.
			rootElement.SetAttribute(Properties.Resources.XmlRemoveNewline, null, RemoveNewline.ToString());
			rootElement.SetAttribute(Properties.Resources.XmlIsResultVariable, null, IsResultVariable.ToString());
			rootElement.SetAttribute(Properties.Resources.XmlResult, null, m_result);
			rootElement.SetAttribute(Properties.Resources.XmlInputEncoding, null, InputEncoding);
			rootElement.SetAttribute(Properties.Resources.XmlResultEncoding, null, ResultEncoding);
		}
		#endregion

		#region IDTSBreakpointSite Members

		public void AcceptBreakpointManager(BreakpointManager manager)
		{
			m_helper.BreakpointManager = manager;
		}

		public bool DebugMode
		{
			set { m_helper.DebugMode = value; }
			get { return m_helper.DebugMode; }
		}

		public void ResumeExecution()
		{
			m_helper.ResumeExecution();
		}

		public void SuspendExecution()
		{
			m_helper.SuspendExecution();
		}

		public bool SuspendRequired
		{
			set { m_helper.SuspendRequired = value; }
			get { return m_helper.SuspendRequired; }
		}
		#endregion

        #region Properties

        [Browsable(false)]
		public static string TaskDisplayName { get { return Res.Template.Task; } }

        [Browsable(false)]
		public static string TaskDescription { get { return Res.Template.TaskDescription; } }

		public bool StopOnFailure
		{
            get { return m_stopOnFailure; }
            set { m_stopOnFailure = value; }
		}

        public string MacroName
        {
            get { return m_macroName; }
            set { m_macroName = value; }
        }

        public bool IsTemplateFile
		{
			get { return m_isTemplateFile; }
			set { m_isTemplateFile = value;}
		}

		public string Template
		{
			// In file mode the field holds a connection ID and the getter returns that
			// connection's name; otherwise the inline template text passes through unchanged.
			get { return IsTemplateFile ? GetConnectionName(m_connections,m_template) : m_template; }
			set { m_template = IsTemplateFile ? GetConnectionID(m_connections,value) : value; }
		}

		public string TemplateFormat
		{
			get { return m_templateFormat; }
			set { m_templateFormat = value; }
		}

		public Dictionary<string, string> TestData
		{
			get { return m_testData; }
			set 
			{
				// Clears the current dictionary before the value is replaced. With a null value
				// the cleared, empty dictionary remains in place.
				m_testData.Clear();
				if (value != null)
				{
					m_testData = value;
				}
			}
		}

		public bool RemoveNewline
		{
			get { return m_removeNewline; }
			set { m_removeNewline = value; }
		}

		public bool IsResultVariable
		{
			get { return m_resultIsVariable; }
			set { m_resultIsVariable = value; }
		}

		public string Result
		{
			// The mapping is the reverse of Template: a variable name is kept as it is, while a
			// connection name is stored as an ID.
			get { return m_resultIsVariable ? m_result : GetConnectionName(m_connections,m_result); }
			set { m_result = m_resultIsVariable ? value : GetConnectionID(m_connections,value); }
		}

		public string InputEncoding
		{
			get { return m_inputEncoding; }
			set { m_inputEncoding = value; }
		}

		public string ResultEncoding
		{
			get { return m_resultEncoding; }
			set { m_resultEncoding = value; }
		}
		#endregion

		#region Input validation

		private bool AssertResult()
		{
			bool valid = true;
			if (!IsResultVariable)
			{
				// A result written to a connection must name a File or Flat File connection
				// manager. Variable results are checked separately.
				valid = m_helper.ValidateConnection(this.Result, new string[]{Properties.Resources.ConnectionManagerTypeFile, Properties.Resources.ConnectionManagerTypeFlatFile});
			}
			return valid;
		}

		private bool AssertResultDirection()
		{
			bool valid = true;
			if (IsResultVariable)
			{
				// A result written to a variable requires that the variable's value, converted to
				// a string, is not empty.
				valid = !string.IsNullOrEmpty(m_helper.GetVariable(this.Result, TypeCode.String, TypeCode.Object).ToString());
				if (!valid)
				{
					m_helper.FireError(Res.Template.ResultInvalid);
				}
			}
			return valid;
		}

    private bool AssertTemplate()
    {
      bool valid = false;
      // Checks the text the property returns, which in file mode is the connection name rather
      // than the stored ID.
      if (string.IsNullOrEmpty(this.Template))
      {
        m_helper.FireError(Res.Template.TemplateInvalid);
      }
      else
      {
        valid = true;
      }
      return valid;
    }

		#endregion

		/// <summary>
		/// Execute
		/// </summary>
		private bool ExecuteTemplate()
		{
			bool success = true;
			try
			{
                Template loadedTemplate = null;
                
                // load template from file-system/ssis-config
                string content = IsTemplateFile ? GetFileOrConfigContent(Template) : Template;
                // Each call registers the content as a new uniquely named string resource, so the
                // template's Name is unique per execution and is used to look up macros local to
                // it.
                loadedTemplate = GetTemplate(content);
                m_helper.FireInformation(Res.Template.TemplateId_1P, loadedTemplate.Name);

                // The macro is looked up by MacroName within the namespace of the template just
                // loaded.
                NVelocity.Runtime.Directive.VelocimacroProxy inMemoryMacro = (NVelocity.Runtime.Directive.VelocimacroProxy)NVelocity.Runtime.RuntimeSingleton.GetVelocimacro(MacroName, loadedTemplate.Name);
                Hashtable macroParameters = ResolveMacroParameters(inMemoryMacro, m_helper.VariableDispenser);

                VelocityContext context = TemplateUtils.CreateContext();
                InitContextVariables(context, macroParameters);

				// Context variables are resolved before the output stream is set up, so a failing
				// parameter fails before any output is opened.
				FileInfoStream stream = m_helper.SetupOutputStream(Result, IsResultVariable);
				using (StreamWriter writer = new TemplateWriter(stream, Encoding.GetEncoding(ResultEncoding), RemoveNewline))
				{
                    loadedTemplate.Merge(context, writer);
					writer.Flush();

					writer.GetType().BaseType.InvokeMember("CloseStorageOnDispose", BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Instance, null, writer, new object[]{ null });
				}
				// The writer has already been disposed here. The underlying stream is flushed, and
				// it is closed only when it wraps a FileStream; other streams stay open.
				Utils.FlushStream(stream);
				if (stream.Wrapped is FileStream)
				{
					stream.Close();
				}
			}
			catch (ApplicationException)
			{
				success = false;
			}
			catch (Exception ex)
			{
				success = false;
				m_helper.FireErrorWithArgs(-1073548540, ex.Message);
			}
			return success;
		}

        internal Template GetTemplate(string content)
        {
            // Called before every load so that Velocity error messages go to this task's
            // FireWarning handler.
            TemplateUtils.InitVelocity(new TemplateUtils.LogMessageHandler(m_helper.FireWarning));
            Template loadedTemplate = TemplateUtils.GetTemplate(content, InputEncoding);
            return loadedTemplate;
        }

        private Hashtable ResolveMacroParameters(NVelocity.Runtime.Directive.VelocimacroProxy inMemoryMacro, VariableDispenser variableDispenser)
        {
            Hashtable parametersHash = new Hashtable();

            int argumentsCount;
            string argumentsKey;

            // Arguments are read from index 1 upward, so the element at index 0 is never treated
            // as a parameter.
            argumentsCount = inMemoryMacro.ArgArray.Length;
            for (int aux = 1; aux < argumentsCount; aux++)
            {
                argumentsKey = string.Format("{0}", inMemoryMacro.ArgArray[aux]);
                if (variableDispenser.Contains(argumentsKey))
                {
                    // Each argument that names an existing variable is locked for reading, and
                    // GetVariables then returns all of the locked variables in one collection.
                    variableDispenser.LockForRead(argumentsKey);
                }
            }
            Variables loadedVariables = null;
            variableDispenser.GetVariables(ref loadedVariables);
            try
            {
                for (int aux = 1; aux < argumentsCount; aux++)
                {
                    string macroArgument = inMemoryMacro.ArgArray[aux];
                    Parameter pv = new Parameter();
                    argumentsKey = string.Format("{0}", macroArgument);
                    // The variable's value is parsed as "SourceType=Selection". For example,
                    // "Variable=User::Rows" gives SourceType Variable and Selection "User::Rows".
                    // A missing variable or a null value keeps the default Parameter.
                    if (variableDispenser.Contains(argumentsKey) && loadedVariables[argumentsKey].Value != null)
                    {
                        pv = new Parameter(loadedVariables[argumentsKey].Value.ToString());
                    }
                    parametersHash[macroArgument] = pv;
                }
            }
            finally
            {
                // Releases the read locks even when parsing a parameter value throws.
                loadedVariables.Unlock();
            }
            return parametersHash;
        }

        private void InitContextVariables(VelocityContext context, Hashtable macroParameters)
		{
			// Cleared so that connections from an earlier run are not executed again.
			m_foreachVarReadLocks.Clear();

			foreach (DictionaryEntry entry in macroParameters)
			{
				string paramName = (string)entry.Key;
				Parameter parameter = (Parameter)entry.Value;
				switch (parameter.SourceType)
				{
					case SourceTypes.DirectInput:
                        {
                            // DirectInput puts the selection text into the context as a literal
                            // string.
                            context.Put(paramName, parameter.Selection);
                            break;
                        }
					case SourceTypes.FileConnection:
						{
							string content = GetFileOrConfigContent(parameter.Selection);
                            context.Put(paramName, content);
							break;
						}
					case SourceTypes.Variable:
						{
							context.Put(paramName, 
								GetObjectInCorrectForm(parameter.Selection)
								);
							break;
						}
					case SourceTypes.Destination:
						{
							// A Destination parameter with no usable component or connection
							// produces null, which is reported as an invalid parameter named after
							// the macro argument.
							IEnumerator desti = GetObjectFromSourceDest(parameter.Selection);
                            if (desti == null)
                            {
                                throw new Exception(String.Format(Res.Template.ParameterInvalid_1P, paramName));
                            }
                            context.Put(paramName, desti);
							break;
						}
					default:
						{
							throw new Exception(String.Format(Res.Common.UnhandledType_1P, parameter.SourceType));
						}
				}
			}
			// Each collected package connection is executed only after every context entry,
			// including the data-reader enumerators, is in place.
			foreach(DictionaryEntry entry in m_foreachVarReadLocks)
			{
				IPackageConnection pc = (IPackageConnection)entry.Value;
				pc.Execute();
			}
		}

		private string GetFileOrConfigContent(string fileOrConfigPath)
		{
            // Resolves the connection to a file path through the helper and reads the whole file
            // with the configured input encoding.
            string content = File.ReadAllText(m_helper.GetConnectionFile(fileOrConfigPath), Encoding.GetEncoding(InputEncoding));
			return content;
		}

		private object GetObjectInCorrectForm(string varName)
		{
			object value = null;
			Variables vars = m_helper.GetVariable(varName, false);
			if (vars == null)
			{
				throw new Exception();
			}
			try
			{
				Variable var = vars[varName];
				// Only Object-typed variables are adapted for looping. Variables of other types,
				// such as strings, are passed through as their plain value.
				if (var.DataType == TypeCode.Object)
				{
					IEnumerator en = null;
					// The recordset check comes first so that a recordset is wrapped by
					// RecordsetEnumerator instead of being treated as a general sequence. For
					// example, an Object variable holding a List<string> becomes a
					// GeneralEnumerator over the list.
					if (var.Value is _Recordset)
					{
						value = new RecordsetEnumerator((_Recordset)var.Value);
					}
					else if (var.Value is IEnumerator)
					{
						en = (IEnumerator)var.Value;
					}
					else if (var.Value is IEnumerable)
					{
						en = ((IEnumerable)var.Value).GetEnumerator();
					}
					else
					{
						value = var.Value;
					}
					if (en != null)
					{
						value = new GeneralEnumerator(en);
					}
				}
				else
				{
					value = var.Value;
				}
			}
			finally
			{
				// The read lock taken by GetVariable is released even if the value conversion
				// throws.
				vars.Unlock();
			}
			return value;
		}
		
		/// <summary>
		/// Destination = "source:connection"
		/// </summary>
		/// <param name="sourceDest"></param>
		/// <returns></returns>
		private IEnumerator GetObjectFromSourceDest(string sourceDest)
		{
			IEnumerator en = null;
			// Splits at the first colon only. For example, "Comp A:Conn1" gives component "Comp A"
			// and connection "Conn1", and any later colons stay in the connection part.
			string []parts = sourceDest.Split(new char[]{':'},2);
			ConnectionManager connMgr = m_helper.GetConnectionManager(parts[1]);
			if (connMgr != null)
			{
				IPackageConnection pkg = (IPackageConnection)connMgr.AcquireConnection(null);
				// Keeps the connection so that InitContextVariables can execute it after the
				// context is complete.
				m_foreachVarReadLocks[pkg] = pkg;
				IDTSComponentMetaData100 o = pkg.GetObjectFromPackage(parts[0]) as IDTSComponentMetaData100;
				if (o != null)
				{
					IDataReader idr = null;
					// Polls once per second until the component's outgoing-data property yields a
					// reader that is not a design-time reader with no inner reader. Exceptions
					// raised while reading the property also lead to another attempt.
					do
					{
						try
						{
							idr = (IDataReader)o.CustomPropertyCollection[ Properties.Resources.Outgoing_Data ].Value;
							bool designTime = (bool)Utils.GetField(idr, Properties.Resources.DataReaderRoot_DesignTime);
							object dr = Utils.GetField(idr, Properties.Resources.DataReaderRoot_DataReader);
							if (designTime && dr == null)
							{
								idr = null;
								throw new Exception();
							}
						}
						catch (Exception)
						{
							System.Threading.Thread.Sleep(1000);
						}
					}
					while (idr == null);
					en = new DataReaderEnumerator(idr);
				}
			}
			return en;
		}

		internal static string RemoveNewlineM(string value)
		{
			// Removes every carriage return and line feed. For example, "a\r\nb" becomes "ab".
			return value.Replace ("\r", String.Empty).Replace ("\n", String.Empty);
		}

	internal class Parameter
	{
		public Parameter()
		{
		}

		/// <summary>
		/// Copy constructor accepting a Parameter or a string. The string contains the SourceTypes and the Selection, separated by '='
		/// </summary>
		/// <param name="copy"></param>
		public Parameter(object copy)
		{
			if (copy is Parameter)
			{
				Parameter p = (Parameter)copy;
				this.SourceType = p.SourceType;
				this.Selection = p.Selection;
			}
			else if (copy is string)
			{
				String[] tokens = ((string)copy).Split(new char[]{'='}, 2);
				// Enum.Parse matches the text before '=' against the SourceTypes names and throws
				// for an unknown name. Text without '=' has no second token.
				this.SourceType = (SourceTypes)Enum.Parse(typeof(SourceTypes), tokens[0]);
				// Selection is assigned after SourceType because changing SourceType resets
				// Selection to an empty string.
				this.Selection = tokens[1];
			}
			else
				throw new Exception(Res.Common.InvalidCast);
		}

		public override string ToString()
		{
			// Joins the type and the selection with the separator taken from the resources.
			return this.SourceType.ToString() + Res.Common.ConnectionTypeAndValueSeparator + this.Selection;
		}

		private SourceTypes m_sourceType = SourceTypes.Variable;
		[Browsable(false)]
		public virtual SourceTypes SourceType
		{
			get { return m_sourceType; }
			set 
			{ 
				// Selection is cleared only when the type actually changes, so assigning the same
				// type keeps the current selection.
				if (m_sourceType != value)
				{
					m_sourceType = value;
					Selection = string.Empty;
				}
			}
		}

		private string m_selection;
		[Browsable(false)]
		public virtual string Selection
		{
			get { return m_selection; }
			set { m_selection = value; }
		}
	}

	#region Enumerators

	private sealed class DataReaderEnumerator : IEnumerator
	{
		private IDataReader m_dr;
		private bool m_continue;
		
		public DataReaderEnumerator(IDataReader adapter)
		{
			m_dr = adapter;
		}


		#region IEnumerator Members

		public Object Current
		{
			// Returns the reader itself, so the template reads the current row's columns from it
			// after each MoveNext.
			get { return m_dr; }
		}

		public bool MoveNext()
		{
			bool hasRows = true;
			// After ToBeContinued, the next MoveNext returns true without reading, so the same row
			// is seen once more.
			if (m_continue)
			{
				m_continue = false;
			}
			else
			{
				hasRows = m_dr.Read();
			}
			return hasRows;
		}

		//not supported
		public void Reset()
		{
			// A data reader cannot be rewound, so a reset throws.
			throw new Exception("Not suported");
		}

		#endregion

		public void ToBeContinued()
		{
			m_continue = true;
		}

	}

	private sealed class GeneralEnumerator : IEnumerator
	{
		private IEnumerator m_en;
		private bool m_continue;

		public GeneralEnumerator(IEnumerator en)
		{
			m_en = en;
		}

		#region IEnumerator Members

		public Object Current
		{
			get { return m_en.Current; }
		}

		public bool MoveNext()
		{
			bool hasRows = true;
			// Uses the same one-time "stay" rule as DataReaderEnumerator, here applied to a
			// wrapped enumerator.
			if (m_continue)
			{
				m_continue = false;
			}
			else
			{
				hasRows = m_en.MoveNext();
			}
			return hasRows;
		}

		public void Reset()
		{
			// Unlike the data reader version, a reset is passed on to the wrapped enumerator.
			m_en.Reset();
		}

		#endregion

		public void ToBeContinued()
		{
			m_continue = true;
		}


	}

	private sealed class TemplateWriter : StreamWriter
	{
		private bool removeNewline;

		public TemplateWriter(System.IO.Stream stream, Encoding encoding, bool removeNewline): base(stream,encoding)
		{
			this.removeNewline = removeNewline;
		}


		public override void Write(char[] buffer)
		{
			// Only the Write(char[]) overload filters line breaks; other Write overloads reach the
			// base writer unchanged.
			if (removeNewline)
			{
				buffer = TemplateTask.RemoveNewlineM(new string(buffer)).ToCharArray();
			}
			base.Write(buffer);
		}
	}

	/// <summary>
	/// Wrapper over a recordset that implements enumerator behavior
	/// The ADODB recordset implements is an IEnumerable that always gives
	/// an enumerator that is always at -1 pos and it doesn't implement IEnumerator
	/// </summary>
	private sealed class RecordsetEnumerator : IEnumerator
	{
		private _Recordset _rs;
		public RecordsetEnumerator(_Recordset rs)
		{
			this._rs = rs;
		}

		#region IEnumerator Members
		public object Current
		{
			get
			{
				// Returns the recordset's Fields for the current row, so the template reads values
				// through the field collection.
				return _rs.Fields;
			}
		}

		bool first = true;
		public bool MoveNext()
		{
			bool move = true;
			// A pending ToBeContinued makes this call return true without moving, which repeats
			// the current row once.
			if (mustStay)
			{
				mustStay = false;
			}
			else
			{
				if (first) //this is the first segment in a foreach
				{
					// The first call moves to the first row only when the recordset is open and
					// not at BOF. An empty recordset, with BOF and EOF both set, yields false.
					if (_rs.State != (int)ObjectStateEnum.adStateClosed && !_rs.BOF)
					{
						first = false;
						_rs.MoveFirst();
					}
				}
				else
				{
					_rs.MoveNext();
				}
				// Each call that actually moves reports whether a current row exists, based on
				// EOF.
				move = !_rs.EOF;
			}
			return move;
		}
		/// <summary>
		/// Used when NVelocity calls enumerators restart
		/// after this command, MoveNeext must be first=true, because
		/// after the reset, MoveFirst() must be used and not MoveNext()
		/// </summary>
		public void Reset()
		{
			// Makes the next MoveNext start again with MoveFirst instead of advancing from the
			// current position.
			first = true;
		}
		#endregion
		
		private bool mustStay;
		public void ToBeContinued()
		{
			mustStay = true;
		}
	
		#region Workaround methods

		/// <summary>
		/// Used for the get_Fields
		/// </summary>
		public ADODB.Fields Fields
		{
			get
			{
				return _rs.Fields;
			}
		}

		/// <summary>
		/// Exposes the recordset's Filter so that a template can narrow the rows before it loops
		/// over them.
		/// </summary>
		public object Filter
		{
			set
			{
				_rs.Filter = value;
			}
			get
			{
				return _rs.Filter;
			}
		}
		#endregion
	}

	#endregion

	/// <summary>
	/// These names are parsed from stored parameter strings by Enum.Parse, so renaming a member
	/// stops existing values that use the old name from parsing.
	/// </summary>
	public enum SourceTypes
	{
		DirectInput,
		FileConnection,
		Variable,
		Destination
	}
	}
}
