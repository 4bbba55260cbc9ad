/*
 * Provides the General tab of the EDI source editor: an EDI connection manager, a variable stored
 * as the ResultName property, and a checkbox bound to AlwaysUseConnection. LoadData fills the
 * variable list before LoadParameters so the stored ResultName can be selected, then fills
 * connections. The handlers write component properties immediately, while SavePage commits the
 * result variable and re-runs SetupMetadata only when the connection differs from
 * _oldConnectionString. AlwaysUseConnectionHasValue is set true whenever a result variable is
 * chosen and false when it is cleared.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext( "http://www.vendor.example/ssis/edi-source" )]
	internal sealed class EDISourceGeneralPage : BaseDataFlowComponentPage
	{
		private ComboBox connection;
		private Label label1;
		private Button addConnection;
		private TableLayoutPanel tableLayoutPanel1;
		private OpenFileDialog openFileDialog1;
		private CheckBox alwaysUseConnection;
		private Label resultName;
		private ComboBox resultType;

		private string _oldConnectionString = string.Empty;

		public EDISourceGeneralPage()
		{
			InitializeComponent();

			SavePageState += new SavePageStateEventHandler( SavePage );
		}

		private void InitializeComponent()
		{
			connection = new System.Windows.Forms.ComboBox();
			label1 = new System.Windows.Forms.Label();
			addConnection = new System.Windows.Forms.Button();
			tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.alwaysUseConnection = new System.Windows.Forms.CheckBox();
			resultName = new Label();
			resultType = new ComboBox();
			openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// connection
			// 
			this.connection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.connection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.connection.FormattingEnabled = true;
			this.connection.Location = new System.Drawing.Point(95, 3);
			this.connection.Name = "connection";
			this.connection.Size = new System.Drawing.Size(233, 25);
			this.connection.TabIndex = 2;
			this.connection.SelectedIndexChanged += new System.EventHandler(this.connection_SelectedIndexChanged);
			// 
			// resultType
			// 
			this.resultType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.resultType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.resultType.FormattingEnabled = true;
			this.resultType.Location = new System.Drawing.Point(95, 3);
			this.resultType.Name = "resultType";
			this.resultType.Size = new System.Drawing.Size(233, 25);
			this.resultType.TabIndex = 2;
			this.resultType.SelectedIndexChanged += new System.EventHandler(this.resultType_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 7);
			this.label1.Margin = new System.Windows.Forms.Padding(3, 0, 6, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(83, 17);
			this.label1.TabIndex = 1;
			this.label1.Text = "Connection:";
			// 
			// label2
			// 
			this.resultName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
			this.resultName.AutoSize = true;
			this.resultName.Location = new System.Drawing.Point(3, 7);
			this.resultName.Margin = new System.Windows.Forms.Padding(3, 0, 6, 0);
			this.resultName.Name = "label2";
			this.resultName.Size = new System.Drawing.Size(83, 17);
			this.resultName.TabIndex = 1;
			this.resultName.Text = "Result Name:";
			// 
			// addConnection
			// 
			this.addConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
			this.addConnection.Location = new System.Drawing.Point(334, 7);
			this.addConnection.Name = "addConnection";
			this.addConnection.Size = new System.Drawing.Size(60, 16);
			this.addConnection.TabIndex = 3;
			this.addConnection.Text = "New...";
			this.addConnection.UseVisualStyleBackColor = true;
			this.addConnection.Click += new System.EventHandler(this.addConnection_Click);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.addConnection, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this.connection, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.resultName, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.resultType, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.alwaysUseConnection, 1, 2);

			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 4;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(397, 266);
			this.tableLayoutPanel1.TabIndex = 4;
			// 
			// alwaysUseConnection
			// 
			this.alwaysUseConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
			this.alwaysUseConnection.AutoSize = true;
			this.alwaysUseConnection.Location = new System.Drawing.Point(95, 36);
			this.alwaysUseConnection.Margin = new Padding(3, 5, 3, 10);
			this.alwaysUseConnection.Name = "alwaysUseConnection";
			this.alwaysUseConnection.Size = new System.Drawing.Size(206, 21);
			this.alwaysUseConnection.TabIndex = 5;
			this.alwaysUseConnection.Text = "Pass all parameters at runtime";
			this.alwaysUseConnection.UseVisualStyleBackColor = true;
			this.alwaysUseConnection.CheckedChanged += new EventHandler( this.AlwaysUseConnection_CheckedChanged );
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
			// 
			// EDISourceGeneralPage
			// 
			this.Controls.Add(this.tableLayoutPanel1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MinimumSize = new System.Drawing.Size(397, 266);
			this.Name = "EDISourceGeneralPage";
			this.Size = new System.Drawing.Size(397, 266);
			tableLayoutPanel1.ResumeLayout( false );
			tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);

		}

		protected override PageValidationStatus ValidatePageInternal(out string message)
		{
			message = string.Empty;
			if(string.IsNullOrEmpty(connection.Text))
			{
				message = Res.Common.ConnectionNotSpecified;
				return PageValidationStatus.Error;
			}
			return PageValidationStatus.Success;
		}

		protected override void LoadData()
		{
			if ( !ParentForm.Visible )
				return;

			try
			{
				// Variables must be loaded first, because LoadParameters selects ResultName among
				// these items.
				LoadConstructVariables();
				LoadParameters();
				LoadConnections();

				connection.SelectedItem = Connection;
				// Taken after the selection so the save handler refreshes metadata only on a real
				// change.
				_oldConnectionString = GetConnectionString();

				FireValidationChangedEvent();
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}

		private string GetConnectionString()
		{
			return string.Format( Connection ?? string.Empty );
		}

		protected override bool DoHidePage(out string validationErrors)
		{
			validationErrors = string.Empty;
			// hide the page
			Visible = false;

			return base.SavePage();
		}

		private bool SavePage(object page, EventArgs e)
		{
			bool retValue = true;
			using ( Microsoft.DataWarehouse.Controls.WaitCursor waitCursor = new Microsoft.DataWarehouse.Controls.WaitCursor() )
			{
				try
				{
					// The flag follows whether any result item is selected, independent of the
					// checkbox.
					AlwaysUseConnectionHasValue = resultType.SelectedItem != null;
					ResultName = resultType.Text;
					string newConnectionString = GetConnectionString();

					// Same change check as the destination page: stored "EDI 1" with "EDI 2"
					// selected rebuilds metadata, while an unchanged or empty connection skips it.
					if ( !string.IsNullOrEmpty(Connection) && newConnectionString != _oldConnectionString )
					{
						SetupMetadata( true );
						// Kept only after SetupMetadata succeeds, so a failed refresh runs again
						// on the next save.
						_oldConnectionString = newConnectionString;
					}
				}
				catch ( Exception ex )
				{
					// False tells the base page the save failed; the page is re-shown with the
					// error.
					retValue = false;
					ShowPage();
					DisplayErrorMessage( ex );
				}
			}
			return retValue;
		}

		private void connection_SelectedIndexChanged(object sender, EventArgs e)
		{
			string newValue = connection.Text;
			if(newValue == Connection)
				return;

			Connection = newValue;
			
			FireValidationChangedEvent();
		}

		private void addConnection_Click(object sender, EventArgs e)
		{
			Microsoft.SqlServer.Dts.Runtime.ConnectionManager newConnection = NewConnection("WelreRio.SSIS.EDIConnectionManager");
			if ( newConnection != null )
			{
				LoadConnections();
				connection.SelectedItem = newConnection.Name;
			}
		}

		private void AlwaysUseConnection_CheckedChanged( object sender, EventArgs e )
		{
			// Skips the write when the box already matches the property, as happens when
			// LoadParameters sets it.
			if ( alwaysUseConnection.Checked == AlwaysUseConnection )
				return;

			AlwaysUseConnection = alwaysUseConnection.Checked;
		}

		private void resultType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// if a variable is selected
			if ( resultType.SelectedIndex != -1 )
			{
				string newValue = resultType.Text;
				// The first two items are the sentinels from LoadConstructVariables, not
				// variables.
				if ( newValue == Res.Common.NEW_VARIABLE )
				{
					// prompt to create new variable
					Microsoft.SqlServer.Dts.Runtime.Variable var = (ServiceProvider.GetService(typeof( Microsoft.SqlServer.Dts.Runtime.Design.IDtsVariableService )) as Microsoft.SqlServer.Dts.Runtime.Design.IDtsVariableService).PromptAndCreateVariable( this, null, "Result Name", "ResultNameVariable", typeof(object) );

					// if variable selected or created
					if ( var != null )
					{
						// refresh variables
						LoadConstructVariables();
						// select the variable
						resultType.SelectedItem = var.QualifiedName;
					}
					else
					{
						// no variable selected
						resultType.SelectedIndex = -1;
						// A cancelled prompt clears both the flag and the name, matching the
						// empty-entry branch below.
						AlwaysUseConnectionHasValue = false;
						ResultName = string.Empty;
						FireValidationChangedEvent();
					}
				}
				else if ( newValue == Res.Common.EmptyVariable )
				{
					resultType.SelectedIndex = -1;
					AlwaysUseConnectionHasValue = false;
					ResultName = string.Empty;
					FireValidationChangedEvent();
				}
				// if value not changed ignore it
				else if ( ResultName == newValue )
					return;
				else
				{
					// update value
					AlwaysUseConnectionHasValue = true;
					// Choosing a real variable marks the result as set.
					ResultName = newValue;
					FireValidationChangedEvent();
				}
			}
		}

		private void LoadConnections()
		{
			connection.Items.Clear();
			connection.Items.AddRange( GetConnections( "WelreRio.SSIS.EDIConnectionManager" ) );
		}

		private void LoadParameters()
		{
			alwaysUseConnection.Checked = AlwaysUseConnection;

			// The stored name is selected only when the flag says one was set; any exception from
			// selecting it is swallowed so the page still loads.
			if ( AlwaysUseConnectionHasValue )
			{
				try
				{
					resultType.SelectedItem = ResultName;
				}
				catch { }
			}
		}

		private void LoadConstructVariables()
		{
			// get the variables
			string[] variables = GetVariables( false, new List<System.TypeCode>() { TypeCode.Object, TypeCode.String } );

			// clear variable box
			resultType.Items.Clear();
			// Sentinel entries take indices 0 and 1; variables of type Object or String follow.
			resultType.Items.Add(Res.Common.EmptyVariable);
			resultType.Items.Add(Res.Common.NEW_VARIABLE);
			// populate the list of variables
			resultType.Items.AddRange(variables);
		}

		private bool AlwaysUseConnection
		{
			get { return GetPropertyAsBool( "AlwaysUseConnection", false ); }
			set { SetProperty( "AlwaysUseConnection", value ); }
		}

		private bool AlwaysUseConnectionHasValue
		{
			// Reads false when the property holds no value.
			get { return GetPropertyAsBool( "AlwaysUseConnectionHasValue", false ); }
			set { SetProperty( "AlwaysUseConnectionHasValue", value ); }
		}

		private string ResultName
		{
			get { return GetPropertyAsString( "ResultName" ); }
			set { SetProperty( "ResultName", value ); }
		}
	}
}
