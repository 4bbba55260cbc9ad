/*
 * Implements an SSIS control-flow task that runs one chosen workbook operation per execution
 * against an Excel connection manager. Validate checks the typed-in values first, then the
 * connection, then any values taken from package variables, and stops at the first failing stage.
 * Execute acquires and opens the connection, dispatches the selected action through ExecuteAction,
 * reports progress and cancellation, and closes the connection in a finally block. The Worksheet,
 * Parameter1–3 and Result1–2 strings mean different things for each action. Each Is…Variable flag
 * decides whether its string is a literal value or the name of a variable. Settings persist as
 * attributes of a "data" element, and breakpoint and suspend calls are forwarded to the shared
 * TaskHelper.
 */
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// These attributes register the class as an SSIS task and name the editor type that the
	/// designer loads for it from a separate UI assembly.
	/// </summary>
	[DtsTask(
		DisplayName = "Excel Task",
		IconResource = "Excel.Task.Icon.ico",
		TaskContact = "Excel Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.com/;",
		TaskType = "DTS100",
		LocalizationType = typeof(ExcelTask),
		UITypeName = "WelreRio.SqlServer.SSIS.ExcelTaskUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Guid("356DB1C5-7C62-41EA-9A27-81A94BFAA28C")]
	public class ExcelTask : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
	{
		#region Enums

		/// <summary>
		/// Roles of the settings by action: LoadStream and SaveStream take the stream variable in
		/// Parameter1; GetSheetsList writes Result1 and takes an optional boolean in Parameter1;
		/// RenameSheet and CopySheet take the new name in Parameter1; DeleteColumns and DeleteRows
		/// take a start position and a count; FindCell takes a value, start column and start row,
		/// and writes column and row to Result1 and Result2; ReplaceCell takes old and new values
		/// and writes the count; SetPassword takes open and modify passwords; GetCell and SetCell
		/// take column and row; SetSheetVisible takes a boolean.
		/// </summary>
		public enum ActionTypes
		{
			LoadStream,
			SaveStream,
			GetSheetsList,
			NewSheet,
			RenameSheet,
			DeleteSheet,
			ClearSheet,
			DeleteColumns,
			DeleteRows,
			FindCell,
			ReplaceCell,
			SetPassword,
			GetCell,
			SetCell,
			SetSheetVisible,
			CopySheet,
		}

		#endregion

		#region Fields

		/// <summary>
		/// Saved by InitializeTask so that the ExcelConnection property can translate between the
		/// connection name shown to users and the ID stored in excelConnectionID.
		/// </summary>
		private Connections connections;
		private TaskHelper taskHelper;
		/// <summary>
		/// Set to 1 when the action succeeds and left at 0 otherwise; the host reads it through
		/// ExecutionValue.
		/// </summary>
		private int executionValue;
		/// <summary>
		/// When a flag is true, the matching string holds the name of a package variable whose
		/// value is read at run time instead of being used as text.
		/// </summary>
		private bool isWorksheetVariable;
		private bool isParameter1Variable;
		private bool isParameter2Variable;
		private bool isParameter3Variable;
		/// <summary>
		/// Reset to true at the start of Validate and Execute so that progress is reported at most
		/// once per run. It is passed by reference to FireProgress, which may change it.
		/// </summary>
		private bool firedProgress = true;
		private string excelConnectionID = string.Empty;
		private bool stopOnFailure = true;
		/// <summary>
		/// A new task starts on GetSheetsList, the action that needs no worksheet.
		/// </summary>
		private ActionTypes action = ActionTypes.GetSheetsList;
		/// <summary>
		/// Only the modifying actions consult this flag and call Save afterwards. GetSheetsList,
		/// FindCell, GetCell, LoadStream and SaveStream ignore it.
		/// </summary>
		private bool saveAtEnd = true;
		private string worksheet = string.Empty;
		private string parameter1 = string.Empty;
		private string parameter2 = string.Empty;
		private string parameter3 = string.Empty;
		/// <summary>
		/// Names of variables that receive outputs. Result1 is the sheet list, the found column,
		/// the replace count or the cell value; Result2 is the found row.
		/// </summary>
		private string result1 = string.Empty;
		private string result2 = string.Empty;

		#endregion

		#region Constructor

		public ExcelTask()
		{
			// The helper is created here rather than in InitializeTask, so persistence and
			// breakpoint members can use it before the task is initialized.
			taskHelper = new TaskHelper(Res.Excel.Task);
		}

		#endregion

		#region Task Methods

		public override void InitializeTask(Connections connections, VariableDispenser variableDispenser, IDTSInfoEvents events, IDTSLogging log, EventInfos eventInfos, LogEntryInfos logEntryInfos, ObjectReferenceTracker refTracker)
		{
			// Stored before anything else so that the ExcelConnection property works for later
			// calls.
			this.connections = connections;
			base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);
			taskHelper.TrackInitialize();

			// Registers the task's log entry type so that WriteLog calls made during Execute can
			// be recorded.
			logEntryInfos.Add(
				Res.Excel.Task,
				Res.Excel.LogEntryDesc,
				DTSLogEntryFrequency.Occasional);
		}

		public override DTSExecResult Validate(Connections connections, VariableDispenser varDispenser, IDTSComponentEvents events, IDTSLogging log)
		{
			var result = base.Validate(connections, varDispenser, events, log);

			// Clears the once-per-run progress flag; Execute resets it the same way.
			firedProgress = true;

			try
			{
				taskHelper.Init(connections, varDispenser, events, log, false);

				// Check if parameters are valid
				if (!IsValidParams() || !IsValidConnection() || !IsVariableValid())
				{
					result = DTSExecResult.Failure;
				}
			}
			catch (Exception ex)
			{
				// Any unexpected exception is turned into an error event and a Failure result;
				// Release in the finally block runs in every case.
				taskHelper.FireErrorWithArgs(-1073548540, ex.Message);
				result = DTSExecResult.Failure;
			}
			finally
			{
				taskHelper.Release();
			}

			return result;
		}

		public override DTSExecResult Execute(Connections connections, VariableDispenser varDispenser, IDTSComponentEvents events, IDTSLogging log, object transaction)
		{
			var execResult = base.Execute(connections, varDispenser, events, log, transaction);

			firedProgress = true;
			IExcelConnection excelConnection = null;
			try
			{
				taskHelper.Init(connections, varDispenser, events, log, true);

				// The connection manager is looked up by name through the ExcelConnection getter.
				// A null acquisition is reported as an error rather than thrown.
				object rawConnection = connections[ExcelConnection].AcquireConnection(null);
				if (rawConnection == null)
				{
					taskHelper.FireError(Res.Excel.CantAcquireConnection_1P, ExcelConnection);
					return DTSExecResult.Failure;
				}
				taskHelper.WriteLog(Res.Excel.AttemptingToConnectToExcel);

				excelConnection = (IExcelConnection)rawConnection;
				// LoadStream opens the workbook itself from a stream, so an ordinary Connect here
				// would open the wrong source.
				if (Action != ActionTypes.LoadStream)
				{
					excelConnection.Connect();
				}

				executionValue = 0;

				taskHelper.WriteLog(string.Format(Res.Excel.ExecutingAction_1P, Action.ToString()));
				int i = 1;
				// ExecuteAction has already reported any error. Here a false result either ends
				// the run with Failure or, when StopOnFailure is off, raises a general error and
				// continues to a Success result.
				if (ExecuteAction(excelConnection))
				{
					executionValue++;
				}
				else
				{
					if (StopOnFailure)
					{
						return DTSExecResult.Failure;
					}
					else
					{
						taskHelper.FireError(Res.Excel.ActionExecuteFailed);
					}
				}

				if (events != null)
				{
					if (firedProgress)
					{
						firedProgress = false;
						// Only one action runs, so i is 1 and the progress value is (1 * 100) / 1
						// = 100 percent, with 0 of 1 step shown.
						events.FireProgress(Res.Excel.ActionComplete, (i * 100) / 1, 0, 1, null, ref firedProgress);
					}
					// A cancel request is checked only after the action has run and possibly
					// saved, so cancelling does not undo any changes.
					if (events.FireQueryCancel())
					{
						return DTSExecResult.Canceled;
					}
				}

				return DTSExecResult.Success;
			}
			catch (ApplicationException)
			{
				return DTSExecResult.Failure;
			}
			catch (Exception ex)
			{
				taskHelper.FireErrorWithArgs(-1073548540, ex.Message);
				return DTSExecResult.Failure;
			}
			finally
			{
				// The connection is closed on every exit path, including failure and cancel. It is
				// null only if the failure happened before the cast.
				if (excelConnection != null)
				{
					excelConnection.Close();
				}

				taskHelper.Release();
			}
		}

		public override object ExecutionValue
		{
			get { return executionValue; }
		}

		#endregion

		#region IDTSComponentPersist members

		/// <summary>
		/// Loads the task specific properties from XML representation.  Needed for design time persistance.
		/// </summary>
		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			// Lets the helper read its own part of the "data" element before the task's attributes
			// are read.
			taskHelper.LoadFromXml(rootElement, "data");

			// Every boolean and the action attribute must be present. A missing attribute returns
			// an empty string, which Convert.ToBoolean and Enum.Parse reject with a
			// FormatException and an ArgumentException. The connection value goes through the
			// ExcelConnection setter, which stores an ID.
			ExcelConnection = rootElement.GetAttribute("excelConnection", string.Empty);
			StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("stopOnFailure", string.Empty));
			Action = (ActionTypes)Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute("action", string.Empty));
			SaveAtEnd = Convert.ToBoolean(rootElement.GetAttribute("saveAtEnd", string.Empty));
			IsWorksheetVariable = Convert.ToBoolean(rootElement.GetAttribute("isWorksheetVariable", string.Empty));
			Worksheet = rootElement.GetAttribute("worksheet", string.Empty);
			IsParameter1Variable = Convert.ToBoolean(rootElement.GetAttribute("isParameter1Variable", string.Empty));
			Parameter1 = rootElement.GetAttribute("parameter1", string.Empty);
			IsParameter2Variable = Convert.ToBoolean(rootElement.GetAttribute("isParameter2Variable", string.Empty));
			Parameter2 = rootElement.GetAttribute("parameter2", string.Empty);
			IsParameter3Variable = Convert.ToBoolean(rootElement.GetAttribute("isParameter3Variable", string.Empty));
			Parameter3 = rootElement.GetAttribute("parameter3", string.Empty);
			Result1 = rootElement.GetAttribute("result1", string.Empty);
			Result2 = rootElement.GetAttribute("result2", string.Empty);
		}

		/// <summary>
		/// Saves the components task specific properties dehydrated into a XML blob
		/// </summary>
		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
			var taskElement = taskHelper.CreateRootElement(doc, "data");
			// The stored ID field is written directly, not the name returned by the
			// ExcelConnection getter.
			taskElement.SetAttribute("excelConnection", null, excelConnectionID);
			taskElement.SetAttribute("stopOnFailure", null, StopOnFailure.ToString());
			taskElement.SetAttribute("action", null, Action.ToString());
			taskElement.SetAttribute("saveAtEnd", null, SaveAtEnd.ToString());
			taskElement.SetAttribute("isWorksheetVariable", null, IsWorksheetVariable.ToString());
			taskElement.SetAttribute("worksheet", null, Worksheet);
			taskElement.SetAttribute("isParameter1Variable", null, IsParameter1Variable.ToString());
			taskElement.SetAttribute("parameter1", null, Parameter1);
			taskElement.SetAttribute("isParameter2Variable", null, IsParameter2Variable.ToString());
			taskElement.SetAttribute("parameter2", null, Parameter2);
			taskElement.SetAttribute("isParameter3Variable", null, IsParameter3Variable.ToString());
			taskElement.SetAttribute("parameter3", null, Parameter3);
			taskElement.SetAttribute("result1", null, Result1);
			taskElement.SetAttribute("result2", null, Result2);
		}

		#endregion

		#region SSIS Breakpoints support

		/// <summary>
		/// Called by designer BreakpointManager to pass in reference the breakpoint manager.
		/// We use this reference to call back into the breakpoint
		/// manager when a RaiseChangeNotification is used to attach extra breakpoints.
		/// </summary>
		public void AcceptBreakpointManager(BreakpointManager manager)
		{
			taskHelper.BreakpointManager = manager;
		}

		/// <summary>
		/// Property must be initialized to false. It is set to by the breakpoint manager when
		/// the task is in the debug mode, or false when it is not in debug mode.
		/// </summary>
		public bool DebugMode
		{
			get { return taskHelper.DebugMode; }
			set { taskHelper.DebugMode = value; }
		}

		/// <summary>
		/// Called by breakpoint manager when the suspended execution should resume. This would set suspendExecution to
		/// false and release the wait event on which the thread was blocked earlier.
		/// </summary>
		public void ResumeExecution()
		{
			taskHelper.ResumeExecution();
		}

		/// <summary>
		/// Called by breakpoint manager to set the thread on which task is executing in a suspended state.
		/// This flag should be set to indicate that the task should suspend execution.
		/// </summary>
		public void SuspendExecution()
		{
			taskHelper.SuspendExecution();
		}

		public bool SuspendRequired
		{
			get { return taskHelper.SuspendRequired; }
			set { taskHelper.SuspendRequired = value; }
		}

		#endregion

		#region Task Properties

		/// <summary>
		/// Returnes the display name of the task.
		/// </summary>
		[Browsable(false)]
		public static string TaskDisplayName
		{
			get { return Res.Excel.Task; }
		}

		/// <summary>
		/// Returnes the description of the task.
		/// </summary>
		[Browsable(false)]
		public static string TaskDescription
		{
			get { return Res.Excel.TaskDescription; }
		}

		public string ExcelConnection
		{
			// Exposes a name while storing an ID. Both conversions rely on the connections
			// collection saved by InitializeTask.
			get { return GetConnectionName(connections, excelConnectionID); }
			set { excelConnectionID = GetConnectionID(connections, value); }
		}

		#endregion

		#region Task Members

		public bool StopOnFailure
		{
			get { return stopOnFailure; }
			set { stopOnFailure = value; }
		}

		public ActionTypes Action
		{
			get { return action; }
			set { action = value; }
		}

		public bool SaveAtEnd
		{
			get { return saveAtEnd; }
			set { saveAtEnd = value; }
		}

		public bool IsWorksheetVariable
		{
			get { return isWorksheetVariable; }
			set { isWorksheetVariable = value; }
		}

		public string Worksheet
		{
			get { return worksheet; }
			set { worksheet = value; }
		}

		public bool IsParameter1Variable
		{
			get { return isParameter1Variable; }
			set { isParameter1Variable = value; }
		}

		public string Parameter1
		{
			get { return parameter1; }
			set { parameter1 = value; }
		}

		public bool IsParameter2Variable
		{
			get { return isParameter2Variable; }
			set { isParameter2Variable = value; }
		}

		public string Parameter2
		{
			get { return parameter2; }
			set { parameter2 = value; }
		}

		public bool IsParameter3Variable
		{
			get { return isParameter3Variable; }
			set { isParameter3Variable = value; }
		}

		public string Parameter3
		{
			get { return parameter3; }
			set { parameter3 = value; }
		}

		public string Result1
		{
			get { return result1; }
			set { result1 = value; }
		}

		public string Result2
		{
			get { return result2; }
			set { result2 = value; }
		}

		#endregion

		#region Implementation

		/// <summary>
		/// Checks only the values typed in directly; any setting flagged as a variable is left to
		/// IsVariableValid. Each check runs only while result is still true, so at most one error
		/// is raised per call.
		/// </summary>
		private bool IsValidParams()
		{
			var result = true;

			// Every action except the two stream actions, GetSheetsList and SetPassword works on a
			// named worksheet, so an empty literal name fails here.
			if (Action != ActionTypes.LoadStream
				&& Action != ActionTypes.SaveStream
				&& Action != ActionTypes.GetSheetsList
				&& Action != ActionTypes.SetPassword
				&& !IsWorksheetVariable)
			{
				result = !string.IsNullOrEmpty(Worksheet);
				if (!result)
				{
					taskHelper.FireError(Res.Excel.WorksheetInvalid);
				}
			}

			switch (Action)
			{
				case ActionTypes.RenameSheet:
				case ActionTypes.CopySheet:
					if (result
						&& !IsParameter1Variable)
					{
						result = !string.IsNullOrEmpty(Parameter1);
						if (!result)
						{
							taskHelper.FireError(Res.Excel.NewNameInvalid);
						}
					}
					break;
				case ActionTypes.DeleteColumns:
				case ActionTypes.DeleteRows:
					if (result
						&& !IsParameter1Variable)
					{
						// TryParse checks only the syntax, so a value such as "-1" passes;
						// DeleteColumns and DeleteRows treat a count of -1 as "through the last
						// one".
						var temp = 0;
						result = int.TryParse(Parameter1, out temp);
						if (!result)
						{
							var errorStr = Action == ActionTypes.DeleteColumns ? Res.Excel.ColInvalid : Res.Excel.RowInvalid;
							taskHelper.FireError(errorStr);
						}
					}
					if (result
						&& !IsParameter2Variable)
					{
						var temp = 0;
						result = int.TryParse(Parameter2, out temp);
						if (!result)
						{
							taskHelper.FireError(Res.Excel.CountInvalid);
						}
					}
					break;
				case ActionTypes.FindCell:
					if (result
						&& !IsParameter1Variable)
					{
						result = !string.IsNullOrEmpty(Parameter1);
						if (!result)
						{
							taskHelper.FireError(Res.Excel.ValueInvalid);
						}
					}
					if (result
						&& !IsParameter2Variable)
					{
						var temp = 0;
						result = int.TryParse(Parameter2, out temp);
						if (!result)
						{
							taskHelper.FireError(Res.Excel.ColInvalid);
						}
					}
					if (result
						&& !IsParameter3Variable)
					{
						var temp = 0;
						result = int.TryParse(Parameter3, out temp);
						if (!result)
						{
							taskHelper.FireError(Res.Excel.RowInvalid);
						}
					}
					break;
				case ActionTypes.ReplaceCell:
					if (result
						&& !IsParameter1Variable)
					{
						result = !string.IsNullOrEmpty(Parameter1);
						if (!result)
						{
							taskHelper.FireError(Res.Excel.OldValueInvalid);
						}
					}
					break;
				case ActionTypes.GetCell:
					if (result
						&& !IsParameter1Variable)
					{
						var temp = 0;
						result = int.TryParse(Parameter1, out temp);
						if (!result)
						{
							taskHelper.FireError(Res.Excel.ColInvalid);
						}
					}

					if (result
						&& !IsParameter2Variable)
					{
						var temp = 0;
						result = int.TryParse(Parameter2, out temp);
						if (!result)
						{
							taskHelper.FireError(Res.Excel.RowInvalid);
						}
					}
					break;
				// Parameter1, the value to write, is not checked, so an empty value is allowed
				// here.
				case ActionTypes.SetCell:
					if (result
						&& !IsParameter2Variable)
					{
						var temp = 0;
						result = int.TryParse(Parameter2, out temp);
						if (!result)
						{
							taskHelper.FireError(Res.Excel.ColInvalid);
						}
					}

					if (result
						&& !IsParameter3Variable)
					{
						var temp = 0;
						result = int.TryParse(Parameter3, out temp);
						if (!result)
						{
							taskHelper.FireError(Res.Excel.RowInvalid);
						}
					}
					break;
				case ActionTypes.SetSheetVisible:
					if (result
						&& !IsParameter1Variable)
					{
						bool temp;
						// Only text that bool.TryParse accepts, such as "True" or "false", passes;
						// "1" and "yes" are rejected.
						result = bool.TryParse(Parameter1, out temp);
						if (!result)
						{
							taskHelper.FireError(Res.Excel.ValueInvalid);
						}
					}
					break;

			}

			return result;
		}

		private bool IsValidConnection()
		{
			return taskHelper.ValidateConnection(ExcelConnection, "connection");
		}

		/// <summary>
		/// Repeats the checks of IsValidParams, but on the values read from variables. It runs
		/// after the connection check, once TaskHelper has been set up.
		/// </summary>
		private bool IsVariableValid()
		{
			var result = true;

			if (Action != ActionTypes.LoadStream
				&& Action != ActionTypes.SaveStream
				&& Action != ActionTypes.GetSheetsList
				&& IsWorksheetVariable)
			{
				result = !string.IsNullOrEmpty(taskHelper.GetVariable(Worksheet));
				if (!result)
				{
					taskHelper.FireError(Res.Excel.WorksheetInvalid);
				}
			}

			switch (Action)
			{
				case ActionTypes.LoadStream:
					if (result)
					{
						// The return value is ignored, so these calls matter only for the checks
						// or errors that GetVariable itself performs on the named variable.
						taskHelper.GetVariable(Parameter1, TypeCode.Object);
					}
					break;
				case ActionTypes.SaveStream:
					if (result)
					{
						taskHelper.GetVariable(Parameter1, TypeCode.Object);
					}
					break;
				case ActionTypes.GetSheetsList:
					if (result)
					{
						taskHelper.GetVariable(Result1, TypeCode.Object);
					}
					break;
				case ActionTypes.RenameSheet:
				case ActionTypes.CopySheet:
					if (result
						&& IsParameter1Variable)
					{
						result = !string.IsNullOrEmpty(taskHelper.GetVariable(Parameter1));
					}
					break;
				case ActionTypes.DeleteColumns:
				case ActionTypes.DeleteRows:
					if (result
						&& IsParameter1Variable)
					{
						var temp = 0;
						// The variable may be a String or an Int32. Its value is turned into text
						// and parsed again; for example, an Int32 of 7 becomes "7", which parses
						// to 7.
						result = int.TryParse(taskHelper.GetVariable(Parameter1, TypeCode.String, TypeCode.Int32).ToString(), out temp);
						if (!result)
						{
							var errorStr = Action == ActionTypes.DeleteColumns ? Res.Excel.ColInvalid : Res.Excel.RowInvalid;
							taskHelper.FireError(errorStr);
						}
					}
					if (result
						&& IsParameter2Variable)
					{
						var temp = 0;
						result = int.TryParse(taskHelper.GetVariable(Parameter2, TypeCode.String, TypeCode.Int32).ToString(), out temp);
						if (!result)
						{
							taskHelper.FireError(Res.Excel.CountInvalid);
						}
					}
					break;
				case ActionTypes.FindCell:
					if (result
						&& IsParameter1Variable)
					{
						result = !string.IsNullOrEmpty(taskHelper.GetVariable(Parameter1));
						if (!result)
						{
							taskHelper.FireError(Res.Excel.ValueInvalid);
						}
					}
					if (result
						&& IsParameter2Variable)
					{
						var temp = 0;
						result = int.TryParse(taskHelper.GetVariable(Parameter2, TypeCode.String, TypeCode.Int32).ToString(), out temp);
						if (!result)
						{
							taskHelper.FireError(Res.Excel.ColInvalid);
						}
					}
					if (result
						&& IsParameter3Variable)
					{
						var temp = 0;
						result = int.TryParse(taskHelper.GetVariable(Parameter3, TypeCode.String, TypeCode.Int32).ToString(), out temp);
						if (!result)
						{
							taskHelper.FireError(Res.Excel.RowInvalid);
						}
					}
					break;
				case ActionTypes.ReplaceCell:
					if (result
						&& IsParameter1Variable)
					{
						result = !string.IsNullOrEmpty(taskHelper.GetVariable(Parameter1));
						if (!result)
						{
							taskHelper.FireError(Res.Excel.OldValueInvalid);
						}
					}
					break;
				case ActionTypes.GetCell:
					if (result
						&& IsParameter1Variable)
					{
						var temp = 0;
						result = int.TryParse(taskHelper.GetVariable(Parameter1, TypeCode.String, TypeCode.Int32).ToString(), out temp);
						if (!result)
						{
							taskHelper.FireError(Res.Excel.ColInvalid);
						}
					}

					if (result
						&& IsParameter2Variable)
					{
						var temp = 0;
						result = int.TryParse(taskHelper.GetVariable(Parameter2, TypeCode.String, TypeCode.Int32).ToString(), out temp);
						if (!result)
						{
							taskHelper.FireError(Res.Excel.RowInvalid);
						}
					}

					// Like the stream and sheet-list cases, this only touches the output variable
					// so that GetVariable can examine it.
					if (result)
					{
						taskHelper.GetVariable(Result1, TypeCode.String, TypeCode.Object);
					}
					break;
				case ActionTypes.SetCell:
					if (result
						&& IsParameter2Variable)
					{
						var temp = 0;
						result = int.TryParse(taskHelper.GetVariable(Parameter2, TypeCode.String, TypeCode.Int32).ToString(), out temp);
						if (!result)
						{
							taskHelper.FireError(Res.Excel.ColInvalid);
						}
					}

					if (result
						&& IsParameter3Variable)
					{
						var temp = 0;
						result = int.TryParse(taskHelper.GetVariable(Parameter3, TypeCode.String, TypeCode.Int32).ToString(), out temp);
						if (!result)
						{
							taskHelper.FireError(Res.Excel.RowInvalid);
						}
					}
					break;
				case ActionTypes.SetSheetVisible:
					if (result
						&& IsParameter1Variable)
					{
						var temp = false;
						result = bool.TryParse(taskHelper.GetVariable(Parameter1), out temp);
						if (!result)
						{
							taskHelper.FireError(Res.Excel.ValueInvalid);
						}
					}
					break;
			}

			return result;
		}

		/// <summary>
		/// Turns every exception from an action into a false result, so that Execute can apply
		/// StopOnFailure in one place. The success log entry is written only if the action returns
		/// normally.
		/// </summary>
		private bool ExecuteAction(IExcelConnection excelConnection)
		{
			var actionResult = true;
			try
			{
				switch (Action)
				{
					case ActionTypes.LoadStream: LoadStream(excelConnection); break;
					case ActionTypes.SaveStream: SaveStream(excelConnection); break;
					case ActionTypes.GetSheetsList: GetSheetsList(excelConnection); break;
					case ActionTypes.NewSheet: NewSheet(excelConnection); break;
					case ActionTypes.RenameSheet: RenameSheet(excelConnection); break;
					case ActionTypes.DeleteSheet: DeleteSheet(excelConnection); break;
					case ActionTypes.ClearSheet: ClearSheet(excelConnection); break;
					case ActionTypes.DeleteColumns: DeleteColumns(excelConnection); break;
					case ActionTypes.DeleteRows: DeleteRows(excelConnection); break;
					case ActionTypes.FindCell: FindCell(excelConnection); break;
					case ActionTypes.ReplaceCell: ReplaceCell(excelConnection); break;
					case ActionTypes.SetPassword: SetPassword(excelConnection); break;
					case ActionTypes.GetCell: GetCell(excelConnection); break;
					case ActionTypes.SetCell: SetCell(excelConnection); break;
					case ActionTypes.SetSheetVisible: SetSheetVisible(excelConnection); break;
					case ActionTypes.CopySheet: CopySheet(excelConnection); break;
					// Reached only if the enum gains a member that has no branch above; the catch
					// below reports it as an error.
					default: throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
				}
				taskHelper.WriteLog(string.Format(Res.Excel.LogExecutedAction_1P, Action.ToString()));
			}
			catch (ApplicationException)
			{
				actionResult = false;
			}
			catch (Exception ex)
			{
				actionResult = false;
				taskHelper.FireErrorWithArgs(-1073548540, ex.Message);
			}
			return actionResult;
		}

		private void LoadStream(IExcelConnection excelConnection)
		{
			// Loading from a stream works only on a connection that stays open and shared between
			// uses; other connections are refused with an exception.
			if (!excelConnection.RetainSameConnection)
			{
				throw new Exception(Res.Excel.NotRetain);
			}

			// The stream variable's content is wrapped so that it can be seeked before the
			// connection reads it; both streams are disposed once Connect returns.
			using (var stream = taskHelper.LoadStream(Parameter1, true))
			using (var seekableStream = Utils.GetSeekableStream(stream))
			{
				excelConnection.Connect(seekableStream);
			}
		}

		private void SaveStream(IExcelConnection excelConnection)
		{
			FileInfoStream stream = null;
			try
			{
				stream = taskHelper.SetupOutputStream(Parameter1, true);
				excelConnection.Save(stream);
			}
			finally
			{
				// The output is always flushed. Only a stream backed by a file is closed, so
				// streams of other kinds stay open after the task.
				Utils.FlushStream(stream);

				if (stream?.Wrapped is FileStream)
				{
					stream.Close();
				}
			}
		}

		private void GetSheetsList(IExcelConnection excelConnection)
		{
			// Gets the Result1 variable locked for writing; the finally block always unlocks it,
			// even if GetSheetsList throws.
			var varList = taskHelper.GetVariable(Result1, true);
			var baseNames = true;
			// Base names are the default. A non-empty Parameter1 that is not boolean text makes
			// TryParse write false, so "abc" selects non-base names.
			if (!string.IsNullOrEmpty(Parameter1))
			{
				bool.TryParse(Parameter1, out baseNames);
			}

			try
			{
				varList[Result1].Value = excelConnection.GetSheetsList(baseNames);
			}
			finally
			{
				varList.Unlock();
			}
		}

		private void NewSheet(IExcelConnection excelConnection)
		{
			// Each action resolves the worksheet the same way: it reads the named variable when
			// flagged, otherwise it uses the literal text.
			var worksheet = IsWorksheetVariable ? taskHelper.GetVariable(Worksheet) : Worksheet;
			excelConnection.NewSheet(worksheet);
			if (SaveAtEnd)
			{
				excelConnection.Save();
			}
		}

		private void RenameSheet(IExcelConnection excelConnection)
		{
			var worksheet = IsWorksheetVariable ? taskHelper.GetVariable(Worksheet) : Worksheet;
			var newName = IsParameter1Variable ? taskHelper.GetVariable(Parameter1) : Parameter1;
			excelConnection.RenameSheet(worksheet, newName);
			if (SaveAtEnd)
			{
				excelConnection.Save();
			}
		}

		private void DeleteSheet(IExcelConnection excelConnection)
		{
			var worksheet = IsWorksheetVariable ? taskHelper.GetVariable(Worksheet) : Worksheet;
			excelConnection.DeleteSheet(worksheet);
			if (SaveAtEnd)
			{
				excelConnection.Save();
			}
		}

		private void ClearSheet(IExcelConnection excelConnection)
		{
			var worksheet = IsWorksheetVariable ? taskHelper.GetVariable(Worksheet) : Worksheet;
			excelConnection.ClearSheet(worksheet);
			if (SaveAtEnd)
			{
				excelConnection.Save();
			}
		}

		private void DeleteColumns(IExcelConnection excelConnection)
		{
			var worksheet = IsWorksheetVariable ? taskHelper.GetVariable(Worksheet) : Worksheet;
			var col = (int)Convert.ToInt32(IsParameter1Variable ? taskHelper.GetVariable(Parameter1) : Parameter1);
			var count = (int)Convert.ToInt32(IsParameter2Variable ? taskHelper.GetVariable(Parameter2) : Parameter2);
			// A count of -1 means "to the last column". With 10 columns and col 3, count = 10 − 3
			// + 1 = 8, which deletes columns 3 through 10. The formula assumes 1-based positions.
			if (count == -1)
			{
				count = excelConnection.GetColumnsCount(worksheet) - col + 1;
			}
			excelConnection.DeleteColumns(worksheet, col, count);
			if (SaveAtEnd)
			{
				excelConnection.Save();
			}
		}

		private void DeleteRows(IExcelConnection excelConnection)
		{
			var worksheet = IsWorksheetVariable ? taskHelper.GetVariable(Worksheet) : Worksheet;
			var row = (int)Convert.ToInt32(IsParameter1Variable ? taskHelper.GetVariable(Parameter1) : Parameter1);
			var count = (int)Convert.ToInt32(IsParameter2Variable ? taskHelper.GetVariable(Parameter2) : Parameter2);
			// The same rule applies to rows: with 20 rows and a start of 5, count = 20 − 5 + 1 =
			// 16.
			if (count == -1)
			{
				count = excelConnection.GetRowsCount(worksheet) - row + 1;
			}
			excelConnection.DeleteRows(worksheet, row, count);
			if (SaveAtEnd)
			{
				excelConnection.Save();
			}
		}

		private void FindCell(IExcelConnection excelConnection)
		{
			var worksheet = IsWorksheetVariable ? taskHelper.GetVariable(Worksheet) : Worksheet;
			var value = IsParameter1Variable ? taskHelper.GetVariable(Parameter1) : Parameter1;
			var beginCol = Convert.ToInt32(IsParameter2Variable ? taskHelper.GetVariable(Parameter2) : Parameter2);
			var beginRow = Convert.ToInt32(IsParameter3Variable ? taskHelper.GetVariable(Parameter3) : Parameter3);
			// The found position is initialised to -1 and is used only if FindCell reports
			// success. The search is never saved, whatever SaveAtEnd says.
			var foundCol = -1;
			var foundRow = -1;
			if (!excelConnection.FindCell(value, worksheet, beginCol, beginRow, false, out foundCol, out foundRow))
			{
				// A missing value becomes an exception, which ExecuteAction reports before
				// returning false.
				throw new Exception(string.Format(Res.Excel.NotFound_1P, value));
			}
			// Each result variable is optional. A column or row is written only when its variable
			// name is set, and each lock is released in its own finally block.
			if (!string.IsNullOrEmpty(Result1))
			{
				var varList = taskHelper.GetVariable(Result1, true);
				try
				{
					varList[Result1].Value = foundCol;
				}
				finally
				{
					varList.Unlock();
				}
			}
			if (!string.IsNullOrEmpty(Result2))
			{
				var varList = taskHelper.GetVariable(Result2, true);
				try
				{
					varList[Result2].Value = foundRow;
				}
				finally
				{
					varList.Unlock();
				}
			}
		}

		private void ReplaceCell(IExcelConnection excelConnection)
		{
			var worksheet = IsWorksheetVariable ? taskHelper.GetVariable(Worksheet) : Worksheet;
			var oldValue = IsParameter1Variable ? taskHelper.GetVariable(Parameter1) : Parameter1;
			var newValue = IsParameter2Variable ? taskHelper.GetVariable(Parameter2) : Parameter2;
			// The number of replacements is returned and can be stored in Result1 as an integer.
			var count = excelConnection.ReplaceCell(worksheet, oldValue, newValue, false);
			if (!string.IsNullOrEmpty(Result1))
			{
				var varList = taskHelper.GetVariable(Result1, true);
				try
				{
					varList[Result1].Value = count;
				}
				finally
				{
					varList.Unlock();
				}
			}
			if (SaveAtEnd)
			{
				excelConnection.Save();
			}
		}

		private void SetPassword(IExcelConnection excelConnection)
		{
			// Both passwords are assigned just as they are resolved, including empty strings. They
			// take effect on the connection only through the following Save when SaveAtEnd is set.
			var open = IsParameter1Variable ? taskHelper.GetVariable(Parameter1) : Parameter1;
			var mod = IsParameter2Variable ? taskHelper.GetVariable(Parameter2) : Parameter2;
			excelConnection.OpenPassword = open;
			excelConnection.ModifyPassword = mod;
			if (SaveAtEnd)
			{
				excelConnection.Save();
			}
		}

		private void GetCell(IExcelConnection excelConnection)
		{
			var worksheet = IsWorksheetVariable ? taskHelper.GetVariable(Worksheet) : Worksheet;
			var col = (int)Convert.ToInt32(IsParameter1Variable ? taskHelper.GetVariable(Parameter1) : Parameter1);
			var row = (int)Convert.ToInt32(IsParameter2Variable ? taskHelper.GetVariable(Parameter2) : Parameter2);
			var varList = taskHelper.GetVariable(Result1, true);
			try
			{
				// The worksheet name is turned into an index first, because reading a cell works
				// by sheet index rather than by name.
				varList[Result1].Value = excelConnection.GetCellValue(excelConnection.GetSheetIndex(worksheet), col, row);
			}
			finally
			{
				varList.Unlock();
			}
		}

		private void SetCell(IExcelConnection excelConnection)
		{
			var worksheet = IsWorksheetVariable ? taskHelper.GetVariable(Worksheet) : Worksheet;
			// When the value comes from a variable, every TypeCode is allowed, so the cell
			// receives the variable's own object, such as a number or date. A literal Parameter1
			// is always written as a string.
			var value = IsParameter1Variable ? taskHelper.GetVariable(Parameter1, ((TypeCode[])Enum.GetValues(typeof(TypeCode))).Cast<TypeCode>().ToArray()) : Parameter1;
			var col = (int)Convert.ToInt32(IsParameter2Variable ? taskHelper.GetVariable(Parameter2) : Parameter2);
			var row = (int)Convert.ToInt32(IsParameter3Variable ? taskHelper.GetVariable(Parameter3) : Parameter3);
			excelConnection.SetCellValue(excelConnection.GetSheetIndex(worksheet), col, row, value);
			if (SaveAtEnd)
			{
				excelConnection.Save();
			}
		}

		private void SetSheetVisible(IExcelConnection excelConnection)
		{
			var worksheet = IsWorksheetVariable ? taskHelper.GetVariable(Worksheet) : Worksheet;
			// Convert.ToBoolean accepts "True" or "False" in any case; other text throws and is
			// reported through ExecuteAction.
			var visible = (bool)Convert.ToBoolean(IsParameter1Variable ? taskHelper.GetVariable(Parameter1) : Parameter1);
			excelConnection.SetSheetVisible(worksheet, visible);
			if (SaveAtEnd)
			{
				excelConnection.Save();
			}
		}

		private void CopySheet(IExcelConnection excelConnection)
		{
			var worksheet = IsWorksheetVariable ? taskHelper.GetVariable(Worksheet) : Worksheet;
			var newName = IsParameter1Variable ? taskHelper.GetVariable(Parameter1) : Parameter1;
			// The same connection is passed as both source and target, so the copy is placed in
			// the workbook it came from under the new name.
			excelConnection.CopySheet(excelConnection, worksheet, newName);
			if (SaveAtEnd)
			{
				excelConnection.Save();
			}
		}

		#endregion
	}
}
