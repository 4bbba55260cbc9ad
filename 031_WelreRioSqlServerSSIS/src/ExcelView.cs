/*
 * Edits an Excel task's settings in a property grid inside the SSIS designer. OnInitialize wraps
 * the task host in an ExcelNode, LoadProps copies the task's values into it, and the grid shows
 * the node. As the grid asks for properties, GetProperties lists only those that fit the chosen
 * action. OnValidate checks the required values, and OnCommit calls StoreProps to write the node
 * back to the task. The node has a handful of fields that mirror the task's generic Parameter1–3
 * and Result1–2 slots, so many grid properties are per-action views over the same field.
 */
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("http://www.vendor.example/ssis/excel-task")]
	internal sealed class ExcelView : System.Windows.Forms.UserControl, IDTSTaskUIView
	{
		/// <summary>
		/// Names the grid properties of the node in the order given here. Each entry has to match a
		/// property name exactly.
		/// </summary>
		[SortProperties(new string[] { "Name", "Description", "StopOnFailure", "Action", "ExcelConnection", "SaveAtEnd", "ResultVariable", "IncludeHidden", "SourceStream", "TargetStream", "IsWorksheetVariable", "WorksheetVariable", "Worksheet", "IsOldNameVariable", "OldNameVariable", "OldName", "IsNewNameVariable", "NewNameVariable", "NewName", "IsValueVariable", "ValueVariable", "Value", "IsStartColumnVariable", "StartColumnVariable", "StartColumn", "IsStartRowVariable", "StartRowVariable", "StartRow", "IsCountVariable", "CountVariable", "Count", "FoundColumnVariable", "FoundRowVariable", "IsOldValueVariable", "OldValueVariable", "OldValue", "IsNewValueVariable", "NewValueVariable", "NewValue", "ReplaceCountVariable", "IsOpenPasswordVariable", "OpenPasswordVariable", "OpenPassword", "IsModifyPasswordVariable", "ModifyPasswordVariable", "ModifyPassword" })]
		internal sealed class ExcelNode: IDisposable, ICustomTypeDescriptor, ISelectionNode
		{
			#region Data members

			private string m_name;
			private string m_description;
			// Starts as true but is overwritten by LoadProps from the task.
			private bool m_stopOnFailure = true;
			private string m_action;
			private bool m_saveAtEnd = true;
			// Holds the connection name, which GetSheets uses as the key into the connection
			// service's connection list.
			private string m_excelConnection = string.Empty;
			// Mirrors the task's Result1. It is exposed as ResultVariable, FoundColumnVariable or
			// ReplaceCountVariable, depending on the action.
			private string m_resultVariable = string.Empty;
			// Mirrors the task's Parameter1. Per action it is read as SourceStream, NewName,
			// Value, OldValue, OpenPassword or IncludeHidden, as the start column for
			// DeleteColumns and GetCell, and as the start row for DeleteRows.
			private string m_sourceStream = string.Empty;
			// Mirrors the task's Result2. FindCell exposes it as FoundRowVariable.
			private string m_targetStream = string.Empty;
			private bool m_isWorksheetVariable = false;
			private string m_worksheet = string.Empty;
			// Mirrors IsParameter1Variable: true means m_sourceStream holds a variable name rather
			// than a literal value.
			private bool m_isValueVariable = false;
			// Mirrors IsParameter2Variable, the flag that goes with m_count.
			private bool m_isCountVariable = false;
			// Mirrors the task's Parameter2. It is read as Count, NewValue or ModifyPassword, as
			// the start column for FindCell and SetCell, and as the start row for GetCell.
			private string m_count = string.Empty;
			// Mirrors IsParameter3Variable, the flag that goes with m_openPassword.
			private bool m_isOpenPasswordVariable = false;
			// Mirrors the task's Parameter3. Only StartRow and StartRowVariable read it, for
			// FindCell and SetCell.
			private string m_openPassword = string.Empty;

			private TaskHost m_taskHost = null;
			private IDtsConnectionService m_connectionService = null;
			private IDtsVariableService m_variableService = null;
			// Caches the sheet names for the current connection, with null meaning they have not
			// been fetched yet. The ExcelConnection setter clears it whenever the connection name
			// changes.
			private string[] m_sheetList = null;

			#endregion

			#region Constructors

			// Casts serviceProvider straight to IDtsConnectionService, so an object of another
			// type throws InvalidCastException, while null gets past the cast and reaches the null
			// check. The variable service is taken from the task host's Site rather than from
			// serviceProvider.
			public ExcelNode(TaskHost taskHost, object serviceProvider)
			{
				m_taskHost = taskHost;

				IDtsConnectionService connectionService = (IDtsConnectionService)serviceProvider;

				if (connectionService == null)
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, SSIS.Design.GetServiceTypeName(serviceProvider, typeof(IDtsConnectionService))));

				m_connectionService = connectionService;

				// The as cast yields null when the site offers no such service, which the next
				// check turns into an ArgumentNullException carrying the CantAccess message.
				m_variableService = taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;

				if (m_variableService == null)
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, SSIS.Design.GetServiceTypeName(serviceProvider, typeof(IDtsVariableService))));
			}		
	
			~ExcelNode()
			{
				Dispose();
			}

			#endregion

			#region Properties

			[LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory"),
				LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
			public string Name
			{
				get
				{
					return m_name;
				}
				set
				{
					m_name = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory"),
				LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")]
			public string Description
			{
				get
				{
					return m_description;
				}
				set
				{
					m_description = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "StopOnFailDescription")]
			public bool StopOnFailure
			{
				get
				{
					return m_stopOnFailure;
				}
				set
				{
					m_stopOnFailure = value;
				}
			}

			// RefreshProperties.All makes the grid query GetProperties again after a change, so
			// the visible set follows the new action. The List attribute names GetActionTypes as
			// the source of the drop-down.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "ActionDescription"),
				Editor(typeof(WelreRio.SqlServer.SSIS.ListEditor), typeof(System.Drawing.Design.UITypeEditor)),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.ListConverter)),
				WelreRio.SqlServer.SSIS.Attributes.List("GetActionTypes"),
				RefreshProperties(RefreshProperties.All)]
			public string Action
			{
				get
				{
					return m_action;
				}
				set
				{
					// Fires only on a real change. The first assignment from LoadProps always
					// counts as one, because m_action starts as null.
					if (m_action != value)
					{
						m_action = value;
						// The same fields mean different things under different actions, so they
						// are cleared on every change. Without this, a start column of "3" left
						// over from GetCell would be read as a sheet name or a password by the
						// next action. The Is...Variable flags are left as they are.
						Worksheet = string.Empty;
						m_sourceStream = string.Empty;
						m_count = string.Empty;
						m_openPassword = string.Empty;
						m_resultVariable = string.Empty;
						m_targetStream = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "SaveAtEndDescription")]
			public bool SaveAtEnd
			{
				get
				{
					return m_saveAtEnd;
				}
				set
				{
					m_saveAtEnd = value;
				}
			}

			// The Connection attribute names the hidden ExcelConnectionType property below.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "ExcelConnectionDescription"),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.ConnectionEditor)),
				WelreRio.SqlServer.SSIS.Attributes.Connection("ExcelConnectionType")]
			public string ExcelConnection
			{
				get
				{
					return m_excelConnection;
				}
				set
				{
					// A different workbook makes both the cached sheet list and the chosen sheet
					// stale, so both are dropped and the next GetSheets call reads the sheets
					// again.
					if (m_excelConnection != value)
					{
						m_excelConnection = value;
						m_sheetList = null;
						Worksheet = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "ResultDescription"),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.VariableEditor)),
				WelreRio.SqlServer.SSIS.Attributes.Variable()]
			public string ResultVariable
			{
				get
				{
					return m_resultVariable;
				}
				set
				{
					m_resultVariable = value;
				}
			}

			// Used by LoadStream and stored as Parameter1.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "SourceVarDescription"),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.VariableEditor)),
				WelreRio.SqlServer.SSIS.Attributes.Variable()]
			public string SourceStream
			{
				get
				{
					return m_sourceStream;
				}
				set
				{
					m_sourceStream = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "TargetVarDescription"),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.VariableEditor)),
				WelreRio.SqlServer.SSIS.Attributes.Variable()]
			public string TargetStream
			{
				get
				{
					return m_sourceStream;
				}
				set
				{
					m_sourceStream = value;
				}
			}

			// RefreshProperties.All lets GetProperties switch between the Worksheet and
			// WorksheetVariable rows when this flag is toggled.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "IsWorksheetDescription"),
				RefreshProperties(RefreshProperties.All),
				WelreRio.SqlServer.SSIS.Attributes.NonEssential()]
			public bool IsWorksheetVariable
			{
				get
				{
					return m_isWorksheetVariable;
				}
				set
				{
					// A sheet name and a variable name can't stand in for each other, so the
					// stored text is cleared when the mode flips.
					if (m_isWorksheetVariable != value) 
					{
						m_isWorksheetVariable = value;
						m_worksheet = string.Empty;
					}
				}
			}

			// The List attribute names GetSheets as the drop-down source, and that list comes from
			// the workbook behind ExcelConnection.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "WorksheetDescription"),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.ListConverter)),
				Editor(typeof(WelreRio.SqlServer.SSIS.ListEditor), typeof(System.Drawing.Design.UITypeEditor)),
				WelreRio.SqlServer.SSIS.Attributes.List("GetSheets", false, true)]
			public string Worksheet
			{
				get
				{
					return m_worksheet;
				}
				set
				{
					m_worksheet = value;
				}
			}

			// Shares storage with Worksheet. GetProperties shows only one of the two, chosen by
			// IsWorksheetVariable.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "WorksheetVarDescription"),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.VariableEditor)),
				WelreRio.SqlServer.SSIS.Attributes.Variable()]
			public string WorksheetVariable
			{
				get
				{
					return Worksheet;
				}
				set
				{
					Worksheet = value;
				}
			}

			// RenameSheet keeps the old sheet name in the worksheet field, so this flag is the
			// same field as IsWorksheetVariable under a different label.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "IsOldNameDescription"),
				RefreshProperties(RefreshProperties.All),
				WelreRio.SqlServer.SSIS.Attributes.NonEssential()]
			public bool IsOldNameVariable
			{
				get
				{
					return m_isWorksheetVariable;
				}
				set
				{
					if (m_isWorksheetVariable != value) 
					{
						m_isWorksheetVariable = value;
						m_worksheet = string.Empty;
					}
				}
			}

			// Reads and writes m_worksheet directly, as Worksheet does, so StoreProps sends it to
			// the task as Worksheet.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "OldNameDescription"),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.ListConverter)),
				Editor(typeof(WelreRio.SqlServer.SSIS.ListEditor), typeof(System.Drawing.Design.UITypeEditor)),
				WelreRio.SqlServer.SSIS.Attributes.List("GetSheets", false, true)]
			public string OldName
			{
				get
				{
					return m_worksheet;
				}
				set
				{
					m_worksheet = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "OldNameVarDescription"),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.VariableEditor)),
				WelreRio.SqlServer.SSIS.Attributes.Variable()]
			public string OldNameVariable
			{
				get
				{
					return OldName;
				}
				set
				{
					OldName = value;
				}
			}

			// Parameter1 flag for RenameSheet and CopySheet. Changing it clears the Parameter1
			// text.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "IsNewNameDescription"),
				RefreshProperties(RefreshProperties.All),
				WelreRio.SqlServer.SSIS.Attributes.NonEssential()]
			public bool IsNewNameVariable
			{
				get
				{
					return m_isValueVariable;
				}
				set
				{
					if (m_isValueVariable != value) 
					{
						m_isValueVariable = value;
						m_sourceStream = string.Empty;
					}
				}
			}

			// Parameter1 text for RenameSheet and CopySheet. OnValidate requires it to be
			// non-empty for those two actions.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "NewNameDescription")]
			public string NewName
			{
				get
				{
					return m_sourceStream;
				}
				set
				{
					m_sourceStream = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "NewNameVarDescription"),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.VariableEditor)),
				WelreRio.SqlServer.SSIS.Attributes.Variable()]
			public string NewNameVariable
			{
				get
				{
					return NewName;
				}
				set
				{
					NewName = value;
				}
			}

			// Parameter1 flag for FindCell, SetCell and SetSheetVisible. On a change it clears the
			// Parameter1 text, because that text was a literal or a variable name in the old mode.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "IsValueDescription"),
				RefreshProperties(RefreshProperties.All),
				WelreRio.SqlServer.SSIS.Attributes.NonEssential()]
			public bool IsValueVariable
			{
				get
				{
					return m_isValueVariable;
				}
				set
				{
					if (m_isValueVariable != value) 
					{
						m_isValueVariable = value;
						m_sourceStream = string.Empty;
					}
				}
			}

			// Parameter1 text that holds the search value, cell value or visibility value,
			// depending on the action.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "ValueDescription")]
			public string Value
			{
				get
				{
					return m_sourceStream;
				}
				set
				{
					m_sourceStream = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "ValueVarDescription"),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.VariableEditor)),
				WelreRio.SqlServer.SSIS.Attributes.Variable()]
			public string ValueVariable
			{
				get
				{
					return Value;
				}
				set
				{
					Value = value;
				}
			}

			// Where the start column is stored depends on the action. DeleteColumns and GetCell
			// keep it in Parameter1. FindCell and SetCell keep it in Parameter2, because
			// Parameter1 holds their Value. For any other action the getter returns false and the
			// setter does nothing.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "IsStartColDescription"),
				RefreshProperties(RefreshProperties.All),
				WelreRio.SqlServer.SSIS.Attributes.NonEssential()]
			public bool IsStartColumnVariable
			{
				get
				{
					bool result = false;

					switch (GetAction())
					{
						case ExcelTask.ActionTypes.DeleteColumns:
						case ExcelTask.ActionTypes.GetCell:
							result = m_isValueVariable;
							break;
						case ExcelTask.ActionTypes.FindCell:
						case ExcelTask.ActionTypes.SetCell:
							result = m_isCountVariable;
							break;
					}

					return result;
				}
				set
				{
					switch (GetAction())
					{
						case ExcelTask.ActionTypes.DeleteColumns:
						case ExcelTask.ActionTypes.GetCell:

							if (m_isValueVariable != value) 
							{
								m_isValueVariable = value;
								m_sourceStream = string.Empty;
							}
						
							break;
						case ExcelTask.ActionTypes.FindCell:
						case ExcelTask.ActionTypes.SetCell:
							
							if (m_isCountVariable != value) 
							{
								m_isCountVariable = value;
								m_count = string.Empty;
							}
						
							break;
					}
				}
			}

			// If the chosen field is empty, the getter writes "1" into it, so merely showing the
			// grid turns an empty start column into 1. Example: with GetCell and an empty
			// m_sourceStream, the getter stores "1" and returns 1. For an action outside the
			// switch, column stays empty and Convert.ToInt32 would throw FormatException.
			// GetProperties lists this property only for the four actions handled here.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "StartColDescription")]
			public int StartColumn
			{
				get
				{
					string column = string.Empty;

					switch (GetAction())
					{
						case ExcelTask.ActionTypes.DeleteColumns:
						case ExcelTask.ActionTypes.GetCell:

							if (string.IsNullOrEmpty(m_sourceStream))
								m_sourceStream = "1";

							column = m_sourceStream;
						
							break;
						case ExcelTask.ActionTypes.FindCell:
						case ExcelTask.ActionTypes.SetCell:

							if (string.IsNullOrEmpty(m_count))
								m_count = "1";

							column = m_count;

							break;
					}

					return Convert.ToInt32(column);
				}
				set
				{
					switch (GetAction())
					{
						case ExcelTask.ActionTypes.DeleteColumns:
						case ExcelTask.ActionTypes.GetCell:

							m_sourceStream = value.ToString();
						
							break;
						case ExcelTask.ActionTypes.FindCell:
						case ExcelTask.ActionTypes.SetCell:
							
							m_count = value.ToString();

							break;
					}
				}
			}

			// The same fields as StartColumn, but as raw text with no default, because here the
			// text is a variable name.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "StartColVarDescription"),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.VariableEditor)),
				WelreRio.SqlServer.SSIS.Attributes.Variable()]
			public string StartColumnVariable
			{
				get
				{
					string column = string.Empty;

					switch (GetAction())
					{
						case ExcelTask.ActionTypes.DeleteColumns:
						case ExcelTask.ActionTypes.GetCell:
							
							column = m_sourceStream;
						
							break;
						case ExcelTask.ActionTypes.FindCell:
						case ExcelTask.ActionTypes.SetCell:
						
							column = m_count;

							break;
					}

					return column;
				}
				set
				{
					switch (GetAction())
					{
						case ExcelTask.ActionTypes.DeleteColumns:
						case ExcelTask.ActionTypes.GetCell:
							
							m_sourceStream = value;
						
							break;
						case ExcelTask.ActionTypes.FindCell:
						case ExcelTask.ActionTypes.SetCell:
							
							m_count = value;

							break;
					}
				}
			}

			// The start row moves between slots by action: Parameter1 for DeleteRows, Parameter2
			// for GetCell, and Parameter3 for FindCell and SetCell, where Parameter1 and
			// Parameter2 already hold the value and start column.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "IsStartRowDescription"),
				RefreshProperties(RefreshProperties.All),
				WelreRio.SqlServer.SSIS.Attributes.NonEssential()]
			public bool IsStartRowVariable
			{
				get
				{
					bool result = false;

					switch (GetAction())
					{
						case ExcelTask.ActionTypes.DeleteRows:
							result = m_isValueVariable;
							break;
						case ExcelTask.ActionTypes.GetCell:
							result = m_isCountVariable;
							break;
						case ExcelTask.ActionTypes.FindCell:
						case ExcelTask.ActionTypes.SetCell:
							result = m_isOpenPasswordVariable;
							break;
					}

					return result;
				}
				set
				{
					switch (GetAction())
					{
						case ExcelTask.ActionTypes.DeleteRows:
							
							if (m_isValueVariable != value) 
							{
								m_isValueVariable = value;
								m_sourceStream = string.Empty;
							}
						
							break;
						case ExcelTask.ActionTypes.GetCell:

							if (m_isCountVariable != value) 
							{
								m_isCountVariable = value;
								m_count = string.Empty;
							}

							break;
						case ExcelTask.ActionTypes.FindCell:
						case ExcelTask.ActionTypes.SetCell:
							
							if (m_isOpenPasswordVariable != value) 
							{
								m_isOpenPasswordVariable = value;
								m_openPassword = string.Empty;
							}
						
							break;
					}
				}
			}

			// Uses the same empty-to-"1" default as StartColumn and writes it back to the field.
			// Example: with FindCell and m_openPassword holding "7", the getter returns 7, and
			// with it empty, it stores "1" and returns 1.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "StartRowDescription")]
			public int StartRow
			{
				get
				{
					string row = string.Empty;

					switch (GetAction())
					{
						case ExcelTask.ActionTypes.DeleteRows:

							if (string.IsNullOrEmpty(m_sourceStream))
								m_sourceStream = "1";

							row = m_sourceStream;
						
							break;
						case ExcelTask.ActionTypes.GetCell:
							
							if (string.IsNullOrEmpty(m_count))
								m_count = "1";

							row = m_count;

							break;
						case ExcelTask.ActionTypes.FindCell:
						case ExcelTask.ActionTypes.SetCell:

							if (string.IsNullOrEmpty(m_openPassword))
								m_openPassword = "1";

							row = m_openPassword;
						
							break;
					}

					return Convert.ToInt32(row);
				}
				set
				{
					switch (GetAction())
					{
						case ExcelTask.ActionTypes.DeleteRows:

							m_sourceStream = value.ToString();
						
							break;
						case ExcelTask.ActionTypes.GetCell:
							
							m_count = value.ToString();

							break;
						case ExcelTask.ActionTypes.FindCell:
						case ExcelTask.ActionTypes.SetCell:

							m_openPassword = value.ToString();

							break;
					}
				}
			}

			// Raw text view of the StartRow slot, used when IsStartRowVariable is true.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "StartRowVarDescription"),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.VariableEditor)),
				WelreRio.SqlServer.SSIS.Attributes.Variable()]
			public string StartRowVariable
			{
				get
				{
					string row = string.Empty;

					switch (GetAction())
					{
						case ExcelTask.ActionTypes.DeleteRows:

							row = m_sourceStream;

							break;
						case ExcelTask.ActionTypes.GetCell:

							row = m_count;

							break;
						case ExcelTask.ActionTypes.FindCell:
						case ExcelTask.ActionTypes.SetCell:

							row = m_openPassword;
						   
							break;
					}

					return row;
				}
				set
				{
					switch (GetAction())
					{
						case ExcelTask.ActionTypes.DeleteRows:

							m_sourceStream = value;
						
							break;
						case ExcelTask.ActionTypes.GetCell:
							
							m_count = value;

							break;
						case ExcelTask.ActionTypes.FindCell:
						case ExcelTask.ActionTypes.SetCell:

							m_openPassword = value;

							break;
					}
				}
			}

			// Parameter2 flag. DeleteColumns and DeleteRows show it, and changing it clears the
			// count text.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "IsCountDescription"),
				RefreshProperties(RefreshProperties.All),
				WelreRio.SqlServer.SSIS.Attributes.NonEssential()]
			public bool IsCountVariable
			{
				get
				{
					return m_isCountVariable;
				}
				set
				{
					if (m_isCountVariable != value) 
					{
						m_isCountVariable = value;
						m_count = string.Empty;
					}
				}
			}

			// Stored as text in Parameter2. An empty value is written back as "1", and text that
			// is not an integer makes Convert.ToInt32 throw FormatException.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "CountDescription")]
			public int Count
			{
				get
				{
					if (string.IsNullOrEmpty(m_count))
						m_count = "1";

					return Convert.ToInt32(m_count);
				}
				set
				{
					m_count = value.ToString();
				}
			}

			// Raw Parameter2 text, shown in place of Count when IsCountVariable is true.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "CountVarDescription"),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.VariableEditor)),
				WelreRio.SqlServer.SSIS.Attributes.Variable()]
			public string CountVariable
			{
				get
				{
					return m_count;
				}
				set
				{
					m_count = value;
				}
			}

			// FindCell's Result1 slot, the same field as ResultVariable.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "FoundColVarDescription"),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.VariableEditor)),
				WelreRio.SqlServer.SSIS.Attributes.Variable()]
			public string FoundColumnVariable
			{
				get
				{
					return m_resultVariable;
				}
				set
				{
					m_resultVariable = value;
				}
			}

			// FindCell's Result2 slot, the only property that reaches m_targetStream.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "FoundRowVarDescription"),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.VariableEditor)),
				WelreRio.SqlServer.SSIS.Attributes.Variable()]
			public string FoundRowVariable
			{
				get
				{
					return m_targetStream;
				}
				set
				{
					m_targetStream = value;
				}
			}

			// Parameter1 flag for ReplaceCell. Changing it clears the Parameter1 text.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "IsOldValueDescription"),
				RefreshProperties(RefreshProperties.All),
				WelreRio.SqlServer.SSIS.Attributes.NonEssential()]
			public bool IsOldValueVariable
			{
				get
				{
					return m_isValueVariable;
				}
				set
				{
					if (m_isValueVariable != value) 
					{
						m_isValueVariable = value;
						m_sourceStream = string.Empty;
					}
				}
			}

			// ReplaceCell's search text in Parameter1. OnValidate rejects it when empty for that
			// action.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "OldValueDescription")]
			public string OldValue
			{
				get
				{
					return m_sourceStream;
				}
				set
				{
					m_sourceStream = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "OldValueVarDescription"),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.VariableEditor)),
				WelreRio.SqlServer.SSIS.Attributes.Variable()]
			public string OldValueVariable
			{
				get
				{
					return OldValue;
				}
				set
				{
					OldValue = value;
				}
			}

			// Parameter2 flag for ReplaceCell. Changing it clears the Parameter2 text.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "IsNewValueDescription"),
				RefreshProperties(RefreshProperties.All),
				WelreRio.SqlServer.SSIS.Attributes.NonEssential()]
			public bool IsNewValueVariable
			{
				get
				{
					return m_isCountVariable;
				}
				set
				{
					if (m_isCountVariable != value) 
					{
						m_isCountVariable = value;
						m_count = string.Empty;
					}
				}
			}

			// ReplaceCell's replacement text in Parameter2. Unlike Count, it has no default.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "NewValueDescription")]
			public string NewValue
			{
				get
				{
					return m_count;
				}
				set
				{
					m_count = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "NewValueVarDescription"),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.VariableEditor)),
				WelreRio.SqlServer.SSIS.Attributes.Variable()]
			public string NewValueVariable
			{
				get
				{
					return NewValue;
				}
				set
				{
					NewValue = value;
				}
			}

			// ReplaceCell's Result1 slot, the same field as ResultVariable.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "ReplaceCountVarDescription"),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.VariableEditor)),
				WelreRio.SqlServer.SSIS.Attributes.Variable()]
			public string ReplaceCountVariable
			{
				get
				{
					return m_resultVariable;
				}
				set
				{
					m_resultVariable = value;
				}
			}

			// Parameter1 flag for SetPassword. Changing it clears the Parameter1 text.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "IsOpenPwdDescription"),
				RefreshProperties(RefreshProperties.All),
				WelreRio.SqlServer.SSIS.Attributes.NonEssential()]
			public bool IsOpenPasswordVariable
			{
				get
				{
					return m_isValueVariable;
				}
				set
				{
					if (m_isValueVariable != value) 
					{
						m_isValueVariable = value;
						m_sourceStream = string.Empty;
					}
				}
			}

			// PasswordPropertyText masks this value in the grid. It is stored in Parameter1 like
			// any other text.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "OpenPwdDescription"),
				PasswordPropertyText(true)]
			public string OpenPassword
			{
				get
				{
					return m_sourceStream;
				}
				set
				{
					m_sourceStream = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "OpenPwdVarDescription"),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.VariableEditor)),
				WelreRio.SqlServer.SSIS.Attributes.Variable()]
			public string OpenPasswordVariable
			{
				get
				{
					return OpenPassword;
				}
				set
				{
					OpenPassword = value;
				}
			}

			// Parameter2 flag for SetPassword. Changing it clears the Parameter2 text.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "IsModifyPwdDescription"),
				RefreshProperties(RefreshProperties.All),
				WelreRio.SqlServer.SSIS.Attributes.NonEssential()]
			public bool IsModifyPasswordVariable
			{
				get
				{
					return m_isCountVariable;
				}
				set
				{
					if (m_isCountVariable != value) 
					{
						m_isCountVariable = value;
						m_count = string.Empty;
					}
				}
			}

			// SetPassword's second password, kept in Parameter2 and masked in the grid.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "ModifyPwdDescription"),
				PasswordPropertyText(true)]
			public string ModifyPassword
			{
				get
				{
					return m_count;
				}
				set
				{
					m_count = value;
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Excel), "SettingsCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "ModifyPwdVarDescription"),
				TypeConverter(typeof(WelreRio.SqlServer.SSIS.VariableEditor)),
				WelreRio.SqlServer.SSIS.Attributes.Variable()]
			public string ModifyPasswordVariable
			{
				get
				{
					return ModifyPassword;
				}
				set
				{
					ModifyPassword = value;
				}
			}

			// GetSheetsList stores this flag as text in Parameter1. The setter writes
			// bool.ToString(), which gives "True" or "False", and Convert.ToBoolean reads either
			// case back. An empty field is written back as "false", so it reads as false.
			[LocalizablePropertyCategory(typeof(Res.Excel), "SheetCategory"),
				LocalizablePropertyDescription(typeof(Res.Excel), "IncludeHiddenDescription")]
			public bool IncludeHidden
			{
				get
				{
					if (string.IsNullOrEmpty(m_sourceStream))
						m_sourceStream = "false";

					return Convert.ToBoolean(m_sourceStream);
				}
				set
				{
					m_sourceStream = value.ToString();
				}
			}

			#endregion

			#region Public methods

			// Copies the task's state into the node. The order matters, because several setters
			// clear other fields when they change.
			public void LoadProps()
			{
				this.Name = m_taskHost.Name;
				this.Description = m_taskHost.Description;
				
				// OnInitialize has already checked that InnerObject is an ExcelTask, so this cast
				// does not fail when the node was created there.
				ExcelTask task = (ExcelTask)m_taskHost.InnerObject;

				// Set before Worksheet, because a changed connection name clears the worksheet.
				ExcelConnection = task.ExcelConnection;
				this.StopOnFailure = task.StopOnFailure;
				// The task's enum value indexes the display list. The Action setter clears the
				// worksheet and parameter fields, so it must run before the lines below restore
				// them.
				this.Action = ActionTypes[(int)task.Action];
				this.SaveAtEnd = task.SaveAtEnd;
				// This setter also clears m_worksheet on a change, so the sheet name is assigned
				// only afterwards.
				this.IsWorksheetVariable = task.IsWorksheetVariable;
				this.Worksheet = task.Worksheet;
				// The parameter fields are set directly, because their property setters would
				// clear or reinterpret them according to the action.
				m_isValueVariable = task.IsParameter1Variable;
				m_sourceStream = task.Parameter1;
				m_isCountVariable = task.IsParameter2Variable;
				m_count = task.Parameter2;
				m_isOpenPasswordVariable = task.IsParameter3Variable;
				m_openPassword = task.Parameter3;
				m_resultVariable = task.Result1;
				m_targetStream = task.Result2;
			}

			// Writes the node's fields back to the task one to one, the reverse of LoadProps. It
			// goes through fields so that no setter side effects run.
			public void StoreProps()
			{
				m_taskHost.Name = this.Name;
				m_taskHost.Description = this.Description;

				ExcelTask task = (ExcelTask)m_taskHost.InnerObject;

				task.ExcelConnection = this.ExcelConnection;
				task.StopOnFailure = m_stopOnFailure;
				// Converts the display text back to the enum. Text that matches no entry yields
				// -1.
				task.Action = GetAction();
				task.SaveAtEnd = m_saveAtEnd;
				task.IsWorksheetVariable = m_isWorksheetVariable;
				task.Worksheet = this.m_worksheet;
				task.IsParameter1Variable = m_isValueVariable;
				task.Parameter1 = m_sourceStream;
				task.IsParameter2Variable = m_isCountVariable;
				task.Parameter2 = m_count;
				task.IsParameter3Variable = m_isOpenPasswordVariable;
				task.Parameter3 = m_openPassword;
				task.Result1 = m_resultVariable;
				task.Result2 = m_targetStream;
			}

			public ExcelTask.ActionTypes GetAction()
			{
				// The action is stored as display text, and its position in ActionTypes is cast
				// straight to the enum. The list order must therefore match ExcelTask.ActionTypes
				// exactly. For example, the tenth entry, ActionFind at index 9, must map to
				// ActionTypes.FindCell. Text that matches no entry gives -1, which falls outside every
				// case in the switches below.
				return (ExcelTask.ActionTypes)Array.FindIndex(ActionTypes, delegate(string name)
				{ 
					// An exact, case-sensitive comparison, so Action must hold one of the resource
					// strings unchanged.
					return name == this.Action; 
				});
			}

			#endregion

			#region ICustomTypeDescriptor Members

			// Passing true for noCustomTypeDesc makes TypeDescriptor use plain reflection. Without
			// it, TypeDescriptor would call this ICustomTypeDescriptor implementation again and
			// recurse.
			public AttributeCollection GetAttributes()
			{
				return TypeDescriptor.GetAttributes(this, true);
			}

			public string GetClassName()
			{
				return TypeDescriptor.GetClassName(this, true);
			}

			public string GetComponentName()
			{
				return TypeDescriptor.GetComponentName(this, true);
			}

			public TypeConverter GetConverter()
			{
				return TypeDescriptor.GetConverter(this, true);
			}

			public EventDescriptor GetDefaultEvent()
			{
				return TypeDescriptor.GetDefaultEvent(this, true);
			}

			public PropertyDescriptor GetDefaultProperty()
			{
				return TypeDescriptor.GetDefaultProperty(this, true);
			}

			public object GetEditor(System.Type editorBaseType)
			{
				return TypeDescriptor.GetEditor(this, editorBaseType, true);
			}

			public EventDescriptorCollection GetEvents(Attribute[] attributes)
			{
				return TypeDescriptor.GetEvents(this, attributes, true);
			}

			public EventDescriptorCollection GetEvents()
			{
				return TypeDescriptor.GetEvents(this, true);
			}

			// Returns the five common properties followed by those of the current action. Where a
			// value can be a literal or a variable, it adds only the descriptor that matches its
			// Is...Variable flag. Any property not added here does not appear in the grid at all.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this, attributes, true);

				ArrayList propertyCollection = new ArrayList();

				propertyCollection.Add(properties.Find("Action", false));
				propertyCollection.Add(properties.Find("ExcelConnection", false));
				propertyCollection.Add(properties.Find("Name", false));
				propertyCollection.Add(properties.Find("Description", false));
				propertyCollection.Add(properties.Find("StopOnFailure", false));

				// If GetAction returns -1 because no entry matches, no case applies and only the
				// five common properties are shown.
				switch (GetAction())
				{
					case ExcelTask.ActionTypes.LoadStream:
						propertyCollection.Add(properties.Find("SourceStream", false));
						break;
					case ExcelTask.ActionTypes.SaveStream:
						propertyCollection.Add(properties.Find("TargetStream", false));
						break;
					case ExcelTask.ActionTypes.GetSheetsList:
						propertyCollection.Add(properties.Find("ResultVariable", false));
						propertyCollection.Add(properties.Find("IncludeHidden", false));
						break;
					case ExcelTask.ActionTypes.NewSheet:
					case ExcelTask.ActionTypes.DeleteSheet:
					case ExcelTask.ActionTypes.ClearSheet:
						propertyCollection.Add(properties.Find("SaveAtEnd", false));
						propertyCollection.Add(properties.Find("IsWorksheetVariable", false));
						// Example: when IsWorksheetVariable is true, the grid shows
						// WorksheetVariable, and when it is false, the Worksheet drop-down.
						propertyCollection.Add(IsWorksheetVariable ? properties.Find("WorksheetVariable", false) : properties.Find("Worksheet", false));
						break;
					case ExcelTask.ActionTypes.RenameSheet:
						propertyCollection.Add(properties.Find("SaveAtEnd", false));
						propertyCollection.Add(properties.Find("IsOldNameVariable", false));
						// IsOldNameVariable reads the same flag as IsWorksheetVariable, so for
						// RenameSheet this row works like the worksheet row of the other actions.
						propertyCollection.Add(IsOldNameVariable ? properties.Find("OldNameVariable", false) : properties.Find("OldName", false));
						propertyCollection.Add(properties.Find("IsNewNameVariable", false));
						propertyCollection.Add(IsNewNameVariable ? properties.Find("NewNameVariable", false) : properties.Find("NewName", false));
						break;
					case ExcelTask.ActionTypes.DeleteColumns:
						propertyCollection.Add(properties.Find("SaveAtEnd", false));
						propertyCollection.Add(properties.Find("IsWorksheetVariable", false));
						propertyCollection.Add(IsWorksheetVariable ? properties.Find("WorksheetVariable", false) : properties.Find("Worksheet", false));
						propertyCollection.Add(properties.Find("IsStartColumnVariable", false));
						propertyCollection.Add(IsStartColumnVariable ? properties.Find("StartColumnVariable", false) : properties.Find("StartColumn", false));
						propertyCollection.Add(properties.Find("IsCountVariable", false));
						propertyCollection.Add(IsCountVariable ? properties.Find("CountVariable", false) : properties.Find("Count", false));
						break;
					case ExcelTask.ActionTypes.DeleteRows:
						propertyCollection.Add(properties.Find("SaveAtEnd", false));
						propertyCollection.Add(properties.Find("IsWorksheetVariable", false));
						propertyCollection.Add(IsWorksheetVariable ? properties.Find("WorksheetVariable", false) : properties.Find("Worksheet", false));
						propertyCollection.Add(properties.Find("IsStartRowVariable", false));
						propertyCollection.Add(IsStartRowVariable ? properties.Find("StartRowVariable", false) : properties.Find("StartRow", false));
						propertyCollection.Add(properties.Find("IsCountVariable", false));
						propertyCollection.Add(IsCountVariable ? properties.Find("CountVariable", false) : properties.Find("Count", false));
						break;
					// FindCell leaves out SaveAtEnd. It fills Parameter1 with Value, Parameter2
					// with StartColumn and Parameter3 with StartRow, and its results go to Result1
					// and Result2.
					case ExcelTask.ActionTypes.FindCell:
						propertyCollection.Add(properties.Find("IsWorksheetVariable", false));
						propertyCollection.Add(IsWorksheetVariable ? properties.Find("WorksheetVariable", false) : properties.Find("Worksheet", false));
						propertyCollection.Add(properties.Find("IsValueVariable", false));
						propertyCollection.Add(IsValueVariable ? properties.Find("ValueVariable", false) : properties.Find("Value", false));
						propertyCollection.Add(properties.Find("IsStartColumnVariable", false));
						propertyCollection.Add(IsStartColumnVariable ? properties.Find("StartColumnVariable", false) : properties.Find("StartColumn", false));
						propertyCollection.Add(properties.Find("IsStartRowVariable", false));
						propertyCollection.Add(IsStartRowVariable ? properties.Find("StartRowVariable", false) : properties.Find("StartRow", false));
						propertyCollection.Add(properties.Find("FoundColumnVariable", false));
						propertyCollection.Add(properties.Find("FoundRowVariable", false));
						break;
					case ExcelTask.ActionTypes.ReplaceCell:
						propertyCollection.Add(properties.Find("SaveAtEnd", false));
						propertyCollection.Add(properties.Find("IsWorksheetVariable", false));
						propertyCollection.Add(IsWorksheetVariable ? properties.Find("WorksheetVariable", false) : properties.Find("Worksheet", false));
						propertyCollection.Add(properties.Find("IsOldValueVariable", false));
						propertyCollection.Add(IsOldValueVariable ? properties.Find("OldValueVariable", false) : properties.Find("OldValue", false));
						propertyCollection.Add(properties.Find("IsNewValueVariable", false));
						propertyCollection.Add(IsNewValueVariable ? properties.Find("NewValueVariable", false) : properties.Find("NewValue", false));
						propertyCollection.Add(properties.Find("ReplaceCountVariable", false));
						break;
					case ExcelTask.ActionTypes.SetPassword:
						propertyCollection.Add(properties.Find("SaveAtEnd", false));
						propertyCollection.Add(properties.Find("IsOpenPasswordVariable", false));
						propertyCollection.Add(IsOpenPasswordVariable ? properties.Find("OpenPasswordVariable", false) : properties.Find("OpenPassword", false));
						propertyCollection.Add(properties.Find("IsModifyPasswordVariable", false));
						propertyCollection.Add(IsModifyPasswordVariable ? properties.Find("ModifyPasswordVariable", false) : properties.Find("ModifyPassword", false));
						break;
					// GetCell keeps its column in Parameter1 and its row in Parameter2, and
					// returns its value through Result1.
					case ExcelTask.ActionTypes.GetCell:
						propertyCollection.Add(properties.Find("ResultVariable", false));
						propertyCollection.Add(properties.Find("IsWorksheetVariable", false));
						propertyCollection.Add(IsWorksheetVariable ? properties.Find("WorksheetVariable", false) : properties.Find("Worksheet", false));
						propertyCollection.Add(properties.Find("IsStartColumnVariable", false));
						propertyCollection.Add(IsStartColumnVariable ? properties.Find("StartColumnVariable", false) : properties.Find("StartColumn", false));
						propertyCollection.Add(properties.Find("IsStartRowVariable", false));
						propertyCollection.Add(IsStartRowVariable ? properties.Find("StartRowVariable", false) : properties.Find("StartRow", false));
						break;
					case ExcelTask.ActionTypes.SetCell:
						propertyCollection.Add(properties.Find("SaveAtEnd", false));
						propertyCollection.Add(properties.Find("IsWorksheetVariable", false));
						propertyCollection.Add(IsWorksheetVariable ? properties.Find("WorksheetVariable", false) : properties.Find("Worksheet", false));
						propertyCollection.Add(properties.Find("IsValueVariable", false));
						propertyCollection.Add(IsValueVariable ? properties.Find("ValueVariable", false) : properties.Find("Value", false));
						propertyCollection.Add(properties.Find("IsStartColumnVariable", false));
						propertyCollection.Add(IsStartColumnVariable ? properties.Find("StartColumnVariable", false) : properties.Find("StartColumn", false));
						propertyCollection.Add(properties.Find("IsStartRowVariable", false));
						propertyCollection.Add(IsStartRowVariable ? properties.Find("StartRowVariable", false) : properties.Find("StartRow", false));
						break;
					case ExcelTask.ActionTypes.SetSheetVisible:
						propertyCollection.Add(properties.Find("SaveAtEnd", false));
						propertyCollection.Add(properties.Find("IsWorksheetVariable", false));
						propertyCollection.Add(IsWorksheetVariable ? properties.Find("WorksheetVariable", false) : properties.Find("Worksheet", false));
						propertyCollection.Add(properties.Find("IsValueVariable", false));
						propertyCollection.Add(IsValueVariable ? properties.Find("ValueVariable", false) : properties.Find("Value", false));
						break;
					case ExcelTask.ActionTypes.CopySheet:
						propertyCollection.Add(properties.Find("SaveAtEnd", false));
						propertyCollection.Add(properties.Find("IsWorksheetVariable", false));
						propertyCollection.Add(IsWorksheetVariable ? properties.Find("WorksheetVariable", false) : properties.Find("Worksheet", false));
						propertyCollection.Add(properties.Find("IsNewNameVariable", false));
						propertyCollection.Add(IsNewNameVariable ? properties.Find("NewNameVariable", false) : properties.Find("NewName", false));
						break;
				}

				// ToArray with typeof(PropertyDescriptor) builds the typed array that the
				// collection constructor needs.
				return new PropertyDescriptorCollection((PropertyDescriptor[])propertyCollection.ToArray(typeof(PropertyDescriptor)));
			}

			// An empty attribute array applies no filter, so the result comes only from the
			// action-based selection above.
			public PropertyDescriptorCollection GetProperties()
			{
				return GetProperties(new Attribute[] {});
			}

			// Each descriptor belongs to this node, so the grid reads and writes values on the
			// node itself.
			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				return this;
			}

			#endregion

			#region Hidden props

			// Browsable(false) keeps it out of the grid. GetProperties does not add it either, and
			// each call returns a new array.
			[Browsable(false)]
			public string[] FileConnectionType
			{
				get
				{
					return new string[]{"File", "Flat File"};
				}
			}

			// Named by the Connection attribute on ExcelConnection. Browsable(false) keeps it out
			// of the grid.
			[Browsable(false)]
			public string[] ExcelConnectionType
			{
				get
				{
					return new string[]{"EXCEL"};
				}
			}

			// Named by the List attribute on Action. It returns the shared static array, so any
			// change to an element would alter the list for every node.
			public object[] GetActionTypes()
			{
				return ExcelView.ActionTypes;
			}

			// Returns the cached list when there is one. Otherwise it acquires the named
			// connection, connects, reads the sheet names and closes the connection in finally,
			// even after an error. On failure the message is shown to the user and the cache stays
			// null, so the next call tries again. Example: with ExcelConnection empty, the
			// ConnectionInvalid message is shown and null is returned.
			public object[] GetSheets()
			{
				if (m_sheetList != null)
					return m_sheetList;

				// The wait cursor is disposed in finally, which restores the cursor on every path.
				WaitCursor cursor = new WaitCursor();
				IExcelConnection excelConnection = null;

				try
				{
					if (string.IsNullOrEmpty(this.ExcelConnection))
						throw new System.ApplicationException(Res.Excel.ConnectionInvalid);
							
					// Looks up the connection manager by name in the service's connections and
					// casts the acquired object to IExcelConnection.
					excelConnection = (IExcelConnection)(m_connectionService.GetConnections()[m_excelConnection].AcquireConnection(null));

					excelConnection.Connect();
							
					m_sheetList = excelConnection.GetSheetsList();
				}
				catch (System.Exception ex)
				{
					UtilsUI.ShowException(ex.Message);
				}
				finally
				{
					if (excelConnection != null)
						excelConnection.Close();

					cursor.Dispose();
				}

				return m_sheetList;
			}

			#endregion

			#region IDisposable Members

			public void Dispose()
			{
			}

			#endregion

			#region Host props

			[Browsable(false)]
			public TaskHost Host
			{
				get
				{
					return m_taskHost;
				}
			}

			#endregion
		}

		#region Constructors

		/// <summary>
		/// Builds only the grid. The node is created later, in OnInitialize, once the task host and
		/// services are known.
		/// </summary>
		internal ExcelView()
		{
			InitializeComponent();
		}

		~ExcelView()
		{
			base.Dispose();
		}

		#endregion

		#region IDTSTaskUIView Members

		void IDisposable.Dispose()
		{
			base.Dispose();
			m_excelNode.Dispose();
		}

		/// <summary>
		/// The node already holds the task host from OnInitialize, so the write goes through it.
		/// </summary>
		public void OnCommit(object taskHost)
		{
			m_excelNode.StoreProps();
		}

		/// <summary>
		/// Rejects a null host and a host whose inner object is not an ExcelTask, then builds and
		/// loads the node. Only after that is the node given to the grid, so the grid's first
		/// GetProperties call already sees the loaded action.
		/// </summary>
		public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object serviceProvider)
		{
			if (taskHost == null)
				throw new System.ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

			TaskHost host = (TaskHost)taskHost;

			// After this check, the ExcelTask casts in LoadProps and StoreProps succeed.
			if (!(host.InnerObject is ExcelTask))
				throw new ArgumentException(Res.Excel.MustInitializeToTask, "taskHost");

			m_excelNode = new ExcelNode(host, serviceProvider);
			m_excelNode.LoadProps();

			m_propertyGrid.LocalizableSelectedObject = m_excelNode;
		}

		public void OnLoseSelection(ref bool bCanLoseSelection, ref string reason)
		{
			
		}

		public void OnSelection()
		{
			
		}

		/// <summary>
		/// Runs the checks in order and stops at the first failure, setting bViewIsValid to false
		/// and putting a resource message in reason. When every check passes, both ref values are
		/// left unchanged. Example: a RenameSheet with an empty worksheet fails on the worksheet
		/// check before NewName is looked at.
		/// </summary>
		public void OnValidate(ref bool bViewIsValid, ref string reason)
		{
			ExcelTask.ActionTypes action = m_excelNode.GetAction();

			if (string.IsNullOrEmpty(m_excelNode.ExcelConnection))
			{
				bViewIsValid = false;
				reason = Res.Excel.ConnectionInvalid;

				return;
			}

			if (string.IsNullOrEmpty(m_excelNode.SourceStream) && action == ExcelTask.ActionTypes.LoadStream)
			{
				bViewIsValid = false;
				reason = Res.Excel.SourceInvalid;

				return;
			}

			if (string.IsNullOrEmpty(m_excelNode.TargetStream) && action == ExcelTask.ActionTypes.SaveStream)
			{
				bViewIsValid = false;
				reason = Res.Excel.TargetInvalid;

				return;
			}
			
			if (string.IsNullOrEmpty(m_excelNode.ResultVariable) && action == ExcelTask.ActionTypes.GetSheetsList)
			{
				bViewIsValid = false;
				reason = Res.Excel.ResultInvalid;

				return;
			}
			
			// A sheet is required for every action except LoadStream, SaveStream, GetSheetsList
			// and SetPassword.
			if (string.IsNullOrEmpty(m_excelNode.Worksheet))
			{
				if (action != ExcelTask.ActionTypes.LoadStream
					&& action != ExcelTask.ActionTypes.SaveStream
					&& action != ExcelTask.ActionTypes.GetSheetsList
					&& action != ExcelTask.ActionTypes.SetPassword)
				{
					bViewIsValid = false;
					reason = Res.Excel.WorksheetInvalid;

					return;
				}
			}

			// NewName reads Parameter1. RenameSheet and CopySheet are the only actions where it
			// holds the new sheet name.
			if (string.IsNullOrEmpty(m_excelNode.NewName))
			{
				if (action == ExcelTask.ActionTypes.RenameSheet || action == ExcelTask.ActionTypes.CopySheet)
				{
					bViewIsValid = false;
					reason = Res.Excel.NewNameInvalid;

					return;
				}
			}

			// Value also reads Parameter1. FindCell and SetSheetVisible are the only actions
			// checked here.
			if (string.IsNullOrEmpty(m_excelNode.Value))
			{
				if (action == ExcelTask.ActionTypes.FindCell || action == ExcelTask.ActionTypes.SetSheetVisible)
				{
					bViewIsValid = false;
					reason = Res.Excel.ValueInvalid;

					return;
				}
			}

			// OldValue reads Parameter1 as well, and here the check applies only to ReplaceCell.
			if (string.IsNullOrEmpty(m_excelNode.OldValue) && action == ExcelTask.ActionTypes.ReplaceCell)
			{
				bViewIsValid = false;
				reason = Res.Excel.OldValueInvalid;

				return;
			}
		}

		#endregion

		#region Dispose

		/// <summary>
		/// The usual dispose pattern: the components container is disposed only when disposing is
		/// true, and the base class is disposed in both cases.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();

			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

			this.m_propertyGrid = new BasePropertyGrid();
			this.SuspendLayout();

			this.m_propertyGrid.CommandsVisibleIfAvailable = false;
			this.m_propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_propertyGrid.LocalizableSelectedObject = null;
			this.m_propertyGrid.Location = new System.Drawing.Point(0, 0);
			this.m_propertyGrid.Name = "m_propertyGrid";
			this.m_propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.m_propertyGrid.Size = new System.Drawing.Size(357, 376);
			this.m_propertyGrid.TabIndex = 0;
			this.m_propertyGrid.ToolbarVisible = true;

			this.Controls.Add(this.m_propertyGrid);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.Name = "ExcelView";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);
		}

		#endregion

		#region Data members

		/// <summary>
		/// Created in InitializeComponent. OnInitialize sets it to show the node.
		/// </summary>
		BasePropertyGrid m_propertyGrid;
		/// <summary>
		/// Stays null until OnInitialize runs. OnCommit and OnValidate use it without a null check.
		/// </summary>
		ExcelNode m_excelNode = null;

		/// <summary>
		/// Localized display text for each action. Its order must follow ExcelTask.ActionTypes,
		/// because LoadProps indexes this array by enum value and GetAction casts an index back to
		/// the enum.
		/// </summary>
		static string[] ActionTypes = new string[]
			{
				Res.Excel.ActionLoad,
				Res.Excel.ActionSave,
				Res.Excel.ActionGetSheets,
				Res.Excel.ActionNew,
				Res.Excel.ActionRename,
				Res.Excel.ActionDelete,
				Res.Excel.ActionClear,
				Res.Excel.ActionDeleteCols,
				Res.Excel.ActionDeleteRows,
				Res.Excel.ActionFind,
				Res.Excel.ActionReplace,
				Res.Excel.ActionSetPwd,
				Res.Excel.ActionGetCell,
				Res.Excel.ActionSetCell,
				Res.Excel.ActionSheetVisible,
				Res.Excel.ActionCopy
			};

		/// <summary>
		/// Holds the designer-created components. Dispose(bool) releases it.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#endregion
	}
}
