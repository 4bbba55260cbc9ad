/*
 * A dialog that lets the user choose a JavaScript source from one of three options: the built-in
 * template, a script from the downloader's library cache, or a local file. Every change of option,
 * library selection or file path goes through UpdatePreview. UpdatePreview loads the content with
 * GetScriptContent and enables OK only for non-empty content. It then lists the script's
 * parameters, found by running it through JavaScriptParametersStorage, and shows the source in the
 * Script tab. Template and JsDownloader must be set before the form loads, because Load reads
 * jsDownloader at once. When the cache needs updating, a BackgroundWorker refreshes it and
 * repopulates the list when it finishes.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Puzzle.SyntaxBox;

namespace WelreRio.SqlServer.SSIS
{
	public class JsScriptChooserForm : Form
	{
		/// <summary>
		/// Returned unchanged when the built-in option is checked.
		/// </summary>
		string template;
		/// <summary>
		/// Supplies script names, cached script content, the script type and the cache refresh.
		/// </summary>
		JavaScriptDownloader jsDownloader;
		/// <summary>
		/// When null, the open-file dialog keeps its default folder.
		/// </summary>
		string initialDirectory;

		private IContainer components;
		private ComboBox comboBoxScripts;
		private Button buttonCancel;
		private Button buttonOK;
		private RadioButton radioButtonUrl;
		private RadioButton radioButtonScript;
		private BackgroundWorker backgroundWorkerUpdate;
		private StatusStrip statusStrip;
		private ToolStripStatusLabel labelSyncStatus;
		private ToolStripStatusLabel labelStatus;
		private ToolStripStatusLabel labelSpacer;
		private TextBox textBoxUrl;
		private Button buttonV4Help;
		private RadioButton radioButtonBuiltIn;
		private Button buttonBrowse;
		private EditBox editBox;
		private TabControl tabControl;
		private TabPage tabPageParameters;
		private TabPage tabPageSource;
		private RichTextBox richTextBox;

		public JsScriptChooserForm()
		{
			InitializeComponent();
			
			// Make URLs clickable
			RichTextBoxExtensions.EnableOpeningLinksInBrowser(this.richTextBox);
			// Fix RichTextBox margin
			RichTextBoxExtensions.SetInnerMargins(this.richTextBox, 10, 10, 0, 0);

			editBox.Format = "JavaScript";
		}

		private void comboBoxScripts_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Switch to the script option when selecting a script.
			radioButtonScript.Checked = true;
			UpdatePreview();
		}

		// Update the scripts cache in the background, and reenable comboBoxScripts if done.
		private void DownloadScriptCache()
		{
			labelStatus.Image = Properties.Resources.download_32x32;
			// DoWork cannot stop the refresh, so a cancellation request here only tells the
			// completion handler to leave the closing form's controls alone.
			FormClosing += delegate
			{
				if (backgroundWorkerUpdate.IsBusy)
					backgroundWorkerUpdate.CancelAsync();
			};
			backgroundWorkerUpdate.DoWork += delegate
			{
				// This operation is not cancellable.
				jsDownloader.UpdateScriptsCacheIfNecessary();
			};
			backgroundWorkerUpdate.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e)
			{
				// DoWork never sets Cancel, so e.Cancelled stays false, and CancellationPending is
				// what shows the form is closing.
				if (e.Cancelled || backgroundWorkerUpdate.CancellationPending)
					return;

				if (e.Error == null)
				{
					// Names are read again from the cache that was just refreshed.
					string[] scripts = jsDownloader.GetScriptNames();
					labelStatus.Image = Properties.Resources.info_20x20;
					labelSyncStatus.Text = string.Format(Res.JavaScriptCommon.ScriptsCacheUpdateSuccess_1P, scripts.Length);
					UpdateScriptNames(scripts);
				}
				else
				{
					labelStatus.Image = Properties.Resources.erase_16x16;
					// Both labels open the exception details when clicked.
					labelStatus.Click += delegate { UtilsUI.ShowException(e.Error); };
					labelSyncStatus.Text = Res.JavaScriptCommon.FailedRetrieveLatestScripts;
					labelSyncStatus.Click += delegate { UtilsUI.ShowException(e.Error); };
				}
				// The selection handler is attached only after the list is repopulated. This
				// way, setting DataSource and SelectedIndex does not switch the option to the
				// library script. After a failure the scripts already in the cache stay selectable.
				comboBoxScripts.SelectedIndexChanged += comboBoxScripts_SelectedIndexChanged;
			};

			// Handlers are attached on each call, so this must run once per form; RunWorkerAsync
			// also throws if the worker is still busy.
			backgroundWorkerUpdate.RunWorkerAsync();
		}

		// Populate candidate scripts combo box
		private void UpdateScriptNames(string[] scripts)
		{
			// Setting DataSource resets the selection, so the shown name is restored afterwards.
			// If "a.js" is gone from the new list, SelectedIndex ends at -1 and the first entry is
			// picked.
			string currentValue = comboBoxScripts.Text;
			comboBoxScripts.DataSource = scripts;
			comboBoxScripts.Text = currentValue;
			if (comboBoxScripts.SelectedIndex < 0 && scripts.Length > 0)
				comboBoxScripts.SelectedIndex = 0;
			// With an empty list the library option, combo box and help button stay disabled, as
			// the designer leaves them.
			radioButtonScript.Enabled = comboBoxScripts.Enabled = buttonV4Help.Enabled = scripts.Length > 0;
		}

		// Returns the script currently displayed in the textbox region, according to the selected option.
		public string SelectedScriptContent
		{
			get { return GetScriptContent(true); }
		}

		/// <summary>
		/// Options are tested in order: built-in, library, then file. Passing true prepends a
		/// comment line naming the remote page; the preview passes false. A file path that does not
		/// exist gives an empty string, which disables OK.
		/// </summary>
		private string GetScriptContent(bool excludeScriptJsHelperBlock)
		{
			if (radioButtonBuiltIn.Checked)
				return template;
			
			if (radioButtonScript.Checked)
				return FixLineBreaks(
					(excludeScriptJsHelperBlock ? "//Remote script called: " + GetRemotePage() + "\r\n" : string.Empty)
					+ jsDownloader.GetScriptContent(comboBoxScripts.Text)
					);

			if (!System.IO.File.Exists(textBoxUrl.Text))
				return string.Empty;

			return FixLineBreaks(System.IO.File.ReadAllText(textBoxUrl.Text));
		}


		/// <summary>
		/// The regex turns "a\r\nb\rc" into "a\nb\nc". A bare \n already matches its replacement,
		/// and a \r at the very end has no following character, so it is kept.
		/// </summary>
		private static string FixLineBreaks(string text)
		{
			// Convert all to pure \n format
			return Regex.Replace(text, @"\r\n|\r(?=[^\n])|(?<=[^\r])\n", "\n");
		}

		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dlg = new OpenFileDialog { Filter = Res.JavaScriptCommon.FileType })
			{
				if (initialDirectory != null)
					dlg.InitialDirectory = initialDirectory;

				// A cancelled dialog leaves the path and the option unchanged.
				if (dlg.ShowDialog() != DialogResult.OK)
					return;

				// The text change triggers a preview, and checking the option can trigger another.
				textBoxUrl.Text = dlg.FileName;
				radioButtonUrl.Checked = true;
			}
		}

		private void buttonV4Help_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start(GetRemotePage());
		}

		private string GetRemotePage()
		{
			// Used for the help button, the header line, the parameters text and telemetry.
			return JavaScriptDownloader.GetDrupalPage(comboBoxScripts.Text);
		}

		private void UpdatePreview()
		{
			// Without the header line, the preview shows and parses only the script itself.
			string source = GetScriptContent(false);
			buttonOK.Enabled = !string.IsNullOrEmpty(source);

			UpdateParameters(source);

			editBox.Text = source;
			// Reset scroll position
			editBox.Caret.Position.Y = 0;
			editBox.ScrollIntoView(0);
		}

		private void UpdateParameters(string source)
		{
			richTextBox.Clear();
			if (string.IsNullOrEmpty(source))
			{
				richTextBox.AppendText("No script is selected.");
				return;
			}

			// Both fonts are built from the current selection font, and the bold one adds Bold to
			// its style.
			using (Font regularFont = new Font(richTextBox.SelectionFont, richTextBox.SelectionFont.Style))
			using (Font highLightFont = new Font(richTextBox.SelectionFont, FontStyle.Bold | richTextBox.SelectionFont.Style))
				try
				{
					// Running the script can throw, and any exception falls through to the red
					// message below.
					NameValueCollection collection = GetParameters(source);
					
					if (collection.Count > 0)
					{
						richTextBox.AppendText("\n");
						// Each parameter appears as an indented bold name, then " - " and its
						// label.
						foreach (string key in collection)
						{
							richTextBox.SelectionFont = regularFont;
							richTextBox.AppendText("   ");
							
							richTextBox.SelectionFont = highLightFont;
							richTextBox.AppendText(key);
							
							richTextBox.SelectionFont = regularFont;
							richTextBox.AppendText(" - " + collection[key]);
							
							richTextBox.AppendText(Environment.NewLine);
						}
					}
					else if (radioButtonBuiltIn.Checked)
					{
						richTextBox.AppendText("This built-in script has no input parameters.");
					}
					else
					{
						richTextBox.AppendText("This script has no input parameters defined. You should define your input parameters in the script helper block!");
					}

					// Also update the script path
					if (radioButtonScript.Checked)
						richTextBox.AppendText("\r\nScript path: " + GetRemotePage());
				}
				catch (Exception)
				{
					// The previous colour is restored so that later appended text is not red.
					Color buf = richTextBox.SelectionColor;

					richTextBox.SelectionColor = Color.Red;
					richTextBox.AppendText("The script could not be executed in the UI environment. For help, you can ask the script your question anyway or post in the developers forum.");
					richTextBox.SelectionColor = buf;
				}
		}

		private NameValueCollection GetParameters(string source)
		{
			// We need an instance of JavaScriptExecutionHelper to be able to run the script
			// and retrieve Parameters.

			JavaScriptParametersStorage storage = new JavaScriptParametersStorage(jsDownloader.ScriptType == JsScriptType.Task, 
				string.Empty, source, (string)null, (System.Collections.IDictionary)null, (string)null,
				(Microsoft.SqlServer.Dts.Runtime.Connections)null, true);

			var parameters = storage.ExecutionHelper.Parameters;

			NameValueCollection collection = new NameValueCollection();
			// A null Parameters object gives an empty collection, which leads to a no-parameters
			// message. Each property of the prototype counts as one parameter, and its value's
			// "Label" entry becomes the text shown.
			if (parameters != null)
			foreach (var item in parameters.Prototype.Properties)
			{
				var parameterPropertyBag = item.Value as Jurassic.Library.ObjectInstance;

				collection.Add(item.Key.ToString(), (string)parameterPropertyBag["Label"]);
			}

			return collection;
		}

		/// <summary>
		/// These are write-only setters that feed the fields above and must be assigned before
		/// showing the form.
		/// </summary>
		public string Template { set { template = value; } }
		public JavaScriptDownloader JsDownloader { set { jsDownloader = value; } }
		public string InitialDirectory { set { initialDirectory = value; } }

		private void RadioButton_CheckedChanged(object sender, EventArgs e)
		{
			// CheckedChanged fires on both the button being cleared and the one being checked.
			// Acting only on the checked one previews once per switch.
			if (((RadioButton)sender).Checked)
				UpdatePreview();
		}

		private void textBoxUrl_TextChanged(object sender, EventArgs e)
		{
			UpdatePreview();
		}

		private void JsScriptChooserForm_Load(object sender, EventArgs e)
		{
			// The form can grow, but it cannot shrink below its designed size.
			MinimumSize = Size;
			labelStatus.Text = string.Empty;

			// These names come from the current cache, before any refresh.
			string[] scripts = jsDownloader.GetScriptNames();
			if (scripts.Length > 0)
			{
				labelStatus.Image = Properties.Resources.info_20x20;
				labelSyncStatus.Text = string.Format(Res.JavaScriptCommon.TotalScriptsAvailableInCache_1P, scripts.Length);
			}
			UpdateScriptNames(scripts);

			// The selection handler is wired only after UpdateScriptNames, for the same reason as
			// in the download path. While a refresh runs, it is wired only once the refresh
			// ends.
			if (jsDownloader.CacheNeedsUpdate)
				DownloadScriptCache();
			else
				comboBoxScripts.SelectedIndexChanged += comboBoxScripts_SelectedIndexChanged;

			// The first preview shows the built-in template, which the designer leaves checked.
			UpdatePreview();
		}

		private void JsScriptChooserForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Track successful script loads in remote mode.

			if (radioButtonScript.Checked && DialogResult == DialogResult.OK)
				Telemetry.TrackEvent("ScriptDownloaded",
					new System.Collections.Generic.Dictionary<string, string>
			{
				{ "Script", comboBoxScripts.Text},
				{ "ScriptType", jsDownloader.ScriptType.ToString()},
				{ "Source", GetRemotePage()},
			}, null);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// The designer starts the combo box and the library option disabled, and the OK and Cancel
		/// buttons set DialogResult.
		/// </summary>
		private void InitializeComponent()
		{
			this.comboBoxScripts = new ComboBox();
			this.buttonCancel = new Button();
			this.buttonOK = new Button();
			this.radioButtonUrl = new RadioButton();
			this.radioButtonScript = new RadioButton();
			this.backgroundWorkerUpdate = new BackgroundWorker();
			this.statusStrip = new StatusStrip();
			this.labelSpacer = new ToolStripStatusLabel();
			this.labelStatus = new ToolStripStatusLabel();
			this.labelSyncStatus = new ToolStripStatusLabel();
			this.textBoxUrl = new TextBox();
			this.buttonV4Help = new Button();
			this.radioButtonBuiltIn = new RadioButton();
			this.buttonBrowse = new Button();
			this.tabControl = new TabControl();
			this.tabPageParameters = new TabPage();
			this.richTextBox = new RichTextBox();
			this.tabPageSource = new TabPage();
			this.editBox = new EditBox();
			this.statusStrip.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tabPageParameters.SuspendLayout();
			this.tabPageSource.SuspendLayout();
			this.SuspendLayout();
			// 
			// comboBoxScripts
			// 
			this.comboBoxScripts.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.comboBoxScripts.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxScripts.Enabled = false;
			this.comboBoxScripts.FormattingEnabled = true;
			this.comboBoxScripts.Location = new Point(159, 43);
			this.comboBoxScripts.Name = "comboBoxScripts";
			this.comboBoxScripts.Size = new Size(338, 21);
			this.comboBoxScripts.TabIndex = 2;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.ImeMode = ImeMode.NoControl;
			this.buttonCancel.Location = new Point(451, 447);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(88, 23);
			this.buttonCancel.TabIndex = 9;
			this.buttonCancel.Text = "Cancel";
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.ImeMode = ImeMode.NoControl;
			this.buttonOK.Location = new Point(356, 447);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new Size(88, 23);
			this.buttonOK.TabIndex = 8;
			this.buttonOK.Text = "OK";
			// 
			// radioButtonUrl
			// 
			this.radioButtonUrl.AutoSize = true;
			this.radioButtonUrl.Location = new Point(15, 78);
			this.radioButtonUrl.Name = "radioButtonUrl";
			this.radioButtonUrl.Size = new Size(135, 17);
			this.radioButtonUrl.TabIndex = 4;
			this.radioButtonUrl.Text = "Load script from file:";
			this.radioButtonUrl.UseVisualStyleBackColor = true;
			this.radioButtonUrl.CheckedChanged += new EventHandler(this.RadioButton_CheckedChanged);
			// 
			// radioButtonScript
			// 
			this.radioButtonScript.AutoSize = true;
			this.radioButtonScript.Enabled = false;
			this.radioButtonScript.Location = new Point(15, 46);
			this.radioButtonScript.Name = "radioButtonScript";
			this.radioButtonScript.Size = new Size(138, 17);
			this.radioButtonScript.TabIndex = 1;
			this.radioButtonScript.Text = "Use script from library:";
			this.radioButtonScript.UseVisualStyleBackColor = true;
			this.radioButtonScript.CheckedChanged += new EventHandler(this.RadioButton_CheckedChanged);
			// 
			// backgroundWorkerUpdate
			// 
			this.backgroundWorkerUpdate.WorkerSupportsCancellation = true;
			// 
			// statusStrip
			// 
			this.statusStrip.Items.AddRange(new ToolStripItem[] {
				this.labelSpacer,
				this.labelStatus,
				this.labelSyncStatus});
			this.statusStrip.Location = new Point(0, 481);
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.Size = new Size(551, 22);
			this.statusStrip.SizingGrip = false;
			this.statusStrip.TabIndex = 18;
			this.statusStrip.Text = "statusStrip";
			// 
			// labelSpacer
			// 
			this.labelSpacer.Name = "labelSpacer";
			this.labelSpacer.Size = new Size(10, 17);
			this.labelSpacer.Text = " ";
			// 
			// labelStatus
			// 
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new Size(56, 17);
			this.labelStatus.Text = "Status";
			// 
			// labelSyncStatus
			// 
			this.labelSyncStatus.Name = "labelSyncStatus";
			this.labelSyncStatus.Size = new Size(220, 17);
			this.labelSyncStatus.Text = "Sync status";
			// 
			// textBoxUrl
			// 
			this.textBoxUrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.textBoxUrl.Location = new Point(159, 78);
			this.textBoxUrl.Name = "textBoxUrl";
			this.textBoxUrl.Size = new Size(338, 20);
			this.textBoxUrl.TabIndex = 5;
			this.textBoxUrl.TextChanged += new EventHandler(this.textBoxUrl_TextChanged);
			// 
			// buttonV4Help
			// 
			this.buttonV4Help.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.buttonV4Help.BackgroundImageLayout = ImageLayout.Center;
			this.buttonV4Help.Image = Properties.Resources.help;
			this.buttonV4Help.Location = new Point(503, 38);
			this.buttonV4Help.Name = "buttonV4Help";
			this.buttonV4Help.Size = new Size(32, 32);
			this.buttonV4Help.TabIndex = 3;
			this.buttonV4Help.UseVisualStyleBackColor = true;
			this.buttonV4Help.Click += new EventHandler(this.buttonV4Help_Click);
			// 
			// radioButtonBuiltIn
			// 
			this.radioButtonBuiltIn.AutoSize = true;
			this.radioButtonBuiltIn.Checked = true;
			this.radioButtonBuiltIn.Location = new Point(15, 16);
			this.radioButtonBuiltIn.Name = "radioButtonBuiltIn";
			this.radioButtonBuiltIn.Size = new Size(488, 17);
			this.radioButtonBuiltIn.TabIndex = 0;
			this.radioButtonBuiltIn.TabStop = true;
			this.radioButtonBuiltIn.Text = "Use built-in script template";
			this.radioButtonBuiltIn.UseVisualStyleBackColor = true;
			this.radioButtonBuiltIn.CheckedChanged += new EventHandler(this.RadioButton_CheckedChanged);
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.buttonBrowse.Location = new Point(503, 76);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new Size(32, 25);
			this.buttonBrowse.TabIndex = 6;
			this.buttonBrowse.Text = "...";
			this.buttonBrowse.UseVisualStyleBackColor = true;
			this.buttonBrowse.Click += new EventHandler(this.buttonBrowse_Click);
			// 
			// tabControl
			// 
			this.tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tabControl.Controls.Add(this.tabPageParameters);
			this.tabControl.Controls.Add(this.tabPageSource);
			this.tabControl.Location = new Point(12, 119);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new Size(523, 322);
			this.tabControl.TabIndex = 7;
			// 
			// tabPageParameters
			// 
			this.tabPageParameters.Controls.Add(this.richTextBox);
			this.tabPageParameters.Location = new Point(4, 22);
			this.tabPageParameters.Name = "tabPageParameters";
			this.tabPageParameters.Padding = new Padding(3);
			this.tabPageParameters.Size = new Size(515, 296);
			this.tabPageParameters.TabIndex = 0;
			this.tabPageParameters.Text = "Parameters";
			this.tabPageParameters.UseVisualStyleBackColor = true;
			// 
			// richTextBox
			// 
			this.richTextBox.BackColor = Color.White;
			this.richTextBox.BorderStyle = BorderStyle.None;
			this.richTextBox.Dock = DockStyle.Fill;
			this.richTextBox.Location = new Point(3, 3);
			this.richTextBox.Name = "richTextBox";
			this.richTextBox.ReadOnly = true;
			this.richTextBox.Size = new Size(509, 290);
			this.richTextBox.TabIndex = 0;
			this.richTextBox.Text = string.Empty;
			// 
			// tabPageSource
			// 
			this.tabPageSource.Controls.Add(this.editBox);
			this.tabPageSource.Location = new Point(4, 22);
			this.tabPageSource.Name = "tabPageSource";
			this.tabPageSource.Padding = new Padding(3);
			this.tabPageSource.Size = new Size(515, 296);
			this.tabPageSource.TabIndex = 1;
			this.tabPageSource.Text = "Script";
			this.tabPageSource.UseVisualStyleBackColor = true;
			// 
			// editBox
			// 
			this.editBox.Dock = DockStyle.Fill;
			this.editBox.Font = new Font("Courier New", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.editBox.Format = "Text";
			this.editBox.Location = new Point(3, 3);
			this.editBox.MinimumSize = new Size(300, 150);
			this.editBox.Name = "editBox";
			this.editBox.ReadOnly = true;
			this.editBox.ShowFormat = false;
			this.editBox.ShowToolbar = false;
			this.editBox.Size = new Size(509, 290);
			this.editBox.TabIndex = 26;
			// 
			// JsScriptChooserForm
			// 
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackgroundImageLayout = ImageLayout.None;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(551, 503);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.radioButtonBuiltIn);
			this.Controls.Add(this.buttonV4Help);
			this.Controls.Add(this.buttonBrowse);
			this.Controls.Add(this.textBoxUrl);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.radioButtonScript);
			this.Controls.Add(this.radioButtonUrl);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.comboBoxScripts);
			this.Name = "JsScriptChooserForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Choose Script";
			this.FormClosed += new FormClosedEventHandler(this.JsScriptChooserForm_FormClosed);
			this.Load += new EventHandler(this.JsScriptChooserForm_Load);
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.tabControl.ResumeLayout(false);
			this.tabPageParameters.ResumeLayout(false);
			this.tabPageSource.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
