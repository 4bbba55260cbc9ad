/*
 * Shows a dialog for editing mapping text in a multiline text box. The toolbar buttons load the
 * text from a file, save it to a file, copy all of it to the clipboard, or replace all of it with
 * the clipboard contents. Callers pass text in and read it back through Mappings. The setter also
 * keeps a snapshot of the text. When the dialog closes with a Cancel result, the closing handler
 * compares the current text with that snapshot and asks for confirmation if they differ.
 */
using System;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	public class MappingsEditor : Form
	{
		private System.ComponentModel.IContainer components;

		private ToolStripContainer toolStripContainer1;

		private TextBox textBox1;

		private TextBox label1;

		private ToolStripAnchored toolStrip1;

		private ToolStripButton toolStripButton1;

		private ToolStripButton toolStripButton2;

		private ToolStripSeparator toolStripSeparator1;

		private ToolStripButton toolStripButton3;

		private ToolStripButton toolStripButton4;

		private Button okButton;

		private Button cancelButton;

		/// <summary>
		/// Snapshot of the last value given to the Mappings setter, which the closing handler uses
		/// to detect edits.
		/// </summary>
		private string initialText;

		public string Mappings
		{
			get
			{
				return this.textBox1.Text;
			}
			set
			{
				// The snapshot is stored first, so the text box and the snapshot match and only
				// later edits count as changes.
				this.initialText = value;
				this.textBox1.Text = value;
			}
		}

		public MappingsEditor()
		{
			this.InitializeComponent();
			base.ShowIcon = false;
			base.FormClosing += new FormClosingEventHandler(this.MappingsEditor_FormClosing);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Puts the caret at the start with nothing selected after the text has been loaded.
			this.textBox1.SelectionStart = 0;
			this.textBox1.SelectionLength = 0;
		}

		private void MappingsEditor_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Because of short-circuiting, the question is only asked for a Cancel result with
			// changed text. Answering No cancels the close, so the dialog stays open with the
			// edits kept.
			if (base.DialogResult == DialogResult.Cancel && this.textBox1.Text != this.initialText && MessageBox.Show(Res.DataFlowMappingControlResources.WarningMappingsChanged, i.S.A.ha(-1439946969), MessageBoxButtons.YesNo) == DialogResult.No)
			{
				e.Cancel = true;
			}
		}

		private void toolStripButton1_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog openFileDialog = new OpenFileDialog())
			{
				openFileDialog.Multiselect = false;
				openFileDialog.FileName = string.Empty;
				openFileDialog.Filter = Res.DataFlowMappingControlResources.MappingsFileType;
				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					// Replaces the whole text rather than inserting at the caret. The snapshot is
					// left alone, so cancelling afterwards still prompts.
					this.textBox1.Text = System.IO.File.ReadAllText(openFileDialog.FileName);
				}
			}
		}

		private void toolStripButton2_Click(object sender, EventArgs e)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = Res.DataFlowMappingControlResources.MappingsFileType;
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(saveFileDialog.FileName))
				{
					// Writes exactly what Mappings returns, which is the current text box content,
					// to the chosen file.
					streamWriter.Write(this.Mappings);
				}
			}
		}

		private void toolStripButton3_Click(object sender, EventArgs e)
		{
			// The copy takes the whole text whatever the user had selected, and the selection is
			// cleared again afterwards.
			this.textBox1.SelectAll();
			this.textBox1.Copy();
			this.textBox1.DeselectAll();
		}

		private void toolStripButton4_Click(object sender, EventArgs e)
		{
			this.textBox1.SelectAll();
			// Pasting over a full selection replaces all the text with the clipboard contents.
			this.textBox1.Paste();
			this.textBox1.DeselectAll();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(MappingsEditor));
			this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.textBox1 = new TextBox();
			this.label1 = new TextBox();
			this.toolStrip1 = new ToolStripAnchored();
			this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton4 = new System.Windows.Forms.ToolStripButton();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.toolStripContainer1.ContentPanel.SuspendLayout();
			this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			base.SuspendLayout();
			this.toolStripContainer1.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.toolStripContainer1.BottomToolStripPanelVisible = false;
			this.toolStripContainer1.ContentPanel.Controls.Add(this.textBox1);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.label1);
			this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(460, 375);
			this.toolStripContainer1.LeftToolStripPanelVisible = false;
			this.toolStripContainer1.Location = new System.Drawing.Point(12, 12);
			this.toolStripContainer1.Name = i.S.A.ha(-1439946947);
			this.toolStripContainer1.RightToolStripPanelVisible = false;
			this.toolStripContainer1.Size = new System.Drawing.Size(460, 400);
			this.toolStripContainer1.TabIndex = 0;
			this.toolStripContainer1.Text = i.S.A.ha(-1439946947);
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
			this.textBox1.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.textBox1.Font = new System.Drawing.Font(i.S.A.ha(-1439946985), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
			this.textBox1.Location = new System.Drawing.Point(3, 94);
			this.textBox1.Multiline = true;
			this.textBox1.Name = i.S.A.ha(-1439946906);
			this.textBox1.ScrollBars = ScrollBars.Vertical;
			this.textBox1.Size = new System.Drawing.Size(454, 278);
			this.textBox1.TabIndex = 1;
			this.label1.BackColor = System.Drawing.SystemColors.Control;
			this.label1.BorderStyle = BorderStyle.None;
			this.label1.Location = new System.Drawing.Point(3, 3);
			this.label1.Multiline = true;
			this.label1.Name = i.S.A.ha(-1439946884);
			this.label1.ReadOnly = true;
			this.label1.Size = new System.Drawing.Size(454, 94);
			this.label1.TabIndex = 0;
			this.label1.TabStop = false;
			this.label1.Text = i.S.A.ha(-1439946930);
			this.toolStrip1.Dock = DockStyle.None;
			this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new ToolStripItem[]
			{
				this.toolStripButton1,
				this.toolStripButton2,
				this.toolStripSeparator1,
				this.toolStripButton3,
				this.toolStripButton4
			});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = i.S.A.ha(-1439956064);
			this.toolStrip1.Size = new System.Drawing.Size(460, 25);
			this.toolStrip1.Stretch = true;
			this.toolStrip1.TabIndex = 1;
			this.toolStrip1.Text = i.S.A.ha(-1439956064);
			this.toolStripButton1.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.toolStripButton1.Image = (System.Drawing.Image)componentResourceManager.GetObject(i.S.A.ha(-1439947716));
			this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton1.Name = i.S.A.ha(-1439947748);
			this.toolStripButton1.Size = new System.Drawing.Size(23, 22);
			this.toolStripButton1.Text = i.S.A.ha(-1439947658);
			this.toolStripButton1.Click += new EventHandler(this.toolStripButton1_Click);
			this.toolStripButton2.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.toolStripButton2.Image = (System.Drawing.Image)componentResourceManager.GetObject(i.S.A.ha(-1439947710));
			this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton2.Name = i.S.A.ha(-1439947358);
			this.toolStripButton2.Size = new System.Drawing.Size(23, 22);
			this.toolStripButton2.Text = i.S.A.ha(-1439947332);
			this.toolStripButton2.Click += new EventHandler(this.toolStripButton2_Click);
			this.toolStripSeparator1.Name = i.S.A.ha(-1439910486);
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			this.toolStripButton3.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.toolStripButton3.Image = (System.Drawing.Image)componentResourceManager.GetObject(i.S.A.ha(-1439947384));
			this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton3.Name = i.S.A.ha(-1439947288);
			this.toolStripButton3.Size = new System.Drawing.Size(23, 22);
			this.toolStripButton3.Text = i.S.A.ha(-1439911711);
			this.toolStripButton3.Click += new EventHandler(this.toolStripButton3_Click);
			this.toolStripButton4.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.toolStripButton4.Image = (System.Drawing.Image)componentResourceManager.GetObject(i.S.A.ha(-1439947326));
			this.toolStripButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton4.Name = i.S.A.ha(-1439947485);
			this.toolStripButton4.Size = new System.Drawing.Size(23, 22);
			this.toolStripButton4.Text = i.S.A.ha(-1439911743);
			this.toolStripButton4.Click += new EventHandler(this.toolStripButton4_Click);
			this.okButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(316, 426);
			this.okButton.Name = i.S.A.ha(-1439899611);
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 4;
			this.okButton.Text = i.S.A.ha(-1439903938);
			this.okButton.UseVisualStyleBackColor = true;
			this.cancelButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(397, 426);
			this.cancelButton.Name = i.S.A.ha(-1439899596);
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = i.S.A.ha(-1439903977);
			this.cancelButton.UseVisualStyleBackColor = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(484, 461);
			base.Controls.Add(this.cancelButton);
			base.Controls.Add(this.okButton);
			base.Controls.Add(this.toolStripContainer1);
			base.Name = i.S.A.ha(-1439947458);
			this.Text = i.S.A.ha(-1439946969);
			this.toolStripContainer1.ContentPanel.ResumeLayout(false);
			this.toolStripContainer1.ContentPanel.PerformLayout();
			this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.PerformLayout();
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
