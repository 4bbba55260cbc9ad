/*
 * Runs a configured REST read or action offline and shows what it would send and what it would
 * return. Load builds a Connection from the embedded configuration, replaces its client with a
 * recording stub, and restores earlier input. Each Test click stubs the response from the Response
 * tab and runs the read or the action through a resource manager. The outgoing request text and
 * the JSON result are then displayed. On close, the input is kept in static fields so that the
 * next form for the same resource and configuration starts with it.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WelreRio.Rest;
using WelreRio.Rest.Configuration;
using WelreRio.SqlServer.SSIS.UI;
using WelreRio.SqlServer.SSIS.UI.Rest;
using Jurassic;
using Jurassic.Library;
using LitJson;
using RestSharp;
using RestSharp.Extensions;
using Action = WelreRio.Rest.Configuration.Action;

#endregion

namespace WelreRio.SqlServer.SSIS
{
    public partial class RestActionTestForm : Form
    {
        /// <summary>
        /// The caller sets these before the form loads. A non-null ReadConfig selects read mode;
        /// otherwise ActionConfig drives the test and must be set.
        /// </summary>
        public string EmbeddedConfiguration;
        public string ResourceName;
        public Read ReadConfig;
        public Action ActionConfig;
        public string SampleJson;

        /// <summary>
        /// All three are created during Load. InitializeConnection must run before
        /// AttachExecutionLog, because the log subscribes to the connection.
        /// </summary>
        private Connection connection;
        private RequestLoggingRestClient requestLoggingRestClient;
        private EventLogPage eventLog;

        /// <summary>
        /// These are static, so they outlive each form instance: one saved read and one saved
        /// action, each replaced on every close.
        /// </summary>
        private static ReadUserInput readUserInput;
        private static ActionUserInput actionUserInput;

        public RestActionTestForm()
        {
            InitializeComponent();

            // HighDpi adjustment
            HighDpiHelper.ScaleByDpi(this);
            float factor = HighDpiHelper.GetDpiScale(this);
            // Minimum panel sizes are scaled with the rest of the form and rounded up. For
            // example, at factor 1.5 Panel1 goes from 220 to 330 and Panel2 from 150 to 225.
            splitContainer1.Panel1MinSize = (int)Math.Ceiling(factor * splitContainer1.Panel1MinSize);
            splitContainer1.Panel2MinSize = (int)Math.Ceiling(factor * splitContainer1.Panel2MinSize);
        }

        private void InitializeConnection()
        {
            connection = new Connection(true) { Configuration = EmbeddedConfiguration };

            string baseUrl = connection.GetConfiguration().Service?.EndPoint ?? string.Empty;
            if (!baseUrl.StartsWith("https://"))
                baseUrl = RequestLoggingRestClient.DummyBaseUrl;

            requestLoggingRestClient = new RequestLoggingRestClient(baseUrl);

            // Every request made by the connection now goes to the recording client, so no real
            // HTTP call happens. The token is a fresh empty script object from the connection's
            // engine.
            connection.Client = requestLoggingRestClient;
            connection.Token = connection.Engine.Object.Construct();
        }

        private IResourceManager CreateResourceManagerBasedOnUserInput()
        {
            IResourceManager resourceManager = connection.GetResourceManager(ResourceName);
            string parameters = parametersUserControl.GetParametersAsString();
            // Parameters come as name=value entries joined by '^', and empty entries are dropped;
            // "a=1^^b=2" gives ["a=1","b=2"].
            resourceManager.SetParameters(parameters.Split(new[] { '^' }, StringSplitOptions.RemoveEmptyEntries));
            return resourceManager;
        }

        private void AddAvailableParameters(UserParameter[] parameters)
        {
            // A null parameter list is treated as empty. Defaults and required parameters are
            // loaded before focus is set and before the available list is filled.
            parameters = parameters ?? new UserParameter[0];
            parametersUserControl.LoadDefaultAndRequiredParameters(parameters, false);
            parametersUserControl.FocusOnFirstParameterWithNoValue();
            parametersUserControl.SetAvailableParameters(parameters);
        }

        private void ValidateRead(IResourceManager resourceManager)
        {
            resourceManager.Endpoint = ReadConfig.Id ?? string.Empty;

            string error = string.Empty;
            // All field ids the resource manager reports are requested. The error text it fills in
            // is not read; exceptions reach TestButton_Click.
            object[] result = resourceManager.GetData(resourceManager.GetFields().Select(d => d.Id).ToArray(), 1, ref error);

            ProcessResult(result);
        }

        private void ProcessResult(object[] result)
        {
            List<string> lines = new List<string>();

            // Each item must be a script ObjectInstance, since the foreach casts it. Each one is
            // serialized with the engine's JSON.stringify.
            if (result != null)
                foreach (ObjectInstance obj in result)
                    lines.Add(Jurassic.TypeConverter.ToString(JSONObject.Stringify(connection.Engine, obj)));

            // A single item is pretty-printed. Several items are joined compactly into a JSON
            // array, and zero items show the no-data message.
            if (lines.Count == 1)
                resultTextBox.Text = FormatJson(lines[0]);

            else if (lines.Count > 1)
                resultTextBox.Text = "[" + string.Join(",", lines.ToArray()) + "]";

            else
                resultTextBox.Text = Res.CustomRestConfig.RestActionTestForm_NoData;
        }

        private static string FormatJson(string s)
        {
            // The text is parsed with LitJson, so invalid JSON throws here, and then re-written
            // with indentation.
            return FormatJson(JsonMapper.ToObject(s));
        }

        private static string FormatJson(JsonData jsonData)
        {
            StringBuilder stringBuilder = new StringBuilder();
            JsonWriter jsonWriter = new JsonWriter(stringBuilder) { PrettyPrint = true };
            JsonMapper.ToJson(jsonData, jsonWriter);

            string s = stringBuilder.ToString();
            // Output that begins with the two characters "[]" loses them; any other output is
            // returned unchanged.
            if (s.StartsWith("[]"))
                s = s.Substring(2);

            return s;
        }

        private void ValidateAction(IResourceManager resourceManager)
        {
            // Invalid or empty editor text yields an empty object array, so the action still runs,
            // with no input.
            object[] objects = ConstructObjects(jsonDataEditorBox.Text);

            IStatus[] result = null;

            // The action is chosen by exact runtime type. A type matching none of the four leaves
            // result null, which shows the no-data message.
            Type type = ActionConfig.GetType();
            if (type == typeof(Create))
                result = resourceManager.Create(objects);
            else if (type == typeof(Update))
                result = resourceManager.Update(objects);
            else if (type == typeof(Delete))
                result = resourceManager.Delete(objects);
            else if (type == typeof(Upsert))
                result = resourceManager.Upsert(objects);

            ProcessStatuses(result);
        }

        private void ProcessStatuses(IStatus[] result)
        {
            List<ActionResultJsonExporter> lines = new List<ActionResultJsonExporter>();
            if (result != null)
                foreach (IStatus status in result)
                    lines.Add(new ActionResultJsonExporter(status, connection.Engine));

            // A single status is pretty-printed. Several are written compactly into one JSON
            // array, and none show the no-data message.
            if (lines.Count == 1)
                resultTextBox.Text = lines[0].ToJson(true);

            else if (lines.Count > 1)
                resultTextBox.Text = "[" + string.Join(",", lines.Select(f => f.ToJson(false)).ToArray()) + "]";

            else
                resultTextBox.Text = Res.CustomRestConfig.RestActionTestForm_NoData;
        }

        private object[] ConstructObjects(string sourceText)
        {
            if (string.IsNullOrEmpty(sourceText))
                return new object[0];

            try
            {
                // LitJson first checks and normalizes the text. Wrapping it in brackets makes the
                // engine return a script array, and that array is passed as the single element.
                // For example, {"a":1} is evaluated as [{"a":1}], and an array input becomes an
                // array nested in an array.
                sourceText = JsonMapper.ToObject(sourceText).ToJson();
                object result = connection.Engine.Evaluate("[" + sourceText + "]");
                return new object[] { result };
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
                return new object[0];
            }
        }

        private void TestForm_Load(object sender, EventArgs e)
        {
            try
            {
                // Any failure during setup is shown and the form closes.
                parametersUserControl.FixOverlappingOfGridAndLabels(HighDpiHelper.GetDpiScale(this));

                InitializeConnection();
                PopulateStatusCodes();
                contentTypeCombo.SelectedIndex = 0;
                AttachExecutionLog();

                string configName;
                string actionTitle = string.Empty;
                if (ReadConfig != null)
                {
                    // Reads take no input body, so the JSON Data tab is removed. Saved tab indices
                    // therefore only make sense within the same mode, which LoadSavedRead and
                    // LoadSavedAction enforce.
                    tabControl1.TabPages.Remove(tabJsonData);
                    configName = ReadConfig.GetDescription() + " \"" + ResourceName + "\"";
                    AddAvailableParameters(ReadConfig.User);
                }
                else
                {
                    jsonDataEditorBox.Text = SampleJson;
                    actionTitle = " JSON in [";
                    configName = ActionConfig.GetType().Name + " \"" + ResourceName + "\"";
                    AddAvailableParameters(ActionConfig.User);
                }

                test_label.Text = "Selected Configuration: \r\n" + configName + actionTitle + ":";
                requestTextBox.Text = Res.CustomRestConfig.RestActionTestForm_Clickon;

                // Saved input is applied last, so it overrides the defaults loaded above.
                if (ReadConfig != null)
                    LoadSavedRead(readUserInput);
                else
                    LoadSavedAction(actionUserInput);
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
                Close();
            }
        }

        private void LoadSavedAction(ActionUserInput ui)
        {
            if (ui == null)
                return;

            // Restoring happens only for the same resource and the same action type; otherwise the
            // fresh defaults stay.
            if (ui.ResourceName != ResourceName)
                return;

            if (ui.ActionConfig.GetType() != ActionConfig.GetType())
                return;

            LoadSavedUserInputCommon(ui);
        }

        private void LoadSavedRead(ReadUserInput ui)
        {
            if (ui == null)
                return;

            if (ui.ResourceName != ResourceName)
                return;

            // A saved read is restored only if both the resource name and the read Id match.
            if (ui.ReadConfig.Id != ReadConfig.Id)
                return;

            LoadSavedUserInputCommon(ui);
        }

        private void LoadSavedUserInputCommon(UserInput ui)
        {
            tabControl1.SelectedIndex = ui.SelectedTabIndex;

            LoadSavedRequestParameters(ui);

            contentTypeCombo.Text = ui.ResponseContentType;
            responseBodyEditorBox.Text = ui.ResponseBody;
        }

        private void LoadSavedRequestParameters(UserInput ui)
        {
            foreach (
                string rawRequestParameter in ui.RequestParameters.Split(new[] { '^' }, StringSplitOptions.RemoveEmptyEntries)
                    )
            {
                if (string.IsNullOrEmpty(rawRequestParameter))
                    continue;

                // Each entry is split at its first '='. For example, "q=a=b" gives name "q" and
                // value "a=b". Entries with no '=' or with an empty value are skipped.
                int indexOfSeparator = rawRequestParameter.IndexOf("=");
                if (indexOfSeparator == -1)
                    continue;

                string parameterName = rawRequestParameter.Substring(0, indexOfSeparator);
                string parameterValue = rawRequestParameter.Substring(indexOfSeparator + 1);

                if (!string.IsNullOrEmpty(parameterValue))
                    parametersUserControl.AddOrUpdateParameter(parameterName, parameterValue);
            }
        }

        private void AttachExecutionLog()
        {
            eventLog = new EventLogPage();
            eventLog.HideContextColumn();
            eventLog.HeadingText = "Validation";
            // The log collects the connection's execution events. TestButton_Click clears it and
            // enables the Log button only when entries exist.
            eventLog.SubscribeToExecutionLogEvents(connection);
        }

        private void PopulateStatusCodes()
        {
            List<HttpStatusCodeItem> items = new List<HttpStatusCodeItem>();
            HttpStatusCodeItem deflt = null;
            // Every HttpStatusCode value is listed, and OK is preselected as the default stubbed
            // status.
            foreach (System.Net.HttpStatusCode code in Enum.GetValues(typeof(System.Net.HttpStatusCode)))
            {
                HttpStatusCodeItem item = new HttpStatusCodeItem(code);
                items.Add(item);

                if (code == System.Net.HttpStatusCode.OK)
                    deflt = item;
            }

            statusCodeCombo.DataSource = items;
            statusCodeCombo.SelectedItem = deflt;
        }

        private void TestButton_Click(object sender, EventArgs e)
        {
            requestTextBox.Clear();
            eventLog.Clear();
            resultTextBox.Text = string.Empty;

            // LastRequestData is cleared so that a non-null value afterwards proves a request was
            // sent during this click.
            requestLoggingRestClient.LastRequestData = null;
            // The stubbed response comes entirely from the Response tab. The body is supplied both
            // as text and as UTF-8 bytes.
            requestLoggingRestClient.StubbedResponse = new RestResponse
            {
                StatusCode = ((HttpStatusCodeItem)statusCodeCombo.SelectedItem).Code,
                ContentType = contentTypeCombo.Text,
                Content = responseBodyEditorBox.Text,
                RawBytes = (Encoding.UTF8.GetBytes(responseBodyEditorBox.Text)),
                ContentEncoding = "UTF-8"
            };

            if (!ValidResponse(requestLoggingRestClient.StubbedResponse))
                return;

            try
            {
                IResourceManager rm = CreateResourceManagerBasedOnUserInput();
                if (ReadConfig != null)
                    ValidateRead(rm);
                else
                    ValidateAction(rm);
            }
            catch (Exception ex)
            {
                // An error dialog appears only if no request was recorded. Once a request was
                // made, the exception is not shown in a dialog, and the request text is still
                // displayed below.
                if (requestLoggingRestClient.LastRequestData == null)
                    UtilsUI.ShowException(ex);
            }

            logButton.Enabled = !eventLog.IsEmpty;
            // Runs even after an exception, so the button state and the request view always
            // reflect this attempt.
            requestTextBox.Text = requestLoggingRestClient.LastRequestData ?? "No outgoing HTTP request was made during validation.";
        }

        private static bool ValidResponse(RestResponse response)
        {
            // An empty body is always accepted. Only content types containing "json" are parsed;
            // other types are never checked.
            if (string.IsNullOrEmpty(response.Content))
                return true;

            if (response.ContentType.Contains("json"))
            {
                try
                {
                    JsonMapper.ToObject(response.Content);
                }
                catch (Exception ex1)
                {
                    // Invalid JSON asks the user whether to continue: No cancels the test, Yes
                    // runs it with the invalid body anyway.
                    if (DialogResult.No == MessageBox.Show(string.Format(Res.CustomRestConfig.RestActionTestForm_InvalidJson_1P, ex1.Message),
                        Res.CustomRestConfig.RestActionTestForm_Invaid, MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private void LogButton_Click(object sender, EventArgs e)
        {
            // take modal dependency out of Validation control, since there are two level of UI nesting,
            // 1) SSIS UI, and 2) Validation UI, which is opened by this dialog
            eventLog.ShowDialog(this);
        }

        private void TestForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            UtilsUI.OpenProductHelpTopicOnline("CR_RestSource_Custom");
        }

        private void TestForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Input is saved into the static field for the current mode and replaces whatever that
            // mode held before.
            if (ReadConfig != null)
            {
                readUserInput = new ReadUserInput { ResourceName = ResourceName, ReadConfig = ReadConfig };
                SaveUserInputCommon(readUserInput);
            }
            else
            {
                actionUserInput = new ActionUserInput { ResourceName = ResourceName, ActionConfig = ActionConfig };
                SaveUserInputCommon(actionUserInput);
            }
        }

        private void SaveUserInputCommon(UserInput ui)
        {
            ui.SelectedTabIndex = tabControl1.SelectedIndex;
            ui.RequestParameters = parametersUserControl.GetParametersAsString();
            // The status code is stored only when an item is selected.
            if (statusCodeCombo.SelectedItem != null)
                ui.StatusCode = ((HttpStatusCodeItem)statusCodeCombo.SelectedItem).Code;
            ui.ResponseContentType = contentTypeCombo.Text;
            ui.ResponseBody = responseBodyEditorBox.Text;
        }

        internal class UserInput
        {
            public int SelectedTabIndex;
            /// <summary>
            /// Uses the same '^'-joined name=value format that LoadSavedRequestParameters parses.
            /// </summary>
            public string RequestParameters;
            public System.Net.HttpStatusCode StatusCode;
            public string ResponseContentType;
            public string ResponseBody;
        }

        internal sealed class ReadUserInput : UserInput
        {
            public string ResourceName;
            public Read ReadConfig;
        }

        internal sealed class ActionUserInput : UserInput
        {
            public string ResourceName;
            public Action ActionConfig;
        }

        internal sealed class HttpStatusCodeItem
        {
            public System.Net.HttpStatusCode Code;
            public HttpStatusCodeItem(System.Net.HttpStatusCode code)
            {
                Code = code;
            }

            public override string ToString()
            {
                // This is the combo box display text; for example, OK shows as "200: OK".
                return string.Format("{0}: {1}", (int)Code, Code);
            }
        }

        internal sealed class ActionResultJsonExporter
        {
            private readonly string integrationID;
            private readonly int code;
            private readonly string message;
            private readonly JsonData result;

            /// <summary>
            /// The script Result is converted to LitJson data at construction, so the ToJson calls
            /// no longer need the engine.
            /// </summary>
            public ActionResultJsonExporter(IStatus status, ScriptEngine engine)
            {
                integrationID = status.ID;
                code = status.Code;
                message = status.Message;
                result = Construct((ObjectInstance)status.Result, engine);
            }

            private static JsonData Construct(ObjectInstance obj, ScriptEngine engine)
            {
                if (obj == null)
                    return null;

                return JsonMapper.ToObject(Jurassic.TypeConverter.ToString(JSONObject.Stringify(engine, obj)));
            }

            public string ToJson(bool prettyPrint)
            {
                StringBuilder sb = new StringBuilder();
                JsonWriter writer = new JsonWriter(sb) { PrettyPrint = prettyPrint };
                writer.WriteObjectStart();
                writer.WritePropertyName("ID");
                writer.Write(integrationID);
                writer.WritePropertyName("Code");
                writer.Write(code);
                writer.WritePropertyName("Message");
                writer.Write(message);
                writer.WritePropertyName("Result");
                // A placeholder string stands in for the result because JsonWriter would quote a
                // value written as text. The quoted placeholder is then replaced by the result's
                // raw JSON.
                writer.Write("__RESULT__");
                writer.WriteObjectEnd();

                // A null result becomes the literal null; otherwise the JSON is pretty or compact
                // depending on the same flag as the outer object.
                string sr = result == null ? "null" : (prettyPrint ? FormatJson(result) : result.ToJson());

                return sb.ToString().Replace("\"__RESULT__\"", sr);
            }

            public override string ToString()
            {
                return ToJson(true);
            }
        }

        internal sealed class RequestLoggingRestClient : RestClient
        {
            public const string DummyBaseUrl = "http://test";

            public string LastRequestData;
            public RestResponse StubbedResponse;

            public RequestLoggingRestClient(string baseUrl) : base(baseUrl) { }

            /// <summary>
            /// No network call is made: the request text is recorded and the stubbed response is
            /// returned as is.
            /// </summary>
            public override IRestResponse Execute(IRestRequest request)
            {
                LastRequestData = GetLastRequestData(request);

                return StubbedResponse;
            }

            private string GetLastRequestData(IRestRequest request)
            {
                StringBuilder resultString = new StringBuilder();
                string fullUrl = BuildUri(request).ToString();
                fullUrl = fullUrl.Replace(DummyBaseUrl, string.Empty);
                // The text is laid out as the method and URL, then the header lines, then a blank
                // line, then the form parameters and the body.
                resultString.AppendLine(request.Method + " " + fullUrl);
                foreach (Parameter p in request.Parameters)
                {
                    if (p.Type == ParameterType.HttpHeader)
                        resultString.AppendLine(string.Format("{0}: {1}", p.Name, p.Value));
                }

                resultString.AppendLine();

                // For any method other than GET, form parameters are URL-encoded and joined with
                // '&', as in "a=1&b=x%20y".
                if (request.Method != Method.GET)
                {
                    string pv = string.Empty;
                    foreach (Parameter p in request.Parameters)
                    {
                        if (p.Type == ParameterType.GetOrPost)
                        {
                            if (!string.IsNullOrEmpty(pv))
                                pv += "&";
                            pv += string.Format("{0}={1}", p.Name.UrlEncode(), p.Value.ToString().UrlEncode());
                        }
                    }

                    if (!string.IsNullOrEmpty(pv))
                        resultString.AppendLine(pv);
                }

                foreach (Parameter p in request.Parameters)
                {
                    // Only the first request-body parameter is written.
                    if (p.Type == ParameterType.RequestBody)
                    {
                        resultString.AppendLine(p.Value.ToString());
                        break;
                    }
                }

                return resultString.ToString();
            }
        }
    }
}
