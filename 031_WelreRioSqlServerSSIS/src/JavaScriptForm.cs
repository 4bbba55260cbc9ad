/*
 * Hosts the design-time editor dialog for a JavaScript task, pairing a script editor tab with the
 * task's Parameters and General tabs. The constructor loads saved properties into a working copy
 * (EditedProperties), opens that code in a temp-file editor, and builds the tabs and the import,
 * export and disconnect buttons, in that order. Tab switches, imports and parameter validation
 * push editor text and view data into EditedProperties and refresh the error line. OK, Cancel and
 * window closing share m_isOK so that only one of them asks whether to save changed script text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Puzzle.SyntaxBox.Shared;
using System.IO;
using System.Windows.Forms.Integration;
using System.Drawing;
using EnvDTE;
using EnvDTE80;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("http://www.vendor.example/ssis/javascript-task")]
	internal sealed class JavaScriptForm : BaseTaskUI
	{
		/// <summary>
		/// Connection service taken from the constructor's connections argument; the parameters
		/// view gets it in ModifyLayout.
		/// </summary>
		IDtsConnectionService m_connectionSrv;
		DTE2 m_dte;
		EnvDTE.Project m_project;
		IServiceProvider m_serviceProvider;

		/// <summary>
		/// Temp file holding the script, created in CreateEditor and shared by the editor
		/// controller and the import/export view.
		/// </summary>
		string m_inMemJSFilePath;
		VSEditorUtils m_vsc;
		TabPage m_tabScript;
		TabPage m_tabParameters;
		TabControl m_tabControl;
		ToolTip m_toolTip;
		TreeView m_treeView;
		TreeNode m_taskNode;
		ElementHost m_host;
		JavaScriptSetupParametersView m_setupView;
		JavaScriptView m_view;

		/// <summary>
		/// Set by OnOK and OnCancel before they close the dialog, so OnClosing skips its own save
		/// prompt and only removes the editor filter.
		/// </summary>
		bool m_isOK;
		/// <summary>
		/// Becomes true only in OnLoad when the editor reports IsVS2017; until then resizing does
		/// not redraw editor marks.
		/// </summary>
		bool m_onLoadCompleted;
		string m_addTitle;
		string m_documentation;

		internal JavaScriptForm
			(TaskHost td, object connections, DTE2 dte, EnvDTE.Project project, IServiceProvider serviceProvider)
			: base(
				Res.JavaScript.Title,
				Res.JavaScript.TaskIcon,
				Res.JavaScript.Description,
				td,
				connections)
		{
			// A null host and a host whose inner object is not a JavaScriptTask both throw here.
			if (td == null || !(td.InnerObject is JavaScriptTask))
				throw new ArgumentNullException("taskHost", Res.JavaScript.CantInitializeNonTask);

			JavaScriptTask jst = (JavaScriptTask)td.InnerObject;

			if (null == connections)
				throw new ArgumentNullException("connections");

			m_connectionSrv = (IDtsConnectionService)connections;
			m_dte = dte;
			m_project = project;
			m_serviceProvider = serviceProvider;

			// Suffix appended to the window title in ParameterOnValidate.
			m_addTitle = UtilsUI.GetVersionFx();

			// Load connections.
			jst.SavedProperties.LoadLinkedProperties(m_connectionSrv.GetConnections(), null, false);
			// Load parameters.
			jst.SavedProperties.ParametersValues = UtilsUI.LoadPropsFromVars(td);
			// Create edit object.
			jst.EditedProperties = new JavaScriptPropertiesStorage(jst.SavedProperties);

			// The order matters: CreateEditor reads EditedProperties built above, CreateView needs
			// the editor for its host and temp file, UpdateLayout places the views and host into
			// tabs, and ModifyLayout positions buttons against the tab control.
			CreateEditor();
			CreateView();
			UpdateLayout();
			ModifyLayout();

			this.SizeChanged += (a , b) =>
				{
					if (m_onLoadCompleted)
						m_vsc.InvalidateMarks();
				};
		}

		protected override void OnOK(object sender, EventArgs e)
		{
			// Marks the close as handled, so the OnClosing triggered by the base OK handling does
			// not ask to save again.
			m_isOK = true;

			// Close editor and update script.
			GetTask().EditedProperties.JavaScriptCode = m_vsc.CloseEditor();

			// CloseEditor runs first so the final editor text is already in EditedProperties when
			// the base handler and the view commits run.
			base.OnOK(sender, e);

			using (WaitCursor wc = new WaitCursor())
				try
				{
					// Readonly views need to save their data to edit properties.
					m_view.CommitData(false);
					// Refresh parameters.
					m_setupView.RefreshParameters();
					// Readonly views need to save their data.
					// Changed props don't trigger events on readonly props.
					m_view.CommitData(true);
				}
				catch (Exception ex)
				{
					// Commit or refresh failures are shown in an error form instead of escaping
					// the OK handler.
					ScriptUtils.ShowErrorForm(ex, (TaskHost as TaskHost).Name, Res.JavaScript.ExceptionWindowTitle,true);
				}

			// The error line is rebuilt after the commits because they can change properties that
			// produce errors.
			RefreshPropertyErrorText();

			// Save properties
			if (this.DialogResult == DialogResult.OK)
			{
				// Get general view.
				GeneralView gv = (GeneralView)DTSTaskUIHost.GetView(m_taskNode);
				// Load properties from ui.
				try
				{
					// Name and description come from the General view found through m_taskNode,
					// and are written to the host only when the dialog result stayed OK.
					TaskHost th = (TaskHost)this.TaskHost;
					th.Name = gv.Config.Name;
					if (th.Name != null)
						th.Name = th.Name.Trim();
					th.Description = gv.Config.Description;
				}
				catch (Exception ex)
				{
					UtilsUI.ShowException(ex);
				}
			}
		}

		protected override void OnCancel(object sender, EventArgs e)
		{
			// Suppresses the OnClosing prompt while this method calls Close itself; it is reset to
			// false at the end so a later close prompts again.
			m_isOK = true;
			string vscText = m_vsc.GetText();
			// The prompt appears only for an unlinked script whose editor text differs from the
			// saved code.
			if (!GetTask().EditedProperties.IsLinkedToTask && GetTask().SavedProperties.JavaScriptCode != vscText)
			{
				DialogResult dr = MessageBox.Show(Res.JavaScript.ScriptChangedSaveQuestion,
					Res.JavaScript.Task, MessageBoxButtons.YesNoCancel);
				if (dr == DialogResult.Yes)
				{
					m_vsc.CloseEditor();
					// Save to task properties.
					GetTask().EditedProperties = new JavaScriptPropertiesStorage(GetTask().SavedProperties) { JavaScriptCode = vscText };

					// Save changes.
					GetTask().SavedProperties = GetTask().EditedProperties;
					DialogResult = System.Windows.Forms.DialogResult.OK;
					Close();
				}
				else if (dr == DialogResult.Cancel)
				{
					// Cancel in the prompt keeps the dialog open by clearing DialogResult.
					DialogResult = System.Windows.Forms.DialogResult.None;
				}
				else
				{
					m_vsc.CloseEditor();
					Close();
				}
			}
			else
			{
				m_vsc.CloseEditor();
				Close();
			}
			m_isOK = false;
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// OK and Cancel already handled saving, so only the editor filter is removed here.
			if (m_isOK)
			{
				m_vsc.RemoveFilter();
				return;
			}

			string vscText = m_vsc.GetText();
			if (!GetTask().EditedProperties.IsLinkedToTask && GetTask().SavedProperties.JavaScriptCode != vscText)
			{
				DialogResult dr = MessageBox.Show(Res.JavaScript.ScriptChangedSaveQuestion,
					Res.JavaScript.Task, MessageBoxButtons.YesNoCancel);
				if (dr == DialogResult.Yes)
				{
					m_vsc.CloseEditor();
					// Save to task properties.
					GetTask().EditedProperties = new JavaScriptPropertiesStorage(GetTask().SavedProperties) { JavaScriptCode = vscText };

					// Save changes.
					GetTask().SavedProperties = GetTask().EditedProperties;
					DialogResult = System.Windows.Forms.DialogResult.OK;
				}
				else if (dr == DialogResult.Cancel)
				{
					// Cancelling the prompt aborts the window close; the editor stays open and the
					// filter stays in place.
					e.Cancel = true;
					return;
				}
				else
				{
					m_vsc.CloseEditor();
				}
			}
			else
			{
				m_vsc.CloseEditor();
			}
			// The filter is removed on every path except a cancelled close, once it is
			// reached.
			m_vsc.RemoveFilter();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (m_vsc.IsVS2017)
				m_onLoadCompleted = true;

			// If not linked to task and the script is empty.
			if (!GetTask().EditedProperties.IsLinkedToTask && !ScriptHasContents())
				ShowNewContentsPopup(true);
		}

		private JavaScriptTask GetTask()
		{
			return ((TaskHost)TaskHost).InnerObject as JavaScriptTask;
		}

		/// <summary>
		/// Writes the current edited code to a temp file and opens an editor on it; a script linked
		/// to a task is made read-only.
		/// </summary>
		private void CreateEditor()
		{
			// Create script file.
			m_inMemJSFilePath = Utils.ProvideTempFile(Res.JavaScript.ScriptNameIntoDebugger,
				GetTask().EditedProperties.JavaScriptCode);

			// Create controller.
			m_vsc = new VSEditorUtils(m_serviceProvider, m_inMemJSFilePath);

			// Setup editor.
			m_vsc.SetupEditor();
			m_vsc.IsReadOnly = GetTask().EditedProperties.IsLinkedToTask;
			// Apply breakpoints.
			m_vsc.RestoreBreakpoints(GetTask().EditedProperties.Breakpoints);
		}

		private void CreateView()
		{
			// Parameters view.
			m_setupView = new JavaScriptSetupParametersView();
			m_setupView.OnValidateParameter += new EventHandler(ParameterOnValidate);

			// Import/Export script view.
			m_view = new JavaScriptView(
				m_dte,
				m_setupView,
				m_inMemJSFilePath,
				(TaskHost as TaskHost).Name);

			m_view.JSFileChanged += JSFileChanged;

			// Create views.
			DTSTaskUIHost.AddView(Res.JavaScript.ScriptTab, m_view, null);
			GeneralView gv = new GeneralView();
			TaskHost th = (TaskHost)this.TaskHost;
			gv.Config.ShowDatabase = false;
			gv.Config.Name = th.Name;
			gv.Config.Description = th.Description;
			m_taskNode = DTSTaskUIHost.AddView(
				Res.DataFlowTaskPlus.GeneralTab, gv, null);

			// The DPI scale is measured on a new Form and used to size the editor host.
			float dpiScale = HighDpiHelper.GetDpiScale(new Form());
			m_host = m_vsc.CreateHost(dpiScale);

			// Relies on the base dialog's controls named divider1 and m_treeView; the first tree
			// node is selected so a view is showing.
			Control c = Controls["divider1"];
			m_treeView = (TreeView)c.Controls["m_treeView"];
			m_treeView.SelectedNode = m_treeView.Nodes[0];
		}

		/// <summary>
		/// Builds three tabs in the order Parameters (0), General (1), Script (2) and moves the
		/// base dialog's divider panel into the General tab.
		/// </summary>
		private void UpdateLayout()
		{
			Control cancel = Controls["m_cancelButton"];
			Control divider = Controls["divider1"];

			m_tabParameters = new TabPage();
			TabPage tpGeneral = new TabPage();
			m_tabScript = new TabPage();
			m_tabControl = new TabControl();

			m_tabControl.Anchor =
				AnchorStyles.Top |
				AnchorStyles.Bottom |
				AnchorStyles.Left |
				AnchorStyles.Right;

			m_tabControl.Controls.Add(m_tabParameters);
			m_tabControl.Controls.Add(tpGeneral);
			m_tabControl.Controls.Add(m_tabScript);
			m_tabControl.Location = new Point(divider.Left, divider.Top);
			m_tabControl.Name = "m_tabControl";
			m_tabControl.SelectedIndex = 0;
			m_tabControl.Size = new Size(divider.Width, divider.Height);
			m_tabControl.TabIndex = cancel.TabIndex + 1;
			m_tabControl.Selected += (object sender, TabControlEventArgs e) =>
				{
					try
					{
						// Validate script.
						m_view.CommitData(false);
						// Index below TabCount - 1 means any tab other than Script, so leaving for
						// Parameters or General copies the editor text into EditedProperties;
						// selecting Script copies nothing.
						if (e.TabPageIndex < m_tabControl.TabCount - 1)
							GetTask().EditedProperties.JavaScriptCode = m_vsc.GetText();

						m_view.RefreshData(false);
						// Reinit parameters view.
						if (e.TabPageIndex == 0)
							m_setupView.OnSelection();
						else
						{
							bool discardChanges = true;
							string errors = string.Empty;
							// Any tab other than Parameters tells the parameters view it lost
							// selection; the discard flag and the returned errors are not used.
							m_setupView.OnLoseSelection(ref discardChanges, ref errors);
						}

						// Refresh error window because we changed some properties.
						RefreshPropertyErrorText();

						// Same index test: after switching to Parameters or General the editor's
						// ShowDtsxEditor is called.
						if (e.TabPageIndex < m_tabControl.TabCount - 1)
							m_vsc.ShowDtsxEditor();
					}
					catch (Exception ex)
					{
						// Block side effects.
						UtilsUI.ShowException(ex);
					}
				};

			m_tabParameters.Location = new Point(0, 0);
			m_tabParameters.Name = "tpParams";
			m_tabParameters.Padding = new Padding(3);
			m_tabParameters.Size = new Size(divider.Width, divider.Height);
			m_tabParameters.TabIndex = m_tabControl.TabIndex + 1;
			m_tabParameters.Text = Res.JavaScript.ParametersTab;
			m_tabParameters.UseVisualStyleBackColor = true;
			m_tabParameters.Controls.Add(m_setupView);

			tpGeneral.Location = new Point(0, 0);
			tpGeneral.Name = "tpGeneral";
			tpGeneral.Padding = new Padding(3);
			tpGeneral.Size = new Size(divider.Width, divider.Height);
			tpGeneral.TabIndex = m_tabParameters.TabIndex + 1;
			tpGeneral.Text = UtilsUI.TextGeneral;
			tpGeneral.UseVisualStyleBackColor = true;

			m_tabScript.Location = new Point(0, 0);
			m_tabScript.Name = "tpScript";
			m_tabScript.Padding = new Padding(3);
			m_tabScript.Size = new Size(divider.Width, divider.Height);
			m_tabScript.TabIndex = tpGeneral.TabIndex + 1;
			m_tabScript.Text = "Script";
			m_tabScript.UseVisualStyleBackColor = true;
			m_tabScript.Controls.Add(m_host);
			m_vsc.AttachFocusEvents(m_host.Child);

			m_setupView.Dock = DockStyle.Fill;
			m_setupView.Location = new Point(0, 0);
			m_setupView.Name = "m_setupView";
			m_setupView.Size = new Size(divider.Width, divider.Height);
			m_setupView.TabIndex = m_tabScript.TabIndex + 1;

			// The divider panel keeps its tree and view and now fills the General tab.
			divider.Parent = tpGeneral;
			divider.Dock = DockStyle.Fill;
			divider.Location = new Point(0, 0);
			divider.Size = new Size(divider.Width, divider.Height);

			Controls.Add(m_tabControl);
		}

		private void ModifyLayout()
		{
			Control cancel = Controls["m_cancelButton"];
			Control line = Controls["m_DtsDialogErrorControl"];

			// The error control is moved to 5 pixels below the Cancel button and stretched to its
			// right edge.
			line.Top = cancel.Bottom + 5;
			line.Width = cancel.Right - line.Left;

			// Create tooltip.
			m_toolTip = new ToolTip();
			m_toolTip.AutoPopDelay = 5000;
			m_toolTip.InitialDelay = 1000;
			m_toolTip.ReshowDelay = 500;
			 m_toolTip.ShowAlways=true;

			 // Add import button.
			 Button btn = new Button();
			 btn.BackgroundImage = Res.JavaScriptCommon.ImportPic;
			 btn.BackgroundImageLayout = ImageLayout.Zoom;
			 // Import, export and disconnect buttons are 26 by 23 pixels, left-aligned under the
			 // tab control with 5-pixel gaps; UpdateButtonsLocation repeats the same layout.
			 btn.Location = new Point(m_tabControl.Left, cancel.Top);
			 btn.Size = new Size(26, 23);
			 btn.TabStop = cancel.TabStop;
			 btn.TabIndex = m_setupView.TabIndex + 1;
			 btn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			 btn.DialogResult = DialogResult.None;
			 btn.CausesValidation = false;
			 btn.Name = "m_importButton";
			 btn.Click += ImportButtonClick;
			 m_toolTip.SetToolTip(btn, Res.JavaScriptCommon.ImportScript);

			 Controls.Add(btn);

			 // Add export button.
			 Button btn2 = new Button();
			 btn2.BackgroundImage = Res.JavaScriptCommon.ExportPic;
			 btn2.BackgroundImageLayout = ImageLayout.Zoom;
			 btn2.Location = new Point(btn.Right + 5, cancel.Top);
			 btn2.Size = new Size(26, 23);
			 btn2.TabStop = cancel.TabStop;
			 btn2.TabIndex = m_setupView.TabIndex + 1;
			 btn2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			 btn2.DialogResult = DialogResult.None;
			 btn2.CausesValidation = false;
			 btn2.Name = "m_exportButton";
			 btn2.Click += ExportButtonClick;
			 m_toolTip.SetToolTip(btn2, Res.JavaScriptCommon.ExportScript);

			 Controls.Add(btn2);

			 // Add disconnect button.
			 Button btn3 = new Button();
			 btn3.BackgroundImage = Res.JavaScriptCommon.UnlinkPic;
			 btn3.BackgroundImageLayout = ImageLayout.Zoom;
			 btn3.Location = new Point(btn2.Right + 5, cancel.Top);
			 btn3.Size = new Size(26, 23);
			 btn3.TabStop = cancel.TabStop;
			 btn3.TabIndex = m_setupView.TabIndex + 1;
			 btn3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			 btn3.DialogResult = DialogResult.None;
			 btn3.CausesValidation = false;
			 btn3.Name = "m_discLinkButton";
			 btn3.Click += (object sender, EventArgs e) =>
			 {
				// On Yes the current edited code goes through the same import path as a chosen
				// script; the button is enabled only while the script is linked.
				if (MessageBox.Show(
					Res.JavaScriptCommon.ScriptLinkedDisconnectQuestion,
					Res.JavaScript.Task,
					MessageBoxButtons.YesNo) == DialogResult.Yes)
				m_view.Node.ImportFileSelected(
					GetTask().EditedProperties.JavaScriptCode);
			 };
			 btn3.Enabled = GetTask().EditedProperties.IsLinkedToTask;
			 m_toolTip.SetToolTip(btn3, Res.JavaScriptCommon.DisconnectLinkedTask);

			 Controls.Add(btn3);

			 // The parameters view is initialized only after the buttons exist, and a script
			 // without parameters opens on the Script tab.
			 m_setupView.OnInitialize(DTSTaskUIHost, null, TaskHost, m_connectionSrv);
			 m_setupView.OnSelection();

			 if (!m_setupView.HasParameters)
				 m_tabControl.SelectedTab = m_tabScript;
		}

		private void UpdateButtonsLocation()
		{
			Control cancel = Controls["m_cancelButton"];
			Button importButton = (Button)Controls["m_importButton"];
			Button exportButton = (Button)Controls["m_exportButton"];
			Button discLinkButton = (Button)Controls["m_discLinkButton"];

			importButton.Location = new Point(m_tabControl.Left, cancel.Top);
			exportButton.Location = new Point(importButton.Right + 5, cancel.Top);
			discLinkButton.Location = new Point(exportButton.Right + 5, cancel.Top);
		}

		/// <summary>
		/// Collects the property error, the parameter view errors and a missing-expression message,
		/// then joins them with CRLF; for example "A" and "B" become "A\r\nB", and no lines give an
		/// empty text.
		/// </summary>
		private void RefreshPropertyErrorText()
		{
			// Get task.
			JavaScriptTask jst = GetTask();

			// Update error text.
			Microsoft.DataTransformationServices.Controls.DtsDialogErrorControl dec =
				(Microsoft.DataTransformationServices.Controls.DtsDialogErrorControl)Controls["m_DtsDialogErrorControl"];

			List<string> lines = new List<string>();
			string err = string.Empty;
			if (jst.EditedProperties.PropertyError != JavaScriptPropertyError.None)
				lines.Add(jst.EditedProperties.PropertyErrorText);

			if (m_setupView.Errors != null)
				lines.AddRange(m_setupView.Errors);

			// The missing-expression message is skipped when the parameters view failed to load,
			// since no expression can then be resolved.
			if (m_setupView.ExceptionOnLoad == null && 
				string.IsNullOrEmpty(jst.EditedProperties.GetExpressionToExecute(m_setupView.ParametersStorage)))
				lines.Add(string.Format(
					Res.JavaScript.NoExpression_1P,
					JavaScriptConst.DefaultExecuteExpressionFullName));

			for (int i = 0; i < lines.Count; i++)
			{
				if (i > 0)
					err += "\r\n";
				err += lines[i];
			}

			dec.ErrorText = err;
			UpdateButtonsLocation();
		}

		private string ExportFile(string jsContent)
		{
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.Filter = Res.JavaScriptCommon.FileType;

			// The project folder is offered as the start directory only once per task; the
			// InitialFolderUsed flag is shared with ShowNewContentsPopup.
			if (!GetTask().InitialFolderUsed)
			{
				sfd.InitialDirectory = Path.GetDirectoryName(m_project.FullName);
				GetTask().InitialFolderUsed = true;
			}

			string selectedFile = null;
			if (sfd.ShowDialog() == DialogResult.OK)
			{
				// Create stream.
				using (StreamWriter sw = new StreamWriter(sfd.FileName))
					sw.Write(jsContent);

				selectedFile = sfd.FileName;
			}
			// Null when the user cancels the save dialog.
			return selectedFile;
		}

		private void JSFileChanged(object sender, EventArgs e)
		{
			// The editor is made writable so SetText can replace its text, then read-only is
			// restored from the new link state.
			if (m_vsc.IsReadOnly)
				m_vsc.IsReadOnly = false;

			m_vsc.SetText(GetTask().EditedProperties.JavaScriptCode);

			m_vsc.IsReadOnly = GetTask().EditedProperties.IsLinkedToTask;
			m_tabControl.SelectedTab = m_tabScript;

			// Update "Clear Link" button.
			((Button)Controls["m_discLinkButton"]).Enabled = GetTask().EditedProperties.IsLinkedToTask;

			RefreshPropertyErrorText();
		}

		private void ParameterOnValidate(object sender, EventArgs e)
		{
			RefreshPropertyErrorText();
			// The script's own title and description replace the defaults when the parameters view
			// supplies them.
			Text = (m_setupView.ScriptTitle ?? Res.JavaScript.Title) + m_addTitle;
			m_labelTaskDesc.Text = m_setupView.ScriptDescription ?? Res.JavaScript.Description;
			m_documentation = m_setupView.ScriptDocumentation;
		}

		private void ImportButtonClick(object sender, EventArgs e)
		{
			// Yes by default, so an unlinked empty script opens the chooser without any question.
			DialogResult dlgr = DialogResult.Yes;
			// Confirm onload changes if not linked to task.
			if (GetTask().EditedProperties.IsLinkedToTask)
				dlgr = MessageBox.Show(Res.JavaScriptCommon.ScriptLinkedImportQuestion,
					Res.JavaScript.Task, MessageBoxButtons.YesNo);
			else if (ScriptHasContents())
				dlgr = MessageBox.Show(Res.JavaScriptCommon.ScriptImportQuestion, 
					Res.JavaScript.Task, MessageBoxButtons.YesNo);
			
			if (dlgr == DialogResult.Yes)
				ShowNewContentsPopup(false);
		}

		private bool ScriptHasContents()
		{
			string text = m_vsc.GetText();
			// Text equal to the built-in template counts as empty, like null or "".
			return !string.IsNullOrEmpty(text) && text != Res.JavaScript.Template;
		}

		private void ShowNewContentsPopup(bool startupMode)
		{
			using (var jsf = new JsScriptChooserForm())
			{
				// startupMode only changes the chooser's window title.
				if (startupMode)
					jsf.Text = Res.JavaScript.NewTaskPopupTitle;
				jsf.Icon = Icon;
				jsf.JsDownloader = JavaScriptDownloader.Tasks;
				jsf.Template = Res.JavaScript.Template;
				if (!GetTask().InitialFolderUsed)
				{
					jsf.InitialDirectory = Path.GetDirectoryName(m_project.FullName);
					GetTask().InitialFolderUsed = true;
				}

				if (jsf.ShowDialog() == DialogResult.OK)
				{
					m_view.Node.ImportFileSelected(jsf.SelectedScriptContent);
					// After an import the Parameters tab is shown if the new script defines
					// parameters, otherwise the Script tab.
					m_tabControl.SelectedTab = m_setupView.HasParameters ?
						m_tabParameters : m_tabScript;
				}
			}
		}

		private void ExportButtonClick(object sender, EventArgs e)
		{
			ExportFile(m_vsc.GetText());
		}
	}
}
