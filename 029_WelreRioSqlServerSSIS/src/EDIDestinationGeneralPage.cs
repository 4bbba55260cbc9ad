/*
 * Provides the General tab of the EDI destination editor, where the user picks an EDI connection
 * manager and a variable for the component's Fileset property. LoadData fills both drop-downs and
 * selects the stored values; the selection handlers write changes straight to component properties
 * and fire validation. On save, the handler registered in the constructor commits the fileset and
 * re-runs SetupMetadata only if the connection changed since the value remembered in
 * _oldConnectionString.
 */
using Microsoft.DataTransformationServices.DataFlowUI;
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	[Microsoft.SqlServer.Dts.Design.HelpContext("http://www.vendor.example/ssis/edi-destination")]
	internal sealed class EDIDestinationGeneralPage : BaseDataFlowComponentPage
	{
		private ComboBox connection;
		private Label label1;
		private Button addConnection;
		private TableLayoutPanel tableLayoutPanel1;
		private Label label2;
		private ComboBox fileName;
		private OpenFileDialog openFileDialog1;

		private string _oldConnectionString = string.Empty;

		public EDIDestinationGeneralPage()
		{
			InitializeComponent();

			// Returning false from this handler tells the base page the save failed; the page is
			// shown again with the error.
			SavePageState += delegate ( object page, EventArgs e )
			{
				bool retValue = true;
				using ( Microsoft.DataWarehouse.Controls.WaitCursor waitCursor = new Microsoft.DataWarehouse.Controls.WaitCursor() )
				{
					try
					{
						Fileset = fileName.Text;
						string newConnectionString = GetConnectionString();

						// Metadata is rebuilt only when a connection is set and differs from the
						// remembered one: switching from "EDI 1" to "EDI 2" calls SetupMetadata,
						// while saving again with "EDI 2" does not.
						if ( !string.IsNullOrEmpty( Connection ) && newConnectionString != _oldConnectionString )
						{
							SetupMetadata( true );
							// Updated only after SetupMetadata succeeds, so a failed refresh is
							// attempted again on the next save.
							_oldConnectionString = newConnectionString;
						}
					}
					catch ( Exception ex )
					{
						retValue = false;
						base.ShowPage();
						DisplayErrorMessage( ex );
					}
				}
				return retValue;
			};
		}

		private void InitializeComponent()
		{
			this.connection = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.addConnection = new System.Windows.Forms.Button();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.label2 = new System.Windows.Forms.Label();
			this.fileName = new System.Windows.Forms.ComboBox();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// connection
			// 
			this.connection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.connection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.connection.FormattingEnabled = true;
			this.connection.Location = new System.Drawing.Point(95, 3);
			this.connection.Name = "connection";
			this.connection.Size = new System.Drawing.Size(184, 25);
			this.connection.TabIndex = 2;
			this.connection.SelectedIndexChanged += new System.EventHandler(this.connection_SelectedIndexChanged);
			// 
			// fileName
			// 
			this.fileName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.fileName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.fileName.FormattingEnabled = true;
			this.fileName.Location = new System.Drawing.Point(95, 3);
			this.fileName.Name = "fileName";
			this.fileName.Size = new System.Drawing.Size(233, 25);
			this.fileName.TabIndex = 2;
			this.fileName.SelectedIndexChanged += new System.EventHandler(this.fileName_SelectedIndexChanged);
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
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(3, 7);
			this.label2.Margin = new System.Windows.Forms.Padding(3, 0, 6, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(83, 17);
			this.label2.TabIndex = 1;
			this.label2.Text = "Fileset:";
			// 
			// addConnection
			// 
			this.addConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
			this.addConnection.Location = new System.Drawing.Point(285, 7);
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
			this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.fileName, 1, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(348, 278);
			this.tableLayoutPanel1.TabIndex = 4;
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
			// 
			// EDIDestinationGeneralPage
			// 
			this.Controls.Add(this.tableLayoutPanel1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "EDIDestinationGeneralPage";
			this.Size = new System.Drawing.Size(348, 278);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);

		}

		protected override PageValidationStatus ValidatePageInternal(out string message)
		{
			message = string.Empty;
			// Only the connection is required; an empty fileset still passes validation.
			if(string.IsNullOrEmpty(connection.Text))
			{
				message = Res.Common.ConnectionNotSpecified;
				return PageValidationStatus.Error;
			}
			return PageValidationStatus.Success;
		}

		protected override void LoadData()
		{
			// Nothing is loaded while the hosting form is hidden; the lists are filled once the
			// dialog is visible.
			if ( !ParentForm.Visible )
				return;

			try
			{
				LoadVariables();
				LoadConnections();

				connection.SelectedItem = Connection;
				fileName.SelectedItem = Fileset;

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
			return Connection ?? string.Empty;
		}

		protected override bool DoHidePage(out string validationErrors)
		{
			validationErrors = string.Empty;
			// hide the page
			Visible = false;

			return base.SavePage();
		}

		private void connection_SelectedIndexChanged(object sender, EventArgs e)
		{
			string newValue = connection.Text;
			// Ignores events raised when the combo is set to the value already stored, such as
			// during LoadData.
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
				// The list is reloaded so the new manager is present before it is selected;
				// selecting it raises connection_SelectedIndexChanged, which stores it.
				LoadConnections();
				connection.SelectedItem = newConnection.Name;
			}
		}

		private void fileName_SelectedIndexChanged(object sender, EventArgs e)
		{
			// if a variable is selected
			if ( fileName.SelectedIndex != -1 )
			{
				string newValue = fileName.Text;
				// The first two list entries are the sentinel items added by LoadVariables, not
				// variable names.
				if ( newValue == Res.Common.NEW_VARIABLE )
				{
					// prompt to create new variable
					Microsoft.SqlServer.Dts.Runtime.Variable var = (ServiceProvider.GetService(typeof( Microsoft.SqlServer.Dts.Runtime.Design.IDtsVariableService )) as Microsoft.SqlServer.Dts.Runtime.Design.IDtsVariableService).PromptAndCreateVariable( this, null, "Fileset", "FilesetVariable", typeof(object) );

					// if variable selected or created
					if ( var != null )
					{
						// refresh variables
						LoadVariables();
						// select the variable
						fileName.SelectedItem = var.QualifiedName;
					}
					else
					{
						// no variable selected
						fileName.SelectedIndex = -1;
						Fileset = string.Empty;
						FireValidationChangedEvent();
					}
				}
				else if ( newValue == Res.Common.EmptyVariable )
				{
					fileName.SelectedIndex = -1;
					Fileset = string.Empty;
					FireValidationChangedEvent();
				}
				// if value not changed ignore it
				else if ( Fileset == newValue )
					return;
				else
				{
					// update value
					Fileset = newValue;
					FireValidationChangedEvent();
				}
			}
		}

		private void LoadConnections()
		{
			connection.Items.Clear();
			connection.Items.AddRange( GetConnections( "WelreRio.SSIS.EDIConnectionManager" ) );
		}

		private void LoadVariables()
		{
			// get the variables
			string[] variables = GetVariables( false, new List<System.TypeCode>() { TypeCode.Object, TypeCode.String } );

			// clear variable box
			fileName.Items.Clear();
			// Sentinels go first, so indices 0 and 1 are the empty and new-variable entries and
			// real variables start at index 2.
			fileName.Items.Add(Res.Common.EmptyVariable);
			fileName.Items.Add(Res.Common.NEW_VARIABLE);
			// populate the list of variables
			fileName.Items.AddRange(variables);
		}

		private string Fileset
		{
			get { return GetPropertyAsString( "Fileset" ); }
			set { SetProperty( "Fileset", value ); }
		}
	}
}
