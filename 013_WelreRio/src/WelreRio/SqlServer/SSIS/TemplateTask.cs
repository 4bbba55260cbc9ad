/*
 * Runs an SSIS control-flow task that renders an NVelocity template and writes the output either
 * to a connection's stream or to a variable. Execute reads the template text, which is inline or
 * comes from a file connection, registers it through TemplateUtils, and finds the velocimacro
 * named by MacroName. It then builds one Parameter per macro argument from package variables.
 * FillContext turns each Parameter into a context value: literal text, file contents, a variable's
 * value, or an enumerator over a recordset, a collection or a destination component's data reader.
 * InitializeTask must run first, because the Template and Result properties translate names
 * through the stored connections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using NVelocity.Runtime;
using NVelocity.Runtime.Directive;

namespace WelreRio.SqlServer.SSIS
{
    [
        DtsTask(
            DisplayName = "Template Task",
            IconResource = "Template.Icon.ico",
            TaskContact = "Template Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
            TaskType = "DTS100",
            LocalizationType = typeof(TemplateTask),
            UITypeName = "WelreRio.SqlServer.SSIS.TemplateTaskUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
        )
    ]
    [System.Runtime.InteropServices.Guid("20F29EFC-2ADC-43C1-AE7C-3968CF809AC1")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class TemplateTask : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
    {
        /// <summary>
        /// Says where a Parameter's Selection comes from, and FillContext switches on it. The
        /// numeric values matter when a parameter string names the type by number, since Enum.Parse
        /// accepts either the name or the number.
        /// </summary>
        public enum SourceTypes
        {
            DirectInput = 0,
            FileConnection = 1,
            Variable = 2,
            Destination = 3,
        }

        /// <summary>
        /// Binds one macro argument: a SourceType plus a Selection whose meaning depends on it
        /// (literal text, file connection name, variable name or destination spec). A new instance
        /// defaults to Variable with a null Selection, which GetMacroParameters keeps when no
        /// package variable supplies a value.
        /// </summary>
        internal class Parameter
        {
            public Parameter()
            {
            }

            /// <summary>
            /// Copies another Parameter, or parses a string of the form type=selection split at the
            /// first '=' only, so "DirectInput=a=b" gives DirectInput with Selection "a=b". A
            /// string without '=' yields one part, so reading m[1] throws. An unknown type name
            /// makes Enum.Parse throw, and any other object type throws as well.
            /// </summary>
            public Parameter(object copy)
            {
                if (copy is Parameter)
                {
                    Parameter param = (Parameter)copy;
                    // SourceType is assigned before Selection because changing SourceType clears
                    // Selection; the reverse order would wipe the copied selection.
                    this.SourceType = param.SourceType;
                    this.Selection = param.Selection;
                }
                else if (copy is string)
                {
                    string[] m = ((string)copy).Split(new char[] { '=' }, 2);
                    this.SourceType = (SourceTypes)Enum.Parse(typeof(SourceTypes), m[0]);
                    this.Selection = m[1];
                }
                else
                    throw new Exception(af.S.A.bme(-516300331));
            }

            public override string ToString()
            {
                return this.SourceType.ToString() + af.S.A.bme(-516210580) + this.Selection;
            }

            string m_selection = null;

            SourceTypes m_sourceType = SourceTypes.Variable;

            [System.ComponentModel.Browsable(false)]
            public virtual SourceTypes SourceType
            {
                get => m_sourceType;
                set
                {
                    // Only an actual change clears Selection, so assigning the same type keeps the
                    // current selection. For example, switching from Variable to FileConnection
                    // leaves Selection empty.
                    if (m_sourceType != value)
                    {
                        m_sourceType = value;
                        this.Selection = string.Empty;
                    }
                }
            }

            [System.ComponentModel.Browsable(false)]
            public virtual string Selection
            {
                get => m_selection;
                set => m_selection = value;
            }
        }

        /// <summary>
        /// Adapts an ADO recordset to IEnumerator for template loops. Current is the live Fields
        /// collection, so it reflects whatever row the cursor is on rather than a snapshot.
        /// </summary>
        private sealed class RecordsetEnumerator : IEnumerator
        {
            private ADODB._Recordset m_recordset;
            private bool m_continued;
            private bool m_first;

            public RecordsetEnumerator(ADODB._Recordset recordset)
            {
                this.m_recordset = recordset;
                this.m_first = true;
            }

            public object Current => this.m_recordset.Fields;

            /// <summary>
            /// The first call positions on the first row with MoveFirst when the recordset is open
            /// and not at BOF; later calls advance with MoveNext. The result is !EOF, so an empty
            /// recordset (BOF and EOF both set) returns false on the first call and m_first stays
            /// true. After ToBeContinued, one call returns true without moving, so the current row
            /// is offered again.
            /// </summary>
            public bool MoveNext()
            {
                bool result = true;
                if (this.m_continued)
                {
                    this.m_continued = false;
                }
                else
                {
                    if (this.m_first)
                    {
                        if (this.m_recordset.State != (int)ADODB.ObjectStateEnum.adStateClosed)
                        {
                            if (!this.m_recordset.BOF)
                            {
                                this.m_first = false;
                                this.m_recordset.MoveFirst();
                            }
                        }
                    }
                    else
                    {
                        this.m_recordset.MoveNext();
                    }

                    result = !this.m_recordset.EOF;
                }

                return result;
            }

            /// <summary>
            /// Only re-arms the first-call path, so the next MoveNext calls MoveFirst on the
            /// recordset again.
            /// </summary>
            public void Reset()
            {
                this.m_first = true;
            }

            /// <summary>
            /// Makes the next MoveNext return true without advancing, so the current item is
            /// repeated once.
            /// </summary>
            public void ToBeContinued()
            {
                this.m_continued = true;
            }

            /// <summary>
            /// Exposes the recordset's Fields and Filter directly to template code.
            /// </summary>
            public ADODB.Fields Fields => this.m_recordset.Fields;

            public object Filter
            {
                get => this.m_recordset.Filter;
                set => this.m_recordset.Filter = value;
            }
        }

        /// <summary>
        /// Wraps any enumerator to add the ToBeContinued repeat; Current and Reset pass straight
        /// through to the wrapped enumerator.
        /// </summary>
        private sealed class GeneralEnumerator : IEnumerator
        {
            IEnumerator m_enum;

            private bool m_continued;

            public GeneralEnumerator(IEnumerator enumerator)
            {
                this.m_enum = enumerator;
            }

            public object Current => this.m_enum.Current;

            public bool MoveNext()
            {
                bool result = true;
                if (this.m_continued)
                {
                    this.m_continued = false;
                }
                else
                {
                    result = this.m_enum.MoveNext();
                }

                return result;
            }

            public void Reset()
            {
                this.m_enum.Reset();
            }

            public void ToBeContinued()
            {
                this.m_continued = true;
            }
        }

        /// <summary>
        /// Exposes a data reader as an enumerator whose Current is the reader itself, so template
        /// code reads the current row's columns from it. Each MoveNext calls Read unless
        /// ToBeContinued set the repeat flag. Reset throws because a data reader is forward-only.
        /// </summary>
        private sealed class DataReaderEnumerator : IEnumerator
        {
            public DataReaderEnumerator(IDataReader reader)
            {
                this.m_reader = reader;
            }

            private IDataReader m_reader;

            private bool m_continued;

            public object Current => m_reader;

            public bool MoveNext()
            {
                bool result = true;
                if (this.m_continued)
                {
                    this.m_continued = false;
                }
                else
                {
                    result = this.m_reader.Read();
                }

                return result;
            }

            public void Reset() => throw new Exception(af.S.A.bme(-516300541));

            public void ToBeContinued() => this.m_continued = true;
        }

        /// <summary>
        /// A StreamWriter that, when m_removeNewlineM is set, passes text through RemoveNewlineM
        /// before writing. Only the Write(char[]) overload is overridden, so the filter applies to
        /// text arriving through that overload.
        /// </summary>
        private sealed class TemplateWriter : StreamWriter
        {
            private bool m_removeNewlineM;

            public TemplateWriter(Stream stream, Encoding encoding, bool removeNewlineM) : base(stream, encoding) => this.m_removeNewlineM = removeNewlineM;

            public override void Write(char[] buffer)
            {
                if (this.m_removeNewlineM)
                {
                    buffer = RemoveNewlineM(new string(buffer)).ToCharArray();
                }

                base.Write(buffer);
            }
        }

        /// <summary>
        /// Stored by InitializeTask; the Template and Result properties convert between connection
        /// names and IDs through it.
        /// </summary>
        Connections m_connections;

        TaskHelper m_helper;

        /// <summary>
        /// Reported as ExecutionValue. Execute resets it to 0 and adds 1 when the template renders,
        /// so it ends as 0 or 1.
        /// </summary>
        int m_executionValue;

        /// <summary>
        /// When set, m_template holds a file connection ID rather than the template text.
        /// </summary>
        bool m_isTemplateFile;
        bool m_removeNewline;
        /// <summary>
        /// Chooses whether m_result names a variable or holds an output connection ID.
        /// </summary>
        bool m_isResultVariable;

        private bool m_stopOnFailure = true;

        /// <summary>
        /// Holds the package connections acquired for Destination parameters, keyed by the object
        /// itself, so one acquired twice is executed once. FillContext clears it at the start of
        /// each call.
        /// </summary>
        private Hashtable m_packageConnections = new Hashtable();

        /// <summary>
        /// Passed by ref to FireProgress so the event handler can turn further progress events on
        /// or off. It is reset to true at the start of Validate and Execute.
        /// </summary>
        private bool m_fireProgress = true;
        private string m_macroName = af.S.A.bme(-516300290);
        private string m_template = af.S.A.bme(-516300309);
        private string m_templateFormat = af.S.A.bme(-516300375);
        private Dictionary<string, string> m_testData = new Dictionary<string, string>();
        private string m_result = string.Empty;
        /// <summary>
        /// Both encodings default to the machine's ANSI code page, named by WebName so
        /// Encoding.GetEncoding can resolve it later.
        /// </summary>
        private string m_inputEncoding = System.Text.Encoding.Default.WebName;
        private string m_resultEncoding = System.Text.Encoding.Default.WebName;

        /// <summary>
        /// Each task owns one TaskHelper, which Validate and Execute initialise per call and
        /// release in their finally blocks.
        /// </summary>
        public TemplateTask()
        {
            m_helper = new TaskHelper(Res.Template.Task);
        }

        public override void InitializeTask(
            Connections connections,
            VariableDispenser variableDispenser,
            IDTSInfoEvents events,
            IDTSLogging log,
            EventInfos eventInfos,
            LogEntryInfos logEntryInfos,
            ObjectReferenceTracker refTracker
        )
        {
            // Saved before anything else because the Template and Result accessors resolve names
            // through m_connections.
            m_connections = connections;
            base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);

            m_helper.TrackInitialize();
            logEntryInfos.Add(Res.Template.Task, Res.Template.LogEntryDesc, DTSLogEntryFrequency.Occasional);
        }

        /// <summary>
        /// Runs the three checks in order with a short-circuit ||, so after the first failing check
        /// the rest are skipped and only that check's error is fired. Any exception fires an error
        /// carrying its message and turns the result into Failure. The helper is released whatever
        /// happens.
        /// </summary>
        public override DTSExecResult Validate(Connections connections, VariableDispenser varDispenser, IDTSComponentEvents events, IDTSLogging log)
        {
            DTSExecResult result = base.Validate(connections, varDispenser, events, log);

            m_fireProgress = true;
            try
            {
                m_helper.Init(connections, varDispenser, events, log, false);

                if (!ValidateResultConnection() || !ValidateResultVariable() || !ValidateTemplate())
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

        public override DTSExecResult Execute(Connections connections, VariableDispenser varDispenser, IDTSComponentEvents events, IDTSLogging log, object transaction)
        {
            DTSExecResult result = base.Execute(connections, varDispenser, events, log, transaction);

            m_fireProgress = true;
            try
            {
                m_helper.Init(connections, varDispenser, events, log, true);

                m_executionValue = 0;
                m_helper.WriteLog(Res.Template.ExecutingAction);

                // Exactly one action runs, so ok and total are both 1 and progress is reported as
                // 1 * 100 / 1 = 100 percent.
                int ok = 1;
                int total = 1;

                if (ExecuteTemplate())
                {
                    m_executionValue++;
                }
                else
                {
                    // With StopOnFailure the task fails at once, and the finally block still
                    // releases the helper. Otherwise it fires ActionExecuteFailed and carries on,
                    // so a failed render still ends as Success with ExecutionValue 0.
                    if (this.StopOnFailure)
                        return DTSExecResult.Failure;

                    m_helper.FireError(Res.Template.ActionExecuteFailed);
                }

                if (events != null)
                {
                    if (m_fireProgress)
                    {
                        // Cleared before the call so progress fires at most once, unless the
                        // handler sets the flag back through the ref argument.
                        m_fireProgress = false;
                        events.FireProgress(Res.Template.ActionComplete, ok * 100 / total, 0, total, null, ref m_fireProgress);
                    }
                    // A cancel request reported after the action turns the result into Canceled.
                    if (events.FireQueryCancel())
                        return DTSExecResult.Canceled;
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

        public override object ExecutionValue => m_executionValue;
        /// <summary>
        /// Reads the settings SaveToXML writes. IsTemplateFile is read before Template, and
        /// IsResultVariable before Result, because those setters convert names to connection IDs
        /// according to the flag's value at that moment. StopOnFailure and IsTemplateFile keep
        /// their current values when their attributes are absent. RemoveNewline and
        /// IsResultVariable have no such check, so a missing attribute gives an empty string that
        /// Convert.ToBoolean rejects with a FormatException. A missing template node makes
        /// InnerText throw.
        /// </summary>
        public void LoadFromXML(System.Xml.XmlElement rootElement, Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents events)
        {
            m_helper.LoadFromXml(rootElement, af.S.A.bme(-516300379));

            if (rootElement.HasAttribute(af.S.A.bme(-516198519), string.Empty))
            {
                this.StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute(af.S.A.bme(-516198519), string.Empty));
            }

            if (rootElement.HasAttribute(af.S.A.bme(-516300202), string.Empty))
            {
                this.IsTemplateFile = Convert.ToBoolean(rootElement.GetAttribute(af.S.A.bme(-516300202), string.Empty));
            }

            this.Template = rootElement.SelectSingleNode(af.S.A.bme(-516185233)).InnerText;

            this.TestData = (Dictionary<string, string>)Utils.DeserializeObject(rootElement.SelectSingleNode(af.S.A.bme(-516300163)), typeof(SerializableDictionary<string, string>));
            this.TemplateFormat = rootElement.GetAttribute(af.S.A.bme(-516300182), string.Empty);

            this.MacroName = rootElement.GetAttribute(af.S.A.bme(-516300271), string.Empty);
            this.RemoveNewline = Convert.ToBoolean(rootElement.GetAttribute(af.S.A.bme(-516300287), string.Empty));
            this.IsResultVariable = Convert.ToBoolean(rootElement.GetAttribute(af.S.A.bme(-516300235), string.Empty));
            this.Result = rootElement.GetAttribute(af.S.A.bme(-516202455), string.Empty);
            this.InputEncoding = rootElement.GetAttribute(af.S.A.bme(-516300070), string.Empty);
            this.ResultEncoding = rootElement.GetAttribute(af.S.A.bme(-516300082), string.Empty);
        }

        /// <summary>
        /// Writes the inverse layout. Flags are written as True/False strings that
        /// Convert.ToBoolean reads back. The raw m_template goes into a CDATA section so markup
        /// inside the template is kept as text. TestData is serialized as a SerializableDictionary,
        /// and the raw m_result is written last.
        /// </summary>
        public void SaveToXML(System.Xml.XmlDocument doc, Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents events)
        {
            System.Xml.XmlElement rootElement = m_helper.CreateRootElement(doc, af.S.A.bme(-516300379));

            rootElement.SetAttribute(af.S.A.bme(-516198519), null, this.StopOnFailure.ToString());
            rootElement.SetAttribute(af.S.A.bme(-516300202), null, this.IsTemplateFile.ToString());

            XmlElement templateElement = doc.CreateElement(null, af.S.A.bme(-516185233), null);
            templateElement.AppendChild(doc.CreateCDataSection(m_template));
            rootElement.AppendChild(templateElement);

            XmlElement dataElement = doc.CreateElement(null, af.S.A.bme(-516300163), null);
            dataElement.InnerXml = Utils.SerializeObject(new SerializableDictionary<string, string>(this.TestData), null);
            rootElement.AppendChild(dataElement);

            rootElement.SetAttribute(af.S.A.bme(-516300182), null, this.TemplateFormat);

            rootElement.SetAttribute(af.S.A.bme(-516300271), null, this.MacroName);
            rootElement.SetAttribute(af.S.A.bme(-516300287), null, this.RemoveNewline.ToString());
            rootElement.SetAttribute(af.S.A.bme(-516300235), null, this.IsResultVariable.ToString());
            rootElement.SetAttribute(af.S.A.bme(-516202455), null, this.m_result);
            rootElement.SetAttribute(af.S.A.bme(-516300070), null, this.InputEncoding);
            rootElement.SetAttribute(af.S.A.bme(-516300082), null, this.ResultEncoding);
        }

        /// <summary>
        /// The debugging and suspend members all delegate to the TaskHelper, which holds the
        /// breakpoint manager and the suspend state.
        /// </summary>
        public void AcceptBreakpointManager(BreakpointManager manager) => this.m_helper.BreakpointManager = manager;
        public bool DebugMode { get => this.m_helper.DebugMode; set => this.m_helper.DebugMode = value; }

        public void ResumeExecution() => this.m_helper.ResumeExecution();
        public void SuspendExecution() => this.m_helper.SuspendExecution();
        public bool SuspendRequired { get => this.m_helper.SuspendRequired; set => this.m_helper.SuspendRequired = value; }

        [System.ComponentModel.Browsable(false)]
        public static string TaskDisplayName => Res.Template.Task;

        [System.ComponentModel.Browsable(false)]
        public static string TaskDescription => Res.Template.TaskDescription;

        public bool StopOnFailure { get => m_stopOnFailure; set => m_stopOnFailure = value; }

        public string MacroName { get => m_macroName; set => m_macroName = value; }

        public bool IsTemplateFile { get => m_isTemplateFile; set => m_isTemplateFile = value; }

        /// <summary>
        /// With IsTemplateFile, the stored value is a connection ID exposed as a connection name;
        /// otherwise it is the template text itself. Set IsTemplateFile first, because each
        /// conversion uses the flag's value at the time of the call.
        /// </summary>
        public string Template { get => IsTemplateFile ? base.GetConnectionName(m_connections, m_template) : m_template; set => m_template = IsTemplateFile ? base.GetConnectionID(m_connections, value) : value; }

        public string TemplateFormat { get => m_templateFormat; set => m_templateFormat = value; }

        /// <summary>
        /// Clears the current dictionary, then replaces it with the new value, so assigning null
        /// leaves an empty dictionary.
        /// </summary>
        public Dictionary<string, string> TestData { get => m_testData; set { m_testData.Clear(); if (value != null) m_testData = value; } }

        public bool RemoveNewline { get => m_removeNewline; set => m_removeNewline = value; }

        public bool IsResultVariable { get => m_isResultVariable; set => m_isResultVariable = value; }

        /// <summary>
        /// Works as the mirror image of Template: a variable name is stored as given, while an
        /// output connection name is stored as its ID and read back as its name.
        /// </summary>
        public string Result { get => IsResultVariable ? m_result : base.GetConnectionName(m_connections, m_result); set => m_result = IsResultVariable ? value : base.GetConnectionID(m_connections, value); }

        public string InputEncoding { get => m_inputEncoding; set => m_inputEncoding = value; }
        public string ResultEncoding { get => m_resultEncoding; set => m_resultEncoding = value; }

        private bool ValidateResultConnection()
        {
            bool result = true;

            if (!IsResultVariable)
                result = m_helper.ValidateConnection(Result, af.S.A.bme(-516202131), af.S.A.bme(-516202138));

            return result;
        }

        private bool ValidateResultVariable()
        {
            bool result = true;

            if (IsResultVariable)
            {
                // Passes only when the value fetched for the Result variable converts to a
                // non-empty string.
                result = !string.IsNullOrEmpty(m_helper.GetVariable(Result, TypeCode.String, TypeCode.Object).ToString());

                if (!result)
                    m_helper.FireError(Res.Template.ResultInvalid);
            }

            return result;
        }

        private bool ValidateTemplate()
        {
            bool result = false;

            // Goes through the Template property, so with IsTemplateFile this checks the
            // connection name rather than the file's contents.
            if (string.IsNullOrEmpty(Template))
            {
                m_helper.FireError(Res.Template.TemplateInvalid);
            }
            else
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Renders the template end to end and reports success as a bool. The steps are: get the
        /// text from a file connection or inline, register a fresh template, find the macro named
        /// MacroName in that template's namespace, bind its arguments, fill the context, then merge
        /// into the output stream. An ApplicationException yields false without an error. Any other
        /// exception, such as an unknown ResultEncoding name rejected by Encoding.GetEncoding,
        /// fires an error with its message.
        /// </summary>
        private bool ExecuteTemplate()
        {
            bool result = true;

            try
            {
                string templateData = IsTemplateFile ? ReadFileConnection(Template) : Template;
                NVelocity.Template template = GetTemplate(templateData);
                m_helper.FireInformation(Res.Template.TemplateId_1P, template.Name);

                VelocimacroProxy macro = (VelocimacroProxy)RuntimeSingleton.GetVelocimacro(MacroName, template.Name);
                Hashtable parameters = GetMacroParameters(macro, m_helper.VariableDispenser);

                NVelocity.VelocityContext context = TemplateUtils.CreateContext();
                FillContext(context, parameters);

                // The stream targets either the Result variable or the Result connection, chosen
                // by IsResultVariable.
                FileInfoStream fileInfo = m_helper.SetupOutputStream(Result, IsResultVariable);

                using (StreamWriter writer = new TemplateWriter(fileInfo, System.Text.Encoding.GetEncoding(this.ResultEncoding), RemoveNewline))
                {
                    template.Merge(context, writer);
                    writer.Flush();
                    // Sets a non-public field declared on StreamWriter to null through reflection,
                    // after the flush and before Dispose runs at the end of the using block.
                    // fileInfo is then flushed separately below, and closed only when it wraps a
                    // FileStream.
                    writer.GetType().BaseType.InvokeMember(af.S.A.bme(-516170621), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.SetField | System.Reflection.BindingFlags.Instance, null, writer, new object[] { null });
                }

                Utils.FlushStream(fileInfo);
                if (fileInfo.Wrapped is System.IO.FileStream)
                    fileInfo.Close();
            }
            catch (ApplicationException)
            {
                result = false;
            }
            catch (Exception ex)
            {
                result = false;
                m_helper.FireErrorWithArgs(-1073548540, ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Initialises the shared Velocity runtime on first use, routes its error messages to this
        /// task's warnings, and registers the text under a fresh name read with InputEncoding.
        /// </summary>
        internal NVelocity.Template GetTemplate(string template)
        {
            TemplateUtils.InitVelocity(m_helper.FireWarning);
            return TemplateUtils.GetTemplate(template, this.InputEncoding);
        }

        /// <summary>
        /// Binds the macro's arguments from index 1 onward, skipping index 0. Each argument name is
        /// formatted into a package variable name; the ones that exist are locked for read together
        /// and unlocked in the finally block. A variable's string value is parsed into a Parameter,
        /// so "DirectInput=hello" gives the literal text hello. When the variable is missing or
        /// null, the default Parameter (Variable with a null Selection) is used. Results are keyed
        /// by the raw argument name.
        /// </summary>
        private Hashtable GetMacroParameters(VelocimacroProxy proxy, VariableDispenser dts)
        {
            Hashtable values = new Hashtable();
            int argCount = proxy.ArgArray.Length;

            for (int i = 1; i < argCount; i++)
            {
                string variable = string.Format(af.S.A.bme(-516248078), proxy.ArgArray[i]);
                if (dts.Contains(variable))
                    dts.LockForRead(variable);
            }

            Variables locked = null;
            dts.GetVariables(ref locked);

            try
            {
                for (int i = 1; i < argCount; i++)
                {
                    string param = proxy.ArgArray[i];
                    Parameter value = new Parameter();
                    string paramVar = string.Format(af.S.A.bme(-516248078), param);

                    if (dts.Contains(paramVar) && locked[paramVar].Value != null)
                        value = new Parameter(locked[paramVar].Value.ToString());

                    values[param] = value;
                }
            }
            finally
            {
                locked.Unlock();
            }

            return values;
        }

        /// <summary>
        /// Every parameter is put into the context before any package connection runs. Destination
        /// parameters only acquire their connection and enumerator here, and the final loop calls
        /// Execute on each acquired package. An unknown source type, or a Destination that yields
        /// no enumerator, throws, and ExecuteTemplate reports that as an error.
        /// </summary>
        private void FillContext(NVelocity.VelocityContext context, Hashtable parameters)
        {
            m_packageConnections.Clear();

            foreach (DictionaryEntry item in parameters)
            {
                string name = (string)item.Key;
                Parameter param = (Parameter)item.Value;

                switch (param.SourceType)
                {
                    case SourceTypes.DirectInput:
                        context.Put(name, param.Selection);
                        break;
                    case SourceTypes.FileConnection:
                        context.Put(name, ReadFileConnection(param.Selection));
                        break;
                    case SourceTypes.Variable:
                        context.Put(name, GetVariableValue(param.Selection));
                        break;
                    case SourceTypes.Destination:
                        IEnumerator enumerator = GetDestinationEnumerator(param.Selection);
                        if (enumerator == null)
                            throw new Exception(string.Format(Res.Template.ParameterInvalid_1P, name));

                        context.Put(name, enumerator);
                        break;
                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, param.SourceType));
                }
            }

            foreach (DictionaryEntry conn in m_packageConnections)
                ((IPackageConnection)conn.Value).Execute();
        }

        /// <summary>
        /// Serves both file templates and FileConnection parameters; both are decoded with
        /// InputEncoding.
        /// </summary>
        private string ReadFileConnection(string fileConnectionName)
        {
            return System.IO.File.ReadAllText(m_helper.GetConnectionFile(fileConnectionName), System.Text.Encoding.GetEncoding(this.InputEncoding));
        }

        /// <summary>
        /// Non-Object variables are returned as their value. Object variables become loopable where
        /// possible: an ADO recordset is wrapped in a RecordsetEnumerator, an IEnumerator or
        /// IEnumerable in a GeneralEnumerator, and anything else is returned as is. The recordset
        /// check comes first, so a recordset is not handled as a general enumerable. A null
        /// Variables collection throws, and the variable is unlocked in the finally block.
        /// </summary>
        private object GetVariableValue(string variableName)
        {
            object result = null;

            Variables variables = m_helper.GetVariable(variableName, false);
            if (variables == null)
                throw new Exception();

            try
            {
                Variable variable = variables[variableName];
                if (variable.DataType == TypeCode.Object)
                {
                    IEnumerator enumerator = null;
                    if (variable.Value is ADODB._Recordset)
                        result = new RecordsetEnumerator((ADODB._Recordset)variable.Value);
                    else if (variable.Value is IEnumerator)
                        enumerator = (IEnumerator)variable.Value;
                    else if (variable.Value is IEnumerable)
                        enumerator = ((IEnumerable)variable.Value).GetEnumerator();
                    else
                        result = variable.Value;

                    if (enumerator != null)
                        result = new GeneralEnumerator(enumerator);
                }
                else
                {
                    result = variable.Value;
                }
            }
            finally
            {
                variables.Unlock();
            }

            return result;
        }

        /// <summary>
        /// The selection has the form objectPath:connectionName and is split at the first ':', so
        /// "X:Conn" looks up connection Conn and then object X in the package it returns. An
        /// unknown connection or a non-component object gives null. Otherwise the loop retries once
        /// a second until the component's custom property yields a reader that passes the readiness
        /// check.
        /// </summary>
        private IEnumerator GetDestinationEnumerator(string destination)
        {
            IEnumerator result = null;

            string[] m = destination.Split(new char[] { ':' }, 2);

            ConnectionManager cm = m_helper.GetConnectionManager(m[1]);
            if (cm != null)
            {
                IPackageConnection package = (IPackageConnection)cm.AcquireConnection(null);
                // Kept so that FillContext can run each acquired package after all parameters are
                // bound.
                m_packageConnections[package] = package;

                Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 destComp = package.GetObjectFromPackage(m[0]) as Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100;
                if (destComp != null)
                {
                    IDataReader reader = null;

                    do
                    {
                        try
                        {
                            reader = (IDataReader)destComp.CustomPropertyCollection[af.S.A.bme(-516300043)].Value;
                            bool isValid = (bool)Utils.GetField(reader, af.S.A.bme(-516300060));
                            object currRow = Utils.GetField(reader, af.S.A.bme(-516300141));

                            // A reader whose first private field is true while its second is null
                            // counts as not ready. It is discarded, and the throw sends control to
                            // the one-second sleep; any other exception while reading the property
                            // retries the same way.
                            if (isValid && currRow == null)
                            {
                                reader = null;
                                throw new Exception();
                            }
                        }
                        catch (Exception)
                        {
                            System.Threading.Thread.Sleep(1000);
                        }
                    } while (reader == null);

                    result = new DataReaderEnumerator(reader);
                }
            }

            return result;
        }

        /// <summary>
        /// Removes every occurrence of the first fixed sequence, then of the second; TemplateWriter
        /// applies this to each buffer it writes.
        /// </summary>
        internal static string RemoveNewlineM(string result)
        {
            return result.Replace(af.S.A.bme(-516169431), string.Empty).Replace(af.S.A.bme(-516164233), string.Empty);
        }
    }
}
