/*
 * Provides a dialog for writing one template expression in an edit box, with a tree of variables
 * under a fixed "Variables" root node. Dragging or double-clicking a variable inserts its name
 * followed by "}", and selecting a variable shows its description. When the dialog is shown, an
 * empty expression is seeded with "{{=}}". The optional "Init from Sample..." button parses pasted
 * JSON and searches it for a row lookup built on "Response:". That search recognizes structure by
 * matching JSON keys or string values against the Fields list, so Fields must be set before the
 * button is used.
 */
#region Using Directives

using LitJson;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using WelreRio.Rest.Configuration;

#endregion

namespace WelreRio.SqlServer.SSIS
{
	public class TemplateExpressionBuilderForm : Form
	{
		/// <summary>
		/// The variable that holds the exception in an error-handling template; ExpressionTextBox
		/// always offers it.
		/// </summary>
		public const string CException = "Exception:";

		#region Private Fields

		/// <summary>
		/// Static, so it is shared by every instance of the form: the last sample accepted is
		/// offered again the next time any builder opens in the same process.
		/// </summary>
		private static string InitSampleJson = string.Empty;

		/// <summary>
		/// Field names that the sample detection treats as known; ContainsFields reads this list.
		/// </summary>
		private List<string> m_fields;

		private IContainer components = null;
		private EditBox m_editBox;
		private Button m_cancelBtn;
		private Button m_okBtn;
		private TreeView m_treeView;
		private Label m_expressionLbl;
		private GroupBox m_descriptionGroupBox;
		private Label m_expressionVariablesLbl;
		private Button m_helpBtn;
		private ToolTip m_toolTip;
		private Button m_initSampleBtn;

		#endregion

		#region Public Properties

		/// <summary>
		/// Reads back as empty when the tokenizer judges the edit box text an empty template
		/// expression, so an untouched "{{=}}" seed yields ""; the setter stores the text
		/// unchanged.
		/// </summary>
		[ReadOnly(true)]
		public string Expression
		{
			get { return DotJsTemplatesTokenizer.IsEmptyTemplateExpression(m_editBox.Text) ? string.Empty : m_editBox.Text; }

			set { m_editBox.Text = value; }
		}

		/// <summary>
		/// Appends each name under the root node without clearing, so setting it twice lists
		/// variables twice.
		/// </summary>
		public string[] TemplateVariables
		{
			set
			{
				foreach (string variable in value)
					m_treeView.Nodes[0].Nodes.Add(variable);
			}
		}

		/// <summary>
		/// The designer starts the button hidden, so callers opt in through this property.
		/// </summary>
		public bool ShowInitSampleButton { get { return m_initSampleBtn.Visible; } set { m_initSampleBtn.Visible = value; } }

		public List<string> Fields { get { return m_fields; } set { m_fields = value; } }

		#endregion

		public TemplateExpressionBuilderForm()
		{
			InitializeComponent();

			// Clears the designer's "Variable description" placeholder until a node is selected.
			m_expressionVariablesLbl.Text = string.Empty;
			m_treeView.Nodes[0].Expand();
		}

		#region Private Static Methods

		private void m_treeView_ItemDrag(object sender, ItemDragEventArgs args)
		{
			// The root node is only a heading, so dragging it starts nothing.
			if (args.Item == m_treeView.Nodes[0])
				return;

			// A node "Item:" is dropped as "Item:}"; focus moves to the end of the inserted text
			// only when the target accepted the drop.
			string text = ((TreeNode) args.Item).Text + "}";

			if (DoDragDrop(text, DragDropEffects.Copy | DragDropEffects.Move) != DragDropEffects.None)
				m_editBox.FocusAtEndOfSelection();
		}

		private void m_treeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs args)
		{
			// Only the root node has no parent; double-clicking it inserts nothing.
			if (args.Node.Parent == null)
				return;

			m_editBox.InsertText(args.Node.Text + "}");
			m_editBox.Focus();
		}

		private void m_treeView_AfterSelect(object sender, TreeViewEventArgs args)
		{
			// Names that GetVarDescription does not know give an empty description after the
			// prefix.
			m_expressionVariablesLbl.Text = "Description: " + GetVarDescription(args.Node.Text);
		}

