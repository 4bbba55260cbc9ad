/*
 * Provides a modal dialog for editing a template expression, with a tree of variable names that
 * can be inserted into the editor. Insertion works by double-click or drag. Variables are added
 * under the single "$" root node, and picking one shows its description in the info box. The
 * "Initialize variables" button parses a pasted JSON sample and walks it through DetectResultPath,
 * DetectInObject and DetectInProperties to guess a result path. It writes that guess into
 * Expression. Detection relies on the Fields list, which must be assigned before the sample is
 * used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	public class TemplateExpressionBuilderForm : Form
	{
		/// <summary>
		/// Names that mark a JSON object as a result item; ContainsField reads it through the
		/// Fields property during sample detection.
		/// </summary>
		private List<string> fields;

		private IContainer components;

		private EditBox edit;

		private Button bCancel;

		private Button bOK;

		private TreeView tvVariables;

		private Label label1;
        private GroupBox gInfo;
        private Label lInfo;
        private Button bHelp;
        private ToolTip toolTip;
        private Button bInitSample;

        /// <summary>
        /// Static, so the sample text is shared by every instance and the sample dialog reopens
        /// with whatever JSON was last accepted.
        /// </summary>
        private static string sampleText = string.Empty;

        public TemplateExpressionBuilderForm()
		{
			InitializeComponent();
			lInfo.Text = string.Empty;
			tvVariables.Nodes[0].Expand();
		}

		/// <summary>
		/// Reads back an empty string whenever the tokenizer judges the editor text to be an empty
		/// template, so callers and Form_Shown treat such text as no expression.
		/// </summary>
		public string Expression
		{
			get
			{
				if (!DotJsTemplatesTokenizer.IsEmptyTemplateExpression(edit.Text))
				{
					return edit.Text;
				}
                return string.Empty;
			}
			set
			{
				edit.Text = value;
			}
		}

		/// <summary>
		/// Only appends children under the root node and never clears existing ones, so assigning
		/// it twice duplicates entries.
		/// </summary>
		public string[] TemplateVariables
		{
			set
			{
				foreach (string node in value)
				{
					tvVariables.Nodes[0].Nodes.Add(node);
				}
			}
		}

		public bool ShowInitSampleButton
		{
			get
			{
				return bInitSample.Visible;
			}
			set
			{
				bInitSample.Visible = value;
			}
		}

		public List<string> Fields
		{
			get
			{
				return fields;
			}
			set
			{
				fields = value;
			}
		}

		private void bOK_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void Form_Shown(object sender, EventArgs e)
		{
			// An empty expression is seeded with "$."; otherwise the caret goes to the end of the
			// first line, found by splitting on CR and LF.
			if (Expression.Length == 0)
			{
				edit.Text = "$.";
				edit.Caret.Position.X = 3;
			}
			else
			{
				string[] source = Expression.Split(new char[2]
				{
					'\r',
					'\n'
				});
				string text = source.FirstOrDefault() ?? string.Empty;
				edit.Caret.Position.X = text.Length;
			}
			edit.AdjustToolbar();
			edit.Focus();
		}

		private void tvVariables_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			// Skips the root "$" node so only variable entries are inserted, followed by a
			// newline.
			if (e.Node.Parent == null)
			{
				return;
			}
			string text = e.Node.Text;
			edit.InsertText(text + Environment.NewLine);
			edit.Focus();
		}

		/// <summary>
		/// Returns the resource text that matches a known variable name, and an empty string for
		/// any other node text; the AfterSelect handler shows the result in the info label.
		/// </summary>
		private static string GetVariableDescription(string key)
		{
			if (key == Res.CustomRestConfig.ConnectionRef)
			{
				return Res.CustomRestConfig.ConnectionRef;
			}
			if (key == Res.CustomRestConfig.ItemRef)
			{
				return Res.CustomRestConfig.ItemRef;
			}
			if (key == Res.CustomRestConfig.BatchRef)
			{
				return Res.CustomRestConfig.BatchRef;
			}
			if (key == Res.CustomRestConfig.ResponseRef)
			{
				return Res.CustomRestConfig.ResponseRef;
			}
			if (key == Res.CustomRestConfig.TokenRef)
			{
				return Res.CustomRestConfig.TokenRef;
			}
			if (key == Res.CustomRestConfig.ResourceRef)
			{
				return Res.CustomRestConfig.ResourceRef;
			}
			if (key == Res.CustomRestConfig.RequestRef)
			{
				return Res.CustomRestConfig.RequestRef;
			}
			if (key == Res.CustomRestConfig.ParametersRef)
			{
				return Res.CustomRestConfig.ParametersRef;
			}
			if (key == Res.CustomRestConfig.ValueRef)
			{
				return Res.CustomRestConfig.ValueRef;
			}
			if (key == Res.CustomRestConfig.ValueParentRef)
			{
				return Res.CustomRestConfig.ValueParentRef;
			}
			if (key == Res.CustomRestConfig.FieldRef)
			{
				return Res.CustomRestConfig.FieldRef;
			}
			return string.Empty;
		}

		private void bHelp_Click(object sender, EventArgs e)
		{
			UtilsUI.OpenProductHelpTopicOnline("Formatting");
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			HighDpiHelper.ScaleByDpi(this);
		}

		/// <summary>
		/// Intercepts key-down and system-key-down messages (256 and 260) while the editor or one
		/// of its children has focus. Tab and Shift+Tab then move focus to the next or previous
		/// control instead of reaching the editor. Keys.Tab | Keys.Back is 9 | 8 = 9, so that test
		/// is Shift+Tab. Returning true stops the key from being passed on.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			int msg2 = msg.Msg;
			int num = 260;
			if (256 == msg2 || num == msg2)
			{
				if (ActiveControl == edit || ActiveControl.Parent == edit)
				{
					if (keyData == (Keys.Tab | Keys.Back | Keys.Shift))
					{
						SelectNextControl(edit, forward: false, tabStopOnly: true, nested: true, wrap: true);
						return true;
					}
					if (keyData == Keys.Tab)
					{
						SelectNextControl(edit, forward: true, tabStopOnly: true, nested: true, wrap: true);
						return true;
					}
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

        /// <summary>
        /// A parse failure is reported and stops the method. Otherwise the root is tried as a
        /// result path first, then DetectInObject searches nested objects. Only when both fail is
        /// the user told that nothing was detected.
        /// </summary>
        private void InitializeFromSample(string text)
		{
			LitJson.JsonData jsonData = null;
			try
			{
				jsonData = LitJson.JsonMapper.ToObject(text);
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
				return;
			}
			string root = "$";
			if (!DetectResultPath(jsonData, root) && !DetectInObject(jsonData, root))
			{
				UtilsUI.ShowInfo(Res.Connections.CannotDetectRestResult);
			}
		}

		/// <summary>
		/// Depth-first search that returns on the first match. It tests every property of this
		/// object as a result path, then recurses into object-valued properties, extending the
		/// path, for example "$" to "$.data" to "$.data.items".
		/// </summary>
		private bool DetectInObject(LitJson.JsonData jd, string path)
		{
			if (jd == null || !jd.IsObject)
			{
				return false;
			}
			if (DetectInProperties(jd, path))
			{
				return true;
			}
			foreach (string key in jd.Keys)
			{
				LitJson.JsonData jsonData = jd[key];
				if (jsonData != null && jsonData.IsObject && DetectInObject(jsonData, string.Format("{0}.{1}", path, key)))
				{
					return true;
				}
			}
			return false;
		}

		private bool DetectInProperties(LitJson.JsonData jd, string path)
		{
			foreach (string key in jd.Keys)
			{
				LitJson.JsonData jd2 = jd[key];
				if (jd2 != null && DetectResultPath(jd2, string.Format("{0}.{1}", path, key)))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// On success it assigns Expression and returns true. Arrays are checked in order: a field
		/// in every item gives "path[*]", as in [{"id":1}] giving "$[*]". A child object holding a
		/// field gives "path[*].key", and a child object or array holding one gives
		/// "path[0].key[*]". Objects whose values are all objects, with one holding a field, give
		/// "path.*".
		/// </summary>
		private bool DetectResultPath(LitJson.JsonData jd, string path)
		{
			if (jd.IsArray)
			{
				if (jd.Count == 0)
				{
					return false;
				}
				bool flag = true;
				bool flag2 = true;
				bool flag3 = true;
				List<string> list = new List<string>();
				List<string> list2 = new List<string>();
				// The list and list2 buffers accumulate across items and are never reset. So flag2
				// and flag3 fall only while no item so far has contributed a key, whereas flag
				// falls as soon as any item lacks a field.
				foreach (LitJson.JsonData item in jd)
				{
					if (!item.IsObject)
					{
						flag = false;
						flag2 = false;
						flag3 = false;
						break;
					}
					if (!ContainsField(item.Keys))
					{
						flag = false;
					}
					foreach (string key in item.Keys)
					{
						LitJson.JsonData jsonData = item[key];
						if (jsonData.IsObject)
						{
							if (ContainsField(jsonData.Keys))
							{
								list.Add(key);
							}
						}
						else if (jsonData.IsArray && ArrayContainsFields(jsonData))
						{
							list2.Add(key);
						}
					}
					if (list.Count == 0)
					{
						flag2 = false;
					}
					if (list.Count == 0 && list2.Count == 0)
					{
						flag3 = false;
					}
					if (!flag && !flag2 && !flag3)
					{
						break;
					}
				}
				if (flag)
				{
					Expression = string.Format("{0}[*]", path);
					return true;
				}
				if (flag2)
				{
					Expression = string.Format("{0}[*].{1}", path, list[0]);
					return true;
				}
				if (flag3)
				{
					string arg = ((list2.Count == 0) ? list[0] : list2[0]);
					Expression = string.Format("{0}[0].{1}[*]", path, arg);
					return true;
				}
				// Fallback for an array of arrays whose elements are all objects with exactly two
				// keys, that is, name/value pairs.
				bool flag4 = true;
				foreach (LitJson.JsonData item2 in jd)
				{
					if (item2.IsArray)
					{
						bool flag5 = true;
						foreach (LitJson.JsonData item3 in item2)
						{
							if (!item3.IsObject || item3.Keys.Count != 2)
							{
								flag5 = false;
								break;
							}
						}
						if (flag5)
						{
							continue;
						}
						flag4 = false;
						break;
					}
					flag4 = false;
					break;
				}
				if (flag4)
				{
					// The dictionary maps each key to its distinct string values, dictionary2
					// counts repeated string values per key, and list3 collects keys that hold
					// non-strings. The key whose values contain a known field becomes the selector
					// and the other becomes the value. For [[{"n":"id","v":1},{"n":"name","v":2}]]
					// with "id" in Fields, this gives "$[0].n[*] select .v".
					Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
					Dictionary<string, int> dictionary2 = new Dictionary<string, int>();
					List<string> list3 = new List<string>();
					foreach (object item4 in jd)
					{
						foreach (object item5 in (LitJson.JsonData)item4)
						{
							foreach (KeyValuePair<string, LitJson.JsonData> item6 in (LitJson.JsonData)item5)
							{
								if (item6.Value.IsString)
								{
									if (!dictionary.TryGetValue(item6.Key, out var value))
									{
										value = new List<string>();
										dictionary[item6.Key] = value;
									}
									string text = (string)item6.Value;
									if (value.Contains(text))
									{
										int value2;
										dictionary2.TryGetValue(item6.Key, out value2);
										dictionary2[item6.Key] = ++value2;
									}
									else
									{
										value.Add(text);
									}
								}
								else if (!list3.Contains(item6.Key))
								{
									list3.Add(item6.Key);
								}
							}
						}
					}
					string arg2 = null;
					string text2 = null;
					if (dictionary.Keys.Count == 1 && list3.Count == 1)
					{
						string text3 = dictionary.Keys.ElementAt(0);
						string text4 = list3[0];
						if (ContainsField(dictionary[text3]))
						{
							arg2 = text3;
							text2 = text4;
						}
					}
					else if (dictionary2.Keys.Count == 2)
					{
						string text5 = dictionary2.Keys.ElementAt(0);
						string text6 = dictionary2.Keys.ElementAt(1);
						int num = dictionary2[text5];
						int num2 = dictionary2[text6];
						if (num > num2 && ContainsField(dictionary[text5]))
						{
							arg2 = text5;
							text2 = text6;
						}
						else if (num2 > num && ContainsField(dictionary[text6]))
						{
							arg2 = text6;
							text2 = text5;
						}
						else if (ContainsField(dictionary[text5]))
						{
							arg2 = text5;
							text2 = text6;
						}
						else if (ContainsField(dictionary[text6]))
						{
							arg2 = text6;
							text2 = text5;
						}
					}
					else if (dictionary.Keys.Count == 2)
					{
						string text7 = dictionary.Keys.ElementAt(0);
						string text8 = dictionary.Keys.ElementAt(1);
						if (ContainsField(dictionary[text7]))
						{
							arg2 = text7;
							text2 = text8;
						}
						else if (ContainsField(dictionary[text8]))
						{
							arg2 = text8;
							text2 = text7;
						}
					}
					if (arg2 != null)
					{
						Expression = $"{path}[0].{arg2}[*] select .{text2}";
						return true;
					}
				}
			}
			else if (jd.IsObject)
			{
				if (jd.Keys.Count == 0)
				{
					return false;
				}
				bool flag6 = true;
				foreach (KeyValuePair<string, LitJson.JsonData> item7 in jd)
				{
					if (!item7.Value.IsObject)
					{
						flag6 = false;
						break;
					}
				}
				if (flag6)
				{
					foreach (KeyValuePair<string, LitJson.JsonData> item8 in jd)
					{
						if (ContainsField(item8.Value.Keys))
						{
							Expression = $"{path}.*";
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Nested arrays are searched recursively and scalars are skipped. The first object element
		/// decides the result, so later objects are never examined.
		/// </summary>
		private bool ArrayContainsFields(LitJson.JsonData jd)
		{
			foreach (LitJson.JsonData item in jd)
			{
				if (item.IsArray)
				{
					if (!ArrayContainsFields(item))
					{
						continue;
					}
					return true;
				}
				if (item.IsObject)
				{
					return ContainsField(item.Keys);
				}
			}
			return false;
		}

		/// <summary>
		/// True as soon as any key is in Fields; a null Fields list makes this throw.
		/// </summary>
		private bool ContainsField(IEnumerable<string> keys)
		{
			foreach (string key in keys)
			{
				if (Fields.Contains(key))
				{
					return true;
				}
			}
			return false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The ItemDrag handler below ignores the root node, like the double-click handler. It
		/// refocuses the editor only when the drop is accepted. The sample button stores the
		/// accepted text in sampleText before running detection.
		/// </summary>
		private void InitializeComponent()
		{
            components = new Container();
			TreeNode treeNode = new TreeNode("$");
			bCancel = new Button();
			bOK = new Button();
			tvVariables = new TreeView();
			label1 = new Label();
			gInfo = new GroupBox();
			lInfo = new Label();
			bHelp = new Button();
			toolTip = new ToolTip(components);
			bInitSample = new Button();
			edit = new EditBox();
			gInfo.SuspendLayout();
			SuspendLayout();
			bCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			bCancel.DialogResult = DialogResult.Cancel;
			bCancel.ImeMode = ImeMode.NoControl;
			bCancel.Location = new Point(693, 430);
			bCancel.Name = "bCancel";
			bCancel.Size = new Size(88, 23);
			bCancel.TabIndex = 5;
			bCancel.Text = "Cancel";
			bOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			bOK.DialogResult = DialogResult.OK;
			bOK.ImeMode = ImeMode.NoControl;
			bOK.Location = new Point(599, 430);
			bOK.Name = "bOK";
			bOK.Size = new Size(88, 23);
			bOK.TabIndex = 4;
			bOK.Text = "OK";
			bOK.Click += bOK_Click;
			tvVariables.Location = new Point(12, 12);
			tvVariables.Name = "tvVariables";
			treeNode.Name = "nRoot";
			treeNode.Text = "$";
			tvVariables.Nodes.AddRange(new TreeNode[1]
			{
				treeNode
			});
			tvVariables.Size = new Size(224, 123);
			tvVariables.TabIndex = 0;
			toolTip.SetToolTip(tvVariables, "♦ Drag and drop existing variable into the editable area to the right.\n♦ Double click it for variable name insertion where cursor is (or last was).\n(note: default variables on top are also editable)");
			tvVariables.ItemDrag += delegate(object s, ItemDragEventArgs e)
			{
				if (e.Item != (object)tvVariables.Nodes[0])
				{
					string data = ((TreeNode)e.Item).Text + Environment.NewLine;
					if (DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move) != DragDropEffects.None)
					{
						edit.FocusAtEndOfSelection();
					}
				}
			};
			tvVariables.AfterSelect += delegate(object s, TreeViewEventArgs e)
			{
				lInfo.Text = "Info:\r\n\r\n" + GetVariableDescription(e.Node.Text);
			};
			tvVariables.NodeMouseDoubleClick += tvVariables_NodeMouseDoubleClick;
			label1.AutoSize = true;
			label1.Location = new Point(12, 141);
			label1.Name = "label1";
			label1.Size = new Size(63, 13);
			label1.TabIndex = 9;
			label1.Text = "&Variables:";
			gInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			gInfo.Controls.Add(lInfo);
			gInfo.Location = new Point(243, 9);
			gInfo.Name = "gInfo";
			gInfo.Size = new Size(538, 126);
			gInfo.TabIndex = 10;
			gInfo.TabStop = false;
			gInfo.Text = "Info:";
			lInfo.Dock = DockStyle.Fill;
			lInfo.Location = new Point(3, 17);
			lInfo.Name = "lInfo";
			lInfo.Size = new Size(532, 106);
			lInfo.TabIndex = 0;
			lInfo.Text = "label3";
			bHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			bHelp.ImeMode = ImeMode.NoControl;
			bHelp.Location = new Point(12, 430);
			bHelp.Name = "bHelp";
			bHelp.Size = new Size(88, 23);
			bHelp.TabIndex = 2;
			bHelp.Text = "Help";
			bHelp.Click += bHelp_Click;
			bInitSample.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			bInitSample.ImeMode = ImeMode.NoControl;
			bInitSample.Location = new Point(106, 430);
			bInitSample.Name = "bInitSample";
			bInitSample.Size = new Size(120, 23);
			bInitSample.TabIndex = 3;
			bInitSample.Text = "Initialize variables";
			bInitSample.Visible = false;
			bInitSample.Click += delegate
			{
				using (TextDlg textDlg = new TextDlg())
				{
					textDlg.Format = "json";
					textDlg.Text = "Sample";
					textDlg.TextResult = sampleText;
					if (textDlg.ShowDialog() == DialogResult.OK)
					{
						sampleText = textDlg.TextResult;
						InitializeFromSample(textDlg.TextResult);
					}
				}
			};
			edit.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			edit.Format = "csharp";
			edit.Location = new Point(12, 158);
			edit.MinimumSize = new Size(300, 150);
			edit.Name = "edit";
			edit.ShowFormat = false;
			edit.ShowLineNumbers = false;
			edit.ShowToolbar = false;
			edit.Size = new Size(769, 264);
			edit.TabIndex = 1;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
			CancelButton = bCancel;
			ClientSize = new Size(793, 465);
			Controls.Add(bInitSample);
			Controls.Add(bHelp);
			Controls.Add(gInfo);
			Controls.Add(label1);
			Controls.Add(tvVariables);
			Controls.Add(bCancel);
			Controls.Add(bOK);
			Controls.Add(edit);
			Font = new Font("Courier New", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			MinimizeBox = false;
			MinimumSize = new Size(600, 500);
			Name = "TemplateExpressionBuilderForm";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Template Expression Builder";
			Shown += Form_Shown;
			HelpRequested += delegate
			{
				bHelp_Click(null, null);
			};
			gInfo.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
