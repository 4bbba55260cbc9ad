/*
 * Edits a data flow destination component's settings on a designer page: connection, action,
 * table, batch size and a retain-same-batch flag, each kept as a component property through the
 * base page's property helpers. LoadData fills the lists and copies stored values into the
 * controls. Each change handler writes back only when the value differs, then raises a
 * validation-changed event. Choosing a new connection clears the table and refills the table list.
 * On save, metadata is rebuilt only when the connection-and-table string differs from the one last
 * captured.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Provides the general page for the SharePoint destination component.
	/// </summary>
	[HelpContext( "http://www.vendor.example/ssis/sharepoint-destination" )]
	sealed class SharePointDestinationGeneralPage : BaseDataFlowComponentPage
	{
		Label labelConnection;
		ComboBox comboBoxConnection;
		Button buttonNewConnection;
		/// <summary>
		/// Edits BatchSize, not a port; InitializeComponent limits it to 1 through 10000.
		/// </summary>
		NumericUpDown numericUpDownPort;
		Label labelBatchSize;
		Label labelAction;
		ComboBox comboBoxAction;
		Label labelTable;
		ComboBox comboBoxTable;
		CheckBox checkBoxRetainSameBatch;
		TableLayoutPanel tableLayoutPanel;

		/// <summary>
		/// Connection-and-table string from GetConnectionInfo, captured at load and after each
		/// successful metadata rebuild; SaveState compares against it.
		/// </summary>
		string connectionOld = string.Empty;

		public SharePointDestinationGeneralPage()
		{
			this.InitializeComponent();

			this.SavePageState += new SavePageStateEventHandler( SaveState );
			// Attached after InitializeComponent, so the designer's Value = 1 assignment there
			// does not write BatchSize.
			this.numericUpDownPort.ValueChanged += new EventHandler( numericUpDownBatchSize_ValueChanged );
		}

		private SharePointDestination.ActionTypes ActionType
		{
			get
			{
				// An unset property reads as Upsert.
				return (SharePointDestination.ActionTypes)( GetPropertyAsInt( i.S.A.ha( 1031303057 ), (int)SharePointDestination.ActionTypes.Upsert ) );
			}
			set
			{
				SetProperty( i.S.A.ha( 1031303057 ), value );
			}
		}

		private string Table
		{
			get
			{
				return GetPropertyAsString( i.S.A.ha( 1031344623 ) );
			}
			set
			{
				SetProperty( i.S.A.ha( 1031344623 ), value );
			}
		}

		private int BatchSize
		{
			get
			{
				// An unset property reads as 1000.
				return GetPropertyAsInt( i.S.A.ha( 1031278244 ), 1000 );
			}
			set
			{
				SetProperty( i.S.A.ha( 1031278244 ), value );
			}
		}

		private bool RetainSameBatch
		{
			get
			{
				return GetPropertyAsBool( i.S.A.ha( 1031278306 ), false );
			}
			set
			{
				SetProperty( i.S.A.ha( 1031278306 ), value );
			}
		}

		#region Component Designer generated code

		void InitializeComponent()
		{
			this.labelConnection = new Label();
			this.comboBoxConnection = new ComboBox();
			this.buttonNewConnection = new Button();
			this.numericUpDownPort = new NumericUpDown();
			this.labelBatchSize = new Label();
			this.tableLayoutPanel = new TableLayoutPanel();
			this.comboBoxAction = new ComboBox();
			this.labelAction = new Label();
			this.labelTable = new Label();
			this.comboBoxTable = new ComboBox();
			this.checkBoxRetainSameBatch = new CheckBox();
			( (ISupportInitialize)( this.numericUpDownPort ) ).BeginInit();
			this.tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			//
			// labelConnection
			//
			this.labelConnection.AutoSize = true;
			this.labelConnection.Location = new Point( 0, 3 );
			this.labelConnection.Margin = new Padding( 0, 3, 0, 0 );
			this.labelConnection.Name = i.S.A.ha( 1031293723 );
			this.labelConnection.Size = new Size( 55, 19 );
			this.labelConnection.TabIndex = 1;
			this.labelConnection.Text = i.S.A.ha( 1031293703 );
			//
			// comboBoxConnection
			//
			this.comboBoxConnection.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.tableLayoutPanel.SetColumnSpan( this.comboBoxConnection, 4 );
			this.comboBoxConnection.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxConnection.FormattingEnabled = true;
			this.comboBoxConnection.Location = new Point( 60, 0 );
			this.comboBoxConnection.Margin = new Padding( 0, 0, 10, 0 );
			this.comboBoxConnection.Name = i.S.A.ha( 1031299682 );
			this.comboBoxConnection.Size = new Size( 227, 21 );
			this.comboBoxConnection.TabIndex = 2;
			this.comboBoxConnection.SelectedIndexChanged += new EventHandler( this.comboBoxConnection_SelectedIndexChanged );
			//
			// buttonNewConnection
			//
			this.tableLayoutPanel.SetColumnSpan( this.buttonNewConnection, 2 );
			this.buttonNewConnection.Location = new Point( 297, 0 );
			this.buttonNewConnection.Margin = new Padding( 0 );
			this.buttonNewConnection.Name = i.S.A.ha( 1031299741 );
			this.buttonNewConnection.Size = new Size( 60, 16 );
			this.buttonNewConnection.TabIndex = 3;
			this.buttonNewConnection.Text = i.S.A.ha( 1031299716 );
			this.buttonNewConnection.UseVisualStyleBackColor = true;
			this.buttonNewConnection.Click += new EventHandler( this.buttonNewCreateConnection_Click );
			//
			// numericUpDownPort
			//
			this.tableLayoutPanel.SetColumnSpan( this.numericUpDownPort, 2 );
			this.numericUpDownPort.Location = new Point( 60, 66 );
			this.numericUpDownPort.Margin = new Padding( 0 );
			this.numericUpDownPort.Maximum = new decimal( new int[] { 10000, 0, 0, 0 } );
			this.numericUpDownPort.Minimum = new decimal( new int[] { 1, 0, 0, 0 } );
			this.numericUpDownPort.Name = i.S.A.ha( 1031278280 );
			this.numericUpDownPort.Size = new Size( 55, 21 );
			this.numericUpDownPort.TabIndex = 18;
			this.numericUpDownPort.Value = new decimal( new int[] { 1, 0, 0, 0 } );
			//
			// labelBatchSize
			//
			this.labelBatchSize.AutoSize = true;
			this.labelBatchSize.Location = new Point( 0, 69 );
			this.labelBatchSize.Margin = new Padding( 0, 3, 0, 0 );
			this.labelBatchSize.Name = i.S.A.ha( 1031314370 );
			this.labelBatchSize.Size = new Size( 60, 13 );
			this.labelBatchSize.TabIndex = 17;
			this.labelBatchSize.Text = i.S.A.ha( 1031344597 );
			//
			// tableLayoutPanel
			//
			this.tableLayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tableLayoutPanel.ColumnCount = 8;
			this.tableLayoutPanel.ColumnStyles.Add( new ColumnStyle( SizeType.Absolute, 60F ) );
			this.tableLayoutPanel.ColumnStyles.Add( new ColumnStyle( SizeType.Absolute, 70F ) );
			this.tableLayoutPanel.ColumnStyles.Add( new ColumnStyle( SizeType.Absolute, 20F ) );
			this.tableLayoutPanel.ColumnStyles.Add( new ColumnStyle( SizeType.Absolute, 20F ) );
			this.tableLayoutPanel.ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 100F ) );
			this.tableLayoutPanel.ColumnStyles.Add( new ColumnStyle( SizeType.Absolute, 70F ) );
			this.tableLayoutPanel.ColumnStyles.Add( new ColumnStyle( SizeType.Absolute, 20F ) );
			this.tableLayoutPanel.ColumnStyles.Add( new ColumnStyle( SizeType.Absolute, 20F ) );
			this.tableLayoutPanel.Controls.Add( this.comboBoxAction, 1, 1 );
			this.tableLayoutPanel.Controls.Add( this.labelConnection, 0, 0 );
			this.tableLayoutPanel.Controls.Add( this.comboBoxConnection, 1, 0 );
			this.tableLayoutPanel.Controls.Add( this.buttonNewConnection, 5, 0 );
			this.tableLayoutPanel.Controls.Add( this.labelAction, 0, 1 );
			this.tableLayoutPanel.Controls.Add( this.labelBatchSize, 0, 3 );
			this.tableLayoutPanel.Controls.Add( this.numericUpDownPort, 1, 3 );
			this.tableLayoutPanel.Controls.Add( this.labelTable, 0, 2 );
			this.tableLayoutPanel.Controls.Add( this.comboBoxTable, 1, 2 );
			this.tableLayoutPanel.Controls.Add( this.checkBoxRetainSameBatch, 1, 4 );
			this.tableLayoutPanel.Location = new Point( 0, 1 );
			this.tableLayoutPanel.Name = i.S.A.ha( 1031299833 );
			this.tableLayoutPanel.RowCount = 5;
			this.tableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Absolute, 22F ) );
			this.tableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Absolute, 22F ) );
			this.tableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Absolute, 22F ) );
			this.tableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Absolute, 22F ) );
			this.tableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Absolute, 22F ) );
			this.tableLayoutPanel.Size = new Size( 407, 348 );
			this.tableLayoutPanel.TabIndex = 22;
			//
			// comboBoxAction
			//
			this.comboBoxAction.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.tableLayoutPanel.SetColumnSpan( this.comboBoxAction, 2 );
			this.comboBoxAction.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxAction.FormattingEnabled = true;
			this.comboBoxAction.Location = new Point( 60, 22 );
			this.comboBoxAction.Margin = new Padding( 0 );
			this.comboBoxAction.Name = i.S.A.ha( 1031278515 );
			this.comboBoxAction.Size = new Size( 90, 21 );
			this.comboBoxAction.TabIndex = 20;
			this.comboBoxAction.SelectedIndexChanged += new EventHandler( this.numericUpDownAction_SelectedIndexChanged );
			//
			// labelAction
			//
			this.labelAction.AutoSize = true;
			this.labelAction.Location = new Point( 0, 25 );
			this.labelAction.Margin = new Padding( 0, 3, 3, 0 );
			this.labelAction.Name = i.S.A.ha( 1031314320 );
			this.labelAction.Size = new Size( 41, 13 );
			this.labelAction.TabIndex = 19;
			this.labelAction.Text = i.S.A.ha( 1031278449 );
			//
			// labelTable
			//
			this.labelTable.AutoSize = true;
			this.labelTable.Location = new Point( 0, 47 );
			this.labelTable.Margin = new Padding( 0, 3, 3, 0 );
			this.labelTable.Name = i.S.A.ha( 1031344583 );
			this.labelTable.Size = new Size( 27, 13 );
			this.labelTable.TabIndex = 21;
			this.labelTable.Text = i.S.A.ha( 1031345704 );
			//
			// comboBoxTable
			//
			this.comboBoxTable.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.tableLayoutPanel.SetColumnSpan( this.comboBoxTable, 4 );
			this.comboBoxTable.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxTable.FormattingEnabled = true;
			this.comboBoxTable.Location = new Point( 60, 44 );
			this.comboBoxTable.Margin = new Padding( 0, 0, 10, 0 );
			this.comboBoxTable.Name = i.S.A.ha( 1031345692 );
			this.comboBoxTable.Size = new Size( 227, 21 );
			this.comboBoxTable.TabIndex = 22;
			this.comboBoxTable.SelectedIndexChanged += new EventHandler( this.numericUpDownTable_SelectedIndexChanged );
			//
			// checkBoxRetainSameBatch
			//
			this.checkBoxRetainSameBatch.AutoSize = true;
			this.tableLayoutPanel.SetColumnSpan( this.checkBoxRetainSameBatch, 4 );
			this.checkBoxRetainSameBatch.Location = new Point( 60, 91 );
			this.checkBoxRetainSameBatch.Margin = new Padding( 0, 3, 3, 3 );
			this.checkBoxRetainSameBatch.Name = i.S.A.ha( 1031345671 );
			this.checkBoxRetainSameBatch.Size = new Size( 107, 17 );
			this.checkBoxRetainSameBatch.TabIndex = 23;
			this.checkBoxRetainSameBatch.Text = i.S.A.ha( 1031345768 );
			this.checkBoxRetainSameBatch.UseVisualStyleBackColor = true;
			this.checkBoxRetainSameBatch.CheckedChanged += new EventHandler( this.checkBoxRetainSameBatch_CheckedChanged );
			//
			// SharePointDestinationGeneralPage
			//
			this.Controls.Add( this.tableLayoutPanel );
			this.Font = new Font( i.S.A.ha( 1031299635 ), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.Name = i.S.A.ha( 1031345744 );
			this.Size = new Size( 410, 350 );
			( (ISupportInitialize)( this.numericUpDownPort ) ).EndInit();
			this.tableLayoutPanel.ResumeLayout( false );
			this.tableLayoutPanel.PerformLayout();
			this.ResumeLayout( false );
		}

		#endregion

		#region overrides for handling page general requirements

		protected override PageValidationStatus ValidatePageInternal( out string message )
		{
			message = string.Empty;

			if( string.IsNullOrEmpty( comboBoxConnection.Text ) )
			{
				message = Res.Common.ConnectionNotSpecified;
				return PageValidationStatus.ValidationFail;
			}

			return PageValidationStatus.ValidationOk;
		}

		/// <summary>
		/// Called to load page data.
		/// </summary>
		protected override void LoadData()
		{
			// While the parent form is hidden, nothing is filled and the controls stay empty.
			if( !ParentForm.Visible )
			{
				return;
			}

			try
			{
				// select the connection
				FillConnections();
				comboBoxConnection.SelectedItem = Connection;

				// select action
				FillActions();
				// FillActions raises _changingMetadata while binding, so the binding does not
				// overwrite ActionType before the stored value is selected here.
				comboBoxAction.SelectedItem = ActionType;

				// select table
				FillTables();
				comboBoxTable.SelectedItem = Table;

				// A stored size outside 1 to 10000 makes this assignment throw; the catch below
				// shows the error.
				numericUpDownPort.Value = BatchSize;

				checkBoxRetainSameBatch.Checked = RetainSameBatch;

				// Taken after all controls are set, so a save with no edits skips SetupMetadata.
				connectionOld = GetConnectionInfo();

				FireValidationChangedEvent();
			}
			catch( Exception ex )
			{
				DisplayErrorMessage( ex );
			}
		}

		string GetConnectionInfo()
		{
			return string.Format( i.S.A.ha( 1031345839 ), Connection, Table );
		}

		protected override bool DoHidePage( out string errorMessage )
		{
			errorMessage = string.Empty;
			Visible = false;

			return SavePage();
		}

		bool SaveState( object sender, EventArgs e )
		{
			bool isOK = true;

			using( new WaitCursor() )
			{
				try
				{
					Connection		= comboBoxConnection.Text;
					string connection = GetConnectionInfo();

					// Switching to a different table on the same connection also changes the
					// string, so metadata is rebuilt.
					if( !string.IsNullOrEmpty( Connection ) && connection != connectionOld )
					{
						SetupMetadata( true );
						// Updated only after SetupMetadata succeeds, so a failed rebuild is tried
						// again on the next save.
						connectionOld = connection;
					}
				}
				catch( Exception ex )
				{
					isOK = false;
					// The page is shown again and false is returned, so the failure is visible to
					// the user.
					ShowPage();
					DisplayErrorMessage( ex );
				}
			}

			return isOK;
		}

		#endregion

		#region UI event handling

		void comboBoxConnection_SelectedIndexChanged( object sender, EventArgs e )
		{
			string newVal = comboBoxConnection.Text;

			if( newVal == Connection )
			{
				return;
			}

			Connection = newVal;

			// The old table belongs to the previous connection, so it is cleared before the list
			// is refilled.
			Table = string.Empty;

			FillTables();
			FireValidationChangedEvent();
		}

		void buttonNewCreateConnection_Click( object sender, EventArgs e )
		{
			ConnectionManager connectionManager = NewConnection( i.S.A.ha( 1031345821 ) );

			if( connectionManager != null )
			{
				FillConnections();
				comboBoxConnection.SelectedItem = connectionManager.Name;
			}
		}

		void numericUpDownAction_SelectedIndexChanged( object sender, EventArgs e )
		{
			// user change action or connection
			if( _changingMetadata )
			{
				return;
			}

			// SelectedItem is an enum value here, because the list is bound to Enum.GetValues.
			SharePointDestination.ActionTypes newVal = (SharePointDestination.ActionTypes)comboBoxAction.SelectedItem;

			if( newVal == ActionType )
			{
				return;
			}

			ActionType = newVal;
			FireValidationChangedEvent();
		}

		void numericUpDownTable_SelectedIndexChanged( object sender, EventArgs e )
		{
			string newVal = comboBoxTable.Text;

			if( newVal == Table )
			{
				return;
			}

			Table = newVal;
			FireValidationChangedEvent();
		}

		void numericUpDownBatchSize_ValueChanged( object sender, EventArgs e )
		{
			// The decimal Value is compared with the int property, so an unchanged size writes
			// nothing.
			if( numericUpDownPort.Value == BatchSize )
			{
				return;
			}

			BatchSize = (int)numericUpDownPort.Value;
			FireValidationChangedEvent();
		}

		void checkBoxRetainSameBatch_CheckedChanged( object sender, EventArgs e )
		{
			bool newVal = checkBoxRetainSameBatch.Checked;

			if( newVal == RetainSameBatch )
			{
				return;
			}

			RetainSameBatch = newVal;
			FireValidationChangedEvent();
		}
		#endregion

		#region UI filling

		void FillConnections()
		{
			comboBoxConnection.Items.Clear();
			comboBoxConnection.Items.AddRange( GetConnections( i.S.A.ha( 1031345821 ) ) );
		}

		bool _changingMetadata;

		void FillActions()
		{
			// The flag brackets the DataSource assignment so that selection events raised by
			// binding are ignored.
			_changingMetadata = true;
			comboBoxAction.DataSource = Enum.GetValues( typeof( SharePointDestination.ActionTypes ) );
			_changingMetadata = false;
		}

		void FillTables()
		{
			comboBoxTable.Items.Clear();
			comboBoxTable.Items.AddRange( GetTables( null ) );

			// An empty table list leaves the combo box disabled.
			comboBoxTable.Enabled = comboBoxTable.Items.Count > 0;
		}
		#endregion
	}
}
