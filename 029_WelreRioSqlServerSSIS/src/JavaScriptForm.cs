/*
 * Windows Forms dialog for editing a JavaScriptTask, plus a parameter storage class that builds
 * property-grid attributes for a data-flow component's script parameters. The constructor loads
 * saved connection and variable values into SavedProperties and copies them into EditedProperties,
 * which the dialog then edits. The script is written to a temporary file that both a Visual Studio
 * code editor and JavaScriptView work on. The base task dialog's view area is moved into a
 * three-page tab control next to the parameters view and the editor. OnOK, OnCancel and OnClosing
 * share the fromCancelClose flag, so a close already handled by a button does not prompt a second
 * time. JavaScriptParametersComponentStorage walks the script's setup object, collects connection
 * ids and attaches input, output and column attributes and editors by parameter type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataWarehouse.Interfaces;
using Microsoft.DataWarehouse.VsIntegration;
using Microsoft.Samples.VisualStudio.IDE;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using WelreRio.SqlServer.SSIS.Attributes;
using IObjPrx = Microsoft.SqlServer.Dts.Design.IObjPrx;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Task editor dialog built on BaseTaskUI; every script change goes to
	/// ThisTask.EditedProperties until a save path replaces SavedProperties.
	/// </summary>
	[HelpContext("http://www.ssis-tools.example/ssis/javascript-task")]
	internal sealed class JavaScriptForm : BaseTaskUI
	{
		private IDtsConnectionService connectionsService;
		private EnvDTE80.DTE2 dte2;
		private EnvDTE.Project vsProject;
		private IServiceProvider site;

		/// <summary>
		/// Path of the temporary file holding the script; the editor and m_view both open this
		/// file, so they share one copy of the code.
		/// </summary>
		private string m_tempCodeToFlie;
		private VSEditorUtils m_traditionalUtils;
		private TabPage tabPageSetupParameters;
		private TabPage tabPageScripting;
		private TabControl tabControlSwitch;
		private ToolTip m_toolTip;
		private TreeView m_treeView;
		private TreeNode m_treeNodeScript;
		private System.Windows.Forms.Integration.ElementHost m_hostTraditionalEditor;
		private JavaScriptSetupParametersView m_setupParametersView;
		private JavaScriptView m_view;
		/// <summary>
		/// Set by OnOK and OnCancel so that the OnClosing they trigger only removes the editor
		/// filter instead of asking to save again.
		/// </summary>
		private bool fromCancelClose = false;
		/// <summary>
		/// Set in OnLoad when the editor reports IsVS2017; the SizeChanged handler then invalidates
		/// the editor marks on each resize.
		/// </summary>
		private bool resizeWebManager = false;
		/// <summary>
		/// Appended to the dialog title each time parameters are validated.
		/// </summary>
		private string m_versionFx;
		private string documentation;

		internal JavaScriptForm(TaskHost taskHost, object connections, EnvDTE80.DTE2 vsDte, EnvDTE.Project vsProject, IServiceProvider site)
			: base(Res.JavaScript.Title, Res.JavaScript.TaskIcon, Res.JavaScript.Description, taskHost, connections)
		{
			// A null host and a host wrapping any other task type both raise ArgumentNullException
			// with the parameter name "task".
			if (taskHost == null || (!(taskHost.InnerObject is JavaScriptTask)))
			{
				throw new ArgumentNullException("task", Res.JavaScript.CantInitializeNonTask);
			}
			JavaScriptTask javascriptTaskPlus = (JavaScriptTask)taskHost.InnerObject;
			if (connections == null)
			{
				throw new ArgumentNullException("connections");
			}
			// Direct cast, so connections must implement IDtsConnectionService or an
			// InvalidCastException is thrown here.
			this.connectionsService = (IDtsConnectionService)connections;
			this.dte2 = vsDte;
			this.vsProject = vsProject;
			this.site = site;

			m_versionFx = UtilsUI.GetVersionFx();

			// Load saved connections values. (must do before loading parameters)
			javascriptTaskPlus.SavedProperties.LoadLinkedProperties(connectionsService.GetConnections(), null, false);
			// Load saved variables values. (must do before loading parameters)
			javascriptTaskPlus.SavedProperties.ParametersValues = UtilsUI.LoadPropsFromVars(taskHost);
			// Make a copy for editing
			javascriptTaskPlus.EditedProperties = new JavaScriptPropertiesStorage(javascriptTaskPlus.SavedProperties);
			// Order matters: InitializeView needs the temp file and editor utilities,
			// AddControlsToForm needs the editor host and views, and InitializeToolTip places
			// buttons relative to tabControlSwitch.
			InitializeEditor();
			InitializeView();
			AddControlsToForm();
			InitializeToolTip();
			this.SizeChanged += delegate
			{
				if (resizeWebManager)
					m_traditionalUtils.InvalidateMarks();
			};
		}

		/// <summary>
		/// Read again on every access; yields null if the host's inner object is not a
		/// JavaScriptTask.
		/// </summary>
		private JavaScriptTask ThisTask
		{
			get { return ((TaskHost)TaskHost).InnerObject as JavaScriptTask; }
		}

		/// <summary>
		/// Writes the edited code to a temp file and opens it in the editor, read-only while the
		/// script is linked, with saved breakpoints restored.
		/// </summary>
		private void InitializeEditor()
		{
			// export code to file
			m_tempCodeToFlie = Utils.ProvideTempFile(WelreRio.SqlServer.SSIS.Res.JavaScript.ScriptNameIntoDebugger, ThisTask.EditedProperties.JavaScriptCode);

			m_traditionalUtils = new VSEditorUtils(site, m_tempCodeToFlie);
			m_traditionalUtils.SetupEditor();
			m_traditionalUtils.IsReadOnly = ThisTask.EditedProperties.IsLinkedToTask;
			m_traditionalUtils.RestoreBreakpoints(ThisTask.EditedProperties.Breakpoints);
		}
		/// <summary>
		/// Registers the script view and the General view with the base dialog's host, builds the
		/// editor host and selects the first tree node.
		/// </summary>
		private void InitializeView()
		{
			m_setupParametersView = new JavaScriptSetupParametersView();
			m_setupParametersView.OnValidateParameter += new EventHandler(SetupParameters_OnValidateParameter);

			// Add design view to properties form
			m_view = new JavaScriptView(dte2, m_setupParametersView, m_tempCodeToFlie, ((TaskHost)TaskHost).Name);
			// Raised when the view changes the script file; view_JSFileChanged reloads the editor
			// text from EditedProperties.
			m_view.JSFileChanged += new EventHandler(view_JSFileChanged);
			DTSTaskUIHost.AddView(WelreRio.SqlServer.SSIS.Res.JavaScript.ScriptTab, m_view, null);

			// Add DTS General view to properties form
			GeneralView generalView = new GeneralView();
			TaskHost td = (TaskHost)TaskHost;
			generalView.Config.ShowDatabase = false;
			generalView.Config.Name = td.Name;
			generalView.Config.Description = td.Description;
			// The node returned for the General view is kept so OnOK can fetch that view and copy
			// its name and description back to the TaskHost.
			m_treeNodeScript = DTSTaskUIHost.AddView(WelreRio.SqlServer.SSIS.Res.DataFlowTaskPlus.GeneralTab, generalView, null);

			// The DPI scale is measured on a new Form and passed to the editor host so the
			// embedded WPF editor matches screen scaling.
			float scale = HighDpiHelper.GetDpiScale(new Form());
			m_hostTraditionalEditor = m_traditionalUtils.CreateHost(scale);

			// The base dialog's tree is found by control name, so these names must match the
			// controls the base form creates.
			Control treeViewContainer = this.Controls["dtsDialogSizingAndEventHandleControl"];
			m_treeView = (TreeView)treeViewContainer.Controls["m_tree"];
			m_treeView.SelectedNode = m_treeView.Nodes[0];
		}
		/// <summary>
		/// Builds the tab control: page 0 holds the parameters view, page 1 receives the base
		/// dialog's view area, and page 2 (the last, held in tabPageSetupParameters) hosts the code
		/// editor.
		/// </summary>
		private void AddControlsToForm()
		{
			Control scriptingConfigurationSplitContainer = this.Controls["scriptingConfigurationSplitContainer"];
			Control dtsView = this.Controls["dtsDialogSizingAndEventHandleControl"];

			tabPageScripting = new TabPage();
			TabPage tabPageConfiguration = new TabPage();
			tabPageSetupParameters = new TabPage();

			tabControlSwitch = new TabControl();
			tabControlSwitch.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
			tabControlSwitch.Controls.Add(this.tabPageScripting);
			tabControlSwitch.Controls.Add(tabPageConfiguration);
			tabControlSwitch.Controls.Add(this.tabPageSetupParameters);
			tabControlSwitch.Location = new Point(dtsView.Left, dtsView.Top);
			tabControlSwitch.Name = "tabControlSwitch";
			tabControlSwitch.SelectedIndex = 0;
			tabControlSwitch.Size = new Size(dtsView.Width, dtsView.Height);
			tabControlSwitch.TabIndex = scriptingConfigurationSplitContainer.TabIndex + 1;
			// Selected fires after the new page is shown; tabControlSwitch_Switching commits data
			// and refreshes errors then.
			tabControlSwitch.Selected +=new TabControlEventHandler(tabControlSwitch_Switching);

			this.tabPageScripting.Location = new Point(0, 0);
			this.tabPageScripting.Name = "tabPageScripting";
			this.tabPageScripting.Padding = new Padding(3, 3, 3, 3);
			this.tabPageScripting.Size = new Size(dtsView.Width,dtsView.Height);
			this.tabPageScripting.TabIndex = tabControlSwitch.TabIndex + 1;
			this.tabPageScripting.Text = WelreRio.SqlServer.SSIS.Res.JavaScript.ScriptingTabText;
			this.tabPageScripting.UseVisualStyleBackColor = true;
			this.tabPageScripting.Controls.Add(m_setupParametersView);

			tabPageConfiguration.Location = new Point(0, 0);
			tabPageConfiguration.Name = "tabPageConfiguration";
			tabPageConfiguration.Padding = new Padding(3, 3, 3, 3);
			tabPageConfiguration.Size = new Size(dtsView.Width, dtsView.Height);
			tabPageConfiguration.TabIndex = this.tabPageScripting.TabIndex + 1;
			tabPageConfiguration.Text = WelreRio.SqlServer.SSIS.Res.JavaScript.ParametersTabText;
			tabPageConfiguration.UseVisualStyleBackColor = true;

			tabPageSetupParameters.Location = new Point(0, 0);
			tabPageSetupParameters.Name = "m_tab";
			tabPageSetupParameters.Padding = new Padding(3, 3, 3, 3);
			tabPageSetupParameters.Size = new Size(dtsView.Width, dtsView.Height);
			tabPageSetupParameters.TabIndex = tabPageConfiguration.TabIndex + 1;
			tabPageSetupParameters.Text = WelreRio.SqlServer.SSIS.Res.JavaScript.SetupParametersTabText;
			tabPageSetupParameters.UseVisualStyleBackColor = true;
			tabPageSetupParameters.Controls.Add(m_hostTraditionalEditor);
			// Focus events of the hosted WPF editor are routed through the editor utilities.
			m_traditionalUtils.AttachFocusEvents(m_hostTraditionalEditor.Child);

			m_setupParametersView.Dock = DockStyle.Fill;
			m_setupParametersView.Location = new Point(0, 0);
			m_setupParametersView.Name = "m_setupParametersView";
			m_setupParametersView.Size = new Size(dtsView.Width, dtsView.Height);
			m_setupParametersView.TabIndex = tabPageSetupParameters.TabIndex + 1;

			// Moves the base dialog's existing view area, with its tree and views, into the
			// configuration page and fills it.
			dtsView.Parent = tabPageConfiguration;
			dtsView.Dock = DockStyle.Fill;
			dtsView.Location = new Point(0, 0);
			dtsView.Size = new Size(dtsView.Width, dtsView.Height);

			this.Controls.Add(tabControlSwitch);
		}
		/// <summary>
		/// Places the error control 5 pixels below the split container, adds 26x23 import, export
		/// and unlink buttons, then initializes the parameters view.
		/// </summary>
		private void InitializeToolTip()
		{
			Control scriptingConfigurationSplitContainer = this.Controls["scriptingConfigurationSplitContainer"];
			Control expressionDescriptionErrorControl = this.Controls["m_dtsErrorControl"];

			// child control location
			expressionDescriptionErrorControl.Top = scriptingConfigurationSplitContainer.Bottom + 5;
			expressionDescriptionErrorControl.Width = scriptingConfigurationSplitContainer.Right - expressionDescriptionErrorControl.Left;

			// adding new buttons

			m_toolTip = new ToolTip();
			m_toolTip.AutoPopDelay = 5000;
			m_toolTip.InitialDelay = 1000;
			m_toolTip.ReshowDelay = 500;
			m_toolTip.ShowAlways = true;

			Button btnImport = new Button();
			btnImport.BackgroundImage = Res.JavaScriptCommon.ImportPic;
			btnImport.BackgroundImageLayout = ImageLayout.Zoom;
			btnImport.Location = new System.Drawing.Point(tabControlSwitch.Left, scriptingConfigurationSplitContainer.Top);
			btnImport.Size = new System.Drawing.Size(26, 23);
			// All three buttons copy TabStop from the split container and share one TabIndex.
			btnImport.TabStop = scriptingConfigurationSplitContainer.TabStop;
			btnImport.TabIndex = m_setupParametersView.TabIndex + 1;
			btnImport.Anchor = (((AnchorStyles.Bottom) | AnchorStyles.Left));
			btnImport.DialogResult = DialogResult.None;
			btnImport.CausesValidation = false;
			btnImport.Name = "btnImport";
			btnImport.Click += new EventHandler(btnImport_Click);
			m_toolTip.SetToolTip(btnImport, WelreRio.SqlServer.SSIS.Res.JavaScriptCommon.ImportScript);
			this.Controls.Add(btnImport);

			Button btnExport = new Button();
			btnExport.BackgroundImage = Res.JavaScriptCommon.ExportPic;
			btnExport.BackgroundImageLayout = ImageLayout.Zoom;
			btnExport.Location = new System.Drawing.Point(btnImport.Right + 5, scriptingConfigurationSplitContainer.Top);
			btnExport.Size = new System.Drawing.Size(26, 23);
			btnExport.TabStop = scriptingConfigurationSplitContainer.TabStop;
			btnExport.TabIndex = m_setupParametersView.TabIndex + 1;
			btnExport.Anchor = (((AnchorStyles.Bottom) | AnchorStyles.Left));
			btnExport.DialogResult = DialogResult.None;
			btnExport.CausesValidation = false;
			btnExport.Name = "btnExport";
			// Exports the editor's current text, which can differ from EditedProperties until a
			// tab switch or OK copies it.
			btnExport.Click += delegate
			{
				Export(m_traditionalUtils.GetText());
			};
			m_toolTip.SetToolTip(btnExport, WelreRio.SqlServer.SSIS.Res.JavaScriptCommon.ExportScript);
			this.Controls.Add(btnExport);

			Button btnUnlink = new Button();
			btnUnlink.BackgroundImage = Res.JavaScriptCommon.UnlinkPic;
			btnUnlink.BackgroundImageLayout = ImageLayout.Zoom;
			btnUnlink.Location = new System.Drawing.Point(btnImport.Right + 5, scriptingConfigurationSplitContainer.Top);
			btnUnlink.Size = new System.Drawing.Size(26, 23);
			btnUnlink.TabStop = scriptingConfigurationSplitContainer.TabStop;
			btnUnlink.TabIndex = m_setupParametersView.TabIndex + 1;
			btnUnlink.Anchor = (((AnchorStyles.Bottom) | AnchorStyles.Left));
			btnUnlink.DialogResult = DialogResult.None;
			btnUnlink.CausesValidation = false;
			btnUnlink.Name = "btnUnlink";
			btnUnlink.Click += new EventHandler(btnUnlink_Click);
			// Unlinking only applies to a linked script, so the button starts enabled only in that
			// case.
			btnUnlink.Enabled = ThisTask.EditedProperties.IsLinkedToTask;
			m_toolTip.SetToolTip(btnUnlink, WelreRio.SqlServer.SSIS.Res.JavaScriptCommon.DisconnectLinkedTask);
			this.Controls.Add(btnUnlink);

			// The parameters view must be initialized before HasParameters is read below.
			m_setupParametersView.OnInitialize(DTSTaskUIHost, null, TaskHost, connectionsService);
			m_setupParametersView.OnSelection();

			// With no parameters to configure, the dialog opens on the editor page.
			if (!m_setupParametersView.HasParameters)
			{
				tabControlSwitch.SelectedTab = this.tabPageSetupParameters;
			}
		}

		/// <summary>
		/// Collects errors from the task properties, the parameters view and a missing execute
		/// expression, and shows them joined by Environment.NewLine in the error control.
		/// </summary>
		private void DisplayError()
		{
			JavaScriptTask progPlus = ThisTask;

			//pick up our custom errors
			DtsDialogErrorControl expressionDescriptionErrorControl = (DtsDialogErrorControl)this.Controls["m_dtsErrorControl"];
			List<string> inErr = new List<string>();
			if (progPlus.EditedProperties.PropertyError != JavaScriptPropertyError.NoError)
			{
				inErr.Add(progPlus.EditedProperties.PropertyErrorText);
			}
			if (m_setupParametersView.Errors != null)
			{
				inErr.AddRange(m_setupParametersView.Errors);
			}

			// The missing-expression message is added only when the parameters view loaded without
			// an exception, so a load failure is not also reported as a missing expression.
			if(m_setupParametersView.ExceptionOnLoad == null && string.IsNullOrEmpty(ThisTask.EditedProperties.GetExpressionToExecute(m_setupParametersView.ParametersStorage)))
				inErr.Add(string.Format(Res.JavaScript.NoExpression_1P, JavaScriptConst.DefaultExecuteExpressionFullName));

			string s = string.Empty;
			// Joins with a newline only between entries; for errors "a" and "b" the result is "a",
			// newline, "b", and an empty list yields an empty string.
			for (int i = 0; i < inErr.Count; i++)
			{
				if (i > 0)
				{
					s += Environment.NewLine;
				}
				s += inErr[i];
			}
			expressionDescriptionErrorControl.ErrorText = s;
			RepositionErrorControlButtons();
		}
		/// <summary>
		/// Lays the buttons left to right at the split container's top, 5 pixels apart; with tab
		/// control left L, they sit at L, L+31 and L+62.
		/// </summary>
		private void RepositionErrorControlButtons()
		{
			Control expressionDescriptionErrorControlArea = this.Controls["scriptingConfigurationSplitContainer"];
			Button btnImport = (Button)this.Controls["btnImport"];
			Button btnExport = (Button)this.Controls["btnExport"];
			Button btnUnlink = (Button)this.Controls["btnUnlink"];

			btnImport.Location = new Point(tabControlSwitch.Left, expressionDescriptionErrorControlArea.Top);
			btnExport.Location = new Point(btnImport.Right + 5, expressionDescriptionErrorControlArea.Top);
			btnUnlink.Location = new Point(btnExport.Right + 5, expressionDescriptionErrorControlArea.Top);
		}

		/// <summary>
		/// OnOK closes the editor and stores its final text before base.OnOK, commits the views,
		/// then copies name and description if the dialog result is still OK.
		/// </summary>
		protected override void OnOK(object sender, EventArgs e)
		{
			fromCancelClose = true; // prevent second try of closing the handle
			ThisTask.EditedProperties.JavaScriptCode = m_traditionalUtils.CloseEditor();
			base.OnOK(sender, e);

			using (WaitCursor wc = new WaitCursor())
			{
				try
				{
					// Commits without the flag, refreshes parameters from the new data, then
					// commits again with true; any exception is shown in an error form, not
					// rethrown.
					m_view.CommitData(false);
					m_setupParametersView.RefreshParameters();
					m_view.CommitData(true);
				}
				catch (Exception ex)
				{
					ScriptUtils.ShowErrorForm(ex, ((TaskHost)TaskHost).Name,
											  Res.JavaScript.ExceptionWindowTitle, true);
				}
			}
			DisplayError();

			// The General view's name is trimmed before being stored on the TaskHost; a null name
			// is stored as is.
			if (DialogResult == DialogResult.OK)
			{
				GeneralView view = (GeneralView)DTSTaskUIHost.GetView(m_treeNodeScript);
				try
				{
					TaskHost task = (TaskHost)TaskHost;
					task.Name = view.Config.Name;
					if (task.Name != null)
					{
						task.Name = task.Name.Trim();
					}
					task.Description = view.Config.Description;
				}
				catch (Exception exception)
				{
					UtilsUI.ShowException(exception);
				}
			}
		}
		/// <summary>
		/// Asks about saving only when the script is not linked and the editor text differs from
		/// the saved code.
		/// </summary>
		protected override void OnCancel(object sender, EventArgs e)
		{
			fromCancelClose = true; // prevent second try of closing the handle
			string currentScript = m_traditionalUtils.GetText();
			if (!ThisTask.EditedProperties.IsLinkedToTask &&
				ThisTask.SavedProperties.JavaScriptCode != currentScript)
			{
				DialogResult result = MessageBox.Show(Res.JavaScript.ScriptChangedSaveQuestion,
					Res.JavaScript.Task, MessageBoxButtons.YesNoCancel);
				if (result == DialogResult.Yes)
				{
					m_traditionalUtils.CloseEditor();
					// Yes rebuilds the edited properties from the saved ones, keeps only the new
					// code, and makes that the saved set; other pending edits are dropped.
					ThisTask.EditedProperties = new JavaScriptPropertiesStorage(ThisTask.SavedProperties);
					ThisTask.EditedProperties.JavaScriptCode = currentScript;

					ThisTask.SavedProperties = ThisTask.EditedProperties;	// apply for save
					DialogResult = DialogResult.OK;
					Close();
				}
				else if (result == DialogResult.Cancel)
				{
					// None keeps the dialog open with the editor still running.
					DialogResult = DialogResult.None;
				}
				else
				{
					m_traditionalUtils.CloseEditor();
					Close();
				}
			}
			else
			{
				m_traditionalUtils.CloseEditor();
				Close();
			}
			// Cleared so a later close through the window frame goes through the save prompt in
			// OnClosing again.
			fromCancelClose = false; // make clean for next try
		}
		/// <summary>
		/// Handles closes not started by the OK or Cancel buttons with the same save prompt as
		/// OnCancel; when the flag is set it only removes the editor filter.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if (fromCancelClose)
			{
				m_traditionalUtils.RemoveFilter();
				return;
			}

			string currentScript = m_traditionalUtils.GetText();
			if (!ThisTask.EditedProperties.IsLinkedToTask &&
				ThisTask.SavedProperties.JavaScriptCode != currentScript)
			{
				DialogResult result = MessageBox.Show(Res.JavaScript.ScriptChangedSaveQuestion,
					Res.JavaScript.Task, MessageBoxButtons.YesNoCancel);
				if (result == DialogResult.Yes)
				{
					m_traditionalUtils.CloseEditor();
					ThisTask.EditedProperties = new JavaScriptPropertiesStorage(ThisTask.SavedProperties);
					ThisTask.EditedProperties.JavaScriptCode = currentScript;

					ThisTask.SavedProperties = ThisTask.EditedProperties;	// apply for save
					// Setting DialogResult to OK here lets the caller treat the close as a save.
					DialogResult = DialogResult.OK;
				}
				else if (result == DialogResult.Cancel)
				{
					// Cancelling the close keeps the dialog open. The editor and its filter are
					// left running.
					e.Cancel = true;
					return;
				}
				else
				{
					m_traditionalUtils.CloseEditor();
				}
			}
			else
				m_traditionalUtils.CloseEditor();

			// Reached on the Yes and No answers and when nothing changed; each of these paths
			// closes the editor before removing the filter.
			m_traditionalUtils.RemoveFilter();
		}

		/// <summary>
		/// For an unlinked task whose editor holds only empty text or the template, the script
		/// chooser opens at once as a new-script popup.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (m_traditionalUtils.IsVS2017)
				resizeWebManager = true;

			if (!ThisTask.EditedProperties.IsLinkedToTask && !CanImportContent())
			{
				// show upload form on start if new task is opened
				ImportContent(true);
			}
		}

		/// <summary>
		/// Refreshes errors and takes the title, description label and documentation from the
		/// script's setup, falling back to the resource defaults.
		/// </summary>
		void SetupParameters_OnValidateParameter(object sender, EventArgs e)
		{
			DisplayError();
			Text = (m_setupParametersView.ScriptTitle ?? Res.JavaScript.Title) + m_versionFx;
			m_labelTaskDesc.Text = m_setupParametersView.ScriptDescription ?? Res.JavaScript.Description;
			documentation = m_setupParametersView.ScriptDocumentation;
		}
		/// <summary>
		/// Read-only is lifted first so SetText can replace the text, then restored from the link
		/// state; the dialog switches to the editor page.
		/// </summary>
		void view_JSFileChanged(object sender, EventArgs e)
		{
			if (m_traditionalUtils.IsReadOnly)
			{
				m_traditionalUtils.IsReadOnly = false;
			}
			m_traditionalUtils.SetText(ThisTask.EditedProperties.JavaScriptCode);
			m_traditionalUtils.IsReadOnly = ThisTask.EditedProperties.IsLinkedToTask;
			tabControlSwitch.SelectedTab = tabPageSetupParameters;

			((Button)this.Controls["btnUnlink"]).Enabled = ThisTask.EditedProperties.IsLinkedToTask;

			DisplayError();
		}

		/// <summary>
		/// The last page is the editor; leaving any other page copies the editor text into
		/// EditedProperties before the view refreshes.
		/// </summary>
		private void tabControlSwitch_Switching(object sender, TabControlEventArgs e)
		{
			try
			{
				m_view.CommitData(false);
				if (e.TabPageIndex < tabControlSwitch.TabCount - 1) // skip setup parameters tab
				{
					ThisTask.EditedProperties.JavaScriptCode = m_traditionalUtils.GetText();
				}
				m_view.RefreshData(false);

				// Page 0 is the parameters view; any other page makes it lose selection, and the
				// isDirty and message outputs are not used.
				if (e.TabPageIndex == 0)
				{
					m_setupParametersView.OnSelection();
				}
				else
				{
					bool isDirty = true;
					string message = string.Empty;
					m_setupParametersView.OnLoseSelection(ref isDirty, ref message);
				}

				DisplayError();

				if (e.TabPageIndex < tabControlSwitch.TabCount - 1) // skip setup parameters tab
				{
					// Except on the editor page itself, the editor is shown again after each
					// switch.
					m_traditionalUtils.ShowDtsxEditor();
				}
			}
			catch (Exception exception)
			{
				// Switch errors are displayed and swallowed so the tab change still completes.
				UtilsUI.ShowException(exception);
			}
		}

		/// <summary>
		/// After confirmation, the current code is passed to ImportFileSelected as though it were a
		/// chosen file.
		/// </summary>
		private void btnUnlink_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show(WelreRio.SqlServer.SSIS.Res.JavaScriptCommon.ScriptLinkedDisconnectQuestion,
				Res.JavaScript.Task, MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				m_view.Node.ImportFileSelected(ThisTask.EditedProperties.JavaScriptCode);
			}
		}
		/// <summary>
		/// Confirmation is asked when the script is linked or the editor already holds non-template
		/// content; otherwise the chooser opens directly.
		/// </summary>
		private void btnImport_Click(object sender, EventArgs e)
		{
			DialogResult choice = DialogResult.Yes;
			if (ThisTask.EditedProperties.IsLinkedToTask)
				choice = MessageBox.Show(WelreRio.SqlServer.SSIS.Res.JavaScriptCommon.ScriptLinkedImportQuestion, Res.JavaScript.Task, MessageBoxButtons.YesNo);
			else if (CanImportContent())
				choice = MessageBox.Show(WelreRio.SqlServer.SSIS.Res.JavaScriptCommon.ScriptImportQuestion, Res.JavaScript.Task, MessageBoxButtons.YesNo);
			if (choice == DialogResult.Yes)
				ImportContent(false);
		}
		/// <summary>
		/// True only when the editor text is non-empty and differs from the script template.
		/// </summary>
		private bool CanImportContent()
		{
			string editorScript = m_traditionalUtils.GetText();
			return !string.IsNullOrEmpty(editorScript) && editorScript != Res.JavaScript.Template;
		}
		/// <summary>
		/// Shows the script chooser; on OK the selected content is imported and the dialog opens
		/// the parameters page when parameters exist, else the editor page.
		/// </summary>
		private void ImportContent(bool isNewScript)
		{
			using (JsScriptChooserForm jsForm = new JsScriptChooserForm())
			{
				if (isNewScript)
					jsForm.Text = Res.JavaScript.NewTaskPopupTitle;
				jsForm.Icon = Icon;
				jsForm.JsDownloader = JavaScriptDownloader.Tasks;
				jsForm.Template = Res.JavaScript.Template;
				// InitialFolderUsed is shared with Export, so the project folder is offered only
				// the first time either dialog opens for this task.
				if (!ThisTask.InitialFolderUsed)
				{
					jsForm.InitialDirectory = Path.GetDirectoryName(vsProject.FullName);
					ThisTask.InitialFolderUsed = true;
				}
				if (jsForm.ShowDialog() == DialogResult.OK)
				{
					m_view.Node.ImportFileSelected(jsForm.SelectedScriptContent);
					tabControlSwitch.SelectedTab = m_setupParametersView.HasParameters ? tabPageScripting : tabPageSetupParameters;
				}
			}
		}
		/// <summary>
		/// Writes the script to the chosen file and returns its path, or null when the dialog is
		/// cancelled.
		/// </summary>
		private string Export(string script)
		{
			SaveFileDialog chooser = new SaveFileDialog();
			chooser.Filter = WelreRio.SqlServer.SSIS.Res.JavaScriptCommon.FileType;
			if (!ThisTask.InitialFolderUsed)
			{
				chooser.InitialDirectory = Path.GetDirectoryName(vsProject.FullName);
				ThisTask.InitialFolderUsed = true;
			}
			string fileName = null;
			if (chooser.ShowDialog() == DialogResult.OK)
			{
				using (StreamWriter st = new StreamWriter(chooser.FileName))
				{
					st.Write(script);
				}
				fileName = chooser.FileName;
			}
			return fileName;
		}
	}

	#region JavaScriptParametersComponentStorage
	/// <summary>
	/// Parameter-value storage for a data-flow component; the component's metadata name is passed
	/// to the base as the storage name.
	/// </summary>
	public class JavaScriptParametersComponentStorage : JavaScriptParametersValuesStorage
	{
		private JavaScriptComponent m_component;
		public JavaScriptParametersComponentStorage(string jsCode, IDictionary parametersValues, string validateExpression, Connections connections, JavaScriptComponent component, bool isInteractiveMode)
			: base(false, component.ComponentMetaData.Name, jsCode, parametersValues, validateExpression, connections, component, isInteractiveMode)
		{
			this.m_component = component;
		}

		/// <summary>
		/// Lists the stored values of each setup-object prototype property typed as a connection,
		/// in prototype order; a non-string value becomes null.
		/// </summary>
		public List<String> GetUsedConnectionIds()
		{
			List<String> connIds = new List<string>();

			foreach (Jurassic.Library.PropertyNameAndValue nameAndValue in m_setupObject.Prototype.Properties)
			{
				string key = nameAndValue.Key.ToString();
				Jurassic.Library.ObjectInstance objInstance = nameAndValue.Value as Jurassic.Library.ObjectInstance;

				String strType;
				Jurassic.Library.ObjectInstance objInstanceAttributes;
				GetType(objInstance, out strType, out objInstanceAttributes);

				if (strType == JavaScriptType.Connection && m_parametersValues.Contains(key))
				{
					connIds.Add(m_parametersValues[key] as String);
				}
			}

			return connIds;
		}

		/// <summary>
		/// False when there is no execution helper or the root object's flag is missing or not a
		/// bool.
		/// </summary>
		public bool ShowMappings
		{
			get
			{
				object value = m_executionHelper?.RootObject[JavaScriptConst.AllowComponentMappingsName];
				return value is bool && (bool)value;
			}
		}

		public IDTSComponentMetaData100 ComponentMetaData
		{
			get { return m_component.ComponentMetaData; }
		}

		/// <summary>
		/// Gives the execution helper the component's metadata and helper; it is skipped when
		/// ExecutionHelper is null.
		/// </summary>
		protected override void _SetupRootObjectProperties()
		{
			ExecutionHelper?.SetupComponent(m_component.ComponentMetaData, m_component.ComponentHelper);
		}
		/// <summary>
		/// Each helper checks its own type string, so a property gets attributes from at most one
		/// of the three.
		/// </summary>
		protected override void _CreateComponentAttributes(string name, String typeString, Jurassic.Library.ObjectInstance typeObjectInstance,
			ArrayList propAttributes, ArrayList arrProps)
		{
			AddInputAttribute(typeString, propAttributes);
			AddOutputAttribute(typeString, typeObjectInstance, propAttributes);
			AddColumnAttribute(name, typeString, typeObjectInstance, propAttributes, arrProps);
		}
		/// <summary>
		/// Input parameters get an InputAttribute and the InputEditor type converter.
		/// </summary>
		private void AddInputAttribute(String typeString, ArrayList propAttributes)
		{
			if (typeString == JavaScriptType.ComponentInput)
			{
				InputAttribute inputAttribute = new InputAttribute();
				propAttributes.Add(inputAttribute);
				TypeConverterAttribute converterAttribute = new TypeConverterAttribute(typeof(InputEditor));
				propAttributes.Add(converterAttribute);
			}
		}
		/// <summary>
		/// Output parameters record whether they are synchronous with an input; the flag defaults
		/// to false when not set.
		/// </summary>
		private void AddOutputAttribute(String typeString, Jurassic.Library.ObjectInstance typeObjectInstance,
			ArrayList propAttributes)
		{
			if (typeString == JavaScriptType.ComponentOutput)
			{
				OutputAttribute outputAttribute = new OutputAttribute(GetBoolean(typeObjectInstance[JavaScriptComponent.Prop_ComponentOutput_Attribute_SynchronousInput], false));
				propAttributes.Add(outputAttribute);
				TypeConverterAttribute converterAttribute = new TypeConverterAttribute(typeof(OutputEditor));
				propAttributes.Add(converterAttribute);
			}
		}
		/// <summary>
		/// Column parameters get an attribute and editor chosen by table and usage type, plus
		/// ListConverter for every column.
		/// </summary>
		private void AddColumnAttribute(string name, String typeString, Jurassic.Library.ObjectInstance typeObjectInstance,
			ArrayList propAttributes, ArrayList arrProps)
		{
			if (typeString == JavaScriptType.Column)
			{
				String strTable = typeObjectInstance[JavaScriptComponent.Prop_Column_Attribute_Table] as String;
				String strUsageType = typeObjectInstance[JavaScriptComponent.Prop_Column_Attribute_UsageType] as String;

				// Remains empty unless the script supplies a virtual-column expression; the chosen
				// column attribute receives this name.
				String vcExpressionName = string.Empty;
				{
					string propExpressionColumn = null;
					object expressionValue = typeObjectInstance[JavaScriptComponent.Prop_Column_Attribute_VirtualColumnExpression];
					if (expressionValue is String)
					{
						propExpressionColumn = expressionValue as String;
					}
					else if (expressionValue is Jurassic.Library.UserDefinedFunction)
					{
						Jurassic.Library.UserDefinedFunction expressionFunction = expressionValue as Jurassic.Library.UserDefinedFunction;
						// A function expression is called with the root object, and its result is
						// converted to a string.
						propExpressionColumn = JavaScriptUtils.ConvertConcatenatedString(expressionFunction.Call(m_executionHelper.RootObject)) as String;
					}
					if( propExpressionColumn != null )
					{
						vcExpressionName = JavaScriptComponent.N_ExpressionAssociatedProperty + name;
						// The expression is exposed as an extra property named with the
						// associated-property prefix plus the parameter name.
						SetupParameterPropertyDescriptor exprContardProperty = _CreateAuxiliaryProperty(vcExpressionName, propExpressionColumn);
						arrProps.Add(exprContardProperty);
					}
				}

				// A column is optional unless the script requires a bound column; an unset flag
				// counts as false, so the column is optional.
				bool strOptional = !GetBoolean(typeObjectInstance[JavaScriptComponent.Prop_Column_Attribute_RequireBoundColumn], false);

				// Five table and usage combinations are mapped; any other combination gets no
				// column attribute, only the ListConverter below.
				if (strTable == JavaScriptComponent.N_InputObjectName &&
					strUsageType == JavaScriptComponent.N_TypeInputTable)
				{
					InputVirtualColumnAttribute vcpa = new InputVirtualColumnAttribute(vcExpressionName, strOptional);
					propAttributes.Add(vcpa);
					EditorAttribute editor = new EditorAttribute(typeof(InputVirtualColumnEditor), typeof(UITypeEditor));
					propAttributes.Add(editor);
				}
				else if (strTable == JavaScriptComponent.N_InputObjectName &&
					strUsageType == JavaScriptComponent.N_TypeInput)
				{
					InputColumnAttribute ia = new InputColumnAttribute(vcExpressionName, strOptional);
					propAttributes.Add(ia);
					EditorAttribute editor = new EditorAttribute(typeof(InputColumnEditor), typeof(UITypeEditor));
					propAttributes.Add(editor);
				}
				else if (strTable == JavaScriptComponent.N_InputObjectName &&
					strUsageType == JavaScriptComponent.N_TypeExternalInput)
				{
					InputExternalColumnAttribute ieca = new InputExternalColumnAttribute(vcExpressionName, strOptional);
					propAttributes.Add(ieca);
					EditorAttribute editor = new EditorAttribute(typeof(InputExternalColumnEditor), typeof(UITypeEditor));
					propAttributes.Add(editor);
				}
				else if (strTable == JavaScriptComponent.N_OutputObjectName &&
					strUsageType == JavaScriptComponent.N_TypeInputTable)
				{
					OutputColumnAttribute oca = new OutputColumnAttribute(vcExpressionName, strOptional);
					propAttributes.Add(oca);
					EditorAttribute editor = new EditorAttribute(typeof(OutputColumnEditor), typeof(UITypeEditor));
					propAttributes.Add(editor);
				}
				else if (strTable == JavaScriptComponent.N_OutputObjectName &&
					strUsageType == JavaScriptComponent.N_TypeExternalInput)
				{
					OutputExternalColumnAttribute oeca = new OutputExternalColumnAttribute(vcExpressionName, strOptional);
					propAttributes.Add(oeca);
					EditorAttribute editor = new EditorAttribute(typeof(OutputExternalColumnEditor), typeof(UITypeEditor));
					propAttributes.Add(editor);
				}

				TypeConverterAttribute tca = new TypeConverterAttribute(typeof(ListConverter));
				propAttributes.Add(tca);
			}
		}
	}
	#endregion
}
