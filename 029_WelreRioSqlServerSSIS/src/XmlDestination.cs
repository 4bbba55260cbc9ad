/*
 * Builds the design-time editor for the Xml Destination component. XmlDestinationUI assembles a
 * form with three pages (General, column mappings, Advanced file options) and sends double-clicks
 * on external columns to the General page's hierarchy editor. XmlDestinationGeneralPage lets the
 * user choose an output type, then a connection or a variable, and edit the model in an XsdEditor
 * grid. LoadData copies component properties into the controls, and the SavePageState handler
 * writes them back. SetupMetadata runs again only when the model text differs from the text last
 * loaded or saved.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataWarehouse.Controls;
using System.ComponentModel;
using Res = WelreRio.SqlServer.SSIS.Resources;
using WelreRio.SqlServer.SharedLibrary;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// UI class implementing IDtsComponentUI.
	/// Called when a user attempts to edit an Xml Destination.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class XmlDestinationUI : BaseDestinationComponentUI
	{
		#region Member variables

		/// <summary>
		/// Kept so the external-column double-click handler can reach the form's navigation tree
		/// and the General page after AddPagesToForm returns.
		/// </summary>
		DataFlowComponentForm _form;
		XmlDestinationGeneralPage _pageGeneral;

		#endregion

		#region Public methods

		/// <summary>
		/// Initialize the UI.
		/// </summary>
		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			// Clears any earlier error first; an exception from any step below goes to ReportError
			// instead of being thrown.
			ClearError();

			_form = form;
			try
			{
				form.SinglePage = false;
				form.Text = Res.XmlDestination.Title;
				form.Description = Res.XmlDestination.DescriptionUI;

				_pageGeneral = new XmlDestinationGeneralPage();
				_pageGeneral.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);

				XmlDestinationFileOptionsPage pageFile = new XmlDestinationFileOptionsPage();
				pageFile.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);

				// Pages are added in the order General, mappings, Advanced, so the General page is
				// the first one added; the double-click handler selects the first tree node.
				form.AddPage(Res.XmlDestination.GeneralTab, _pageGeneral);

				DataFlowMappingControl control = AddDestinationMappingsPageToForm(form, "$on_the_fly$");

				form.AddPage(Res.XmlDestination.AdvancedTab, pageFile);

				// Double-clicking an external column on the mappings page jumps to that column's
				// node in the General page's hierarchy editor.
				control.ExtColumnDoubleClickEvent += new ExtColumnDoubleClickEventHandler(control_ExtColumnDoubleClickEvent);

				base.AddPagesToForm(form);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		void control_ExtColumnDoubleClickEvent(object sender, ExternalColumnEventArgs e)
		{
			// Finds the form's page-navigation TreeView by the control names "tabControl" and
			// "panel" and selects its first node.
			TreeView tree = _form.Controls["tabControl"].Controls["panel"] as TreeView;
			tree.SelectedNode = tree.Nodes[0];

			// Reads the external column's "Tree Node" custom property as a string and passes it to
			// the General page's editor for selection.
			string tn = (e.DataFlowObject.Tag as IDTSExternalMetadataColumn100).CustomPropertyCollection.FindByName("Tree Node").Value as string;
			_pageGeneral.SelectNode(tn);
		}

		#endregion
	}

	#region General Page

	/// <summary>
	/// A data flow component page.
	/// </summary>
	[HelpContext("http://www.components.example/ssis/xml-destination")]
	internal sealed class XmlDestinationGeneralPage : BaseDataFlowComponentPage
	{
		#region Member variables

		private System.Windows.Forms.ComboBox _cbOutputType;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox _cbConnection;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button _btnNewConnection;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox _cbOutputVariable;
		private WelreRio.SqlServer.SharedLibrary.XsdEditor _gridHeierarchy;
		private System.Windows.Forms.Panel _tc;
		/// <summary>
		/// Model text as last loaded or saved; the save handler compares against it to decide
		/// whether SetupMetadata must run.
		/// </summary>
		private string _oldModelHash = string.Empty;

		#endregion

		#region Public methods

		public XmlDestinationGeneralPage()
		{
			InitializeComponent();
			InitializeOutputTypeCombo();
			// Edits in the hierarchy grid re-run page validation so the form's status follows the
			// grid.
			_gridHeierarchy.TriggerValidation += new EventHandler(_gridHeierarchy_TriggerValidation);
			SavePageState += new SavePageStateEventHandler(XmlDestinationGeneralPage_SavePageState);
		}

		public void SelectNode(string treeNode)
		{
			_gridHeierarchy.SelectNode(treeNode);
		}

		#endregion

		#region Properties

		private XmlDestination.XmlDestinationType OutputType
		{
			get
			{
				return (XmlDestination.XmlDestinationType)GetPropertyAsInt(PropertyID.OutputType, 0);
			}
			set
			{
				SetProperty(PropertyID.OutputType, (int)value);
			}
		}

		private string OutputVariable
		{
			get
			{
				return GetPropertyAsString(PropertyID.OutputVariable);
			}
			set
			{
				SetProperty(PropertyID.OutputVariable, value);
			}
		}

		private string Model
		{
			get
			{
				return GetPropertyAsString(PropertyID.Model);
			}
			set
			{
				SetProperty(PropertyID.Model, value);
			}
		}

		#endregion

		#region Overrides

		protected override PageValidationStatus ValidatePageInternal(out string validationMessage)
		{
			validationMessage = string.Empty;

			// Cloud needs non-blank connection text, and Variable needs a selected entry. Choosing
			// the empty-variable item resets SelectedIndex to -1, so that choice also fails here.
			XmlDestination.XmlDestinationType type = (XmlDestination.XmlDestinationType)_cbOutputType.SelectedItem;
			switch (type)
			{
				case XmlDestination.XmlDestinationType.Cloud:
					if (string.IsNullOrWhiteSpace(_cbConnection.Text))
					{
						validationMessage = WelreRio.SqlServer.SSIS.Resources.Common.ConnectionNotSpecified;
						return PageValidationStatus.Error;
					}
					break;

				case XmlDestination.XmlDestinationType.Variable:
					if (_cbOutputVariable.SelectedIndex == -1)
					{
						validationMessage = Res.XmlDestination.DestinationVariableNotSelected;
						return PageValidationStatus.Error;
					}
					break;
			}

			// Checked for every output type: each model path the grid reports without a variable
			// is listed. For example, two such paths give one message with both joined by ", ".
			var notSelected = _gridHeierarchy.NotSelectedVarsPaths;
			if (notSelected.Count > 0)
			{
				validationMessage = string.Format(Res.XmlDestination.NoVariablesSelected_1P, string.Join(", ", notSelected));
				return PageValidationStatus.Error;
			}

			return PageValidationStatus.Success;
		}

		protected override void LoadData()
		{
			// Skips loading entirely while the parent form is not visible.
			if (!ParentForm.Visible)
				return;

			try
			{
				// The grid's callbacks are assigned before it is initialized. This call passes
				// null where the output-variable combo passes the Object and String type codes.
				_gridHeierarchy.GetVariablesFunc = delegate ()
				{
					return GetVariables(false, null);
				};
				_gridHeierarchy.CreateNewVariableFunc = new Func<string, Variable>(CreateNewVariable);

				_gridHeierarchy.InitializeVariablesCombo();
				_gridHeierarchy.LocaleId = ComponentMetadata.LocaleID;
				_gridHeierarchy.Mode = ComponentMode.Output;
				_gridHeierarchy.Model = this.Model;

				// Assigning the stored type makes the change handler see an unchanged OutputType
				// and return without clearing anything. The visibility call then fills the shown
				// combo before the saved value is selected in it.
				_cbOutputType.SelectedItem = this.OutputType;
				SetDestinationTypeVisibility(this.OutputType);

				if (this.OutputType == XmlDestination.XmlDestinationType.Cloud)
					_cbConnection.SelectedItem = this.Connection;
				else
					_cbOutputVariable.SelectedItem = this.OutputVariable;

				// The snapshot is taken after loading, so saving an unchanged model skips
				// SetupMetadata.
				_oldModelHash = GetModelHash();

				FireValidationChangedEvent();
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}

		#endregion

		#region Implementation

		private Variable CreateNewVariable(string title)
		{
			var service = ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
			// Prompts through the designer's variable service for a new String variable; the
			// output-variable combo handler treats a null result as no selection.
			Variable newVar = service.PromptAndCreateVariable(this, null, title, Res.Common.NEW_VARIABLE, typeof(string));
			return newVar;
		}

		protected override bool DoHidePage(out string validationMessage)
		{
			validationMessage = string.Empty;
			Visible = false;

			// Hiding the page saves it, and the returned flag reports whether saving succeeded.
			return SavePage();
		}

		private bool XmlDestinationGeneralPage_SavePageState(object sender, EventArgs e)
		{
			bool ret = true;
			using (new WaitCursor())
			{
				try
				{
					OutputType = (XmlDestination.XmlDestinationType)_cbOutputType.SelectedItem;
					// Connection is written only for Cloud, but OutputVariable is written for
					// every type, using whatever text the combo shows.
					if (this.OutputType == XmlDestination.XmlDestinationType.Cloud)
						this.Connection = _cbConnection.Text;

					OutputVariable = _cbOutputVariable.Text;
					Model = _gridHeierarchy.Model;

					string modelHash = GetModelHash();
					// Example: the page is loaded with model "A" and edited to "B". The strings
					// differ, so SetupMetadata runs and "B" becomes the snapshot; a second save
					// without edits skips it.
					if (modelHash != _oldModelHash)
					{
						// The flag is whether connection text is present, read from the combo
						// whatever the output type.
						SetupMetadata(!string.IsNullOrWhiteSpace(_cbConnection.Text));
						_oldModelHash = modelHash;
					}
				}
				catch (Exception ex)
				{
					// On failure the page is shown again with the error, and false tells the
					// caller the save did not complete.
					ret = false;
					ShowPage();
					DisplayErrorMessage(ex);
				}
			}
			return ret;
		}

		private void _cbOutputType_SelectedIndexChanged(object sender, EventArgs e)
		{
			XmlDestination.XmlDestinationType type = (XmlDestination.XmlDestinationType)_cbOutputType.SelectedItem;
			// Returns before ComponentMetadata is set, as when the constructor binds the combo's
			// data source. It also returns when the selection equals the stored type, as after
			// LoadData.
			if (ComponentMetadata == null || type == OutputType)
				return;

			// Switching type clears the other destination combo's selection so a stale value is
			// not kept.
			if (type == XmlDestination.XmlDestinationType.Cloud)
			{
				_cbOutputVariable.SelectedItem = null;
			}
			else
			{
				_cbConnection.SelectedItem = null;
			}

			OutputType = type;
			SetDestinationTypeVisibility(type);
			FireValidationChangedEvent();
		}

		private void _cbConnection_SelectedIndexChanged(object sender, EventArgs e)
		{
			string connection = _cbConnection.Text;
			if (connection == Connection)
				return;

			Connection = connection;
			FireValidationChangedEvent();
		}

		private void _btnNewConnection_Click(object sender, EventArgs e)
		{
			// On success the combo is rebuilt and the new manager is selected by name, which runs
			// _cbConnection_SelectedIndexChanged and stores it.
			ConnectionManager connectionManager = NewConnection(Constants.POSTGRESQL_CONNECTION_ID);
			if (connectionManager != null)
			{
				InitializeConnectionCombo();
				_cbConnection.SelectedItem = connectionManager.Name;
			}
		}

		private string GetModelHash()
		{
			// Returns the model text itself, so the change check compares full strings.
			return this.Model;
		}

		private void InitializeOutputTypeCombo()
		{
			_cbOutputType.Items.Clear();
			_cbOutputType.DataSource = Enum.GetValues(typeof(XmlDestination.XmlDestinationType));
		}

		private void InitializeConnectionCombo()
		{
			_cbConnection.Items.Clear();
			_cbConnection.Items.AddRange(GetConnections(Constants.POSTGRESQL_CONNECTION_ID));
		}

		private void InitializeDestinationVariableCombo()
		{
			// Index 0 is the empty-variable item and index 1 the new-variable item, both handled
			// specially by the combo's change handler; Object and String variables follow.
			string[] variables = GetVariables(false, new List<TypeCode>() { TypeCode.Object, TypeCode.String });
			_cbOutputVariable.Items.Clear();
			_cbOutputVariable.Items.Add(Res.Common.EmptyVariable);
			_cbOutputVariable.Items.Add(Res.Common.NEW_VARIABLE);
			_cbOutputVariable.Items.AddRange(variables);
		}

		private void SetDestinationTypeVisibility(XmlDestination.XmlDestinationType type)
		{
			// Connection and variable controls share one position, so only one pair is shown, and
			// the visible combo's items are rebuilt on each switch. Other type values leave the
			// controls unchanged.
			switch (type)
			{
				case XmlDestination.XmlDestinationType.Cloud:
					label2.Visible = true;
					_cbConnection.Visible = true;
					_btnNewConnection.Visible = true;
					label3.Visible = false;
					_cbOutputVariable.Visible = false;
					InitializeConnectionCombo();
					break;

				case XmlDestination.XmlDestinationType.Variable:
					label2.Visible = false;
					_cbConnection.Visible = false;
					_btnNewConnection.Visible = false;
					label3.Visible = true;
					_cbOutputVariable.Visible = true;
					InitializeDestinationVariableCombo();
					break;
			}
		}

		private void InitializeComponent()
		{
			this._cbOutputType = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this._cbConnection = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this._btnNewConnection = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this._cbOutputVariable = new System.Windows.Forms.ComboBox();
			this._gridHeierarchy = new WelreRio.SqlServer.SharedLibrary.XsdEditor();
			this._tc = new System.Windows.Forms.Panel();
			this._tc.SuspendLayout();
			this.SuspendLayout();
			// 
			// _cbOutputType
			// 
			this._cbOutputType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbOutputType.FormattingEnabled = true;
			this._cbOutputType.Location = new System.Drawing.Point(74, 6);
			this._cbOutputType.Name = "_cbOutputType";
			this._cbOutputType.Size = new System.Drawing.Size(80, 21);
			this._cbOutputType.TabIndex = 7;
			this._cbOutputType.SelectedIndexChanged += new System.EventHandler(this._cbOutputType_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(65, 13);
			this.label1.TabIndex = 6;
			this.label1.Text = "Output Type";
			// 
			// _cbConnection
			// 
			this._cbConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbConnection.FormattingEnabled = true;
			this._cbConnection.Location = new System.Drawing.Point(74, 30);
			this._cbConnection.Name = "_cbConnection";
			this._cbConnection.Size = new System.Drawing.Size(149, 21);
			this._cbConnection.TabIndex = 10;
			this._cbConnection.SelectedIndexChanged += new System.EventHandler(this._cbConnection_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(3, 33);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(65, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "Connection";
			// 
			// _btnNewConnection
			// 
			this._btnNewConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this._btnNewConnection.Location = new System.Drawing.Point(229, 29);
			this._btnNewConnection.Name = "_btnNewConnection";
			this._btnNewConnection.Size = new System.Drawing.Size(60, 18);
			this._btnNewConnection.TabIndex = 3;
			this._btnNewConnection.TabStop = false;
			this._btnNewConnection.Text = "New...";
			this._btnNewConnection.UseVisualStyleBackColor = true;
			this._btnNewConnection.Click += new System.EventHandler(this._btnNewConnection_Click);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(3, 33);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(49, 13);
			this.label3.TabIndex = 8;
			this.label3.Text = "Output Variable";
			this.label3.Visible = false;
			// 
			// _cbOutputVariable
			// 
			this._cbOutputVariable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbOutputVariable.FormattingEnabled = true;
			this._cbOutputVariable.Location = new System.Drawing.Point(74, 30);
			this._cbOutputVariable.Name = "_cbOutputVariable";
			this._cbOutputVariable.Size = new System.Drawing.Size(214, 21);
			this._cbOutputVariable.TabIndex = 9;
			this._cbOutputVariable.Visible = false;
			this._cbOutputVariable.SelectedIndexChanged += new System.EventHandler((sender, args) =>
			{
				if (_cbOutputVariable.SelectedIndex != -1)
				{
					string variable = _cbOutputVariable.Text;
					if (variable == Res.Common.NEW_VARIABLE)
					{
						Variable newVar = CreateNewVariable(Res.XmlDestination.CreateNewVariable);
						if (newVar != null)
						{
							InitializeDestinationVariableCombo();
							_cbOutputVariable.SelectedItem = newVar.QualifiedName;
						}
						else
						{
							_cbOutputVariable.SelectedIndex = -1;
							OutputVariable = string.Empty;
							FireValidationChangedEvent();
						}
					}
					else if (variable == Res.Common.EmptyVariable)
					{
						_cbOutputVariable.SelectedIndex = -1;
						OutputVariable = string.Empty;
						FireValidationChangedEvent();
					}
					else
					{
						if (OutputVariable == variable)
							return;

						OutputVariable = variable;
						FireValidationChangedEvent();
					}
				}
			});
			// 
			// _gridHeierarchy
			// 
			this._gridHeierarchy.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._gridHeierarchy.Location = new System.Drawing.Point(0, 48);
			this._gridHeierarchy.Margin = new System.Windows.Forms.Padding(0);
			this._gridHeierarchy.Name = "_gridHeierarchy";
			this._gridHeierarchy.Size = new System.Drawing.Size(398, 298);
			this._gridHeierarchy.TabIndex = 30;
			// 
			// _tc
			// 
			this._tc.Controls.Add(this._cbOutputType);
			this._tc.Controls.Add(this.label1);
			this._tc.Controls.Add(this._cbConnection);
			this._tc.Controls.Add(this._btnNewConnection);
			this._tc.Controls.Add(this.label2);
			this._tc.Controls.Add(this.label3);
			this._tc.Controls.Add(this._cbOutputVariable);
			this._tc.Location = new System.Drawing.Point(0, -6);
			this._tc.Name = "_tc";
			this._tc.Size = new System.Drawing.Size(398, 51);
			this._tc.TabIndex = 31;
			// 
			// XmlDestinationGeneralPage
			// 
			this.Controls.Add(this._tc);
			this.Controls.Add(this._gridHeierarchy);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MinimumSize = new System.Drawing.Size(401, 346);
			this.Name = "XmlDestinationGeneralPage";
			this.Size = new System.Drawing.Size(401, 346);
			this._tc.ResumeLayout(false);
			this._tc.PerformLayout();
			this.ResumeLayout(false);

		}

		#region Private methods and data

		private void _gridHeierarchy_TriggerValidation(object sender, EventArgs e)
		{
			FireValidationChangedEvent();
		}

		#endregion
		#endregion
	}
	#endregion
}
