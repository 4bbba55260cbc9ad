/*
 * A dialog lets a user test one read or one action of a REST resource against a stubbed HTTP
 * response, with no live server involved. On Load it builds a Connection from the embedded
 * configuration and swaps in RequestLoggingRestClient, whose Execute records a text summary of the
 * outgoing request and returns the response described on the Output (Stub) tab. Go builds that
 * stub, validates it, runs the read or action through the resource manager, and shows the returned
 * objects or statuses as JSON. A non-null ReadConfig selects the read path throughout; otherwise
 * ActionConfig is used. Tab, parameter and stub inputs are kept in static fields on closing and
 * restored on the next run for the same resource and operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using WelreRio.Rest;
using WelreRio.Rest.Configuration;
using WelreRio.SqlServer.SSIS.Eventing;
using WelreRio.SqlServer.SSIS.UI.Rest;
using Jurassic;
using Jurassic.Library;
using LitJson;
using RestSharp;
using RestSharp.Extensions;
using Action = WelreRio.Rest.Configuration.Action;

namespace WelreRio.SqlServer.SSIS
{
	public partial class RestActionTestForm : Form
	{
		/// <summary>
		/// The caller sets these before the form loads. When ReadConfig is null, ActionConfig is
		/// dereferenced, so one of the two must be set.
		/// </summary>
		public string EmbeddedConfiguration;
		public string ResourceName;
		public Read ReadConfig;
		public Action ActionConfig;
		public string SampleJson;

		private Connection connection;
		private RequestLoggingRestClient restClient;
		private EventLogPage EventLogPage;

		/// <summary>
		/// These are static, so the inputs outlive the form instance. There is one slot per kind,
		/// so each close overwrites the previous entry.
		/// </summary>
		private static ReadUserInput lastReadInput;
		private static ActionUserInput lastActionInput;

		public RestActionTestForm()
		{
			InitializeComponent();

			HighDpiHelper.ScaleByDpi(this);
			var dpiScale = HighDpiHelper.GetDpiScale(this);

			// The designer minimums of 220 and 150 are unscaled pixels. At a scale of 1.5,
			// Math.Ceiling gives 330 and 225.
			splitContainer1.Panel1MinSize = (int)Math.Ceiling(dpiScale * splitContainer1.Panel1MinSize);
			splitContainer1.Panel2MinSize = (int)Math.Ceiling(dpiScale * splitContainer1.Panel2MinSize);
		}

		private void RestActionTestForm_Load(object sender, EventArgs e)
		{
			try
			{
				parametersUserControl.FixOverlappingOfGridAndLabels(HighDpiHelper.GetDpiScale(this));
				InitConnectionToTestConfiguration();
				InitializeStatusCodeCombo();
				comboBoxResponseContentType.SelectedIndex = 0;
				InitializeEventLog();

				string operation;
				string inputHint = String.Empty;
				if (ReadConfig != null)
				{
					// A read sends no input record, so the Input tab is removed and only
					// Parameters and Output (Stub) remain.
					tabControlQuery.TabPages.Remove(tabPageInput);
					operation = "read operation '" + RestConfigurationExtensions.GetDescription(ReadConfig) + "' of resource '" + ResourceName + "'";
					PopulateParametersCombo(ReadConfig.User);
				}
				else
				{
					textRequestBody.Text = SampleJson;
					inputHint = ". Provide the input record in the Input tab";
					operation = "action '" + ActionConfig.GetType().Name + "' of resource '" + ResourceName + "'";
					PopulateParametersCombo(ActionConfig.User);
				}

				label1.Text = "Testing " + operation + inputHint + ".";
				textRequestInfo.Text = "Press Go to run the test.";

				// The restore runs after defaults and required parameters are loaded, so saved
				// values replace them.
				if (ReadConfig != null)
					RestoreReadStateFromPreviousExecution(lastReadInput);
				else
					RestoreActionStateFromPreviousExecution(lastActionInput);
			}
			catch (Exception ex)
			{
				// Any failure during setup reports the error and closes the dialog, so the user
				// never works with a partly initialised form.
				UtilsUI.ShowException(ex);
				Close();
			}
		}

		private void InitConnectionToTestConfiguration()
		{
			connection = new Connection(true) { Configuration = EmbeddedConfiguration };

			// An endpoint that does not start with "http", including a missing service, falls back
			// to DummyBaseUrl. That prefix is later stripped from the printed request URL.
			var endPoint = connection.GetConfiguration().Service?.EndPoint ?? String.Empty;
			if (!endPoint.StartsWith("http"))
			{
				endPoint = RequestLoggingRestClient.DummyBaseUrl;
			}

			restClient = new RequestLoggingRestClient(endPoint);
			connection.Client = restClient;
			// The token is a new empty object created by the script engine of this connection.
			connection.Token = connection.Engine.Object.Construct();
		}

		private IResourceManager GetResourceManagerAndSetInputParameters()
		{
			var resourceManager = connection.GetResourceManager(ResourceName);
			var parameterString = parametersUserControl.GetParametersAsString();
			// Parameters arrive as one "&"-joined string. Empty pieces are dropped, so "a=1&&b=2"
			// yields two entries.
			resourceManager.SetParameters(parameterString.Split(new[] { "&" }, StringSplitOptions.RemoveEmptyEntries));
			return resourceManager;
		}

		private void PopulateParametersCombo(UserParameter[] parameters)
		{
			parameters = parameters ?? new UserParameter[0];

			parametersUserControl.LoadDefaultAndRequiredParameters(parameters, false);

			parametersUserControl.FocusOnFirstParameterWithNoValue();
			parametersUserControl.SetAvailableParameters(parameters);
		}

		private void ExecuteRead(IResourceManager resourceManager)
		{
			// A null read Id becomes an empty endpoint. Every field Id the resource manager
			// reports is requested.
			resourceManager.Endpoint = ReadConfig.Id ?? String.Empty;
			string lastError = String.Empty;
			var result = resourceManager.GetData(
				resourceManager.GetFields()
					.Select(p => p.Id)
					.ToArray(), 1, ref lastError);
			RenderResult(result);
		}

		/// <summary>
		/// The script engine stringifies each object. A single result is pretty-printed, several
		/// are joined compactly inside brackets, and null or no objects show "(No data)".
		/// </summary>
		private void RenderResult(object[] objects)
		{
			var resultStrings = new List<string>();
			if (objects != null)
				foreach (ObjectInstance obj in objects)
					resultStrings.Add(JSONObject.Stringify(connection.Engine, obj, null, null));
			if (resultStrings.Count == 1)
				textBoxData.Text = Beautify(resultStrings[0]);
			else
				if (resultStrings.Count > 1)
					textBoxData.Text = "[" + String.Join(",", resultStrings.ToArray()) + "]";
				else
					textBoxData.Text = "(No data)";
		}

		private static string Beautify(string json)
		{
			return Beautify(JsonMapper.ToObject(json));
		}

		private static string Beautify(JsonData jsonData)
		{
			var stringBuilder = new StringBuilder();
			JsonWriter jsonWriter = new JsonWriter(stringBuilder) { PrettyPrint = true };
			JsonMapper.ToJson(jsonData, jsonWriter);
			var jsonString = stringBuilder.ToString();
			if (jsonString.StartsWith("["))
				jsonString = jsonString.Substring(2);
			return jsonString;
		}

		private void ExecuteAction(IResourceManager resourceManager)
		{
			// Only one record is built from the Input tab; invalid JSON yields an empty array, so
			// the action runs with no records.
			var objects = ConvertJSONToObjectArray(textRequestBody.Text);
			IStatus[] results = null;
			var type = ActionConfig.GetType();
			// The configuration type is matched exactly. Any other type, including a subclass,
			// leaves results null, which renders as "(No data)".
			if (type == typeof(Create))
				results = resourceManager.Create(objects);
			else if (type == typeof(Update))
				results = resourceManager.Update(objects);
			else if (type == typeof(Delete))
				results = resourceManager.Delete(objects);
			else if (type == typeof(Upsert))
				results = resourceManager.Upsert(objects);
			RenderResult(results);
		}

		private void RenderResult(IStatus[] statuses)
		{
			var resultStrings = new List<ActionResultJsonExporter>();
			if (statuses != null)
				foreach (var status in statuses)
					resultStrings.Add(new ActionResultJsonExporter(status, connection.Engine));
			// A single status is pretty-printed through its exporter.
			if (resultStrings.Count == 1)
				textBoxData.Text = resultStrings[0].ToJson(true);
			else
				if (resultStrings.Count > 1)
					textBoxData.Text = "[" + String.Join("", resultStrings.Select(f => f.ToJson(false)).ToArray()) + "]";
				else
					textBoxData.Text = "(No data)";
		}


		/// <summary>
		/// Takes a snapshot of one status. The script-side Result is converted to LitJson data
		/// once, at construction, by stringifying it with the engine.
		/// </summary>
		internal sealed class ActionResultJsonExporter
		{
			private readonly string ID;
			private readonly int Code;
			private readonly string Message;
			private readonly JsonData Result;

			public ActionResultJsonExporter(IStatus status, ScriptEngine scriptEngine)
			{
				ID = status.ID;
				Code = status.Code;
				Message = status.Message;
				Result = GetJsonData((ObjectInstance)(object)status.Result, scriptEngine);
			}

			private static JsonData GetJsonData(ObjectInstance objectInstance, ScriptEngine scriptEngine)
			{
				// A status without a result serialises its Result as JSON null.
				if (objectInstance == null)
					return null;
				return JsonMapper.ToObject(JSONObject.Stringify(scriptEngine, objectInstance, null, null));
			}

			public string ToJson(bool beautify)
			{
				StringBuilder sb = new StringBuilder();
				var jw = new JsonWriter(sb) { PrettyPrint = beautify };
				jw.WriteObjectStart();
				jw.WritePropertyName("ID");
				jw.Write(ID);
				jw.WritePropertyName("Code");
				jw.Write(Code);
				jw.WritePropertyName("Message");
				jw.Write(Message);
				jw.WritePropertyName("Result");
				// The writer would quote a string value, so a marker is written here. Afterwards
				// the quoted marker is replaced textually with the raw Result JSON, or with null.
				jw.Write("§RESULT§");
				jw.WriteObjectEnd();
				var s = Result == null ? "null" : (beautify ? Beautify(Result) : Result.ToJson());
				return sb.ToString().Replace("\"§RESULT§\"", s);
			}

			public override string ToString()
			{
				return ToJson(true);
			}
		}

		private object[] ConvertJSONToObjectArray(string text)
		{
			if (String.IsNullOrEmpty(text))
				return new object[0];
			try
			{
				// The text is parsed with LitJson and re-serialised before evaluation, so input
				// with comments or other non-JSON content fails here rather than running in the
				// engine. The parentheses make an object literal evaluate as an expression instead
				// of a block.
				text = JsonMapper.ToObject(text).ToJson();
				var obj = connection.Engine.Evaluate($"({text})");
				return new[] { obj };
			}
			catch (Exception e)
			{
				// The exception is shown rather than thrown, so Go still continues with an empty
				// record list.
				UtilsUI.ShowException(e);
				return new object[0];
			}
		}

		private void RestoreActionStateFromPreviousExecution(ActionUserInput state)
		{
			if (state == null)
				return;
			// Saved state applies only to the same resource and the same action type; otherwise it
			// is ignored.
			if (state.ResourceName != ResourceName)
				return;
			if (state.ActionConfig.GetType() != ActionConfig.GetType())
				return;
			RestoreUserInputStateFromPreviousExecution(state);
		}

		private void RestoreReadStateFromPreviousExecution(ReadUserInput state)
		{
			if (state == null)
				return;
			if (state.ResourceName != ResourceName)
				return;
			// For reads, the saved state must also match the read Id.
			if (state.ReadConfig.Id != ReadConfig.Id)
				return;
			RestoreUserInputStateFromPreviousExecution(state);
		}

		private void RestoreUserInputStateFromPreviousExecution(UserInput state)
		{
			tabControlQuery.SelectedIndex = state.SelectedTabIndex;

			RestoreRequestParameters(state);

			comboBoxResponseContentType.Text = state.ResponseContentType;
			textResponseBody.Text = state.ResponseBody;
		}

		private void RestoreRequestParameters(UserInput state)
		{
			// Pieces without "=" or with an empty value are skipped. The value is everything after
			// the first "=", so "q=a=b" gives name "q" and value "a=b".
			var parameters = state.RequestParameters.Split(new[] {"&"}, StringSplitOptions.RemoveEmptyEntries);

			foreach (var parameter in parameters)
			{
				if (String.IsNullOrEmpty(parameter))
					continue;

				var i = parameter.IndexOf("=", StringComparison.Ordinal);
				if (i == -1)
					continue;

				var name = parameter.Substring(0, i);
				var value = parameter.Substring(i + 1);

				if (String.IsNullOrEmpty(value))
					continue;

				parametersUserControl.AddOrUpdateParameter(name, value);
			}
		}

		private void InitializeEventLog()
		{
			EventLogPage = new EventLogPage();
			EventLogPage.HideContextColumn();
			EventLogPage.HeadingText = "Preview log messages for the current execution.";
			EventLogPage.SubscribeToExecutionLogEvents(connection);
		}

		private void InitializeStatusCodeCombo()
		{
			List<HttpStatusCodeItem> items = new List<HttpStatusCodeItem>();

			HttpStatusCodeItem oKStatusItem = null;
			// Every HttpStatusCode value becomes an item, and OK is preselected as the default
			// stub status.
			foreach (HttpStatusCode code in Enum.GetValues(typeof(HttpStatusCode)))
			{
				HttpStatusCodeItem value = new HttpStatusCodeItem(code);
				items.Add(value);

				if (code == HttpStatusCode.OK)
					oKStatusItem = value;
			}

			comboBoxStatusCode.DataSource = items;

			comboBoxStatusCode.SelectedItem = oKStatusItem;
		}

		private void BtnGo_Click(object sender, EventArgs e)
		{
			textRequestInfo.Clear();
			EventLogPage.Clear();
			textBoxData.Text = String.Empty;
			// LastRequestData is reset before each run. The catch below uses it to tell whether
			// the stubbed client was reached.
			restClient.LastRequestData = null;
			// The stub is rebuilt from the current Output tab each time, so edits take effect on
			// the next Go without reopening the form.
			restClient.StubbedResponse = new RestResponse
			{
				StatusCode = ((HttpStatusCodeItem) comboBoxStatusCode.SelectedItem).Code,
				ContentType = comboBoxResponseContentType.Text,
				Content = textResponseBody.Text,
				RawBytes = Encoding.UTF8.GetBytes(textResponseBody.Text),
				ContentEncoding = "utf-16"
			};

			// If the user declines to send invalid JSON, the run stops before any request is made.
			if (!ValidateStatus(restClient.StubbedResponse))
				return;

			try
			{
				var resourceManager = GetResourceManagerAndSetInputParameters();
				if (ReadConfig != null)
					ExecuteRead(resourceManager);
				else
					ExecuteAction(resourceManager);
			}
			catch (Exception ex)
			{
				// Avoid showing the exception when the endpoint contains placeholders, manual parameter input is required to test it
				if (restClient.LastRequestData == null)
					UtilsUI.ShowException(ex);
			}

			// The log button is enabled only when this run produced log entries.
			btnViewRqRs.Enabled = !EventLogPage.IsEmpty;
			textRequestInfo.Text = restClient.LastRequestData ?? String.Empty;
		}

		private static bool ValidateStatus(RestResponse response)
		{
			// Empty content always passes. JSON is checked only for content types containing
			// "application/json", and answering Yes keeps invalid JSON anyway.
			if (String.IsNullOrEmpty(response.Content))
				return true;

			bool isJson = response.ContentType.Contains("application/json");
			if (isJson)
			{
				try
				{
					JsonMapper.ToObject(response.Content);
				}
				catch (Exception e)
				{
					if (DialogResult.No == MessageBox.Show(string.Format(Res.CustomRestConfig.RestActionTestForm_InvalidJson_1P, e.Message), "WelreRio REST Source", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
					{
						return false;
					}
				}
			}

			return true;
		}

		private void BtnViewRqRs_Click(object sender, EventArgs e)
		{
			EventLogPage.ShowDialog(this);
		}

		private void RestActionTestForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			UtilsUI.OpenProductHelpTopicOnline("Rest-Action-Test-Form.html");
		}

		private void RestActionTestForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Inputs are saved however the form closes, replacing the previous state for that
			// operation kind.
			if (ReadConfig != null)
			{
				lastReadInput = new ReadUserInput() { ResourceName = ResourceName, ReadConfig = ReadConfig };
				SaveCurrentUserInputStateForNextExecution(lastReadInput);
			}
			else
			{
				lastActionInput = new ActionUserInput() { ResourceName = ResourceName, ActionConfig = ActionConfig };
				SaveCurrentUserInputStateForNextExecution(lastActionInput);
			}
		}

		private void SaveCurrentUserInputStateForNextExecution(UserInput input)
		{
			// The tab index is saved as a position. For reads the Input tab is removed, so
			// positions differ from those used for actions.
			input.SelectedTabIndex = tabControlQuery.SelectedIndex;

			input.RequestParameters = parametersUserControl.GetParametersAsString();
			input.StatusCode = ((HttpStatusCodeItem)comboBoxStatusCode.SelectedItem).Code;
			input.ResponseContentType = comboBoxResponseContentType.Text;
			input.ResponseBody = textResponseBody.Text;
		}

		internal class UserInput
		{
			public int SelectedTabIndex;

			public string RequestParameters;
			public HttpStatusCode StatusCode;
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
			public HttpStatusCode Code;

			public HttpStatusCodeItem(HttpStatusCode code)
			{
				Code = code;
			}

			public override string ToString()
			{
				// Shows the number and the enum name, for example "200 (OK)".
				return $"{(int)Code} ({Code.ToString()})";
			}
		}

		internal sealed class RequestLoggingRestClient : RestClient
		{
			/// <summary>
			/// This prefix is removed from the summarised URL, so a configuration without a real
			/// endpoint shows only the path.
			/// </summary>
			public const string DummyBaseUrl = "http://test";

			public string LastRequestData;
			public RestResponse StubbedResponse;

			public RequestLoggingRestClient(string baseUrl)
				: base(baseUrl)
			{
			}

			/// <summary>
			/// No network call is made. The request is only summarised, and the stubbed response is
			/// returned as it is, or null if none was set.
			/// </summary>
			public override IRestResponse Execute(IRestRequest request)
			{
				LastRequestData = CreateTextSummaryForRequestData(request);
				return StubbedResponse;
			}

			private string CreateTextSummaryForRequestData(IRestRequest request)
			{
				var sb = new StringBuilder();

				// The summary lists, in order: the method and URL, the HTTP headers, a blank line,
				// the URL-encoded form parameters joined with "&" for any method other than GET,
				// and then the first request-body parameter.
				var url = BuildUri(request).ToString();
				url = url.Replace(DummyBaseUrl, string.Empty);
				sb.AppendLine($"{request.Method} {url}");

				foreach (var headerParameter in request.Parameters)
					if (headerParameter.Type == ParameterType.HttpHeader)
						sb.AppendLine($"{headerParameter.Name}: {headerParameter.Value}");

				sb.AppendLine();

				if (request.Method != Method.GET)
				{
					var body = String.Empty;
					foreach (var parameter in request.Parameters)
						if (parameter.Type == ParameterType.GetOrPost)
						{
							if (!String.IsNullOrEmpty(body))
								body += "&";
							body += $"{parameter.Name.UrlEncode()}={parameter.Value.ToString().UrlEncode()}";
						}
					if (!String.IsNullOrEmpty(body))
						sb.AppendLine(body);
				}

				foreach (var parameter in request.Parameters)
					if (parameter.Type == ParameterType.RequestBody)
					{
						sb.AppendLine(parameter.Value.ToString());
						break;
					}

				return sb.ToString();
			}
		}
	}
}