		private void m_okBtn_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void TemplateExpressionBuilderForm_Shown(object sender, EventArgs e)
		{
			// Column 3 places the caret after "{{=", between "=" and "}}"; otherwise the caret
			// goes to the end of the first line, split at either CR or LF.
			if (Expression.Length == 0)
			{
				m_editBox.Text = "{{=}}";
				m_editBox.Caret.Position.X = 3;
			}
			else
			{
				string firstLine = Expression.Split(new char[] { '\r', '\n' }).FirstOrDefault() ?? string.Empty;
				m_editBox.Caret.Position.X = firstLine.Length;
			}

			m_editBox.AdjustToolbar();
			m_editBox.Focus();
		}

		private void TemplateExpressionBuilderForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			btn_WelreRioHelp_OnClick(null, null);
		}

		private static string GetVarDescription(string item)
		{
			switch (item)
			{
				case "Connection:":		return Res.CustomRestConfig.ConnectionRef;
				case "Item:":			return Res.CustomRestConfig.ItemRef;
				case "Batch:":			return Res.CustomRestConfig.BatchRef;
				case "Response:":		return Res.CustomRestConfig.ResponseRef;
				case "Token:":			return Res.CustomRestConfig.TokenRef;
				case "Resource:":		return Res.CustomRestConfig.ResourceRef;
				case "Request:":		return Res.CustomRestConfig.RequestRef;
				case "Parameters:":		return Res.CustomRestConfig.ParametersRef;
				case "Value:":			return Res.CustomRestConfig.ValueRef;
				case "Value@Parent:":	return Res.CustomRestConfig.ValueParentRef;
				case "Field:":			return Res.CustomRestConfig.FieldRef;
				default:				return string.Empty;
			}
		}

		private void btn_WelreRioHelp_OnClick(object sender, EventArgs e)
		{
			UtilsUI.OpenProductHelpTopicOnline("AddTemplateConfiguration");
		}

		/// <summary>
		/// Scaling runs after the base load so it applies to the fully created controls.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			HighDpiHelper.ScaleByDpi(this);
		}

		/// <summary>
		/// Tab and Shift+Tab pressed in the edit box or one of its child controls move focus to the
		/// next or previous tab stop, wrapping around, and are consumed by returning true instead
		/// of reaching the editor.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if ((msg.Msg == Win32.WM_KEYDOWN || msg.Msg == Win32.WM_SYSKEYDOWN) &&
				(ActiveControl == m_editBox || ActiveControl.Parent == m_editBox))
				if (keyData == (Keys.Shift | Keys.Tab))
				{
					SelectNextControl(m_editBox, forward: false, tabStopOnly: true, nested: true, wrap: true);
					return true;
				}
				else if (keyData == Keys.Tab)
				{
					SelectNextControl(m_editBox, forward: true, tabStopOnly: true, nested: true, wrap: true);
					return true;
				}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// The text box is pre-filled with the last accepted sample; the sample is stored and
		/// applied only when the user clicks OK.
		/// </summary>
		private void btn_InitSample_OnClick(object sender, EventArgs e)
		{
			using (TextDlg dlg = new TextDlg())
			{
				dlg.Format = "JSON";
				dlg.Text = "Paste Sample Result";
				dlg.TextResult = InitSampleJson;

				if (dlg.ShowDialog() == DialogResult.OK)
				{
					InitSampleJson = dlg.TextResult;
					InitTemplateFromSample(dlg.TextResult);
				}
			}
		}

		/// <summary>
		/// A parse error is shown and leaves the expression as it was. Otherwise the whole document
		/// is tried first as an array or object, then nested objects are searched, and a notice is
		/// shown if neither finds a match.
		/// </summary>
		private void InitTemplateFromSample(string json)
		{
			JsonData data = null;
			try
			{
				data = JsonMapper.ToObject(json);
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
				return;
			}

			string dataRef = "Response:";

			if (!TryInitScalarFieldExpression(data, dataRef))
				if (!TryInitTemplateFromNestedObject(data, dataRef))
					UtilsUI.ShowInfo(Res.Connections.CannotDetectRestResult);
		}

		/// <summary>
		/// Depth-first, in key order: the object's own properties are tried first, then each
		/// object-valued property is searched with the path extended, e.g. "Response:.data.items".
		/// The first match wins.
		/// </summary>
		private bool TryInitTemplateFromNestedObject(JsonData data, string dataRef)
		{
			if (data == null || !data.IsObject) return false;

			if (TryInitTemplateFromObject(data, dataRef))
				return true;

			foreach (string key in data.Keys)
			{
				var value = data[key];
				if (value != null && value.IsObject && TryInitTemplateFromNestedObject(value, $"{dataRef}.{key}"))
					return true;
			}

			return false;
		}

		private bool TryInitTemplateFromObject(JsonData obj, string dataRef)
		{
			foreach (string key in obj.Keys)
			{
				var value = obj[key];
				if (TryInitScalarFieldExpression(value, $"{dataRef}.{key}"))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Writes Expression and returns true when it recognizes a shape. FieldExpr puts a literal
		/// "{1}" into the result, so a plain array yields "Response:.FirstOrDefault(x =&gt; {1})".
		/// </summary>
		private bool TryInitScalarFieldExpression(JsonData value, string dataRef)
		{
			if (value == null) return false;

			if (value.IsArray)
			{
				if (value.Count == 0) return false; // Cannot detect sample structure!

				const string FieldExpr = "{1}";
				const string RowExpr = "{0}.FirstOrDefault(x => {1})";
				const string DataTableRowsExpr = "{0}.{1}.ToCollection<dynamic>()";

				// Each flag starts true and is cleared by the items; a non-object item clears all
				// three. The two lists accumulate across items, so their count checks fail only
				// while no item so far has added a key.
				bool isPlainArray = true;
				bool isArrayOfArray = true;
				bool isArrayOfObjectsArrays = true;
				List<string> simpleNodes = new List<string>();
				List<string> nestedArrays = new List<string>();

				foreach (JsonData itemNode in value)
				{
					if (!itemNode.IsObject)
					{
						isPlainArray = false;
						isArrayOfArray = false;
						isArrayOfObjectsArrays = false;
						break;
					}

					// Plain array: every item must have at least one key found in Fields.
					if (!ContainsFields(itemNode.Keys))
						isPlainArray = false;

					foreach (string key in itemNode.Keys)
					{
						var propNode = itemNode[key];
						if (propNode == null)
							continue;
						// Object-valued properties with a known key count as row tables;
						// array-valued properties count when IsArrayOfArrays finds known fields
						// inside.
						if (propNode.IsObject)
						{
							if (ContainsFields(propNode.Keys))
								simpleNodes.Add(key);
						}
						else if (propNode.IsArray && IsArrayOfArrays(propNode))
							nestedArrays.Add(key);
					}

					if (simpleNodes.Count == 0)
						isArrayOfArray = false;

					if (simpleNodes.Count == 0 && nestedArrays.Count == 0)
						isArrayOfObjectsArrays = false;

					if (!isPlainArray && !isArrayOfArray && !isArrayOfObjectsArrays)
						break;
				}

				// The shapes are checked in a fixed order of preference: plain rows first, then
				// object tables, then nested arrays. The last of these prefers nestedArrays[0]
				// over simpleNodes[0].
				if (isPlainArray)
				{
					Expression = string.Format(RowExpr, dataRef, FieldExpr);
					return true;
				}

				if (isArrayOfArray)
				{
					// With simpleNodes[0] = "rows":
					// "Response:.rows.ToCollection<dynamic>().FirstOrDefault(x => {1})".
					Expression = string.Format(RowExpr, string.Format(DataTableRowsExpr, dataRef, simpleNodes[0]), FieldExpr);
					return true;
				}

				if (isArrayOfObjectsArrays)
				{
					var rowNode = nestedArrays.Count == 0 ? simpleNodes[0] : nestedArrays[0];
					Expression = string.Format(RowExpr, string.Format(DataTableRowsExpr, dataRef, rowNode), FieldExpr);
					return true;
				}
				else
				{
					// Fallback shape: every item must be an array whose elements are all objects
					// with exactly two keys; an empty inner array passes.
					bool isArrayOfTwoFieldsObjects = true;
					// Handle array of 2-field-objects arrays
					foreach (JsonData itemNode in value)
					{
						if (itemNode.IsArray)
						{
							bool isArrayOfTwoFields = true;
							foreach (JsonData fieldArrayNode in itemNode)
							{
								if (!fieldArrayNode.IsObject || fieldArrayNode.Keys.Count != 2)
								{
									isArrayOfTwoFields = false;
									break;
								}
							}

							if (isArrayOfTwoFields)
								continue;
						}

						isArrayOfTwoFieldsObjects = false;
					}
					
					if (isArrayOfTwoFieldsObjects)
					{
						// For string-valued keys, the first map keeps the distinct values and the
						// second counts repeats. Keys with non-string values go to keysList.
						Dictionary<string, List<string>> keyValuesMap = new Dictionary<string, List<string>>();
						Dictionary<string, int> keyValuesCountMap = new Dictionary<string, int>();
						List<string> keysList = new List<string>();
						foreach (JsonData itemNode in value)
						{
							foreach (JsonData fieldArrayNode in itemNode)
							{
								foreach (KeyValuePair<string, JsonData> fieldNode in fieldArrayNode)
								{
									if (fieldNode.Value.IsString)
									{
										List<string> valuesList;
										if (!keyValuesMap.TryGetValue(fieldNode.Key, out valuesList))
										{
											valuesList = new List<string>();
											keyValuesMap[fieldNode.Key] = valuesList;
										}
										string valueValue = (string)fieldNode.Value;
										if (valuesList.Contains(valueValue))
										{
											int count;
											keyValuesCountMap.TryGetValue(fieldNode.Key, out count);
											keyValuesCountMap[fieldNode.Key] = ++count;
										}
										else
											valuesList.Add(valueValue);
									}
									else if (!keysList.Contains(fieldNode.Key))
										keysList.Add(fieldNode.Key);
								}
							}
						}

						string nameKey = null;
						string valueKey = null;

						// Identify simple key->value array where no key appears more than once
						if (keyValuesMap.Keys.Count == 1 && keysList.Count == 1)
						{
							// One string key and one non-string key: the string key becomes the
							// name key only if one of its values is a known field.
							string k1 = keyValuesMap.Keys.ElementAt(0);
							string k2 = keysList[0];
							if (ContainsFields(keyValuesMap[k1]))
							{
								nameKey = k1;
								valueKey = k2;
							}
						}
						// Identify simple key->value array where a key apppears up to two times
						else if (keyValuesCountMap.Keys.Count == 2)
						{
							// c1 and c2 count repeated values. The key that repeats more is
							// preferred as the name key when its values include a field; on a tie,
							// or when that check fails, whichever key has field values is used.
							string k1 = keyValuesCountMap.Keys.ElementAt(0);
							string k2 = keyValuesCountMap.Keys.ElementAt(1);
							int c1 = keyValuesCountMap[k1];
							int c2 = keyValuesCountMap[k2];
							if (c1 > c2 && ContainsFields(keyValuesMap[k1]))
							{
								nameKey = k1;
								valueKey = k2;
							}
							else if (c2 > c1 && ContainsFields(keyValuesMap[k2]))
							{
								nameKey = k2;
								valueKey = k1;
							}
							else if (ContainsFields(keyValuesMap[k1]))
							{
								nameKey = k1;
								valueKey = k2;
							}
							else if (ContainsFields(keyValuesMap[k2]))
							{
								nameKey = k2;
								valueKey = k1;
							}
						}
						else if (keyValuesMap.Keys.Count == 2)
						{
							string k1 = keyValuesMap.Keys.ElementAt(0);
							string k2 = keyValuesMap.Keys.ElementAt(1);
							if (ContainsFields(keyValuesMap[k1]))
							{
								nameKey = k1;
								valueKey = k2;
							}
							else if (ContainsFields(keyValuesMap[k2]))
							{
								nameKey = k2;
								valueKey = k1;
							}
						}

						if (nameKey != null)
						{
							// With nameKey "name" and valueKey "value":
							// "Response:.name.ToCollection<dynamic>().FirstOrDefault(x =>
							// {1}).ValuesString("value")".
							Expression = string.Format(RowExpr + ".ValuesString(\"{2}\")",
								string.Format(DataTableRowsExpr, dataRef, nameKey), FieldExpr, valueKey);
							return true;
						}
					}
				}
			}
			else if (value.IsObject)
			{
				if (value.Keys.Count == 0) return false; // Cannot detect sample structure!

				// Identify Key/Value fields collection, the values of which can be mapped to template fields
				bool isKeyValuesMap = true;
				// Object shape: every property value must itself be an object, and at least one of
				// those objects must have a known field key; the result is
				// "Response:.FirstOrDefault()".
				foreach (KeyValuePair<string, JsonData> kv in value)
				{
					if (kv.Value == null || !kv.Value.IsObject)
					{
						isKeyValuesMap = false;
						break;
					}
				}

				if (isKeyValuesMap)
				{
					foreach (KeyValuePair<string, JsonData> kv in value)
					{
						if (ContainsFields(kv.Value.Keys))
						{
							Expression = string.Format("{0}.FirstOrDefault()", dataRef);
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Scalars are skipped and nested arrays are searched recursively. The first object met
		/// decides the result by its keys, and an empty array gives false.
		/// </summary>
		private bool IsArrayOfArrays(JsonData fieldNode)
		{
			foreach (JsonData itemNode in fieldNode)
			{
				if (itemNode.IsArray)
				{
					if (!IsArrayOfArrays(itemNode))
						continue;
					return true;
				}
				if (itemNode.IsObject)
				{
					return ContainsFields(itemNode.Keys);
				}
			}

			return false;
		}

		/// <summary>
		/// True as soon as any name is in Fields; an empty collection gives false.
		/// </summary>
		private bool ContainsFields(ICollection<string> collection)
		{
			foreach (string property in collection)
				if (Fields.Contains(property))
					return true;

			return false;
		}

		#endregion

		#region Component Designer

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Other handlers rely on the "Variables" root created here staying at Nodes[0].
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			TreeNode rootNode = new TreeNode("Variables");
			this.m_cancelBtn = new Button();
			this.m_okBtn = new Button();
			this.m_treeView = new TreeView();
			this.m_expressionLbl = new Label();
			this.m_descriptionGroupBox = new GroupBox();
			this.m_expressionVariablesLbl = new Label();
			this.m_helpBtn = new Button();
			this.m_toolTip = new ToolTip(this.components);
			this.m_initSampleBtn = new Button();
			this.m_editBox = new EditBox();
			this.m_descriptionGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_cancelBtn
			// 
			this.m_cancelBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.m_cancelBtn.DialogResult = DialogResult.Cancel;
			this.m_cancelBtn.ImeMode = ImeMode.NoControl;
			this.m_cancelBtn.Location = new Point(693, 430);
			this.m_cancelBtn.Name = "m_cancelBtn";
			this.m_cancelBtn.Size = new Size(88, 23);
			this.m_cancelBtn.TabIndex = 5;
			this.m_cancelBtn.Text = "Cancel";
			// 
			// m_okBtn
			// 
			this.m_okBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.m_okBtn.DialogResult = DialogResult.OK;
			this.m_okBtn.ImeMode = ImeMode.NoControl;
			this.m_okBtn.Location = new Point(599, 430);
			this.m_okBtn.Name = "m_okBtn";
			this.m_okBtn.Size = new Size(88, 23);
			this.m_okBtn.TabIndex = 4;
			this.m_okBtn.Text = "OK";
			this.m_okBtn.Click += new EventHandler(this.m_okBtn_Click);
			// 
			// m_treeView
			// 
			this.m_treeView.Location = new Point(12, 12);
			this.m_treeView.Name = "m_treeView";
			rootNode.Name = "NodeVariables";
			rootNode.Text = "Variables";
			this.m_treeView.Nodes.AddRange(new TreeNode[] { rootNode });
			this.m_treeView.Size = new Size(224, 123);
			this.m_treeView.TabIndex = 0;
			this.m_toolTip.SetToolTip(this.m_treeView, "Drag or double-click a variable to insert it into the expression");
			this.m_treeView.ItemDrag += new ItemDragEventHandler(this.m_treeView_ItemDrag);
			this.m_treeView.AfterSelect += new TreeViewEventHandler(this.m_treeView_AfterSelect);
			this.m_treeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.m_treeView_NodeMouseDoubleClick);
			// 
			// m_expressionLbl
			// 
			this.m_expressionLbl.AutoSize = true;
			this.m_expressionLbl.Location = new Point(12, 141);
			this.m_expressionLbl.Name = "m_expressionLbl";
			this.m_expressionLbl.Size = new Size(63, 13);
			this.m_expressionLbl.TabIndex = 9;
			this.m_expressionLbl.Text = "Expression:";
			// 
			// m_descriptionGroupBox
			// 
			this.m_descriptionGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.m_descriptionGroupBox.Controls.Add(this.m_expressionVariablesLbl);
			this.m_descriptionGroupBox.Location = new Point(243, 9);
			this.m_descriptionGroupBox.Name = "m_descriptionGroupBox";
			this.m_descriptionGroupBox.Size = new Size(538, 126);
			this.m_descriptionGroupBox.TabIndex = 10;
			this.m_descriptionGroupBox.TabStop = false;
			this.m_descriptionGroupBox.Text = "Description";
			// 
			// m_expressionVariablesLbl
			// 
			this.m_expressionVariablesLbl.Dock = DockStyle.Fill;
			this.m_expressionVariablesLbl.Location = new Point(3, 17);
			this.m_expressionVariablesLbl.Name = "m_expressionVariablesLbl";
			this.m_expressionVariablesLbl.Size = new Size(532, 106);
			this.m_expressionVariablesLbl.TabIndex = 0;
			this.m_expressionVariablesLbl.Text = "Variable description";
			// 
			// m_helpBtn
			// 
			this.m_helpBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.m_helpBtn.ImeMode = ImeMode.NoControl;
			this.m_helpBtn.Location = new Point(12, 430);
			this.m_helpBtn.Name = "m_helpBtn";
			this.m_helpBtn.Size = new Size(88, 23);
			this.m_helpBtn.TabIndex = 2;
			this.m_helpBtn.Text = "Help";
			this.m_helpBtn.Click += new EventHandler(this.btn_WelreRioHelp_OnClick);
			// 
			// m_initSampleBtn
			// 
			this.m_initSampleBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.m_initSampleBtn.ImeMode = ImeMode.NoControl;
			this.m_initSampleBtn.Location = new Point(106, 430);
			this.m_initSampleBtn.Name = "m_initSampleBtn";
			this.m_initSampleBtn.Size = new Size(120, 23);
			this.m_initSampleBtn.TabIndex = 3;
			this.m_initSampleBtn.Text = "Init from Sample...";
			this.m_initSampleBtn.Visible = false;
			this.m_initSampleBtn.Click += new EventHandler(this.btn_InitSample_OnClick);
			// 
			// m_editBox
			// 
			this.m_editBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.m_editBox.Format = "Text";
			this.m_editBox.Location = new Point(12, 158);
			this.m_editBox.MinimumSize = new Size(300, 150);
			this.m_editBox.Name = "m_editBox";
			this.m_editBox.ShowFormat = false;
			this.m_editBox.ShowLineNumbers = false;
			this.m_editBox.ShowToolbar = false;
			this.m_editBox.Size = new Size(769, 264);
			this.m_editBox.TabIndex = 1;
			// 
			// TemplateExpressionBuilderForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.m_cancelBtn;
			this.ClientSize = new Size(793, 465);
			this.Controls.Add(this.m_initSampleBtn);
			this.Controls.Add(this.m_helpBtn);
			this.Controls.Add(this.m_descriptionGroupBox);
			this.Controls.Add(this.m_expressionLbl);
			this.Controls.Add(this.m_treeView);
			this.Controls.Add(this.m_cancelBtn);
			this.Controls.Add(this.m_okBtn);
			this.Controls.Add(this.m_editBox);
			this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.MinimizeBox = false;
			this.MinimumSize = new Size(600, 500);
			this.Name = "TemplateExpressionBuilderForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Template Expression Builder";
			this.Shown += new EventHandler(this.TemplateExpressionBuilderForm_Shown);
			this.HelpRequested += new HelpEventHandler(this.TemplateExpressionBuilderForm_HelpRequested);
			this.m_descriptionGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
