/*
 * Hosts the derived-column editor dialog, which has a grid of derived columns, a text editor
 * holding the whole script, and an Advanced tab with the metadata and error-disposition pages. The
 * grid and the script stay in sync through one region of the script that FindColumnsReplacePos
 * locates. Leaving the grid splices the grid's generated array into that region, and leaving the
 * editor re-evaluates that region to refill the grid. When the region is missing or the script
 * failed to load, the user is asked whether to import the default derived-column code. On OK the
 * editor text is written back into the component's code property.
 */
using System;
using System.Windows.Forms;
using Jurassic.Library;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.Drawing;
using System.Collections.Generic;

using JavaScript.Component;

using WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
	[Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.welrerio.com/ssis/derived-column")]
	internal sealed class DerivedColumnComponentForm : BaseScriptComponentForm
	{
		DerivedColumnComponent component;

		/// <summary>
		/// Shared script storage; JavaScriptCode is rewritten by both the grid path and the editor
		/// path, so it always holds the latest side that was synced.
		/// </summary>
		JavaScriptComponentStorage storage;

		/// <summary>
		/// Temp file seeded with the current script, giving the editor a file to open.
		/// </summary>
		string tempFileName;

		VSEditorUtils vsUtils;

		System.Windows.Forms.Integration.ElementHost vsEditorHost;

		TabPage tabPageVSEditor;
		TabPage tabPageDerivedCols;

		JavaScriptDerivedColumnsPlus derivedColumnsCtrl;

		JavaScriptComponentParametersView paramView;

		/// <summary>
		/// Set from outside through CreateScriptImporter; the prompts that offer to import the
		/// default code call it, so it must exist before those prompts run.
		/// </summary>
		JavaScriptComponentPropertiesNode scriptImporter;

		JavaScriptComponentMetadataPage metadataPageControl;
		RedirectErrorDispositionPage _RedirectErrorDispositionPage;

		/// <summary>
		/// True only during OnLoad, so the Deselecting handler does not run its sync and prompts
		/// while the grid tab is inserted and selected.
		/// </summary>
		bool skipSelectChange = false;

		float dpiScale;
		/// <summary>
		/// Set in OnLoad from vsUtils.IsVS2017; while false, _OnSizeChanged does nothing.
		/// </summary>
		bool didResize;

		public DerivedColumnComponentForm(DerivedColumnComponentUI ui, DerivedColumnComponent component)
			: base(ui, component, false)
		{
			this.component = component;
			storage = this.component.Storage;

			dpiScale = HighDpiHelper.GetDpiScale(this);

			FormClosing += _OnFormClosing;
			SizeChanged += _OnSizeChanged;

			// Starts at half the primary screen in each dimension, e.g. 960x540 on a 1920x1080
			// screen.
			Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width / 2, Screen.PrimaryScreen.Bounds.Height / 2);
		}

		/// <summary>
		/// Runs through the UI class's splash-close callback; _EvaluateCurrentArray returns false
		/// when the columns array could not be read from the parameters storage, and in that case,
		/// or when loading failed, the user may import the default code.
		/// </summary>
		public void OnSplashClosed()
		{
			// Show hint if the component cannot save the columns anymore
			ArrayInstance arr;
			if (!_EvaluateCurrentArray(out arr) || paramView.ExceptionOnLoad != null)
			{
				DialogResult r = MessageBox.Show(this, Res.DerivedColumnComponent.CannotSaveColumnsOnScriptChange, Res.DerivedColumnComponent.DisplayName, MessageBoxButtons.YesNo);
				if (r == DialogResult.Yes)
					scriptImporter.ImportFileSelected(Res.DerivedColumnComponent.DerivedColumnCode);
			}
		}

		public override void SetupDialog()
		{
			// Base setup runs first because it creates the header, error control, tree view and
			// tabs that the steps below look up by name.
			base.SetupDialog();

			_InitializeDerivedColsControls();

			// resize the tab control
			Control panel = Controls["headerPict"];
			// Stretches the tab control so its right edge lines up with the header picture's.
			tabControl.Width = (panel.Right - tabControl.Left);

			// Move the pages view into the Advanced tab
			Control pagesView = Controls["scriptImportTreeView"];
			// The tree view of pages is moved to fill the Advanced tab, where tabControl_Selected
			// and the Deselecting handler later find it by name.
			pagesView.Parent = tabAdvanced;
			pagesView.Location = new Point(0, 0);
			pagesView.Size = tabAdvanced.Size;

			IDtsConnectionService connectionService = (IDtsConnectionService)((Microsoft.SqlServer.Dts.Runtime.DtsContainer)m_taskHost).Site.GetService(typeof(IDtsConnectionService));

			paramView.Component = component;
			paramView.ComponentStorage = storage;
			try
			{
				// An exception here is shown and setup continues, so the tabs are still built on a
				// partly initialized parameters view.
				paramView.OnInitialize(null, null, m_taskHost, connectionService);
			}
			catch (Exception ex)
			{
				ScriptUtils.ShowErrorForm(ex, component.ComponentMetaData.Name, Res.JavaScriptComponent.ExceptionWindowTitle, false);
			}
			paramView.OnSelection();

			// The editor and grid are set up after paramView is initialized, because the grid is
			// built on paramView.ParametersStorage.
			_RemoveDefaultTabs();

			// Setup VS editor
			_SetupVSEditor();

			// Create derived cols controls
			_SetupDerivedColsControls();
		}

		/// <summary>
		/// The refresh handler re-splices the grid into the script on non-final refreshes, and the
		/// file-change handler reloads the editor text from storage.
		/// </summary>
		public void CreateScriptImporter()
		{
			scriptImporter = new JavaScriptComponentPropertiesNode(m_taskHost, component);
			scriptImporter.RefreshHandler += new JavaScriptComponentPropertiesNode.JSDataChangeHandler(_OnScriptRefreshHandler);
			scriptImporter.FileChangedHandler += new JavaScriptComponentPropertiesNode.FileChangeHandler(_OnScriptFileChangedHandler);
		}

		public void AddMetadataReportPage(JavaScriptComponentMetadataPage page)
		{
			metadataPageControl = page;
		}

		internal void AddErrorDispositionPage(RedirectErrorDispositionPage page)
		{
			_RedirectErrorDispositionPage = page;
		}

		private void _InitializeDerivedColsControls()
		{
			Control panel = Controls["headerPict"];
			Control errorControl = Controls["_errorControl"];
			errorControl.Top = panel.Bottom + 5;
			errorControl.Width = (panel.Right - errorControl.Left);

			m_tooltip = new ToolTip();
			m_tooltip.AutoPopDelay = 5000;
			m_tooltip.InitialDelay = 1000;
			m_tooltip.ReshowDelay = 500;
			m_tooltip.ShowAlways = true;
		}

		private void _SetupVSEditor()
		{
			// Store current content to file so it can be loaded into VS-Editor
			tempFileName = Utils.ProvideTempFile(Res.JavaScriptComponent.ScriptNameIntoDebugger, storage.JavaScriptCode);

			// Create VS editor
			vsUtils = new VSEditorUtils(m_serviceProvider, tempFileName);
			// The editor must be set up before CreateHost, which builds the host control placed in
			// the new tab.
			vsUtils.SetupEditor();

			vsEditorHost = vsUtils.CreateHost(dpiScale);

			// Add tabs to form
			tabPageVSEditor = new TabPage();

			// Removing and re-adding tabAdvanced puts the editor tab in front of it, so Advanced
			// stays the last tab.
			tabControl.Controls.Remove(tabAdvanced);
			tabControl.Controls.Add(tabPageVSEditor);
			tabControl.Controls.Add(tabAdvanced);

			tabPageVSEditor.Location = new System.Drawing.Point(0, 0);
			tabPageVSEditor.Name = "tabPageVSEditor";
			tabPageVSEditor.Padding = new System.Windows.Forms.Padding(3);
			tabPageVSEditor.Size = new System.Drawing.Size(532, 340);
			tabPageVSEditor.TabIndex = 7;
			tabPageVSEditor.Text = Res.DerivedColumnComponent.TabScriptName;
			tabPageVSEditor.UseVisualStyleBackColor = true;
			tabPageVSEditor.Controls.Add(vsEditorHost);
			vsUtils.AttachFocusEvents(vsEditorHost.Child);
		}

		private void _SetupDerivedColsControls()
		{
			// The grid is bound to the component's first input only.
			derivedColumnsCtrl =
				new JavaScriptDerivedColumnsPlus(paramView.ParametersStorage, m_taskHost, component.ComponentMetaData.InputCollection[0]);
			derivedColumnsCtrl.Dock = System.Windows.Forms.DockStyle.Fill;

			// Load columns
			derivedColumnsCtrl.LoadDerivedColumns();

			// Each grid validation revalidates the parameters storage and then refreshes the error
			// panel.
			derivedColumnsCtrl.ValidateColumns += _OnColumnValidateHandler;

			// Create the page
			tabPageDerivedCols = new TabPage();

			tabPageDerivedCols.Controls.Add(derivedColumnsCtrl);

			tabPageDerivedCols.Location = new System.Drawing.Point(0, 0);
			tabPageDerivedCols.Name = "tabPageDerivedCols";
			tabPageDerivedCols.Padding = new System.Windows.Forms.Padding(3);
			tabPageDerivedCols.Size = new System.Drawing.Size(532, 340);
			tabPageDerivedCols.Text = Res.DerivedColumnComponent.TabName;
			tabPageDerivedCols.UseVisualStyleBackColor = true;

			// Deselecting reports the tab being left, so each branch pushes that tab's state into
			// the other views before the new tab shows.
			tabControl.Deselecting +=
				delegate(object sender, TabControlCancelEventArgs e)
				{
					if (skipSelectChange)
						return;

					if (e.TabPage == tabPageDerivedCols)
					{
						// Splices the grid's columns into the script; false means the columns
						// region was not found and the script is left unchanged.
						bool m_replaced = _ReplaceJavaScriptCode();

						// The editor is reloaded from storage even when the splice failed.
						vsUtils.SetText(storage.JavaScriptCode);

						// Evaluate (validation) and update output
						if (m_replaced && paramView.ExceptionOnLoad == null)
						{
							_RefreshVSEditorParameters();
						}
						else
						{
							// Yes imports the default code; No keeps the grid by evaluating its
							// generated script directly in the engine and rebuilding the metadata,
							// even though the script text still lacks the region.
							DialogResult r = MessageBox.Show(this, Res.DerivedColumnComponent.CannotSaveColumnsOnScriptChange, Res.DerivedColumnComponent.DisplayName, MessageBoxButtons.YesNo);
							if (r == DialogResult.Yes)
								scriptImporter.ImportFileSelected(Res.DerivedColumnComponent.DerivedColumnCode);
							else
							{
								paramView.ParametersStorage.ExecutionHelper.Engine.Evaluate(derivedColumnsCtrl.GetDerivedColumnsScript());
								// Create output and debug buffers
								_InitializePostColumnValidate();
							}
						}
					}
					else if (e.TabPage == tabPageVSEditor)
					{
						// Keep current signature
						storage.JavaScriptCode = vsUtils.GetText();

						// Update variables in vsUtils
						_RefreshVSEditorParameters();

						ArrayInstance arr;
						if (_EvaluateCurrentArray(out arr))
						{
							derivedColumnsCtrl.RefreshData(paramView.ParametersStorage, arr);
						}
						else
						{
							// Cancel sets e.Cancel, which keeps the user on the editor tab so the
							// script can be corrected.
							DialogResult r = MessageBox.Show(this, Res.DerivedColumnComponent.CannotSaveColumnsOnScriptChange, Res.DerivedColumnComponent.DisplayName, MessageBoxButtons.YesNoCancel);

							if (r == DialogResult.Yes)
								scriptImporter.ImportFileSelected(Res.DerivedColumnComponent.DerivedColumnCode);
							else if (r == DialogResult.No)
							{
								paramView.ParametersStorage.ExecutionHelper.Engine.Evaluate(derivedColumnsCtrl.GetDerivedColumnsScript());
								// Create output and debug buffers
								_InitializePostColumnValidate();

								// then refresh with blank data
								derivedColumnsCtrl.RefreshData(paramView.ParametersStorage, null);
							}
							else if (r == DialogResult.Cancel)
								e.Cancel = true;
						}
					}
					else if (e.TabPage == tabAdvanced)
					{
						// The last tree node is taken as the error-disposition page; it is hidden
						// when Advanced is left and shown again in tabControl_Selected.
						System.Windows.Forms.TreeView tree = (System.Windows.Forms.TreeView)tabAdvanced.Controls["scriptImportTreeView"].Controls["treeView"];
						if (tree.SelectedNode == tree.Nodes[tree.Nodes.Count - 1])
							_RedirectErrorDispositionPage.HidePage();

						// Warn the user that switching to Advanced cannot save the derived columns
						int repPosStart, repPosEnd;
						// Columns cannot be saved from Advanced when the script failed to load or
						// lacks the columns region.
						if (paramView.ExceptionOnLoad != null || !JavaScriptUtils.FindColumnsReplacePos(storage.JavaScriptCode, out repPosStart, out repPosEnd))
						{
							DialogResult r = MessageBox.Show(this, Res.DerivedColumnComponent.CannotSaveColumnsOnScriptChange, Res.DerivedColumnComponent.DisplayName, MessageBoxButtons.YesNo);
							if (r == DialogResult.Yes)
								scriptImporter.ImportFileSelected(Res.DerivedColumnComponent.DerivedColumnCode);
						}
					}
				};

			// With no AcceptButton, pressing Enter in the grid or editor does not close the
			// dialog.
			AcceptButton = null;
		}

		#region Setup Dialog: Helpers

		private void _RemoveDefaultTabs()
		{
			tabControl.TabPages.Remove(tabSetup);
			tabControl.TabPages.Remove(tabMappings);
		}
		#endregion Setup Dialog: Helpers

		/// <summary>
		/// Every parameter validation refreshes the error panel through _OnParseParameter.
		/// </summary>
		protected override UserControl _CreateParamsView()
		{
			paramView = new JavaScriptComponentParametersView();
			paramView.Dock = System.Windows.Forms.DockStyle.Fill;
			paramView.Location = new System.Drawing.Point(0, 0);
			paramView.Name = "scriptTypeCtrl";
			paramView.Size = new System.Drawing.Size(532, 340);
			paramView.TabIndex = 0;

			paramView.OnValidateParameter += _OnParseParameter;
			return paramView;
		}

		#region Event handlers
		/// <summary>
		/// Runs after a tab change; on the grid and Advanced tabs the editor view is swapped out
		/// through ShowDtsxEditor.
		/// </summary>
		protected override void tabControl_Selected(object sender, TabControlEventArgs e)
		{
			if (tabControl.SelectedTab == tabPageDerivedCols)
			{
				vsUtils.ShowDtsxEditor();
				return;
			}

			if (tabControl.SelectedTab == tabAdvanced)
			{
				vsUtils.ShowDtsxEditor();

				// Check if the currently selected tab is report
				System.Windows.Forms.TreeView tree = (System.Windows.Forms.TreeView)tabAdvanced.Controls["scriptImportTreeView"].Controls["treeView"];
				if (tree.SelectedNode == tree.Nodes[tree.Nodes.Count - 1])
					_RedirectErrorDispositionPage.ShowPage();

				// The metadata report is rebuilt from the current metadata each time Advanced is
				// selected.
				metadataPageControl.GenerateReport(component.ComponentMetaData);
			}
		}

		private void _OnColumnValidateHandler(Object sender, EventArgs e)
		{
			// Apply change to Paramters storage
			_RefreshParameters();

			_RefreshFormErrors();
		}

		/// <summary>
		/// OK syncs the active tab and saves the code, while any other result only checks for
		/// unsaved edits.
		/// </summary>
		private void _OnFormClosing(Object sender, FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				_OnFormClosing_OK(e);
			}
			else
			{
				_OnFormClosing_Cancel(e);
			}
		}

		/// <summary>
		/// The margin marks are repainted only when didResize was set in OnLoad.
		/// </summary>
		private void _OnSizeChanged(object sender, EventArgs e)
		{
			// On 2017 it seems margins do not fully get painted 
			if (didResize)
			{
				vsUtils.InvalidateMarks();
			}
		}

		private void _OnParseParameter(object sender, EventArgs e)
		{
			_RefreshFormErrors();
		}

		/// <summary>
		/// Only non-final refreshes are handled; the grid is splice-synced into the script and then
		/// refreshed without an array.
		/// </summary>
		private void _OnScriptRefreshHandler(object sender, JavaScriptComponentPropertiesNode.IsFinalEventArgs e)
		{
			if (!e.IsFinal)
			{
				_ReplaceJavaScriptCode();

				_RefreshVSEditorParameters();

				derivedColumnsCtrl.RefreshData(paramView.ParametersStorage, null);
			}
		}

		/// <summary>
		/// After a file import the editor shows the new stored script and the errors are
		/// recomputed.
		/// </summary>
		private void _OnScriptFileChangedHandler(object sender, EventArgs e)
		{
			vsUtils.SetText(storage.JavaScriptCode);
			_RefreshFormErrors();
		}
		#endregion Event handlers

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (vsUtils.IsVS2017)
				didResize = true;

			// Blocks the Deselecting handler while the grid tab is inserted and selected.
			skipSelectChange = true;

			// Select this tab first so all controls are correctly
			// resized when they're made visible
			_ShowDerivedColsTab();

			// Check if current script is valid for loading
			ArrayInstance arr;
			// Only arr is used here; the true or false result is ignored.
			_EvaluateCurrentArray(out arr);

			_RefreshFormErrors();

			// Fall back to the columns array
			if (arr == null)
				arr = paramView.ParametersStorage.ExecutionHelper.Engine.Evaluate(
						string.Format("{0}", JavaScriptConst.ColumnsArrayFullName)) as ArrayInstance;
			derivedColumnsCtrl.RefreshData(paramView.ParametersStorage, arr);

			skipSelectChange = false;
		}

		protected override void _SetupMappingsTab()
		{
		}

		#region OnLoad: Showing tabs and information

		/// <summary>
		/// Inserting at index 0 makes the grid the first tab as well as the selected one.
		/// </summary>
		private void _ShowDerivedColsTab()
		{
			// Move the page to be the first one
			tabControl.TabPages.Insert(0, tabPageDerivedCols);
			tabControl.SelectedTab = tabPageDerivedCols;

			HighDpiHelper.ScaleByDpi(derivedColumnsCtrl);
		}
		#endregion OnLoad: Showing tabs and information

		#region Helper methods

		/// <summary>
		/// Collects all current problems into one message for the error control; an empty list
		/// yields an empty string, which clears the control.
		/// </summary>
		private void _RefreshFormErrors()
		{
			#region Collect all errors
			List<string> err = new List<string>();
			string strErr = string.Empty;

			// Check for script changes
			int repPosStart, repPosEnd;
			// vsUtils and derivedColumnsCtrl are null until their setup runs, so those checks are
			// skipped for errors raised earlier during setup.
			if (vsUtils != null && !JavaScriptUtils.FindColumnsReplacePos(vsUtils.GetText(), out repPosStart, out repPosEnd))
				err.Add(Res.DerivedColumnComponent.CannotSaveColumns);

			// Check for property errors
			if (storage.PropertyError != JavaScriptComponentPropertyError.None)
				err.Add(storage.PropertyErrorText);

			// Check for parameters errors
			if (paramView.Errors != null)
				err.AddRange(paramView.Errors);

			// Check for data process expression
			if (paramView.ExceptionOnLoad == null && string.IsNullOrEmpty(JavaScriptComponentStorage.CurrentProcessDataExpressionToExecute(paramView.ParametersStorage)))
			{
				err.Add(Res.JavaScriptComponent.NoProcessDataExpression);
			}

			if (derivedColumnsCtrl != null)
			{
				err.AddRange(derivedColumnsCtrl.ValidateExpressions());
			}

			// Joins with newlines, e.g. errors A and B give "A", a newline, then "B".
			for (int i = 0; i < err.Count; i++)
			{
				if (i > 0)
					strErr += Environment.NewLine;
				strErr += err[i];
			}
			#endregion

			// Finally show error
			_PrintError(strErr);
		}

		private void _PrintError(string message)
		{
			((DialogErrorControl)(Controls["_errorControl"])).ErrorText = message;
		}

		/// <summary>
		/// Closing raises no tab change, so the selected tab's state is synced here with the same
		/// rules as the Deselecting handler.
		/// </summary>
		private void _OnFormClosing_OK(FormClosingEventArgs e)
		{
			using (WaitCursor wait = new WaitCursor())
			{
				try
				{
					// Store information from partially saved code pages
					if (tabControl.SelectedTab == tabPageDerivedCols)
					{
						bool m_replaced = _ReplaceJavaScriptCode();

						// Update signature
						vsUtils.SetText(storage.JavaScriptCode);

						_RefreshVSEditorParameters();

						// The editor was already updated above, so choosing No still closes the
						// dialog with the script as it is.
						if (!m_replaced || paramView.ExceptionOnLoad != null)
						{
							DialogResult r = MessageBox.Show(this, Res.DerivedColumnComponent.CannotSaveColumnsOnScriptChange, Res.DerivedColumnComponent.DisplayName, MessageBoxButtons.YesNoCancel);

							if (r == DialogResult.Yes)
								scriptImporter.ImportFileSelected(Res.DerivedColumnComponent.DerivedColumnCode);
							else if (r == DialogResult.Cancel)
								e.Cancel = true;
						}
					}
					else if (tabControl.SelectedTab == tabPageVSEditor)
					{
						// Overwrite changes made in text editor
						storage.JavaScriptCode = vsUtils.GetText();

						// Update variables in vsUtils
						_RefreshVSEditorParameters();

						// Verify that the columns are available in storage
						ArrayInstance arr;
						if (!_EvaluateCurrentArray(out arr))
						{
							DialogResult r = MessageBox.Show(this, Res.DerivedColumnComponent.CannotSaveColumnsOnScriptChange, Res.DerivedColumnComponent.DisplayName, MessageBoxButtons.YesNoCancel);

							if (r == DialogResult.Yes)
								scriptImporter.ImportFileSelected(Res.DerivedColumnComponent.DerivedColumnCode);
							else if (r == DialogResult.Cancel)
								e.Cancel = true;
						}
					}
					else if (tabControl.SelectedTab == tabAdvanced)
					{
						// Warn the user that the derived columns cannot be saved
						int repPosStart, repPosEnd;
						if (paramView.ExceptionOnLoad != null || !JavaScriptUtils.FindColumnsReplacePos(storage.JavaScriptCode, out repPosStart, out repPosEnd))
						{
							DialogResult r = MessageBox.Show(this, Res.DerivedColumnComponent.CannotSaveColumnsOnScriptChange, Res.DerivedColumnComponent.DisplayName, MessageBoxButtons.YesNoCancel);
							if (r == DialogResult.Yes)
								scriptImporter.ImportFileSelected(Res.DerivedColumnComponent.DerivedColumnCode);
							else if (r == DialogResult.Cancel)
								e.Cancel = true;
						}
					}
				}
				catch (Exception ex)
				{
					// An exception is shown and closing goes on unless a prompt set e.Cancel.
					ScriptUtils.ShowErrorForm(ex, component.ComponentMetaData.Name, Res.JavaScriptComponent.ExceptionWindowTitle, false);
				}
			}

			// The editor is closed only when closing goes ahead, and the text CloseEditor returns
			// is stored as the code property after ConvertStringToCDATAwCRLF.
			if (!e.Cancel)
			{
				string scriptCode = vsUtils.CloseEditor();

				vsUtils.RemoveFilter();

				Microsoft.DataTransformationServices.Design.PipelineUtils.GetComponentProperty(component.ComponentMetaData, JavaScriptConst.ec_Code).Value = 
					Utils.ConvertStringToCDATAwCRLF(scriptCode);
			}
		}

		/// <summary>
		/// Compares the editor text with the initial script; if they differ, the user must agree to
		/// discard the changes, and No keeps the dialog open.
		/// </summary>
		private void _OnFormClosing_Cancel(FormClosingEventArgs e)
		{
			string scriptCode = vsUtils.GetText();

			if (storage.JavaScriptCodeInitial != scriptCode)
			{
				if (MessageBox.Show(Res.JavaScriptComponent.ScriptChangedCancelQuestion, Res.JavaScriptComponent.DisplayName, MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					vsUtils.CloseEditor();

					vsUtils.RemoveFilter();
				}
				else
				{
					e.Cancel = true;
				}
			}
			else
			{
				vsUtils.CloseEditor();

				vsUtils.RemoveFilter();
			}
		}

		/// <summary>
		/// Replace the Columns array code string with the one generated locally
		/// </summary>
		private bool _ReplaceJavaScriptCode()
		{
			// Returns false and leaves the script unchanged when no columns region is found.
			string str = storage.JavaScriptCode;

			int repPosStart, repPosEnd;

			if (JavaScriptUtils.FindColumnsReplacePos(str, out repPosStart, out repPosEnd))
			{
				string sData = derivedColumnsCtrl.GetDerivedColumnsScript();

				// Keeps the text before repPosStart and from repPosEnd onward, so the character at
				// repPosEnd survives; e.g. "a=[1];" with start 2 and end 4 keeps "a=" and "];".
				// The generated script, minus its last two characters, fills the gap, so it must
				// be at least two characters long or Substring throws.
				string strNew = string.Format(@"{0}{1}{2}",
					str.Substring(0, repPosStart),
					sData.Substring(0, sData.Length - 2),
					str.Substring(repPosEnd));
				storage.JavaScriptCode = strNew;

				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Returns true only when the parameters storage supplied the array; after the fallback
		/// path it returns false even if evaluation succeeded, and arr may still be null when both
		/// attempts fail.
		/// </summary>
		private bool _EvaluateCurrentArray(out ArrayInstance arr)
		{
			bool useGenerated = false;

			arr = JavaScriptComponentStorage.GetDerivedColumns(paramView.ParametersStorage);

			// If we failed to get the array maybe we generated it in the UI.
			if (arr == null)
			{
				useGenerated = true;

				int repPosStart, repPosEnd;
				if (JavaScriptUtils.FindColumnsReplacePos(storage.JavaScriptCode, out repPosStart, out repPosEnd))
				{
					// repPosEnd is inclusive here, so start 2 and end 4 take three characters,
					// "[1]".
					string sArrToEval = storage.JavaScriptCode.Substring(repPosStart, repPosEnd - repPosStart + 1);

					// Evaluation errors are swallowed, which leaves arr null.
					try
					{
						// Evaluate the array and gather the derived columns properties
						arr = paramView.ParametersStorage.ExecutionHelper.Engine.Evaluate(sArrToEval) as ArrayInstance;
					}
					catch (Exception)
					{
					}
				}
			}

			return !useGenerated;
		}

		private void _RefreshParameters()
		{
			// Like the next two helpers, this shows a wait cursor and displays any exception
			// instead of rethrowing it.
			using (WaitCursor wait = new WaitCursor())
			{
				try
				{
					paramView.ParametersStorage.Validate();
				}
				catch (Exception ex)
				{
					ScriptUtils.ShowErrorForm(ex, component.ComponentMetaData.Name, Res.JavaScriptComponent.ExceptionWindowTitle, false);
				}
			}
		}

		private void _InitializePostColumnValidate()
		{
			using (WaitCursor wait = new WaitCursor())
			{
				try
				{
					paramView.ParametersStorage.ReinitializeMetadata();
				}
				catch (Exception ex)
				{
					ScriptUtils.ShowErrorForm(ex, component.ComponentMetaData.Name, Res.JavaScriptComponent.ExceptionWindowTitle, false);
				}
			}
		}

		private void _RefreshVSEditorParameters()
		{
			using (WaitCursor wait = new WaitCursor())
			{
				try
				{
					paramView.RefreshParameters();
				}
				catch (Exception ex)
				{
					ScriptUtils.ShowErrorForm(ex, component.ComponentMetaData.Name, Res.JavaScriptComponent.ExceptionWindowTitle, false);
				}
			}
		}

		#endregion Helper methods
	}
}
