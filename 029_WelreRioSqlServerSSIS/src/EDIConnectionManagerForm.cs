/*
 * Edits an EDI connection object assigned through the Connection property: its file path, code
 * page, column length and parsed map configuration. On Load, BindModel copies the connection into
 * the controls. After that, each control's change handler writes straight back into the same
 * Connection, so there is no separate commit step on OK. The configuration is edited as text in a
 * TextDlg and checked by parsing it into a throwaway Connection. Once accepted, it is parsed into
 * the real connection and shown as a tree of segments, fields, components and subcomponents.
 * Connection must be assigned before the form loads.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System.Windows.Forms;
	using Microsoft.SqlServer.Dts.Design;

	using WelreRio.EDI;
    using System.IO;
    using System.Linq;
    using System;
    using WelreRio.SqlServer.SSIS.i.S;

    [HelpContext("http://www.vendor.example/ssis/edi-connection")]
	internal sealed class EDIConnectionManagerForm : BaseForm
	{
		public EDIConnectionManagerForm(System.IServiceProvider serviceProvider)
			: base(Res.Connections.EDI, Res.Connections.EDIBanner, BaseForm.OnLoadHandling.AutoScale)
		{
			InitializeComponent();

			button3.Image = Res.DataFlowMappingControlResources.Edit;

			// This tooltip is not added to a components container, so Dispose releases it
			// explicitly.
			toolTip1 = new ToolTip();
			toolTip1.SetToolTip(button3, A.ha(1031335376));

			comboBoxCodePages.BindEncodingCodePages();

			// Subscribed only after the list is filled, so populating it does not run the handler,
			// which dereferences Connection before it is set.
			comboBoxCodePages.SelectedIndexChanged += comboBoxCodePages_SelectedIndexChanged;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				toolTip1?.Dispose();
			}

			base.Dispose(disposing);
		}

		public Connection Connection { get; set; }

		private void InitializeComponent()
		{
			tableLayoutPanel1 = new TableLayoutPanel();
			tv = new TreeView();
			tableLayoutPanel2 = new TableLayoutPanel();
			buttonCancel = new Button();
			buttonOK = new Button();
			button2 = new Button();
			tableLayoutPanel3 = new TableLayoutPanel();
			button1 = new Button();
			label2 = new Label();
			textBoxFilePath = new TextBox();
			numericUpDownColLength = new NumericUpDown();
			label3 = new Label();
			textBoxConfiguration = new TextBox();
			button3 = new Button();
			label4 = new Label();
			label1 = new Label();
			openFileDialog1 = new OpenFileDialog();
			openFileDialog2 = new OpenFileDialog();
			comboBoxCodePages = new ComboBox();
			label5 = new Label();
			tableLayoutPanel1.SuspendLayout();
			tableLayoutPanel2.SuspendLayout();
			tableLayoutPanel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)numericUpDownColLength).BeginInit();
			SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			tableLayoutPanel1.ColumnCount = 1;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.Controls.Add(tv, 0, 1);
			tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 2);
			tableLayoutPanel1.Controls.Add(tableLayoutPanel3, 0, 0);
			tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			tableLayoutPanel1.Name = A.ha(1031336501);
			tableLayoutPanel1.Padding = new Padding(5);
			tableLayoutPanel1.RowCount = 3;
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			tableLayoutPanel1.Size = new System.Drawing.Size(373, 311);
			tableLayoutPanel1.TabIndex = 0;
			// 
			// tv
			// 
			tv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			tv.Location = new System.Drawing.Point(8, 136);
			tv.Margin = new Padding(3, 3, 3, 10);
			tv.Name = A.ha(1031336472);
			tv.Size = new System.Drawing.Size(357, 128);
			tv.TabIndex = 10;
			// 
			// tableLayoutPanel2
			// 
			tableLayoutPanel2.ColumnCount = 4;
			tableLayoutPanel2.Dock = DockStyle.Fill;
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanel2.Controls.Add(buttonCancel, 3, 0);
			tableLayoutPanel2.Controls.Add(buttonOK, 2, 0);
			tableLayoutPanel2.Controls.Add(button2, 0, 0);
			tableLayoutPanel2.Location = new System.Drawing.Point(5, 274);
			tableLayoutPanel2.Margin = new Padding(0);
			tableLayoutPanel2.Name = A.ha(1031336574);
			tableLayoutPanel2.RowCount = 1;
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tableLayoutPanel2.Size = new System.Drawing.Size(363, 32);
			tableLayoutPanel2.TabIndex = 12;
			// 
			// buttonCancel
			// 
			buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.Location = new System.Drawing.Point(285, 6);
			buttonCancel.Name = A.ha(1031335016);
			buttonCancel.Size = new System.Drawing.Size(75, 23);
			buttonCancel.TabIndex = 3;
			buttonCancel.Text = A.ha(1031299979);
			buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			buttonOK.DialogResult = DialogResult.OK;
			buttonOK.Location = new System.Drawing.Point(204, 6);
			buttonOK.Name = A.ha(1031336538);
			buttonOK.Size = new System.Drawing.Size(75, 23);
			buttonOK.TabIndex = 2;
			buttonOK.Text = A.ha(1031300002);
			buttonOK.UseVisualStyleBackColor = true;
			// 
			// button2
			// 
			button2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			button2.Location = new System.Drawing.Point(3, 6);
			button2.Name = A.ha(1031275991);
			button2.Size = new System.Drawing.Size(75, 23);
			button2.TabIndex = 1;
			button2.Text = A.ha(1031300867);
			button2.Click += new EventHandler(button2_Click);
			// 
			// tableLayoutPanel3
			// 
			tableLayoutPanel3.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			tableLayoutPanel3.ColumnCount = 3;
			tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
			tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 38F));
			tableLayoutPanel3.Controls.Add(button1, 2, 0);
			tableLayoutPanel3.Controls.Add(label2, 0, 0);
			tableLayoutPanel3.Controls.Add(textBoxFilePath, 1, 0);
			tableLayoutPanel3.Controls.Add(numericUpDownColLength, 1, 4);
			tableLayoutPanel3.Controls.Add(label3, 0, 2);
			tableLayoutPanel3.Controls.Add(textBoxConfiguration, 1, 3);
			tableLayoutPanel3.Controls.Add(button3, 2, 3);
			tableLayoutPanel3.Controls.Add(label4, 0, 4);
			tableLayoutPanel3.Controls.Add(label1, 0, 3);
			tableLayoutPanel3.Controls.Add(comboBoxCodePages, 1, 1);
			tableLayoutPanel3.Controls.Add(label5, 0, 1);
			tableLayoutPanel3.Location = new System.Drawing.Point(5, 5);
			tableLayoutPanel3.Margin = new Padding(0);
			tableLayoutPanel3.Name = A.ha(1031336521);
			tableLayoutPanel3.RowCount = 5;
			tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 33F));
			tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
			tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 5F));
			tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 34F));
			tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			tableLayoutPanel3.Size = new System.Drawing.Size(363, 128);
			tableLayoutPanel3.TabIndex = 1;
			// 
			// button1
			// 
			button1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			button1.Location = new System.Drawing.Point(339, 6);
			button1.Name = A.ha(1031336605);
			button1.Size = new System.Drawing.Size(21, 20);
			button1.TabIndex = 3;
			button1.Text = A.ha(1031304115);
			button1.UseVisualStyleBackColor = true;
			button1.Click += new EventHandler(button1_Click);
			// 
			// label2
			// 
			label2.Anchor = AnchorStyles.Left;
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(3, 10);
			label2.Name = A.ha(1031336583);
			label2.Size = new System.Drawing.Size(47, 13);
			label2.TabIndex = 1;
			label2.Text = A.ha(1031336690);
			label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// textBoxFilePath
			// 
			textBoxFilePath.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			textBoxFilePath.Location = new System.Drawing.Point(123, 6);
			textBoxFilePath.Name = A.ha(1031336674);
			textBoxFilePath.Size = new System.Drawing.Size(210, 20);
			textBoxFilePath.TabIndex = 2;
			textBoxFilePath.TextChanged += new EventHandler(textBoxFilePath_TextChanged);
			// 
			// numericUpDownColLength
			// 
			numericUpDownColLength.Anchor = AnchorStyles.Left;
			numericUpDownColLength.Location = new System.Drawing.Point(123, 96);
			numericUpDownColLength.Maximum = new decimal(new int[] { int.MaxValue, 0, 0, 0 });
			numericUpDownColLength.Minimum = new decimal(new int[] { 11, 0, 0, 65536 });
			numericUpDownColLength.Name = A.ha(1031336655);
			numericUpDownColLength.Size = new System.Drawing.Size(86, 20);
			numericUpDownColLength.TabIndex = 6;
			numericUpDownColLength.Value = new decimal(new int[] { 11, 0, 0, 65536 });
			numericUpDownColLength.ValueChanged += new EventHandler(numericUpDownColLength_ValueChanged);
			// 
			// label3
			// 
			label3.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			label3.BorderStyle = BorderStyle.Fixed3D;
			tableLayoutPanel3.SetColumnSpan(label3, 3);
			label3.Location = new System.Drawing.Point(3, 60);
			label3.Name = A.ha(1031336751);
			label3.Size = new System.Drawing.Size(357, 2);
			label3.TabIndex = 4;
			// 
			// textBoxConfiguration
			// 
			textBoxConfiguration.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			textBoxConfiguration.Location = new System.Drawing.Point(123, 67);
			textBoxConfiguration.Name = A.ha(1031336735);
			textBoxConfiguration.ReadOnly = true;
			textBoxConfiguration.Size = new System.Drawing.Size(210, 20);
			textBoxConfiguration.TabIndex = 8;
			// 
			// button3
			// 
			button3.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			button3.Location = new System.Drawing.Point(339, 67);
			button3.Name = A.ha(1031336826);
			button3.Size = new System.Drawing.Size(32, 28);
			button3.TabIndex = 9;
			button3.AccessibleName = A.ha(1031335376);
			button3.UseVisualStyleBackColor = true;
			button3.Click += new EventHandler(EditConfiguration);
			// 
			// label4
			// 
			label4.Anchor = AnchorStyles.Left;
			label4.AutoSize = true;
			label4.Location = new System.Drawing.Point(3, 99);
			label4.Name = A.ha(1031336792);
			label4.Size = new System.Drawing.Size(81, 13);
			label4.TabIndex = 5;
			label4.Text = A.ha(1031336768);
			// 
			// label1
			// 
			label1.Anchor = AnchorStyles.Left;
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(3, 71);
			label1.Name = A.ha(1031336877);
			label1.Size = new System.Drawing.Size(72, 13);
			label1.TabIndex = 7;
			label1.Text = A.ha(1031293210);
			label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// openFileDialog1
			// 
			openFileDialog1.CheckFileExists = false;
			openFileDialog1.CheckPathExists = false;
			openFileDialog1.Filter = A.ha(1031336854);
			openFileDialog1.Title = A.ha(1031336928);
			// 
			// openFileDialog2
			// 
			openFileDialog2.Filter = A.ha(1031336910);
			openFileDialog2.Title = A.ha(1031335960);
			// 
			// comboBoxCodePages
			// 
			comboBoxCodePages.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxCodePages.DropDownWidth = 230;
			comboBoxCodePages.FormattingEnabled = true;
			comboBoxCodePages.Location = new System.Drawing.Point(123, 36);
			comboBoxCodePages.Name = A.ha(1031336056);
			comboBoxCodePages.Size = new System.Drawing.Size(130, 21);
			comboBoxCodePages.TabIndex = 17;
			// 
			// label5
			// 
			label5.Anchor = AnchorStyles.Left;
			label5.AutoSize = true;
			label5.Location = new System.Drawing.Point(3, 39);
			label5.Name = A.ha(1031336036);
			label5.Size = new System.Drawing.Size(55, 13);
			label5.TabIndex = 18;
			label5.Text = A.ha(1031336016);
			label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// EDIConnectionManagerForm
			// 
			AcceptButton = buttonOK;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = buttonCancel;
			ClientSize = new System.Drawing.Size(374, 311);
			Controls.Add(tableLayoutPanel1);
			MinimizeBox = false;
			MinimumSize = new System.Drawing.Size(390, 350);
			Name = A.ha(1031336121);
			StartPosition = FormStartPosition.CenterParent;
			Text = A.ha(1031336088);
			Load += new EventHandler(EDIConnectionManagerForm_Load);
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel2.ResumeLayout(false);
			tableLayoutPanel3.ResumeLayout(false);
			tableLayoutPanel3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)numericUpDownColLength).EndInit();
			ResumeLayout(false);
		}

		/// <summary>
		/// Connection changes only when the dialog returns OK. The text is then parsed into
		/// Connection, its hash is updated from the same text, and the name, version and tree are
		/// re-rendered. Any failure is shown rather than thrown.
		/// </summary>
		void EditConfiguration(object sender, System.EventArgs e)
		{
			try
			{
				using (var textDlg = TextDlg())
				{
					if (textDlg.ShowDialog(this) != DialogResult.OK)
						return;

					Connection.ParseConfiguration(new StringReader(textDlg.TextResult));

					Connection.UpdateEDIMapConfigurationHash(textDlg.TextResult);

					BindConfiguration();
				}
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
		}

		/// <summary>
		/// Prefills the editor with the current configuration text, or empty text when there is
		/// none. The caller owns and disposes the returned dialog.
		/// </summary>
		TextDlg TextDlg()
		{
			var textDlg = new TextDlg
			{
				Text = A.ha(1031335376),

				Width = 800,
				Height = 600,

				Format = A.ha(1031276059),

				TextResult = Connection?.Configuration == null ? string.Empty : Connection.ConfigurationAsString(),
			};

			textDlg.OnTextValidate += (string value, ref string error) =>
			{
				try
				{
					// Parsing into a fresh Connection checks the text without touching the
					// connection being edited.
					new Connection().ParseConfiguration(new StringReader(value));
					return true;
				}
				catch (Exception ex)
				{
					// Reports the innermost exception message, so the user sees the root parse
					// error rather than a wrapper.
					error = ex.GetBaseException().Message;

					return false;
				}
			};

			var acceptButton = (Button)textDlg.AcceptButton;
			acceptButton.Text = A.ha(1031291259);

			// Sits on the accept button's row with the same size, at the left edge, and replaces
			// the editor text with a file chosen through openFileDialog2.
			var btn = new Button
			{
				Text = A.ha(1031293449),
				AccessibleName = A.ha(1031336189),
				Anchor = AnchorStyles.Left | AnchorStyles.Bottom,
				Location = new System.Drawing.Point(12, acceptButton.Top),
				Size = acceptButton.Size
			};
            btn.TabIndex = 3;

            btn.Click += (object sender, EventArgs e) =>
			{
				if (openFileDialog2.ShowDialog(textDlg) != DialogResult.OK) return;
				
				try
				{
					// A read failure is shown and leaves the current text unchanged.
					textDlg.TextResult = File.ReadAllText(openFileDialog2.FileName);
				}
				catch (Exception ex)
				{
					UtilsUI.ShowException(ex);
				}
			};

			textDlg.Controls.Add(btn);

			return textDlg;
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			UtilsUI.ShowHelp(this, UtilsUI.ShowException);
		}

		private void EDIConnectionManagerForm_Load(object sender, System.EventArgs e)
		{
			BindModel();
		}

		private void textBoxFilePath_TextChanged(object sender, System.EventArgs e)
		{
			// Writes into Connection on every change, including when BindFilePath sets the text.
			Connection.FilePath = textBoxFilePath.Text;
		}

		private void numericUpDownColLength_ValueChanged(object sender, System.EventArgs e)
		{
			// The cast truncates the decimal value toward zero.
			Connection.ColumnLength = (int)numericUpDownColLength.Value;
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			if (openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				Connection.FilePath = openFileDialog1.FileName;
				// Setting the text box also fires TextChanged, which writes the same path back.
				BindFilePath();
			}
		}

		/// <summary>
		/// Runs on Load; where a bound value differs, the matching change handler fires and writes
		/// it back to Connection.
		/// </summary>
		private void BindModel()
		{
			BindConfiguration();
			BindFilePath();
			BindEncoding();
			BindColumnLength();
		}

		private void BindColumnLength()
		{
			// NumericUpDown rejects values below Minimum, so Math.Max clamps; with no connection
			// or a length of 0 the control shows its Minimum.
			numericUpDownColLength.Value = Math.Max(numericUpDownColLength.Minimum, Connection?.ColumnLength ?? 0);
		}

		private void BindEncoding()
		{
			// With no connection, a fixed default code page is selected.
			comboBoxCodePages.SelectedValue = Connection?.CodePage ?? 28591;
		}

		private void BindConfiguration()
		{
			// The null-conditional chain leaves the box blank when there is no configuration or
			// description; otherwise it shows name, a separator and version.
			textBoxConfiguration.Text = Connection?.Configuration?.Let(
				cfg => cfg.description?.Let(d => d.name + A.ha(1031283582) + d.version));
			BindEDIMap();
		}

		private void BindEDIMap()
		{
			// Clearing first keeps each rebind after an edit from stacking a second tree.
			tv.Nodes.Clear();

			// Stays null when the configuration or top-level segment array is missing or has
			// length 0, which also clears the selection.
			var segment = Connection?.Configuration
				?.segments?.segment
				?.ValueIf(segments => segments.Length > 0)
				?.Let(RenderSegmentTreeNode);

			segment?.Expand();

			tv.SelectedNode = segment;
		}

		private void BindFilePath()
		{
			textBoxFilePath.Text = Connection?.FilePath;
		}

		private TreeNode RenderSegmentTreeNode(segment[] segments)
		{
			var rootNode = tv.Nodes.Add(Res.Connections.EDISegmentsNode);

			foreach (var segment in segments)
			{
				RenderSegment(segment, rootNode);
			}

			return rootNode;
		}

		/// <summary>
		/// Recursive. A segment node gets one grouping child for nested segments and one for
		/// fields, each only when its array has elements, so tree depth follows the configuration's
		/// nesting.
		/// </summary>
		void RenderSegment(segment segment, TreeNode parentNode)
		{
			var tn = parentNode.Nodes.Add(RenderSegmentText(segment));

			// render "segments"
			segment.segment1
				?.ValueIf(a => a.Length > 0)
				?.Apply(segments =>
					{
						var tn1 = tn.Nodes.Add(Res.Connections.EDISegmentsNode);

						foreach (var segment1 in segments)
						{
							RenderSegment(segment1, tn1);
						}
					});

			// render fields
			segment.field
				?.ValueIf(a => a.Length > 0)
				?.Apply(fields =>
					{
						var tn1 = tn.Nodes.Add(Res.Connections.EDIFieldsNode);

						foreach (var mapnode in fields.AsEnumerable())
						{
							RenderField(mapnode, tn1);
						}
					});
		}

		/// <summary>
		/// Repeats the segment pattern with a single grouping node for components; subcomponents
		/// end the tree as leaves.
		/// </summary>
		void RenderField(field field, TreeNode parentNode)
		{
			var tn = parentNode.Nodes.Add(RenderFieldText(field));

			// render "component"
			field.component?.ValueIf(a => a.Length > 0)
				?.Apply(components =>
					{
						var tn1 = tn.Nodes.Add(Res.Connections.EDIComponentsNode);

						foreach (var mapnode in components.AsEnumerable())
						{
							RenderComponent(mapnode, tn1);
						}
					});
		}

		void RenderComponent(component component, TreeNode parentNode)
		{
			var tn = parentNode.Nodes.Add(RenderComponentText(component));

			// render "subcomponent"
			component.subcomponent?.ValueIf(a => a.Length > 0)
				?.Apply(subcomponents =>
					{
						var tn1 = tn.Nodes.Add(Res.Connections.EDISubComponentsNode);

						foreach (var subcomponent in subcomponents.AsEnumerable())
						{
							RenderSubComponent(subcomponent, tn1);
						}
					});
		}

		void RenderSubComponent(subcomponent subcomponent, TreeNode parentNode)
		{
			parentNode.Nodes.Add(RenderSubComponenText(subcomponent));
		}

		internal static string RenderSegmentText(segment segment)
		{
			// Joins the segment code and XML tag with a fixed separator.
			return segment.segcode + A.ha(1031336148) + segment.xmltag;
		}

		internal static string RenderFieldText(field field)
		{
			return field.xmltag;
		}

		internal static string RenderComponentText(component component)
		{
			return component.xmltag;
		}

		internal static string RenderSubComponenText(subcomponent subcomponent)
		{
			return subcomponent.xmltag;
		}

		void comboBoxCodePages_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				// SelectedItem is cast to KeyValuePair<int, string>, so the list must hold
				// code-page pairs. A null selection makes the cast throw, which is caught and
				// shown.
				Connection.CodePage = ((System.Collections.Generic.KeyValuePair<int, string>)comboBoxCodePages.SelectedItem).Key;
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
		}

		private TableLayoutPanel tableLayoutPanel1;
		private TreeView tv;
		private ToolTip toolTip1;
		private TableLayoutPanel tableLayoutPanel2;
		private Button button3;
		private TextBox textBoxConfiguration;
		private Button buttonCancel;
		private Button buttonOK;
		private Button button2;
		private Button button1;
		private Label label1;
		private Label label2;
		private TextBox textBoxFilePath;
		private Label label3;
		private Label label4;
		private NumericUpDown numericUpDownColLength;
		private OpenFileDialog openFileDialog1;
		private OpenFileDialog openFileDialog2;
		private ComboBox comboBoxCodePages;
		private Label label5;
		private TableLayoutPanel tableLayoutPanel3;
	}
}
