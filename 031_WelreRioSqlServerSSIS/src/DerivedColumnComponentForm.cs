/*
 * Edits a derived-column transform whose columns exist in two forms: as a JavaScript array inside
 * the component's script, and as rows in a grid tab. The dialog has a grid tab, a script tab (a
 * Visual Studio editor hosted on a temp file) and an Advanced parameters tab. Leaving a tab pushes
 * its edits to the other form. Grid changes are spliced into the span that FindColumnsReplacePos
 * locates in the script. Script changes are read back into the grid as an array. When that span
 * cannot be found or parameter loading failed, the user is offered a re-import of the
 * DerivedColumnCode script. Closing with OK runs the same sync and stores the editor text in the
 * UserComponentTypeName property.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;

using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
	[Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.help.example/ssis/derived-column")]
	sealed class DerivedColumnComponentForm : WelreRio.SqlServer.SSIS.BaseScriptComponentForm
	{
		DerivedColumnComponent component;
		/// <summary>
		/// Holds JavaScriptCode, the script text that the grid, the editor and the parameters are
		/// synced through.
		/// </summary>
		JavaScriptComponentStorage componentStorage;
		/// <summary>
		/// Path of the temp file the editor opens, seeded with the script in SetupScriptEditor.
		/// </summary>
		string tempFile;
		VSEditorUtils vsEditor;

		ElementHost host;
		TabPage tabPageJavaScript;
		TabPage tabPageDerivedColumn;

		/// <summary>
		/// Grid of derived columns bound to the component's first input; it is created in
		/// SetupDerivedColumns.
		/// </summary>
		JavaScript.Component.JavaScriptDerivedColumnsPlus derivedColumnsUI;
		JavaScriptComponentParametersView parametersView;
		/// <summary>
		/// Set by CreateScriptImporter; every re-import prompt below calls it, so that method must
		/// run before any tab switch or close.
		/// </summary>
		JavaScriptComponentPropertiesNode scriptImporter;
		JavaScriptComponentMetadataPage metadataReport;
		RedirectErrorDispositionPage errorDispositionPage;

		/// <summary>
		/// True only while OnLoad runs, so the tab change that CleanupTabs causes does not trigger
		/// a sync in tabControl_Deselecting.
		/// </summary>
		bool ignoreHandlers;
		/// <summary>
		/// Read once in the constructor and passed to the editor host.
		/// </summary>
		float dpiScale;
		/// <summary>
		/// Set in OnLoad for a VS2017 editor; from then on every resize invalidates the editor's
		/// marks.
		/// </summary>
		bool isDpiSwitched;

		/// <summary>
		/// Hooks closing and resizing, then sizes the form to half the primary screen, e.g. 960x540
		/// on a 1920x1080 display.
		/// </summary>
		public DerivedColumnComponentForm(DerivedColumnComponentUI ui, DerivedColumnComponent component)
			:
			base(ui, component, false)
		{
			this.component = component;
			this.componentStorage = component.Storage;

			dpiScale = HighDpiHelper.GetDpiScale(this);

			FormClosing += new FormClosingEventHandler(DerivedColumnComponentForm_FormClosing);
			SizeChanged += new EventHandler(DerivedColumnComponentForm_SizeChanged);

			// Make sure to open form on main screen and not clip it.
			// MDIParent somehow positions it wrong.
			// This fix is good as is, but does not catch the case than form is moved from main to secondary display.
			this.Size = new Size(Screen.PrimaryScreen.Bounds.Width / 2, Screen.PrimaryScreen.Bounds.Height / 2);
		}

		/// <summary>
		/// Runs through the SplashForm callback set by the UI class.
		/// TryGetDerivedColumnArrayFromCode returns false whenever the parameter storage holds no
		/// columns array. In that case, or when parameter loading threw, the user may re-import the
		/// default derived-column script; answering No changes nothing.
		/// </summary>
		public void OnSplashClosed()
		{
			ArrayInstance arrInCode;
			if (!TryGetDerivedColumnArrayFromCode(out arrInCode) || parametersView.ExceptionOnLoad != null)
			{
				if (MessageBox.Show(this, Res.DerivedColumnComponent.CannotSaveColumnsOnScriptChange, Res.DerivedColumnComponent.DisplayName, MessageBoxButtons.YesNo) == DialogResult.Yes)
					scriptImporter.ImportFileSelected(Res.DerivedColumnComponent.DerivedColumnCode);
			}
		}

		#region IDtsComponentUI Members

		/// <summary>
		/// Order matters. parametersView must be initialized before SetupDerivedColumns reads its
		/// ParametersStorage. SetupScriptEditor needs the Advanced tab already in place so it can
		/// put the script tab in front of it.
		/// </summary>
		public override void SetupDialog()
		{
			base.SetupDialog();

			SetupTabControl();

			Button okButton = (Button)Controls["btn_OK"];
			Control cancelButton = Controls["btn_Cancel"];
			Control tabControlPanel = Controls["m_tabControl"];
			
			// Stretches the tab control to the right edge of the original tab panel.
			tabControl.Width = tabControlPanel.Right - tabControl.Left;

			// Moves the parameters view into the Advanced tab and fills it; handlers later find it
			// there by this name.
			Control parameters = Controls["m_pnlParametersView"];
			parameters.Parent = tabAdvanced;
			parameters.Location = new Point(0, 0);
			parameters.Size = tabAdvanced.Size;

			// The connection service comes from the task host's site and is handed to the
			// parameters view.
			IDtsConnectionService svcConnection = (IDtsConnectionService)((Microsoft.SqlServer.Dts.Runtime.DtsContainer)m_taskHost).Site.GetService(typeof(IDtsConnectionService));
			parametersView.Component = this.component;
			parametersView.ComponentStorage = this.componentStorage;
			// An initialization failure is shown to the user and not rethrown, so the dialog still
			// opens; OnSelection runs either way.
			try
			{
				parametersView.OnInitialize(null, null, m_taskHost, svcConnection);
			}
			catch (Exception ex)
			{
				ScriptUtils.ShowErrorForm(ex, component.ComponentMetaData.Name, Res.JavaScriptComponent.ExceptionWindowTitle, false);
			}
			parametersView.OnSelection();

			SetupPages();

			SetupScriptEditor();

			SetupDerivedColumns();
		}

		/// <summary>
		/// Must run before the dialog is used. Both handlers keep the editor and grid in step when
		/// the importer changes the script.
		/// </summary>
		public void CreateScriptImporter()
		{
			scriptImporter = new JavaScriptComponentPropertiesNode(m_taskHost, component);
			scriptImporter.RefreshHandler += new JavaScriptComponentPropertiesNode.JSDataChangeHandler(scriptImporter_RefreshHandler);
			scriptImporter.FileChangedHandler += new JavaScriptComponentPropertiesNode.FileChangeHandler(scriptImporter_FileChangedHandler);
		}

		/// <summary>
		/// Stored so that selecting the Advanced tab can regenerate the report from the component
		/// metadata.
		/// </summary>
		public void AddMetadataReportPage(JavaScriptComponentMetadataPage page)
		{
			metadataReport = page;

		}

		/// <summary>
		/// Stored so the Advanced tab can show or hide this page when the tree's last node is
		/// selected.
		/// </summary>
		internal void AddErrorDispositionPage(RedirectErrorDispositionPage page)
		{
			errorDispositionPage = page;
		}

		/// <summary>
		/// Places the messages panel 5 px below the tab control with the same right edge. It also
		/// sets tooltip delays in milliseconds.
		/// </summary>
		private void SetupTabControl()
		{
			Control tabControl = Controls["m_tabControl"];
			Control messages = Controls["m_pnlMessages"];

			messages.Top = tabControl.Bottom + 5;
			messages.Width = tabControl.Right - messages.Left;
			m_tooltip = new ToolTip();
			// Set up the delays for the ToolTip.
			m_tooltip.AutoPopDelay = 5000;
			m_tooltip.InitialDelay = 1000;
			m_tooltip.ReshowDelay = 500;
			// Force the ToolTip text to be displayed whether or not the form is active.
			m_tooltip.ShowAlways = true;
		}

		/// <summary>
		/// Writes the current script to a temp file and opens the editor on it. Removing and
		/// re-adding the Advanced tab puts the script tab just before it, since Add appends.
		/// </summary>
		private void SetupScriptEditor()
		{
			tempFile = Utils.ProvideTempFile(Res.JavaScriptComponent.ScriptNameIntoDebugger, componentStorage.JavaScriptCode);

			vsEditor = new VSEditorUtils(m_serviceProvider, tempFile);
			vsEditor.SetupEditor();
			host = vsEditor.CreateHost(dpiScale);

			tabPageJavaScript = new TabPage();

			tabControl.Controls.Remove(tabAdvanced);
			tabControl.Controls.Add(tabPageJavaScript);
			tabControl.Controls.Add(tabAdvanced);

			tabPageJavaScript.Location = new Point(0, 0);
			tabPageJavaScript.Name = "tabPageJavaScript";
			tabPageJavaScript.Padding = new Padding(3);
			tabPageJavaScript.Size = new Size(532, 340);
			tabPageJavaScript.TabIndex = 7;
			tabPageJavaScript.Text = Res.DerivedColumnComponent.TabScriptName;
			tabPageJavaScript.UseVisualStyleBackColor = true;

			tabPageJavaScript.Controls.Add(host);

			vsEditor.AttachFocusEvents(host.Child);
		}

		/// <summary>
		/// Builds the grid from the parameter storage and the first input. The tab page is not
		/// added here; CleanupTabs inserts it first during OnLoad.
		/// </summary>
		private void SetupDerivedColumns()
		{
			derivedColumnsUI = new JavaScript.Component.JavaScriptDerivedColumnsPlus(parametersView.ParametersStorage, m_taskHost, component.ComponentMetaData.InputCollection[0]);
			derivedColumnsUI.Dock = DockStyle.Fill;
			derivedColumnsUI.LoadDerivedColumns();
			derivedColumnsUI.ValidateColumns += new EventHandler(derivedColumnsUI_ValidateColumns);

			tabPageDerivedColumn = new TabPage();
			tabPageDerivedColumn.Controls.Add(derivedColumnsUI);
			tabPageDerivedColumn.Location = new Point(0, 0);
			tabPageDerivedColumn.Name = "tabPageDerivedColumn";
			tabPageDerivedColumn.Padding = new Padding(3);
			tabPageDerivedColumn.Size = new Size(532, 340);
			tabPageDerivedColumn.Text = Res.DerivedColumnComponent.TabName;
			tabPageDerivedColumn.UseVisualStyleBackColor = true;
			tabControl.Deselecting += new TabControlCancelEventHandler(tabControl_Deselecting);
			// With no AcceptButton, Enter pressed in the grid does not click a default button on
			// the form.
			this.AcceptButton = null;
		}

		#endregion

		#region BaseScriptComponentForm Overrides

		/// <summary>
		/// The name m_pnlParametersView matters. SetupDialog, the tab handlers and the UI class all
		/// look this control up by that name.
		/// </summary>
		protected override UserControl _CreateParamsView()
		{
			parametersView = new JavaScriptComponentParametersView();
			parametersView.Dock = DockStyle.Fill;
			parametersView.Location = new Point(0, 0);
			parametersView.Name = "m_pnlParametersView";
			parametersView.Size = new Size(532, 340);
			parametersView.TabIndex = 0;
			parametersView.OnValidateParameter += new EventHandler(parametersView_OnValidateParameter);

			return parametersView;
		}

		/// <summary>
		/// Runs after a tab is selected; selecting the script tab does nothing here. The grid and
		/// Advanced tabs call ShowDtsxEditor. The Advanced tab also shows the error-disposition
		/// page when the tree's last node is selected, then rebuilds the metadata report.
		/// </summary>
		protected override void tabControl_Selected(object sender, TabControlEventArgs e)
		{
			if (tabControl.SelectedTab == tabPageDerivedColumn)
			{
				vsEditor.ShowDtsxEditor();
				return;
			}

			if (tabControl.SelectedTab == tabAdvanced)
			{
				vsEditor.ShowDtsxEditor();

				TreeView tv = ((TreeView)tabAdvanced.Controls["m_pnlParametersView"].Controls["m_pnlParametersTree"]);

				if (tv.SelectedNode == tv.Nodes[tv.Nodes.Count - 1])
					errorDispositionPage.ShowPage();

				metadataReport.GenerateReport(component.ComponentMetaData);
				return;
			}
		}

		#endregion

		/// <summary>
		/// Syncs the tab being left. Leaving the grid splices its columns into the script and loads
		/// that into the editor. Leaving the script tab copies the editor text into storage and
		/// reloads the grid. Leaving Advanced only warns. For the script tab, Cancel keeps the user
		/// on it.
		/// </summary>
		private void tabControl_Deselecting(object sender, TabControlCancelEventArgs e)
		{
			if (ignoreHandlers)
				return;

			if (e.TabPage == tabPageDerivedColumn)
			{
				bool skip = SyncCodeFromParameters();

				// Runs even when the splice failed, in which case the editor gets the stored
				// script unchanged.
				vsEditor.SetText(componentStorage.JavaScriptCode);

				// The parameters are refreshed from the new script only when the splice worked and
				// loading did not fail.
				if (skip && parametersView.ExceptionOnLoad == null)
					SaveParameters();
				else
				{
					if (MessageBox.Show(this, Res.DerivedColumnComponent.CannotSaveColumnsOnScriptChange, Res.DerivedColumnComponent.DisplayName, MessageBoxButtons.YesNo) == DialogResult.Yes)
						scriptImporter.ImportFileSelected(Res.DerivedColumnComponent.DerivedColumnCode);
					else
					{
						// On No, the grid's own script is evaluated in the engine and the metadata
						// is rebuilt, so the grid columns still take effect without a matching
						// span in the code.
						parametersView.ParametersStorage.ExecutionHelper.Engine.Evaluate(derivedColumnsUI.GetDerivedColumnsScript());
						ReinitializeMetadata();
					}
				}
			}
			else if (e.TabPage == tabPageJavaScript)
			{
				// The editor text becomes the stored script before the parameters are refreshed
				// from it.
				componentStorage.JavaScriptCode = vsEditor.GetText();

				SaveParameters();

				ArrayInstance arrColumns;
				if (TryGetDerivedColumnArrayFromCode(out arrColumns))
				{
					// The grid is reloaded only when the storage itself held the columns array.
					derivedColumnsUI.RefreshData(parametersView.ParametersStorage, arrColumns);
				}
				else
				{
					DialogResult res =
							MessageBox.Show(this, Res.DerivedColumnComponent.CannotSaveColumnsOnScriptChange, Res.DerivedColumnComponent.DisplayName, MessageBoxButtons.YesNoCancel);
					if (res == DialogResult.Yes)
						scriptImporter.ImportFileSelected(Res.DerivedColumnComponent.DerivedColumnCode);
					else if (res == DialogResult.No)
					{
						// As on the grid branch, No evaluates the grid's script and rebuilds
						// metadata; the grid then reloads from storage with no array.
						parametersView.ParametersStorage.ExecutionHelper.Engine.Evaluate(derivedColumnsUI.GetDerivedColumnsScript());
						ReinitializeMetadata();
						derivedColumnsUI.RefreshData(parametersView.ParametersStorage, null);
					}
					else if (res == DialogResult.Cancel)
						e.Cancel = true;
				}
			}
			else if (e.TabPage == tabAdvanced)
			{
				// The tree's last node is paired with the error-disposition page, which is hidden
				// when leaving.
				TreeView tv = ((TreeView)tabAdvanced.Controls["m_pnlParametersView"].Controls["m_pnlParametersTree"]);

				if (tv.SelectedNode == tv.Nodes[tv.Nodes.Count - 1])
					errorDispositionPage.HidePage();

				int startPos;
				int endPos;
				// Warns when loading failed or the stored script has no columns span; No leaves
				// everything as is.
				if (parametersView.ExceptionOnLoad != null || !JavaScriptUtils.FindColumnsReplacePos(componentStorage.JavaScriptCode, out startPos, out endPos))
				{
					if (MessageBox.Show(this, Res.DerivedColumnComponent.CannotSaveColumnsOnScriptChange, Res.DerivedColumnComponent.DisplayName, MessageBoxButtons.YesNo) == DialogResult.Yes)
						scriptImporter.ImportFileSelected(Res.DerivedColumnComponent.DerivedColumnCode);
				}
			}
		}

		/// <summary>
		/// Validates the parameter storage, then rebuilds the message panel.
		/// </summary>
		private void derivedColumnsUI_ValidateColumns(object sender, EventArgs e)
		{
			RunUIValidation();
			InvalidateUIStatus();
		}

		/// <summary>
		/// Only an OK result syncs and saves; any other result may discard edits after asking.
		/// </summary>
		private void DerivedColumnComponentForm_FormClosing(object sender, FormClosingEventArgs e)
	{
		if (DialogResult == DialogResult.OK)
			DerivedColumnComponentForm_FormClosing_OK(e);
		else
			DerivedColumnComponentForm_FormClosing_Others(e);
	}

	private void DerivedColumnComponentForm_SizeChanged(object sender, EventArgs e)
	{
		if (isDpiSwitched)
			vsEditor.InvalidateMarks();
	}

	private void parametersView_OnValidateParameter(object sender, EventArgs e)
	{
		InvalidateUIStatus();
	}

		#region ScriptImporter

		/// <summary>
		/// For a final refresh nothing is done. Otherwise the grid is spliced into the script, the
		/// parameters are refreshed from it, and the grid reloads from storage.
		/// </summary>
		private void scriptImporter_RefreshHandler(object sender, JavaScriptComponentPropertiesNode.IsFinalEventArgs e)
		{
			if (e.IsFinal)
				; // ImportFileSelected calls directly this method, but no need to handle DerivedColumn script if final. Do nothing
			else
			{
				SyncCodeFromParameters();
				SaveParameters();
				derivedColumnsUI.RefreshData(parametersView.ParametersStorage, null);
			}
		}

		/// <summary>
		/// After the importer replaces the stored script, the editor is reloaded with it and the
		/// status messages are recomputed.
		/// </summary>
		void scriptImporter_FileChangedHandler(object sender, EventArgs e)
		{
			vsEditor.SetText(componentStorage.JavaScriptCode);
			InvalidateUIStatus();
		}

		#endregion

		#region Private methods

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Must be done when all controls have their final positions
			if (vsEditor.IsVS2017)
				isDpiSwitched = true;
			// Blocks tabControl_Deselecting while CleanupTabs changes the selected tab.
			ignoreHandlers = true;
			// Must be called before InvalidateUIStatus();
			CleanupTabs();

			// The return value is ignored. Any array found, including one parsed from the code
			// text, is used to fill the grid.
			ArrayInstance arrCode;
			this.TryGetDerivedColumnArrayFromCode(out arrCode);

			InvalidateUIStatus();

			// As a fallback, the columns variable named by ColumnsArrayFullName is wrapped in a
			// one-element array literal and evaluated in the parameter engine. A non-array result
			// leaves arrCode null.
			if (arrCode == null)
				arrCode = parametersView.ParametersStorage.ExecutionHelper.Engine.Evaluate(string.Format("[{0}]", JavaScriptConst.ColumnsArrayFullName)) as ArrayInstance;

			derivedColumnsUI.RefreshData(parametersView.ParametersStorage, arrCode);
			ignoreHandlers = false;
		}

		/// <summary>
		/// Sets up nothing; SetupPages also removes the mappings tab.
		/// </summary>
		protected override void _SetupMappingsTab()
		{
		}

		/// <summary>
		/// Collects messages in this order: missing columns span in the editor text, the storage
		/// property error, parameter errors, a missing process-data expression (checked only when
		/// loading succeeded), and grid expression errors. They are joined with newlines, e.g.
		/// messages A and B give "A" + NewLine + "B". No messages gives an empty string.
		/// </summary>
		private void InvalidateUIStatus()
		{
			System.Collections.Generic.List<string> messages = new System.Collections.Generic.List<string>();
			string tempMessage = string.Empty;

			int startPos;
			int endPos;

			// vsEditor and derivedColumnsUI are null if this runs before SetupScriptEditor or
			// SetupDerivedColumns; those checks are skipped then.
			string currentCode = vsEditor != null ? vsEditor.GetText() : null;

			if (vsEditor != null && !JavaScriptUtils.FindColumnsReplacePos(currentCode, out startPos, out endPos))
			{
				messages.Add(Res.DerivedColumnComponent.CannotSaveColumns);
			}

			if (componentStorage.PropertyError != JavaScriptComponentPropertyError.None)
			{
				messages.Add(componentStorage.PropertyErrorText);
			}

			if (parametersView.Errors != null)
			{
				messages.AddRange( parametersView.Errors );
			}

			if (parametersView.ExceptionOnLoad == null)
			{
				// Do not display error stating that, if there is an exception parsing the code - the script is invalid.
				string processDataExpression = JavaScriptComponentStorage.CurrentProcessDataExpressionToExecute((JavaScriptParametersStorage)parametersView.ParametersStorage);

				if (string.IsNullOrEmpty(processDataExpression))
				{
					messages.Add(Res.JavaScriptComponent.NoProcessDataExpression);
				}
			}

			if (derivedColumnsUI != null)
			{
				messages.AddRange( derivedColumnsUI.ValidateExpressions());
			}

			for (int i = 0; i < messages.Count; i++)
			{
				if (i > 0)
					tempMessage += Environment.NewLine;
				tempMessage += messages[i];
			}

			SetUIErrorStatus(tempMessage);
		}

		/// <summary>
		/// The messages panel is a DialogErrorControl; the whole combined text replaces its error
		/// text.
		/// </summary>
		private void SetUIErrorStatus(string errorMessage)
		{
			// Place here all actions that show a message depending on all the validations:
			((Microsoft.DataWarehouse.Controls.DialogErrorControl)(Controls["m_pnlMessages"])).ErrorText = errorMessage;
		}

		/// <summary>
		/// Inserts the grid tab at index 0 and selects it, which is why OnLoad sets ignoreHandlers
		/// first.
		/// </summary>
		private void CleanupTabs()
		{
			tabControl.TabPages.Insert(0, tabPageDerivedColumn);
			tabControl.SelectedTab = tabPageDerivedColumn;

			HighDpiHelper.ScaleByDpi(derivedColumnsUI);
		}

		private void SetupPages()
		{
			// By default remove empty tabs.
			tabControl.TabPages.Remove(tabSetup);
			tabControl.TabPages.Remove(tabMappings);
		}

		/// <summary>
		/// Repeats the tab-leave sync for whichever tab is selected, each with a Yes/No/Cancel
		/// prompt. Cancel keeps the dialog open; No closes with the script as it stands. Exceptions
		/// are shown, not rethrown. Unless cancelled, the editor is closed and its returned text is
		/// written to UserComponentTypeName.
		/// </summary>
		void DerivedColumnComponentForm_FormClosing_OK(FormClosingEventArgs e)
		{
			using (WaitCursor cursor = new WaitCursor())
			{
				try 
				{
					if (tabControl.SelectedTab == tabPageDerivedColumn)
					{
						bool skip = SyncCodeFromParameters();

						vsEditor.SetText(componentStorage.JavaScriptCode);

						// Unlike in tabControl_Deselecting, the parameters are refreshed before
						// the splice result is checked.
						SaveParameters();

						// check Parameters is ok. Parameters -> code is always correct, but maybe someone changed the code...
						if (!skip || parametersView.ExceptionOnLoad != null)
						{
							DialogResult res =
								MessageBox.Show(this, Res.DerivedColumnComponent.CannotSaveColumnsOnScriptChange, Res.DerivedColumnComponent.DisplayName, MessageBoxButtons.YesNoCancel);
							if (res == DialogResult.Yes)
								scriptImporter.ImportFileSelected(Res.DerivedColumnComponent.DerivedColumnCode);
							else if (res == DialogResult.Cancel)
								e.Cancel = true;
						}
					}
					else if (tabControl.SelectedTab == tabPageJavaScript)
					{
						// check derived columns tab, if its correct, change code... OR WARN
						componentStorage.JavaScriptCode = this.vsEditor.GetText();

						SaveParameters();

						ArrayInstance arrInCode;
						if (!TryGetDerivedColumnArrayFromCode(out arrInCode))
						{
							DialogResult res2 =
								MessageBox.Show(this, Res.DerivedColumnComponent.CannotSaveColumnsOnScriptChange, Res.DerivedColumnComponent.DisplayName, MessageBoxButtons.YesNoCancel);
							if (res2 == DialogResult.Yes)
								scriptImporter.ImportFileSelected(Res.DerivedColumnComponent.DerivedColumnCode);
							else if (res2 == DialogResult.Cancel)
								e.Cancel = true;
						}
					}
					else if (tabControl.SelectedTab == tabAdvanced)
					{
						// if script is invalid - need to show that javascript has changed and, if cancelled - cancel
						{
							int startPos;
							int endPos;
							if (parametersView.ExceptionOnLoad != null || !JavaScriptUtils.FindColumnsReplacePos(componentStorage.JavaScriptCode, out startPos, out endPos))
							{
								DialogResult res =
										MessageBox.Show(this, Res.DerivedColumnComponent.CannotSaveColumnsOnScriptChange, Res.DerivedColumnComponent.DisplayName, MessageBoxButtons.YesNoCancel);
								if (res == DialogResult.Yes)
									scriptImporter.ImportFileSelected(Res.DerivedColumnComponent.DerivedColumnCode);
								else if (res == DialogResult.Cancel)
									e.Cancel = true;
							}
						}
					}
				}
				catch (Exception ex) 
				{
					ScriptUtils.ShowErrorForm(ex, component.ComponentMetaData.Name, Res.JavaScriptComponent.ExceptionWindowTitle, false);
				}
			}

			if (!e.Cancel)
			{
				// CloseEditor's return value, not the stored script, is what gets saved to the
				// component property.
				string covertedText = vsEditor.CloseEditor();

				vsEditor.RemoveFilter();

				Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSCustomProperty100 code;
				code = Microsoft.DataTransformationServices.Design.PipelineUtils.GetComponentProperty(component.ComponentMetaData, "UserComponentTypeName");
				// The text is stored through Utils.ConvertStringToCDATAwCRLF.
				code.Value = Utils.ConvertStringToCDATAwCRLF(covertedText);
			}

		}

		/// <summary>
		/// If the editor text differs from the script as first loaded, the user must confirm
		/// discarding it; No cancels the close. In every other path the editor is closed and its
		/// filter removed.
		/// </summary>
		void DerivedColumnComponentForm_FormClosing_Others(FormClosingEventArgs e)
		{
			string currentText = vsEditor.GetText();
			if (componentStorage.JavaScriptCodeInitial != currentText)
			{
				if (MessageBox.Show(Res.JavaScriptComponent.ScriptChangedCancelQuestion, Res.JavaScriptComponent.DisplayName, MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					vsEditor.CloseEditor();

					vsEditor.RemoveFilter();
				}
				else
					e.Cancel = true;
			}
			else
			{
				vsEditor.CloseEditor();

				vsEditor.RemoveFilter();
			}
		}

		/// <summary>
		/// Replaces the text from startPos up to, but not including, endPos with the grid script
		/// minus its last 2 characters. Example: script length 20, startPos 5, endPos 12, grid text
		/// 10 chars gives 5 + 8 + 8 = 21 chars. It returns false, leaving JavaScriptCode untouched,
		/// when no span is found.
		/// </summary>
		bool SyncCodeFromParameters()
		{
			string script = componentStorage.JavaScriptCode;

			int startPos;
			int endPos;
			if (JavaScriptUtils.FindColumnsReplacePos(script, out startPos, out endPos))
			{
				string derivedColumnValues = derivedColumnsUI.GetDerivedColumnsScript();

				string newScript =
					string.Format("{0}{1}{2}",
						script.Substring(0, startPos),
						// Remove the last 2 characters both from the end
						// var Columns = [
						// Colums.serialize()
						// ]		< last 2 chars, the last with EOL at the end
						derivedColumnValues.Substring(0, derivedColumnValues.Length - 2),
						script.Substring(endPos));

				componentStorage.JavaScriptCode = newScript;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns true only when the parameter storage already holds the columns array. Otherwise
		/// it evaluates the code between startPos and endPos inclusive, e.g. 5 and 12 give 8 chars.
		/// Evaluation errors are swallowed, leaving null. This path returns false even when parsing
		/// succeeded, so callers treat it as failure.
		/// </summary>
		bool TryGetDerivedColumnArrayFromCode(out ArrayInstance arrInCode)
		{
			bool inCode = false;

			arrInCode = JavaScriptComponentStorage.GetDerivedColumns((JavaScriptParametersStorage)parametersView.ParametersStorage);
			if (arrInCode == null)
			{
				inCode = true;

				int startPos;
				int endPos;
				if (JavaScriptUtils.FindColumnsReplacePos(componentStorage.JavaScriptCode, out startPos, out endPos))
				{
					string derivedColumnValues = componentStorage.JavaScriptCode.Substring(startPos, endPos - startPos + 1);
					try
					{
						arrInCode = parametersView.ParametersStorage.ExecutionHelper.Engine.Evaluate(derivedColumnValues) as ArrayInstance;
					}
					catch (Exception) { }
				}
			}

			return !inCode;
		}

		/// <summary>
		/// Re-reads parameters from the stored script. Errors are shown, not thrown, so callers go
		/// on with their sync steps.
		/// </summary>
		void SaveParameters()
		{
			using (WaitCursor cursor = new WaitCursor())
			{
				try 
				{ 
					parametersView.RefreshParameters();
				}
				catch (Exception ex)
				{
					ScriptUtils.ShowErrorForm(ex, component.ComponentMetaData.Name, Res.JavaScriptComponent.ExceptionWindowTitle, false);
				}
			}
		}

		/// <summary>
		/// Rebuilds metadata in the parameter storage; errors are shown, not thrown.
		/// </summary>
		void ReinitializeMetadata()
		{
			using (WaitCursor cursor = new WaitCursor())
			{
				try
				{
					parametersView.ParametersStorage.ReinitializeMetadata();
				}
				catch (Exception ex)
				{
					ScriptUtils.ShowErrorForm(ex, component.ComponentMetaData.Name, Res.JavaScriptComponent.ExceptionWindowTitle, false);
				}
			}
		}

		/// <summary>
		/// Validates the parameter storage; errors are shown, not thrown.
		/// </summary>
		void RunUIValidation()
		{
			using (WaitCursor cursor = new WaitCursor())
			{
				try
				{ 
					parametersView.ParametersStorage.Validate();
				}
				catch (Exception ex)
				{
					ScriptUtils.ShowErrorForm(ex, component.ComponentMetaData.Name, Res.JavaScriptComponent.ExceptionWindowTitle, false);
				}
			}
		}

		#endregion
	}
}
