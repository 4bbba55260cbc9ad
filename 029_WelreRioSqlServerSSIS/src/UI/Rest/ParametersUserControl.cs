/*
 * Hosts a two-grid editor for request parameters: the upper grid holds name/value rows being set,
 * and the lower grid lists available parameters that can be added through an Add link or by drag
 * and drop. Parameters round-trip as name=value pairs joined by the Utils.CharFromChar10
 * separator, through LoadParametersInGrid and GetParametersAsString. Editor metadata for each name
 * is requested once through the ParameterEditorInformation event and cached in _metaParameters.
 * That metadata decides whether a value cell is a combo, a calendar or an advanced-edit cell whose
 * "..." button opens tree, multi-list or text dialogs. LoadDefaultAndRequiredParameters creates
 * those caches, so it must run before rows are added. Editing state is set on CellEnter and
 * cleared on CellEndEdit, and changes made in between empty the parameters named in the edited
 * parameter's 'depends' metadata.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using WelreRio.Rest.Configuration;
using Jurassic.Library;
using Microsoft.DataWarehouse.Controls;
using Res = WelreRio.SqlServer.SSIS.UI.Rest.Resources.Strings;

namespace WelreRio.SqlServer.SSIS.UI.Rest
{
	/// <summary>
	/// The public events let the host supply editor metadata and the resource and parameter objects
	/// that metadata functions receive, and let it learn of selection changes and finished edits.
	/// </summary>
	public class ParametersUserControl : UserControl
	{
		/// <summary>
		/// Holds the property names read from metadata objects, the row tag that marks external
		/// parameters, the lower-case editor type strings, and the separator passed to the
		/// multi-list dialog.
		/// </summary>
		internal static class Consts
		{
			public const string Type = "type";
			public const string Values = "values";
			public const string Title = "title";
			public const string Description = "description";
			public const string SelectionValid = "selectionValid";
			public const string Format = "format";
			public const string Depends = "depends";

			public const string ExternalParamTag = "external";

			public const string Tree = "tree";
			public const string MList = "mlist";
			public const string Xml = "xml";
			public const string MListSeparator = ",";
		}

		/// <summary>
		/// Parsed case-insensitively from the metadata 'type' property with Enum.TryParse; None is
		/// used when that property is missing or does not parse.
		/// </summary>
		public enum EditorType
		{
			None = 0,
			List = 1,
			MList = 2,
			Tree = 3,
			Date = 4,
			Text = 5
		}

		public class EditorEventArgs : EventArgs
		{
			private readonly string _parameterName;

			public EditorEventArgs(string parameterName)
			{
				_parameterName = parameterName;
			}

			public string ParameterName
			{
				get { return _parameterName; }
			}
		}

		/// <summary>
		/// LoadParametersInformation subscribers fill Resource and Parameters, which are then
		/// passed as the leading arguments to metadata 'values' functions.
		/// </summary>
		public class EditorParametersEventArgs : EditorEventArgs
		{
			private ObjectInstance _resource;
			private ObjectInstance _parameters;

			public EditorParametersEventArgs(string parameterName)
				: base(parameterName)
			{
			}

			public ObjectInstance Resource
			{
				get { return _resource; }
				set { _resource = value; }
			}

			public ObjectInstance Parameters
			{
				get { return _parameters; }
				set { _parameters = value; }
			}
		}

		/// <summary>
		/// Raised through ParameterEditorInformation. This control reads back only EditorInfo and
		/// re-parses the editor type from its 'type' property.
		/// </summary>
		public class ParameterEditorEventArgs : EditorEventArgs
		{
			private EditorType _type;
			private ObjectInstance _info;

			public ParameterEditorEventArgs(string parameterName)
				: base(parameterName)
			{
			}

			public EditorType EditorType
			{
				get { return _type; }
				set { _type = value; }
			}

			public ObjectInstance EditorInfo
			{
				get { return _info; }
				set { _info = value; }
			}
		}

		public delegate void EditorParametersHandler(object sender, EditorParametersEventArgs e);
		public delegate void EndEditParameterHandler(object sender, EditorParametersEventArgs e);
		public delegate void ParameterEditorHandler(object sender, ParameterEditorEventArgs e);

		/// <summary>
		/// Events are kept in plain delegate fields so the control can test them for null and
		/// invoke them directly.
		/// </summary>
		EventHandler _selectionChanged;
		public event EventHandler SelectionChanged
		{
			add { _selectionChanged = (EventHandler)Delegate.Combine(_selectionChanged, value); }
			remove { _selectionChanged = (EventHandler)Delegate.Remove(_selectionChanged, value); }
		}

		ParameterEditorHandler _parameterEditorInformation;
		public event ParameterEditorHandler ParameterEditorInformation
		{
			add { _parameterEditorInformation = (ParameterEditorHandler)Delegate.Combine(_parameterEditorInformation, value); }
			remove { _parameterEditorInformation = (ParameterEditorHandler)Delegate.Remove(_parameterEditorInformation, value); }
		}

		EditorParametersHandler _loadParametersInformation;
		public event EditorParametersHandler LoadParametersInformation
		{
			add { _loadParametersInformation = (EditorParametersHandler)Delegate.Combine(_loadParametersInformation, value); }
			remove { _loadParametersInformation = (EditorParametersHandler)Delegate.Remove(_loadParametersInformation, value); }
		}

		EndEditParameterHandler _endEditParametersInformation;
		public event EndEditParameterHandler EndEditParametersInformation
		{
			add { _endEditParametersInformation = (EndEditParameterHandler)Delegate.Combine(_endEditParametersInformation, value); }
			remove { _endEditParametersInformation = (EndEditParameterHandler)Delegate.Remove(_endEditParametersInformation, value); }
		}

		/// <summary>
		/// Caches editor metadata by parameter name. It stays null until
		/// LoadDefaultAndRequiredParameters runs, and AddParameterRow skips all editor setup while
		/// it is null.
		/// </summary>
		Dictionary<string, ObjectInstance> _metaParameters;
		/// <summary>
		/// Records names already asked about, so ParameterEditorInformation is raised once per name
		/// even when it returned no metadata.
		/// </summary>
		List<string> _parametersGathered;
		/// <summary>
		/// Holds the trimmed name of the parameter whose value is being edited; it is set on
		/// CellEnter and double-click and cleared on CellEndEdit.
		/// </summary>
		string _editing;
		/// <summary>
		/// Maps each list parameter to true while its combo items must still be fetched from a
		/// 'values' function; the flag is set again when a parameter it depends on changes.
		/// </summary>
		Dictionary<string, bool> _comboDependencies;
		/// <summary>
		/// Remembers the combo cell entered last, so the drop-down handler and AssignPropertyToCell
		/// know which cell the open combo editor belongs to.
		/// </summary>
		DataGridViewComboBoxCell _comboCell;
		DataGridViewCalendarCell _calendarCell;
		/// <summary>
		/// True between CellEnter and CellEndEdit; only value changes made in that window clear
		/// dependent parameters.
		/// </summary>
		bool _bUserEdit;
		string[] _variables;

		private IContainer components = null;
		private SplitContainer splitContainer1;
		private Label labelParameters;
		private DataGridView dataGridViewParameters;
		private DataGridViewTextBoxColumn colParameter;
		private DataGridViewTextBoxColumn colParameterValue;
		private DataGridViewLinkColumn colActionValue;
		private ContextMenuStrip contextMenuStrip;
		private ToolStripMenuItem cutToolStripMenuItem;
		private ToolStripMenuItem copyToolStripMenuItem;
		private ToolStripMenuItem pasteToolStripMenuItem;
		private Label labelAvailableParameters;
		private DataGridView dataGridViewAvailableParameters;
		private DataGridViewLinkColumn addColumn;
		private DataGridViewTextBoxColumn nameColumn;
		private DataGridViewLinkColumn documentation;

		public ParametersUserControl()
		{
			InitializeComponent();

            splitContainer1.Panel2Collapsed = true;

			// Custom painting applies only to value cells whose text contains variable tokens;
			// every other cell keeps default painting because e.Handled stays false.
			this.dataGridViewParameters.CellPainting += (s, e) =>
			{
				if (e.RowIndex < 0 || e.ColumnIndex != this.colParameterValue.Index) return;

				var value = Convert.ToString(e.FormattedValue);
				if (string.IsNullOrEmpty(value) || !VariablesTokenizer.HasVariables(value)) return;

				if (dataGridViewParameters.IsCurrentCellInEditMode &&
					dataGridViewParameters.CurrentCell != null &&
					dataGridViewParameters.CurrentCell.RowIndex == e.RowIndex &&
					dataGridViewParameters.CurrentCell.ColumnIndex == e.ColumnIndex)
					return;	// Inline editor paints.

				// The method paints everything except the text first, then draws the coloured
				// tokens itself.
				this.PaintMultilineTokenString(e, value);
				e.Handled = true;
			};
        }

        /// <summary>
        /// Moves both grids below their labels, whose height grows with DPI: 16 pixels at scale 1.0
        /// becomes 24 at scale 1.5.
        /// </summary>
        internal void FixOverlappingOfGridAndLabels(double scale)
        {
            dataGridViewParameters.Location = new System.Drawing.Point(0, (int)(16 * scale));
            dataGridViewAvailableParameters.Location = new System.Drawing.Point(0, (int)(16 * scale));
        }

        protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			{
            	// Fixed-width link columns are multiplied by the DPI scale, and the cast drops any
            	// fraction left after rounding. At scale 1.25, the 40-pixel Add column becomes 50
            	// and the 50-pixel Remove column becomes 62.
            	float scale = HighDpiHelper.GetDpiScale(this);
            	colActionValue.Width = (int)Math.Round(colActionValue.Width * scale, 1);
            	addColumn.Width = (int)Math.Round(addColumn.Width * scale, 1);
            }
		}

		internal void SetInteractionEnabled(bool enabled)
		{
			this.dataGridViewParameters.Enabled = enabled;
			this.dataGridViewAvailableParameters.Enabled = enabled;
		}

		/// <summary>
		/// Removes every row but leaves the metadata caches as they are.
		/// </summary>
		internal void ClearParameters()
		{
			if (this.dataGridViewParameters.IsCurrentCellInEditMode)
				this.dataGridViewParameters.EndEdit();  // Done to ensure the '_bUserEdit' flag is reset.
			this.dataGridViewParameters.Rows.Clear();
		}

		/// <summary>
		/// Shows every row, then hides each external-tagged row whose name is not in
		/// userParameters. When the current row is itself external, nothing is changed.
		/// </summary>
		public void HideExternalParameters(IEnumerable<UserParameter> userParameters)
		{
            if ((dataGridViewParameters.CurrentRow.Tag as string) == Consts.ExternalParamTag)
                return;

            for (int i = this.dataGridViewParameters.Rows.Count - 1; i >= 0 ; i--)
			{
				DataGridViewRow row = this.dataGridViewParameters.Rows[i];
				row.Visible = true;
				if (((row.Tag as string) == Consts.ExternalParamTag) && 
                    (userParameters.All(p => p.Name != row.Cells[colParameter.Index].Value.ToString())))
				{
					row.Visible = false;
				}
			}
		}

		/// <summary>
		/// Collects the trimmed, non-empty names of all rows; the new row's empty name is skipped,
		/// and duplicate names collapse into one entry.
		/// </summary>
		public HashSet<string> GetRowNamesSet()
		{
			var paramNames = new HashSet<string>();
			foreach (DataGridViewRow row in this.dataGridViewParameters.Rows)
			{
				var name = Convert.ToString(row.Cells[colParameter.Index].Value).Trim();
				if (name.Length > 0)
					paramNames.Add(name);
			}

			return paramNames;
		}

		/// <summary>
		/// Writes each visible, non-new row with a non-empty name as name=value, with
		/// Utils.CharFromChar10 stripped from values so a value cannot split into extra pairs. Rows
		/// a=1 and b=x give 'a=1', the separator, then 'b=x'. Hidden external rows are left out.
		/// </summary>
		internal string GetParametersAsString()
		{
			List<string> tokens = new List<string>();
			foreach (DataGridViewRow row in this.dataGridViewParameters.Rows)
			{
				if (row.IsNewRow || !row.Visible) continue;

				string name = Convert.ToString(row.Cells[colParameter.Index].Value).Trim();
				string value = Convert.ToString(row.Cells[colParameterValue.Index].Value).Trim();

				if (name.Length > 0)
				{
					value = value.Replace(Utils.CharFromChar10, string.Empty);
					tokens.Add(string.Format("{0}={1}", name, value));
				}
			}

			return string.Join(Utils.CharFromChar10, tokens.ToArray());
		}

		/// <summary>
		/// Reads the format that GetParametersAsString writes. Empty entries are dropped, entries
		/// without '=' are ignored, and each entry splits at its first '=' only, so 'q=a=b' gives
		/// name 'q' and value 'a=b'.
		/// </summary>
		internal void LoadParametersInGrid(string parameters)
		{
			foreach (string paramValue in parameters.Split(new string[] { Utils.CharFromChar10 },
				StringSplitOptions.RemoveEmptyEntries))
			{
				string[] token = paramValue.Split(new char[] { '=' }, 2);
				if (token.Length >= 2)
				{
					string paramName = token[0];
					string value = token[1];
					// Replaces the Utils.CharReturnFromChar10CharReturn sequence with
					// Utils.CharFromChar10 before the value is shown.
					value = value.Replace(Utils.CharReturnFromChar10CharReturn, Utils.CharFromChar10);

					// A row whose trimmed name already exists is updated in place; a new row gets
					// no external tag.
					DataGridViewRow row = FindParameterRow(paramName) ?? AddParameterRow(paramName, value, false);

					AssignPropertyToCell(row.Cells["colParameterValue"], value);
				}

			}
		}

		/// <summary>
		/// Resets the three caches, even when userParameters is null, so metadata is requested
		/// afresh. It then adds a row for each parameter that has a default, prefilled with it, or
		/// else for each parameter the connection marks as required, left empty.
		/// </summary>
		internal void LoadDefaultAndRequiredParameters(IEnumerable<UserParameter> userParameters, bool hasExternal = false)
		{
			this._metaParameters = new Dictionary<string, ObjectInstance>();
			_parametersGathered = new List<string>();
			_comboDependencies = new Dictionary<string, bool>();

			if (userParameters == null) return;

			foreach (UserParameter info in userParameters)
			{
				if (!string.IsNullOrEmpty(info.Default))
				{
					AddParameterRow(info.Name, info.Default, hasExternal);
				}
				else if (WelreRio.Rest.Connection.IsRequiredParameter(info))
				{
					AddParameterRow(info.Name, string.Empty, hasExternal);
				}
			}
		}

        /// <summary>
        /// Rebuilds the lower grid. A documentation value that is not a valid URL gets a read-only
        /// text cell so it is not shown as a link, and the lower panel collapses when the list is
        /// empty.
        /// </summary>
        internal void SetAvailableParameters(IEnumerable<UserParameter> userParameters)
        {
            this.dataGridViewAvailableParameters.Rows.Clear();
            if (userParameters != null)
            {
                foreach (UserParameter userParam in userParameters)
                {
                    var row = dataGridViewAvailableParameters.Rows[dataGridViewAvailableParameters.Rows.Add()];
                    row.Cells[nameColumn.Index].Value = userParam.Name;
                    if (!DocUtils.IsValidUrl(userParam.Documentation))
                    {
                        row.Cells[documentation.Index] = new DataGridViewTextBoxCell();
                        row.Cells[documentation.Index].ReadOnly = true;
                    }
                    row.Cells[documentation.Index].Value = (userParam.Documentation ?? string.Empty).Trim();
                }
            }
            
            this.splitContainer1.Panel2Collapsed = this.dataGridViewAvailableParameters.Rows.Count == 0;
        }

        /// <summary>
        /// Compares names without trimming, unlike FindParameterRow, so ' a' and 'a' count as
        /// different names here.
        /// </summary>
        internal void AddOrUpdateParameter(string paramName, string value)
		{
			foreach (DataGridViewRow row in dataGridViewParameters.Rows)
			{
				if (!row.IsNewRow && Convert.ToString(row.Cells["colParameter"].Value) == paramName)
				{
					AssignPropertyToCell(row.Cells["colParameterValue"], value);
					return;
				}
			}

			AddParameterRow(paramName, value, false);
		}

		/// <summary>
		/// Starts editing the first named row whose value is empty and returns whether edit mode
		/// began. Returns false when every named row has a value; cells 0 and 1 are the name and
		/// value columns.
		/// </summary>
		internal bool FocusOnFirstParameterWithNoValue()
		{
			foreach (DataGridViewRow row in dataGridViewParameters.Rows)
			{
				if (row.IsNewRow) continue;

				var name = ParseValueFromCell(row.Cells[0].Value);
				var value = ParseValueFromCell(row.Cells[1].Value);
				if (name.Length > 0 && value.Length == 0)
				{
					return FocusParameter(row);
				}
			}
			return false;
		}

		/// <summary>
		/// Serves ParameterEditorInformation from the first user parameter that has the event's
		/// name. No editor setting gives None with an empty script object. A template expression is
		/// evaluated and used when it yields an object whose 'type' parses; otherwise the result is
		/// None with an empty object. A non-template setting leaves the event unchanged, and
		/// evaluation errors are shown to the user.
		/// </summary>
		internal static void LoadEditorInformation(
			WelreRio.Rest.Connection parentConnection,
			UserParameter[] userParameters,
			ParameterEditorEventArgs e)
		{
			if (parentConnection == null || userParameters == null)
				return;

			foreach (UserParameter info in userParameters)
			{
				if (info.Name == e.ParameterName)
				{
					if (info.Editor == null)
					{
						e.EditorType = EditorType.None;
						e.EditorInfo = parentConnection.Engine.Object.Construct();
						return;
					}

					try
					{
						if (WelreRio.Rest.Connection.IsTemplateExpression(info.Editor))
						{
							var result = parentConnection.EvaluateTemplate<ObjectInstance>(info.Editor, new Hashtable());
							if (result != null)
							{
								string sType = result[Consts.Type] as string;
								EditorType type;
								if (sType != null &&
									Enum.TryParse(sType, true, out type))
								{
									e.EditorType = type;
									e.EditorInfo = result;
									break;
								}
							}

							e.EditorType = EditorType.None;
							e.EditorInfo = parentConnection.Engine.Object.Construct();
						}
					}
					catch (Exception error)
					{
						UtilsUI.ShowException(error);
					}
					break;
				}
			}
		}

		public void SetVariables(string[] variables)
		{
			this._variables = variables;
		}

		/// <summary>
		/// Re-serializes XML, indented or compacted, by copying it node by node with whitespace
		/// ignored; Auto conformance also accepts fragments with several roots. Any failure returns
		/// the input unchanged, so non-XML text passes straight through.
		/// </summary>
		public static string _FormatXml(string inputString, bool indent = true)
		{
			XmlReaderSettings readerSettings = Utils.GetDefaultXmlReaderSettings();
			readerSettings.ConformanceLevel = ConformanceLevel.Auto;
			readerSettings.IgnoreWhitespace = true;

			XmlWriterSettings writerSettings = new XmlWriterSettings
			{
				ConformanceLevel = ConformanceLevel.Auto,
				OmitXmlDeclaration = true,
				Indent = indent
			};

			try
			{
				using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
				using (StringReader stringReader = new StringReader(inputString))
				using (XmlWriter writer = XmlWriter.Create(stringWriter, writerSettings))
				using (XmlReader reader = XmlReader.Create(stringReader, readerSettings))
				{
					// Read moves to the first node. WriteNode then copies that node with its
					// subtree and advances past it, which eventually reaches EOF.
					reader.Read();
					while (!reader.EOF)
					{
						writer.WriteNode(reader, false);
					}
					writer.Flush();
					return stringWriter.ToString();
				}
			}
			catch
			{
				return inputString;
			}
		}

		/// <summary>
		/// Makes the row's value cell current and selected, begins editing with all of its text
		/// selected, and returns whether edit mode started.
		/// </summary>
		bool FocusParameter(DataGridViewRow row)
		{
			dataGridViewParameters.CurrentCell = row.Cells["colParameterValue"];
			dataGridViewParameters.CurrentCell.Selected = true;
			return dataGridViewParameters.BeginEdit(true);
		}

		/// <summary>
		/// Null becomes an empty string; any other value is converted to text and trimmed.
		/// </summary>
		static string ParseValueFromCell(object cellValue)
		{
			return Convert.ToString(cellValue ?? string.Empty).Trim();
		}

		/// <summary>
		/// Adds a row. When the caches exist, it first fetches the metadata and swaps in the
		/// matching editor cell, then sets the value, so a combo cell receives that value as one of
		/// its items. Rows not marked external keep their existing tag.
		/// </summary>
		DataGridViewRow AddParameterRow(string paramName, string value, bool external)
		{
			DataGridViewRow row = dataGridViewParameters.Rows[dataGridViewParameters.Rows.Add()];
			if (this._metaParameters != null)
			{
				SetupParameterValueAsSpecialCellIfRequired(paramName);

				EditorType editorType = EditorType.None;
				ObjectInstance metaParameter;
				if (this._metaParameters.TryGetValue(paramName, out metaParameter))
				{
					string sType = metaParameter[Consts.Type] as string;
					EditorType type;
					if (sType != null &&
						Enum.TryParse(sType, true, out type))
					{
						editorType = type;
					}
				}

				// Without metadata the type stays None, and the None branch never reads
				// metaParameter.
				AssignParameterValueCellAsPerEditor(paramName, row, editorType, metaParameter);
			}

			row.Cells[0].Value = paramName;
			AssignPropertyToCell(row.Cells[1], value);
			
			row.Tag = (external) ? Consts.ExternalParamTag : row.Tag;
			return row;
		}

		/// <summary>
		/// Raises ParameterEditorInformation at most once per name, and only while both the handler
		/// and the gathered list exist. A null EditorInfo still marks the name as asked.
		/// </summary>
		void SetupParameterValueAsSpecialCellIfRequired(string paramName)
		{
			if (this._parameterEditorInformation != null && this._parametersGathered != null)
			{
				if (!this._parametersGathered.Contains(paramName))
				{
					var parameterEditorEventArgs = new ParameterEditorEventArgs(paramName);
					this._parameterEditorInformation(this, parameterEditorEventArgs);
					if (parameterEditorEventArgs.EditorInfo != null)
					{
						this._metaParameters[paramName] = parameterEditorEventArgs.EditorInfo;
					}
					this._parametersGathered.Add(paramName);
				}
			}
		}

		/// <summary>
		/// None, MList, Tree and Text get an advanced-edit cell whose "..." button leads to a
		/// dialog. List gets a flat combo, filled now from static values or later on drop-down from
		/// a function. Date gets a calendar cell that uses the metadata format and the invariant
		/// culture.
		/// </summary>
		void AssignParameterValueCellAsPerEditor(
			string paramName,
			DataGridViewRow row,
			EditorType editorType,
			ObjectInstance metaParameter)
		{
			switch (editorType)
			{
				case EditorType.None:
				case EditorType.MList:
				case EditorType.Tree:
				case EditorType.Text:
					{
						var editor = new DataGridViewAdvancedEditCell(true);
						editor.Buttons = new[] { "..." };
						row.Cells[1] = editor;
						break;
					}

				case EditorType.List:
					DataGridViewComboBoxCell comboCell = new DataGridViewComboBoxCell();
					comboCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton;
					comboCell.FlatStyle = FlatStyle.Flat;
					row.Cells[1] = comboCell;
					// Marks the combo for lazy loading when 'values' is a function; static values,
					// a string or an array, are added at once.
					_comboDependencies[paramName] = (metaParameter[Consts.Values] is FunctionInstance);
					if (!_comboDependencies[paramName])
					{
						string[] values = GetValues(metaParameter, Consts.Values, false, true);
						comboCell.Items.AddRange(values);
					}
					break;

				case EditorType.Date:
					var dateEditController = new DataGridViewCalendarCell(metaParameter[Consts.Format] as string, System.Globalization.CultureInfo.InvariantCulture);
					row.Cells[1] = dateEditController;
					break;
			}
		}

		/// <summary>
		/// Used by drop and by the Add link: reuses the row for the name or adds an empty one, then
		/// starts editing its value.
		/// </summary>
		void TestParameterForExternalValidationAndSelect(string paramName)
		{
			DataGridViewRow row = FindParameterRow(paramName) ?? AddParameterRow(paramName, string.Empty, false);
			FocusParameter(row);
		}

		/// <summary>
		/// Matches trimmed names, skips the new row, and returns the first row that matches.
		/// </summary>
		DataGridViewRow FindParameterRow(string paramName)
		{
			paramName = ParseValueFromCell(paramName);
			foreach (DataGridViewRow row in dataGridViewParameters.Rows)
			{
				if (!row.IsNewRow && ParseValueFromCell(row.Cells["colParameter"].Value) == paramName)
				{
					return row;
				}
			}
			return null;
		}

		/// <summary>
		/// Sets a cell's value and keeps the editor state in step. A missing value is first added
		/// to a combo cell's items so the combo accepts it. The open combo editor is updated too
		/// when it belongs to this cell.
		/// </summary>
		void AssignPropertyToCell(DataGridViewCell cell, object value)
		{
			DataGridViewComboBoxCell comboCell = cell as DataGridViewComboBoxCell;
			if (comboCell != null && !comboCell.Items.Contains(value))
			{
				comboCell.Items.Add(value);
				DataGridViewComboBoxEditingControl comboEditingControl;
				if ((comboEditingControl = dataGridViewParameters.EditingControl as DataGridViewComboBoxEditingControl) != null && (object)comboCell == (object)_comboCell)
				{
					comboEditingControl.EditingControlFormattedValue = value;
				}
			}

			if (cell.Value == null || !cell.Value.Equals(value))
			{
				cell.Value = value;
				// During a user edit, each parameter named in 'depends' (a string, an array or a
				// function result) is emptied and its combo items cleared. Because the same method
				// is called for it, its own dependents are cleared in turn.
				if (_bUserEdit)
				{
					// Collect dependent parameters.
					var parameterName = Convert.ToString(dataGridViewParameters.Rows[cell.RowIndex].Cells["colParameter"].Value).Trim();
					ObjectInstance pInfo;
					if (this._metaParameters.TryGetValue(parameterName, out pInfo))
					{
						string[] dependencies = GetValues(pInfo, Consts.Depends, true, true);
						foreach (string dependency in dependencies)
						{
							var row = FindParameterRow(dependency);
							if (row != null)
							{
								DataGridViewCell dependentCell = row.Cells["colParameterValue"];

								// Prepare the cell for the value update.
								DataGridViewComboBoxCell comboCell2 = dependentCell as DataGridViewComboBoxCell;
								if (comboCell2 != null)
									comboCell2.Items.Clear();

								// Set the default empty value.
								AssignPropertyToCell(dependentCell, string.Empty);
							}

							// Lists that depend on the changed parameter are marked to reload on
							// their next drop-down, whether or not they have a row.
							if (this._comboDependencies.ContainsKey(dependency))
							{
								this._comboDependencies[dependency] = true;
							}
						}
					}
				}
			}

			// When this cell is the one being edited, its editing control is refreshed so it shows
			// the assigned value instead of its stale text.
			if (dataGridViewParameters.IsCurrentCellInEditMode && (object)this.dataGridViewParameters.CurrentCell == (object)cell)
			{
				IDataGridViewEditingControl advControl;
				if ((advControl = dataGridViewParameters.EditingControl as IDataGridViewEditingControl) != null)
				{
					advControl.EditingControlFormattedValue = value;
				}
			}
		}

		/// <summary>
		/// Reads valuesProperty from the metadata. A function is called, with the metadata as
		/// 'this' and valuesParam as arguments, only when callFunction is true; it runs under a
		/// wait cursor and shows any error. A string or array is used only when arrayToStrings is
		/// true. A string splits on Utils.CharFromChar10 with empty entries dropped, an array
		/// becomes its elements as text, and anything else gives an empty array.
		/// </summary>
		static string[] GetValues(ObjectInstance pInfo, string valuesProperty, bool callFunction, bool arrayToStrings, object[] valuesParam = null)
		{
			object who = pInfo[valuesProperty];
			object vals = null;

			FunctionInstance function = who as FunctionInstance;
			if (function != null)
			{
				using (new WaitCursor())
				{
					try
					{
						if (callFunction)
							vals = function.Call(pInfo, valuesParam);
					}
					catch (Exception error)
					{
						UtilsUI.ShowException(error);
					}
				}
			}
			else if (who is string || who is ArrayInstance)
			{
				if (arrayToStrings)
					vals = who;
			}

			string str;
			if ((str = vals as string) != null)
				return str.Split(new[] { Utils.CharFromChar10 }, StringSplitOptions.RemoveEmptyEntries);
			ArrayInstance arr;
			if ((arr = vals as ArrayInstance) != null)
			{
				try
				{
					var list = new ArrayList();
					foreach (var val in arr.ElementValues)
					{
						list.Add(Convert.ToString(val));
					}
					return (string[])list.ToArray(typeof(string));
				}
				catch (Exception error)
				{
					UtilsUI.ShowException(error);
				}
			}
			
			return new string[0];
		}

		/// <summary>
		/// Paints the background, border and selection normally, then draws the tokens inside the
		/// cell less a 2-pixel margin. Variables are drawn in dark blue and other text in the
		/// normal or selected fore colour.
		/// </summary>
		void PaintMultilineTokenString(DataGridViewCellPaintingEventArgs e, string value)
		{
			var parts = (e.PaintParts & ~DataGridViewPaintParts.ContentForeground);
			e.Paint(e.CellBounds, parts);

			var textBounds = e.CellBounds;
			textBounds.Inflate(-2, -2);

			var defaultColor = (e.State & DataGridViewElementStates.Selected) != 0 ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor;

			var location = new PointF(textBounds.Left, textBounds.Top);
			foreach (var token in VariablesTokenizer.EnumerateVariableTokens(value))
			{
				var tokenColor = token.IsVariable ? Color.DarkBlue : defaultColor;
				PaintTokenMultiline(e.Graphics, textBounds, e.CellStyle.Font, ref location, token, tokenColor);
			}
		}

		/// <summary>
		/// Draws one token from the shared location, moving X right after each piece and wrapping
		/// to the left edge one font height lower at each line break, so the next token continues
		/// where this one ended. '\r\n' counts as one break: for 'a\r\nb', 'a' is drawn, start
		/// jumps from 1 to 3, and 'b' goes on the next line.
		/// </summary>
		void PaintTokenMultiline(Graphics graphics, Rectangle bounds, Font font, ref PointF location, VariablesTokenizer.VariableToken token, Color color)
		{
			var text = token.Text ?? string.Empty;
			const TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.NoPadding;

			int start = 0;
			// Start can equal the text length after a trailing break; that final empty line draws
			// nothing.
			while (start <= text.Length)
			{
				int newLineIndex = text.IndexOfAny(new[] { '\r', '\n' }, start);
				string line = newLineIndex >= 0 ? text.Substring(start, newLineIndex - start) : text.Substring(start);

				if (line.Length > 0)
				{
					var measure = TextRenderer.MeasureText(graphics, line, font, new Size(int.MaxValue, int.MaxValue), flags);
					TextRenderer.DrawText(graphics, line, font, new Point((int)location.X, (int)location.Y), color, flags);
					location.X += measure.Width;
				}

				if (newLineIndex < 0)
					break;

				location.X = bounds.Left;
				location.Y += font.Height;

				start = newLineIndex + 1;
				if (((newLineIndex + 1) < text.Length) && text[newLineIndex] == '\r' && text[newLineIndex + 1] == '\n')
					++start;
			}
		}

		/// <summary>
		/// Only Ctrl on its own, without Shift or Alt, triggers the clipboard actions.
		/// </summary>
		void dataGridViewParameters_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Modifiers != Keys.Control) return;

			switch (e.KeyCode)
			{
				case Keys.C:
					copyToolStripMenuItem_Click(null, null);
					break;
				case Keys.V:
					pasteToolStripMenuItem_Click(null, null);
					break;
				case Keys.X:
					cutToolStripMenuItem_Click(null, null);
					break;
			}
		}

		/// <summary>
		/// Entering a value cell records the parameter name and its combo or calendar cell, then
		/// opens the editor at once without selecting text and opens the user-edit window.
		/// _comboCell is reset first so a combo from an earlier cell is not reused.
		/// </summary>
		void dataGridViewParameters_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			_comboCell = null;
			if (e.ColumnIndex != 1) return;

			_editing = Convert.ToString(dataGridViewParameters.Rows[e.RowIndex].Cells[0].Value).Trim();
			DataGridViewCell cell = dataGridViewParameters.Rows[e.RowIndex].Cells[e.ColumnIndex];

			DataGridViewComboBoxCell comboCell = cell as DataGridViewComboBoxCell;
			if (comboCell != null)
			{
				_comboCell = comboCell;
			}
			else
			{
				DataGridViewCalendarCell calendarCell = cell as DataGridViewCalendarCell;
				if (calendarCell != null)
					_calendarCell = calendarCell;
			}

			((DataGridView)sender).BeginEdit(false);
			_bUserEdit = true;
		}

		/// <summary>
		/// Clears any selection that lands on a Remove link cell, then forwards the event to
		/// SelectionChanged subscribers.
		/// </summary>
		void dataGridViewParameters_SelectionChanged(object sender, EventArgs e)
		{
			if (dataGridViewParameters.SelectedCells.Count > 0 &&
				dataGridViewParameters.SelectedCells[0].OwningColumn == colActionValue)
			{
				dataGridViewParameters.ClearSelection();
			}

			if (_selectionChanged != null)
				_selectionChanged(this, new EventArgs());
		}

		/// <summary>
		/// The combo editor allows typed text and sorts its items, restoring the selected item
		/// after sorting, and hooks the drop-down that loads function-backed values. The calendar
		/// editor takes its format from the edited parameter's metadata.
		/// </summary>
		void dataGridViewParameters_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			ComboBox comboBox = e.Control as ComboBox;
			if (comboBox != null)
			{
				comboBox.DropDownStyle = ComboBoxStyle.DropDown;
				object selected = comboBox.SelectedItem;
				comboBox.Sorted = true;
				comboBox.SelectedItem = selected;
				comboBox.DropDown += ComboBox_DropDown;
				return;
			}

			CalendarEditingControl calendar = e.Control as CalendarEditingControl;
			if (calendar != null)
			{
				ObjectInstance pInfo = _metaParameters[_editing];
				calendar.StringFormat = pInfo[Consts.Format] as string;
				calendar.CultureInfo = CultureInfo.InvariantCulture;
			}
		}

		/// <summary>
		/// Passes the typed value through AssignPropertyToCell while the edit window is still open,
		/// so a typed combo entry becomes an item and dependent parameters are cleared.
		/// </summary>
		void dataGridViewParameters_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			AssignPropertyToCell(dataGridViewParameters.Rows[e.RowIndex].Cells[e.ColumnIndex], e.FormattedValue);
		}

		/// <summary>
		/// Only AdvancedEditCellEventArgs, raised by the "..." button, opens a dialog. The current
		/// value is read from the open editor if there is one, otherwise from the cell, and the
		/// result is written back the same way. Tree metadata opens the tree dialog, and mlist
		/// opens the multi-select dialog with comma-joined values from a function or a static list.
		/// </summary>
		void dataGridViewParameters_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex != 1) return;
			if (!(e is AdvancedEditCellEventArgs)) return;
			_editing = Convert.ToString(dataGridViewParameters.Rows[e.RowIndex].Cells[0].Value).Trim();

			string currentValue;
			if (dataGridViewParameters.EditingControl != null)
				currentValue = Convert.ToString(((IDataGridViewEditingControl)dataGridViewParameters.EditingControl).EditingControlFormattedValue).Trim();
			else
				currentValue = Convert.ToString(dataGridViewParameters.CurrentCell.Value).Trim();

			bool handled = false;
			ObjectInstance pInfo;
			if (_metaParameters.TryGetValue(_editing, out pInfo))
			{
				string type = pInfo[Consts.Type] as string;
				if (type != null)
					type = type.ToLower();

				if (type == Consts.Tree)
				{
					TreeSelectionDlg dlg = new TreeSelectionDlg(pInfo[Consts.Title] as string, pInfo[Consts.Description] as string, currentValue);
					dlg.LoadChildren += TreeSelectionDlg_LoadChildren;
					dlg.ValidateNode += TreeSelectionDlg_ValidateNode;
					dlg.StartPosition = FormStartPosition.CenterParent;
					if (dlg.ShowDialog(this) == DialogResult.OK)
					{
						if (dataGridViewParameters.EditingControl != null)
							((IDataGridViewEditingControl)dataGridViewParameters.EditingControl).EditingControlFormattedValue = dlg.SelectedPath;
						else
							dataGridViewParameters.CurrentCell.Value = dlg.SelectedPath;
					}
					handled = true;
				}
				else if (type == Consts.MList)
				{
					string[] values;
					if (pInfo[Consts.Values] is FunctionInstance)
					{
						var args = new EditorParametersEventArgs(_editing);
						_loadParametersInformation(this, args);
						values = GetValues(_metaParameters[_editing], Consts.Values, true, false, new object[] { args.Resource, args.Parameters });
					}
					else
					{
						values = GetValues(pInfo, Consts.Values, false, true);
					}

					MultipleListSelectionDlg dlg = new MultipleListSelectionDlg();
					dlg.Init(values, currentValue, Consts.MListSeparator);
					dlg.StartPosition = FormStartPosition.CenterParent;
					if (dlg.ShowDialog(this) == DialogResult.OK)
					{
						if (dataGridViewParameters.EditingControl != null)
							((IDataGridViewEditingControl)dataGridViewParameters.EditingControl).EditingControlFormattedValue = dlg.Value;
						else
							dataGridViewParameters.CurrentCell.Value = dlg.Value;
					}
					handled = true;
				}
			}

			if (handled) return;

			// Falls back to the text dialog. An 'xml' format pretty-prints the value for editing
			// and compacts the result on OK, and unparsable XML passes through as typed.
			using (TextDlg dlg = new TextDlg())
			{
				dlg.Text = string.Format(Res.Common.SpecifyParameter_1P, _editing);

				string format = string.Empty;
				if (pInfo != null)
				{
					string pFormat = pInfo[Consts.Format] as string;
					if (pFormat != null)
					{
						format = pFormat.ToLower();
						dlg.Format = format;
					}
				}

				if (format == Consts.Xml)
					dlg.TextResult = _FormatXml(currentValue, true);
				else
					dlg.TextResult = currentValue;

				dlg.Variables = _variables;
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					string result = dlg.TextResult;
					if (format == Consts.Xml)
						result = _FormatXml(result, false);

					if (dataGridViewParameters.EditingControl != null)
						((IDataGridViewEditingControl)dataGridViewParameters.EditingControl).EditingControlFormattedValue = result;
					else
						dataGridViewParameters.CurrentCell.Value = result;
				}
			}
		}

		/// <summary>
		/// Loads function-backed items only while the flag is set, adding values missing from both
		/// the cell and the editor combo, then clears the flag so later drop-downs reuse those
		/// items. Sorting is reapplied with the selected item kept.
		/// </summary>
		void ComboBox_DropDown(object sender, EventArgs e)
		{
			if (_loadParametersInformation == null || _comboCell == null || !_comboDependencies[_editing])
				return;

			ComboBox comboBox = sender as ComboBox;
			var args = new EditorParametersEventArgs(_editing);
			_loadParametersInformation(this, args);

			foreach (string value in GetValues(_metaParameters[_editing], Consts.Values, true, false, new object[] { args.Resource, args.Parameters }))
			{
				if (!_comboCell.Items.Contains(value))
				{
					_comboCell.Items.Add(value);
					comboBox.Items.Add(value);
				}
			}

			_comboDependencies[_editing] = false;
			object selected = comboBox.SelectedItem;
			comboBox.Sorted = true;
			comboBox.SelectedItem = selected;
			comboBox.DropDown += ComboBox_DropDown;
		}

		/// <summary>
		/// Supplies tree children on demand; the values function receives the resource, the
		/// parameters and the parent node.
		/// </summary>
		void TreeSelectionDlg_LoadChildren(object sender, TreeSelectionDlg.NodeChildrenEventArgs e)
		{
			if (_loadParametersInformation == null) return;

			var args = new EditorParametersEventArgs(_editing);
			_loadParametersInformation(this, args);
			e.Values = GetValues(_metaParameters[_editing], Consts.Values, true, false, new object[] { args.Resource, args.Parameters, e.Parent });
		}

		/// <summary>
		/// A node is valid only when the 'selectionValid' function returns the boolean true;
		/// without a validator, IsValid keeps its default.
		/// </summary>
		void TreeSelectionDlg_ValidateNode(object sender, TreeSelectionDlg.NodeValidEventArgs e)
		{
			FunctionInstance validator = _metaParameters[_editing][Consts.SelectionValid] as FunctionInstance;
			if (validator != null)
			{
				object result = validator.Call(null, new object[] { e.Value });
				e.IsValid = result is bool && (bool)result;
			}
		}

		/// <summary>
		/// Copies first, then removes the selected rows; any row that cannot be removed, such as
		/// the new row, is skipped. With only cells selected, each cell is emptied through
		/// AssignPropertyToCell so combo and dependency handling still apply.
		/// </summary>
		void cutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			copyToolStripMenuItem_Click(sender, e);

			if (dataGridViewParameters.SelectedRows.Count > 0)
			{
				foreach (DataGridViewRow row in dataGridViewParameters.SelectedRows)
				{
					try
					{
						dataGridViewParameters.Rows.Remove(row);
					}
					catch
					{
					}
				}
			}
			else if (dataGridViewParameters.SelectedCells.Count > 0)
			{
				foreach (DataGridViewCell cell in dataGridViewParameters.SelectedCells)
				{
					AssignPropertyToCell(cell, string.Empty);
				}
			}
		}

		void copyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			DataObject content = dataGridViewParameters.GetClipboardContent();
			if (content != null)
				Clipboard.SetDataObject(content);
		}

		/// <summary>
		/// Inserts one row per clipboard line at the current row, or at the top, with tab-separated
		/// fields filling cells left to right. Empty fields are dropped, so 'a\t\tb' puts a and b
		/// in the first two cells.
		/// </summary>
		void pasteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			int index = dataGridViewParameters.CurrentRow != null ? dataGridViewParameters.CurrentRow.Index : 0;
			foreach (string line in Clipboard.GetText().Split(new string[] { Utils.CharFromChar10 }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] cells = line.Split(new string[] { "\t" }, StringSplitOptions.RemoveEmptyEntries);
				dataGridViewParameters.Rows.Insert(index, (object[])cells);
				index++;
			}
		}

		/// <summary>
		/// Shows every drag as a copy; DragDrop then ignores data that is not a string.
		/// </summary>
		void dataGridViewParameters_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Copy;
		}

		void dataGridViewParameters_DragDrop(object sender, DragEventArgs e)
		{
			if (!e.Data.GetDataPresent(typeof(string))) return;

			string paramName = (string)e.Data.GetData(typeof(string));
			TestParameterForExternalValidationAndSelect(paramName);
		}

		/// <summary>
		/// The Remove link deletes its row, except on the new row.
		/// </summary>
		void dataGridViewParameters_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0) return;

			if (e.ColumnIndex == colActionValue.Index && !dataGridViewParameters.Rows[e.RowIndex].IsNewRow)
				dataGridViewParameters.Rows.RemoveAt(e.RowIndex);
		}

		/// <summary>
		/// Closes the edit window. When a name was edited, it rebuilds the value cell for that
		/// name's editor and copies the old value across. EndEditParametersInformation is raised
		/// after every edit.
		/// </summary>
		void dataGridViewParameters_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			_comboCell = null;
			_calendarCell = null;
			_editing = null;
			_bUserEdit = false;

			if (e.ColumnIndex == 0)
			{
				DataGridViewRow row = dataGridViewParameters.Rows[e.RowIndex];
				string paramName = Convert.ToString(row.Cells[e.ColumnIndex].Value).Trim();
				DataGridViewCell valueCell = row.Cells[1];

				EditorType editorType = EditorType.None;
				SetupParameterValueAsSpecialCellIfRequired(paramName);

				ObjectInstance metaParameter;
				if (_metaParameters.TryGetValue(paramName, out metaParameter))
				{
					string sType = metaParameter[Consts.Type] as string;
					EditorType type;
					if (sType != null &&
						Enum.TryParse(sType, true, out type))
					{
						editorType = type;
					}
				}

				AssignParameterValueCellAsPerEditor(paramName, row, editorType, metaParameter);
				// valueCell still points at the replaced cell, so its value survives the swap.
				row.Cells[1].Value = valueCell.Value;
			}

			_endEditParametersInformation(this, new EditorParametersEventArgs(null));
		}

		/// <summary>
		/// Pressing on a name starts a drag that carries the name as a string, which the upper
		/// grid's DragDrop accepts.
		/// </summary>
		void dataGridViewAvailableParameters_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.RowIndex < 0) return;

			if (e.ColumnIndex == nameColumn.Index)
			{
				string paramName = dataGridViewAvailableParameters[nameColumn.Index, e.RowIndex].Value.ToString();
				dataGridViewAvailableParameters.DoDragDrop(paramName, DragDropEffects.Copy);
			}
		}

		/// <summary>
		/// A documentation cell opens only while it is a link cell with text, which
		/// SetAvailableParameters keeps only for valid URLs. The Add link adds the parameter or
		/// focuses its existing row.
		/// </summary>
		void dataGridViewAvailableParameters_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0) return;

			if (e.ColumnIndex == documentation.Index)
			{
				DataGridViewCell cell = dataGridViewAvailableParameters[e.ColumnIndex, e.RowIndex];
				string url = ParseValueFromCell(cell.Value);
				if (cell is DataGridViewLinkCell && url.Length > 0)
				{
					Process.Start(url);
				}
			}
			else if (e.ColumnIndex == addColumn.Index)
			{
				DataGridViewCell nameCell = dataGridViewAvailableParameters[nameColumn.Index, e.RowIndex];
				TestParameterForExternalValidationAndSelect(ParseValueFromCell(nameCell.Value));
			}
		}

		/// <summary>
		/// Clears any selection that lands on an Add link cell; this event is not forwarded.
		/// </summary>
		void dataGridViewAvailableParameters_SelectionChanged(object sender, EventArgs e)
		{
			if (dataGridViewAvailableParameters.SelectedCells.Count > 0 &&
				dataGridViewAvailableParameters.SelectedCells[0].OwningColumn == addColumn)
			{
				dataGridViewAvailableParameters.ClearSelection();
			}
		}

		/// <summary>
		/// The designer container owns the context menu, so disposing it also releases the menu.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds both grids inside a horizontal split container. The upper grid accepts drops, has
		/// name, value and Remove columns, single selection and the cut/copy/paste menu. The lower
		/// grid is read-only, with Add, name and documentation columns and no user-added rows.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			DataGridViewCellStyle addColumnCellStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle actionCellStyle = new DataGridViewCellStyle();
			this.contextMenuStrip = new ContextMenuStrip(this.components);
			this.cutToolStripMenuItem = new ToolStripMenuItem();
			this.copyToolStripMenuItem = new ToolStripMenuItem();
			this.pasteToolStripMenuItem = new ToolStripMenuItem();
			this.splitContainer1 = new SplitContainer();
			this.labelParameters = new Label();
			this.dataGridViewParameters = new DataGridView();
			this.labelAvailableParameters = new Label();
			this.dataGridViewAvailableParameters = new DataGridView();
			this.addColumn = new DataGridViewLinkColumn();
			this.nameColumn = new DataGridViewTextBoxColumn();
			this.documentation = new DataGridViewLinkColumn();
			this.colParameter = new DataGridViewTextBoxColumn();
			this.colParameterValue = new DataGridViewTextBoxColumn();
			this.colActionValue = new DataGridViewLinkColumn();
			this.contextMenuStrip.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((ISupportInitialize)this.dataGridViewParameters).BeginInit();
			((ISupportInitialize)this.dataGridViewAvailableParameters).BeginInit();
			this.SuspendLayout();
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange(new ToolStripItem[] {
				this.cutToolStripMenuItem,
				this.copyToolStripMenuItem,
				this.pasteToolStripMenuItem});
			this.contextMenuStrip.Name = "contextMenuStrip";
			this.contextMenuStrip.Size = new Size(103, 70);
			// 
			// cutToolStripMenuItem
			// 
			this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
			this.cutToolStripMenuItem.Size = new Size(102, 22);
			this.cutToolStripMenuItem.Text = "Cut";
			this.cutToolStripMenuItem.Click += new EventHandler(this.cutToolStripMenuItem_Click);
			// 
			// copyToolStripMenuItem
			// 
			this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
			this.copyToolStripMenuItem.Size = new Size(102, 22);
			this.copyToolStripMenuItem.Text = "Copy";
			this.copyToolStripMenuItem.Click += new EventHandler(this.copyToolStripMenuItem_Click);
			// 
			// pasteToolStripMenuItem
			// 
			this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
			this.pasteToolStripMenuItem.Size = new Size(102, 22);
			this.pasteToolStripMenuItem.Text = "Paste";
			this.pasteToolStripMenuItem.Click += new EventHandler(this.pasteToolStripMenuItem_Click);
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = DockStyle.Fill;
			this.splitContainer1.Location = new Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = Orientation.Horizontal;
			this.splitContainer1.Panel1.Controls.Add(this.labelParameters);
			this.splitContainer1.Panel1.Controls.Add(this.dataGridViewParameters);
			this.splitContainer1.Panel2.Controls.Add(this.labelAvailableParameters);
			this.splitContainer1.Panel2.Controls.Add(this.dataGridViewAvailableParameters);
			this.splitContainer1.Size = new Size(540, 316);
			this.splitContainer1.SplitterDistance = 139;
			this.splitContainer1.TabIndex = 15;
			// 
			// labelParameters
			// 
			this.labelParameters.AutoSize = true;
			this.labelParameters.Location = new Point(0, 0);
			this.labelParameters.Name = "labelParameters";
			this.labelParameters.Size = new Size(63, 13);
			this.labelParameters.TabIndex = 19;
			this.labelParameters.Text = "Parameters:";
			// 
			// dataGridViewParameters
			// 
			this.dataGridViewParameters.AllowDrop = true;
			this.dataGridViewParameters.AllowUserToResizeRows = false;
			this.dataGridViewParameters.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.dataGridViewParameters.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewParameters.Columns.AddRange(new DataGridViewColumn[] {
				this.colParameter,
				this.colParameterValue,
				this.colActionValue});
			this.dataGridViewParameters.ContextMenuStrip = this.contextMenuStrip;
			this.dataGridViewParameters.Location = new Point(0, 10);
			this.dataGridViewParameters.MultiSelect = false;
			this.dataGridViewParameters.Name = "dataGridViewParameters";
			this.dataGridViewParameters.Size = new Size(540, 130);
			this.dataGridViewParameters.TabIndex = 16;
			this.dataGridViewParameters.CellContentClick += new DataGridViewCellEventHandler(this.dataGridViewParameters_CellContentClick);
			this.dataGridViewParameters.CellEnter += new DataGridViewCellEventHandler(this.dataGridViewParameters_CellEnter);
			this.dataGridViewParameters.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.dataGridViewParameters_EditingControlShowing);
			this.dataGridViewParameters.CellValidating += new DataGridViewCellValidatingEventHandler(this.dataGridViewParameters_CellValidating);
			this.dataGridViewParameters.CellContentDoubleClick += new DataGridViewCellEventHandler(this.dataGridViewParameters_CellContentDoubleClick);
			this.dataGridViewParameters.CellEndEdit += new DataGridViewCellEventHandler(this.dataGridViewParameters_CellEndEdit);
			this.dataGridViewParameters.DragDrop += new DragEventHandler(this.dataGridViewParameters_DragDrop);
			this.dataGridViewParameters.DragEnter += new DragEventHandler(this.dataGridViewParameters_DragEnter);
			this.dataGridViewParameters.KeyDown += new KeyEventHandler(this.dataGridViewParameters_KeyDown);
			this.dataGridViewParameters.SelectionChanged += new EventHandler(this.dataGridViewParameters_SelectionChanged);
			// 
			// labelAvailableParameters
			// 
			this.labelAvailableParameters.AutoSize = true;
			this.labelAvailableParameters.Location = new Point(0, 0);
			this.labelAvailableParameters.Name = "labelAvailableParameters";
			this.labelAvailableParameters.Size = new Size(108, 13);
			this.labelAvailableParameters.TabIndex = 18;
			this.labelAvailableParameters.Text = "Available parameters:";
			// 
			// dataGridViewAvailableParameters
			// 
			this.dataGridViewAvailableParameters.AllowUserToAddRows = false;
			this.dataGridViewAvailableParameters.AllowUserToDeleteRows = false;
			this.dataGridViewAvailableParameters.AllowUserToResizeRows = false;
			this.dataGridViewAvailableParameters.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.dataGridViewAvailableParameters.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewAvailableParameters.Columns.AddRange(new DataGridViewColumn[] {
				this.addColumn,
				this.nameColumn,
				this.documentation});
			this.dataGridViewAvailableParameters.Location = new Point(0, 10);
			this.dataGridViewAvailableParameters.MultiSelect = false;
			this.dataGridViewAvailableParameters.Name = "dataGridViewAvailableParameters";
			this.dataGridViewAvailableParameters.RowHeadersVisible = false;
			this.dataGridViewAvailableParameters.SelectionMode = DataGridViewSelectionMode.CellSelect;
			this.dataGridViewAvailableParameters.Size = new Size(540, 163);
			this.dataGridViewAvailableParameters.TabIndex = 17;
			this.dataGridViewAvailableParameters.CellContentClick += new DataGridViewCellEventHandler(this.dataGridViewAvailableParameters_CellContentClick);
			this.dataGridViewAvailableParameters.CellMouseDown += new DataGridViewCellMouseEventHandler(this.dataGridViewAvailableParameters_CellMouseDown);
			this.dataGridViewAvailableParameters.SelectionChanged += new EventHandler(this.dataGridViewAvailableParameters_SelectionChanged);
			// 
			// addColumn
			// 
			this.addColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			addColumnCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.addColumn.DefaultCellStyle = addColumnCellStyle;
			this.addColumn.Frozen = true;
			this.addColumn.HeaderText = string.Empty;
			this.addColumn.LinkBehavior = LinkBehavior.NeverUnderline;
			this.addColumn.MinimumWidth = 40;
			this.addColumn.Name = "addColumn";
			this.addColumn.ReadOnly = true;
			this.addColumn.Resizable = DataGridViewTriState.False;
			this.addColumn.Text = "Add";
			this.addColumn.TrackVisitedState = false;
			this.addColumn.UseColumnTextForLinkValue = true;
			this.addColumn.Width = 40;
			// 
			// nameColumn
			// 
			this.nameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			this.nameColumn.Frozen = true;
			this.nameColumn.HeaderText = "Parameter";
			this.nameColumn.Name = "nameColumn";
			this.nameColumn.ReadOnly = true;
			this.nameColumn.Width = 60;
			// 
			// documentation
			// 
			this.documentation.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.documentation.HeaderText = "Documentation";
			this.documentation.Name = "documentation";
			this.documentation.ReadOnly = true;
			// 
			// colParameter
			// 
			this.colParameter.Frozen = true;
			this.colParameter.HeaderText = "Parameter";
			this.colParameter.Name = "colParameter";
			this.colParameter.Width = 120;
			// 
			// colParameterValue
			// 
			this.colParameterValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.colParameterValue.HeaderText = "Value";
			this.colParameterValue.Name = "colParameterValue";
			// 
			// colActionValue
			// 
			actionCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.colActionValue.DefaultCellStyle = actionCellStyle;
			this.colActionValue.HeaderText = string.Empty;
			this.colActionValue.LinkColor = Color.FromArgb(192, 0, 0);
			this.colActionValue.MinimumWidth = 50;
			this.colActionValue.Name = "colActionValue";
			this.colActionValue.ReadOnly = true;
			this.colActionValue.Resizable = DataGridViewTriState.False;
			this.colActionValue.Text = "Remove";
			this.colActionValue.ToolTipText = "Remove parameter";
			this.colActionValue.TrackVisitedState = false;
			this.colActionValue.UseColumnTextForLinkValue = true;
			this.colActionValue.Width = 50;
			// 
			// ParametersUserControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Name = "ParametersUserControl";
			this.Size = new Size(540, 316);
			this.contextMenuStrip.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.PerformLayout();
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.Panel2.PerformLayout();
			this.splitContainer1.ResumeLayout(false);
			((ISupportInitialize)this.dataGridViewParameters).EndInit();
			((ISupportInitialize)this.dataGridViewAvailableParameters).EndInit();
			this.ResumeLayout(false);
		}
	}
}
